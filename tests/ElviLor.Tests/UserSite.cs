using System;
using System.Reflection;
using System.Threading;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// The user site and the broker counters encrypt requests and replies with ApiBase.dkey, which
    /// the first commit withholds (a placeholder); no key is made here. Their paths are tested from
    /// the reply step: the decrypted reply text through the parser the request's callback uses
    /// (DecryptedReply), and the model handed to the callback the view model gives the request.
    /// </summary>
    internal static class UserSite
    {
        /// <summary>
        /// Hands a parsed reply to the view model's callback named <paramref name="callback"/>, as
        /// the DataManager does once the reply is decrypted.
        /// </summary>
        public static void Back<T>(object viewModel, string callback, T reply) where T : class
        {
            viewModel.GetType().GetMethod(callback, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(T) }, null)
                .Invoke(viewModel, new object[] { reply });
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
