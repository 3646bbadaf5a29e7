/*
 * Drives the header strip of the main price pane. The constructor picks the indicator either by
 * numeric id or by the Price type. UpdateSeriesData clears the current series, removes text and
 * box annotations, and rebuilds both through the IndicatorSeriesVmCreator routine that matches the
 * selected type. Live bars take one of two paths: for the Price indicator, AppendData adds a point
 * to each existing series, and for any other indicator it rebuilds everything.
 * UpdateChartTopDisplay lists the line series values at one time and adds two fixed legend lines
 * for QSMD.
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
using System.Windows;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool
{
    /// <summary>
    /// 价格图表头VM
    /// </summary>
    public class PriceChartTopStatusViewModel : BaseChartTopStatusViewModel
    {
        public PricePaneViewModel ChartViewModel { get; set; }

        /// <summary>
        /// 所有可能出现的指标
        /// </summary>
        private static List<IndicatorSettingModel> _allSettingModels;

        /// <summary>
        /// This static cache is shared by all instances and holds DeepCopy results of every
        /// MainIndicator entry, with none skipped. It is built again whenever it is null or empty.
        /// </summary>
        public static List<IndicatorSettingModel> AllSettingModels
        {
            get
            {
                if (_allSettingModels == null || _allSettingModels.Count==0)
                {
                   _allSettingModels=IndicatorSettingManager.MainIndicator.Select(x=>x.DeepCopy()).ToList();
                }
                return _allSettingModels;
            }
        }

        /// <summary>
        /// 默认构造器
        /// </summary>
        /// <param name="model"></param>
        public PriceChartTopStatusViewModel(PricePaneViewModel model,int indicatorId)
        {
            this.ChartViewModel = model;
            this.IndicatorSelectCommand = new ButtonCommand("IndicatorSelectCommand", OnIndicatorSelectExcute);        //各个指标的选择命令
            this.CurrentIndicatorCommand = new Command("CurrentIndicatorCommand", OnCurrentIndicatorExcute);
            // model.Parent must be set, because the list comes from its PriceSupportedIndicator.
            this.SupportedIndicators = model.Parent.PriceSupportedIndicator;           
            if (indicatorId!=-1)
            {
                // The id is compared with the enum's integer value. An id that matches no
                // supported entry leaves SelectedIndicator null.
                this.SelectedIndicator = SupportedIndicators.FirstOrDefault(x => (int)x.IndicatorType == indicatorId);
            }
            else
            {
                // Passing -1 selects Price. If no Price entry is supported, SelectedIndicator
                // stays null.
                this.SelectedIndicator = SupportedIndicators.FirstOrDefault(x => x.IndicatorType == IndicatorType.Price);      //默认时价格图表的“价格”
            }
        }

        /// <summary>
        /// 更新指标序列
        /// </summary>
        /// <returns></returns>
        public override List<BaseRenderableSeriesViewModel> UpdateSeriesData()
        {
            if (this.PriceSeries != null)
            {
                // Clear empties the old list object in place before the new one replaces it, so
                // anything still holding the old list sees it empty.
                IndicatorSeriesViewModel.Clear();
                //从模型中删除注释
                ChartViewModel.Annotations.RemoveWhere(w => w.GetType() == typeof(TextAnnotation));
                ChartViewModel.Annotations.RemoveWhere(w => w.GetType() == typeof(BoxAnnotation));
                string labeltext;               
                List<BaseRenderableSeriesViewModel> newSeriesData;
                // SelectedIndicator must be non-null here. LHSK and QSMD add their own annotations
                // after the removal above, and QSPD adds none.
                switch (this.SelectedIndicator.IndicatorType)
                {
                    case IndicatorType.LHSK:
                        AnnotationCollection newannotations;
                        newSeriesData = IndicatorSeriesVmCreator.CreateLHSK(this.PriceSeries, this.SelectedIndicator.IndicatorType, out labeltext, out newannotations);
                        this.ChartViewModel.Annotations.AddRange(newannotations);
                        break;
                    case IndicatorType.QSPD:
                        newSeriesData = IndicatorSeriesVmCreator.CreateQSPD(this.PriceSeries, out labeltext);
                        break;
                    case IndicatorType.QSMD:
                        newSeriesData = IndicatorSeriesVmCreator.CreateQSMD(this.PriceSeries, out labeltext, out AnnotationCollection anns);
                        this.ChartViewModel.Annotations.AddRange(anns);
                        break;
                    default:
                        newSeriesData = IndicatorSeriesVmCreator.Create(this.PriceSeries, this.SelectedIndicator.IndicatorType, out labeltext);
                        break;
                }

                // The property gets the newly built list, not the cleared one.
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
            this.OnBeforeIndicatorSelectedChanged(null, null);
            this.UpdateSeriesData();
            this.OnIndicatorSelectedChanged(null, null);
        }

        /// <summary>
        /// 点击指标选择菜单的复选框
        /// </summary>
        /// <param name="obj"></param>
        protected override void OnIndicatorSelectExcute(object obj)
        {
           this.IsIndicatorPopupOpen = true;
        }

        /// <summary>
        /// 更新标题部分的数据
        /// </summary>
        /// <param name="currentOnDateTime"></param>
        /// <param name="formatting"></param>
        /// <param name="indicatorType"></param>
        public override void UpdateChartTopDisplay(DateTime currentOnDateTime, string formatting, int indicatorType = -1)
        {
            // The property is set to null and then to a new list, so the header is assigned twice
            // per call.
            this.DisplayTextList = null;
            //获取各个指标子序列显示的数据，获取各个时间轴点上数据值，显示
            List<ChartTopDisplayModel> resultslist = new List<ChartTopDisplayModel>();
            foreach (var item in this.IndicatorSeriesViewModel)
            {
                // Only line series are listed. Every other series type is skipped whatever its
                // stroke.
                var item_lineseries = item as LineRenderableSeriesViewModel;
                if (item_lineseries == null)                    
                {
                    continue;       //只显示折线序列,象LIHS的点不是线，不显示
                }
                string label = item.DataSeries.SeriesName;
                string data = string.Empty;
                var ds = item.DataSeries;
                // An entry appears only when the series has a point exactly at currentOnDateTime.
                // A NaN value or an index past the Y values leaves the value text empty.
                if(ds!=null && ds.XValues != null && ds.XValues.Contains(currentOnDateTime))
                {
                    var seriesIndex = ds.XValues.IndexOf(currentOnDateTime);
                    if (seriesIndex < ds.YValues.Count)
                    {
                        if (!double.IsNaN(Convert.ToDouble(ds.YValues[seriesIndex])))
                        {
                            // Two decimals are used, for example 3421.5 becomes "3421.50".
                            data = Convert.ToDouble(ds.YValues[seriesIndex]).ToString("0.00");
                        }
                    }
                    string resultstring = string.Empty;
                    // With an empty series name only the number is shown, for example "3421.50"
                    // rather than "：3421.50".
                    if (!string.IsNullOrEmpty(label))
                    {
                        resultstring = string.Format("{0}：{1}", label, data);
                    }
                    else
                    {
                        resultstring = data;
                    }                                   
                    resultslist.Add(new ChartTopDisplayModel() { DisplayText=resultstring,Foreground=new SolidColorBrush(item.Stroke.Value)});
                }
            }
            // The caller passes the type as an int. QSMD gets two fixed legend lines whose brushes
            // are looked up by key in the application resources, and FindResource throws if a key
            // is absent.
            if (indicatorType == (int)IndicatorType.QSMD)
            {
                SolidColorBrush ma5brush = (SolidColorBrush)Application.Current.FindResource("MA5LineColor");
                SolidColorBrush qsmdlowerbrush = (SolidColorBrush)Application.Current.FindResource("QSMDLowerLineColor");
                resultslist.AddRange(new List<ChartTopDisplayModel>()
                {
                    new ChartTopDisplayModel()
                    {
                         DisplayText="大势线：大道至简、以形观势",
                         Foreground=ma5brush
                    },
                    new ChartTopDisplayModel()
                    {
                         DisplayText="变速线：警惕行情加速或减速",
                         Foreground=qsmdlowerbrush
                    }
                });
            }
            this.DisplayTextList = resultslist;
        }

        /// <summary>
        /// 更新目前已经有的Series数据
        /// </summary>
        /// <param name="price"></param>
        public override void UpdateData(BaseKLineBar price)
        {
            // The incoming bar is not read. Everything is rebuilt from the current PriceSeries.
            UpdateSeriesData();
        }

        /// <summary>
        /// API的子类型
        /// </summary>
        public override void AppendData(BaseKLineBar price)
        {
            // This method never adds the bar to PriceSeries. Both branches work only on the series
            // data.
            if (SelectedIndicator.IndicatorType == IndicatorType.Price)       //为普通K线图，因为是折线序列，必须每秒重新载入
            {
                // For Price, each series gains one point at price.Time, which must be later than
                // its last point, and nothing is rebuilt.
                for (var i = 0; i < this.IndicatorSeriesViewModel.Count; i++)
                {
                    var ds = this.IndicatorSeriesViewModel[i].DataSeries as XyDataSeries<DateTime, double>;
                    //update the bar index accordingly
                    if (ds != null && this.SelectedIndicator != null)
                    {
                        // Series i uses Parameters[i] as its period.
                        ds.Append(price.Time, MovingAverageAt(price, false, Convert.ToInt32(this.SelectedIndicator.Parameters[i].Value)));
                    }
                }
            }
            else
            {
               // For every other indicator, the series and annotations are rebuilt in full from
               // PriceSeries.
               UpdateSeriesData();      //Line、Area等普适性的图表原有数据不变
            }
        }

        /// <summary>
        /// 当前选中复选框的指标是子指标，增加对应的子图
        /// </summary>
        public override void AddIndicatorChart(string contract = "")
        {
            //第一次增加指标：需要初始化代码以ETC某个方案
            if (this.SelectedIndicator == null)
            {
                // On first use the first supported entry is chosen, whatever its type. First
                // throws if the list is empty.
                this.SelectedIndicator = SupportedIndicators.First();
            }
            else
            {           
                //原有指标改变
                this.OnBeforeIndicatorSelectedChanged(null, null);
                this.UpdateSeriesData();
                this.OnIndicatorSelectedChanged(null, null);
                // The notification is raised with an unchanged value, so bindings read
                // SelectedIndicator again after the rebuild.
                this.RaisePropertyChanged(() => this.SelectedIndicator);
            }
        }
    }
}
