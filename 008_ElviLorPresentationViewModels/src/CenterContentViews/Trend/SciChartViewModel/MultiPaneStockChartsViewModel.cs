using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool;
using ElviLor.Presentation.ViewModels.Common.SciChartCommon;
using ElviLor.Presentation.ViewModels.Interfaces;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel
{
    /// <summary>
    /// The panes of a K-line chart: the price pane first, then the volume pane, then the indicator
    /// panes the user adds. Indicator panes close through their close command and are removed.
    /// </summary>
    public class MultiPaneStockChartsViewModel : ViewModel, IMultiPaneChartViewModel
    {
        /// <summary>
        /// Height share of the visible panes, from index 1 on (price, volume, then the indicator
        /// panes); there is room for as many indicator panes as entries after the volume one.
        /// </summary>
        public static double[] DefaultHeightRotate = { 1.0, 0.5, 0.14, 0.12, 0.12, 0.12 };

        private bool _isAddIndicator;

        private BasePriceSeries _priceSeries;

        /// <summary>
        /// Kept across reloads: the overlay of the price pane, whether the volume pane is open,
        /// and the indicators of the indicator panes.
        /// </summary>
        private int _priceIndicatorId = -1;
        private bool _isVolumeOpen = true;
        private readonly List<IndicatorType> _indicatorPaneTypes = new List<IndicatorType>();

        public MultiPaneStockChartsViewModel(StockChartViewModel parentViewModel)
        {
            ParentViewModel = parentViewModel;
            ChartPaneViewModels = new ObservableCollection<BaseChartPaneViewModel>();
            MinHeightRotate = (double[])DefaultHeightRotate.Clone();
            AddIndicatorCommand = new Command("AddIndicatorCommand", x => AddIndicatorPane(x as IndicatorSettingModel));
        }

        #region 属性

        public StockChartViewModel ParentViewModel { get; private set; }

        public MapTypeEnum KLineType
        {
            get { return ParentViewModel.CurrentKLineType; }
        }

        public ObservableCollection<BaseChartPaneViewModel> ChartPaneViewModels { get; private set; }

        public bool IsActive
        {
            get { return ParentViewModel.IsActive; }
        }

        /// <summary>
        /// Set when the panes change, so the view shares the height out again; the view resets it.
        /// </summary>
        public bool IsAddIndicator
        {
            get { return _isAddIndicator; }
            set
            {
                _isAddIndicator = value;
                RaisePropertyChanged(() => IsAddIndicator);
            }
        }

        /// <summary>
        /// Height share of each pane after the user dragged its edge (written by the view).
        /// </summary>
        public double[] MinHeightRotate { get; private set; }

        public List<IndicatorSettingModel> PriceSupportedIndicator
        {
            get { return PriceChartTopStatusViewModel.AllSettingModels; }
        }

        public List<IndicatorSettingModel> VolSupportedIndicator
        {
            get { return VolChartTopStatusViewModel.AllSettingModels; }
        }

        public List<IndicatorSettingModel> IndicatorSupportedIndicator
        {
            get { return IndicatorChartTopStatusViewModel.AllSettingModels; }
        }

        /// <summary>
        /// Adds an indicator pane; the parameter is the indicator to show (none: the pane's
        /// default).
        /// </summary>
        public Command AddIndicatorCommand { get; private set; }

        public PricePaneViewModel PricePane { get; private set; }

        public VolumePaneViewModel VolumePane { get; private set; }

        #endregion

        #region 方法

        /// <summary>
        /// Builds the panes for a newly loaded series.
        /// </summary>
        public void LoadSeries(BasePriceSeries priceSeries, int decimalPlace)
        {
            KeepLayout();
            ClearPanes();
            _priceSeries = priceSeries;

            PricePane = new PricePaneViewModel(this, priceSeries, _priceIndicatorId)
            {
                YAxisTextFormatting = ChartCommon.GetDoubleFormat(decimalPlace)
            };
            AddPane(PricePane);
            PricePane.TopViewModel.AddIndicatorChart();

            VolumePane = new VolumePaneViewModel(this, priceSeries, _isVolumeOpen);
            AddPane(VolumePane);
            // The pane picks its indicator before it listens for the series, so they are put in
            // once more; a closed pane stays closed.
            if (_isVolumeOpen) VolumePane.TopViewModel.AddIndicatorChart();

            foreach (var type in _indicatorPaneTypes.ToList())
            {
                AddIndicatorPane(IndicatorSupportedIndicator.FirstOrDefault(x => x.IndicatorType == type));
            }
            IsAddIndicator = true;
        }

        /// <summary>
        /// Adds an indicator pane under the others, as long as there is room for it.
        /// </summary>
        public void AddIndicatorPane(IndicatorSettingModel indicator)
        {
            if (_priceSeries == null) return;
            if (ChartPaneViewModels.OfType<IndicatorPaneViewModel>().Count() >= DefaultHeightRotate.Length - 3) return;

            var pane = new IndicatorPaneViewModel(this, _priceSeries);
            AddPane(pane);
            if (indicator != null)
            {
                pane.TopViewModel.SelectedIndicator = indicator;
            }
            else
            {
                pane.TopViewModel.AddIndicatorChart();
            }
            IsAddIndicator = true;
        }

        /// <summary>
        /// Removes an indicator pane.
        /// </summary>
        public void CloseIndicatorPane(BaseChartPaneViewModel pane)
        {
            var indicatorPane = pane as IndicatorPaneViewModel;
            if (indicatorPane == null || !ChartPaneViewModels.Remove(indicatorPane)) return;
            indicatorPane.PropertyChanged -= OnPanePropertyChanged;
            indicatorPane.Dispose();
            IsAddIndicator = true;
        }

        /// <summary>
        /// Bars of the last poll: changed bars are updated, new bars appended, then the indicator
        /// series are worked out again from the (already extended) price series.
        /// </summary>
        public void UpdateBars(IList<BaseKLineBar> updated, IList<BaseKLineBar> appended)
        {
            if (updated.Count == 0 && appended.Count == 0) return;
            foreach (var pane in ChartPaneViewModels)
            {
                foreach (var bar in updated) pane.UpdateData(bar);
                foreach (var bar in appended) pane.AppendData(bar);
            }
            RefreshIndicators();
        }

        /// <summary>
        /// Older bars put in front of the shown ones.
        /// </summary>
        public void InsertFront(BasePriceSeries older)
        {
            if (PricePane != null) PricePane.InsertRange(0, older);
            if (VolumePane != null) VolumePane.InsertRange(0, older);
            RefreshIndicators();
        }

        /// <summary>
        /// Rebuilds the indicator series of every pane that shows one.
        /// </summary>
        public void RefreshIndicators()
        {
            foreach (var pane in ChartPaneViewModels)
            {
                var top = pane.TopViewModel;
                if (top != null && top.SelectedIndicator != null)
                {
                    top.RefreshSeries(_priceSeries);
                }
            }
        }

        private void AddPane(BaseChartPaneViewModel pane)
        {
            pane.ClosePaneCommand = new Command("ClosePaneCommand", x => CloseIndicatorPane(pane));
            pane.PropertyChanged += OnPanePropertyChanged;
            ChartPaneViewModels.Add(pane);
            DrawLineToolViewModel.Instance.InitAnnotation(pane);
        }

        /// <summary>
        /// An indicator pane whose indicator is taken away (its close button) goes.
        /// </summary>
        private void OnPanePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var pane = sender as IndicatorPaneViewModel;
            if (pane != null && e.PropertyName == "IsOpen" && !pane.IsOpen)
            {
                CloseIndicatorPane(pane);
            }
        }

        private void KeepLayout()
        {
            if (PricePane == null) return;
            var selected = PricePane.TopViewModel.SelectedIndicator;
            _priceIndicatorId = selected == null ? -1 : (int)selected.IndicatorType;
            _isVolumeOpen = VolumePane == null || VolumePane.IsOpen;
            _indicatorPaneTypes.Clear();
            _indicatorPaneTypes.AddRange(ChartPaneViewModels.OfType<IndicatorPaneViewModel>()
                .Where(x => x.TopViewModel.SelectedIndicator != null)
                .Select(x => x.TopViewModel.SelectedIndicator.IndicatorType));
        }

        private void ClearPanes()
        {
            foreach (var pane in ChartPaneViewModels)
            {
                pane.PropertyChanged -= OnPanePropertyChanged;
            }
            if (PricePane != null) PricePane.Dispose();
            if (VolumePane != null) VolumePane.Dispose();
            foreach (var pane in ChartPaneViewModels.OfType<IndicatorPaneViewModel>())
            {
                pane.Dispose();
            }
            ChartPaneViewModels.Clear();
            PricePane = null;
            VolumePane = null;
        }

        #endregion
    }
}
