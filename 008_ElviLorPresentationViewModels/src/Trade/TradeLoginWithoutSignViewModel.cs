using System;
using System.Diagnostics;
using ElviLor.Core;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Presentation.ViewModels.Common;

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// Shown after a trade login whose account has not signed the service agreement
    /// (TradeLoginInfo.IsSigned false): the server's description, and a command that opens the
    /// signing page (H5Url) in the browser.
    /// </summary>
    public class TradeLoginWithoutSignViewModel : PopWinViewModel
    {
        public TradeLoginWithoutSignViewModel(TradeLoginInfo loginInfo)
        {
            WinTitle = "签约提示";
            Description = loginInfo.SignDesc;
            SignUrl = loginInfo.H5Url;
            SignCommand = new Command("去签约", OnSignCommand);
        }

        /// <summary>
        /// 签约页面地址
        /// </summary>
        public string SignUrl { get; private set; }

        /// <summary>
        /// 打开签约页面
        /// </summary>
        public Command SignCommand { get; set; }

        private void OnSignCommand(object obj)
        {
            ResetErrorEmpty();
            if (string.IsNullOrEmpty(SignUrl))
            {
                ErrorInfo = "签约地址为空，请联系客服";
                return;
            }
            try
            {
                Process.Start(SignUrl);
                CloseAction();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("TradeLoginWithoutSignViewModel->OnSignCommand():" + ex);
                ErrorInfo = "打开签约页面失败";
            }
        }
    }
}
