using System;
using System.Linq;
using System.Threading;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Utilities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// The user service's encrypted form, as the tests' service on 127.0.0.1 (LocalSites) speaks
    /// it. The real 3DES key is withheld (ApiBase.dkey is a placeholder of no valid key size), so
    /// when the test assembly loads, before any request is built, the DataManager gets a test key.
    /// </summary>
    internal static class UserSite
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseTestKey()
        {
            typeof(ApiBase).GetField("dkey").SetValue(null, "ElviLorTestKey0123456789");
        }

        /// <summary>The request's "param" field, decrypted as the service reads it.</summary>
        public static JObject Param(string body)
        {
            var hex = body.Split('&').Select(p => p.Split('=')).First(p => p[0] == "param")[1];
            return JObject.Parse(Utility.DecodeParam(Uri.UnescapeDataString(hex), ApiBase.dkey));
        }

        /// <summary>A reply encrypted as the service sends it.</summary>
        public static string Encrypted(string json)
        {
            return Utility.EncodeParam(json, ApiBase.dkey);
        }

        /// <summary>Waits up to ten seconds for a reply's effect.</summary>
        public static void WaitFor(Func<bool> done)
        {
            for (var i = 0; i < 200 && !done(); i++)
                Thread.Sleep(50);
            Assert.True(done());
        }
    }
}
