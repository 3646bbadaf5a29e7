using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CustomerService
{
    /// <summary>
    /// One file message: where the file is on the server, where it is kept locally, and the
    /// download result the item shows under the file name.
    /// </summary>
    public class NIMFileMessageViewModel : ViewModel
    {
        /// <summary>
        /// Fixed at construction; as for images, the message's own local file path wins, and the
        /// SDK attachment path is used only when that is null.
        /// </summary>
        public readonly string LocalPath = null;
        public readonly string Url = null;

        string status = null;
        /// <summary>
        /// 下载结果（已下载、下载超时、下载异常、下载出错）
        /// </summary>
        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        public NIMFileMessageViewModel(NIM.NIMFileMessage msg)
        {
            NIM.NIMFileAttachment att = msg.FileAttachment;
            Url = att == null ? null : att.RemoteUrl;
            string attPath = NIM.TalkAPI.GetAttachmentPathFromMsg(msg);
            LocalPath = msg.LocalFilePath ?? attPath;
        }
    }
}
