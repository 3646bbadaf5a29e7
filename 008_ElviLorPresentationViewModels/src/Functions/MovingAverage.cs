using System.Collections.Generic;

namespace ElviLor.Presentation.ViewModels.Functions
{
    /// <summary>
    /// Running simple moving average: each Push adds a value and Current is the mean of the last
    /// period values pushed, or of all of them while fewer have been pushed. A fresh instance given
    /// one value therefore returns that value.
    /// </summary>
    public class MovingAverage
    {
        private readonly int _period;
        private readonly Queue<double> _window;
        private double _sum;

        public MovingAverage(int period)
        {
            _period = period;
            _window = new Queue<double>(period);
        }

        /// <summary>
        /// 当前均值
        /// </summary>
        public double Current { get; private set; }

        /// <summary>
        /// 加入一个值，返回自身以便直接读取 Current
        /// </summary>
        public MovingAverage Push(double value)
        {
            _window.Enqueue(value);
            _sum += value;
            if (_window.Count > _period)
            {
                _sum -= _window.Dequeue();
            }
            Current = _sum / _window.Count;
            return this;
        }
    }
}
