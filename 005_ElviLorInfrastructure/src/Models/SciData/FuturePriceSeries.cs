/*
 * Holds futures bars as parallel lists. Index i of Time, Open, High, Low, Close, Volume, UpDown,
 * UpDownRate, IsUpOrDown, Position and SettlementPrice together form one bar. UpdateOrAppend
 * merges another series by matching timestamps, Add appends one bar, and InsertData puts another
 * series in front. GetKLineBarByTime reads one index back into a FutureKLineBar. Each of these
 * methods touches the lists in step, so a new column must be handled in every one of them or the
 * indexes drift apart.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ElviLor.Infrastructure.Models.WebResposeModels.Trend;

namespace ElviLor.Infrastructure.Models.SciData
{
  public class FuturePriceSeries : BasePriceSeries
  {
    private IList<double> _price;
    private IList<double> _settlementPrice;
    private IList<int> _position;

    public FuturePriceSeries()
    {
      Position = new List<Int32>();
      Price = new List<double>();
      SettlementPrice = new List<double>();
    }

    public IList<double> Price
    {
      get { return _price; }
      set { _price = value; }
    }

    public IList<double> SettlementPrice
    {
      get { return _settlementPrice; }
      set { _settlementPrice = value; }
    }

    public IList<int> Position
    {
      get { return _position; }
      set { _position = value; }
    }

    /// <summary>
    /// Overwrites the bar whose Time equals each incoming time, or appends the bar when that time
    /// is absent. It returns one FutureKLineBar per incoming bar either way. Example: existing Time
    /// [t1, t2] with incoming [t2, t3] updates index 1, appends t3 and returns two bars. A series
    /// of any other type changes nothing and yields an empty list.
    /// </summary>
    public override List<BaseKLineBar> UpdateOrAppend(BasePriceSeries baseSeries)
    {
      List<BaseKLineBar> baseBars = new List<BaseKLineBar>();
      if (baseSeries is FuturePriceSeries)
      {
        FuturePriceSeries series = (FuturePriceSeries)baseSeries;

        // The count comes from the incoming Time list, so every other incoming list needs at least
        // as many entries.
        for (int i = 0, count = series.Time.Count; i < count; i++)
        {
          FutureKLineBar bar = new FutureKLineBar(series.Time[i], series.High[i], series.Open[i], series.Low[i],
            series.Close[i], series.Volume[i], series.UpDown[i], series.UpDownRate[i],  series.Position[i],series.SettlementPrice[i]);

          // Contains and IndexOf each scan the whole list. When this series holds duplicate times,
          // only the first match is updated.
          if (Time.Contains(series.Time[i]))
          {
            int index = Time.IndexOf(series.Time[i]);

            Close[index] = series.Close[i];
            Open[index] = series.Open[i];
            High[index] = series.High[i];
            Low[index] = series.Low[i];
            Volume[index] = series.Volume[i];
            UpDown[index] = series.UpDown[i];
            UpDownRate[index] = series.UpDownRate[i];
            Position[index] = series.Position[i];
            SettlementPrice[index] = series.SettlementPrice[i];
            IsUpOrDown[index] = series.IsUpOrDown[i];
          }
          else
          {
            // New times go to the end without sorting, so the order follows the incoming series.
            Time.Add(series.Time[i]);
            High.Add(series.High[i]);
            Low.Add(series.Low[i]);
            Close.Add(series.Close[i]);
            Open.Add(series.Open[i]);
            Position.Add(series.Position[i]);
            UpDown.Add(series.UpDown[i]);
            UpDownRate.Add(series.UpDownRate[i]);
            Volume.Add(series.Volume[i]);
            SettlementPrice.Add(series.SettlementPrice[i]);
            IsUpOrDown.Add(series.IsUpOrDown[i]);
          }
          baseBars.Add(bar);
        }
      }
      return baseBars;
    }

    /// <summary>
    /// Bars of any other type are ignored without error.
    /// </summary>
    public override void Add(BaseKLineBar baseBar)
    {
      FutureKLineBar bar = baseBar as FutureKLineBar;
      if (bar != null)
      {
        Time.Add(bar.Time);
        UpDown.Add(bar.UpDown);
        UpDownRate.Add(bar.UpDownRate);
        Open.Add(bar.Open);
        High.Add(bar.High);
        Low.Add(bar.Low);
        Volume.Add(bar.Volume);
        Close.Add(bar.Close);
        Position.Add(bar.Position);
        SettlementPrice.Add(bar.SettlementPrice);
        IsUpOrDown.Add(bar.IsUpOrDown);
      }
    }

    /// <summary>
    /// Puts the incoming series in front of the existing data: incoming Time [t1, t2] before
    /// existing [t3] gives [t1, t2, t3], with no check for overlapping times. Each list is replaced
    /// by a new one, so references held to the old lists stop seeing changes. Only Open decides
    /// whether the incoming series is empty.
    /// </summary>
    public override void InsertData(BasePriceSeries newSeries)
    {
      FuturePriceSeries series = newSeries as FuturePriceSeries;
      if (series != null && series.Open.Count > 0)
      {
        Time = series.Time.Concat(Time).ToList();
        Open = series.Open.Concat(Open).ToList();
        High = series.High.Concat(High).ToList();
        Low = series.Low.Concat(Low).ToList();
        Close = series.Close.Concat(Close).ToList();
        Position = series.Position.Concat(Position).ToList();
        UpDown = series.UpDown.Concat(UpDown).ToList();
        UpDownRate = series.UpDownRate.Concat(UpDownRate).ToList();
        Volume = series.Volume.Concat(Volume).ToList();
        SettlementPrice = series.SettlementPrice.Concat(SettlementPrice).ToList();
        IsUpOrDown = series.IsUpOrDown.Concat(IsUpOrDown).ToList();
      }
    }



    /// <summary>
    /// Returns null when Time is null or empty, or when it lacks the time. With duplicate times,
    /// the first index wins.
    /// </summary>
    public override BaseKLineBar GetKLineBarByTime(DateTime time)
    {
      if (Time != null && Time.Count > 0)
      {
        int index = Time.IndexOf(time);
        if (index == -1) { return null; }
        FutureKLineBar bar = new FutureKLineBar(Time[index], High[index], Open[index], Low[index], Close[index],
          Volume[index], UpDown[index], UpDownRate[index], Position[index], SettlementPrice[index]);
        return bar;
      }
      else return null;
    }
  }
}
