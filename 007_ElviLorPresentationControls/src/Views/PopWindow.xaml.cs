/*
 * Hosts a pop-up window, kept out of the taskbar, that works with a PopWinViewModel assigned
 * through its DataContext. Whenever the DataContext becomes such a view model, the window hands
 * over its own Close so the view model can close it, and on closing it calls UnInitialize on the
 * view model. Holding the left button on the element wired to UIElement_OnMouseDown drags the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.Common;


namespace ElviLor.Presentation.Controls.Views
{
	public partial class PopWindow : IWindow
	{
		private ViewModel _viewModel;
        public PopWindow()
        {            
            InitializeComponent();

            //无在任务栏显示图标
            this.ShowInTaskbar = false; 

            
            this.DataContextChanged +=new DependencyPropertyChangedEventHandler(PopWindow_DataContextChanged);
        }

        void PopWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext == null)
                return;

            PopWinViewModel vm = this.DataContext as PopWinViewModel;
            if (vm != null)
            {
                // Only an empty CloseAction is filled, so a close action already set elsewhere is
                // kept.
                if (vm.CloseAction == null)
                    vm.CloseAction = this.Close;
            }
        }
     


        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons are ignored here.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }       

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// However the window closes, its view model releases what it subscribed to.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // OnClosed runs for the button, CloseAction and system closes alike.
            base.OnClosed(e);
            PopWinViewModel vm = this.DataContext as PopWinViewModel;
            if (vm != null)
            {
                vm.UnInitialize();
            }
        }

        #region IWindow Members

        /// <summary>
        /// Kept apart from DataContext; GenerateViewModel never sets this field.
        /// </summary>
        public ViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
            }
        }

        public bool BeforeWindowShow()
        {            
            return true;
        }

        public void GenerateViewModel(object dataContext)
        {
            // A null argument leaves the current DataContext and its close wiring in place.
            if(dataContext != null)
                this.DataContext = dataContext;
        }

        public void AfterWindowShow()
        {
        }

        #endregion

    }
}
