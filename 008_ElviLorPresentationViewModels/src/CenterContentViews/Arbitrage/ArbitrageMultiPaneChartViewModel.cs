using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Presentation.ViewModels.Common.SciChartCommon;
using ElviLor.Presentation.ViewModels.Interfaces;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage
{
    /// <summary>
    /// The arbitrage chart: the price pane (futures and spot lines, or the spot area of a 现货
    /// chart) and, for the two-leg kinds (期现, 跨品种), the basis pane under it.
    /// </summary>
    public class ArbitrageMultiPaneChartViewModel : ViewModel, IMultiPaneChartViewModel
    {
        private bool _isActive;

        public ArbitrageMultiPaneChartViewModel(ArbitrageFutureTypeEnum futureType)
        {
            FutureType = futureType;
            XAxisFormatting = "HH:mm";
            AxisXCollection = new Dictionary<int, string>();
            ChartPaneViewModels = new ObservableCollection<BaseChartPaneViewModel>();
        }

        public ArbitrageFutureTypeEnum FutureType { get; private set; }

        /// <summary>
        /// 时间轴与光标的时间格式
        /// </summary>
        public string XAxisFormatting { get; private set; }

        /// <summary>
        /// 价格小数位
        /// </summary>
        public int DecimalPlace { get; private set; }

        /// <summary>
        /// X轴刻度（柱序号 → 文字）
        /// </summary>
        public Dictionary<int, string> AxisXCollection { get; private set; }

        public ObservableCollection<BaseChartPaneViewModel> ChartPaneViewModels { get; private set; }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                RaisePropertyChanged(() => IsActive);
            }
        }

        public ArbitragePricePaneViewModel PricePane { get; private set; }

        public ArbitrageBasisPanViewModel BasisPane { get; private set; }

        /// <summary>
        /// Builds the panes for the chart data of one contract, replacing the old ones.
        /// </summary>
        public void LoadData(ArbitrateChartData data)
        {
            Clear();
            if (data == null || data.FutureSpotData == null || data.FutureSpotData.Count == 0) return;
            DecimalPlace = data.DecimalPlace;
            AxisXCollection = data.AxisXCollection ?? new Dictionary<int, string>();

            var points = data.FutureSpotData;
            // The reply's price range spans both lines; a spot chart has the spot line only.
            var minPrice = FutureType == ArbitrageFutureTypeEnum.Xianhuo ? points.Min(x => x.SpotNowV) : data.MinPrice;
            var maxPrice = FutureType == ArbitrageFutureTypeEnum.Xianhuo ? points.Max(x => x.SpotNowV) : data.MaxPrice;
            PricePane = new ArbitragePricePaneViewModel(this, ChartCommon.CalculateAxisY(minPrice, maxPrice, DecimalPlace));
            PricePane.AddData(data);
            ChartPaneViewModels.Add(PricePane);

            if (FutureType != ArbitrageFutureTypeEnum.Xianhuo)
            {
                var basis = points.Select(x => x.BasicNowV).ToList();
                BasisPane = new ArbitrageBasisPanViewModel(this, data, ChartCommon.CalculateVolumeAxisY(basis.Min(), basis.Max(), DecimalPlace));
                ChartPaneViewModels.Add(BasisPane);
            }
        }

        public void Clear()
        {
            if (PricePane != null) PricePane.Dispose();
            if (BasisPane != null) BasisPane.Dispose();
            PricePane = null;
            BasisPane = null;
            ChartPaneViewModels.Clear();
        }
    }
}
