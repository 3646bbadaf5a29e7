/*
 * Code-behind for a draggable window that queries and shows settlement statements. The query
 * button stores a query type (1 for day, 2 for month) and a date string in fields, shows a loading
 * mask and queues QrySettleMent on the thread pool. That worker calls the communication layer,
 * then goes back to the UI dispatcher to hide the mask. On success, it also replaces the rich text
 * box content with the returned text. The radio buttons switch the date picker's display format
 * between day and month.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.DataManager;
using ElviLor.Presentation.Controls.Primitives;
using ElviLor.Presentation.Controls.Trade.Left;
using ElviLor.Presentation.ViewModels.Trade;
using System.Threading;

namespace ElviLor.Presentation.Controls.Trade.TradeMenu
{
    /// <summary>
    /// SettleMent.xaml 的交互逻辑
    /// </summary>
    public partial class SettleMent : Window
    {
        /// <summary>
        /// Set by BtnQuery_Click on the UI thread and read by the thread-pool worker QrySettleMent.
        /// </summary>
        private int type;
        private string qryDate;
        public SettleMent()
        {
            InitializeComponent();
            Loaded += TradeLog_Loaded;
            ShowInTaskbar = false;
            SizeChanged += SettleMent_SizeChanged;
            // Removing before adding keeps the shared static handler from being attached twice.
            SourceInitialized -= Common.WindowHelper.OnWindowSourceInitialized;
            SourceInitialized += Common.WindowHelper.OnWindowSourceInitialized;
        }
        void SettleMent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ContentRichBox != null)
            {
                // The box tracks the window size: for example, an 800x600 window gives a 780x495
                // box.
                ContentRichBox.Height = Height - 105;
                ContentRichBox.Width = Width - 20;
            }
        }

        public void TradeLog_Loaded(object sender, RoutedEventArgs e)
        {
            // The picker defaults to today, and later dates cannot be chosen.
            QueryDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
            QueryDate.DisplayDateEnd = System.DateTime.Now;
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void OnMosueLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                WindowState = (WindowState == WindowState.Normal) ? WindowState.Maximized : WindowState.Normal;
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // 查询结算单
        private void BtnQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DayRadioBtn.IsChecked.Value)
                {
                    type = 1;
                    // Convert.ToDateTime on a null SelectedDate returns DateTime.MinValue rather
                    // than throwing.
                    qryDate = Convert.ToDateTime(QueryDate.SelectedDate).ToString("yyyyMMdd");
                }
                else
                {
                    type = 2;
                    qryDate = Convert.ToDateTime(QueryDate.SelectedDate).ToString("yyyyMM");
                }

                ContentRichBox.Visibility = Visibility.Collapsed;
                MaskLoadingView.Visibility = Visibility.Visible;
                // The query runs off the UI thread, and the mask stays until QrySettleMent
                // restores the text box.
                ThreadPool.QueueUserWorkItem(QrySettleMent);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void QrySettleMent(object obj)
        {
            var model = CommunicationFactory.QuerySettleMent(type, qryDate);
            // The mask is removed whether or not the query succeeded.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MaskLoadingView.Visibility = Visibility.Collapsed;
                        ContentRichBox.Visibility = Visibility.Visible;
                    }));

            // Errors go to the shared trade error handler and leave the previous statement text in
            // place.
            if (model.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, "QuerySettleMent():");
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Existing blocks are cleared, so the new statement replaces the old one instead
                // of being appended to it.
                ContentRichBox.Document.Blocks.Clear();
                ContentRichBox.AppendText(model.Data1.Item1);
            }));
        }




        private void BtnMax_OnClick(object sender, RoutedEventArgs e)
        {
            WindowState = (WindowState == WindowState.Normal) ? WindowState.Maximized : WindowState.Normal;
        }

        private void BtnMin_OnClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }


        private void DayRadioBtn_OnChecked(object sender, RoutedEventArgs e)
        {
            // Checked handlers can fire while the XAML is still loading, before QueryDate exists,
            // which is why QueryDate is checked for null.
            if (DayRadioBtn.IsChecked.Value == true)
            {
                if (QueryDate != null)
                {
                    DatePickerDateFormat.SetDateFormat(QueryDate, "yyyy-MM-dd");
                }
            }
        }

        private void MonthRadioBtn_OnChecked(object sender, RoutedEventArgs e)
        {
            if (MonthRadioBtn.IsChecked.Value == true)
            {
                if (QueryDate != null)
                {
                    DatePickerDateFormat.SetDateFormat(QueryDate, "yyyy-MM");
                }
            }
        }
    }


}
