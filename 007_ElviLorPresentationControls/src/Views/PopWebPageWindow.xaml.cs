/*
 * Code-behind for a reusable pop-up page window whose size comes from its view model.
 * GenerateViewModel sets the DataContext and, for a PopWebPageWinViewModel, gives it a close
 * action and copies its width and height. Every close is turned into a hide by OnClosing, whether
 * it comes from the button, that action or the system. Show then only makes the window visible
 * again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.ViewModels.Common;


namespace ElviLor.Presentation.Controls.Views
{
    /// <summary>
    /// PopWebPageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PopWebPageWindow : Window, IWindow
    {
        public PopWebPageWindow()
        {
            InitializeComponent();
            Icon = new System.Windows.Media.Imaging.BitmapImage(
                new System.Uri(IconRepository.GetIconImage(IconEnum.Logo)));
            // The handler is attached in the constructor, so it runs when the window's native
            // source is created.
            SourceInitialized += WindowHelper.OnWindowSourceInitialized;
        }

        #region IWindow
        public ViewModel ViewModel { get; set; }
        
        public bool BeforeWindowShow()
        {
            return true;
        }

        public void GenerateViewModel(object dataContext)
        {
            if (dataContext != null)
            {
                DataContext = dataContext;
                var vm = DataContext as PopWebPageWinViewModel;
                if (vm != null)
                {
                     // An existing CloseAction is kept, so a view model that already has one goes
                     // on closing the window it was first given.
                     if (vm.CloseAction == null)
                    {
                        vm.CloseAction = new Action(Close);
                    }
                    Width = vm.WinWidth;
                    Height = vm.WinHeight;
                }
            }
        }

        public void AfterWindowShow()
        {
        }        
        #endregion

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            Visibility = Visibility.Hidden;
            e.Cancel = true;
        }

        /// <summary>
        /// Because it is declared on this class, this Show hides Window.Show for callers typed as
        /// PopWebPageWindow. It only sets Visibility, which matches the hide-on-close in OnClosing.
        /// </summary>
        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnMosueLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click toggles the state, and from Minimized it goes to Normal.
            if (e.ClickCount == 2)
            {
                WindowState = WindowState == WindowState.Normal
                    ? WindowState.Maximized
                    : WindowState.Normal;
            }
        }

        private void BtnMax_OnClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState == WindowState.Normal
                ? WindowState.Maximized
                : WindowState.Normal;
        }

        private void BtnMin_OnClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
    }
}
