/*
 * Builds the list of tradable contracts on a thread-pool thread. It takes the cached trade
 * contract list, or asks the server for it when the cache is null or empty. It then prices all of
 * those contracts in one request and, on the main dispatcher, swaps in a new collection sorted by
 * symbol. Any failure is logged and leaves the previous list in place, which at first is the empty
 * collection made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.Trade
{
    /// <summary>
    /// 合约: the contracts open for trading, with their prices. The list is the cached trade
    /// contract list (fetched when the cache is still empty), priced in one request. Selecting a
    /// row publishes TradeContractInfoSelectedChangedEvent, on which the order-entry panel loads
    /// that contract's order page.
    /// </summary>
    public class ContractViewModel : ViewModel
    {
        private ObservableCollection<ContractWithPrice> _obsContract;
        private ContractWithPrice _selectedContract;

        public ContractViewModel()
        {
            _obsContract = new ObservableCollection<ContractWithPrice>();
            // The load waits on network requests, so it runs off the UI thread. The constructor
            // returns with the empty collection bound, and the real rows arrive later through the
            // ObsContract setter.
            ThreadPool.QueueUserWorkItem(o => LoadContracts());
        }

        /// <summary>
        /// 可交易合约列表
        /// </summary>
        public ObservableCollection<ContractWithPrice> ObsContract
        {
            get { return _obsContract; }
            set
            {
                _obsContract = value;
                RaisePropertyChanged(() => ObsContract);
            }
        }

        /// <summary>
        /// 选中的合约，选中后下单区切换到该合约
        /// </summary>
        public ContractWithPrice SelectedContract
        {
            get { return _selectedContract; }
            set
            {
                _selectedContract = value;
                RaisePropertyChanged(() => SelectedContract);
                // A null selection still raises the change for the binding but is not published,
                // so clearing the selection leaves the order-entry panel on the last contract.
                if (value != null)
                {
                    EventAggregator.Instance.GetEvent<TradeContractInfoSelectedChangedEvent>().Publish(value.Symbol);
                }
            }
        }

        private void LoadContracts()
        {
            try
            {
                IEnumerable<ContractInfo> contracts = DataCache.TradeContractList;
                // An empty cache is handled like a missing one. A list fetched from the server
                // here is only used for this load; this method does not store it back in
                // DataCache.
                if (contracts == null || !contracts.Any())
                {
                    var contractModel = CommunicationFactory.TradeContractModel();
                    // ErrorNo 0 means success. A null model or any other number is logged with the
                    // server's ErrorInfo, and the method returns without changing the list.
                    if (contractModel == null || contractModel.ErrorNo != 0)
                    {
                        Logger.WriteLineError("ContractViewModel->LoadContracts():" + (contractModel == null ? "model is null" : contractModel.ErrorInfo));
                        return;
                    }
                    contracts = contractModel.ContractInfo;
                }
                // The price request takes the contract ids joined with '_'.
                string ids = string.Join("_", contracts.Select(x => x.ContractId));
                // For example, contracts with ids 101 and 205 send "101_205"; the rows shown come
                // from this price reply, not from the contract list itself.
                var priceModel = CommunicationFactory.TradeContractModelWithPrice(ids);
                if (priceModel == null || priceModel.ErrorNo != 0)
                {
                    Logger.WriteLineError("ContractViewModel->LoadContracts():" + (priceModel == null ? "price model is null" : priceModel.ErrorInfo));
                    return;
                }
                // The collection is bound to the view, so it is replaced on the main dispatcher
                // rather than on this worker thread. Sorting by Symbol keeps the row order
                // independent of the order the server returns.
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, new Action(() =>
                {
                    ObsContract = new ObservableCollection<ContractWithPrice>(priceModel.Data.OrderBy(x => x.Symbol));
                }));
            }
            catch (Exception ex)
            {
                // Exceptions are caught and logged here because an exception escaping a
                // thread-pool work item would end the process.
                Logger.WriteLineError("ContractViewModel->LoadContracts():" + ex);
            }
        }
    }
}
