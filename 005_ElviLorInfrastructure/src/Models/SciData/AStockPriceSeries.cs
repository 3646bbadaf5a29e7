/*
 * Keeps A-share K-line data as index-aligned parallel lists, adding Value and PreClose to the
 * lists held by BasePriceSeries, so position i of every list describes the same bar and Time[i] is
 * its key. Add appends one bar, Update overwrites the bar whose time already exists,
 * UpdateOrAppend merges a whole series by time, InsertData puts another series in front, and
 * GetKLineBarByTime reads one position back into a new bar. The methods that take a bar or a
 * series ignore any argument that is not of the A-share type. Every append or prepend writes all
 * eleven lists together, because a skipped list would leave its later positions out of step with
 * Time.
 */
using System.Collections.Generic;
using System.Linq;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;

namespace ElviLor.Infrastructure.Models.SciData
{
    /// <summary>
    /// A股数据和期货数据的格式有点差别, 因此暂时将数据存储格式分开定义.
    /// </summary>
    public class AStockPriceSeries : BasePriceSeries
    {
        public IList<double> Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public IList<double> PreClose
        {
            get { return _preClose; }
            set { _preClose = value; }
        }

        /// <summary>
        /// Value and PreClose start empty so that Add and UpdateOrAppend can append to them on a
        /// new series.
        /// </summary>
        public AStockPriceSeries()
        {
            Value = new List<double>();
            PreClose = new List<double>();
        }

        //更新已经存在的数据(底层推过来的数据)
        public void Update(BaseKLineBar baseBar)
        {
            // This method only overwrites. A bar of another type, or one whose time is not in
            // Time, changes nothing and is not appended. IndexOf matches by exact DateTime
            // equality and returns the first match if a time repeats.
            if (baseBar is AStockKLineBar)
            {
                var bar = (AStockKLineBar)baseBar;
                var index = Time.IndexOf(bar.Time);
                if (index != -1)
                {
                    High[index] = bar.High;
                    Open[index] = bar.Open;
                    Low[index] = bar.Low;
                    Close[index] = bar.Close;
                    Value[index] = bar.Value;
                    Volume[index] = bar.Volume;
                    UpDown[index] = bar.UpDown;
                    UpDownRate[index] = bar.UpDownRate;
                    PreClose[index] = bar.PreClose;
                    IsUpOrDown[index] = bar.IsUpOrDown;
                }
            }
        }

        //向DATA中添加一个bar
        public override void Add(BaseKLineBar baseBar)
        {
            // The "as" cast gives null for other bar types, so Add drops them silently. Otherwise
            // all eleven lists grow by one, which keeps their positions aligned.
            var bar = baseBar as AStockKLineBar;
            if (bar != null)
            {
                Time.Add(bar.Time);
                High.Add(bar.High);
                Open.Add(bar.Open);
                Low.Add(bar.Low);
                Close.Add(bar.Close);
                Volume.Add(bar.Volume);
                Value.Add(bar.Value);
                UpDown.Add(bar.UpDown);
                UpDownRate.Add(bar.UpDownRate);
                PreClose.Add(bar.PreClose);
                IsUpOrDown.Add(bar.IsUpOrDown);
            }
        }

