/*
 * A delayed action that BeginInvoke schedules and Cancel stops.
 */
namespace System.Windows.Threading
{
    public interface IDelayAction
    {
        void BeginInvoke();
 
        object Tag { get; set; }
 
        bool Pending { get; }
 
        void Cancel();
    }
}
