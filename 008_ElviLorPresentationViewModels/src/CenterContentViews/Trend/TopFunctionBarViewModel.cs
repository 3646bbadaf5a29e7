/*
 * Drives the bar above the trend page's chart. Ten radio commands, one per chart type, are kept in
 * a dictionary keyed by MapTypeEnum, so checking one unchecks the rest through
 * SetStockChartCommandChecked. A K-line type stops the single-map refresh, sets the period on the
 * parent's StockChartViewModel, opens the K-line page and starts refresh again. MapTypeEnum.None
 * follows the same stop, open, start order with the intraday chart. The zoom commands only publish
 * a function event, and previous and next step through whichever navigation list is selected and
 * publish the contract they land on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEventAgrs;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend
{
    /// <summary>
    /// Bar above the trend page's chart: the intraday chart and the K-line periods (one checked at
    /// a time), zoom in and out of the K-line chart, and the previous and next contract of the
    /// list shown in the navigation panel.
    /// </summary>
    public class TopFunctionBarViewModel : ViewModel
    {
        /// <summary>
        /// The chart commands by map type (分时 is MapTypeEnum.None).
        /// </summary>
        private readonly Dictionary<MapTypeEnum, RadioButtonCommand> _mapCommands = new Dictionary<MapTypeEnum, RadioButtonCommand>();

        public TopFunctionBarViewModel(TrendViewModel parent)
        {
            Parent = parent;
            // Each AddMapCommand registers its command in _mapCommands; Dictionary.Add throws on a
            // repeated key, so every map type can be added only once.
            RealTimeCommand = AddMapCommand("RealTimeCommand", MapTypeEnum.None);
            OneMinuteCommand = AddMapCommand("OneMinuteCommand", MapTypeEnum.OneMinute);
            FiveMinutesCommand = AddMapCommand("FiveMinutesCommand", MapTypeEnum.FiveMinutes);
            FifteenMinutesCommand = AddMapCommand("FifteenMinutesCommand", MapTypeEnum.FifteenMinutes);
            ThirtyMinutesCommand = AddMapCommand("ThirtyMinutesCommand", MapTypeEnum.ThirtyMinutes);
            SixtyMinutesCommand = AddMapCommand("SixtyMinutesCommand", MapTypeEnum.SixtyMinutes);
            StockChartPerDayCommand = AddMapCommand("StockChartPerDayCommand", MapTypeEnum.Day);
            StockChartPerWeekCommand = AddMapCommand("StockChartPerWeekCommand", MapTypeEnum.Week);
            StockChartPerMonthCommand = AddMapCommand("StockChartPerMonthCommand", MapTypeEnum.Month);
            CanldeStickPerYearCommand = AddMapCommand("CanldeStickPerYearCommand", MapTypeEnum.Year);
            // Only the intraday command starts checked; nothing is opened or loaded here.
            RealTimeCommand.IsChecked = true;

            ZoomInCommand = new Command("ZoomInCommand", x => PublishFunction(FunctionEnums.ZoomIn));
            ZoomOutCommand = new Command("ZoomOutCommand", x => PublishFunction(FunctionEnums.ZoomOut));
            // The steps -1 and 1 are what MoveContract adds to the current index.
            PreviousCommand = new Command("PreviousCommand", x => MoveContract(-1));
            NextCommand = new Command("NextCommand", x => MoveContract(1));
        }

        #region 属性

        public TrendViewModel Parent { get; private set; }

        public RadioButtonCommand RealTimeCommand { get; private set; }
        public RadioButtonCommand OneMinuteCommand { get; private set; }
        public RadioButtonCommand FiveMinutesCommand { get; private set; }
        public RadioButtonCommand FifteenMinutesCommand { get; private set; }
        public RadioButtonCommand ThirtyMinutesCommand { get; private set; }
        public RadioButtonCommand SixtyMinutesCommand { get; private set; }
        public RadioButtonCommand StockChartPerDayCommand { get; private set; }
        public RadioButtonCommand StockChartPerWeekCommand { get; private set; }
        public RadioButtonCommand StockChartPerMonthCommand { get; private set; }
        public RadioButtonCommand CanldeStickPerYearCommand { get; private set; }

        public Command ZoomInCommand { get; private set; }
        public Command ZoomOutCommand { get; private set; }
        public Command PreviousCommand { get; private set; }
        public Command NextCommand { get; private set; }

        #endregion

        #region 方法

        /// <summary>
        /// Checks the command of the map type and unchecks the others.
        /// </summary>
        public void SetStockChartCommandChecked(int mapType)
        {
            foreach (var item in _mapCommands)
            {
                // Keys are compared as int; a value that matches no key leaves every command
                // unchecked.
                item.Value.IsChecked = (int)item.Key == mapType;
            }
        }

        /// <summary>
        /// Shows the K-line chart of the period for the current contract.
        /// </summary>
        public void BaseExecuteKLine(MapTypeEnum type)
        {
            SetStockChartCommandChecked((int)type);
            // Refresh is stopped first and started only at the end, after the period is set and
            // the page opened.
            Parent.SingleMapStopRefresh();
            var chart = Parent.StockChartViewModel;
            // StockChartViewModel.RequestData reads CurrentKLineType when it sends a request, so
            // the period is set before the page opens.
            chart.CurrentKLineType = type;
            chart.IsActive = true;
            Parent.OpenKLinePage();
            Parent.StartRefresh();
        }

        private RadioButtonCommand AddMapCommand(string id, MapTypeEnum type)
        {
            // The lambda captures type, so each command runs with its own map type; the command
            // parameter is ignored.
            var command = new RadioButtonCommand(id, x => OnMapCommandExcute(type));
            _mapCommands.Add(type, command);
            return command;
        }

        private void OnMapCommandExcute(MapTypeEnum type)
        {
            // Any type other than None takes the K-line path, which does its own checking,
            // stopping and starting.
            if (type != MapTypeEnum.None)
            {
                BaseExecuteKLine(type);
                return;
            }
            SetStockChartCommandChecked((int)type);
            Parent.SingleMapStopRefresh();
            Parent.OpenRealTime();
            Parent.StartRefresh();
        }

        /// <summary>
        /// The K-line chart's zoom modifier listens for these.
        /// </summary>
        private static void PublishFunction(FunctionEnums function)
        {
            // The event carries only the function; publishing it changes nothing in this view
            // model.
            EventAggregator.Instance.GetEvent<FunctionBarTriggerEvent>().Publish(new TrggerEventArgs(function));
        }

        /// <summary>
        /// Moves to the contract before (step -1) or after (step 1) the current one in the list the
        /// navigation panel shows, wrapping round at the ends; the panel selects it.
        /// </summary>
        private void MoveContract(int step)
        {
            var navigation = Parent.NavigationViewModel;
            var current = Parent.CurrentContract;
            if (navigation == null || current == null) return;

            ObservableCollection<INavigationContract> list = null;
            // The list is chosen by priority: categories (only when shown and selected), then user
            // selection, then history. If none is selected, nothing happens.
            if (navigation.IsShowCategory && navigation.IsCategorySelected)
                list = navigation.ObsCategoryContract;
            else if (navigation.IsUserSelectionSelected)
                list = navigation.ObsUserSelectionContract;
            else if (navigation.IsHistorySelected)
                list = navigation.ObsHisContract;
            if (list == null || list.Count == 0) return;

            // A contract matches on both ContractId and BoardCategory, so the same id on another
            // board is not taken.
            var item = list.FirstOrDefault(x => x.ContractId == current.ContractId && x.BoardCategory == current.BoardCategory);
            // When the current contract is not in the list, step 1 starts from -1 and lands on the
            // first item, and step -1 starts from 0 and wraps to the last.
            var index = item == null ? (step > 0 ? -1 : 0) : list.IndexOf(item);
            // C# % keeps the sign, so adding Count and taking % again keeps the index in range.
            // With 5 items, index 0 and step -1 gives (-1 % 5 + 5) % 5 = 4, the last item; index 4
            // and step 1 gives 0.
            var next = list[((index + step) % list.Count + list.Count) % list.Count];
            // Only the event is published; this method does not set CurrentContract itself.
            EventAggregator.Instance.GetEvent<PreNextContractChangedEvent>().Publish(next);
        }

        #endregion
    }
}
