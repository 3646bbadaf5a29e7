// Stand-in for the NIM chat SDK's message types (the SDK is not served here): the message kinds
// and the fields ElviLor reads and writes.
namespace NIM
{
    /// <summary>
    /// The kind of an instant message.
    /// </summary>
    public enum NIMMessageType
    {
        NIMMessageTypeText,
        NIMMessageTypeImage,
        NIMMessageTypeAudio,
        NIMMessageTypeFile,
        NIMMessageTypeCustom
    }

    /// <summary>
    /// An instant message: who sent it, to whom, when, and of which kind.
    /// </summary>
    public abstract class NIMIMMessage
    {
        protected NIMIMMessage(NIMMessageType messageType)
        {
            this.MessageType = messageType;
        }

        public NIMMessageType MessageType { get; private set; }

        /// <summary>
        /// The sender's account.
        /// </summary>
        public string SenderID { get; set; }

        /// <summary>
        /// The receiver's account.
        /// </summary>
        public string ReceiverID { get; set; }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC; set on sending when left at 0.
        /// </summary>
        public long TimeStamp { get; set; }
    }

    /// <summary>
    /// A text message.
    /// </summary>
    public class NIMTextMessage : NIMIMMessage
    {
        public NIMTextMessage() : base(NIMMessageType.NIMMessageTypeText)
        {
        }

        public string TextContent { get; set; }
    }

    /// <summary>
    /// Where an image message's picture is kept on the server.
    /// </summary>
    public class NIMImageAttachment
    {
        public string RemoteUrl { get; set; }
    }

    /// <summary>
    /// An image message: the attachment and, on the sending side, the local file.
    /// </summary>
    public class NIMImageMessage : NIMIMMessage
    {
        public NIMImageMessage() : base(NIMMessageType.NIMMessageTypeImage)
        {
        }

        public NIMImageAttachment ImageAttachment { get; set; }

        public string LocalFilePath { get; set; }
    }

    /// <summary>
    /// Where a file message's file is kept on the server.
    /// </summary>
    public class NIMFileAttachment
    {
        public string RemoteUrl { get; set; }
    }

    /// <summary>
    /// A file message: the attachment and, on the sending side, the local file.
    /// </summary>
    public class NIMFileMessage : NIMIMMessage
    {
        public NIMFileMessage() : base(NIMMessageType.NIMMessageTypeFile)
        {
        }

        public NIMFileAttachment FileAttachment { get; set; }

        public string LocalFilePath { get; set; }
    }

    /// <summary>
    /// A message with application-defined content.
    /// </summary>
    public class NIMCustomMessage<T> : NIMIMMessage
    {
        public NIMCustomMessage() : base(NIMMessageType.NIMMessageTypeCustom)
        {
        }

        public T CustomContent { get; set; }

        /// <summary>
        /// The content's text: ElviLor parses a custom message's ToString() as its JSON content.
        /// </summary>
        public override string ToString()
        {
            return this.CustomContent == null ? string.Empty : this.CustomContent.ToString();
        }
    }
}
