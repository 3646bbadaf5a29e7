/*
 * Builds a price-distribution chart pane from string triples of price, long count and short count.
 * The constructor converts the chosen count per price, sorts the points by price and appends them
 * to one XY data series. That series then feeds both a translucent column series and a solid line
 * series, coloured red for the long side and green for the short side.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ElviLor.Infrastructure.ViewModels;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.ViewportManagers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Charting.Visuals.TradeChart;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.Transaction
{
    public class PricePointPaneViewModel : ViewModel,IChildPane
    {
        ObservableCollection<IRenderableSeriesViewModel> _chartSeriesViewModels;

        private FenJiaViewModel _parent;

        public FenJiaViewModel Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        /// <summary>
        /// Each tuple holds the price in Item1, the long count in Item2 and the short count in
        /// Item3. isLong selects which count is used. Convert throws FormatException on text that
        /// is not a number.
        /// </summary>
        public PricePointPaneViewModel(FenJiaViewModel parent, List<Tuple<string,string,string>> data,bool isLong=true)
        {
            Parent = parent;

            _chartSeriesViewModels = new ObservableCollection<IRenderableSeriesViewModel>();
            

            ViewportManager = new DefaultViewportManager();

            var priceSeries = new XyDataSeries<double, int >();

            var zipData = new List<Tuple<double, int>>();
            int _num;

            foreach (var item in data)
            {              
                _num = isLong ? Convert.ToInt32(item.Item2) : Convert.ToInt32(item.Item3);
                zipData.Add(Tuple.Create(Convert.ToDouble(item.Item1), _num));
            }

            // Tuple sorting compares the price first and then the count, so X values reach the
            // series in ascending order. For example, (10.5,3),(10.2,7) becomes (10.2,7),(10.5,3).
            zipData.Sort();
            var priceData = zipData.Select(x => x.Item1).ToList();
            var markData = zipData.Select(x => x.Item2).ToList();

            // Both renderable series below share this single data series, so they plot identical
            // points.
            priceSeries.Append(priceData, markData);

            SolidColorBrush _fill, _stroke;

            // The fill is a copy of the themed colour at 0.3 opacity, while the stroke is the
            // themed brush itself.
            if (isLong)
            {
                _fill = new SolidColorBrush((Application.Current.TryFindResource("KLinBodyRedColor") as SolidColorBrush).Color) { Opacity = 0.3 };
                _stroke = Application.Current.TryFindResource("KLinBodyRedColor") as SolidColorBrush;
            }
            else
            {
                _fill = new SolidColorBrush((Application.Current.TryFindResource("KLinBodyGreenColor") as SolidColorBrush).Color) { Opacity = 0.3 };
                _stroke = Application.Current.TryFindResource("KLinBodyGreenColor") as SolidColorBrush;
            }
         
            // Columns are half a data point wide and are outlined in the fill's colour.
            ChartSeriesViewModels.Add(new ColumnRenderableSeriesViewModel() { DataSeries = priceSeries, DataPointWidth = 0.5, AntiAliasing = true, Stroke = _fill.Color, Fill =_fill});

            // The line is drawn over the columns in the full, opaque colour.
            var renderSeries = new LineRenderableSeriesViewModel
            {
                DataSeries = priceSeries,
                AntiAliasing = true,                
                StrokeThickness = 1,
                Stroke = _stroke.Color,
            };

            ChartSeriesViewModels.Add(renderSeries);
        }

        public IViewportManager ViewportManager { get; set; }

        public ObservableCollection<IRenderableSeriesViewModel> ChartSeriesViewModels
        {
            get { return _chartSeriesViewModels; }
            // Replacing the whole collection raises PropertyChanged, so bindings pick up the new
            // instance.
            set
            {
                _chartSeriesViewModels = value;
                RaisePropertyChanged(() => ChartSeriesViewModels);
            }
        }

        public void ZoomExtents()
        {
        }


        public string Title { get; set; }
        public ICommand ClosePaneCommand { get; set; }
        
    }
}
