/*
 * Wraps HttpWebRequest for blocking and callback-based GET and POST calls, plus 3DES hex encoding
 * of parameters, in-memory zip packing and reachability probes. HttpGetRequest and HttpPostRequest
 * build each request with shared headers, a timeout and an optional Host override. The public
 * methods write the body, then either read the response text or start BeginGetResponse, passing
 * the AsyncCallback either the supplied IAsyncResultData (with its WebRequest set) or the request
 * itself. The static constructor changes process-wide ServicePointManager settings on first use of
 * the class, so requests made elsewhere are affected too. DecodeParam reverses EncodeParam only
 * when given the same key.
 */
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Ionic.Zip;


namespace ElviLor.DataManager.Common
{
    /// <summary>
    /// HttpHelper
    /// </summary>
    public class HttpUtility
    {
        /// <summary>
        /// Milliseconds. Used when a caller passes no timeout, or passes null for a nullable one.
        /// </summary>
        private const int DefaultTimeout = 15000;

        /// <summary>
        /// Set once in the static constructor and sent only by GET requests; HttpPostRequest sets
        /// no user agent.
        /// </summary>
        private static readonly string DefaultUserAgent;

        static HttpUtility()
        {
            DefaultUserAgent = "Mozilla/5.0 (Windows NT 6.3; WOW64; rv:38.0) Gecko/20100101 Firefox/38.0";
            // These ServicePointManager settings apply to the whole application domain. Up to 100
            // concurrent connections per host are allowed, and POST bodies are sent at once
            // instead of after waiting for a 100-Continue reply.
            ServicePointManager.DefaultConnectionLimit = 100;
            ServicePointManager.Expect100Continue = false;
            // Attached with +=, so any handler registered elsewhere stays attached. This one
            // accepts a server certificate only when SslPolicyErrors is None.
            ServicePointManager.ServerCertificateValidationCallback += OnCheckValidationResult;
        }



        /// <summary>
        /// 设置全局代理服务
        /// </summary>
        /// <param name="data"></param>
        public static void SetDefaultGolbalProxy(ProxyData data)
        {
            // Replaces WebRequest.DefaultWebProxy, which requests created afterwards use unless
            // they set their own Proxy. Host, port and credentials come straight from data.
            WebRequest.DefaultWebProxy=new WebProxy(data.Host,data.Port){Credentials=new NetworkCredential(data.Name,data.Pwd)};
        }
        /// <summary>
        /// 3des转16进制
        /// </summary>
        /// <param name="json_param"></param>
        /// <param name="desKey"></param>
        /// <returns></returns>
        public static string EncodeParam(string json_param,string desKey)
        {
           // PKCS7 pads to the 8-byte 3DES block. A 5-byte JSON text gives 8 cipher bytes (16 hex
           // characters), and an 8-byte text gives 16 bytes (32 characters), because a full
           // padding block is added.
           byte[] ClearBytes = Encoding.UTF8.GetBytes(json_param);
                using (var des3 = new TripleDESCryptoServiceProvider())
                {
                    des3.Mode = CipherMode.CBC;
                    des3.Padding = PaddingMode.PKCS7;
                    // The key is the UTF-8 bytes of desKey. TripleDES accepts only 16 or 24 bytes
                    // here and throws a CryptographicException otherwise.
                    des3.Key = Encoding.UTF8.GetBytes(desKey);
                    // The fixed 8-character IV must match the one DecodeParam uses, or the first
                    // block decrypts wrongly.
                    des3.IV = Encoding.UTF8.GetBytes("12312300");
                    ICryptoTransform desEncrypt = des3.CreateEncryptor();
                    byte[] bytTransformFinalBlock = desEncrypt.TransformFinalBlock(ClearBytes, 0, ClearBytes.Length);
                    // The hex output has two characters per cipher byte; DecodeParam parses it
                    // back with HexStringToBytes.
                    return BytesToHexString(bytTransformFinalBlock);
                }
        }
        /// <summary>
        /// 3DES16进制转文字
        /// </summary>
        /// <param name="hexString"></param>
        /// <param name="desKey"></param>
        /// <returns></returns>
        public static string DecodeParam(string  hexString, string desKey)
        {
            byte[] bytes = HexStringToBytes(hexString);
            using (var des3 = new TripleDESCryptoServiceProvider())
            {
                // Mode and padding stay at the provider defaults, CBC and PKCS7, which match what
                // EncodeParam sets explicitly.
                des3.Key = Encoding.UTF8.GetBytes(desKey);
                des3.IV = Encoding.UTF8.GetBytes("12312300");
                ICryptoTransform desDecrypt = des3.CreateDecryptor();
              // A wrong key or altered hex text normally fails here while the padding is removed,
              // raising a CryptographicException to the caller.
              var decryResult=  desDecrypt.TransformFinalBlock(bytes, 0, bytes.Length);
                
                return Encoding.UTF8.GetString(decryResult);
            }
        }

