/*
 * A timer contract that raises Tick once per Interval while enabled.
 */
namespace System.Windows.Threading
{
    public interface IDispatcherTimer
    {
        void Start();
 
        event EventHandler Tick;
 
        TimeSpan Interval { get; set; }
 
        bool IsEnabled { get; set; }
 
        void Stop();
    }
}
