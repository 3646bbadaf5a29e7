/*
 * Fetches a strategy's profit record and turns it into bound summary figures and two SciChart
 * series: a mountain curve of net value by trade date and a column series of daily profit.
 * QryStrategyProfits hands the request to the task manager and passes OnGetStrategyProfitsBack as
 * the callback. The callback moves onto the WPF dispatcher, then either shows the server error or
 * calls Update. Update copies the extremes, rebuilds each chart collection from scratch, and takes
 * today's figures from the last element of each list.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ElviLor.Core;
using ElviLor.Core.Interfaces;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Presentation.ViewModels.Trade;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Drawing.Common;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;

namespace ElviLor.Presentation.ViewModels.Quant
{
    /// <summary>
    /// 策略收益数据
    /// </summary> 
    public class QuantStrategyProfitsViewModel : ViewModel
    {
        /// <summary>
        /// 历史最高净值
        /// </summary>
        private double _maxNetV;

        public double MaxNetV
        {
            get { return _maxNetV; }
            set
            {
                _maxNetV = value;
                RaisePropertyChanged("MaxNetV");
            }
        }

        /// <summary>
        /// 历史最低净值
        /// </summary>
        private double _minNetV;

        public double MinNetV
        {
            get { return _minNetV; }
            set
            {
                _minNetV = value;
                RaisePropertyChanged("MinNetV");
            }
        }

        /// <summary>
        /// 今日净值
        /// </summary>
        private double _todayNetV;

        public double TodayNetV
        {
            get { return _todayNetV; }
            set
            {
                _todayNetV = value;
                RaisePropertyChanged("TodayNetV");
            }
        }

        /// <summary>
        /// 日最大盈收
        /// </summary>
        private double _maxProfit;

        public double MaxProfit
        {
            get { return _maxProfit; }
            set
            {
                _maxProfit = value;
                RaisePropertyChanged("MaxProfit");
            }
        }

        /// <summary>
        /// 日最小盈收
        /// </summary>
        private double _minProfit;

        public double MinProfit
        {
            get { return _minProfit; }
            set
            {
                _minProfit = value;
                RaisePropertyChanged("MinProfit");
            }
        }

        /// <summary>
        /// 今日累计盈收
        /// </summary>
        private double _todayProfit;

        public double TodayProfit
        {
            get { return _todayProfit; }
            set
            {
                _todayProfit = value;
                RaisePropertyChanged("TodayProfit");
            }
        }

        /// <summary>
        /// 策略净值曲线
        /// </summary>
        private ObservableCollection<IRenderableSeriesViewModel> _netValues;

        public ObservableCollection<IRenderableSeriesViewModel> NetValues
        {
            get { return _netValues; }
            set
            {
                _netValues = value;
                RaisePropertyChanged(() => NetValues);
            }
        }

        /// <summary>
        /// 日收益数据
        /// </summary>
        private ObservableCollection<IRenderableSeriesViewModel> _dayProfits;

        public ObservableCollection<IRenderableSeriesViewModel> DayProfits
        {
            get { return _dayProfits; }
            set
            {
                _dayProfits = value;
                RaisePropertyChanged("DayProfits");
            }
        }
         
        /// <summary>
        /// 构造方法
        /// </summary>
        public QuantStrategyProfitsViewModel()
        {
             
        }

        /// <summary>
        /// Applies a loaded record, and a null model changes nothing. Each list that is present
        /// yields a brand-new collection holding one series, so earlier series are dropped rather
        /// than merged. A null list leaves that chart and its today value as they were.
        /// </summary>
        public void Update(QuantStrategyProfits model)
        {

            if (null == model)
            {
                return;
            }

           
            // The extremes are copied as given by the record even when both lists are null;
            // MinNetVaule is the record's own member name.
            MaxNetV = model.MaxNetValue;
            MinNetV = model.MinNetVaule;
            MaxProfit = model.MaxProfit;
            MinProfit = model.MinProfit;

            //净值曲线
            if (model.NetValues != null)
            {
                // Both resource lookups must find SolidColorBrush entries. The casts and the later
                // read of dgreyColor.Color have no null handling, so a missing StrategyLineColor
                // resource throws a NullReferenceException while the series is being built.
                var dgreyColor = (SolidColorBrush)
                    Application.Current.TryFindResource("StrategyLineColor");
                var bigBrush = (SolidColorBrush)Application.Current.
                   TryFindResource("StrategyLineBackground");

                 var netValues = new XyDataSeries<DateTime, double>();

                // X and Y come from separate queries over the same list in the same order, so the
                // i-th date pairs with the i-th net value. For example, points (d1, 1.00) and (d2,
                // 1.05) become X {d1, d2} and Y {1.00, 1.05}.
                var pointSeriesDatas = from a in model.NetValues select a.TradeDate;
                netValues.Append(pointSeriesDatas,
                    from a in model.NetValues select a.NetValue);

                // Assigning a new collection through the setter raises the NetValues change
                // notification, so the view rebinds to the new series instead of watching the old
                // collection.
                NetValues = new ObservableCollection<IRenderableSeriesViewModel>();
                NetValues.Add(new MountainRenderableSeriesViewModel
                {
                    DataSeries = netValues,
                    StrokeThickness = 1,
                    AntiAliasing = true,
                    Stroke = dgreyColor.Color,
                    Fill = bigBrush,
                });


                // The last entry is taken as today's net value, so the list is read as ordered
                // oldest to newest. An empty list leaves TodayNetV at its previous value.
                if (model.NetValues.Any())
                {
                    TodayNetV = model.NetValues.Last().NetValue;
                }
            }
            //日收益
            if (model.DayProfits != null)
            {
                var dayProfits = new XyDataSeries<DateTime, double>();
                var pointSeriesDatas = from a in model.DayProfits select a.TradeDate;
                // Uses the same index pairing as the net-value series: the i-th trade date matches
                // the i-th DayProfit.
                dayProfits.Append(pointSeriesDatas, from a in model.DayProfits select a.DayProfit);

                DayProfits = new ObservableCollection<IRenderableSeriesViewModel>();
                DayProfits.Add(new ColumnRenderableSeriesViewModel
                {
                   
                    DataSeries = dayProfits,
                    DataPointWidth = 0.72,
                    AntiAliasing = false,
                    PaletteProvider = new CenterContentViews.Trend.SciChartViewModel.IndicatorSeriesVMCreator.
                        MacdPaletteProvier()
                });

                if (model.DayProfits.Any())
                {
                    // As with TodayNetV, today's profit is the last list entry and stays unchanged
                    // when the list is empty.
                    TodayProfit = model.DayProfits.Last().DayProfit;
                }
            }
            
            
        }

        /// <summary>
        /// 查询策略收益信息
        /// </summary>
        /// <param name="strategyId"></param>
        public void QryStrategyProfits(string strategyId)
        {
            // A null or empty id sends no request and leaves all current figures in place.
            if (!string.IsNullOrEmpty(strategyId))
            {
                var taskmanager = ServiceManager.Instance.GetService<ITaskManager>();
                var uiService = ServiceManager.Instance.GetService<IUiService>();
                // The request runs under the task name QueryCloudOperateProfits. The login token
                // is read when the lambda runs, and the result reaches this instance only through
                // OnGetStrategyProfitsBack.
                taskmanager.StartNewTaskProxy("QueryCloudOperateProfits",
                    () => 
                    CommunicationFactory.GetStrategyProfits(uiService.LoginToken,strategyId,
                    OnGetStrategyProfitsBack) );
            }
        } 

        /// <summary>
        /// 策略收益查询返回
        /// </summary>
        /// <param name="model"></param>
        private void OnGetStrategyProfitsBack(QuantStrategyProfits model)
        {
            // BeginInvoke queues the handling on the application's UI dispatcher without waiting,
            // so bound properties and chart series are created on the UI thread whatever thread
            // delivers the result.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The model must be non-null here, because ErrorNo is read before Update's own
                // null check. A nonzero ErrorNo shows ErrorInfo and keeps the previous figures.
                if (model.ErrorNo != 0)
                {
                    var uiService = ServiceManager.Instance.GetService<IUiService>();
                    uiService.ShowEx(model.ErrorInfo);
                    return;
                }
                Update(model);
            }));
        }
    }
}
