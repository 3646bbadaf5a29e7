/*
 * Tool window for line drawing that is owned by the application's main window and hides itself
 * instead of closing, so the same instance can be shown again. Through IWindow, Show toggles
 * visibility, Close hides the window, GenerateViewModel sets the data context, and the interface's
 * DataContextChanged event is forwarded to the window's own event. Dragging the title bar moves
 * the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.ViewModels;
using System.Windows.Markup;

namespace ElviLor.Presentation.Controls.DrawLine
{
    /// <summary>
    /// DrawLineToolView.xaml 的交互逻辑
    /// </summary>
    public partial class DrawLineToolView : Window, IWindow
    {
        private ViewModel viewModel;

        public DrawLineToolView()
        {
            this.InitializeComponent();
            // A main window must already exist when this runs, because both Icon and Owner are
            // read from it.
            this.Icon = Application.Current.MainWindow.Icon;
            this.Owner = Application.Current.MainWindow;
        }

        public ViewModel ViewModel
        {
            get { return this.viewModel; }
            set { this.viewModel = value; }
        }

        public void AfterWindowShow()
        {
        }

        public bool BeforeWindowShow()
        {
            return true;
        }

        public void GenerateViewModel(object dataContext)
        {
            DataContext = dataContext;
        }

        private void OnWindowClose(object sender, RoutedEventArgs e)
        {
            // Hiding rather than closing keeps this instance usable for the next Show.
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// A close from the keyboard (Alt+F4) hides too, so the cached window can be shown again.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            e.Cancel = true;
        }

        void IWindow.Show()
        {
            // Collapsed always becomes Visible; otherwise each call flips between Visible and
            // Hidden, so calling Show on a visible window hides it.
            if (this.Visibility == Visibility.Collapsed)
            {
                this.Visibility = Visibility.Visible;
            }
            else
            {
                this.Visibility = this.Visibility == Visibility.Hidden ? Visibility.Visible : Visibility.Hidden;
            }
        }

        void IWindow.Close()
        {
            this.Visibility = Visibility.Hidden;
        }

        private void TitilBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only called while the left button is down, because WPF rejects it in any
            // other state.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #region event

        event DependencyPropertyChangedEventHandler IWindow.DataContextChanged
        {
            add
            {
                this.DataContextChanged += value;
            }
            remove
            {
                this.DataContextChanged -= value;
            }
        }

        #endregion
    }
}
