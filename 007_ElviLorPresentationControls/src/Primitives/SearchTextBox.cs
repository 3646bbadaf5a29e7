using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ElviLor.Infrastructure.Models.ContractModels;

namespace ElviLor.Presentation.Controls.Primitives
{
    /// <summary>
    /// A search box with a drop-down list. Typing raises OnSearch, whose handler puts the matches
    /// into SectionsList; the list then drops down with its first item selected. Up/Down move the
    /// selection (SelectedItem), Escape closes the list, and a click on an item raises
    /// SelectionChanged with a <see cref="SectionSelectedEventArgs"/>.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        /// <summary>
        /// 下拉列表样式
        /// </summary>
        public enum SectionsStyles
        {
            NormalStyle
        }

        public static readonly DependencyProperty SectionsListProperty =
            DependencyProperty.Register("SectionsList", typeof(object), typeof(SearchTextBox),
                new PropertyMetadata(null, OnSectionsListChanged));

        public static readonly DependencyProperty SectionsStyleProperty =
            DependencyProperty.Register("SectionsStyle", typeof(SectionsStyles), typeof(SearchTextBox),
                new PropertyMetadata(SectionsStyles.NormalStyle, OnSectionsStyleChanged));

        public static readonly DependencyProperty ItemStyleProperty =
            DependencyProperty.Register("ItemStyle", typeof(ListBoxEx.ItemStyles), typeof(SearchTextBox),
                new PropertyMetadata(ListBoxEx.ItemStyles.BoardCategoryNormalStyle, OnItemStyleChanged));

        private readonly Popup _popup;
        private readonly ListBoxEx _listBox;

        /// <summary>
        /// Set while the text is written by the box itself, so that no search is raised.
        /// </summary>
        private bool _isResetting;

        /// <summary>
        /// 搜索的数据源
        /// </summary>
        public object SectionsList
        {
            get { return GetValue(SectionsListProperty); }
            set { SetValue(SectionsListProperty, value); }
        }

        /// <summary>
        /// The list's style, looked up in the resources under the enum value's name.
        /// </summary>
        public SectionsStyles SectionsStyle
        {
            get { return (SectionsStyles)GetValue(SectionsStyleProperty); }
            set { SetValue(SectionsStyleProperty, value); }
        }

        /// <summary>
        /// 列表项样式
        /// </summary>
        public ListBoxEx.ItemStyles ItemStyle
        {
            get { return (ListBoxEx.ItemStyles)GetValue(ItemStyleProperty); }
            set { SetValue(ItemStyleProperty, value); }
        }

        /// <summary>
        /// Whether the box takes the keyboard focus when it is loaded.
        /// </summary>
        public bool InitIsFocus { get; set; } = true;

        /// <summary>
        /// The item selected in the list, or the item given to Reset.
        /// </summary>
        public object SelectedItem { get; private set; }

        /// <summary>
        /// Raised when the text changes to a non-empty text.
        /// </summary>
        public event RoutedEventHandler OnSearch;

        /// <summary>
        /// Raised when an item of the list is clicked; the args are a <see cref="SectionSelectedEventArgs"/>.
        /// </summary>
        public new event RoutedEventHandler SelectionChanged;

        public SearchTextBox()
        {
            _listBox = new ListBoxEx { Focusable = false, ItemStyle = ItemStyle };
            _listBox.PreviewMouseLeftButtonUp += ListBox_PreviewMouseLeftButtonUp;
            _popup = new Popup
            {
                PlacementTarget = this,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                Child = _listBox
            };
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Closes the list and makes selected the SelectedItem. A contract puts its symbol into
        /// the box; null empties the box unless the user is typing in it.
        /// </summary>
        public void Reset(object selected = null)
        {
            _popup.IsOpen = false;
            _listBox.SelectedItem = null;
            SelectedItem = selected;
            string text = null;
            if (selected != null)
            {
                var content = selected as IContent;
                text = content != null ? content.Symbol : selected.ToString();
            }
            else if (!IsKeyboardFocused)
            {
                text = string.Empty;
            }

            if (text != null && text != Text)
            {
                _isResetting = true;
                Text = text;
                CaretIndex = text.Length;
                _isResetting = false;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _listBox.Style = TryFindResource(SectionsStyle.ToString()) as Style;
            if (InitIsFocus)
            {
                Focus();
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_isResetting)
            {
                return;
            }

            if (string.IsNullOrEmpty(Text))
            {
                _popup.IsOpen = false;
                SelectedItem = null;
                return;
            }

            OnSearch?.Invoke(this, new RoutedEventArgs(null, this));

            // The handler may have replaced SectionsList; the list shows the current one.
            _listBox.ItemsSource = SectionsList as IEnumerable;
            if (_listBox.Items.Count > 0)
            {
                _listBox.SelectedIndex = 0;
                SelectedItem = _listBox.SelectedItem;
                _popup.MinWidth = ActualWidth;
                _popup.IsOpen = true;
            }
            else
            {
                _popup.IsOpen = false;
                SelectedItem = null;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (!_popup.IsOpen)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Down:
                    MoveSelection(1);
                    e.Handled = true;
                    break;
                case Key.Up:
                    MoveSelection(-1);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    _popup.IsOpen = false;
                    e.Handled = true;
                    break;
                case Key.Return:
                    // The owner's key handler reads SelectedItem after this.
                    _popup.IsOpen = false;
                    break;
            }
        }

        private void MoveSelection(int step)
        {
            var count = _listBox.Items.Count;
            if (count == 0)
            {
                return;
            }

            var index = (_listBox.SelectedIndex + step + count) % count;
            _listBox.SelectedIndex = index;
            _listBox.ScrollIntoView(_listBox.SelectedItem);
            SelectedItem = _listBox.SelectedItem;
        }

        private void ListBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var container = ItemsControl.ContainerFromElement(_listBox, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (container == null)
            {
                return;
            }

            var item = _listBox.ItemContainerGenerator.ItemFromContainer(container);
            SelectedItem = item;
            _popup.IsOpen = false;
            SelectionChanged?.Invoke(this, new SectionSelectedEventArgs(this, item));
        }

        private static void OnSectionsListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (SearchTextBox)d;
            box._listBox.ItemsSource = e.NewValue as IEnumerable;
        }

        private static void OnSectionsStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (SearchTextBox)d;
            box._listBox.Style = box.TryFindResource(e.NewValue.ToString()) as Style;
        }

        private static void OnItemStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SearchTextBox)d)._listBox.ItemStyle = (ListBoxEx.ItemStyles)e.NewValue;
        }
    }
}
