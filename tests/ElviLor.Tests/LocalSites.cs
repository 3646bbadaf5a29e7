using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Internal;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Net.Sockets;
using System.Text;
using System.Threading;

[assembly: Xunit.TestFramework("ElviLor.Tests.LocalSitesTestFramework", "ElviLor.Tests")]
// The tests share one listener, its answers by path and the DataManager's static state: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    /// <summary>Lets the compiler emit a module initializer for net48.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace ElviLor.Tests
{
    /// <summary>
    /// xunit's test framework with one addition: before any test runs, the test assembly's module
    /// initializers run (Mono runs them only lazily), so the DataManager's sites are pointed at
    /// this machine (LocalSites) before anything reads them.
    /// </summary>
    public sealed class LocalSitesTestFramework : Xunit.Sdk.XunitTestFramework
    {
        public LocalSitesTestFramework(Xunit.Abstractions.IMessageSink messageSink) : base(messageSink)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunModuleConstructor(typeof(LocalSites).Module.ModuleHandle);
            LocalSites.PointSitesHere();
            // The parser tables fill in the type constructors of their closed types, each of which
            // touches the others: two replies first parsed at once on two threads deadlock there
            // (under Mono). They are filled here, once, on one thread.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(
                typeof(ElviLor.DataManager.ParseManager<ElviLor.Infrastructure.Models.WebResposeModels.WebResposeBaseModel, ElviLor.DataManager.Common.IHttpResultInfo>).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(
                typeof(ElviLor.DataManager.TupleParseManager<ElviLor.Infrastructure.Models.WebResposeModels.Users.TupleDataModel, string, ElviLor.Infrastructure.Enums.TupleDataModelEnum>).TypeHandle);
        }
    }

    /// <summary>
    /// The service sites of the DataManager pointed at this machine. Before any test runs (before
    /// any test can touch ApiUrls, whose static constructor reads the hosts once), the
    /// appSettings the DataManager reads get 127.0.0.1 with free ports: SiteScheme=http, every
    /// *SiteBody = 127.0.0.1:HttpPort, PushHost/PushPort and AStockPushHost/AStockPushPort =
    /// 127.0.0.1 and their own ports, HttpDnsAddress on the HTTP port. Tests answer HTTP paths
    /// through Reply and run push servers on PushPort/AStockPushPort; test classes that answer
    /// the same paths share the collection "LocalSites", so they do not run side by side.
    /// </summary>
    internal static class LocalSites
    {
        public static int HttpPort;
        public static int PushPort;
        public static int AStockPushPort;

        private static readonly ConcurrentDictionary<string, Func<HttpListenerRequest, string, string>> Replies =
            new ConcurrentDictionary<string, Func<HttpListenerRequest, string, string>>(StringComparer.OrdinalIgnoreCase);
        private static readonly HttpListener listener;

        /// <summary>
        /// Runs the static constructor at load; a test class that touches LocalSites first waits
        /// for it there, as type constructors are guarded (Mono's module initializer is not).
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void PointSitesHere()
        {
            RuntimeHelpers.RunClassConstructor(typeof(LocalSites).TypeHandle);
        }

        static LocalSites()
        {
            HttpPort = FreePort();
            PushPort = FreePort();
            AStockPushPort = FreePort();
            var site = "127.0.0.1:" + HttpPort;
            var settings = new NameValueCollection
            {
                { "SiteScheme", "http" },
                { "HqSiteBody", site },
                { "UserSiteBody", site },
                { "TradeSiteBody", site },
                { "VirTradeSiteBody", site },
                { "HttpDnsAddress", "http://" + site + "/d?host={0}" },
                { "PushHost", "127.0.0.1" },
                { "PushPort", PushPort.ToString() },
                { "AStockPushHost", "127.0.0.1" },
                { "AStockPushPort", AStockPushPort.ToString() },
            };
            // The settings are laid over the configuration system in memory; the config file
            // stays as it is.
            var unused = ConfigurationManager.AppSettings;
            var field = typeof(ConfigurationManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                .First(f => f.FieldType == typeof(IInternalConfigSystem));
            field.SetValue(null, new AppSettingsOverlay((IInternalConfigSystem)field.GetValue(null), settings));

            // Listening from the start: a request made before any test set its replies would
            // otherwise be refused.
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private sealed class AppSettingsOverlay : IInternalConfigSystem
        {
            private readonly IInternalConfigSystem inner;
            private readonly NameValueCollection overlay;

            public AppSettingsOverlay(IInternalConfigSystem inner, NameValueCollection overlay)
            {
                this.inner = inner;
                this.overlay = overlay;
            }

            public object GetSection(string configKey)
            {
                var section = inner.GetSection(configKey);
                if (configKey != "appSettings")
                    return section;
                var merged = new NameValueCollection();
                if (section is NameValueCollection settings)
                    merged.Add(settings);
                foreach (string key in overlay)
                    merged[key] = overlay[key];
                return merged;
            }

            public void RefreshConfig(string sectionName)
            {
                inner.RefreshConfig(sectionName);
            }

            public bool SupportsUserConfig
            {
                get { return inner.SupportsUserConfig; }
            }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Answers requests whose path (without query) is <paramref name="path"/> with the text the
        /// function returns for the request and its body.
        /// </summary>
        public static void Reply(string path, Func<HttpListenerRequest, string, string> reply)
        {
            Replies["/" + path.TrimStart('/')] = reply;
        }

        /// <summary>
        /// Starts an asynchronous API call and returns the model its callback gets (at most ten
        /// seconds later).
        /// </summary>
        public static T Call<T>(Func<Action<T>, bool> start)
        {
            var done = new BlockingCollection<T>();
            Xunit.Assert.True(start(m => done.Add(m)), "the request was not sent");
            T model;
            Xunit.Assert.True(done.TryTake(out model, 10000), "no callback within 10 s");
            return model;
        }

        /// <summary>The next request a reply recorded (at most ten seconds later).</summary>
        public static T Next<T>(BlockingCollection<T> asked)
        {
            T value;
            Xunit.Assert.True(asked.TryTake(out value, 10000), "no request within 10 s");
            return value;
        }

        /// <summary>Answers the path with a fixed text.</summary>
        public static void Reply(string path, string body)
        {
            Reply(path, (r, b) => body);
        }

        private static void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // An error here must not end this thread (nothing would answer any more) nor the
                // test host (a thread's unhandled exception ends it); it is written out.
                try
                {
                    Answer(ctx);
                }
                catch (Exception e)
                {
                    Console.WriteLine("LocalSites: " + ctx.Request.Url + ": " + e);
                }
            }
        }

        private static void Answer(HttpListenerContext ctx)
        {
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            Func<HttpListenerRequest, string, string> reply;
            // A path no test answers gets a 404, which gives an asynchronous caller's action null:
            // a test must answer every path its code asks for.
            if (!Replies.TryGetValue(ctx.Request.Url.AbsolutePath, out reply))
                Console.WriteLine("LocalSites: no reply for " + ctx.Request.Url);
            var text = "";
            try
            {
                if (reply != null)
                    text = reply(ctx.Request, body);
            }
            catch (Exception e)
            {
                // A failing answer (a test's check of the request) is an empty one.
                Console.WriteLine("LocalSites: answering " + ctx.Request.Url + ": " + e);
            }
            var bytes = Encoding.UTF8.GetBytes(text ?? "");
            ctx.Response.StatusCode = reply == null ? 404 : 200;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    /// <summary>
    /// A push server on 127.0.0.1 speaking LongTcpClient's framing (4-character header, 32-bit
    /// big-endian length, UTF-8 payload), one client at a time.
    /// </summary>
    internal sealed class FramedServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string header;
        private TcpClient client;

        public FramedServer(int port, string header)
        {
            this.header = header;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
        }

        public void Accept(int timeoutMs = 10000)
        {
            var task = listener.AcceptTcpClientAsync();
            if (!task.Wait(timeoutMs))
                throw new TimeoutException("no client connected");
            client = task.Result;
            client.ReceiveTimeout = timeoutMs;
        }

        /// <summary>Next frame from the client, skipping those <paramref name="skip"/> matches.</summary>
        public string Read(Func<string, bool> skip = null)
        {
            while (true)
            {
                var stream = client.GetStream();
                var head = ReadExactly(stream, header.Length + 4);
                Xunit.Assert.Equal(header, Encoding.ASCII.GetString(head, 0, header.Length));
                var length = (head[header.Length] << 24) | (head[header.Length + 1] << 16) | (head[header.Length + 2] << 8) | head[header.Length + 3];
                var text = Encoding.UTF8.GetString(ReadExactly(stream, length));
                if (skip == null || !skip(text))
                    return text;
            }
        }

        public void Write(string payload)
        {
            var bytes = Encoding.UTF8.GetBytes(payload);
            var frame = new byte[header.Length + 4 + bytes.Length];
            Encoding.ASCII.GetBytes(header).CopyTo(frame, 0);
            frame[header.Length] = (byte)(bytes.Length >> 24);
            frame[header.Length + 1] = (byte)(bytes.Length >> 16);
            frame[header.Length + 2] = (byte)(bytes.Length >> 8);
            frame[header.Length + 3] = (byte)bytes.Length;
            bytes.CopyTo(frame, header.Length + 4);
            client.GetStream().Write(frame, 0, frame.Length);
        }

        /// <summary>Drops the current client, as a server restart would.</summary>
        public void DropClient()
        {
            client.Close();
            client = null;
        }

        private static byte[] ReadExactly(Stream s, int count)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var n = s.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }

        public void Dispose()
        {
            if (client != null)
                client.Close();
            listener.Stop();
        }
    }
}
