/*
 * Shows the member position ranking of a variety, or of one of its contracts, for the latest
 * trading day, with a chart of BVolume and SVolume of the top members over time. The first
 * activation requests the trading day, and its reply requests the exchange → variety → contract
 * tree for that day. The tree's reply writes the server's default selection straight to the fields
 * and then loads once. After that, every change of variety or contract calls LoadRanking, which
 * requests both the ranking and the chart. Replies are applied on the main dispatcher, and only
 * while the variety and symbol they were asked for are still selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.PosRanking;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.ViewModels;
using SciChart.Charting.Model.ChartSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.PosRanking
{
    /// <summary>
    /// 持仓排行。
    /// The member ranking of long and short positions of one variety (or one contract of it) on
    /// the latest trading day, and the net position of the top members over time. The exchange →
    /// variety → contract tree and its default selection come from the server.
    /// </summary>
    public class PosRankingViewModel : ActivableViewModel
    {
        private string _tradingDay;
        private ObservableCollection<PosExchangeData> _exchanges = new ObservableCollection<PosExchangeData>();
        private PosExchangeData _selectedExchange;
        private PosVarietyData _selectedVariety;
        /// <summary>
        /// A null contract means the whole variety is selected; SelectedSymbol then turns it into
        /// an empty symbol.
        /// </summary>
        private PosContractData _selectedContract;
        private ObservableCollection<PosRankData> _rankData = new ObservableCollection<PosRankData>();
        /// <summary>
        /// Holds MaxRate of the last ranking accepted, replaced together with RankData.
        /// </summary>
        private double _drawRate;
        private PosRankChartDataModel _chartData;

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
        /// 交易所 → 品种 → 合约
        /// </summary>
        public ObservableCollection<PosExchangeData> Exchanges
        {
            get { return _exchanges; }
            private set
            {
                _exchanges = value;
                RaisePropertyChanged(() => Exchanges);
            }
        }

        public PosExchangeData SelectedExchange
        {
            get { return _selectedExchange; }
            set
            {
                _selectedExchange = value;
                RaisePropertyChanged(() => SelectedExchange);
                if (value != null)
                {
                    // Going through the SelectedVariety setter selects the exchange's first
                    // variety, clears the contract and loads its ranking. An exchange without
                    // varieties leaves the variety null and sends nothing.
                    SelectedVariety = value.Data.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// 选中的品种；选中品种时显示整个品种的排行
        /// </summary>
        public PosVarietyData SelectedVariety
        {
            get { return _selectedVariety; }
            set
            {
                _selectedVariety = value;
                // The field is cleared rather than the property, so only the single LoadRanking
                // below runs; the ranking then covers the whole variety.
                _selectedContract = null;
                RaisePropertyChanged(() => SelectedVariety);
                RaisePropertyChanged(() => SelectedContract);
                LoadRanking();
            }
        }

        /// <summary>
        /// 选中的合约；选中合约时显示该合约的排行
        /// </summary>
        public PosContractData SelectedContract
        {
            get { return _selectedContract; }
            set
            {
                _selectedContract = value;
                RaisePropertyChanged(() => SelectedContract);
                // Assigning null goes back to the variety-wide ranking, since SelectedSymbol then
                // yields an empty string.
                LoadRanking();
            }
        }

        /// <summary>
        /// 排行数据，按名次排列
        /// </summary>
        public ObservableCollection<PosRankData> RankData
        {
            get { return _rankData; }
            private set
            {
                _rankData = value;
                RaisePropertyChanged(() => RankData);
            }
        }

        /// <summary>
        /// The largest bar ratio of the ranking; the view divides the bar column width by it.
        /// </summary>
        public double DrawRate
        {
            get { return _drawRate; }
            private set
            {
                _drawRate = value;
                RaisePropertyChanged(() => DrawRate);
            }
        }

        /// <summary>
        /// 净持仓图数据; ChartSeries draws its long and short volumes over time.
        /// </summary>
        public PosRankChartDataModel ChartData
        {
            get { return _chartData; }
            private set
            {
                _chartData = value;
                RaisePropertyChanged(() => ChartData);
                RaisePropertyChanged("ChartSeries");
            }
        }

        public ObservableCollection<IRenderableSeriesViewModel> ChartSeries
        {
            get
            {
                // Two lines share the Time axis, the first for BVolume and the second for SVolume.
                // A new collection is built on each read, and no chart data gives null.
                return _chartData == null ? null : new ObservableCollection<IRenderableSeriesViewModel>
                {
                    PosDataHelper.Line(_chartData.Data.Select(x => x.Time), _chartData.Data.Select(x => x.BVolume)),
                    PosDataHelper.Line(_chartData.Data.Select(x => x.Time), _chartData.Data.Select(x => x.SVolume))
                };
            }
        }

        /// <summary>
        /// The first activation loads the trading day, and with it the exchange tree.
        /// </summary>
        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();
            // An empty exchange tree means the page has not been loaded. If any loading step
            // fails, the tree stays empty and the next activation starts over.
            if (IsActive && Exchanges.Count == 0)
            {
                ArbitrateApi.GetLatestTradingDay(OnGetLatestTradingDayBack);
            }
        }

        private void OnGetLatestTradingDayBack(TupleDataModel model)
        {
            if (PosDataHelper.Failed(model, model?.Data1, "PosRankingViewModel.OnGetLatestTradingDayBack"))
                return;
            var tradingDay = model.Data1.Item1;
            // TradingDay is set later on the main dispatcher, so the exchange request uses the
            // local copy of the day.
            PosDataHelper.OnMain(() => TradingDay = tradingDay);
            ArbitrateApi.GetPosExchangeData(OnGetPosExchangeDataBack, tradingDay);
        }

        private void OnGetPosExchangeDataBack(PosExchangeDataModel model)
        {
            if (PosDataHelper.Failed(model, model?.Data, "PosRankingViewModel.OnGetPosExchangeDataBack"))
                return;
            PosDataHelper.OnMain(() =>
            {
                // The selection below writes the fields and raises their changes by hand. Going
                // through the setters would send one ranking request from the variety setter and
                // another from the contract setter; this way LoadRanking at the end sends one.
                Exchanges = new ObservableCollection<PosExchangeData>(model.Data);
                // The server's selection is used; without one the first exchange is shown.
                _selectedExchange = Exchanges.FirstOrDefault(x => x.ExchageId == model.SelectExchange) ?? Exchanges.FirstOrDefault();
                RaisePropertyChanged(() => SelectedExchange);
                // With an empty tree nothing is selected and no ranking is requested.
                if (_selectedExchange == null)
                    return;
                // A variety id that the server names but the exchange lacks falls back to the
                // exchange's first variety.
                _selectedVariety = _selectedExchange.Data.FirstOrDefault(x => x.VarietyId == model.SelectVarietyId)
                                   ?? _selectedExchange.Data.FirstOrDefault();
                RaisePropertyChanged(() => SelectedVariety);
                if (_selectedVariety != null && !string.IsNullOrEmpty(model.SelectSymbol))
                {
                    // A symbol not found among the variety's contracts leaves the contract null,
                    // so the ranking covers the whole variety.
                    _selectedContract = _selectedVariety.Data.FirstOrDefault(x => x.Symbol == model.SelectSymbol);
                    RaisePropertyChanged(() => SelectedContract);
                }
                LoadRanking();
            });
        }

        /// <summary>
        /// An empty string stands for the whole variety, both in requests and in IsCurrent's
        /// comparison.
        /// </summary>
        private string SelectedSymbol
        {
            get { return _selectedContract == null ? string.Empty : _selectedContract.Symbol; }
        }

        private void LoadRanking()
        {
            // The ranking is asked for a trading day, so nothing, not even the chart, is loaded
            // before the day is set.
            if (_selectedVariety == null || string.IsNullOrEmpty(TradingDay))
                return;
            var varietyId = _selectedVariety.VarietyId;
            var symbol = SelectedSymbol;
            // Variety and symbol are captured now and handed to the reply handler, which checks
            // them against the selection at reply time.
            ArbitrateApi.GetPosRankDataModel(model => OnGetPosRankDataBack(varietyId, symbol, model), TradingDay, varietyId, symbol);
            LoadChart();
        }

        private void LoadChart()
        {
            if (_selectedVariety == null)
                return;
            var varietyId = _selectedVariety.VarietyId;
            var symbol = SelectedSymbol;
            // The chart is requested for the members named by PosRankTopEnum.TopTwenty, sent as
            // the text of its integer value, and for the same variety and symbol as the ranking.
            ArbitrateApi.GetPosChartData(model => OnGetPosChartDataBack(varietyId, symbol, model), ((int)PosRankTopEnum.TopTwenty).ToString(), varietyId, symbol);
        }

        private bool IsCurrent(int varietyId, string symbol)
        {
            // Both parts must match. Example: the whole of variety 5 (symbol "") is requested, and
            // a contract of variety 5 is picked before the reply; SelectedSymbol no longer equals
            // "", so the reply is dropped.
            return _selectedVariety != null && _selectedVariety.VarietyId == varietyId && SelectedSymbol == symbol;
        }

        private void OnGetPosRankDataBack(int varietyId, string symbol, PosRankDataModel model)
        {
            // On a failed reply the ranking on screen stays as it was.
            if (PosDataHelper.Failed(model, model?.Data, "PosRankingViewModel.OnGetPosRankDataBack"))
                return;
            PosDataHelper.OnMain(() =>
            {
                if (!IsCurrent(varietyId, symbol))
                    return;
                // Rows are sorted by ascending Rank on arrival, so rank 1 comes first whatever
                // order the server sends.
                RankData = new ObservableCollection<PosRankData>(model.Data.OrderBy(x => x.Rank));
                // DrawRate comes from the same reply as the rows, which keeps the bar scale
                // matched to the ranking on screen.
                DrawRate = model.MaxRate;
            });
        }

        private void OnGetPosChartDataBack(int varietyId, string symbol, PosRankChartDataModel model)
        {
            // A reply with null Data fails here, which is why the ChartSeries getter can read Data
            // without a check.
            if (PosDataHelper.Failed(model, model?.Data, "PosRankingViewModel.OnGetPosChartDataBack"))
                return;
            PosDataHelper.OnMain(() =>
            {
                if (IsCurrent(varietyId, symbol))
                {
                    // Setting ChartData also raises ChartSeries, which rebuilds both lines.
                    ChartData = model;
                }
            });
        }
    }
}
