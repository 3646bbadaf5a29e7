using System;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    /// <summary>
    /// The intraday chart of one past trading day, shown in the "DayRealTime" window.
    /// </summary>
    public class DayRealTimeViewModel : BaseRealTimeViewModel
    {
        /// <summary>
        /// The trading day the window shows; the window resets it when it closes, so a reply
        /// that arrives after that is dropped.
        /// </summary>
        public static DateTime LastTradingDay = DateTime.MinValue;

        public DayRealTimeViewModel(ActivableViewModel parent, IContent content, DateTime tradingDay)
            : base(parent)
        {
            Content = content;
            TradingDay = tradingDay.Date;
            LastTradingDay = TradingDay;
            if (content != null)
            {
                CommunicationFactory.GetHisRealTimeBar(content.ContractId, TradingDay, OnDataBack);
            }
        }

        /// <summary>
        /// 合约
        /// </summary>
        public IContent Content { get; private set; }

        /// <summary>
        /// 交易日
        /// </summary>
        public DateTime TradingDay { get; private set; }

        private void OnDataBack(RealTimeModel model)
        {
            if (model == null || model.ErrorNo != 0 || LastTradingDay != TradingDay) return;
            var category = Content.BoardCategory == BoardCategory.AStock ? BoardCategory.AStock : BoardCategory.Future;
            ShowData(model, category, model.PreSettlementPrice, () => LastTradingDay == TradingDay);
        }
    }
}
