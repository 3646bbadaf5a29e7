/*
 * A toggle button that collapses and restores the grid column given in FoldElement. On the first
 * Loaded it stores the column's current width and picks one of three shared styles from Placement
 * and IsTradeMain. Checking the button then gives the column that stored width back, and
 * unchecking sets it to zero. The IsChecked watcher and the hotkey key handlers are attached in
 * the constructor and on Loaded, and detached on Unloaded. The _handlersAttached flag keeps a
 * later reload from subscribing twice. While the Left or Right arrow key is held down, the button
 * is hidden.
 */
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Interfaces.Services;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// FoldControl.xaml 的交互逻辑
    /// </summary>
    public partial class FoldControl : ToggleButton
    {
        /// <summary>
        /// Stored column width, where zero means not yet captured. Loaded tries again on each load
        /// until it reads a non-zero ActualWidth.
        /// </summary>
        private double _cdWidth;
        private DependencyPropertyDescriptor _isCheckedDescriptor;
        private EventHandler _isCheckedChanged;
        /// <summary>
        /// Keeps AttachHandlers and Unloaded in balance, so an Unloaded followed by a Loaded
        /// subscribes once again.
        /// </summary>
        private bool _handlersAttached;
        /// <summary>
        /// Shared by all instances and looked up once. If a resource is missing, TryFindResource
        /// gives null and the control ends up with a null Style.
        /// </summary>
        private static Style leftStyle;
        private static Style rightStyle;
        private static Style tradeRightStyle;

        public static readonly DependencyProperty FoldElementProperty =
            DependencyProperty.Register("FoldElement", typeof(ColumnDefinition), typeof(FoldControl));

        /// <summary>
        /// Read only when Loaded first captures the width, so changing it after that does not
        /// change the style.
        /// </summary>
        public static readonly DependencyProperty IsTradeMainProperty =
            DependencyProperty.Register("IsTradeMain", typeof(Boolean), typeof(FoldControl),
                new PropertyMetadata(false, OnIsTradeMainPropertyChanged));

        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.Register("Placement", typeof(FoldPlacement), typeof(FoldControl), new PropertyMetadata(FoldPlacement.Left));

        private static void OnIsTradeMainPropertyChanged(
        DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctlFold = d as FoldControl;
            if (ctlFold == null) { return; }

        }

        public Boolean IsTradeMain
        {
            get { return (Boolean)GetValue(IsTradeMainProperty); }
            set { SetValue(IsTradeMainProperty, value); }
        }

        public ColumnDefinition FoldElement
        {
            get { return (ColumnDefinition)GetValue(FoldElementProperty); }
            set { SetValue(FoldElementProperty, value); }
        }



        public FoldPlacement Placement
        {
            get { return (FoldPlacement)GetValue(PlacementProperty); }
            set { SetValue(PlacementProperty, value); }
        }

        static FoldControl()
        {
            SetStyle();
        }
        public FoldControl()
        {
            InitializeComponent();
            this.Loaded += FoldControl_Loaded;
            this.Unloaded += FoldControl_Unloaded;

            // Watching through the descriptor lets IsChecked changes from any source, including
            // bindings, resize the column.
            var dpd = DependencyPropertyDescriptor.FromProperty(ToggleButton.IsCheckedProperty, typeof(ToggleButton));

            if (dpd == null)
                return;

            _isCheckedDescriptor = dpd;
            // For example, if the column was 200 wide at load, unchecking sets it to 0 and
            // checking restores 200. Before the first load _cdWidth is 0, so checking collapses it
            // too.
            _isCheckedChanged = (sender, args) =>
            {
                if (FoldElement == null) { return; }
                if (IsChecked == true)
                {
                    FoldElement.Width = new GridLength(_cdWidth);
                }
                else
                {
                    FoldElement.Width = new GridLength(0);
                }
            };
            // Called here so that IsChecked changes made before Loaded are seen. The later call
            // from Loaded does nothing because of the flag.
            AttachHandlers();
        }

        private void AttachHandlers()
        {
            if (_handlersAttached || _isCheckedDescriptor == null) { return; }
            _isCheckedDescriptor.AddValueChanged(this, _isCheckedChanged);
            // With no hotkey service registered, only IsChecked changes are observed.
            var hotkeyService = ServiceManager.Instance.GetService<IHotKeyService>();
            if (hotkeyService != null)
            {
                hotkeyService.PreviewKeyDown += OnKeyDownUpChanged;
                hotkeyService.PreviewKeyUP += OnKeyDownUpChanged;
            }
            _handlersAttached = true;
        }

        private void FoldControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!_handlersAttached) { return; }
            // The delegate is kept in a field so that this call removes the same instance that was
            // added.
            _isCheckedDescriptor.RemoveValueChanged(this, _isCheckedChanged);
            var hotkeyService = ServiceManager.Instance.GetService<IHotKeyService>();
            if (hotkeyService != null)
            {
                hotkeyService.PreviewKeyDown -= OnKeyDownUpChanged;
                hotkeyService.PreviewKeyUP -= OnKeyDownUpChanged;
            }
            _handlersAttached = false;
        }

        private void OnKeyDownUpChanged(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // One handler serves both events: IsDown is true on press and false on release, so
                // the button is hidden while the key is held.
                this.Visibility = e.IsDown ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        private void FoldControl_Loaded(object sender, RoutedEventArgs e)
        {
            AttachHandlers();
            if (FoldElement != null && _cdWidth == 0)
            {
                _cdWidth = FoldElement.ActualWidth;
                if (Placement == FoldPlacement.Right)
                {
                    if (IsTradeMain)
                    {
                        this.Style = tradeRightStyle;
                    }
                    else
                    {
                        this.Style = rightStyle;
                    }
                }
                else
                {
                    this.Style = leftStyle;
                }
            }
        }

        /// <summary>
        /// Runs from the static constructor, so Application.Current must already exist when
        /// FoldControl is first used.
        /// </summary>
        private static void SetStyle()
        {
            leftStyle = (Style)Application.Current.TryFindResource("ToggleBtnLeftStyle");
            rightStyle = (Style)Application.Current.TryFindResource("ToggleBtnRightStyle");
            tradeRightStyle = (Style)Application.Current.TryFindResource("TradeMainToggleBtnRightStyle");
        }

    }
}