        //将本组数据和参数中的数据合并（Append或者update)
        public override List<BaseKLineBar> UpdateOrAppend(BasePriceSeries baseSeries)
        {
            var list = new List<BaseKLineBar>();
            // The method returns an empty list when the argument is not an AStockPriceSeries.
            if (baseSeries is AStockPriceSeries)
            {
                var newSeries = (AStockPriceSeries)baseSeries;
                var count = newSeries.Time.Count;
                for (var i = 0; i < count; i++)
                {
                    // A bar is built for every incoming position, whether it updates or appends.
                    // The returned list therefore matches the incoming series one for one and in
                    // its order. IsUpOrDown is not passed to the constructor.
                    var bar = new AStockKLineBar(
                        newSeries.Time[i], 
                        newSeries.High[i],
                        newSeries.Open[i], 
                        newSeries.Low[i],
                        newSeries.Close[i], 
                        newSeries.Value[i],
                        newSeries.Volume[i], 
                        newSeries.UpDown[i],
                        newSeries.UpDownRate[i],
                        newSeries.PreClose[i]);
                    var time = newSeries.Time[i];
                    // Example: existing times [t1, t2] and incoming [t2, t3]. Position 1 is
                    // overwritten with the incoming t2 values and t3 is appended, giving [t1, t2,
                    // t3]; two bars are returned. Times that are already present keep their
                    // position, and new times always go to the end, whatever their value.
                    if (Time.Contains(time))
                    {
                        var index = Time.IndexOf(time);
                        High[index] = newSeries.High[i];
                        Open[index] = newSeries.Open[i];
                        Low[index] = newSeries.Low[i];
                        Close[index] = newSeries.Close[i];
                        Volume[index] = newSeries.Volume[i];
                        Value[index] = newSeries.Value[i];
                        UpDown[index] = newSeries.UpDown[i];
                        UpDownRate[index] = newSeries.UpDownRate[i];
                        PreClose[index] = newSeries.PreClose[i];
                        IsUpOrDown[index] = newSeries.IsUpOrDown[i];
                    }
                    else               //append
                    {
                        Time.Add(newSeries.Time[i]);
                        High.Add(newSeries.High[i]);
                        Open.Add(newSeries.Open[i]);
                        Low.Add(newSeries.Low[i]);
                        Close.Add(newSeries.Close[i]);
                        Volume.Add(newSeries.Volume[i]);
                        Value.Add(newSeries.Value[i]);
                        UpDown.Add(newSeries.UpDown[i]);
                        UpDownRate.Add(newSeries.UpDownRate[i]);
                        PreClose.Add(newSeries.PreClose[i]);
                        IsUpOrDown.Add(newSeries.IsUpOrDown[i]);
                    }
                    list.Add(bar);
                }
            }
            return list;
        }

        /// <summary>
        /// 将新的数据插入新的时点序列
        /// </summary>
        /// <param name="newSeries"></param>
        public override void InsertData(BasePriceSeries newSeries)
        {
            // The method returns unchanged when the argument is another type or its Open list is
            // empty. The emptiness test looks only at Open.
            if (!(newSeries is AStockPriceSeries) || ((AStockPriceSeries)newSeries).Open.Count <= 0) return;
            var series = (AStockPriceSeries)newSeries;
            // Incoming values go in front of the existing ones, and each list is replaced by a new
            // List. For example, incoming [t1, t2] before existing [t3, t4] gives [t1, t2, t3,
            // t4]. Times are not compared, so a time present in both series appears twice.
            Time = series.Time.Concat(Time).ToList();
            High = series.High.Concat(High).ToList();
            Open = series.Open.Concat(Open).ToList();
            Low = series.Low.Concat(Low).ToList();
            Close = series.Close.Concat(Close).ToList();
            Volume = series.Volume.Concat(Volume).ToList();
            Value = series.Value.Concat(Value).ToList();
            UpDown = series.UpDown.Concat(UpDown).ToList();
            UpDownRate = series.UpDownRate.Concat(UpDownRate).ToList();
            PreClose = series.PreClose.Concat(PreClose).ToList();
            IsUpOrDown = series.IsUpOrDown.Concat(IsUpOrDown).ToList();
        }

        /// <summary>
        /// 通过时间切片
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public override BaseKLineBar GetKLineBarByTime(System.DateTime time)
        {
            // The method returns null when Time is null or empty, or when no entry equals time
            // exactly. Otherwise it builds a new bar from that position, so changing the bar does
            // not change the series.
            if (Time != null && Time.Count > 0)
            {
                var index = Time.IndexOf(time);
                if (index == -1) return null;
                var bar = new AStockKLineBar(Time[index], High[index], Open[index],
                    Low[index], Close[index], Value[index], Volume[index],
                    UpDown[index], UpDownRate[index], PreClose[index]);
                return bar;
            }
            return null;
        }

        /// <summary>
        /// These are the backing fields for Value and PreClose, which hold one entry for each
        /// position in Time.
        /// </summary>
        private IList<double> _value;
        private IList<double> _preClose;
    }
}
