/*
 * Coordinates the detail view of a strategy the user already has access to. It keeps the current
 * strategy id and position list, and it owns one signal view model and one profits view model.
 * UpdateData stores the id and positions, then refreshes whichever of the two tabs is selected.
 * Selecting a tab through IsHisSignalSelected or IsProfitsSelected starts that child's query with
 * the stored id, so the id set by UpdateData decides which strategy a later tab switch loads.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.ViewModels;
using System.Windows;
using ElviLor.Core;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.DataManager.DataCache;
using ElviLor.Core.Interfaces;


namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// 已有权限量化策略详情的ViewModel 
    /// </summary>
    public class StrategyDetailHasAccessViewModel : ViewModel
    {
        /// <summary>
        /// 直接传入的Id
        /// </summary>
        private string strategyId;
        /// <summary>
        /// 策略当前持仓列表
        /// </summary>
        private ObservableCollection<QuantStrategyPosition> _obsPosition;
        public ObservableCollection<QuantStrategyPosition> ObsPosition
        {
            get { return _obsPosition; }
            set
            {
                _obsPosition = value;
                RaisePropertyChanged(() => ObsPosition);
            }
        }

        private QuantStrategySignalViewModel _signalViewModel;
        /// <summary>
        /// 策略历史操作的ViewModel
        /// </summary>
        public QuantStrategySignalViewModel SignalViewModel
        {
            get { return _signalViewModel; }
            set 
            { 
                _signalViewModel = value;
                RaisePropertyChanged("SignalViewModel");
            }
        }

        private QuantStrategyProfitsViewModel _profitsViewModel;
        /// <summary>
        /// 策略收益的ViewModel
        /// </summary>
        public QuantStrategyProfitsViewModel ProfitsViewModel
        {
            get { return _profitsViewModel; }
            set 
            { 
                _profitsViewModel = value;
                RaisePropertyChanged("ProfitsViewModel");
            }
        }

        private bool _isShowEmptyPosTip;
        /// <summary>
        /// 是否展示历史持仓为空的提示
        /// </summary>
        public bool IsShowEmptyPosTip
        {
            get { return _isShowEmptyPosTip; }
            set
            {
                _isShowEmptyPosTip = value;
                RaisePropertyChanged(() => IsShowEmptyPosTip);
            }
        }

        /// <summary>
        /// 是否选中历史操作
        /// </summary>
        private bool _isHisSignalSelected;
        public bool IsHisSignalSelected
        {
            get { return _isHisSignalSelected; }
            set
            {
                _isHisSignalSelected = value;
                // Every assignment of true queries again, even when the flag was already true, and
                // the query runs before the change notification. Before UpdateData has stored an
                // id, the child skips the request because the id is null.
                if (value)
                {
                    SignalViewModel.QryStrategyHisSignal(strategyId);
                }
                RaisePropertyChanged("IsHisSignalSelected");
            }
        }

        /// <summary>
        /// 是否选中策略收益
        /// </summary>
        private bool _isProfitsSelected;
        public bool IsProfitsSelected
        {
            get { return _isProfitsSelected; }
            set
            {
                _isProfitsSelected = value;
                // Follows the same pattern as the signal flag: each true assignment reloads
                // profits for the stored id.
                if (value)
                {
                    ProfitsViewModel.QryStrategyProfits(strategyId);
                }
                RaisePropertyChanged("IsProfitsSelected");
            }
        } 
        /// <summary>
        /// 有权限模块构造方法
        /// </summary> 
        public StrategyDetailHasAccessViewModel()
        {
            // The children are created once here and kept for the lifetime of this view model, so
            // they exist before any tab flag or UpdateData calls into them. They are assigned to
            // the fields directly, without change notification.
            _signalViewModel = new QuantStrategySignalViewModel();
            _profitsViewModel = new QuantStrategyProfitsViewModel();
        }
        /// <summary>
        /// 更新数据,策略详情界面
        /// </summary>
        public void UpdateData(string strategyId,
             ObservableCollection<QuantStrategyPosition> posData)
        {
            this.strategyId = strategyId;
            ObsPosition = posData;
            // posData must be non-null, since Count is read at once, and an empty list turns on
            // the empty-position tip.
            IsShowEmptyPosTip = ObsPosition.Count <= 0;
            // Only one child refreshes per update: if both flags are true, the signal list wins
            // and profits are not re-queried.
            if (IsHisSignalSelected)//策略操作被选中
            {
                SignalViewModel.QryStrategyHisSignal(strategyId);
            }
            else if (IsProfitsSelected)//策略收益被选中
            {
                ProfitsViewModel.QryStrategyProfits(strategyId);
            }
        }

    }
}
