using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Trade.Base;

namespace ElviLor.Presentation.ViewModels.Trade.CloudQuant
{
    /// <summary>
    /// 历史托管账户: the cloud follow accounts closed between the chosen dates; a row's detail
    /// (its daily operation log) opens in HisAccountDetaiViewModel.
    /// </summary>
    public class HisAccountsViewModel : HisBaseViewModel
    {
        private ObservableCollection<HisAccount> _obsData;

        public HisAccountsViewModel()
        {
            WinTitle = "历史托管账户";
            QryCommand = new Command("查询历史托管账户", OnQryCommand);
            DetailCommand = new Command("历史托管账户详情", OnDetailCommand);
            _obsData = new ObservableCollection<HisAccount>();
        }

        public ObservableCollection<HisAccount> ObsData
        {
            get { return _obsData; }
            set
            {
                _obsData = value;
                RaisePropertyChanged(() => ObsData);
            }
        }

        /// <summary>
        /// 查看一个历史账户的详情，参数为该行
        /// </summary>
        public Command DetailCommand { get; set; }

        private void OnQryCommand(object obj)
        {
            IsShowEmptyMsg = false;
            IsShowLoading = true;
            CommunicationFactory.QueryHisAccounts(BeginDate, EndDate, OnQryDataBack);
        }

        private void OnQryDataBack(HisAccountsModel model)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                IsShowLoading = false;
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo);
                    return;
                }
                ObsData = new ObservableCollection<HisAccount>(model.Data);
                IsShowEmptyMsg = ObsData.Count == 0;
            }));
        }

        private void OnDetailCommand(object obj)
        {
            var account = obj as HisAccount;
            if (account == null)
            {
                return;
            }
            UserCommon.CreatePopWindow(new HisAccountDetaiViewModel(account.FollowAccount.ToString()));
        }
    }
}
