/*
 * Code-behind for a draggable window that refreshes its view model's ping checks. Closing only
 * hides the window, so the same instance is reused. Each visibility change and the refresh button
 * call Refresh, which runs CheckPing only while the window is visible and the view model is not
 * already loading.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;
using ElviLor.Presentation.ViewModels.Trade;

namespace ElviLor.Presentation.Controls.Trade
{
    /// <summary>
    /// TradeAddrSelect.xaml 的交互逻辑
    /// </summary>
    public partial class TradeAddrSelect : Window
    {
        public TradeAddrSelect()
        {
            InitializeComponent();

            IsVisibleChanged += OnIsVisibleChanged;

        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Visibility = Visibility.Hidden;
            // Cancelling the close keeps the window alive for later showing; the close button also
            // ends up here.
            e.Cancel = true;
        }

        private void ButtonClose_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ElementMove_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void ButtonRefresh_OnClick(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            // Hiding the window also fires the visibility event, but this check turns that call
            // into a no-op.
            if (Visibility == Visibility.Visible)
            {
                TradeAddrSelectViewModel viewModel = DataContext as TradeAddrSelectViewModel;
                if (viewModel != null && !viewModel.IsLoading)
                {
                    viewModel.CheckPing();
                }
            }
        }
    }
}
