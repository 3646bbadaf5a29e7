using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// 交易地址选择: the trade addresses (APIs) of the broker counter chosen on the login window.
    /// CheckPing tests each address in turn off the UI thread; the reachable ones are listed
    /// first and, when the chosen address does not answer, the first reachable one is chosen.
    /// The login sends its requests to CurrentAddr.
    /// </summary>
    public class TradeAddrSelectViewModel : ViewModel
    {
        private ObservableCollection<TradeApiEntity> _addrList = new ObservableCollection<TradeApiEntity>();
        private TradeApiEntity _currentAddr;
        private bool _isLoading;

        /// <summary>
        /// 交易地址列表
        /// </summary>
        public ObservableCollection<TradeApiEntity> AddrList
        {
            get { return _addrList; }
            set
            {
                _addrList = value;
                RaisePropertyChanged(() => AddrList);
            }
        }

        /// <summary>
        /// 当前选择的交易地址
        /// </summary>
        public TradeApiEntity CurrentAddr
        {
            get { return _currentAddr; }
            set
            {
                _currentAddr = value;
                RaisePropertyChanged(() => CurrentAddr);
            }
        }

        /// <summary>
        /// 是否正在检测
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// Shows the addresses of a newly chosen counter; the first one is chosen until a check
        /// says otherwise.
        /// </summary>
        public void SetAddrList(List<TradeApiEntity> apiList)
        {
            AddrList = new ObservableCollection<TradeApiEntity>(apiList ?? new List<TradeApiEntity>());
            CurrentAddr = AddrList.FirstOrDefault();
        }

        /// <summary>
        /// 检测各交易地址是否可连接
        /// </summary>
        public void CheckPing()
        {
            var addrs = AddrList.ToList();
            if (addrs.Count == 0)
            {
                return;
            }
            IsLoading = true;
            Task.Factory.StartNew(() =>
            {
                var reachable = addrs.Where(x => CommunicationFactory.TestConnect(x.ApiAddr)).ToList();
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
                {
                    var current = CurrentAddr;
                    AddrList = new ObservableCollection<TradeApiEntity>(reachable.Concat(addrs.Except(reachable)));
                    CurrentAddr = current != null && reachable.Contains(current)
                        ? current
                        : reachable.FirstOrDefault() ?? current;
                    IsLoading = false;
                }));
            });
        }
    }
}
