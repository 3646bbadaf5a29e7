/*
 * Drives two actions on a strategy detail header: managing cloud hosting (云托管) and subscribing to
 * or unsubscribing from strategy signals. The click handlers check preconditions, then send
 * asynchronous requests through CommunicationFactory and pass the callbacks defined here. Each
 * callback moves its work onto the application dispatcher with BeginInvoke, so UI and view-model
 * changes happen on the UI thread. The handlers and callbacks share one piece of state: this
 * control's DataContext, read as a QuantStrategyDetailViewModel. After a success, the follow or
 * subscription flag is written both to that StrategyDetail and to the matching StrategyId entry in
 * the ancestor StrategyListView's ObsStrategyInfo, which keeps the two in sync.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Quant;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;

namespace ElviLor.Presentation.Controls.Views.Quant
{
	/// <summary>
	/// StrategyDetailTop.xaml 的交互逻辑
	/// </summary>
	public partial class StrategyDetailTop : UserControl
    {
        public StrategyDetailTop()
        {
            InitializeComponent();
        }

        #region 云托管操作
        /// <summary>
        /// Callback for CreateFollowPage. A nonzero ErrorNo shows ErrorInfo. Otherwise it opens the
        /// create popup for the returned page and then aligns the follow flag with the popup view
        /// model's ExistFollow, which is read after CreatePopWindow returns.
        /// </summary>
        void OnCreateFollowPageBack(StrategyCreateFollowPageModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if(model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo);
                }
                else
                {
                    // DataContext is read when the callback runs, not when the button was clicked,
                    // so it is whatever detail is bound at response time.
                    var selectDetail = this.DataContext as QuantStrategyDetailViewModel;
                    if (selectDetail == null)
                    {
                        TradeApi.uiService.ShowEx("创建云托管，获取选择的策略详情失败");
                        return;
                    }
                    // The popup is built from the page data in the response plus the strategy id
                    // of the currently bound detail.
                    var viewModel = new CreateCloudFollowViewModel(model.Page, selectDetail.StrategyDetail.StrategyId);
                    UserCommon.CreatePopWindow(viewModel);
                    
                    ModifyFollowText(selectDetail.StrategyDetail, viewModel.ExistFollow);
                }
            }));
        }

        /// <summary>
        /// Callback for ModifyFollowPage. Unlike the create callback, it checks ErrorNo before
        /// dispatching, and it dispatches the error message and the success path separately.
        /// </summary>
        void OnModifyFollowPageBack(StrategyModifyFollowPageModel model)
        {
            if(model.ErrorNo != 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(()=> {
                    TradeApi.uiService.ShowEx(model.ErrorInfo);
                }));
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var selectDetail = this.DataContext as QuantStrategyDetailViewModel;
                if (selectDetail == null)
                {
                    TradeApi.uiService.ShowEx("修改云托管，获取选择的策略详情失败");
                    return;
                }
                var viewModel = new ModifyCloudFollowViewModel(model.Page, selectDetail.StrategyDetail.StrategyId);
                UserCommon.CreatePopWindow(viewModel);
                ModifyFollowText(selectDetail.StrategyDetail, viewModel.ExistFollow);
            }));
        }

        /// <summary>
        /// Does nothing unless the flag actually changes; in that case it also skips the list
        /// search. Example: IsFollow false and isFollow true sets the detail to true, then sets the
        /// list item with the same StrategyId to true.
        /// </summary>
        void ModifyFollowText(QuantStrategyDetail detail, bool isFollow)
        {
            if(detail.IsFollow != isFollow)
            {
                detail.IsFollow = isFollow;

                // Walks up the visual tree from this control. If the control is not hosted inside
                // a StrategyListView, only the detail flag changes.
                var strListView = WindowHelper.FindVisualParent<StrategyListView>(this);
                if (strListView == null)
                    return;

                var vm = strListView.DataContext as QuantStrategyListViewModel;
                if (vm == null)
                    return;

                // Stops at the first item whose StrategyId matches, so only that one entry is
                // updated.
                foreach(var item in vm.ObsStrategyInfo)
                {
                    if (item.StrategyId == detail.StrategyId)
                    {
                        item.IsFollow = isFollow;
                        break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Guards run in this order: real trading only, then a logged-in futures account, then the
        /// trade window's TradeViewModel, then the bound strategy detail. After that it picks
        /// modify when a cloud account record exists for this strategy, and create otherwise.
        /// </summary>
        private void BtnManageCloud_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!TradeApi.IsRealTrade)
                {
                    TradeApi.uiService.ShowEx("模拟交易不能操作云托管");
                    return;
                }
                //判断是否有账号
                var account = TradeApi.TradeAccount;
                if (account == null)
                {
                    if (TradeApi.TradeAccount == null)
                    {
                        // The user is offered the trade main window only after confirming with OK;
                        // either choice ends the click here.
                        var res = TradeApi.uiService.ShowEx("此操作请先登录期货账号,是否登录？", CyneVioMessageBoxButton.OKCancel);
                        if (res.Result == CyneVioMessageValue.OK)
                        {
                            TradeApi.ShowTradeMainWidow();
                        }
                    }
                    return;
                }

                // The cloud account records are held in the trade main window's view model, so
                // that window is fetched to reach CloudAccountsModel.
                var tradeWin = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName,null);
                var viewModel = tradeWin.ViewModel as TradeViewModel;
                if (viewModel == null)
                {
                    Logger.WriteLineError("BtnManageCloud_Click viewModel is null");
                    TradeApi.uiService.ShowEx("管理云托管获取交易账户信息失败,不能操作云托管");
                    return;
                }

                var detail = this.DataContext as QuantStrategyDetailViewModel;
                if (detail == null)
                {
                    Logger.WriteLineError("BtnManageCloud_Click viewModel is null");
                    TradeApi.uiService.ShowEx("管理云托管获取选择的策略信息失败,不能操作云托管");
                    return;
                }

                // A missing CloudAccountsModel is handled like a strategy with no hosting record,
                // so the create page is requested.
                if(viewModel.CloudAccountsModel == null)
                {
                    CommunicationFactory.CreateFollowPage(detail.StrategyDetail.StrategyId, OnCreateFollowPageBack);
                    return;
                }
                // Looks for this strategy in the hosting records; a null result means there is no
                // existing hosting, so the create path is taken.
                var cloudAccount = viewModel.CloudAccountsModel.Data.Find(x => x.StrategyId == detail.StrategyDetail.StrategyId);
                if(cloudAccount == null)
                {
                    CommunicationFactory.CreateFollowPage(detail.StrategyDetail.StrategyId, OnCreateFollowPageBack);
                    return;
                }

                // An existing hosting is modified by its FollowAccount rather than by the strategy
                // id.
                CommunicationFactory.ModifyFollowPage(cloudAccount.FollowAccount, OnModifyFollowPageBack);
            }
            catch(Exception ex)
            {
                // Any exception is only logged; the user sees no message.
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// Toggles the subscription based on the current IsSub flag. Unsubscribing asks for OK
        /// confirmation first; subscribing is sent immediately. The flag itself changes only in the
        /// callbacks, after the server reports success.
        /// </summary>
        private void BtnSubClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = this.DataContext as QuantStrategyDetailViewModel;
                if(viewModel == null)
                {
                    TradeApi.uiService.ShowEx("订阅，获取选择的策略失败");
                    return;
                }
                var detail = viewModel.StrategyDetail;
                // The login token comes from the IUiService resolved through ServiceManager, while
                // the dialogs use TradeApi.uiService.
                IUiService uiService = ServiceManager.Instance.GetService<IUiService>();
                if (detail.IsSub)
                {
                    var res = TradeApi.uiService.ShowEx("取消后将不再收到策略信号,是否继续？", CyneVioMessageBoxButton.OKCancel);
                    if (res.Result == CyneVioMessageValue.OK)
                    {
                        CommunicationFactory.UnSubscibeStrategy(uiService.LoginToken, detail.StrategyId, OnUnSubscibeStrategyBack);
                    }
                }
                else
                {
                    CommunicationFactory.SubscibeStrategy(uiService.LoginToken, detail.StrategyId, OnSubscibeStrategyBack);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        /// <summary>
        /// On ErrorNo 0, clears IsSub on the matching list entry and then on the bound detail, on
        /// the UI thread. Otherwise it shows the failure reason from ErrorInfo.
        /// </summary>
        void OnUnSubscibeStrategyBack(WebResposeBaseModel model)
        {
            if (model.ErrorNo == 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var strListView = WindowHelper.FindVisualParent<StrategyListView>(this);
                    if (strListView == null)
                    {
                        TradeApi.uiService.ShowEx("取消订阅成功后，获取策略列表失败");
                        return;
                    }

                    var vm = strListView.DataContext as QuantStrategyListViewModel;
                    var detailVm = this.DataContext as QuantStrategyDetailViewModel;
                    // Both view models are needed. If either is missing, the method returns before
                    // touching any flag, so the detail keeps its old IsSub.
                    if(detailVm == null || vm == null)
                    {
                        TradeApi.uiService.ShowEx("取消订阅成功后，获取选中的策略和策略列表失败");
                        return;
                    }

                    var source = vm.ObsStrategyInfo;
                    foreach (var item in source)
                    {
                        if (item.StrategyId == detailVm.StrategyDetail.StrategyId)
                        {
                            item.IsSub = false;
                            break;
                        }
                    }
                    // The detail is updated after the list loop, so an early return above leaves
                    // both flags unchanged.
                    detailVm.StrategyDetail.IsSub = false;
                }));
            }
            else
            {
                // The service is resolved on the calling thread and captured by the dispatched
                // closure.
                IUiService uiService = ServiceManager.Instance.GetService<IUiService>();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    uiService.ShowEx("取消订阅失败，失败原因："+model.ErrorInfo);
                }));
            }
        }

        /// <summary>
        /// Mirror of the unsubscribe callback: on ErrorNo 0 it sets IsSub true on the matching list
        /// entry and then on the bound detail, and otherwise it shows the failure reason.
        /// </summary>
        void OnSubscibeStrategyBack(WebResposeBaseModel model)
        {
            if (model.ErrorNo == 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var strListView = WindowHelper.FindVisualParent<StrategyListView>(this);
                    if (strListView == null)
                    {
                        TradeApi.uiService.ShowEx("取消订阅成功后，获取策略列表失败");
                        return;
                    }

                    var vm = strListView.DataContext as QuantStrategyListViewModel;
                    var detailVm = this.DataContext as QuantStrategyDetailViewModel;
                    if (detailVm == null || vm == null)
                    {
                        TradeApi.uiService.ShowEx("取消订阅成功后，获取选中的策略和策略列表失败");
                        return;
                    }

                    var source = vm.ObsStrategyInfo;
                    foreach (var item in source)
                    {
                        if (item.StrategyId == detailVm.StrategyDetail.StrategyId)
                        {
                            item.IsSub = true;
                            break;
                        }
                    }
                    // This runs only after the list view and both view models were found, so a
                    // missing ancestor leaves the detail unsubscribed in the UI.
                    detailVm.StrategyDetail.IsSub = true;
                }));
            }
            else
            {
                IUiService uiService = ServiceManager.Instance.GetService<IUiService>(); 
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    uiService.ShowEx("订阅失败，失败原因：" + model.ErrorInfo);
                }));
            }
        }
    }
}
