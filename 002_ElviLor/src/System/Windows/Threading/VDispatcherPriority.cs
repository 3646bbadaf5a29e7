/*
 * Dispatcher priority levels, with Background below Normal; values 3 and 8 name no member.
 */
namespace System.Windows.Threading
{
    public enum VDispatcherPriority
    {
        SystemIdle = 1,
        ApplicationIdle = 2,
        Background = 4,
        Input = 5,
        Loaded = 6,
        Render = 7,
        Normal = 9,
        Send = 10
    }
}
