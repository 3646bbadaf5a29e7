using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage
{
    /// <summary>
    /// 套利页: the contracts of one arbitrage kind (期现, 跨品种, 现货), and for the one picked its
    /// chart and statistics. Replies are kept on the thread they arrive on; the chart panes are
    /// built on the dispatcher of the thread that created this view model.
    /// </summary>
    public class ArbitrageViewModel : ActivableViewModel
    {
        private ArbitrageFutureTypeEnum _futureType = ArbitrageFutureTypeEnum.Qixian;

        private ObservableCollection<QixianData> _arbitrageList = new ObservableCollection<QixianData>();

        private QixianData _selectedItem;

        private LstTupleDataModel _statistics;

        private ArbitrageMultiPaneChartViewModel _chartViewModel;

        public ArbitrageViewModel()
        {
            // Each command sets FutureType, which rebuilds the chart and reloads the list even
            // when the kind is unchanged.
            QixianCommand = new Command("QixianCommand", x => FutureType = ArbitrageFutureTypeEnum.Qixian);
            KuapinzhongCommand = new Command("KuapinzhongCommand", x => FutureType = ArbitrageFutureTypeEnum.Kuapinzhong);
            XianhuoCommand = new Command("XianhuoCommand", x => FutureType = ArbitrageFutureTypeEnum.Xianhuo);
            // The chart starts for the initial kind; the FutureType setter replaces it for each
            // kind.
            ChartViewModel = new ArbitrageMultiPaneChartViewModel(_futureType);
        }

        #region 属性

        public Command QixianCommand { get; private set; }
        public Command KuapinzhongCommand { get; private set; }
        public Command XianhuoCommand { get; private set; }

        /// <summary>
        /// 套利类型; a new kind loads its list.
        /// </summary>
        public ArbitrageFutureTypeEnum FutureType
        {
            get { return _futureType; }
            set
            {
                _futureType = value;
                RaisePropertyChanged(() => FutureType);
                // The chart is built per kind because its panes depend on the kind: only the
                // two-leg kinds get a basis pane.
                ChartViewModel = new ArbitrageMultiPaneChartViewModel(value);
                LoadList();
            }
        }

        /// <summary>
        /// 套利合约列表
        /// </summary>
        public ObservableCollection<QixianData> ArbitrageList
        {
            get { return _arbitrageList; }
            private set
            {
                _arbitrageList = value;
                RaisePropertyChanged(() => ArbitrageList);
            }
        }

        /// <summary>
        /// 选中的合约; its chart and statistics are loaded.
        /// </summary>
        public QixianData SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
                LoadChart();
            }
        }

        /// <summary>
        /// 选中合约的统计
        /// </summary>
        public LstTupleDataModel Statistics
        {
            get { return _statistics; }
            private set
            {
                _statistics = value;
                RaisePropertyChanged(() => Statistics);
            }
        }

        public ArbitrageMultiPaneChartViewModel ChartViewModel
        {
            get { return _chartViewModel; }
            private set
            {
                _chartViewModel = value;
                RaisePropertyChanged(() => ChartViewModel);
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Loads the contracts of the current kind.
        /// </summary>
        public void LoadList()
        {
            // The kind is captured so that replies for a kind no longer shown are dropped in
            // OnListBack.
            var type = FutureType;
            switch (type)
            {
                case ArbitrageFutureTypeEnum.Qixian:
                    ArbitrateApi.GetQixianData(m => OnListBack(m, m == null ? null : m.Data, type), ((int)type).ToString());
                    break;
                case ArbitrageFutureTypeEnum.Kuapinzhong:
                    ArbitrateApi.GetKuapinzhongData(m => OnListBack(m, m == null ? null : m.Data, type));
                    break;
                case ArbitrageFutureTypeEnum.Xianhuo:
                    ArbitrateApi.GetXianhuoData(m => OnListBack(m, m == null ? null : m.Data, type));
                    break;
            }
        }

        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            // The chart follows activation, and each activation loads the list again.
            ChartViewModel.IsActive = IsActive;
            if (IsActive) LoadList();
        }

        /// <summary>
        /// A new list selects its first contract.
        /// </summary>
        private void OnListBack(WebResposeBaseModel model, List<QixianData> list, ArbitrageFutureTypeEnum type)
        {
            // A null reply, or a reply for a kind that has since changed, is dropped without
            // logging.
            if (model == null || type != FutureType) return;
            if (model.ErrorNo != 0 || list == null)
            {
                Logger.WriteLineError("ArbitrageViewModel: list of " + type + " failed: " + model.ErrorInfo);
                return;
            }
            RunOnDispatcher(() =>
            {
                // The kind is checked again, because it can change between the reply and the
                // dispatched step.
                if (type != FutureType) return;
                ArbitrageList = new ObservableCollection<QixianData>(list);
                // Setting SelectedItem loads the chart and statistics. An empty list leaves
                // SelectedItem as it was.
                if (list.Count > 0) SelectedItem = list[0];
            });
        }

        private void LoadChart()
        {
            // The item is captured, and replies are matched to SelectedItem by reference. Each new
            // list brings new objects, so a reply for an older list's item is dropped.
            var item = SelectedItem;
            var type = FutureType;
            if (item == null) return;
            var typeValue = ((int)type).ToString();
            switch (type)
            {
                case ArbitrageFutureTypeEnum.Qixian:
                    ArbitrateApi.GetQixianChart(m => OnChartBack(m, m == null ? null : m.Data, item), typeValue, item.ContractId);
                    ArbitrateApi.GetQixianStatistics(m => OnStatisticsBack(m, item), item.ContractId);
                    break;
                case ArbitrageFutureTypeEnum.Kuapinzhong:
                    ArbitrateApi.GetKuapinzhongChart(m => OnChartBack(m, m == null ? null : m.Data, item), typeValue, item.ContractId);
                    ArbitrateApi.GetKuapinzhongStatistics(m => OnStatisticsBack(m, item), item.ContractId);
                    break;
                case ArbitrageFutureTypeEnum.Xianhuo:
                    ArbitrateApi.GetXianhuoChart(m => OnChartBack(m, m == null ? null : m.Data, item), typeValue, item.ContractId);
                    ArbitrateApi.GetXianhuoStatistics(m => OnStatisticsBack(m, item), item.ContractId);
                    break;
            }
        }

        private void OnChartBack(WebResposeBaseModel model, ArbitrateChartData data, QixianData item)
        {
            if (model == null || item != SelectedItem) return;
            if (model.ErrorNo != 0 || data == null)
            {
                Logger.WriteLineError("ArbitrageViewModel: chart of " + item.ContractId + " failed: " + model.ErrorInfo);
                return;
            }
            // The chart is taken when the reply arrives; the dispatched step checks the selection
            // again before loading.
            var chart = ChartViewModel;
            RunOnDispatcher(() =>
            {
                if (item == SelectedItem) chart.LoadData(data);
            });
        }

        private void OnStatisticsBack(LstTupleDataModel model, QixianData item)
        {
            if (model == null || item != SelectedItem || model.ErrorNo != 0) return;
            // Statistics is set on the thread the reply arrives on, not on the dispatcher.
            Statistics = model;
        }

        private void RunOnDispatcher(Action action)
        {
            // An exception from a step is logged and not rethrown on the dispatcher.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("ArbitrageViewModel: " + ex);
                }
            }));
        }

        #endregion
    }
}
