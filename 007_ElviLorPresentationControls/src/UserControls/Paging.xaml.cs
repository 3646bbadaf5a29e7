/*
 * Pager control for a DataGrid. The host sets Total, and Total derives MaxPage from the page size
 * chosen in CboPageSize. The First, Prev, Next, Last and Go buttons and the page-size combo each
 * change PageIndex first and then report the action through the OnPagingCommand callback, which
 * receives only the command kind. Each PageIndex assignment goes through SetIsEnable, so the four
 * navigation buttons track PageIndex against MaxPage. The go-to box accepts only digits and clamps
 * what is typed to 1..MaxPage.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// Interaction logic for Paging.xaml
    /// </summary>
    public partial class Paging
    {
        public Paging()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called after each navigation action, when PageIndex already holds the new page. If it is
        /// null, the action still moves PageIndex but nobody is notified.
        /// </summary>
        public Action<PagingEnumCommand> OnPagingCommand;
        
        private int _total;

        /// <summary>
        /// Setting Total recomputes MaxPage by rounding up the division by PageSize. For example,
        /// 45 records at 20 per page gives 45 % 20 = 5, so 45 / 20 + 1 = 3 pages, while 40 records
        /// gives exactly 2. A total of zero or less gives 0 pages. The setter then refreshes the
        /// buttons and the summary text, which shows the PageIndex current at that moment.
        /// </summary>
        public int Total
        {
            get { return _total; }
            set
            {
                _total = value;
                if (value > 0)
                {
                    if (value % PageSize == 0)
                    {
                        MaxPage = value / PageSize;
                    }
                    else
                    {
                        MaxPage = value / PageSize + 1;
                    }
                }
                else
                {
                    MaxPage = 0;
                }
                this.SetIsEnable(PageIndex);
                TxtRecord.Text = string.Format(",共 {0} 条,{1} 页,当前为 {2} 页", value, MaxPage, PageIndex);
            }
        }

        /// <summary>
        /// Read from the Content text of the selected combo item on every access, so a new
        /// selection takes effect at once. Convert.ToInt32 throws if that text is not a whole
        /// number.
        /// </summary>
        public int PageSize 
        {
            get
            {
                string txt = ((ComboBoxItem)CboPageSize.SelectedItem).Content.ToString();
                return Convert.ToInt32(txt);
            }
        }

        int pageIndex = 1;//当前页
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            // Every assignment reruns SetIsEnable, including the ++ and -- in the button handlers.
            // The value itself is not clamped here.
            set {
                pageIndex = value;
                SetIsEnable(value);
            }
        }

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        private void SetIsEnable(int pageIndex)
        {
            // Being on or past the last page disables Next and Last; being on page 1 disables First
            // and Prev, so a single or empty result disables all four.
            if (pageIndex >= MaxPage)
            {   
                BtnNext.IsEnabled = false;
                BtnLast.IsEnabled = false;
                BtnFirst.IsEnabled = pageIndex > 1;
                BtnPrev.IsEnabled = pageIndex > 1;
            }
            else if(pageIndex <= 1)
            {
                BtnFirst.IsEnabled = false;
                BtnPrev.IsEnabled = false;
                BtnNext.IsEnabled = true;
                BtnLast.IsEnabled = true;
            }
            else
            {
                BtnFirst.IsEnabled = true;
                BtnPrev.IsEnabled = true;
                BtnNext.IsEnabled = true;
                BtnLast.IsEnabled = true;
            }
        }

        private int _goPageIndex;

        /// <summary>
        /// 转到第几页
        /// </summary>
        public int GoPageIndex
        {
            // The value is parsed from the text box on every read; empty or non-numeric text yields
            // the current page.
            get
            {
                int index;
                return int.TryParse(TxtPageGo.Text.Trim(), out index) ? index : PageIndex;
            }
            set { _goPageIndex = value; }
        }

        private int _maxPage;

        /// <summary>
        /// 最大页数
        /// </summary>
        private int MaxPage
        {
            get { return _maxPage; }
            set { _maxPage = value; }
        }

        /// <summary>
        /// 设置对应的显示页面
        /// </summary>
        public void ShowPages(DataGrid grid, System.Collections.IEnumerable data, int page)
        {
            // Null data leaves the grid and the Go controls untouched. Otherwise the data is bound
            // and the go-to box and Go button are enabled only for more than one page. MaxPage is
            // the value last computed by Total or by a page-size change, so Total should be set
            // before this call.
            if (data == null) return;
            grid.ItemsSource = data;
            if (MaxPage > 1)
            {
                //启用转到文本框
                TxtPageGo.IsReadOnly = false;
                BtnGo.IsEnabled = true;
            }
            else
            {
                //禁用转到文本框
                TxtPageGo.IsReadOnly = true;
                BtnGo.IsEnabled = false;
            }
        }

        private void BtnFirst_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PageIndex = 1;
            if (OnPagingCommand != null)
            {
                OnPagingCommand(PagingEnumCommand.First);
            }
        }

        private void BtnPrev_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // SetIsEnable disables Prev on page 1, so when this button can be clicked the
            // decrement starts from page 2 or higher.
            this.PageIndex--;
            if (OnPagingCommand != null)
            {
                OnPagingCommand(PagingEnumCommand.Prev);
            }
        }

        private void BtnNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PageIndex++;
            if (OnPagingCommand != null)
            {
                OnPagingCommand(PagingEnumCommand.Next);
            }
        }

        private void BtnLast_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PageIndex = MaxPage;
            if (OnPagingCommand != null)
            {
                OnPagingCommand(PagingEnumCommand.Last);
            }
        }

        private void BtnGo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // GoPageIndex re-parses the text box, which the key-up handler has already clamped;
            // empty text keeps the current page. The box is cleared only after the callback, so
            // the typed number is still there while the handler runs.
            PageIndex = GoPageIndex;
            if (OnPagingCommand != null)
            {
                OnPagingCommand(PagingEnumCommand.Go);
            }

            TxtPageGo.Text = "";
        }

        /// <summary>
        /// 正则对象
        /// </summary>
        private static readonly Regex RegNumber = new Regex("^[0-9]+$"); 

        /// <summary>
        /// 判断数字
        /// </summary>
        public static bool IsNumber(string valString)
        {
            //创建正则对象，验证是否自然数
            Match m = RegNumber.Match(valString);
            // An empty string fails the match, because the pattern needs at least one digit.
            return m.Success;
        }

        /// <summary>
        /// Clamps a parsed entry into 1..MaxPage and writes the clamped value back into the box,
        /// which is what the GoPageIndex getter later reads. With MaxPage 3, typing 7 becomes 3.
        /// Text that does not parse is left alone. With MaxPage 0, any number ends up as 1, because
        /// the lower bound is applied last.
        /// </summary>
        private void OnTxtGoPrevieKeyUp(object sender, KeyEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null) return;
            int index;
            if (!int.TryParse(txt.Text.Trim(), out index)) return;
            if (index > MaxPage)
            {
                index = MaxPage;
                txt.Text = index.ToString();
            }
            if (index<1)
            {
                txt.Text = "1";
                index = 1;
            }
            GoPageIndex = index;
        }

        /// <summary>
        /// Runs before the typed text reaches the box. Marking the event handled drops any input
        /// that is not made up only of digits, so letters, signs and spaces are not typed in.
        /// </summary>
        private void OnTxtGoPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var flag = IsNumber(e.Text);
            if (!flag)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Nothing happens while the combo shows no text. With records present, MaxPage is
        /// recomputed before PageIndex is set to 1, so SetIsEnable sees the new page count; First
        /// is then reported through the callback.
        /// </summary>
        private void CboPageSize_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CboPageSize.Text != "")
            {
                if (Total > 0)
                {
                    //重新计算最大页数
                    MaxPage = Total % PageSize == 0 ? Total / PageSize : Total / PageSize + 1;
                    //重置当前页为第一页
                    PageIndex = 1;

                    //运用切换委托触发事件
                    if (OnPagingCommand != null)
                    {
                        OnPagingCommand(PagingEnumCommand.First);
                    }
                }
                else
                {
                    MaxPage = 0;
                }
                
            }
        }
    }
}
