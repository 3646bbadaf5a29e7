/*
 * Code-behind for the trading panel that draws order-entry buttons and runs a contract search box.
 * When the DataContext changes, the control binds its IsDrawBtns dependency property one-way to
 * the view model's IsDrawBtns. Each time that value becomes true, the change callback rebuilds the
 * button panel from the view model's PageInfo.BtnList and copies position counts back onto the
 * view model. It then sets the view model flag to false, so the next true triggers another redraw.
 * Button controls are cached in a static dictionary shared by all instances. The search box
 * publishes the chosen contract's symbol through the event aggregator and is reset when the main
 * trading window moves or deactivates, or when the box loses focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Primitives;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.DataManager;
using ElviLor.DataManager.Apis;
using ElviLor.Presentation.ViewModels;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.Base;
using ElviLor.Infrastructure.Events.CustomEvents;

namespace ElviLor.Presentation.Controls.Trade.Left
{
    /// <summary>
    /// TradeArea.xaml 的交互逻辑
    /// </summary>
    public partial class TradeArea : UserControl
    {
        /// <summary>
        /// Cache of button controls keyed by button type and order side, both written as integers.
        /// It is static, so it is shared by every TradeArea and lives for the whole process; a
        /// control created once is reused by every later redraw with the same key.
        /// </summary>
        private static Dictionary<string,EntrustControl> dicBtns = new Dictionary<string,EntrustControl>();

        #region IsDrawBtns BindableProperty

        /// <summary>
        /// Set only through the one-way binding created in TradeArea_DataContextChanged; only a
        /// change to true causes a redraw.
        /// </summary>
        public bool IsDrawBtns
        {
            get { return (bool)GetValue(IsDrawBtnsProperty); }
            set { SetValue(IsDrawBtnsProperty, value); }
        }

        /// <summary>
        /// Defaults to false. The callback runs only when the effective value really changes, so
        /// the view model must drop back to false before another true can redraw.
        /// </summary>
        public static readonly DependencyProperty IsDrawBtnsProperty =
            DependencyProperty.Register("IsDrawBtns", typeof(bool), typeof(TradeArea),
                new PropertyMetadata(false, OnIsDrawBtnsChanged));

        /// <summary>
        /// 属性变化时通知界面
        /// </summary>
        private static void OnIsDrawBtnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool isDrawBtns = (bool)e.NewValue;
            // A change to false is the reset issued at the end of a redraw and needs no work.
            if (!isDrawBtns)
            {
                return;
            }

            try
            {
                TradeArea tradeArea = d as TradeArea;
                if (tradeArea == null)
                {
                    Logger.WriteLineError("OnIsDrawBtnsChanged(): control is null");
                    return;
                }

                // The redraw reads everything from a TradeLeftViewModel; any other DataContext
                // type is logged and ignored.
                var viewModel = tradeArea.DataContext as TradeLeftViewModel;
                if (viewModel == null)
                {
                    Logger.WriteLineError("OnIsDrawBtnsChanged(): context is null");
                    return;
                }
                try
                {
                    //绘制操作区域按钮
                    var pageInfo = viewModel.PageInfo;
                    // With no button list, the flag is still cleared so that a later true can
                    // trigger a redraw.
                    if (pageInfo.BtnList == null)
                    {
                        viewModel.IsDrawBtns = false;
                        return;
                    }

                    // Clearing first detaches the cached controls from the panel, so they can be
                    // added again without already having a parent.
                    tradeArea.ContentBtns.Children.Clear();

                    for (int i = 0; i < pageInfo.BtnList.Count; i++)
                    {
                        //这里不能new新的，得从缓存中取，因为可能会在hotkey全局搜索中对这个做了编辑响应
                        TradeBtn tradeBtn = pageInfo.BtnList[i];

                        // Example: BtnType value 2 with OrderSide value 1 gives the key "21".
                        string key = string.Format("{0}{1}", (int)tradeBtn.BtnType, (int)tradeBtn.OrderSide);
                        EntrustControl entrustControl;

                        // The first time a key is seen, a control is built from this TradeBtn.
                        // Later redraws reuse the cached control and only update its position
                        // below.
                        if (dicBtns.ContainsKey(key))
                        {
                            entrustControl = dicBtns[key];
                        }
                        else
                        {
                            entrustControl = new EntrustControl(tradeBtn);
                            dicBtns.Add(key, entrustControl);
                        }

                        // Buttons at indexes 1, 4, 7 and so on get 7-unit left and right margins,
                        // and the rest get none. Every button gets an 8-unit top margin.
                        if (i%3 == 1)
                        {
                            entrustControl.Margin = new Thickness(7, 8, 7, 0);
                        }
                        else
                        {
                            entrustControl.Margin = new Thickness(0, 8, 0, 0);
                        }
                        // 多头平昨仓底部总持仓更新

                        if (tradeBtn.BtnType == TradeBtnType.CloseMorePos)
                        {
                            // Each close-position button's count is mirrored onto the view model's
                            // totals. Other button types leave these totals unchanged.
                            viewModel.MorePosHand = tradeBtn.BtnPosition;
                        }
                        else if (tradeBtn.BtnType == TradeBtnType.CloseTodayMorePos)
                        {
                            viewModel.TodayMorePosHand = tradeBtn.BtnPosition;
                        }
                        else if (tradeBtn.BtnType == TradeBtnType.CloseEmptyPos)
                        {
                            viewModel.EmptyPosHand = tradeBtn.BtnPosition;
                        }
                        else if (tradeBtn.BtnType == TradeBtnType.CloseToayEmptyPos)
                        {
                            viewModel.TodayEmptyPosHand = tradeBtn.BtnPosition;
                        }
                        // A reused control was built from an earlier TradeBtn, so the current
                        // position count is copied onto the control's own TradeBtn.
                        entrustControl.TradeBtn.BtnPosition = tradeBtn.BtnPosition;
                        tradeArea.ContentBtns.Children.Add(entrustControl);
                    }

                }
                catch (Exception ex)
                {
                    // An error partway through leaves the buttons added so far in the panel, and
                    // the flag below is still cleared.
                    Logger.WriteLineError("OnIsDrawBtnsChanged():" + ex.ToString());
                }
                // This false flows back through the one-way binding, so the next true from the
                // view model triggers a fresh redraw.
                viewModel.IsDrawBtns = false;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnIsDrawBtnsChanged():" + ex.ToString());
            }
        }

        #endregion



        /// <summary>
        /// Initializes a new instance of the <see cref="TradeArea"/> class.
        /// </summary>
        public TradeArea()
        {
            // InitControl uses the XAML-named CboSymbol, so it must run after InitializeComponent.
            InitializeComponent();
            InitControl();

            DataContextChanged += TradeArea_DataContextChanged;

        }

        private void TradeArea_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null)
            {
                return;
            }

            // The binding's Source is the DataContext object itself, so it has to be rebuilt for
            // each new view model. A null DataContext keeps the previous binding.
            Binding binding = new Binding("IsDrawBtns") { Mode = BindingMode.OneWay, Source = DataContext };

            SetBinding(IsDrawBtnsProperty, binding);
        }

        /// <summary>
        /// 初试化控件
        /// </summary>
        private void InitControl()
        {
            try
            {
                // The box starts with the full cached list of tradeable contracts; a search later
                // replaces it with the results.
                CboSymbol.SectionsList = DataManager.DataCache.DataCache.TradeContractList;
                CboSymbol.SectionsStyle = SearchTextBox.SectionsStyles.NormalStyle;
                CboSymbol.ItemStyle = ListBoxEx.ItemStyles.GeneralWhiteStyle;
                CboSymbol.PreviewKeyDown += CboSymbol_PreviewKeyDown;
                CboSymbol.OnSearch += SearchTextBox_OnSearch;
                CboSymbol.SelectionChanged += SearchTextBox_SelectionChanged;
                CboSymbol.InitIsFocus = false;
                // The main trading window is created or fetched by name. If no Window comes back,
                // the move and deactivate handlers are not attached, but the search box setup
                // above still stands.
                Window tradeMain = (TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName, null)) as Window;
                if (tradeMain == null)
                    return;
                tradeMain.LocationChanged += tradeMain_LocationChanged;
                tradeMain.Deactivated += winddow_Deactivated;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }

        }

        private void CboSymbol_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are handled only while the box itself holds focus: Space is swallowed, and
            // Return may publish the selection.
            if (CboSymbol.IsFocused)
            {
                switch (e.Key)
                {
                    case Key.Space:
                        {
                            e.Handled = true;
                            break;
                        }
                    case Key.Return:
                        try
                        {
                            // A lower-cased match on symbol or contract name only stops Return
                            // from going further. The publish below depends on the current
                            // selection, not on the typed text.
                            var item = ((List<ContractInfo>)CboSymbol.SectionsList).FirstOrDefault(info => info.Symbol.ToLower() == CboSymbol.Text.ToLower() || info.ContractName.ToLower() == CboSymbol.Text.ToLower() || info.ContractName == CboSymbol.Text);
                            if (item != null)
                            {
                                e.Handled = true;
                            }
                            // The selected contract's symbol is published even when the typed text
                            // matched nothing.
                            var x = CboSymbol.SelectedItem as ContractInfo;
                            if (x != null)
                            {
                                EventAggregator.Instance.GetEvent<TradeContractInfoComboxSelectChangedEvent>().Publish(x.Symbol);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLineError(ex.ToString());
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Choosing an item from the list publishes the same event as Return, carrying the
        /// contract's symbol.
        /// </summary>
        void SearchTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            SectionSelectedEventArgs ex = e as SectionSelectedEventArgs;
            if (ex != null)
            {
                var x = ex.SelectedItem as ContractInfo;
                if (x != null)
                {
                    EventAggregator.Instance.GetEvent<TradeContractInfoComboxSelectChangedEvent>().Publish(x.Symbol);
                }
            }
        }

        void SearchTextBox_OnSearch(object sender, RoutedEventArgs e)
        {
            // A null or empty result leaves the current list and box state untouched.
            var result = ContractSearch.Search(CboSymbol.Text, SerachEnum.SerachTrade, 20);
            if (result != null && result.Count > 0)
            {
                CboSymbol.SectionsList = result;
                CboSymbol.Reset();
            }
        }

        void winddow_Deactivated(object sender, EventArgs e)
        {
            // When the main window loses activation, the box is reset only if it holds text.
            if (CboSymbol.Text.Length > 0)
                CboSymbol.Reset();
        }

        void tradeMain_LocationChanged(object sender, EventArgs e)
        {
            // Focus() moves keyboard focus to the box and returns whether it succeeded; only then
            // is the box reset.
            if (CboSymbol.Focus())
                CboSymbol.Reset();
        }
        public void ClearContentBtns()
        {
            // Only the panel is emptied; the cached controls stay in dicBtns for the next redraw.
            ContentBtns.Children.Clear();
        }

        private void Serach_GetKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus state is reported through a static flag on TitleBarViewModel. Losing focus
            // also resets the box.
            TitleBarViewModel.IsSerachBoxFocus = true;
        }

        private void Search_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TitleBarViewModel.IsSerachBoxFocus = false;
            CboSymbol.Reset();
        }
    }
}
