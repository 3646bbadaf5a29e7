/*
 * Forwards keyboard events from registered WPF windows to the service's own events.
 * AddKeyboardHandleWindow attaches handlers to each window and records it in _windows. The preview
 * and key handlers raise the matching service events only while Enable is true. The window's
 * Closing handler removes the handlers and the list entry again.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ElviLor.Infrastructure.Interfaces.Services;
using System.Collections.Generic;

namespace ElviLor.InputService
{
    public class InputServiceImpl : IHotKeyService
    {
        #region Implementation of IHotKeyService

        /// <summary>
        /// 监听键盘是否按下和抬起事件
        /// </summary>
        public event EventHandler<KeyEventArgs> KeyPressed;

        public event EventHandler<KeyEventArgs> PreviewKeyPressed;

        public event EventHandler<KeyEventArgs> PreviewKeyUP;

        public event EventHandler<KeyEventArgs> PreviewKeyDown;

        /// <summary>
        /// Starts true; while false no service event is raised, but the Alt+F4 shutdown in
        /// HandlePreviewKeyDown still runs.
        /// </summary>
        public bool Enable { get; set; } = true;

        public void AddKeyboardHandleWindow(Window window)
        {
            // Skipping a window already in the list keeps handlers from being attached twice,
            // which would raise each service event twice per keystroke.
            if (window == null || _windows.Contains(window))
            {
                return;
            }

            window.PreviewKeyUp += HandlePreviewKeyUp;
            window.PreviewKeyDown += HandlePreviewKeyDown;
            window.KeyUp += HandleKeyUpDown;
            window.KeyDown += HandleKeyUpDown;

            window.Closing += OnWindowClosing;
            _windows.Add(window);
        }

        /// <summary>
        /// Holds each registered window once, for the duplicate check; OnWindowClosing removes
        /// entries.
        /// </summary>
        private readonly List<Window> _windows = new List<Window>();

        private void HandlePreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 监听alt+f4 关闭主窗口
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                e.Handled = true;
                Application.Current.Shutdown();
            }

            // The shutdown check comes before this, so Alt+F4 ends the application even when
            // Enable is false.
            if (!Enable)
            {
                return;
            }

            PreviewKeyDown?.Invoke(sender, e);
            // PreviewKeyPressed fires after the direction-specific event and is raised from both
            // key down and key up.
            PreviewKeyPressed?.Invoke(sender, e);
        }

        private void HandlePreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (!Enable)
            {
                return;
            }

            PreviewKeyUP?.Invoke(sender, e);
            PreviewKeyPressed?.Invoke(sender, e);
        }

        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaches the handlers AddKeyboardHandleWindow attached, from the closing window only.
            // A window that cancels its close (and only hides) keeps them.
            var window = sender as Window;
            if (window == null || e.Cancel)
            {
                return;
            }
            window.PreviewKeyUp -= HandlePreviewKeyUp;
            window.PreviewKeyDown -= HandlePreviewKeyDown;
            window.KeyUp -= HandleKeyUpDown;
            window.KeyDown -= HandleKeyUpDown;
            window.Closing -= OnWindowClosing;
            _windows.Remove(window);
        }

        private void HandleKeyUpDown(object sender, KeyEventArgs e)
        {
            if (!Enable)
            {
                return;
            }

            // KeyDown and KeyUp both land here, so subscribers must read the event args to tell
            // the direction.
            KeyPressed?.Invoke(sender, e);
        }
        #endregion
    }
}
