/*
 * Describes one real-time bar: time as DateTime and as text, price, index, an average price that
 * may be null, volume and value, their current totals, and an up-down rate string.
 */
using System;

namespace ElviLor.Infrastructure.Interfaces
{
    public interface IRealTimeBar
    {
        DateTime Time { get; set; }
        string TimeStamp { get; set; }
        double Price { get; set; }
        int Index { get; set; }
        double? AveragePrice { get; set; }
        double Volume { get; set; }
        double Value { get; set; }
        double CurrentTotalVolume { get; set; }
        double CurrentTotalValue { get; set; }
        string UpDownRate { get; set; }
    }
}
