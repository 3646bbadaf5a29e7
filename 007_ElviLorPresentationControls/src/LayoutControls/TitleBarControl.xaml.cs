/*
 * Code-behind for the title bar. It drags the main window from the title grid, restoring it from
 * maximized, and toggles maximize on double-click. It runs a contract search box: results come
 * from ContractSearch.Search, and a chosen contract is resolved through UserCommon.GetContractInfo
 * into the TitleBarViewModel's CurrentSelectedItem. Global hot keys can move focus to the search
 * box. Menu handlers open the About, help, feedback and auto-updater windows. The update check
 * runs on a low-priority TaskManager and returns to the main dispatcher to show its dialog.
 * _lastPoint is set on mouse down and cleared on release or leave, and OnMouseMove reads it to
 * decide whether to restore a maximized window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Interfaces.Services;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.Controls.AutoUpdate;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Primitives;
using ElviLor.Presentation.Controls.Views;
using ElviLor.Presentation.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using ElviLor.Presentation.ViewModels.Common;
using ElviLor.DataManager.DataCache;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    /// <summary>
    /// TitleBarControl.xaml 
    /// </summary>
    public partial class TitleBarControl : UserControl
    {
        /// <summary>
        /// Because this field is static, every TitleBarControl instance shares the single
        /// TaskManager named UpdaterTaskManager, which runs at ThreadPriority.Lowest.
        /// </summary>
        private static TaskManager _updaterTaskManager = new TaskManager("UpdaterTaskManager", ThreadPriority.Lowest);
        /// <summary>
        /// This field is never assigned, so it holds default(Point), (0,0), and serves as the "no
        /// press recorded" value for _lastPoint.
        /// </summary>
        private static readonly Point ZeroPoint;
        /// <summary>
        /// Holds the position of the last single left-button press in this control's coordinates. A
        /// double-click, a release or a mouse leave sets it back to ZeroPoint.
        /// </summary>
        Point _lastPoint;

        /// <summary>
        /// Gets the main window's Win32 handle the first time it is read and caches it. While there
        /// is no MainWindow, or its handle is still zero, each read tries again.
        /// </summary>
        private IntPtr Handle
        {
            get
            {
                if(_handler ==IntPtr.Zero && Application.Current.MainWindow != null)
                {
                    _handler = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                }
                return _handler;
            }
        }
        private IntPtr _handler = IntPtr.Zero;

        public TitleBarControl()
        {
            InitializeComponent();
            this.MouseDoubleClick += OnMouseDoubleClick;
            this.MouseMove += OnMouseMove;
            // The search box starts with an empty List, so the List cast in the Return handler
            // works even before any search has run.
            this.searchTextBox.SectionsList = new List<ContractInfo>();
            searchTextBox.SectionsStyle= SearchTextBox.SectionsStyles.NormalStyle;
            searchTextBox.OnSearch += SearchTextBox_OnSearch;
            searchTextBox.SelectionChanged += SearchTextBox_SelectionChanged;
            searchTextBox.PreviewKeyDown += SearchTextBox_PreviewKeyDown;
            searchTextBox.InitIsFocus = false;
            searchTextBox.ItemStyle = ListBoxEx.ItemStyles.BoardCategoryNormalStyle;
            this.Loaded += OnLoaded;

            // Application.Current.MainWindow must already exist when this control is constructed.
            // Each move of the main window calls Reset(null) on the search box.
            Application.Current.MainWindow.LocationChanged +=  MainWindow_LocationChanged;

        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            searchTextBox.Reset(null);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var hotKeyService = ServiceManager.Instance.GetService<IHotKeyService>();
            // Hot keys come from IHotKeyService's PreviewKeyDown and not from this control's own
            // key events, so key presses elsewhere in the app can still reach the search box.
            hotKeyService.PreviewKeyDown += HotKeyService_KeyPressed;
        }

        //快捷键响应
        private void HotKeyService_KeyPressed(object sender, KeyEventArgs e)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            // The TrendViewModel read below expects Top's DataContext to be a QuotationsViewModel
            // whenever a hot key arrives.
            var viewModel = uiService.Top.DataContext as QuotationsViewModel;
            // Keys are ignored while the main window is inactive, and also whenever
            // UserCommon.SearchBoxFilterKeys returns true for the key.
            if (!Application.Current.MainWindow.IsActive ||UserCommon.SearchBoxFilterKeys(e.Key))
                return;
            //多图模式下不理会搜索区快捷键响应
            if (viewModel.TrendViewModel.IsShowMultiMap)
            {
                return;
            }

            //搜索快捷键
            if (!searchTextBox.IsFocused)
            {
                // Focus moves only if the box is not focused, the active view is not the user
                // capital view, and the key's character passes Utility.IsNatural_Number. The Focus
                // call goes through the main dispatcher.
                if (uiService.CurrentActiveView != ActiveViewType.UserCapitalView && Utility.IsNatural_Number(e.Key.InputKeyToChar().ToString()))
                    ServiceManager.MainDispatcher.Invoke(() => searchTextBox.Focus());
            }
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //Double click on titleBar(include empty area) to toggle between maximized and normal window state.
            if (Application.Current.MainWindow.WindowState != WindowState.Maximized)
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
            else
                Application.Current.MainWindow.WindowState = WindowState.Normal;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // On the second press of a double-click this stores ZeroPoint. A move that follows
            // then skips the restore-from-maximized step and goes straight to DragMove.
            _lastPoint = e.ClickCount == 1 ? e.GetPosition(this) : ZeroPoint;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            // Clearing the point on release, and on leave below, means only a move made while the
            // button is still held after a press in this control counts as a drag start.
            _lastPoint = ZeroPoint;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            _lastPoint = ZeroPoint;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                var win = Application.Current.MainWindow;
                // The original source must be TitleGrid itself. A press on a button or on the
                // search box inside the bar therefore never moves the window.
                if (win != null && e.LeftButton == MouseButtonState.Pressed && TitleGrid.Equals(e.OriginalSource))
                {
                    var mousePosition = e.GetPosition(this);
                    // The restore step runs only when a single-click press was recorded, the
                    // cursor has moved away from that point, and the window is maximized.
                    if (_lastPoint != ZeroPoint && _lastPoint != mousePosition &&
                        win.WindowState == WindowState.Maximized)
                    {
                        // Top is set from the cursor's Y, translated into window coordinates,
                        // minus 10. This happens while the window is still maximized and before
                        // its state changes.
                        win.Top = this.TranslatePoint(mousePosition, win).Y - 10;

                        var mouseRelativePositionInTitleBar = mousePosition.X;

                        var actualWindowWidth = win.ActualWidth;

                        // This is the left edge of the screen that holds the window, found through
                        // the cached Handle, so the restored window lands on the same monitor.
                        var location = System.Windows.Forms.Screen.FromHandle(Handle).Bounds.Left;

                        win.WindowState = WindowState.Normal;

                        // This width is read after the switch to Normal, so it is the restored
                        // width, not the maximized one.
                        var actualWindowWidthRecover = win.ActualWidth;

                        // The cursor keeps the same relative x across the window. With a screen
                        // left of 0, x of 960, a maximized width of 1920 and a restored width of
                        // 1000, Left = 960 - 960/1920*1000 = 460, which puts the cursor 500 px in,
                        // at the middle of the restored window.
                        win.Left = location + mouseRelativePositionInTitleBar - mouseRelativePositionInTitleBar /
                                   actualWindowWidth * actualWindowWidthRecover;
                    }

                    // DragMove runs on each qualifying move, whether or not a restore happened. If
                    // it throws, for example because the left button is no longer down, the catch
                    // below writes the exception to the console and to Logger.
                    win.DragMove();
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Logger.WriteLineError(ex.ToString());
            }
        }

        private void Serach_GetKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Gaining focus here and losing it in Search_LostKeyboardFocus keep
            // TitleBarViewModel.IsSerachBoxFocus in step with the box's keyboard focus.
            TitleBarViewModel.IsSerachBoxFocus = true;
        }

        private void Search_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TitleBarViewModel.IsSerachBoxFocus = false;
        }

        private void SearchTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (searchTextBox.IsFocused)
            {
                switch (e.Key)
                {
                    // On Enter, a list entry whose Symbol or ContractName equals the typed text,
                    // ignoring case, is used first. If none matches, the box's SelectedItem is
                    // used instead. Either way, a contract is applied only if some item is
                    // currently selected.
                    case Key.Return:
                    {
                            try
                            {
                                //Filter sections
                                var fileredItems = ((List<ContractInfo>)searchTextBox.SectionsList).FirstOrDefault(x =>
                                    x.Symbol.ToLower() == searchTextBox.Text.ToLower() ||
                                    x.ContractName.ToLower() == searchTextBox.Text.ToLower() ||
                                    x.ContractName == searchTextBox.Text);
                                if (fileredItems != null)
                                {
                                    // Only the exact-match branch marks Enter as handled. The
                                    // fallback branch leaves e.Handled unchanged.
                                    e.Handled = true;
                                    var currentSelcetedItem = searchTextBox.SelectedItem as ContractInfo;
                                    if (currentSelcetedItem != null &&
                                        this.DataContext is TitleBarViewModel viewModel)
                                    {
                                        var currentContractInfo =
                                            UserCommon.GetContractInfo(fileredItems.ContractId, fileredItems.BoardCategory);
                                        if (currentContractInfo != null)
                                        {
                                            viewModel.CurrentSelectedItem = currentContractInfo;
                                            searchTextBox.Reset(currentContractInfo);
                                        }
                                    }

                                }
                                else
                                {
                                    var currentSelcetedItem = searchTextBox.SelectedItem as ContractInfo;
                                    if (currentSelcetedItem != null &&
                                        this.DataContext is TitleBarViewModel viewModel)
                                    {
                                        var currentContractInfo =
                                            UserCommon.GetContractInfo(currentSelcetedItem.ContractId, currentSelcetedItem.BoardCategory);
                                        if (currentContractInfo != null)
                                        {
                                            viewModel.CurrentSelectedItem = currentContractInfo;
                                            searchTextBox.Reset(currentContractInfo);
                                        }
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                // An exception thrown while matching or resolving is logged, and
                                // the key event continues.
                                Logger.WriteLineError(ex.ToString());
                            }
                        }
                        break;
                    case Key.Space:
                        // Space and F5 are marked handled while the box has focus, so they go no
                        // further.
                        e.Handled = true;
                        break;
                    case Key.F5:
                        e.Handled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// This is the selection-change path. It resolves and assigns CurrentSelectedItem like the
        /// Enter path does, but it does not call Reset on the search box.
        /// </summary>
        void TriggerSelectedItem(ContractInfo item)
        {
            if (item != null && this.DataContext is TitleBarViewModel viewModel)
            {
                var currentContractInfo = UserCommon.GetContractInfo(item.ContractId, item.BoardCategory);
                if (currentContractInfo != null)
                {
                    viewModel.CurrentSelectedItem = currentContractInfo;
                }
            }
        }


        private void SearchTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Only SectionSelectedEventArgs carry a chosen item. Any other RoutedEventArgs passed
            // here is ignored.
            if (e is SectionSelectedEventArgs args)
            {
                var currentSelcetedItem = args.SelectedItem as ContractInfo;
                TriggerSelectedItem(currentSelcetedItem);
            }
        }

        /// <summary>
        /// Search
        /// </summary>
        private void SearchTextBox_OnSearch(object sender, RoutedEventArgs e)
        {
            // At most 20 results; no match shows an empty list, so Enter opens nothing.
            var data = ContractSearch.Search(searchTextBox.Text, SerachEnum.All, 20);

            searchTextBox.SectionsList = data ?? new List<ContractInfo>();
        }

        private void About_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting Owner ties the dialog to the main window. ShowDialog blocks until the
                // dialog closes, and any exception is logged with the handler's name.
                var view = new AboutWindow {Owner = Application.Current.MainWindow};
                view.ShowDialog();
            }
            catch(Exception exception)
            {
                Logger.WriteLineError("About_OnClick()" + exception.ToString());
            }
        }

        private void Shortcut_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var view = new HelpWindow
                {
                    Owner = Application.Current.MainWindow
                };
                view.ShowDialog();
            }
            catch(Exception exception)
            {
                Logger.WriteLineError("Shortcut_Click()" + exception.ToString());
            }
            
        }

        //更新合约按钮点击事件
        private void UpDateContract_Click(object sender, RoutedEventArgs e)
        {
            // UpDateContractList reports its outcome through the out progress value, which is then
            // shown in a message box with a single OK button.
            ContractSearch.UpDateContractList(out var progress);
            TradeApi.uiService.ShowEx(progress, CyneVioMessageBoxButton.OK);
        }

        private void SkipDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A ClickCount of 2 or more means the second or later press of a multi-click, and only
            // such presses are swallowed.
            if (e.ClickCount >= 2)
            {
                e.Handled = true;
            }
        }

        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        private void CheckUpdateButton_OnClick(object sender, RoutedEventArgs e)
        {
            // If either view model is missing, the handler returns before disabling the button, so
            // nothing is left disabled.
            var tvm = this.DataContext as TitleBarViewModel;
            if (tvm == null) return;
            var vm = tvm.UpdaterViewModel.WinViewModel;
            if (vm == null) return;
            SetEnabled(sender, false);

            _updaterTaskManager.StartNewTaskProxy("CheckUpdateAsync", () =>
                {

                    // The check and the status switch run on the updater task, not the UI thread.
                    tvm.UpdaterViewModel.CheckUpdate();
                    switch (vm.ButtonStatus)
                    {
                        case UpdateButtonStatus.None:
                            // When the status is None, Checking, Checked or NewUpdate, the index
                            // is 0 if HaveUpdate is true and 3 otherwise. Updating gives index 1,
                            // and ForceUpdate returns before any window is created.
                            vm.SelectedIndex = vm.HaveUpdate ? 0 : 3;
                            break;
                        case UpdateButtonStatus.ForceUpdate:
                            return;
                        // After a check the status is Checked or NewUpdate, or still Checking when
                        // the check failed; Updating while an update runs.
                        case UpdateButtonStatus.Checking:
                        case UpdateButtonStatus.Checked:
                        case UpdateButtonStatus.NewUpdate:
                            vm.SelectedIndex = vm.HaveUpdate ? 0 : 3;
                            break;
                        case UpdateButtonStatus.Updating:
                            vm.SelectedIndex = 1;
                            break;
                        default:
                            // Any status not listed above throws ArgumentOutOfRangeException
                            // inside the task delegate.
                            throw new ArgumentOutOfRangeException();
                    }
                    // The updater window is created, given its Owner and shown on the main
                    // dispatcher, because a WPF window belongs to the thread that creates it.
                    ServiceManager.MainDispatcher.Invoke(VDispatcherPriority.Normal, () =>
                    {
                        tvm.UpdaterViewModel.IsFromApplication = true;
                        // IsFromApplication is set before the window is built. The window is
                        // centered on the window that contains this title bar.
                        var updaterWindow = new AutoUpdaterWindow(tvm.UpdaterViewModel, false)
                        {
                            ShowActivated = true,
                            ShowInTaskbar = false,
                            Owner = Window.GetWindow(this),
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        };
                        // Closing the updater window re-enables the button that started the check,
                        // because sender is captured across both the task and the dispatcher call.
                        updaterWindow.Closed += (param0, args) =>
                        {
                            SetEnabled(sender, true);
                        };
                        updaterWindow.ShowDialog();
                    });
                }, null);
        }

        /// <summary>
        /// A sender that is not a UIElement is left as it is.
        /// </summary>
        private static void SetEnabled(object obj, bool isEnabled)
        {
            if (obj is UIElement element)
            {
                element.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// 处理意见反馈功能
        /// </summary>
        private void FeedBack_Click(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem tmpMenuItem)
            {
                if (tmpMenuItem.Parent is MenuItem tempMenuParent)
                {
                    // SetCurrentValue closes the parent submenu while keeping any binding on
                    // IsSubmenuOpen. The feedback window then opens whatever the sender was.
                    tempMenuParent.SetCurrentValue(MenuItem.IsSubmenuOpenProperty,false);
                }
            }

            WindowHelper.ShowFeedBackWindow();
        }
    }
}