        private static byte[] HexStringToBytes(string value)
        {
            // Both encoding helpers convert between bytes and hex text through SoapHexBinary, so
            // EncodeParam output and DecodeParam input share one format.
            var barray = SoapHexBinary.Parse(value);
            return barray.Value;
        }

        private static string BytesToHexString(byte[] value)
        {
            var hs = new SoapHexBinary(value);
            return hs.ToString();
        }

        /// <summary>
        /// Shared POST builder. contentType defaults to form-urlencoded, and PostAsyncOther selects
        /// JSON instead. Throws ArgumentNullException for an empty url, and
        /// HttpRequestValidationException when WebRequest.Create returns a non-HTTP request.
        /// </summary>
        private static HttpWebRequest HttpPostRequest(string url, string host = "", int timeout = DefaultTimeout, string contentType = HttpContentType.WwwFormUrlencoded)
        {
            if (string.IsNullOrEmpty(url))
                throw new ArgumentNullException(nameof(url));
            var request = WebRequest.Create(url) as HttpWebRequest;
            if (request==null)
            {
                throw new HttpRequestValidationException("创建HttpPostRequest 异常:" + url);
            }
            if (!string.IsNullOrEmpty(host))
            {
                // Overriding Host lets the URL name one address while the server sees another host
                // name; callers use the site and host parameters for this.
                request.Host = host;
            }
            request.Method = "POST";
            request.Timeout = timeout;
            request.ContentType = contentType;
         
            request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            request.Headers["Accept-Language"] = "zh-CN,zh;q=0.";
            request.Headers["Accept-Charset"] = "GBK,utf-8;q=0.7,*;q=0.3";
            // Redirects are not followed, so a 3xx reply comes back to the caller instead of
            // triggering a second request. KeepAlive false closes the connection after each call.
            request.AllowAutoRedirect = false;
            request.KeepAlive = false;
            return request;
        }

        /// <summary>
        /// GET counterpart of HttpPostRequest, with the same checks and headers plus
        /// DefaultUserAgent; redirects stay at the HttpWebRequest default.
        /// </summary>
        private static HttpWebRequest HttpGetRequest(string url, string host = "", int timeout = DefaultTimeout)
        {
            if (string.IsNullOrEmpty(url)) throw new ArgumentNullException(nameof(url));
            var request = WebRequest.Create(url) as HttpWebRequest;
            if (request==null)
            {
                throw new HttpRequestValidationException("HttpGetRequest 异常:" + url);
            }
            if (!string.IsNullOrEmpty(host))
            {
                request.Host =host;
            }
            request.Method = "GET";
            request.KeepAlive = false;
            request.Timeout = timeout;
            request.ContentType = "application/x-www-form-urlencoded";
            request.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            request.Headers["Accept-Language"] = "zh-CN,zh;q=0.";
            request.Headers["Accept-Charset"] = "GBK,utf-8;q=0.7,*;q=0.3";
            request.UserAgent = DefaultUserAgent;
            return request;
        }


