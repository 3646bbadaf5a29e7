/*
 * Drives the header strip of a sub-indicator pane. The selected indicator's type chooses an
 * IndicatorSeriesVmCreator routine, which rebuilds the series list from PriceSeries and, for DKBY
 * and ZJMD, also the pane's text and box annotations. AppendSeriesData folds each incoming bar
 * into PriceSeries and then rebuilds through UpdateFromSettingChanged. That method runs
 * UpdateSeriesData between the base class's before and after selection hooks.
 * UpdateChartTopDisplay turns the series values at one time into colored header entries. The
 * pane's IsOpen follows whether an indicator is selected, and the close command also clears it.
 */
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.IndicatorSeriesVMCreator;
using ElviLor.Presentation.ViewModels.Functions;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool
{
    /// <summary>
    /// 指标图表头VM
    /// </summary>
    public class IndicatorChartTopStatusViewModel : BaseChartTopStatusViewModel
    {
        /// <summary>
        /// 所有可能出现的指标
        /// </summary>
        private static List<IndicatorSettingModel> _allSettingModels;

        /// <summary>
        /// This static cache is shared by every instance. It is built lazily and built again
        /// whenever it is null or empty, so if the source holds only MA entries it is rebuilt on
        /// every read.
        /// </summary>
        public static List<IndicatorSettingModel> AllSettingModels
        {
            get
            {
                if (_allSettingModels == null || _allSettingModels.Count == 0)
                {
                    _allSettingModels = new List<IndicatorSettingModel>(16);
                    foreach (var t in IndicatorSettingManager.OtherIndicator)
                    {
                        // MA is left out of this list, because this pane uses its MA settings only
                        // as period parameters in AppendSeriesData.
                        if (t.IndicatorType == IndicatorType.MA)
                        {
                            continue;
                        }
                        _allSettingModels.Add(t.DeepCopy());        //每种指标一个设定
                    }
                }
                return _allSettingModels;
            }
        }
        /// <summary>
        /// 对应的界面对象
        /// </summary>
        public IndicatorPaneViewModel ChartViewModel { get; private set; }

        /// <param name="model"></param>
        public IndicatorChartTopStatusViewModel(IndicatorPaneViewModel model)
        {
            // model.Parent must be set here, since the supported list comes from the parent's
            // IndicatorSupportedIndicator.
            this.ChartViewModel = model;
            this.SupportedIndicators = model.Parent.IndicatorSupportedIndicator;
            this.IndicatorSelectCommand = new ButtonCommand("IndicatorSelectCommand", OnIndicatorSelectExcute);        //各个指标的选择命令
            this.CurrentIndicatorCommand = new Command("CurrentIndicatorCommand", OnCurrentIndicatorExcute);
            this.CloseChartPanelCommand = new Command("CloseChartPanelCommand", OnCloseChartPanelCommand);         //关闭子图
        }

        /// <summary>
        /// 关闭当前子图
        /// </summary>
        /// <param name="obj"></param>
        private void OnCloseChartPanelCommand(object obj)
        {
            // Only the pane is closed. SelectedIndicator keeps its value.
            if (ChartViewModel != null)
            {
                ChartViewModel.IsOpen = false;
            }
        }

        /// <summary>
        /// 点击指标选择菜单的复选框
        /// </summary>
        /// <param name="obj"></param>
        protected override void OnIndicatorSelectExcute(object obj)
        {
            // The command argument is ignored. Clicking any entry in the indicator menu only opens
            // the popup.
            this.IsIndicatorPopupOpen = true;
        }

        /// <summary>
        /// 更新指标序列
        /// </summary>
        /// <returns></returns>
        public override List<BaseRenderableSeriesViewModel> UpdateSeriesData()
        {
            // With no PriceSeries loaded, nothing is changed and the caller gets null.
            if (this.PriceSeries != null)
            {
                //从模型中删除注释
                ChartViewModel.Annotations.RemoveWhere(w => w.GetType() == typeof(TextAnnotation)); ;
                // The type test uses GetType equality, so only exact TextAnnotation and
                // BoxAnnotation instances are removed. Subclasses and other annotation types stay
                // on the pane.
                ChartViewModel.Annotations.RemoveWhere(w => w.GetType() == typeof(BoxAnnotation)); ;
                List<BaseRenderableSeriesViewModel> newSeriesData;
                AnnotationCollection newannotations;
                string labeltext;
                // SelectedIndicator must be set before this runs. Only DKBY and ZJMD bring their
                // own annotations, which replace the ones removed just above.
                switch (this.SelectedIndicator.IndicatorType)
                {
                    case IndicatorType.DKBY:
                        newSeriesData = IndicatorSeriesVmCreator.CreateDKBY(this.PriceSeries, out labeltext, out newannotations);
                        this.ChartViewModel.Annotations.AddRange(newannotations);
                        break;
                    case IndicatorType.ZJMD:
                        newSeriesData = IndicatorSeriesVmCreator.CreateZJMD(this.PriceSeries, out labeltext, out newannotations);
                        this.ChartViewModel.Annotations.AddRange(newannotations);
                        break;
                    default:
                        newSeriesData = IndicatorSeriesVmCreator.Create(this.PriceSeries, this.SelectedIndicator.IndicatorType, out labeltext);
                        break;
                }
                // The property is replaced with the new list rather than refilled, so any old
                // reference keeps the previous series.
                IndicatorSeriesViewModel = newSeriesData;
                IndicatorDisplayText = labeltext;
                return newSeriesData;
            }
            return null;
        }

        /// <summary>
        /// 参数变化后更新指标序列数据
        /// </summary>
        public override void UpdateFromSettingChanged()
        {
            // The two hooks get null for both arguments. The rebuild always runs between them, in
            // this order.
            this.OnBeforeIndicatorSelectedChanged(null, null);
            this.UpdateSeriesData();
            this.OnIndicatorSelectedChanged(null, null);
        }

        /// <summary>
        /// 更新标题部分的数据
        /// </summary>
        /// <param name="currentOnDateTime"></param>
        /// <param name="formatting"></param>
        /// <param name="indicatorType"></param>
        public override void UpdateChartTopDisplay(DateTime currentOnDateTime, string formatting, int indicatorType = -1)
        {
            // The property is cleared first and then given a new list, so the header receives two
            // assignments per call. The formatting and indicatorType arguments are not read in
            // this pane.
            this.DisplayTextList = null;
            var DisplayTextList = new List<ChartTopDisplayModel>();
            foreach (var item in this.IndicatorSeriesViewModel)
            {
                // A series with no Stroke gets no header entry, because its brush is built from
                // Stroke.Value.
                if (!item.Stroke.HasValue)
                {
                    continue;       //无颜色的序列不显示
                }
                string label = item.DataSeries.SeriesName;
                string data = string.Empty;
                var ds = item.DataSeries;
                // An entry is made only when the series has a point exactly at currentOnDateTime.
                // IndexOf then returns the first such point.
                if (ds != null && ds.XValues != null && ds.XValues.Contains(currentOnDateTime))
                {
                    var seriesIndex = ds.XValues.IndexOf(currentOnDateTime);
                    // If the index is past the Y values or the value is NaN, the entry still
                    // appears with an empty value, for example "VOL：".
                    if (seriesIndex < ds.YValues.Count)
                    {
                        if (!double.IsNaN(Convert.ToDouble(ds.YValues[seriesIndex])))
                        {
                            // Values are shown with two decimals, for example 12.3 becomes
                            // "12.30".
                            data = Convert.ToDouble(ds.YValues[seriesIndex]).ToString("0.00");
                        }
                    }
                    var resultModel = new ChartTopDisplayModel();       //这个用来获取一个顶部信息
                    resultModel.DisplayText = string.Format("{0}：{1}", label, data);
                    resultModel.Foreground = new SolidColorBrush(item.Stroke.Value);
                    DisplayTextList.Add(resultModel);
                }
            }
            this.DisplayTextList = DisplayTextList;
        }

        /// <summary>
        /// 当前选中复选框的指标是子指标，增加对应的子图
        /// </summary>
        public override void AddIndicatorChart(string contract = "")
        {
            // On first use the VOL entry is chosen. First throws if SupportedIndicators has none.
            if (SelectedIndicator == null)
            {
                SelectedIndicator = SupportedIndicators.First(x => x.IndicatorType == IndicatorType.VOL);
            }
            else
            {
                this.OnBeforeIndicatorSelectedChanged(null, null);
                this.UpdateSeriesData();
                this.OnIndicatorSelectedChanged(null, null);
                // The notification is raised even though the value did not change, so bindings on
                // SelectedIndicator read it again after the rebuild.
                this.RaisePropertyChanged<IndicatorSettingModel>(() => this.SelectedIndicator);
            }
        }

        /// <summary>
         /// 每次更新上一个K线柱的数据和现在的实时K线柱数据
         /// 用配置的参数算法，生成新的指标值（当前增加）
         /// </summary>
         /// <param name="bar"></param>
        public override void AppendSeriesData(BaseKLineBar bar)
        {
            // A bar whose time already exists in PriceSeries is taken as a revision of that bar.
            // Any other bar is appended as a new one.
            if (PriceSeries.Time.Contains(bar.Time))
            {
                // The first matching time is used.
                var index_lastbar = this.PriceSeries.Time.IndexOf(bar.Time);       //index找以前的K柱

                //该柱是现有最新柱的K柱
                if (PriceSeries.Close[index_lastbar] != bar.Close ||
                    PriceSeries.High[index_lastbar] != bar.High ||
                    PriceSeries.Low[index_lastbar] != bar.Low ||
                    PriceSeries.Open[index_lastbar] != bar.Open ||
                    PriceSeries.Volume[index_lastbar] != bar.Volume)
                {
                    // This runs only when at least one of open, high, low, close or volume
                    // differs. A repeated identical bar changes nothing except LastPrice.
                    for (var i = 0; i < this.IndicatorSeriesViewModel.Count; i++)
                    {
                        var ds = this.IndicatorSeriesViewModel[i].DataSeries as XyDataSeries<DateTime, double>;
                        //原本存储的时间点与新的柱中的时间点相同，直接更新对应柱的数据，并更相应的指标数据
                        var ma = SupportedIndicators.First(x => x.IndicatorType == IndicatorType.MA);
                        // Series i takes the period from Parameters[i] of the MA entry. First
                        // throws if SupportedIndicators has no MA entry, so the null test never
                        // catches a missing one.
                        if (ds != null && ma != null)
                        {
                            ds.Update(bar.Time, MovingAverageAt(bar, false, Convert.ToInt32(ma.Parameters[i].Value)));       //更新现有K柱的数据                                       
                        }
                    }
                    // The stored bar takes the new prices, so the rebuild below uses them.
                    PriceSeries.Close[index_lastbar] = bar.Close;
                    PriceSeries.High[index_lastbar] = bar.High;
                    PriceSeries.Low[index_lastbar] = bar.Low;
                    PriceSeries.Open[index_lastbar] = bar.Open;
                    PriceSeries.Volume[index_lastbar] = bar.Volume;
                    // After the point-by-point update, the whole series set is rebuilt from the
                    // revised PriceSeries.
                    this.UpdateFromSettingChanged();
                }
            }
            else
            {
                // A new time adds one point to each series, then the bar to PriceSeries, and then
                // the full rebuild runs.
                for (var i = 0; i < this.IndicatorSeriesViewModel.Count; i++)
                {
                    var ds = this.IndicatorSeriesViewModel[i].DataSeries as XyDataSeries<DateTime, double>;
                    var ma = SupportedIndicators.First(x => x.IndicatorType == IndicatorType.MA);     //update the bar index accordingly
                    if (ds != null && ma != null)
                    {
                        ds.Append(bar.Time, MovingAverageAt(bar, false, Convert.ToInt32(ma.Parameters[i].Value)));
                    }
                }
                PriceSeries.Add(bar);        //append the data
                this.UpdateFromSettingChanged();
            }
            // LastPrice is set on every path, including when the stored bar was already identical.
            LastPrice = bar;
        }

        /// <summary>
        /// 指标从有选择，变成没有选择，或者是从没选择变成有选择时
        /// </summary>
        /// <param name="old"></param>
        /// <param name="new"></param>
        protected override void OnSelectedIndicatorChanged(IndicatorSettingModel old, IndicatorSettingModel @new)
        {
            if (ChartViewModel != null)
            {
                // Selecting null closes the pane, and selecting any indicator opens it.
                ChartViewModel.IsOpen = @new != null;
            }
        }
    }
}
