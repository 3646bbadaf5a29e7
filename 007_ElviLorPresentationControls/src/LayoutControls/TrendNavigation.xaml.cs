/*
 * Keeps live-data subscriptions for a navigation panel of list boxes in step with the rows
 * currently on screen. When a list box scrolls or changes visibility, the ids of its visible rows
 * are gathered per board category and compared with the set remembered in _lastIdList. Only the
 * differences are sent to the view model as subscribe or unsubscribe calls, and hiding a list
 * unsubscribes everything remembered. Scrolling the category list also requests the next page when
 * its first item is an A-stock contract, while mouse-down and drop handlers pass row reordering to
 * WindowHelper and then have a UserSelectionViewModel store the new order.
 */
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.ViewModels.CenterContentViews;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    /// <summary>
    /// TrendNavigation.xaml 的交互逻辑
    /// </summary>
    public partial class TrendNavigation
    {
        private TrendNavigationViewModel _viewModel;

        /// <summary>
        /// NavigationViewModel
        /// </summary>
        public TrendNavigationViewModel ViewModel
        {
            // The cast DataContext is cached on the first non-null result and kept even if
            // DataContext changes later; while DataContext is not a TrendNavigationViewModel this
            // returns null and retries on the next read.
            get { return _viewModel ?? (_viewModel = DataContext as TrendNavigationViewModel); }
        }

        /// <summary>
        /// Row index written by WindowHelper on mouse-down and handed to the drop handler; -1 until
        /// a press has been recorded.
        /// </summary>
        private int _rowIndex = -1;

     
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public TrendNavigation()
        {
            InitializeComponent();
            IsVisibleChanged += OnIsVisibleChanged;
        }

        /// <summary>
        /// IsVisibleChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is taken only when the control becomes visible, not when it is hidden.
            if (IsVisible)
            {
                Focus();
            }
        }

        /// <summary>
        /// 可见性变化时，未选中任何项则将List滚回顶部，并更新订阅
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var view = sender as ListBox;
            // Scrolls back to the top only when nothing is selected, so a selected row keeps its
            // place.
            if (view != null && view.SelectedItem == null && view.Items.Count > 0)
            {
                view.ScrollIntoView(view.Items[0]);
            }
            // A list becoming hidden drops all remembered subscriptions, and one becoming visible
            // diffs its on-screen ids; _lastIdList is shared by every list box using this handler.
            if (view != null) Subscribe(view, !view.IsVisible);
        }

        /// <summary>
        /// ScrollChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Every scroll re-diffs subscriptions first; paging below applies only to the category
            // list.
            Subscribe(sender as ListBox, false);
            if (IsLoaded && CategoryListBox.Equals(sender) && CategoryListBox.HasItems)
            {
                var contract = CategoryListBox.Items[0] as IContent;
                // Whether the category list holds A-stock contracts is judged from its first item
                // alone.
                if (contract != null && contract.BoardCategory == BoardCategory.AStock)
                {
                    var viewModel = ViewModel;
                    if (viewModel == null) return;
                    if (e.NeedLoadNextPage(true))
                    {
                        viewModel.LoadAStockDataNextPage();
                    }
                }
            }

        }

        /// <summary>
        /// With clear set, every remembered id is unsubscribed and the record emptied; otherwise
        /// visible ids are diffed against the record and the record is replaced. Example:
        /// remembered AStock {1,2,3}, visible now {2,3,4} gives subscribe {4} and unsubscribe {1}.
        /// The lock is taken on the list box, so it serialises calls per box, not per shared
        /// record.
        /// </summary>
        private void Subscribe(ListBox view, bool clear)
        {
            lock (view)
            {
                if (clear)
                {
                    if (_lastIdList != null && _lastIdList.Count > 0)
                    {
                        foreach (var lastItem in _lastIdList)
                        {
                            SubscribeManager(lastItem.Key, ViewModel, false, lastItem.Value.ToArray());
                        }
                        // The lists are emptied only after every unsubscribe call has been made
                        // with its own array copy.
                        foreach (var lastItem in _lastIdList)
                        {
                            lastItem.Value.Clear();
                        }
                        _lastIdList.Clear();
                    }
                }
                else
                {
                    var dict = GetInViewIds(view);
                    // If nothing is visible, every previously tracked id is unsubscribed before the
                    // previous ids are cleared below.
                    if (dict.Count > 0 || (_lastIdList != null && _lastIdList.Count > 0))
                    {
                        // With no previous record, every visible id is a new subscription.
                        if (_lastIdList == null || _lastIdList.Count == 0)
                        {
                            foreach (var id in dict)
                            {
                                SubscribeManager(id.Key, ViewModel, true, id.Value.ToArray());
                            }
                        }
                        else
                        {
                            foreach (var id in dict)
                            {
                                var boardCategory = id.Key;
                                // A category absent from the record has all of its visible ids
                                // subscribed.
                                var newToSub = _lastIdList.ContainsKey(boardCategory) ?
                                    id.Value.Except(_lastIdList[boardCategory]).ToArray() : id.Value.ToArray();
                                if (newToSub.Length > 0)
                                {
                                    SubscribeManager(boardCategory, ViewModel, true, newToSub);
                                }
                            }

                            foreach (var lastId in _lastIdList)
                            {
                                var boardCategory = lastId.Key;
                                // A category no longer visible has all of its remembered ids
                                // unsubscribed.
                                var toUnSub = dict.ContainsKey(boardCategory) ?
                                    lastId.Value.Except(dict[boardCategory]).ToArray() : lastId.Value.ToArray();
                                if (toUnSub.Length > 0)
                                {
                                    SubscribeManager(boardCategory, ViewModel, false, toUnSub);
                                }
                            }
                        }
                    }
                    if (_lastIdList != null && _lastIdList.Count > 0)
                    {
                        foreach (var lastItem in _lastIdList)
                        {
                            lastItem.Value.Clear();
                        }
                        _lastIdList.Clear();
                    }

                    // The freshly built dictionary becomes the record for the next diff.
                    _lastIdList = dict;
                }
            }
        }

        private Dictionary<BoardCategory, List<long>> _lastIdList;

        /// <summary>
        /// Walks item containers in index order and groups the ids of visible rows by board
        /// category, stopping at the first hidden row after a visible one, since visible rows are
        /// taken to be contiguous. Example: rows 0–4 hidden, 5–9 visible, row 10 hidden, so the
        /// loop breaks at 10. Rows without a generated container or without navigation content are
        /// skipped and leave prevVisible unchanged.
        /// </summary>
        private static Dictionary<BoardCategory, List<long>> GetInViewIds(ItemsControl box)
        {
            if (box == null) return null;

            var count = box.Items.Count;
            bool prevVisible = false;
            var dict = new Dictionary<BoardCategory, List<long>>(4);
            for (int i = 0; i < count; i++)
            {
                var item = box.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (item == null) continue;
                if (!(item.Content is INavigationContract)) continue;
                bool visible = item.ItemIsVisible();
                if (visible)
                {
                    var contract = (INavigationContract)item.Content;
                    // A selected row is left out unless it is A-stock.
                    if (item.IsSelected && !SkipSelected(contract)) continue;

                    if (!dict.ContainsKey(contract.BoardCategory))
                    {
                        dict.Add(contract.BoardCategory, new List<long>(16));
                    }

                    dict[contract.BoardCategory].Add(contract.ContractId);
                }
                else
                {
                    if (prevVisible)
                    {
                        break;
                    }
                }
                prevVisible = visible;
            }
            return dict;
        }

        /// <summary>
        /// True for A-stock, which keeps a selected A-stock row in the collected ids.
        /// </summary>
        private static bool SkipSelected(IContent contract)
        {
            return contract.BoardCategory == BoardCategory.AStock;
        }

        /// <summary>
        /// Does nothing when the view model is null or there are no ids, so callers may pass empty
        /// arrays.
        /// </summary>
        private static void SubscribeManager(BoardCategory category, TrendNavigationViewModel vm, bool subscribe, params long[] ids)
        {
            if (vm != null)
            {
                if (ids != null && ids.Length > 0)
                {
                    vm.SubscribeManager(category, subscribe, ids);
                }
            }
        }


        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox != null && listBox.SelectedIndex >= 0)
            {
                // The container is null when the selected row has no generated container, and then
                // nothing is brought into view.
                var listBoxItem = listBox.ItemContainerGenerator.ContainerFromIndex(listBox.SelectedIndex) as ListBoxItem;
                if (listBoxItem != null)
                {
                    listBoxItem.BringIntoView();
                }
            }
        }

        private void ItemControl_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The pressed row index is written back into _rowIndex through the ref argument for
            // the later drop.
            WindowHelper.ItemsControlMouseLeftButtonDown(sender, e, ref _rowIndex);
        }

        private void ItemControl_Drop(object sender, DragEventArgs e)
        {
            var control = sender as FrameworkElement;
            if (control == null) return;

            // Uses the row index recorded at mouse-down to complete the drop.
            var collection = WindowHelper.ItemControl_Drop(sender, e, _rowIndex);
            if (collection != null)
            {
                var dataContext = control.DataContext;
                // Only a user-selection list stores its new order after a drop with a non-null
                // result.
                if (dataContext is UserSelectionViewModel)
                {
                    var viewModel = dataContext as UserSelectionViewModel;
                    viewModel.SetUserStockSeq();
                }
            }
        }
    }
}
