/*
 * Builds the row of value captions shown above an arbitrage sub-chart at a chosen time.
 * UpdateChartTopDisplay walks the series view models assigned to SeriesViewModel, finds the point
 * whose X equals the given DateTime, and turns its Y into a name：value text with a brush.
 * ChartTitleName, set by the derived constructors, decides the coloring: titles beginning with 基差图
 * are colored by sign, and all other titles use each series' stroke. SeriesViewModel raises no
 * change notification, so it has to be assigned before UpdateChartTopDisplay is called.
 */
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Infrastructure.Enums;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool;
using SciChart.Charting.Model.DataSeries;
using Color = System.Drawing.Color;
using System.Windows.Media;
using SciChart.Charting.Visuals.PointMarkers;
using System.Windows;
using SciChart.Core.Extensions;
using SciChart.Charting.Visuals.Axes;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage.ChartTop
{
    public class ArbitrageBaseChartTopViewModel : ViewModel
    {
        /// <summary>
        /// UI显示内容集合
        /// </summary>
        private ObservableCollection<ChartTopDisplayModel> _displayTextList;

        /// <summary>
        /// 显示文本集合
        /// </summary>
        public ObservableCollection<ChartTopDisplayModel> DisplayTextList
        {
            get { return _displayTextList; }
            set
            {
                _displayTextList = value;
                RaisePropertyChanged(() => DisplayTextList);
            }
        }

        /// <summary>
        /// These fields are static, so both brushes are resolved once, when the type is first used,
        /// and every instance shares them; the application resources must already be loaded by
        /// then.
        /// </summary>
        private static SolidColorBrush foreGreenColor = Application.Current.TryFindResource("TimeLineVolGreenColor") as SolidColorBrush;
        private static SolidColorBrush foreRedColor = Application.Current.TryFindResource("TimeLineVolRedColor") as SolidColorBrush;

        /// <summary>
        /// 基差子图标题
        /// </summary>
        private string _chartTitleName;

        /// <summary>
        /// Leaves ChartTitleName null, which sends every caption down the stroke-color branch.
        /// </summary>
        public ArbitrageBaseChartTopViewModel()
        {
        }

        public ArbitrageBaseChartTopViewModel(string chartTitleName)
        {
            this.ChartTitleName = chartTitleName;
        }

        /// <summary>
        /// 更新图顶部显示内容
        /// </summary>
        public void UpdateChartTopDisplay(DateTime currentOnDateTime, string formatting)
        {
            // Resetting first means that with no series assigned the view binds to null instead of
            // keeping old captions. The list is then replaced rather than edited, so the view gets
            // a property change followed by one collection event per added item.
            DisplayTextList = null;

            if (SeriesViewModel != null)
            {
                DisplayTextList = new ObservableCollection<ChartTopDisplayModel>();

                foreach (var seri in SeriesViewModel)
                {
                    var strSeriesName = seri.DataSeries.SeriesName;
                    var strSeriesValue = 0.0d;

                    var series = (seri.DataSeries as IDataSeries);
                    // Only an exact timestamp match counts. A series with no point at
                    // currentOnDateTime adds no caption, so the list can be shorter than
                    // SeriesViewModel.
                    if (series != null && series.XValues != null && series.XValues.Contains(currentOnDateTime))
                    {
                        var tempIndex = series.XValues.IndexOf(currentOnDateTime);
                        // A missing or NaN Y leaves the value at 0, so it prints as zero; for
                        // example, it shows 0.00 with the format F2.
                        if (tempIndex < series.YValues.Count)
                        {
                            if (!double.IsNaN(Convert.ToDouble(series.YValues[tempIndex])))
                            {
                                strSeriesValue = Convert.ToDouble(series.YValues[tempIndex]);
                            }
                        }

                        var displayStr = string.Empty;
                        // An unnamed series shows only the number, while a named one uses a
                        // full-width colon; for example, the name 基差 with value 12.5 and format F2
                        // gives 基差：12.50.
                        if (string.IsNullOrEmpty(strSeriesName))
                        {
                            displayStr = strSeriesValue.ToString(formatting);
                        }
                        else
                        {
                            displayStr = string.Format("{0}：{1}", strSeriesName, strSeriesValue.ToString(formatting));
                        }

                        ChartTopDisplayModel displayModel;

                        //种类为基差或者价差
                        if (ChartTitleName != null && ChartTitleName.StartsWith("基差图"))
                        {
                            // With sign coloring, values of 0 and above use the red resource and
                            // values below zero use the green one. This is the same split
                            // ArbitrageBasicPaletteProvier uses for the points.
                            displayModel = new ChartTopDisplayModel
                            {
                                DisplayText = displayStr,
                                Foreground = strSeriesValue >= 0 ? foreRedColor : foreGreenColor
                            };
                        }
                        else
                        {
                            SolidColorBrush fore;
                            // Every other title, including 价差图:, takes the series' own stroke
                            // color so each caption matches its line. When no stroke is set, the
                            // FontWhiteColor resource is used instead.
                            if (seri.Stroke.HasValue)
                            {
                                fore = new SolidColorBrush(seri.Stroke.Value);
                            }
                            else
                            {
                                fore = Application.Current.TryFindResource("FontWhiteColor") as SolidColorBrush;
                            }
                            displayModel = new ChartTopDisplayModel
                            {
                                DisplayText = displayStr,
                                Foreground = fore
                            };
                        }

                        this.DisplayTextList.Add(displayModel);
                    }
                }
            }
        }

        public string ChartTitleName
        {
            get { return _chartTitleName; }
            set
            {
                _chartTitleName = value;
                this.AutoRaisePropertyChanged("ChartTitleName");
            }
        }
        /// <summary>   
        /// 渲染数据源
        /// </summary>
        private ObservableCollection<IRenderableSeriesViewModel> _seriesVM;
        public ObservableCollection<IRenderableSeriesViewModel> SeriesViewModel
        {
            get { return _seriesVM; }
            set { _seriesVM = value; }
        }
    }
}
