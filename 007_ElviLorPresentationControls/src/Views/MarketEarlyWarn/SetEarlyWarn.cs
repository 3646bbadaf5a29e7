/*
 * Code-behind for an owned dialog that edits a contract's market early-warning conditions and
 * sends them to the server. The view model starts drawing by setting IsBeginDrawControl to true.
 * The window is bound one-way to that flag once a DataContext arrives, rebuilds one TextSet or
 * NumberSet row per user setting, and then sets the flag back to false. Save walks those rows,
 * builds a SetUserEarlyWarnParams for each and calls CommunicationFactory.SetUserMarketEarlyWarn.
 * The callback, run on the dispatcher, either shows an error or publishes EarlyWarnChangeEvent and
 * closes; OnClosing then stops the view model timer and hides the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ElviLor.DataManager;
using ElviLor.Presentation.ViewModels.Views.MarketEarlyWarn;
using WebResposeBaseModel = ElviLor.Infrastructure.Models.WebResposeModels.WebResposeBaseModel;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;

using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn;

namespace ElviLor.Presentation.Controls.Views.MarketEarlyWarn
{
    /// <summary>
    /// SetEarlyWarn.xaml 的交互逻辑
    /// </summary>
    public partial class SetEarlyWarn : Window, IWindow
    {
        /// <summary>
        /// This mirrors the view model's IsBeginDrawControl. Only a change to true triggers the row
        /// rebuild in OnIsBeginDrawControlChanged.
        /// </summary>
        public static readonly DependencyProperty IsBeginDrawControlProperty =
            DependencyProperty.Register("IsBeginDrawControl", typeof (bool), typeof (SetEarlyWarn),
                new PropertyMetadata(false, OnIsBeginDrawControlChanged));
        public SetEarlyWarn()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            ShowInTaskbar = false;
            this.DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null)
            {
                return;
            }

            // The binding is recreated with an explicit Source for each new non-null DataContext,
            // so the flag follows the current view model. OneWay means the window never writes the
            // flag back through the binding.
            var bindingOperations = new Binding("IsBeginDrawControl")
            {
                Mode = BindingMode.OneWay,
                Source = this.DataContext
            };

            this.SetBinding(IsBeginDrawControlProperty, bindingOperations);
        }


        private static void OnIsBeginDrawControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var isBegin = (bool) e.NewValue;
            // A change to false does nothing, and that includes the reset at the end of this
            // method.
            if (!isBegin)
            {
                return;
            }

            try
            {
                var view = d as SetEarlyWarn;
                if (view == null)
                {
                    return;
                }
                var viewModel = view.DataContext as SetEarlyWarnViewModel;
                if (viewModel == null)
                {
                    return;
                }
                view.StackPnlSet.Children.Clear();
                double priceStep = viewModel.EarlyWarnModel.PriceStep;
                // Decimal places come from the price step's text with trailing zeros removed. For
                // example, 0.05 gives "0.05" and 2 places, and 0.50 gives "0.5" and 1 place. A
                // whole step such as 10 becomes "1", has no fraction part and keeps the default of
                // 1.
                var p = priceStep.ToString().TrimEnd('0').Split('.');
                int digitsLength = 1;
                if (p.Length == 2)
                {
                    digitsLength = p[1].Length;
                }
                foreach (var item in viewModel.EarlyWarnModel.UserSetting)
                {
                    // Condition 5 gets a checkbox-only row, and every other condition gets a
                    // numeric row.
                    if (item.ConditionId == 5)
                    {
                        var t = new TextSet();
                        t.ChkBox.IsChecked = item.Status == 1;
                        t.ChkBox.Content = item.ConditionName;
                        t.ConditionId = item.ConditionId;
                        view.StackPnlSet.Children.Add(t);
                    }
                    else
                    {
                        var n = new NumberSet();
                        n.NumUpDown.Value = item.CondititonValue;
                        n.ChkBox.IsChecked = item.Status == 1;
                        n.ChkBox.Content = item.ConditionName;
                        n.ConditionId = item.ConditionId;
                        n.NumUpDown.Tail = item.Unit;
                        // Conditions 1 and 2 step by the contract's price step with matching
                        // decimals. The others use two decimals, a step of 0.01 and a range from 0
                        // to UpDownRateLimit.
                        if (item.ConditionId == 1 || item.ConditionId == 2)
                        {
                            n.NumUpDown.DecimalPlaces = digitsLength;
                            n.NumUpDown.Increment = priceStep;
                        }
                        else
                        {
                            n.NumUpDown.DecimalPlaces = 2;
                            n.NumUpDown.Increment = 0.01;
                            n.NumUpDown.Maximum = viewModel.EarlyWarnModel.UpDownRateLimit;
                            n.NumUpDown.Minimum = 0;
                        }
                        view.StackPnlSet.Children.Add(n);
                    }
                }
                // Resetting the flag lets the view model's next true count as a real change,
                // because the property callback fires only when the value changes.
                viewModel.IsBeginDrawControl = false;
            }
            catch (Exception ex)
            {
                // An exception while building rows is logged and leaves the flag true, because the
                // reset above is skipped.
                Logger.WriteLineError("OnIsBeginDrawControlChanged():"+ex.ToString());
            }
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Close goes through OnClosing, which hides the window rather than destroying it.
            this.Close();
        }

        #region IWindow

        void IWindow.Show()
        {
        }

        void IWindow.Close()
        {
            this.Visibility = Visibility.Hidden;
        }

        bool IWindow.BeforeWindowShow()
        {
            return true;
        }
        #endregion
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The close button and the save callback both end in Close, and a system close also
            // arrives here, so each of them stops the timer here.
            var viewModel = this.DataContext as SetEarlyWarnViewModel;
            if (viewModel != null)
            {
                viewModel.StopTimer();
            }
            Visibility = Visibility.Hidden;
            e.Cancel = true;
        }

        public ViewModel ViewModel { get; set; }

        public void GenerateViewModel(object dataContext)
        {
            // Only the first non-null context is taken, and later calls keep the existing view
            // model.
            if (dataContext != null && DataContext == null)
            {
                DataContext = dataContext;
            }
        }

        public void AfterWindowShow()
        {

        }
        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = DataContext as SetEarlyWarnViewModel;
                if (viewModel == null)
                {
                    return;
                }

                var setting = new List<SetUserEarlyWarnParams>();
                // Rows are read in panel order, so the request lists conditions in the order the
                // settings were drawn. A TextSet row sends no conditionValue.
                foreach (var i in StackPnlSet.Children)
                {
                    var item = new SetUserEarlyWarnParams();
                    if (i is TextSet)
                    {
                        var obj = i as TextSet;
                        item.conditionID = obj.ConditionId;
                        item.status = obj.ChkBox.IsChecked.Value ? 1 : 0;
                    }
                    else if (i is NumberSet)
                    {
                        var obj = i as NumberSet;
                        item.conditionID = obj.ConditionId;
                        item.status = obj.ChkBox.IsChecked.Value ? 1 : 0;
                        item.conditionValue = obj.NumUpDown.Value.ToString();
                    }
                    setting.Add(item);
                }
                var ser = ServiceManager.Instance.GetService<IUiService>();
                // If no IUiService is registered, nothing is sent and the dialog stays open.
                if (ser != null)
                {
                    CommunicationFactory.SetUserMarketEarlyWarn(ser.LoginToken, viewModel.ContractId, setting,
                        OnSetUserEarlyWarnBack);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void OnSetUserEarlyWarnBack(WebResposeBaseModel model)
        {
            // ErrorInfo and Close() are reached through the application dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A null response or a nonzero ErrorNo keeps the dialog open and shows the message
                // through ErrorInfo. Only ErrorNo 0 publishes the change and closes the dialog.
                if (model == null)
                {
                    ((SetEarlyWarnViewModel)DataContext).ErrorInfo = "return is null";
                }
                else if (model.ErrorNo != 0)
                {
                    ((SetEarlyWarnViewModel)DataContext).ErrorInfo = model.ErrorInfo;
                }
                else
                {
                    EventAggregator.Instance.GetEvent<EarlyWarnChangeEvent>().Publish(true);
                    Close();

                }
            }));
        }
    }
}
