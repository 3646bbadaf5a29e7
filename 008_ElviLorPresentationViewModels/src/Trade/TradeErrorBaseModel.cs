using System;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// Handles an error reply of a trade request: the error is logged under the caller's name and,
    /// unless the caller asks for the log only, shown to the user in a message box.
    /// DoTradeError may be called from any thread and shows the box on the UI thread;
    /// DoSyncTradeError is for callers already on the UI thread.
    /// </summary>
    public static class TradeErrorBaseModel
    {
        /// <summary>
        /// 处理交易错误（可在任意线程调用）
        /// </summary>
        /// <param name="errorNo">错误号</param>
        /// <param name="errorInfo">错误信息</param>
        /// <param name="caller">调用处，写入日志</param>
        /// <param name="isShowMsg">是否弹框提示</param>
        public static void DoTradeError(int errorNo, string errorInfo, string caller = "", bool isShowMsg = true)
        {
            Logger.WriteLineError(string.Format("{0}ErrorNo={1}, ErrorInfo={2}", caller, errorNo, errorInfo));
            if (!isShowMsg)
            {
                return;
            }
            var dispatcher = ServiceManager.MainDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                ShowError(errorInfo);
            }
            else
            {
                dispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() => ShowError(errorInfo)));
            }
        }

        /// <summary>
        /// 处理交易错误（在界面线程调用）
        /// </summary>
        public static void DoSyncTradeError(int errorNo, string errorInfo, string caller = "", bool isShowMsg = true)
        {
            Logger.WriteLineError(string.Format("{0}ErrorNo={1}, ErrorInfo={2}", caller, errorNo, errorInfo));
            if (isShowMsg)
            {
                ShowError(errorInfo);
            }
        }

        private static void ShowError(string errorInfo)
        {
            if (TradeApi.uiService == null)
            {
                return;
            }
            TradeApi.uiService.ShowEx(errorInfo);
        }
    }
}