        /// <summary>
        /// GetHttpString
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string HttpGet(string url, string host = "", int timeOut = DefaultTimeout)
        {
            // Blocks until the response arrives or the timeout passes. Error statuses surface from
            // GetResponse as a WebException, which is not caught here.
            var request = HttpGetRequest(url, host, timeOut);
            using (var response = request.GetResponse() as HttpWebResponse)
            {
                if (response == null)
                {
                    return String.Empty;
                }
                var stream = response.GetResponseStream();
                using (var reader = new StreamReader(stream))
                {
                    // The StreamReader detects the encoding from a byte order mark and otherwise
                    // reads UTF-8, ignoring any charset in the response headers.
                    return reader.ReadToEnd();
                }
            }
        }

        public static bool GetAsync(AsyncCallback callback, string url, int? timeout = null,
            IAsyncResultData dataInfo = null, string descMachineName = "")
        {
            // A null timeout falls back to DefaultTimeout, so GetAsync(cb, url) waits up to 15000
            // ms.
            var timeoutFinal = DefaultTimeout;
            if (timeout != null)
            {
                timeoutFinal = timeout.Value;
            }
            // descMachineName becomes the Host override.
            var request = HttpGetRequest(url, descMachineName, timeoutFinal);
            try
            {
                // When dataInfo is given, the callback receives it as AsyncState, with
                // dataInfo.WebRequest pointing at this request so EndGetResponse can be called on
                // it. Otherwise the state is the request itself, so callbacks must handle both
                // shapes.
                if (dataInfo != null)
                {
                    dataInfo.WebRequest = request;
                    request.BeginGetResponse(callback, dataInfo);
                }
                else
                {
                    request.BeginGetResponse(callback, request);
                }
                return true;
            }
            catch (WebException ex)
            {
                // A WebException is logged with the URL and rethrown; any other exception is only
                // logged, and the method returns false.
                Core.Logger.WriteLineError("url={0},msg={1}", url, ex.ToString());
                throw ex;
            }
            catch (Exception exception)
            {
                Core.Logger.WriteLineError(exception.ToString());
            }
            return false;
        }


        private static bool OnCheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // Registered in the static constructor. A certificate with any policy error, such as a
            // name mismatch or an untrusted chain, makes the TLS handshake fail.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// PostAsync
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        /// <param name="asyncResultData"></param>
        /// <param name="timeout"></param>
        /// <param name="site"></param>
        /// <returns></returns>
        public static bool PostAsync(AsyncCallback callback, string url, IDictionary<string, string> parameters,
            IAsyncResultData asyncResultData = null, int? timeout = DefaultTimeout, string site = "")
        {
            // Because timeout already defaults to DefaultTimeout, this fallback only matters when
            // a caller passes null explicitly.
            var timeoutFinal = DefaultTimeout;
            if (timeout != null)
            {
                timeoutFinal = timeout.Value;
            }
            var request = HttpPostRequest(url, site, timeoutFinal);
            if (parameters != null && parameters.Count > 0)
            {
                var strBuilder = new StringBuilder();
                var i = 0;
                try
                {

                    // Keys and values are joined as given, without URL encoding: {a:1, b:2}
                    // becomes "a=1&b=2", with the ampersand added only before the second and later
                    // pairs.
                    foreach (var key in parameters.Keys)
                    {
                        if (i > 0)
                        {
                            strBuilder.AppendFormat("&{0}={1}", key, parameters[key]);
                        }
                        else
                        {
                            strBuilder.AppendFormat("{0}={1}", key, parameters[key]);
                        }
                        i++;
                    }
                    byte[] data = Encoding.UTF8.GetBytes(strBuilder.ToString());
                    // ContentLength must be set before GetRequestStream and must equal the bytes
                    // written, which here is the UTF-8 byte count rather than the character count.
                    request.ContentLength = data.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while building or writing the body is logged here, and the code
                    // still goes on to BeginGetResponse below.
                    Core.Logger.WriteLineError("url={0},msg={1}", url, ex.ToString());
                }

            }
            else
            {
                // With no parameters, the POST is sent with an explicit zero-length body.
                request.ContentLength = 0;
            }
            try
            {
                if (asyncResultData != null)
                {
                    asyncResultData.WebRequest = request;
                    request.BeginGetResponse(callback, asyncResultData);
                }
                else
                {
                    request.BeginGetResponse(callback, request);
                }
                return true;
            }
            catch (WebException ex)
            {
                // On a WebException, HttpDnsHelper.StopHttnDns is called before logging and
                // rethrowing; other exceptions are logged and rethrown without it.
                HttpDnsHelper.StopHttnDns();
                Core.Logger.WriteLineError("url={0},msg={1}", url, ex.ToString());
                throw ex;
            }
            catch (Exception ex)
            {
                Core.Logger.WriteLineError("url={0},msg={1}", url, ex.ToString());
                throw ex;
            }
        }

