/*
 * Hot-key service contract: windows are added through AddKeyboardHandleWindow, and key activity is
 * published through four events that carry WPF KeyEventArgs, with Enable as the documented on or
 * off switch for dispatch.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace ElviLor.Infrastructure.Interfaces.Services
{
    public interface IHotKeyService
    {
        /// <summary>
        /// 控制是否有效，即是否分发
        /// </summary>
        bool Enable { get; set; }

        void AddKeyboardHandleWindow(Window window);

        event EventHandler<KeyEventArgs> KeyPressed;
        event EventHandler<KeyEventArgs> PreviewKeyPressed;
        event EventHandler<KeyEventArgs> PreviewKeyUP;
        event EventHandler<KeyEventArgs> PreviewKeyDown;
    }
}
