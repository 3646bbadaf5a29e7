// Stand-in for the NIM chat SDK's talk calls (the SDK and its server are not available here):
// there is no server, so every message sent is handed back at once through the receive event and
// kept in a log that the history query reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NIM
{
    /// <summary>
    /// Carries a received message.
    /// </summary>
    public class NIMReceiveMessageEventArgs : EventArgs
    {
        public NIMReceiveMessageEventArgs(NIMIMMessage message)
        {
            this.Message = message;
        }

        public NIMIMMessage Message { get; private set; }
    }

    /// <summary>
    /// Sends messages and reports received ones.
    /// </summary>
    public static class TalkAPI
    {
        private static readonly List<NIMIMMessage> MessageLog = new List<NIMIMMessage>();

        /// <summary>
        /// Raised for every message received.
        /// </summary>
        public static event EventHandler<NIMReceiveMessageEventArgs> OnReceiveMessageHandler;

        /// <summary>
        /// Sends the message, stamping the time when it has none; with no server behind it the
        /// message comes back through OnReceiveMessageHandler.
        /// </summary>
        public static void SendMessage(NIMIMMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (message.TimeStamp == 0)
            {
                message.TimeStamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            }

            lock (MessageLog)
            {
                MessageLog.Add(message);
            }

            OnReceiveMessageHandler?.Invoke(null, new NIMReceiveMessageEventArgs(message));
        }

        /// <summary>
        /// Gives the callback the messages exchanged with the account (as sender or receiver)
        /// that are older than endTimeStamp (milliseconds; 0 means now), newest first, at most
        /// count of them. The log holds what went through SendMessage in this process.
        /// </summary>
        public static void QueryMessageHistory(string accountId, long endTimeStamp, int count, Action<NIMIMMessage[]> callback)
        {
            NIMIMMessage[] result;
            lock (MessageLog)
            {
                // Messages with the same time stamp come newest (last sent) first too.
                result = MessageLog
                    .Select((m, index) => new { Message = m, Index = index })
                    .Where(x => x.Message.SenderID == accountId || x.Message.ReceiverID == accountId)
                    .Where(x => endTimeStamp <= 0 || x.Message.TimeStamp < endTimeStamp)
                    .OrderByDescending(x => x.Message.TimeStamp)
                    .ThenByDescending(x => x.Index)
                    .Take(Math.Max(count, 0))
                    .Select(x => x.Message)
                    .ToArray();
            }

            callback?.Invoke(result);
        }

        /// <summary>
        /// Where the attachment of an image or file message is kept once downloaded: a file named
        /// after its remote URL in the attachment folder under the temp folder (created when
        /// missing); null when the message has no remote URL.
        /// </summary>
        public static string GetAttachmentPathFromMsg(NIMIMMessage message)
        {
            string url = (message as NIMImageMessage)?.ImageAttachment?.RemoteUrl
                ?? (message as NIMFileMessage)?.FileAttachment?.RemoteUrl;
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            // Named by a hash of the whole URL, so two attachments with the same file name do
            // not share a file; the extension is kept.
            Uri uri;
            string extension = Uri.TryCreate(url, UriKind.Absolute, out uri) ? Path.GetExtension(uri.AbsolutePath) : string.Empty;
            string name = ((uint)url.GetHashCode()).ToString("x8") + extension;

            string folder = Path.Combine(Path.GetTempPath(), "NIM", "attachments");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }
    }
}
