/*
 * Describes one undo entry: its name, its visibility and enabled state, and the ICommand invoked
 * on click.
 */
using System.Windows.Input;

namespace ElviLor.Infrastructure.Interfaces
{
    /// <summary>
    /// 这个接口方法用于菜单撤销返回列表
    /// </summary>
    public interface IUnDoAware
    {
        bool IsVisible { get; }
        bool IsEnable { get; }
        ICommand UIClickCommand { get; }
        string Name { get; }
    }
}
