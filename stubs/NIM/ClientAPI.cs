// Stand-in for the NIM chat SDK's client calls (the SDK and its server are not available here):
// with no server to ask, any account is logged in once the SDK is initialised with its app key.
using System;

namespace NIM
{
    /// <summary>
    /// Initialises the SDK and logs an account in.
    /// </summary>
    public static class ClientAPI
    {
        private static string _appKey;

        /// <summary>
        /// Keeps the app key; false when there is none.
        /// </summary>
        public static bool Init(string appKey)
        {
            _appKey = appKey;
            return !string.IsNullOrEmpty(appKey);
        }

        /// <summary>
        /// Logs the account in and tells the handler at once whether it succeeded: it fails for
        /// an app key other than the initialised one or an empty account.
        /// </summary>
        public static void Login(string appKey, string account, string token, Action<bool> handler)
        {
            handler?.Invoke(!string.IsNullOrEmpty(_appKey) && appKey == _appKey && !string.IsNullOrEmpty(account));
        }
    }
}
