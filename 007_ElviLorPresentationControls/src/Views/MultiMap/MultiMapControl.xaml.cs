/*
 * Code-behind for one tile in a multi-map layout: a bordered panel with a contract search box
 * whose choice becomes the tile view model's selected contract. Setting MyBorderBrush paints the
 * border and also makes this tile's MultiMapViewModel the parent's current map, syncing the
 * parent's contract and map type. Once the control is loaded, the search box gets the cached
 * contract list as suggestions. Typing then runs a search, picking a suggestion selects that
 * contract, and Return resolves the typed text to a contract.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Presentation.Controls.Common;
using ElviLor.Presentation.Controls.Primitives;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.MultiMap;
using ElviLor.Presentation.ViewModels.Common;


namespace ElviLor.Presentation.Controls.Views.MultiMap
{
    /// <summary>
    /// MultiMapControl.xaml 的交互逻辑
    /// </summary>
    public partial class MultiMapControl : UserControl
    {
        /// <summary>
        /// Any new brush value, not only a highlight colour, runs the callback and makes this tile
        /// the parent's current map.
        /// </summary>
        private static readonly DependencyProperty MyBorderBrushProperty =
            DependencyProperty.Register("MyBorderBrush", typeof (Brush), typeof (MultiMapControl),
                new PropertyMetadata(new SolidColorBrush(Colors.Transparent), OnMyBorderBrushChanged));

        private static void OnMyBorderBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as MultiMapControl;
            if (view == null) return;
            view.MyBorder.BorderBrush = view.MyBorderBrush;
            var viewModel = view.DataContext as MultiMapViewModel;
            if (viewModel != null)
            {
                viewModel.Parent.CurrentMapViewModel = viewModel;
                // The parent's contract is replaced only when its id differs from this tile's
                // current contract, and the replacement is the tile's CurrentSelectedItem.
                if (viewModel.Parent.CurrentContract.ContractId != viewModel.CurrentContract.ContractId)
                {
                    viewModel.Parent.CurrentContract = viewModel.CurrentSelectedItem;
                }
                viewModel.Parent.FromMultiMapTypeEnum = viewModel.CurrentMapTypeEnum;
            }
        }

        public Brush MyBorderBrush
        {
            get { return (Brush) GetValue(MyBorderBrushProperty); }
            set { SetValue(MyBorderBrushProperty, value); }
        }
        public MultiMapControl()
        {
            InitializeComponent();
            Loaded += MultiMapControl_Loaded;
        }

        private void MultiMapControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The cached contract list is the first suggestion source, and OnSearch later swaps in
            // search results.
            MultiMapSearchBox.SectionsList = DataManager.DataCache.DataCache.ContractList;
            MultiMapSearchBox.SectionsStyle = SearchTextBox.SectionsStyles.NormalStyle;
            MultiMapSearchBox.OnSearch += SearchTextBox_OnSearch;
            MultiMapSearchBox.SelectionChanged += SearchTextBox_SelectionChanged;
            MultiMapSearchBox.PreviewKeyDown += SearchTextBox_PreviewKeyDown;
            MultiMapSearchBox.InitIsFocus = false;
            MultiMapSearchBox.ItemStyle = ListBoxEx.ItemStyles.MultiMapStyle;
        }

        private void SearchTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //屏蔽空格、F5
            if (MultiMapSearchBox.IsFocused)
            {
                // Space and F5 are swallowed only while the search box itself has focus.
                switch (e.Key)
                {
                    case Key.Space:
                    case Key.F5:
                        {
                            e.Handled = true;
                            break;
                        }
                    case Key.Return:
                    {
                        try
                        {
                            var text = MultiMapSearchBox.Text;
                            // Return compares Symbol or ContractName with the typed text, ignoring
                            // case, and takes the first hit. If nothing matches,
                            // SetViewModelSelect falls back to the box's selected item. Any
                            // exception during the lookup, such as a SectionsList that is not a
                            // List<ContractInfo>, is logged and the key stays unhandled.
                            var item =
                                (MultiMapSearchBox.SectionsList as List<ContractInfo>).FirstOrDefault(
                                    x =>
                                        x.Symbol.ToLower() == text.ToLower() || x.ContractName.ToLower() == text.ToLower()
                                        || x.ContractName == text);
                            SetViewModelSelect(item);
                            e.Handled = true;
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLineError(ex.ToString());
                        }
                        break;
                    }
                }
            }
        }

        private void SetViewModelSelect(ContractInfo item = null)
        {
            if (item == null)
            {
                item = MultiMapSearchBox.SelectedItem as ContractInfo;
            }
            if (item != null)
            {

                var viewModel = DataContext as MultiMapViewModel;
                if (viewModel != null)
                {
                    // The chosen item is looked up again through UserCommon by id and board
                    // category. If that lookup returns null, neither the view model nor the search
                    // box changes.
                    var arg = UserCommon.GetContractInfo(item.ContractId, item.BoardCategory);
                    if (arg != null)
                    {
                        viewModel.CurrentSelectedItem = arg;
                        // Unlike TriggerSelectedItem, this path also resets the search box to the
                        // resolved contract.
                        MultiMapSearchBox.Reset(arg);
                    }
                }
            }
        }

        private void TriggerSelectedItem(ContractInfo item)
        {
            if (item != null)
            {
                var viewModel = DataContext as MultiMapViewModel;
                if (viewModel != null)
                {
                    var arg = UserCommon.GetContractInfo(item.ContractId, item.BoardCategory);
                    if (arg != null)
                    {
                        viewModel.CurrentSelectedItem = arg;
                    }
                }
            }
        }

        private void SearchTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Only SectionSelectedEventArgs carry a selection, and other routed args are ignored.
            var eventArgs = e as SectionSelectedEventArgs;
            if (eventArgs != null)
            {
                var selectedItem = eventArgs.SelectedItem as ContractInfo;
                TriggerSelectedItem(selectedItem);
            }
        }

        private void SearchTextBox_OnSearch(object sender, RoutedEventArgs e)
        {
            try
            {
                var arg = ContractSearch.Search(MultiMapSearchBox.Text, SerachEnum.RealTime, 20);
                var data = arg;
                // A null or empty result keeps the previous suggestion list instead of clearing
                // it.
                if (arg != null && arg.Count > 0)
                {
                    MultiMapSearchBox.SectionsList = data;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
    }
}
