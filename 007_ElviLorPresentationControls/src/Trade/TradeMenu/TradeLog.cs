/*
 * Shows a window that fetches trade log records for a chosen date range and displays them page by
 * page. The query button stores the dates and page size in fields, resets to page 1, and queues
 * QryTradeLog on the thread pool. Paging commands reuse those stored fields, so paging only works
 * after a query has set the total. The API callback either hands errors to the error handler or
 * updates the grid on the UI dispatcher.
 */
namespace ElviLor.Presentation.Controls.Trade.TradeMenu
{
    using ElviLor.DataManager.Apis;
    using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
    using ElviLor.Presentation.Controls.UserControls;
    using ElviLor.Presentation.Controls.UserControls.DatePicker;
    using ElviLor.Presentation.ViewModels.Trade;
    using ElviLor.Core;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Threading;


    /// <summary>
    /// TradeLog.xaml 的交互逻辑
    /// </summary>
    public partial class TradeLog : Window
    {
        public TradeLog()
        {
            InitializeComponent();
            Loaded += TradeLog_Loaded;
            ShowInTaskbar = false;
        }

        private string beginDate;
        private string endDate;
        private int pageSize;
        public void TradeLog_Loaded(object sender, RoutedEventArgs e)
        {
            // Default range runs from three days before the window loads up to now.
            BeginDate.StartValue = DateTime.Now.AddDays(-3);

            EndDate.StartValue = DateTime.Now;

            EndDate.EndValue = DateTime.Now;
            GridPaging.OnPagingCommand += OnPagingCommand;
        }

        private void OnPagingCommand(PagingEnumCommand command)
        {
            // Total stays 0 until a query returns rows, so paging before a query does nothing.
            if (GridPaging.Total == 0)
            {
                return;
            }
            pageSize = GridPaging.PageSize;
            // Go jumps to the page the user typed; other commands use the control's current
            // PageIndex.
            if (command == PagingEnumCommand.Go)
            {
                ThreadPool.QueueUserWorkItem(QryTradeLog, GridPaging.GoPageIndex);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(QryTradeLog, GridPaging.PageIndex);
            }
        }

        /// <summary>
        /// Lets the user drag the window with the left button.
        /// </summary>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if(e.LeftButton ==MouseButtonState.Pressed)
                this.DragMove();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Dates are sent as yyyyMMdd strings, e.g. 20240105.
                beginDate = BeginDate.TimeValue.ToString("yyyyMMdd");
                endDate = EndDate.TimeValue.ToString("yyyyMMdd");
                pageSize = GridPaging.PageSize;
                // Each new query starts again from page 1.
                GridPaging.PageIndex = 1;
                ThreadPool.QueueUserWorkItem(QryTradeLog, GridPaging.PageIndex);
            }
            catch (Exception ex)
            {
                Core.Logger.WriteLineError(ex.ToString());
            }

        }

        private void QryTradeLog(object obj)
        {
            // The page index arrives boxed as the thread-pool state object.
            if (obj == null) return;
            var currentPage = Convert.ToInt32(obj);
            TradeApi.GetTradeLog(OnGetLogBack, currentPage, 1, beginDate, endDate, pageSize);
        }

        private void OnGetLogBack(TradeLogModel model)
        {
            // On a nonzero error the grid is left unchanged.
            if (model.ErrorNo != 0)
            {
                TradeErrorBaseModel.DoTradeError(model.ErrorNo, model.ErrorInfo, "", false);
                return;
            }

            // The callback may run off the UI thread, so control updates are marshalled to the
            // dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                GridPaging.Total = model.Total;
                GridPaging.ShowPages(TradeLogGrid, model.Data, pageSize);
            }));

        }


    }
}
