using System.Collections.ObjectModel;
using System.Threading;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;
using ElviLor.Presentation.ViewModels.Interfaces;
using Timer = System.Timers.Timer;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Synthesis
{
    /// <summary>
    /// Intraday chart of the plate picked on the synthesis page, polled while refreshing.
    /// </summary>
    public class SynthesisMultiPaneChartViewModel : BaseRealTimeViewModel, IMultiPaneChartViewModel
    {
        /// <summary>
        /// 刷新间隔（毫秒）
        /// </summary>
        private const double RefreshInterval = 3000;

        private readonly Timer _timer;

        /// <summary>
        /// Counts up on every fresh request; replies of an older one are dropped.
        /// </summary>
        private int _loadVersion;

        public SynthesisMultiPaneChartViewModel(SynthesisViewModel parent)
            : base(null)
        {
            Parent = parent;
            _timer = new Timer(RefreshInterval);
            _timer.Elapsed += (s, e) => RequestData(_loadVersion);
        }

        public SynthesisViewModel Parent { get; private set; }

        public ObservableCollection<BaseChartPaneViewModel> ChartPaneViewModels
        {
            get { return MultiPaneChartsViewModel.ChartPaneViewModels; }
        }

        /// <summary>
        /// Drops the chart shown (its panes and data).
        /// </summary>
        public void ClearSeries()
        {
            Interlocked.Increment(ref _loadVersion);
            MultiPaneChartsViewModel.Clear();
            CurrentRealTimeData = null;
        }

        /// <summary>
        /// Loads the chart of the selected plate afresh, not extending the one shown.
        /// </summary>
        public void RequestRealTimeDataWithOutCache(object parameter)
        {
            ClearSeries();
            RequestData(_loadVersion);
        }

        public void StartRefresh()
        {
            _timer.Start();
        }

        public void StopRefresh()
        {
            _timer.Stop();
        }

        private void RequestData(int version)
        {
            var plate = Parent.SelectPlate;
            if (plate == null) return;
            CommunicationFactory.GetRealTimeBar(plate.ContractId, null, 1, 0, m => OnDataBack(m, version));
        }

        private void OnDataBack(RealTimeModel model, int version)
        {
            if (model == null || model.ErrorNo != 0 || version != _loadVersion) return;
            ShowData(model, BoardCategory.Future, model.PreSettlementPrice, () => version == _loadVersion);
        }
    }
}
