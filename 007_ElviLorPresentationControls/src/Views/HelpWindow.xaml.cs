/*
 * Shows a help window that stays off the taskbar, moves when dragged with a left press and closes
 * through OnWindowClose.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ElviLor.Core;

namespace ElviLor.Presentation.Controls.Views
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow 
    {      
        public HelpWindow()
        {
            InitializeComponent();
            // Hide the window from the taskbar
            this.ShowInTaskbar = false;            
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // DragMove throws if the left button is released before it runs, so the
                    // exception is logged instead of escaping the handler.
                    DragMove();
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLineError(exception.ToString());
            }
        }

        private void OnWindowClose(object sender, RoutedEventArgs e)
        {
          Close();
        }
    }
}
