/*
 * Code-behind for the update panel that sits inside the update window. It focuses MainGrid
 * whenever its visibility changes, lets a left-button press on the background drag the host
 * window, and holding E shows ErrorBorder. The after-update and after-restart buttons both go
 * through CloseUpdateWindow. The hide button reads DataContext as AutoUpdateWinViewModel to choose
 * between minimizing and closing. Every helper looks up the host window through Window.GetWindow
 * on each call and returns quietly when the control is not inside a window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.Presentation.ViewModels.AutoUpdate;

namespace ElviLor.Presentation.Controls.AutoUpdate
{
    /// <summary>
    /// Interaction logic for AutoUpdaterMainLayout.xaml
    /// </summary>
    public partial class AutoUpdaterMainLayout : UserControl
    {
        public AutoUpdaterMainLayout()
        {
            InitializeComponent();

            // IsVisibleChanged fires on both show and hide, so focus is requested in either case.
            IsVisibleChanged += OnIsVisibleChanged;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MainGrid.Focus();
        }

        private void Background_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var win = Window.GetWindow(this);
                if (win == null)
                    return;
                // DragMove is only valid while the left button is down, so other buttons return
                // early and leave the event unhandled.
                if (e.LeftButton != MouseButtonState.Pressed)
                    return;
                win.DragMove();
                // Marking the press handled stops it from bubbling further once the drag has run.
                e.Handled = true;
            }
            catch (Exception exception)
            {
                // Failures here go only to the console, not to Logger.
                Console.WriteLine(exception);
            }
        }


        private void StartUpdateButton_OnClick(object sender, RoutedEventArgs e)
        {
        }

        private void AfterUpdateButton_OnClick(object sender, RoutedEventArgs e)
        {
            CloseUpdateWindow(sender, e);
        }

        private void HideUpdateButton_OnClick(object sender, RoutedEventArgs e)
        {
            var win = Window.GetWindow(this);
            if (win == null)
                return;

            // If DataContext is not this view model type, the button does nothing and the window
            // stays open.
            var viewModel = DataContext as AutoUpdateWinViewModel;
            if (viewModel != null)
            {
                // Example: ForceUpdate true with a main window whose Owner is null minimizes the
                // window. ForceUpdate false, a null main window, or an owned main window closes
                // it.
                if (viewModel.ForceUpdate && viewModel.ParentModel.MainWindow != null && viewModel.ParentModel.MainWindow.Owner == null)
                {
                    // Fully qualified because inside this class the simple name WindowState
                    // resolves to the method declared below.
                    win.WindowState = System.Windows.WindowState.Minimized;
                }
                else
                { win.Close(); }
           }
           


        }

        private void RestartButton_OnClick(object sender, RoutedEventArgs e)
        {
        }

        private void AfterRestartButton_OnClick(object sender, RoutedEventArgs e)
        {
            CloseUpdateWindow(sender, e);
        }

        /// <summary>
        /// Shared by the after-update and after-restart buttons, and sender and e are not read.
        /// Close failures go to both the console and Logger.
        /// </summary>
        private void CloseUpdateWindow(object sender, RoutedEventArgs e)
        {
            try
            {
                var win = Window.GetWindow(this);
                if (win == null)
                    return;
                win.Close();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                Logger.WriteLineError("CloseUpdateWindow:" + exception);
            }
        }

        private void HideUpdateWindow()
        {
            try
            {
                var win = Window.GetWindow(this);
                if (win == null)
                    return;
                // Hide keeps the window object alive, unlike Close.
                win.Hide();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                Logger.WriteLineError("HideUpdateWindow:" + exception);
            }
        }

        /// <summary>
        /// Sets the host window's state to the given value. This method's name hides the
        /// WindowState enum inside this class.
        /// </summary>
        private void WindowState(WindowState state)
        {
            try
            {
                var win = Window.GetWindow(this);
                if (win == null)
                    return;
                win.WindowState = state;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                Logger.WriteLineError("HideUpdateWindow:" + exception);
            }
        }


        private void AutoUpdate_OnKeyChanged(object sender, KeyEventArgs e)
        {
            // Only E is handled. Key down shows the error panel and key up collapses it again, so
            // it stays visible only while E is held.
            if (e.Key == Key.E)
            {
                ErrorBorder.Visibility = e.IsDown ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
