/*
 * Exposes a single read-write boolean, IsChecked, for any implementing object.
 */
namespace ElviLor.Infrastructure.Interfaces
{
    /// <summary>
    /// 是否开启
    /// </summary>
    public interface IIsCheckedAware
    {
        bool IsChecked { get; set; }
    }
}
