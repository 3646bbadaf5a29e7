using System.Globalization;
using System.Threading;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Presentation.ViewModels.Common;
using Timer = System.Timers.Timer;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    /// <summary>
    /// 分时图 of the trend page: the intraday bars of the current contract, polled while refreshing.
    /// Futures can show the intraday bars of up to MaxShareDays sessions (the mouse wheel).
    /// </summary>
    public class RealTimeViewModel : BaseRealTimeViewModel
    {
        /// <summary>
        /// 刷新间隔（毫秒）
        /// </summary>
        private const double RefreshInterval = 3000;

        /// <summary>
        /// 最多显示的分时天数
        /// </summary>
        private const int MaxShareDays = 5;

        private readonly Timer _timer;

        private int _shareDays = 1;

        /// <summary>
        /// Every new contract or day count counts up; replies of an older request are dropped.
        /// </summary>
        private int _loadVersion;

        public RealTimeViewModel(TrendViewModel parent)
            : base(parent)
        {
            Parent = parent;
            _timer = new Timer(RefreshInterval);
            _timer.Elapsed += (s, e) => RequestData(_loadVersion);
        }

        public TrendViewModel Parent { get; private set; }

        /// <summary>
        /// 当前图表的合约
        /// </summary>
        public IContent Content { get; private set; }

        /// <summary>
        /// Whether one more session can be put in front (futures only).
        /// </summary>
        public bool CanRequestFront
        {
            get { return Content != null && Content.BoardCategory == BoardCategory.Future && _shareDays < MaxShareDays; }
        }

        /// <summary>
        /// Opens the intraday chart of the trend page's current contract and makes it the chart
        /// shown.
        /// </summary>
        public void OnCurrentContractSelectedChanged()
        {
            if (Parent.CurrentContract == null) return;
            IsActive = true;
            Load(Parent.CurrentContract);
        }

        /// <summary>
        /// Loads the intraday chart of a contract (one session for a new contract).
        /// </summary>
        public void Load(IContent content)
        {
            if (content == null) return;
            if (Content == null || Content.ContractId != content.ContractId || Content.BoardCategory != content.BoardCategory)
            {
                _shareDays = 1;
            }
            Content = content;
            Reload();
        }

        /// <summary>
        /// One session less (down to one).
        /// </summary>
        public void ReduceMoreShares()
        {
            if (_shareDays <= 1) return;
            _shareDays--;
            Reload();
        }

        /// <summary>
        /// One session more in front.
        /// </summary>
        public void GetFutureMoreShares()
        {
            if (!CanRequestFront) return;
            _shareDays++;
            Reload();
        }

        public void StartRefresh()
        {
            _timer.Start();
        }

        public void StopRefresh()
        {
            _timer.Stop();
        }

        private void Reload()
        {
            MultiPaneChartsViewModel.Clear();
            CurrentRealTimeData = null;
            RequestData(Interlocked.Increment(ref _loadVersion));
        }

        private void RequestData(int version)
        {
            var content = Content;
            if (content == null) return;
            if (content.BoardCategory == BoardCategory.AStock)
            {
                var info = UserCommon.GetContractInfo(content.ContractId, content.BoardCategory);
                var isIndex = info != null && info.ContractType == ContractTypeEnum.Index;
                AStockApi.GetRealTimeData(content.ContractId, m => OnAStockDataBack(m, version), isIndex);
            }
            else
            {
                CommunicationFactory.GetRealTimeBar(content.ContractId, null, _shareDays, 0, m => OnDataBack(m, version));
            }
        }

        private void OnDataBack(RealTimeModel model, int version)
        {
            if (model == null || model.ErrorNo != 0 || version != _loadVersion) return;
            ShowData(model, BoardCategory.Future, model.PreSettlementPrice, () => version == _loadVersion);
        }

        private void OnAStockDataBack(AStockRealTimeModel model, int version)
        {
            if (model == null || model.ErrorNo != 0 || version != _loadVersion) return;
            double preClose;
            double.TryParse(model.PreClose, NumberStyles.Float, CultureInfo.InvariantCulture, out preClose);
            ShowData(model, BoardCategory.AStock, preClose, () => version == _loadVersion);
        }
    }
}
