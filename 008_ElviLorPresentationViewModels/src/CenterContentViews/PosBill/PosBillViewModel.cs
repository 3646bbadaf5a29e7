/*
 * Shows the warehouse receipts of one exchange's varieties and, for the picked variety, a chart
 * over time and a per-warehouse breakdown. The first activation fetches the latest trading day.
 * Its reply stores the day and then loads the varieties of SelectedExchange. A varieties reply
 * selects its first row, and selecting a variety requests the chart and, once the day is known,
 * the warehouse rows. Every reply goes through PosDataHelper.Failed and is applied on the main
 * dispatcher. A reply is dropped when the exchange or variety it was asked for is no longer
 * selected.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.PosBill;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.PosRanking;
using SciChart.Charting.Model.ChartSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.PosBill
{
    /// <summary>
    /// 仓单。
    /// The warehouse receipts of the varieties of one exchange (vid, name, volume, change), and for
    /// the variety picked its volume over time and its receipts by warehouse on the latest trading
    /// day.
    /// </summary>
    public class PosBillViewModel : ActivableViewModel
    {
        private string _tradingDay;
        /// <summary>
        /// SHFE is shown until another exchange is picked; the field initializer does not run the
        /// setter, so nothing is loaded at construction.
        /// </summary>
        private ExchangeTabs _selectedExchange = ExchangeTabs.SHFE;
        /// <summary>
        /// Each tuple holds vid, variety name, volume and change as text; Item1 is the id sent in
        /// detail requests and compared by IsCurrent.
        /// </summary>
        private ObservableCollection<Tuple<string, string, string, string>> _varieties =
            new ObservableCollection<Tuple<string, string, string, string>>();
        private Tuple<string, string, string, string> _selectedVariety;
        private ObservableCollection<Tuple<string, string, string>> _warehouses =
            new ObservableCollection<Tuple<string, string, string>>();
        private PosBillChartDataModel _chartData;

        /// <summary>
        /// 有仓单的交易所
        /// </summary>
        public ExchangeTabs[] Exchanges
        {
            // A new four-element array is built on each read; these are the exchanges offered for
            // selection.
            get { return new[] { ExchangeTabs.SHFE, ExchangeTabs.DCE, ExchangeTabs.CZCE, ExchangeTabs.INE }; }
        }

        /// <summary>
        /// 选中的交易所；选中时加载它的品种
        /// </summary>
        public ExchangeTabs SelectedExchange
        {
            get { return _selectedExchange; }
            set
            {
                _selectedExchange = value;
                RaisePropertyChanged(() => SelectedExchange);
                // Every assignment reloads the varieties, even when the same exchange is assigned
                // again.
                LoadVarieties();
            }
        }

        /// <summary>
        /// 最新交易日
        /// </summary>
        public string TradingDay
        {
            get { return _tradingDay; }
            private set
            {
                _tradingDay = value;
                RaisePropertyChanged(() => TradingDay);
            }
        }

        /// <summary>
        /// 品种仓单 (vid, varietyName, volume, upDown)
        /// </summary>
        public ObservableCollection<Tuple<string, string, string, string>> Varieties
        {
            get { return _varieties; }
            private set
            {
                _varieties = value;
                RaisePropertyChanged(() => Varieties);
            }
        }

        /// <summary>
        /// 选中的品种；选中时加载它的图表和仓库明细
        /// </summary>
        public Tuple<string, string, string, string> SelectedVariety
        {
            get { return _selectedVariety; }
            set
            {
                _selectedVariety = value;
                RaisePropertyChanged(() => SelectedVariety);
                LoadDetail();
            }
        }

        /// <summary>
        /// 仓库明细 (warehouse, volume, upDown)
        /// </summary>
        public ObservableCollection<Tuple<string, string, string>> Warehouses
        {
            get { return _warehouses; }
            private set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        /// <summary>
        /// 选中品种的仓单走势; ChartSeries draws its volume over time.
        /// </summary>
        public PosBillChartDataModel ChartData
        {
            get { return _chartData; }
            private set
            {
                _chartData = value;
                RaisePropertyChanged(() => ChartData);
                // ChartSeries is computed from _chartData and has no setter of its own, so its
                // change is raised here.
                RaisePropertyChanged("ChartSeries");
            }
        }

        public ObservableCollection<IRenderableSeriesViewModel> ChartSeries
        {
            get
            {
                var data = _chartData == null ? null : _chartData.Data;
                // Item2 of each point goes to the x axis as time and Item1 to the y axis as the
                // value, the argument order Line takes. A new collection is built on every read,
                // and null data gives no series.
                return data == null ? null : new ObservableCollection<IRenderableSeriesViewModel> { PosDataHelper.Line(data.Select(x => x.Item2), data.Select(x => x.Item1)) };
            }
        }

        /// <summary>
        /// The first activation loads the trading day, then the varieties of the exchange.
        /// </summary>
        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            // An empty TradingDay means the day has not been loaded yet. After a failed request it
            // stays empty, so the next activation asks again.
            if (IsActive && string.IsNullOrEmpty(TradingDay))
            {
                ArbitrateApi.GetLatestTradingDay(OnGetLatestTradingDayBack);
            }
        }

        private void OnGetLatestTradingDayBack(TupleDataModel model)
        {
            // Passing Data1 as the data makes a reply without it count as failed, so Item1 below
            // is only read when Data1 is present.
            if (PosDataHelper.Failed(model, model?.Data1, "PosBillViewModel.OnGetLatestTradingDayBack"))
                return;
            var tradingDay = model.Data1.Item1;
            PosDataHelper.OnMain(() =>
            {
                TradingDay = tradingDay;
                // The day is set before LoadVarieties so that the first variety's warehouse
                // request, sent from LoadDetail, has a day to use.
                LoadVarieties();
            });
        }

        private void LoadVarieties()
        {
            var exchange = SelectedExchange;
            // The exchange is captured at request time and sent as the text of its enum's integer
            // value; the reply handler compares it with the selection current at reply time.
            ArbitrateApi.GetPosBillGridData(model => OnVarietiesBack(exchange, model), ((int)exchange).ToString());
        }

        private void OnVarietiesBack(ExchangeTabs exchange, LstTupleDataModel model)
        {
            if (PosDataHelper.Failed(model, model?.LstData4, "PosBillViewModel.OnVarietiesBack"))
                return;
            PosDataHelper.OnMain(() =>
            {
                // Drops replies for an exchange no longer selected. Example: SHFE is requested and
                // DCE is picked before the answer, so SHFE's reply arrives with exchange SHFE ≠
                // DCE and is ignored.
                if (exchange != SelectedExchange)
                    return;
                Varieties = new ObservableCollection<Tuple<string, string, string, string>>(model.LstData4);
                // Selecting the first row loads its detail through the SelectedVariety setter. An
                // empty list gives null, and LoadDetail then sends nothing.
                SelectedVariety = Varieties.FirstOrDefault();
            });
        }

        private void LoadDetail()
        {
            if (_selectedVariety == null)
                return;
            var varietyId = _selectedVariety.Item1;
            // The chart needs only the variety id, so it is requested even before the trading day
            // is known.
            ArbitrateApi.GetPosBillChartData(model => OnChartBack(varietyId, model), varietyId);
            if (!string.IsNullOrEmpty(TradingDay))
            {
                // Warehouse rows are asked for the latest trading day only; without a day this
                // request is skipped.
                ArbitrateApi.GetPosBillDetailData(model => OnWarehousesBack(varietyId, model), varietyId, TradingDay);
            }
        }

        private bool IsCurrent(string varietyId)
        {
            // Ids are compared as strings by value; a null selection matches no reply.
            return _selectedVariety != null && _selectedVariety.Item1 == varietyId;
        }

        private void OnChartBack(string varietyId, PosBillChartDataModel model)
        {
            // The model itself stands as the data, so only a null reply or a nonzero ErrorNo fails
            // here.
            if (PosDataHelper.Failed(model, model, "PosBillViewModel.OnChartBack"))
                return;
            PosDataHelper.OnMain(() =>
            {
                // Only the chart of the variety still selected is shown; ChartData's setter also
                // refreshes ChartSeries.
                if (IsCurrent(varietyId))
                    ChartData = model;
            });
        }

        private void OnWarehousesBack(string varietyId, LstTupleDataModel model)
        {
            if (PosDataHelper.Failed(model, model?.LstData3, "PosBillViewModel.OnWarehousesBack"))
                return;
            PosDataHelper.OnMain(() =>
            {
                if (IsCurrent(varietyId))
                    Warehouses = new ObservableCollection<Tuple<string, string, string>>(model.LstData3);
            });
        }
    }
}
