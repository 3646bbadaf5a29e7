/*
 * Code-behind for the quotations view, whose visibility follows the view model's IsActive flag
 * through a two-way binding with a bool-to-visibility converter. The view-model constructor also
 * sets up a message sound driven by the live tab's PlayImMessageSound event and sets the strategy
 * tab's header text. Other handlers hide a tab header border, show and close the customer service
 * window, and open the trade log and statement dialogs for users logged into real trading, closing
 * the trade menu popup afterwards.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using ElviLor.Presentation.Controls.Trade.TradeMenu;
using ElviLor.Core;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.CustomerService;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using ElviLor.Presentation.ViewModels.Common;
using System.Windows;

namespace ElviLor.Presentation.Controls.Views
{
    public partial class QuotationsView : IView
    {
        /// <summary>
        /// Without a view model no DataContext, visibility binding or sound is set up.
        /// </summary>
        public QuotationsView()
        {
            InitializeComponent();
        }

        public QuotationsView(ViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // ViewModel is null when the passed model is not an ActivableViewModel.
            ViewModel = viewModel as ActivableViewModel;

            // Set activity binding
            var binding = new System.Windows.Data.Binding("IsActive")
            {
                Mode = System.Windows.Data.BindingMode.TwoWay,
                Source = DataContext,
                Converter = BoolToVisibilityConverterExtension.Converter
            };
            SetBinding(VisibilityProperty, binding);
            // Must follow the DataContext assignment, since SetSound reads the view model from it.
            SetSound();

            #region 策略平台的显示与隐藏

            TabItemStrategy.Header = "社区";

            #endregion
        }

        /// <summary>
        /// Loads the sound file from the application's base directory and subscribes to
        /// PlayImMessageSound when the live tab view model exists; any exception is logged instead
        /// of thrown.
        /// </summary>
        private void SetSound()
        {
            try
            {
                var uriSource = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                    @"Resources/Sounds/IM_Message.mp3");
                mediaElement.Source = new Uri(uriSource);

                var viewModel = DataContext as QuotationsViewModel;
                if (viewModel != null && viewModel.LiveTabViewModel != null)
                {
                    // Playback runs on the main dispatcher at background priority: null stops,
                    // false pauses, true restarts from the beginning.
                    viewModel.LiveTabViewModel.PlayImMessageSound +=
                        play => ServiceManager.MainDispatcher.Invoke(VDispatcherPriority.Background, new Action(() =>
                        {
                            if (!play.HasValue)
                            {
                                mediaElement.Stop();
                                return;
                            }

                            if (!play.Value)
                            {
                                mediaElement.Pause();
                                return;
                            }

                            // Stop media
                            if (mediaElement.Position > TimeSpan.Zero)
                            {
                                mediaElement.Stop();
                            }

                            // play media
                            mediaElement.Play();
                        }));
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("SetSound:" + ex);
            }
        }

        public ActivableViewModel ViewModel { get; private set; }

        /// <summary>
        /// Forwards the interface event to FrameworkElement.DataContextChanged, so IView
        /// subscribers receive the control's own notifications.
        /// </summary>
        event DependencyPropertyChangedEventHandler IView.DataContextChanged
        {
            add { DataContextChanged += value; }
            remove { DataContextChanged -= value; }
        }

        private void LiveTabControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            var control = (FrameworkElement)sender;
            // Sets the live tab control's Tag to false when it loads.
            control.Tag = false;
        }

        private void UserSelectionTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Hides the tab control's header border if a child named BorderHeaderPanel is found.
            var border = ElviLor.Infrastructure.Utilities.Utility.FindChild<Border>((DependencyObject)sender, "BorderHeaderPanel");
            if (border == null) return;
            border.Visibility = Visibility.Collapsed;
        }

        private void CustomerServiceButton_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                CustomerServiceMainWindow.GetInstanceWindow().Show();
                // Sets the window back to Normal state so a minimized window is restored; failures
                // are logged.
                CustomerServiceMainWindow.GetInstanceWindow().WindowState = WindowState.Normal;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("CustomerServiceButton_OnClick()" + ex);
            }

        }

        private void CustomerServiceButton_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var button = sender as UIElement;
            // Closes the customer service window whenever the button becomes hidden.
            if (button != null && !button.IsVisible)
            {
                CustomerServiceMainWindow.GetInstanceWindow().Close();
            }
        }

        private void TradeLog_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing unless logged into real trading; ShowDialog blocks, so the trade menu
            // popup closes only after the dialog closes.
            if (UserCommon.IsLoginRealTrade())
            {
                var tradeLog = new TradeLog();
                tradeLog.Owner = Application.Current.MainWindow;
                tradeLog.ShowDialog();
                var viewModel = DataContext as QuotationsViewModel;
                if (viewModel != null)
                {
                    viewModel.CloseTradeMenuPop();
                }
            }
        }

        private void OnStatementClick(object sender, RoutedEventArgs e)
        {
            // Same flow as the trade log: real trading login required, modal dialog owned by the
            // main window, then the popup is closed.
            if (UserCommon.IsLoginRealTrade())
            {
                var settleMent = new SettleMent();
                settleMent.Owner = Application.Current.MainWindow;
                settleMent.ShowDialog();
                var viewModel = DataContext as QuotationsViewModel;
                if (viewModel != null)
                {
                    viewModel.CloseTradeMenuPop();
                }
            }
        }
    }
}
