/*
 * Shows a reusable modal message box. ShowDialogEx sets the caption, message, optional heading,
 * checkbox and button panels for each call, then blocks in ShowDialog and returns Result. Each
 * button handler stores a CyneVioMessageBoxResult that pairs its value with the checkbox state,
 * then calls Close. OnClosing cancels that close and only hides the window, so the same instance
 * can be shown again. Result is reset to Cancel before each show, so a close by any other route
 * reports Cancel.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ElviLor.Services.UIService.CyneVioMessageBox
{
    /// <summary>
    /// CyneVioMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class CyneVioMsgBox : Window, IWindow
    {
        /// <summary>
        /// Guards OnContentRendered so the message alignment is chosen only on the first render;
        /// later shows of this instance keep that first choice even with different content.
        /// </summary>
        private bool _isSetAlignment = false;

        public Visibility CancelButtonVisibility
        {
            get;
            set;
        }


        private CyneVioMessageBoxResult _result;
        public CyneVioMessageBoxResult Result
        {
            get { return _result; }
            set { _result = value; }
        }

        public CyneVioMsgBox()
        {
            this.InitializeComponent();
            // Seeds a Cancel result, so reading Result before any button is pressed gives Cancel
            // with the current checkbox state.
            this.Result = new CyneVioMessageBoxResult(CyneVioMessageValue.Cancel, this.TipChecked.IsChecked.Value);
            this.ShowInTaskbar = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Result = new CyneVioMessageBoxResult(CyneVioMessageValue.Cancel, this.TipChecked.IsChecked.Value);
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// DragMove is only called while the left button is pressed, since WPF rejects it
        /// otherwise.
        /// </summary>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            Result = new CyneVioMessageBoxResult(CyneVioMessageValue.OK, this.TipChecked.IsChecked.Value);
            this.Close();
        }

        /// <summary>
        /// Hides instead of closing, which keeps the window instance alive for the next
        /// ShowDialogEx call.
        /// </summary>
        void IWindow.Close()
        {
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Every close request is cancelled and turned into a hide, including the button handlers'
        /// Close calls and the system close command, so this override never lets the window be
        /// destroyed.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            ((IWindow)this).Close();
            e.Cancel = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = new CyneVioMessageBoxResult(CyneVioMessageValue.Cancel, this.TipChecked.IsChecked.Value);
            this.Close();
        }

        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            Result = new CyneVioMessageBoxResult(CyneVioMessageValue.Yes, this.TipChecked.IsChecked.Value);
            this.Close();
        }

        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            Result = new CyneVioMessageBoxResult(CyneVioMessageValue.No, this.TipChecked.IsChecked.Value);
            this.Close();
        }

        public CyneVioMessageBoxResult ShowDialogEx(string content, CyneVioMessageBoxButton button = CyneVioMessageBoxButton.OK, Window owner = null, string msgTitle = "", string title = "", bool showNextTip = false)
        {
            // A null or empty title falls back to the built-in default caption; an empty msgTitle
            // collapses the heading block below.
            this.LblTitle.Content = string.IsNullOrEmpty(title) ? "温馨提示" : title;
            this.MsgTitleTextBlock.Text = msgTitle;
            this.MsgTitleTextBlock.Visibility = string.IsNullOrEmpty(msgTitle) ? Visibility.Collapsed : Visibility.Visible;
            this.TipChecked.Visibility = showNextTip ? Visibility.Visible : Visibility.Collapsed;
            // The yes/no panel is set here on its own; the switch below only picks between the
            // single-button and two-button panels.
            this.YesNoBtnPanel.Visibility = button == CyneVioMessageBoxButton.YESNO ? Visibility.Visible : Visibility.Collapsed;
            // YESNO collapses both of those panels, OKCancel shows the two-button panel, and OK or
            // any unrecognised value shows the single-button panel.
            switch (button)
            {
                case CyneVioMessageBoxButton.OK:
                    this.OneBtnPanel.Visibility = System.Windows.Visibility.Visible;
                    this.TwoBtnPanel.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case CyneVioMessageBoxButton.OKCancel:
                    this.OneBtnPanel.Visibility = System.Windows.Visibility.Collapsed;
                    this.TwoBtnPanel.Visibility = System.Windows.Visibility.Visible;
                    break;
                case CyneVioMessageBoxButton.YESNO:
                    this.OneBtnPanel.Visibility = System.Windows.Visibility.Collapsed;
                    this.TwoBtnPanel.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                default:
                    this.OneBtnPanel.Visibility = System.Windows.Visibility.Visible;
                    this.TwoBtnPanel.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
            
            Message.Text = content;

            // The application main window becomes the owner only before the window has loaded for
            // the first time.
            if (!IsLoaded)
            {
                Owner = System.Windows.Application.Current.MainWindow;
            }

            // If the window is already visible, no second modal loop starts and the current Result
            // is returned as is; otherwise Result is reset to Cancel before showing.
            if (Visibility != System.Windows.Visibility.Visible)
            {
                Result = new CyneVioMessageBoxResult(CyneVioMessageValue.Cancel, this.TipChecked.IsChecked.Value);
                ShowDialog();
            }

            return Result;
        }

        #region IWindow implements


        public ViewModel ViewModel { get; set; }

        public bool BeforeWindowShow()
        {
            return true;
        }

        public void GenerateViewModel(object dataContext)
        {
            
        }

        public void AfterWindowShow()
        {
        }

        void IWindow.Show()
        {
            Show();
        }

        event DependencyPropertyChangedEventHandler IWindow.DataContextChanged
        {
            add { this.DataContextChanged += value; }
            remove { this.DataContextChanged -= value; }
        }


        #endregion

        

        

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // After the first render, a message wider than its TextBlock is left-aligned, and
            // shorter text is centered.
            if (!_isSetAlignment)
            {
                _isSetAlignment = true;
                if (this.IsTextTrimmed(Message))
                {
                    Message.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else
                {
                    Message.HorizontalAlignment = HorizontalAlignment.Center;
                }
            }
        }

        /// <summary>
        /// Measures the text as one line with the TextBlock's font settings and the current
        /// culture, then compares that width with the declared Width. For example, text 320 wide in
        /// a block 300 wide returns true. An unset Width is NaN, so the comparison is false and the
        /// text counts as fitting.
        /// </summary>
        private bool IsTextTrimmed(TextBlock textBlock)
        {
            Typeface typeface = new Typeface(textBlock.FontFamily,
                                      textBlock.FontStyle,
                                      textBlock.FontWeight,
                                      textBlock.FontStretch);

            FormattedText formattedText = new FormattedText(
                textBlock.Text,
                System.Threading.Thread.CurrentThread.CurrentCulture,
                textBlock.FlowDirection,
                typeface,
                textBlock.FontSize,
                textBlock.Foreground);
            bool isTextTrimmed = formattedText.Width > textBlock.Width;
            return isTextTrimmed;
        }
    }
}
