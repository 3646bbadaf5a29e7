/*
 * Holds which VOL indicator the volume pane shows, builds that indicator's series from the pane's
 * price data, and keeps those series and the value text at the top of the pane current.
 * UpdateSeriesData creates the series, and UpdateFromSettingChanged swaps them in between the
 * before and after selection hooks. UpdateData and AppendData feed each new or changing bar into
 * every indicator series. UpdateChartTopDisplay builds the per-series text for a given date.
 * Selecting an indicator opens the pane, and clearing the selection closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using ElviLor.Core;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using  ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool;
using ElviLor.Presentation.ViewModels.Functions;
using SciChart.Charting.Model;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool
{
    public class VolChartTopStatusViewModel : BaseChartTopStatusViewModel
    {
        #region 属性
        /// <summary>
        /// The pane this status bar belongs to; its IsOpen is set from here.
        /// </summary>
        public VolumePaneViewModel ChartViewModel { get; private set; }

        /// <summary>
        /// Static, so one cache is shared by every instance.
        /// </summary>
        private static List<IndicatorSettingModel> _allSettingModels;
        // 所有组合在一起的指标列表
        public static List<IndicatorSettingModel> AllSettingModels
        {
            get
            {
                // Rebuilt whenever it is null or empty, so if no VOL settings exist the filter
                // runs again on every read.
                if (_allSettingModels == null || _allSettingModels.Count == 0)
                {
                    _allSettingModels = IndicatorSettingManager.IndicatorMergedSettings.FindAll(x => x.IndicatorType == IndicatorType.VOL).Select(x => x.DeepCopy()).ToList();
                }
                return _allSettingModels;
            }
        }
        #endregion

        #region 构造
        public VolChartTopStatusViewModel(VolumePaneViewModel chartModel)
        {
            ChartViewModel = chartModel;
            // Reads through ChartViewModel.Parent, so the pane passed in must already have its
            // parent set.
            SupportedIndicators = ChartViewModel.Parent.VolSupportedIndicator;
            IndicatorSelectCommand = new ButtonCommand("IndicatorSelectCommand", OnIndicatorSelectExcute);
            CurrentIndicatorCommand = new Command("CurrentIndicatorCommand", OnCurrentIndicatorExcute, isAutoClearCanExecute: true);
            CloseChartPanelCommand = new Command("CloseChartPanelCommand", OnCloseChartPanelCommand, isAutoClearCanExecute: true);
        }
        #endregion

        #region 方法

        #region 公开方法

        public void Dispose()
        {
        }

        #endregion

        #region 私有方法

        private void SettingIsCheckedChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsChecked changes matter: a checked setting becomes the selection, and
            // unchecking it clears the selection.
            if (nameof(IndicatorSettingModel.IsChecked) != e.PropertyName)
                return;

            var setting = sender as IndicatorSettingModel;
            if (setting == null)
                return;

            SelectedIndicator = setting.IsChecked ? setting : null;
        }

        private void OnCloseChartPanelCommand(object obj)
        {
            if (ChartViewModel != null)
            {
                ChartViewModel.IsOpen = false;
            }
        }
        #endregion

        public override List<BaseRenderableSeriesViewModel> UpdateSeriesData()
        {
            if (PriceSeries != null)
            {
                string textForamat;
                // SelectedIndicator is dereferenced here, so it must be set whenever PriceSeries
                // is; the creator also returns the text shown as IndicatorDisplayText.
                var res = IndicatorSeriesVMCreator.IndicatorSeriesVmCreator.Create(PriceSeries, SelectedIndicator.IndicatorType, out textForamat);
                IndicatorSeriesViewModel = res;
                IndicatorDisplayText = textForamat;
                return res;
            }
            // Without price data nothing is built, and IndicatorSeriesViewModel keeps its previous
            // series.
            return null;
        }
        public override void UpdateFromSettingChanged()
        {
            // The before hook runs while IndicatorSeriesViewModel still holds the old series, and
            // the after hook runs once it holds the new ones. This matches the pane's handlers,
            // which remove that list and then add it.
            OnBeforeIndicatorSelectedChanged(null, null);
            UpdateSeriesData();
            OnIndicatorSelectedChanged(null, null);
        }

        public override void UpdateChartTopDisplay(DateTime currentOnDateTime, string formatting, int indicatorTpye = -1)
        {
            // Cleared first and then replaced with a new list, so the view gets a new list object
            // rather than edits to the old one.
            DisplayTextList = null;
            var list = new List<ChartTopDisplayModel>();
            foreach (var serie in IndicatorSeriesViewModel)
            {
                var typeName = serie.DataSeries.SeriesName;
                var str = string.Empty;
                var dSeries = serie.DataSeries;
                // A series without a point at currentOnDateTime gets no entry at all.
                if (dSeries != null && dSeries.XValues != null && dSeries.XValues.Contains(currentOnDateTime))
                {
                    var index = dSeries.XValues.IndexOf(currentOnDateTime);
                    if (index < dSeries.YValues.Count)
                    {
                        // NaN shows as an empty value; any other value is rounded to a whole
                        // number, so 1234.6 becomes 1235, whatever the formatting argument says.
                        if (!double.IsNaN(Convert.ToDouble(dSeries.YValues[index])))
                        {
                            str = Convert.ToDouble(dSeries.YValues[index]).ToString("0");
                        }
                    }

                    // The text is the series name, a full-width colon and the value; Stroke must
                    // have a value or reading .Value throws.
                    ChartTopDisplayModel model = new ChartTopDisplayModel()
                    {
                        DisplayText = $"{typeName}：{str}",
                        Foreground = new SolidColorBrush(serie.Stroke.Value),
                    };
                    list.Add(model);
                }
            }
            DisplayTextList = list;
        }
        public override void UpdateData(BaseKLineBar price)
        {
            for (int i = 0; i < IndicatorSeriesViewModel.Count; i++)
            {
                var serie = IndicatorSeriesViewModel[i].DataSeries as XyDataSeries<DateTime, double>;
                // First throws InvalidOperationException when SupportedIndicators has no VOL
                // entry.
                var setting = SupportedIndicators.First(x => x.IndicatorType == IndicatorType.VOL);
                if (serie != null && setting != null)
                {
                    // The window of volumes ends with this bar, as CreateVOLMA builds it. Parameter i
                    // must exist for each series i, or this throws.
                    serie.Update(price.Time, MovingAverageAt(price, true, Convert.ToInt32(setting.Parameters[i].Value)));
                }
            }
        }
        public override void AppendData(BaseKLineBar price)
        {
            // Works like UpdateData, except each series gets a new point at price.Time instead of
            // a rewrite of the existing one.
            for (int i = 0; i < IndicatorSeriesViewModel.Count; i++)
            {
                var serie = IndicatorSeriesViewModel[i].DataSeries as XyDataSeries<DateTime, double>;
                var setting = SupportedIndicators.First(x => x.IndicatorType == IndicatorType.VOL);
                if (serie != null && setting != null)
                {
                    serie.Append(price.Time, MovingAverageAt(price, true, Convert.ToInt32(setting.Parameters[i].Value)));
                }
            }
        }

        protected override void OnSelectedIndicatorChanged(IndicatorSettingModel old, IndicatorSettingModel @new)
        {
            // Any selection opens the pane and a null selection closes it, the same effect as the
            // close command.
            if (ChartViewModel != null)
            {
                ChartViewModel.IsOpen = @new != null;
            }
        }
        #endregion
    }
}
