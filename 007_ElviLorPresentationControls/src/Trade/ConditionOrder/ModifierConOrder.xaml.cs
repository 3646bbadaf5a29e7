/*
 * Code-behind for a borderless condition-order dialog whose symbol search box feeds a chosen
 * contract into the view model. Typing triggers a contract search, and the results fill the box's
 * list. A list pick or Return resolves the text against the trade contract cache and passes the
 * ContractInfo to CreateOrModifyConOrderViewModel.OnContractChanged. Whenever a PopWinViewModel
 * becomes the DataContext, its CloseAction is wired to Close. Closing never destroys the window:
 * it disposes the view model, hides the window and cancels the close, so the same instance can be
 * shown again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ElviLor.Core;
using ElviLor.DataManager.DataCache;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Primitives;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.Presentation.ViewModels.Trade.ConditionOrder;

namespace ElviLor.Presentation.Controls.Trade.ConditionOrder
{
    /// <summary>
    /// ModifierConOrder.xaml 的交互逻辑
    /// </summary>
    public partial class ModifierConOrder : Window,IWindow
    {
        ViewModel _viewModel;

        /// <summary>
        /// ViewModel
        /// </summary>
        public ViewModel ViewModel
        {
            get { return _viewModel; }
            set { _viewModel = value; }
        }

        /// <summary>
        /// 窗口显示前执行的操作
        /// </summary>
        /// <returns>true 显示窗口，false 不显示窗口</returns>
        public bool BeforeWindowShow()
        {
            // The window is shown unconditionally.
            return true;
        }

        /// <summary>
        /// 生成ViewModel
        /// </summary>
        public void GenerateViewModel(object dataContext)
        {
            // A null context leaves the current DataContext in place. A non-null one raises
            // DataContextChanged, which wires CloseAction.
            if (dataContext != null)
            {
                DataContext = dataContext;
            }
        }

        /// <summary>
        /// 窗口显示后执行的操作
        /// </summary>
        public void AfterWindowShow()
        {
        }

        public ModifierConOrder()
        {
            InitializeComponent();
            // Event wiring is done once here, so a reused window instance never subscribes twice.
            ShowInTaskbar = false;

            DataContextChanged += MsgSet_DataContextChanged;
            cboSymbol.ItemStyle = ListBoxEx.ItemStyles.GeneralWhiteStyle;
            cboSymbol.PreviewKeyDown += cboSymbol_PreviewKeyDown;
            cboSymbol.OnSearch += cboSymbol_OnSearch;
            cboSymbol.SelectionChanged += cboSymbol_SelectionChanged;
            Deactivated += ModifierConOrder_Deactivated;
            LocationChanged += ModifierConOrder_LocationChanged;
        }

        private void ModifierConOrder_LocationChanged(object sender, EventArgs e)
        {
            // Calls Reset only when the symbol box holds text. An empty box is left untouched.
            if (cboSymbol.Text.Length > 0)
            {
                cboSymbol.Reset(null);
            }
        }

        private void ModifierConOrder_Deactivated(object sender, EventArgs e)
        {
            // Losing activation is handled in the same way as moving the window.
            if (cboSymbol.Text.Length > 0)
            {
                cboSymbol.Reset(null);
            }
        }


      

        void cboSymbol_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Only SectionSelectedEventArgs carrying a ContractInfo are acted on. Any other
            // argument or item is ignored.
            var info = e as SectionSelectedEventArgs;
            if (info != null)
            {
                var contract = info.SelectedItem as ContractInfo;
                if (contract != null)
                {
                    var symbol = contract.Symbol;
                    cboSymbol.Text = symbol;
                    OnCboSymbolSelecedChanged();
                }
            }
        }

        void cboSymbol_OnSearch(object sender, RoutedEventArgs e)
        {
            // Asks for at most 20 matches for the typed text. When the search returns null or an
            // empty list, the previous SectionsList stays displayed.
            var symbols = ContractSearch.Search(cboSymbol.Text, SerachEnum.SerachTrade, 20);
            if (symbols != null && symbols.Count > 0)
            {
                cboSymbol.SectionsList = symbols;
            }
        }

        void cboSymbol_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (cboSymbol.IsFocused)
            {
                switch (e.Key)
                {
                    // Space is swallowed so it never reaches the symbol box.
                    case Key.Space:
                        e.Handled = true;
                        break;
                    case Key.Return:
                        try
                        {

                            // If the selected item is not a ContractInfo, the exception is caught
                            // below and logged. The key then falls through unhandled.
                            var text =
                                (cboSymbol.SelectedItem as ContractInfo).Symbol;

                            // Matches against the symbol or contract name, case-insensitively.
                            // Only a match marks the key as handled. Either way, the selected
                            // symbol is still written to the box and applied.
                            var contractInfo =
                                ((IEnumerable<ContractInfo>)cboSymbol.SectionsList).FirstOrDefault(x => x.Symbol.ToLower() == text.ToLower() || x.ContractName.ToLower() == text.ToLower() || x.ContractName == text);
                            if (contractInfo != null)
                            {
                                e.Handled = true;
                            }
                            cboSymbol.Text = text;
                            OnCboSymbolSelecedChanged();
                            return;
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLineError(ex.ToString());
                        }
                        break;


                }
            }
        }

        void OnCboSymbolSelecedChanged()
        {
            try
            {
                var symbol = cboSymbol.Text;
                if (string.IsNullOrEmpty(symbol))
                {
                    Logger.WriteLineError("OnCboSymbolSelecedChanged():symbol is null or empty");
                    return;
                }
                // The lookup is an exact, case-sensitive match on Symbol. If the cache holds two
                // contracts with the same symbol, SingleOrDefault throws, and the catch below logs
                // it.
                var contractInfo = DataCache.TradeContractList.SingleOrDefault(p => p.Symbol == symbol);
                if (contractInfo == null)
                {
                    Logger.WriteLineError(string.Format("OnCboSymbolSelecedChanged():contract is null,symbol is {0}", symbol));
                    return;
                }
                
                // When the DataContext is any other type, the contract is found but not forwarded.
                var createOrModifyConOrderViewModel = DataContext as CreateOrModifyConOrderViewModel;
                if (createOrModifyConOrderViewModel != null)
                {
                    createOrModifyConOrderViewModel.OnContractChanged(contractInfo);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnCboSymbolSelecedChanged():" + ex);
            }
        }

      

        private void MsgSet_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null) return;
            var vm = DataContext as PopWinViewModel;
            if (vm == null) return;
            // CloseAction is assigned only while it is empty, so repeated DataContext changes
            // never stack extra Close calls onto the same view model.
            if(vm.CloseAction == null)
            {
                vm.CloseAction += Close;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The view model is disposed on every close attempt. This includes CloseAction, the
            // close button and system closes.
            var vm = DataContext as CreateOrModifyConOrderViewModel;
            if (vm != null) vm.Dispose();
            Visibility = Visibility.Hidden;
            // Cancelling the close keeps the window object alive, while setting it hidden removes
            // it from view.
            e.Cancel = true;
        }

        /// <summary>
        /// 窗口拖移方法
        /// </summary>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only called while the left button is down. Other buttons are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 打开提示链接
        /// </summary>
        private void Tip_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var vm = DataContext as CreateOrModifyConOrderViewModel;
            // With no view model or no TipUrl, the click does nothing.
            if (vm == null || string.IsNullOrEmpty(vm.TipUrl))
            {
                return;
            }
            // Process.Start hands the URL to the system shell to open.
            Process.Start(vm.TipUrl);
        }



    }
}
