/*
 * Drives the main candlestick pane. It loads a BasePriceSeries into an OhlcDataSeries with per-bar
 * up/down metadata, wraps it in a candlestick series, and shows it beside the series of the
 * indicator picked in a PriceChartTopStatusViewModel. Indicator switches swap those series in
 * ChartSeriesViewModels through the Before and after events, and a change of the X crosshair
 * refreshes the header text. Later bars arrive through UpdateData, AppendData, InsertData and
 * InsertRange, which all write into the StockPrices series built by the constructor. The public
 * OnIndicatorSelectedChanged overload hides or restores candle colours depending on the chosen
 * indicator.
 */
using System.Windows;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.SciData;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Presentation.ViewModels.Common.SciChartCommon;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool;
using SciChart.Charting.Model.DataSeries;
using System;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure;
using System.IO;
using ElviLor.Core;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.ContractModels;
using System.Windows.Media;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart
{
    /// <summary>
    /// K线窗口
    /// </summary>
    public class PricePaneViewModel : BaseChartPaneViewModel
    {
        /// <summary>
        /// K线图
        /// </summary>
        public CandlestickRenderableSeriesViewModel CandleStick { get; set; }

        public PricePaneViewModel(MultiPaneStockChartsViewModel parentViewModel, BasePriceSeries baseSeries, int indicatorId)
            : base(parentViewModel)
        {
            // The header view model is built only when TopViewModel is still unset. PriceChartTop
            // returns it, so it must exist before the series and events below are read through
            // PriceChartTop.
            if (TopViewModel == null)
            {
                TopViewModel = new PriceChartTopStatusViewModel(this, indicatorId)
                {
                    PriceSeries = baseSeries
                };
            }

            //默认显示的指标
            this.ChartSeriesViewModels.AddRange(this.PriceChartTop.IndicatorSeriesViewModel);

            this.IsOpen = true;
            this.StockChartPaneType = StockChartPaneType.PricePane;
            this.PriceSeries = baseSeries;

            // Pairs UpDown[i] with UpDownRate[i] for each bar, so UpDownRate needs at least as
            // many entries as UpDown or the index lookup throws.
            var metaData = baseSeries.UpDown.Select((t,i) => new GeneralPointMetaData(t,baseSeries.UpDownRate[i])).ToList();

            this.StockPrices = new OhlcDataSeries<DateTime, double>();
            this.StockPrices.Append(baseSeries.Time, baseSeries.Open, baseSeries.High, baseSeries.Low, baseSeries.Close, metaData);

            //K线样子
            SolidColorBrush up = Application.Current.TryFindResource("KLinBodyGreenColor") as SolidColorBrush;
            SolidColorBrush down = Application.Current.TryFindResource("KLinBodyRedColor") as SolidColorBrush;
            // Rising candles take the red resource brush and falling ones the green, the same
            // mapping that OnIndicatorSelectedChanged restores. DataPointWidth 0.72 lets each body
            // fill 72% of its slot, leaving a gap between neighbours.
            CandleStick = new CandlestickRenderableSeriesViewModel
            {
                DataSeries = this.StockPrices,
                AntiAliasing = false,
                FillDown = up,
                FillUp = down,
                StrokeDown = up.Color,
                StrokeUp = down.Color,
                DataPointWidth = 0.72
            };

            this.ChartSeriesViewModels.Add(CandleStick);
            this.AxisYTickProvider = new CommonTickProvider(9, false);
            this.CurrentAxisXDateTimeChanged += OnCurrentAxisXDateTimeChanged;
            this.PriceChartTop.IndicatorSelectedChanged += this.OnIndicatorSelectedChanged;
            this.PriceChartTop.BeforeIndicatorSelectedChanged += this.OnBeforeIndicatorSelectedChanged;

            this.ViewportManager = new CustomViewportManager();
        }

        public void Dispose()
        {
            this.PriceChartTop.BeforeIndicatorSelectedChanged -= this.OnBeforeIndicatorSelectedChanged;
            this.CurrentAxisXDateTimeChanged -= this.OnCurrentAxisXDateTimeChanged;
            this.PriceChartTop.IndicatorSelectedChanged -= this.OnIndicatorSelectedChanged;
        }

        /// <summary>
        /// Public hook that takes the chosen setting; a null indicator or a missing candlestick
        /// changes nothing.
        /// </summary>
        public void OnIndicatorSelectedChanged(IndicatorSettingModel indicator)
        {
            if (indicator != null)
            {
                if(this.CandleStick != null)
                {
                    // For ID 4 the candles are hidden by painting body and outline transparent,
                    // but only when the user permission check passes; otherwise the colours stay
                    // as they were.
                    if (indicator.IndicatorID == 4)
                    {
                        string alertContent = string.Empty;

                        if (Common.UserCommon.CheckIndicatorPermission(indicator, out alertContent))
                        {
                            CandleStick.FillDown = new SolidColorBrush(Colors.Transparent);
                            CandleStick.FillUp = new SolidColorBrush(Colors.Transparent);
                            CandleStick.StrokeDown = Colors.Transparent;
                            CandleStick.StrokeUp = Colors.Transparent;
                        }
                    }
                    else
                    {
                        var downBrush = Application.Current.TryFindResource("KLinBodyGreenColor") as SolidColorBrush;
                        var upBrush = Application.Current.TryFindResource("KLinBodyRedColor") as SolidColorBrush;

                        // Brushes compare by reference. After the transparent branch, which
                        // created new brushes, both checks are true and the resource brushes are
                        // put back; when the resource brushes are already in place, nothing is
                        // reassigned.
                        if (CandleStick.FillUp != upBrush)
                        {
                            CandleStick.FillUp = upBrush;
                            CandleStick.StrokeUp = upBrush.Color;
                        }

                        if (CandleStick.FillDown != downBrush)
                        {
                            CandleStick.FillDown = downBrush;
                            CandleStick.StrokeDown = downBrush.Color;
                        }
                    }
                }
            }
        }


        #region 属性

        public OhlcDataSeries<DateTime, double> StockPrices { get; set; }
        public MultiPaneStockChartsViewModel Parent { get { return this.ParentViewModel as MultiPaneStockChartsViewModel; } }

        public BaseChartTopStatusViewModel PriceChartTop { get { return TopViewModel; } }

        public override string FilePath
        {
            get
            {
                if (Parent == null || Parent.ParentViewModel == null || Parent.ParentViewModel.Content == null) return null;
                IContent content = Parent.ParentViewModel.Content;

                var Id = content.ContractId;
                var BoardCategory = content.BoardCategory;
                // Same layout as the indicator panes, but the last folder is StockChartPaneType,
                // set to PricePane in the constructor, instead of an indicator type; futures again
                // leave out the board-category folder.
                if (BoardCategory == BoardCategory.Future)
                {
                    return Path.Combine(ServiceManager.UserDataRootPath, Id.ToString(), Parent.KLineType.ToString(), this.StockChartPaneType.ToString());

                }
                else
                {
                    return Path.Combine(Core.ServiceManager.UserDataRootPath, BoardCategory.ToString(), Id.ToString(), Parent.KLineType.ToString(), this.StockChartPaneType.ToString());

                }
            }
            set
            {
                //绝对路径模式不需要设置
                throw new NotSupportedException();
            }
        }

        #endregion

        #region 私有方法

        private void OnBeforeIndicatorSelectedChanged(object sender, EventArgs e)
        {
            // Removes the current indicator's series before the selection changes, so the add in
            // OnIndicatorSelectedChanged does not leave the previous indicator's lines beside the
            // new ones.
            foreach (var item in this.PriceChartTop.IndicatorSeriesViewModel)
            {
                this.ChartSeriesViewModels.Remove(item);
            }
        }

        private void OnIndicatorSelectedChanged(object sender, EventArgs e)
        {
            this.ChartSeriesViewModels.AddRange(this.PriceChartTop.IndicatorSeriesViewModel);
        }

        private void OnCurrentAxisXDateTimeChanged(object sender, EventArgs e)
        {
            // Passes the crosshair time, the axis format and the selected indicator type as an
            // int, so the header shows values for that bar.
            this.PriceChartTop.UpdateChartTopDisplay(this.CurrentOnDateTime, this.YAxisTextFormatting, (int)this.PriceChartTop.SelectedIndicator.IndicatorType);
        }

        public override void UpdateData(Infrastructure.Models.WebResposeModels.Trend.BaseKLineBar price)
        {
            // Overwrites open, high, low and close of the existing point at price.Time instead of
            // adding a bar; no metadata is passed here.
            this.StockPrices.Update(price.Time, price.Open, price.High, price.Low, price.Close);
        }

        public override void AppendData(Infrastructure.Models.WebResposeModels.Trend.BaseKLineBar baseBar)
        {
            IPointMetadata gmd = null;

            // The metadata carries the bar's UpDown and UpDownRate in the same way as in the
            // constructor.
            gmd = new GeneralPointMetaData(baseBar.UpDown, baseBar.UpDownRate);

            this.StockPrices.Append(baseBar.Time, baseBar.Open, baseBar.High, baseBar.Low, baseBar.Close, gmd);
        }

        public void InsertRange(int index, BasePriceSeries baseSeries)
        {
            // Uses the same pairing as the constructor, so UpDownRate needs at least as many items
            // as UpDown. The whole range goes in starting at index; for example, index 0 places
            // the bars ahead of every loaded point.
            var metaData = baseSeries.UpDown.Select((t, i) => new GeneralPointMetaData(t, baseSeries.UpDownRate[i])).ToList();
            this.StockPrices.InsertRange(index, baseSeries.Time, baseSeries.Open, baseSeries.High, baseSeries.Low, baseSeries.Close, metaData);
        }

        public override void InsertData(int index, Infrastructure.Models.WebResposeModels.Trend.BaseKLineBar baseBar)
        {
            GeneralPointMetaData gmd = new GeneralPointMetaData(baseBar.UpDown, baseBar.UpDownRate);
            // Inserts one bar at index, moving the later points one place to the right.
            this.StockPrices.Insert(index, baseBar.Time, baseBar.Open, baseBar.High, baseBar.Low, baseBar.Close, gmd);
        }

        #endregion
    }
}
