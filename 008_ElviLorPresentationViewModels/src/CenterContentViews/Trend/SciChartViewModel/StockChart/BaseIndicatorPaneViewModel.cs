/*
 * Provides the shared base for indicator panes. It limits Y-axis labels to at most two decimals
 * and attaches an IndicatorTickProvider bound to the pane. It exposes an IsEnable flag that
 * notifies bindings on every set. It also derives a read-only per-user storage path from the
 * parent chart's contract, board category, K-line type and IndicatorType.
 */
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.ContractModels;
using System;
using System.IO;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart
{
    public class BaseIndicatorPaneViewModel : BaseChartPaneViewModel, IIndicatorViewModel
    {
        private bool _isEnable;
        /// <summary>
        /// 对象标识
        /// </summary>
        public IndicatorType IndicatorType { get; set; }
        /// <summary>
        /// 指标图是否启用并显示
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return this._isEnable;
            }
            set
            {
                this._isEnable = value;
                // Raised on every assignment, even when the value is unchanged, so bound views
                // refresh each time.
                RaisePropertyChanged(() => IsEnable);
            }
        }

        public BaseIndicatorPaneViewModel(MultiPaneStockChartsViewModel parentViewModel)
            : base(parentViewModel)
        {
            // "0.##" drops trailing zeros, so 12.50 shows as "12.5" and 3.0 shows as "3".
            YAxisTextFormatting = "0.##";
            AxisYTickProvider = new IndicatorTickProvider(this);
        }
        public override string FilePath
        {
            get
            {
                MultiPaneStockChartsViewModel mParent = this.ParentViewModel as MultiPaneStockChartsViewModel;
                // Returns null instead of throwing when no parent chart, grandparent or content
                // can be reached.
                if (mParent == null || mParent.ParentViewModel == null || mParent.ParentViewModel.Content == null) return null;
                IContent Content = mParent.ParentViewModel.Content;

                var Id = Content.ContractId;
                var BoardCategory = Content.BoardCategory;
                // Futures paths leave out the board-category folder:
                // root/Id/KLineType/IndicatorType, against
                // root/BoardCategory/Id/KLineType/IndicatorType for every other board.
                if (BoardCategory == BoardCategory.Future)
                {
                    return Path.Combine(ServiceManager.UserDataRootPath, Id.ToString(), mParent.KLineType.ToString(), this.IndicatorType.ToString());
                }
                else
                {
                    return Path.Combine(Core.ServiceManager.UserDataRootPath, BoardCategory.ToString(), Id.ToString(), mParent.KLineType.ToString(), this.IndicatorType.ToString());
                }
            }
            set
            {
                //绝对路径模式不需要设置
                throw new NotSupportedException();
            }
        }
    }
}
