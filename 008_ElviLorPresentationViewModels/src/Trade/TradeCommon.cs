using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// Trade helpers shared by the main window and the trade view models: preparing the trade
    /// login window, the order confirmation box, and reaching the open trade window.
    /// </summary>
    public static class TradeCommon
    {
        /// <summary>
        /// Loads the futures companies off the UI thread and then creates the trade login window
        /// with its view model, so that the window can be shown (it refuses to show until the
        /// companies are loaded). A failed load is logged; the main window tries again on its
        /// next start.
        /// </summary>
        public static void InitTradeLoginWindow()
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                string errorInfo;
                if (!TradeApi.GetFutureCompanys(out errorInfo))
                {
                    Logger.WriteLineError("InitTradeLoginWindow():" + errorInfo);
                    return;
                }
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
                    TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeLoginName, new TradeLoginViewModel())));
            });
        }

        /// <summary>
        /// Shows the order confirmation modally over the trade window; true when the user
        /// confirmed.
        /// </summary>
        public static bool ShowConfirmBox(EntrustConfirmBoxViewModel viewModel, Window owner)
        {
            var window = TradeApi.uiService.CreateOrGetWindow(Windows.PopWindow.ToString(), viewModel) as Window;
            if (window == null)
            {
                Logger.WriteLineError("ShowConfirmBox():PopWindow is null");
                return false;
            }
            window.Owner = owner;
            window.ShowDialog();
            return viewModel.DialogResult == true;
        }

        /// <summary>
        /// The trade window's view model, with the window brought to the front; null when no
        /// trade account is signed in.
        /// </summary>
        public static TradeViewModel GoToTradeTab()
        {
            if (TradeApi.TradeAccount == null && TradeApi.VirtualTradeAccount == null)
            {
                return null;
            }
            var viewModel = GetTradeViewModel();
            if (viewModel == null)
            {
                return null;
            }
            var tradeWindow = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName);
            var window = tradeWindow as Window;
            if (window != null)
            {
                // Show toggles the trade window, so it is called only while the window is hidden.
                if (window.Visibility != Visibility.Visible)
                {
                    tradeWindow.Show();
                }
                window.Activate();
            }
            viewModel.AccountTabSelectedIndex = 0;
            return viewModel;
        }

        /// <summary>
        /// The positions last queried by the trade window; null when it is not open.
        /// </summary>
        public static List<PositionInfo> GetTradePos()
        {
            var viewModel = GetTradeViewModel();
            if (viewModel == null)
            {
                return null;
            }
            var positions = viewModel.TotalAccountViewModel.RightViewModel.PositionViewModel.ObsPosition;
            return positions == null ? null : positions.ToList();
        }

        /// <summary>
        /// The view model of the trade window; null while the window has none.
        /// </summary>
        public static TradeViewModel GetTradeViewModel()
        {
            var tradeWindow = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName);
            return tradeWindow == null ? null : tradeWindow.ViewModel as TradeViewModel;
        }
    }
}
