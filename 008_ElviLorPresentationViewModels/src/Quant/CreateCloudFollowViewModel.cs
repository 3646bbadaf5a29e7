/*
 * Popup view model for creating a cloud follow. The constructor switches the base into create mode
 * and builds two commands. One opens the risk agreement page; the other checks the share count,
 * asks for confirmation and sends the create request. The server reply comes back through
 * OnCreateFollowBack and is handled on the UI dispatcher. That handler sets ExistFollow, refreshes
 * the trade window's fund information and closes the popup.
 */
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Functions;
using ElviLor.Presentation.ViewModels.Trade;
using System;
using System.Diagnostics;
using System.Windows;

namespace ElviLor.Presentation.ViewModels.Quant
{
    public class CreateCloudFollowViewModel : BaseCloudFolowViewModel
    {

        public Command AgreeTipCommand
        {
            get;
            set;
        }
        /// <summary>
        /// The base constructor has already filled the properties. Any exception here is logged and
        /// swallowed, so an instance can end up without its commands.
        /// </summary>
        public CreateCloudFollowViewModel(BaseFollowPageModel page, string id)
            : base(page, id)
        {
            try
            {
                this.IsCreate = true;               
                // The "as" cast yields null when the page is another subtype of
                // BaseFollowPageModel; later uses must allow for that.
                this.createPageInfo = this.pageInfo as StrategyCreateFollowPage;
                this.BtnCommand = new Command("创建云托管", new Action<object>(this.OnBtnCommand), null, true);
                this.AgreeTipCommand = new Command("云托管协议", new Action<object>(this.OnAgreeTipCommand), null, true);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        void OnAgreeTipCommand(object obj)
        {
            if (this.pageInfo != null)
            {
                Uri agreementUri;
                // The agreement link is opened only when it parses as an absolute http or https
                // address; any other text does nothing.
                if (createPageInfo != null
                    && Uri.TryCreate(createPageInfo.RiskAgrtUrl, UriKind.Absolute, out agreementUri)
                    && (agreementUri.Scheme == Uri.UriSchemeHttp || agreementUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(new ProcessStartInfo(createPageInfo.RiskAgrtUrl));
                }
            }
        }

        StrategyCreateFollowPage createPageInfo { get; set; }
      

        private void OnBtnCommand(object obj)
        {
            try
            {
                // The bounds are inclusive. With MinCopies 1 and MaxCopies 10, a Hand of 10 passes
                // and a Hand of 11 shows the error and stops.
                if (this.Hand < this.MinCopies || Hand > this.MaxCopies)
                {
                    TradeApi.uiService.ShowEx("您输入的份数不合法,请重新输入云托管手数", CyneVioMessageBoxButton.OK, null, "", "", false);
                    return;
                }

                var str = string.Format("策略：{0}\r\n份数：{1}\r\n投资金额：{2}\r\n止损:{3}\r\n期货账户：{4}",  createPageInfo.StrategyName,  Hand,  this.TotalAmount,this.StopLossValue, this.FutureAccount);

                // The request is sent only if the user answers Yes; any other answer does nothing.
                var result = TradeApi.uiService.ShowEx(str, CyneVioMessageBoxButton.YESNO, null, "", "确认托管", false);

                if (result.Result  == CyneVioMessageValue.Yes)
                {
                    // The reply is delivered later through OnCreateFollowBack, not as a return
                    // value.
                    CommunicationFactory.CreateFollow (this.strategyId, this.Hand, this.OnCreateFollowBack,this.StopLossValue);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void OnCreateFollowBack(WebResposeBaseModel obj)
        {
            // BeginInvoke moves the handling onto the UI thread, because the reply may arrive on
            // another thread while these properties and windows belong to the UI.
            Application.Current.Dispatcher.BeginInvoke(new Action( ()=>
            {
                // A nonzero ErrorNo means failure: the server's error text is shown and the popup
                // stays open.
                if (obj.ErrorNo != 0)
                {
                    this.ExistFollow = false;
                    TradeApi.uiService.ShowEx(obj.ErrorInfo, CyneVioMessageBoxButton.OK, null, "", "", false);
                }
                else
                {
                   var vm=  TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName).ViewModel as TradeViewModel ;
                   if (vm==null)
                   {
                       Logger.WriteLineError("OnModifyFollowBack viewModel is null");
                       TradeApi.uiService.ShowEx("获取交易账户信息失败,创建云托管后", CyneVioMessageBoxButton.OK, null, "", "", false);
                   
                   }
                   else
                   {
                       this.ExistFollow = true;
                       // Refreshes the fund figures in the trade window so they reflect the new
                       // follow.
                       vm.TotalAccountViewModel.RightViewModel.QueryFundInfo();
                      
                   }
               
                    // Runs in both success branches, so the popup closes even when the trade view
                    // model could not be found.
                    this.CloseAction.Invoke();
                }

            }));
        }
    }
}
