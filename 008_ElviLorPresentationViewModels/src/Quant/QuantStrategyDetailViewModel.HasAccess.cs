using ElviLor.Infrastructure.Models.Quant;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// The detail's positions, signal and profit part (shown once the strategy is subscribed).
    /// </summary>
    public partial class QuantStrategyDetailViewModel
    {
        private readonly StrategyDetailHasAccessViewModel _hasAccessViewModel = new StrategyDetailHasAccessViewModel();

        /// <summary>
        /// 持仓、历史操作和策略收益
        /// </summary>
        public StrategyDetailHasAccessViewModel HasAccessViewModel
        {
            get { return _hasAccessViewModel; }
        }

        partial void OnDetailUpdated(QuantStrategyDetailModel model)
        {
            HasAccessViewModel.UpdateData(StrategyDetail.StrategyId, model.PosList);
        }
    }
}
