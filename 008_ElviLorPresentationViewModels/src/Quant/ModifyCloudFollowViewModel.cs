/*
 * Edits the share count and stop loss of a follow that already exists, or cancels it. Both
 * commands look up the follow account again at click time, then ask for confirmation before any
 * request is sent. Each reply is handled on the application's dispatcher by one shared handler. On
 * success that handler sets ExistFollow (true after a modify, false after a cancel), asks the
 * trade window to query funds again, and closes through CloseAction. Exceptions in the constructor
 * and in both commands are logged and not rethrown.
 */
using System;
using System.Windows;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.Trade;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// Changes or ends an existing cloud-hosted copy trade. The follow is named by its follow
    /// account, found among the trade window's cloud accounts by the strategy id.
    /// </summary>
    public class ModifyCloudFollowViewModel : BaseCloudFolowViewModel
    {
        public Command CloseFollowCommand
        {
            get;
            set;
        }

        public ModifyCloudFollowViewModel(BaseFollowPageModel page, string strategyId)
            : base(page, strategyId)
        {
            // An exception here is only logged, so the object is still built, and members after
            // the failing line keep their defaults.
            try
            {
                // Unlike a new follow, the form starts as an existing follow, not a creation.
                this.IsCreate = false;
                this.ExistFollow = true;
                // The form starts at the shares the follow holds now.
                this.Hand = page.Copies;
                this.BtnCommand = new Command("修改云托管", new Action<object>(this.OnBtnCommand), null, true);
                this.CloseFollowCommand = new Command("取消云托管", new Action<object>(this.OnCloseFollowCommand), null, true);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// The follow account of this strategy, or null when the trade window holds none.
        /// </summary>
        private string GetFollowAccount()
        {
            // Returns null in four cases: the trade view model, its cloud accounts model or its
            // Data list is missing, or no entry matches. Find returns the first entry whose
            // StrategyId equals this strategy's id.
            var vm = TradeCommon.GetTradeViewModel();
            if (vm == null || vm.CloudAccountsModel == null || vm.CloudAccountsModel.Data == null)
            {
                return null;
            }
            var cloudAccount = vm.CloudAccountsModel.Data.Find(x => x.StrategyId == this.strategyId);
            return cloudAccount == null ? null : cloudAccount.FollowAccount;
        }

        private void OnBtnCommand(object obj)
        {
            try
            {
                // Both bounds are inclusive. With MinCopies 1 and MaxCopies 10, Hand 1 and Hand 10
                // pass, while 0 and 11 show the message and send nothing.
                if (this.Hand < this.MinCopies || this.Hand > this.MaxCopies)
                {
                    TradeApi.uiService.ShowEx("您输入的份数不合法,请重新输入云托管手数", CyneVioMessageBoxButton.OK, null, "", "", false);
                    return;
                }

                // The account is read at each click, not kept from the constructor, so the trade
                // window's current cloud account list decides it.
                var followAccount = GetFollowAccount();
                if (string.IsNullOrEmpty(followAccount))
                {
                    TradeApi.uiService.ShowEx("获取云托管账户失败,不能修改云托管", CyneVioMessageBoxButton.OK, null, "", "", false);
                    return;
                }

                var str = string.Format("策略：{0}\r\n份数：{1}\r\n投资金额：{2}\r\n止损:{3}\r\n期货账户：{4}", this.StrategyName, this.Hand, this.TotalAmount, this.StopLossValue, this.FutureAccount);
                var result = TradeApi.uiService.ShowEx(str, CyneVioMessageBoxButton.YESNO, null, "", "确认修改", false);
                // Only a Yes answer sends the request. Any other answer leaves the form open and
                // sends nothing.
                if (result.Result == CyneVioMessageValue.Yes)
                {
                    // The new share count and the stop loss go in one request. The reply arrives
                    // at OnModifyFollowBack.
                    CommunicationFactory.ModifyFollow(followAccount, this.Hand, this.OnModifyFollowBack, this.StopLossValue);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void OnCloseFollowCommand(object obj)
        {
            try
            {
                // Cancelling skips the share range check; it only needs the follow account.
                var followAccount = GetFollowAccount();
                if (string.IsNullOrEmpty(followAccount))
                {
                    TradeApi.uiService.ShowEx("获取云托管账户失败,不能取消云托管", CyneVioMessageBoxButton.OK, null, "", "", false);
                    return;
                }

                var result = TradeApi.uiService.ShowEx("取消后将不再为您托管该策略,是否继续？", CyneVioMessageBoxButton.YESNO, null, "", "取消托管", false);
                if (result.Result == CyneVioMessageValue.Yes)
                {
                    // The reply arrives at OnCloseFollowBack, which marks the follow as gone once
                    // it succeeds.
                    CommunicationFactory.CloseFollow(followAccount, this.OnCloseFollowBack);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void OnModifyFollowBack(WebResposeBaseModel obj)
        {
            OnFollowBack(obj, true);
        }

        private void OnCloseFollowBack(WebResposeBaseModel obj)
        {
            OnFollowBack(obj, false);
        }

        /// <summary>
        /// On success the follow flag takes its new state, the trade window's funds are asked for
        /// again and the window closes; on failure the server's text is shown and the window stays.
        /// </summary>
        private void OnFollowBack(WebResposeBaseModel obj, bool existFollow)
        {
            // The handler is queued on the application's dispatcher, so the message box, the bound
            // flag and CloseAction run on the UI thread, whichever thread delivers the reply.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Any non-zero ErrorNo counts as failure. The flag stays as it was and the window
                // stays open.
                if (obj.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(obj.ErrorInfo, CyneVioMessageBoxButton.OK, null, "", "", false);
                    return;
                }

                this.ExistFollow = existFollow;
                var vm = TradeCommon.GetTradeViewModel();
                if (vm == null)
                {
                    // Without a trade view model the funds are not queried, but the flag is still
                    // set and the window still closes.
                    Logger.WriteLineError("OnModifyFollowBack viewModel is null");
                }
                else
                {
                    vm.TotalAccountViewModel.RightViewModel.QueryFundInfo();
                }
                this.CloseAction.Invoke();
            }));
        }
    }
}
