/*
 * Numeric Windows message identifiers, named so code avoids raw hex constants.
 */
namespace ElviLor.Infrastructure.Enums
{
    /// <summary>
    /// 窗体消息类型枚举
    /// </summary>
    public enum WindowsMessageType
    {
        WM_MAXIMIZE = 0x0024,
        WM_HOTKEY = 0x0312,
        WM_DESTROY = 0x0002,
        WM_MOUSELEFTUP=0x0202
    }
}
