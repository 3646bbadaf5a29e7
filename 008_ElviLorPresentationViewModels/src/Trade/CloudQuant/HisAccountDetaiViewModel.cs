using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Presentation.ViewModels.Trade.Base;

namespace ElviLor.Presentation.ViewModels.Trade.CloudQuant
{
    /// <summary>
    /// 历史托管账户详情: the account name, profit and copies of a closed follow account and its
    /// operation log per day; queried on open and again with the query command.
    /// </summary>
    public class HisAccountDetaiViewModel : HisBaseViewModel
    {
        private readonly string _followAccount;
        private ObservableCollection<HisAccountDetail> _obsData;
        private HisAccountDetailModel _detail;

        public HisAccountDetaiViewModel(string followAccount)
        {
            WinTitle = "历史托管账户详情";
            _followAccount = followAccount;
            _obsData = new ObservableCollection<HisAccountDetail>();
            QryCommand = new Command("查询历史托管账户详情", OnQryCommand);
            OnQryCommand(null);
        }

        public ObservableCollection<HisAccountDetail> ObsData
        {
            get { return _obsData; }
            set
            {
                _obsData = value;
                RaisePropertyChanged(() => ObsData);
            }
        }

        /// <summary>
        /// 账户名称、收益、份数
        /// </summary>
        public HisAccountDetailModel Detail
        {
            get { return _detail; }
            set
            {
                _detail = value;
                RaisePropertyChanged(() => Detail);
            }
        }

        private void OnQryCommand(object obj)
        {
            IsShowEmptyMsg = false;
            IsShowLoading = true;
            CommunicationFactory.QueryHisAccountDetail(_followAccount, OnQryDataBack);
        }

        private void OnQryDataBack(HisAccountDetailModel model)
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
            {
                IsShowLoading = false;
                if (model.ErrorNo != 0)
                {
                    TradeApi.uiService.ShowEx(model.ErrorInfo);
                    return;
                }
                Detail = model;
                ObsData = new ObservableCollection<HisAccountDetail>(model.Data);
                IsShowEmptyMsg = ObsData.Count == 0;
            }));
        }
    }
}
