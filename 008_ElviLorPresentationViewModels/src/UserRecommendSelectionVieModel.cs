/*
 * Fetches a recommended contract list for the logged-in user and lets the user add all of it to
 * the futures selection group with one command. InitData sends the request, and the callback runs
 * on the UI thread. On success it stores the response in RecommendData, copies its button text to
 * BtnText and sets HasInitData. AddAllCommand does nothing until RecommendData has been set. On a
 * successful add, the parent view model is told through UserRecommandSelectionAdd; any failure
 * shows a message box with the server's error text.
 */
using System;
using System.Linq;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Core;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using System.Linq.Expressions;
using System.Windows;

namespace ElviLor.Presentation.ViewModels
{
    public class UserRecommendSelectionVieModel : ViewModel
    {
        private string _btnText;
        private UserRecommendSelectionDataModel _recommendData;
        public Command AddAllCommand { get; set; }

        public UserSelectionViewModel Parent { get; set; }

        /// <summary>
        /// Becomes true only after a successful fetch and is never reset in this class, so a failed
        /// request leaves it false.
        /// </summary>
        public bool HasInitData { get; set; }


        public UserRecommendSelectionVieModel(UserSelectionViewModel parent)
        {
            Parent = parent;
            AddAllCommand = new Command("一键添加推荐自选",OnAddAllCommand);
        }

        public string BtnText
        {
            get
            {
                return _btnText;
            }
            set
            {
                _btnText = value;
                AutoRaisePropertyChanged("BtnText");
            }
        }


        public void InitData()
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            // With no IUiService registered, no request is made and RecommendData stays null, so
            // the add-all command stays inert.
            if (uiService != null)
            {
                // The second argument is a comma-separated list of field names for the server to
                // return; the result arrives through OnGetUserRecommendDataBack.
                UsersApi.GetUserRecommendSelectionData(uiService.LoginToken, "exchange,exShort,contractName,symbol,mainContract,position,nowV,upDownRate,upDown,curVolume,openInterest,masukura,currHands,bids,asks,openP,highP,lowP,preSettlementP,preCloseP,fundFlow,precipitationFunds,speculateR,futureType,bidPx,askPx", OnGetUserRecommendDataBack);
            }
        }

        //一键添加推荐自选
        private void OnAddAllCommand(object obj)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            if (uiService != null && RecommendData != null)
            {
                // Contract ids 101 and 205, for example, become "101,205", all added to the same
                // group in one request.
                var contractIdArr = RecommendData.Data.Select(x=>x.ContractId.ToString()).ToArray();
                var contractIds = string.Join(",", contractIdArr);

                //添加一键推荐自选数据
                UsersApi.AddToSelection(uiService.LoginToken, contractIds, UserCommon.FutureUserSelectionGroupId, OnAddAllSelectionBack);
            }
        }

        private void OnAddAllSelectionBack(WebResposeBaseModel model)
        {
            // The handling is queued onto the WPF UI thread without waiting, so the message box
            // and the parent refresh run there.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx("添加推荐自选列表失败：" + model.ErrorInfo, CyneVioMessageBoxButton.OK, null, "");
                    return;
                }

                // Reached only when ErrorNo is 0; after an error the parent is not told.
                Parent.UserRecommandSelectionAdd();
                

            }));

        }

        public UserRecommendSelectionDataModel RecommendData
        {
            get
            {
                return _recommendData;
            }
            set
            {
                _recommendData = value;
                AutoRaisePropertyChanged("RecommendData");
            }
        }

        private void OnGetUserRecommendDataBack(UserRecommendSelectionDataModel model)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx("获取推荐自选列表：" + model.ErrorInfo, CyneVioMessageBoxButton.OK, null, "");
                    return;
                }

                // An error response returns early, so the previous RecommendData and BtnText are
                // kept.
                RecommendData = model;
                BtnText = model.BtnText;

                HasInitData = true;
                
            }));
        }
    }
}
