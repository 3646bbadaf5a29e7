// Stand-in for CefSharp's process-wide calls and settings (CefSharp and its Chromium runtime are
// not available here): it keeps the initialized state; no browser process runs.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    /// <summary>
    /// How much the browser process logs.
    /// </summary>
    public enum LogSeverity
    {
        Disable
    }

    /// <summary>
    /// Windows message numbers passed to IBrowserHost.SendKeyEvent.
    /// </summary>
    public enum WM
    {
        CHAR = 0x0102
    }

    /// <summary>
    /// Process-wide browser settings, given to Cef.Initialize.
    /// </summary>
    public class CefSettings
    {
        public CefSettings()
        {
            this.CefCommandLineArgs = new Dictionary<string, string>();
        }

        public string Locale { get; set; }

        public string AcceptLanguageList { get; set; }

        public LogSeverity LogSeverity { get; set; }

        /// <summary>
        /// Command-line switches (name to value) for the browser process.
        /// </summary>
        public IDictionary<string, string> CefCommandLineArgs { get; private set; }
    }

    /// <summary>
    /// Per-browser settings.
    /// </summary>
    public class BrowserSettings
    {
        public string StandardFontFamily { get; set; }
    }

    /// <summary>
    /// The cookie store shared by all browsers.
    /// </summary>
    public interface ICookieManager
    {
        /// <summary>
        /// Deletes the cookies of the url with the name (empty strings match all); the task gives
        /// how many were deleted.
        /// </summary>
        Task<int> DeleteCookiesAsync(string url, string name);
    }

    /// <summary>
    /// Starts and stops the browser runtime.
    /// </summary>
    public static class Cef
    {
        private static readonly CookieManager GlobalCookieManager = new CookieManager();

        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettings settings, bool performDependencyCheck, bool shutdownOnProcessExit)
        {
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }

        public static ICookieManager GetGlobalCookieManager()
        {
            return GlobalCookieManager;
        }

        /// <summary>
        /// No page is ever loaded here, so the store holds no cookie and deletes none.
        /// </summary>
        private class CookieManager : ICookieManager
        {
            public Task<int> DeleteCookiesAsync(string url, string name)
            {
                return Task.FromResult(0);
            }
        }
    }
}
