/*
 * Uploads the picture at HeadFilePath as the user's head picture. The OK command checks that the
 * file exists, then sends its bytes as Base64 text, with the extension and the login token, to
 * UsersApi.SetUserHeadPic. The reply either shows an error in the pop-up or closes it.
 */
using System;
using System.IO;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.UserLogin
{
    /// <summary>
    /// Pop-up that uploads a picture file as the user's head picture.
    /// </summary>
    public class SetUserHeadViewModel : PopWinViewModel
    {
        private string _headFilePath;

        public SetUserHeadViewModel()
        {
            WinTitle = "设置头像";
            OkCommand = new Command("保存头像", OnOkCommand);
        }

        public Command OkCommand { get; set; }

        /// <summary>
        /// 选中的头像图片文件
        /// </summary>
        public string HeadFilePath
        {
            get { return _headFilePath; }
            set
            {
                _headFilePath = value;
                RaisePropertyChanged(() => HeadFilePath);
            }
        }

        private void OnOkCommand(object obj)
        {
            ResetErrorEmpty();
            // An empty path and a path to a file that no longer exists get the same prompt, and
            // nothing is sent.
            if (string.IsNullOrEmpty(HeadFilePath) || !File.Exists(HeadFilePath))
            {
                ErrorInfo = "请选择头像图片";
                return;
            }
            // The picture goes up as Base64 text with its file extension.
            var headFile = Convert.ToBase64String(File.ReadAllBytes(HeadFilePath));
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            // The reply arrives later in OnSetUserHeadBack. Path.GetExtension keeps the dot, so a
            // path ending in "a.png" sends ".png", and a file without an extension sends an empty
            // string.
            UsersApi.SetUserHeadPic(OnSetUserHeadBack, uiService.LoginToken, headFile, Path.GetExtension(HeadFilePath));
        }

        private void OnSetUserHeadBack(TupleDataModel model)
        {
            if (model == null)
            {
                string error = "OnSetUserHeadBack(): model is null";
                Logger.WriteLineError("SetUserHeadViewModel->" + error);
                ErrorInfo = error;
                return;
            }
            // ErrorNo 0 is success. Any other value shows the server's ErrorInfo and leaves the
            // pop-up open, so the user can pick another file and try again.
            if (model.ErrorNo != 0)
            {
                ErrorInfo = model.ErrorInfo;
                return;
            }
            CloseAction();
        }
    }
}