        public static bool PostAsyncOther(AsyncCallback callback, string url, string dataParam,
            IAsyncResultData asyncResultData = null,
            int? timeout = DefaultTimeout, string site = "", bool isJsonParam = true, bool isEncodBase64 = false)
        {
            // Same flow as PostAsync, but dataParam is sent as one preformatted body, and
            // isJsonParam chooses application/json or form-urlencoded as the content type.
            var timeoutFinal = DefaultTimeout;
            if (timeout != null)
            {
                timeoutFinal = timeout.Value;
            }

            var request =
                HttpPostRequest(url, site, timeoutFinal,
                    isJsonParam ? (HttpContentType.ApplicationJson) : (HttpContentType.WwwFormUrlencoded));
            if (!string.IsNullOrEmpty(dataParam))
            {
                byte[] data = Encoding.UTF8.GetBytes(dataParam);
                if (isEncodBase64)
                {
                    // With isEncodBase64, the UTF-8 bytes are replaced by their Base64 text in
                    // ASCII, so a 3-byte body becomes 4 bytes; ContentLength is taken from this
                    // final array.
                    data = Encoding.ASCII.GetBytes(Convert.ToBase64String(data));
                }
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            else
            {
                request.ContentLength = 0;
            }
            try
            {
                if (asyncResultData != null)
                {
                    asyncResultData.WebRequest = request;
                    request.BeginGetResponse(callback, asyncResultData);
                }
                else
                {
                    request.BeginGetResponse(callback, request);
                }
                return true;
            }
            catch (WebException ex)
            {
                HttpDnsHelper.StopHttnDns();
                Core.Logger.WriteLineError("url={0},msg={1}", url, ex.ToString());
                throw ex;
            }
            catch (Exception ex)
            {
                Core.Logger.WriteLineError("url={0},msg={1}", url, ex.ToString());
                throw ex;
            }
        }


        /// <summary>
        /// HTTP POST请求
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="jsonParms">JSON参数</param>
        /// <param name="timeout">请求超时的时间默认100秒</param>
        /// <param name="site1">请求头Host（HttpDns）</param>
        /// <param name="encrypt">是否需要加密请求参数</param>
        /// <param name="isSyncPost">日志类同步提交：参数按原样发送，不加密</param>
        /// <returns></returns>
        public static string PostData(string url, string jsonParms, int? timeout = 100000, string site1 = "",
            bool encrypt = true, bool isSyncPost = false)
        {
            // A null timeout gives 15000 ms, while omitting the argument gives the declared 100000
            // ms.
            var timeoutFinal = DefaultTimeout;
            if (timeout != null)
            {
                timeoutFinal = timeout.Value;
            }
            // site1 becomes the Host header. The content type stays form-urlencoded even when raw
            // JSON is sent.
            var request = HttpPostRequest(url, site1, timeoutFinal);
            if (!string.IsNullOrEmpty(jsonParms))
            {
                var strPostData = jsonParms;
                // The JSON is 3DES-encoded with ApiBase.dkey and sent as "param=<hex>" only when
                // encrypt is true and isSyncPost is false; otherwise jsonParms goes out unchanged.
                if (encrypt && !isSyncPost)
                {

                    var enParam = EncodeParam(jsonParms, ApiBase.dkey);
                    strPostData = $"param={enParam}";
                }

                // ContentLength is the byte count from GetBytesUtf8, set before the request stream
                // is opened.
                byte[] data = strPostData.GetBytesUtf8();
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            else
            {
                request.ContentLength = 0;
            }
            // Synchronous. A WebException for a failed connection, a timeout or an error status is
            // left to the caller, and the body is returned as plain text without decoding.
            using (var response = request.GetResponse() as HttpWebResponse)
            {
                if (response == null)
                {
                    return String.Empty;
                }
                var stream = response.GetResponseStream();
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// GetResponseTime
        /// </summary>
        /// <param name="url"></param>
        /// <param name="host"></param>
        /// <returns></returns>
        public static int GetResponseTime(string url, string host = "")
        {
            // Timed with DateTime.Now from before the request is built until the response headers
            // arrive, so request setup is included.
            var before = DateTime.Now;
            // Fallback returned when the request fails or the status is not 200; the 3000 ms
            // request timeout keeps successful measurements well below it.
            var time = 10000;
            try
            {
                var request = HttpGetRequest(url, host, 3000);
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // For example, a 200 reply arriving 250 ms after the start returns 250.
                        time = (int)(DateTime.Now - before).TotalMilliseconds;
                    }
                }
            }
            catch (Exception exception)
            {
                Core.Logger.WriteLineError(exception.ToString());

            }
            return time;
        }

        /// <summary>
        /// Unpacks a zip held in memory into targetDir, overwriting existing files without
        /// prompting. Any failure is written to the console and logged as info instead of being
        /// thrown, and the method returns normally.
        /// </summary>
        public static void ZipExtract(byte[] data, string targetDir)
        {
            try
            {
                using (Stream memoryStream = new MemoryStream(data))
                {
                    using (ZipFile zip = ZipFile.Read(memoryStream))
                    {
                        zip.ExtractAll(targetDir, ExtractExistingFileAction.OverwriteSilently);
                        memoryStream.Close();
                        memoryStream.Dispose();
                        zip.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Core.Logger.WriteLineInfo("解压文件失败->({0})!Except:{1}", targetDir, ex);
            }
        }
        
        /// <summary>
        /// Packs the directory into a zip and returns the archive bytes. Exceptions from a missing
        /// directory or a failed save reach the caller.
        /// </summary>
        public static byte[] ZipCompression(string dir)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (ZipFile zip = new ZipFile())
                {
                    zip.AddDirectory(dir);
                    zip.Save(memoryStream);
                    zip.Dispose();
                    // Copied out only after Save, so the bytes hold the complete archive.
                    var bytes = memoryStream.ToArray();
                    memoryStream.Close();
                    memoryStream.Dispose();
                    return bytes;
                }
            }
        }

        /// <summary>
        /// Health probe: the URL is mapped through ApiUrls.GetHealthUrl, and the result is true
        /// only for a 200 reply within the timeout (3000 ms by default). Any exception, including a
        /// timeout or an error status, is logged and gives false.
        /// </summary>
        public static bool GetWebStatusCode(string  url, int timeout = 3000)
        {
            //添加查询服务器地址
            string queryUrl =ApiUrls.GetHealthUrl(url);
            try
            {
                var request = HttpGetRequest(queryUrl, "", timeout);
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception exception)
            {
                Core.Logger.WriteLineError(exception.ToString());
                return false;
            }
        }
    }


}
