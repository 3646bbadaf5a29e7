/*
 * Hosts a trade area control and points it at the trade main window's view model instead of its
 * own data context. Whenever this control's DataContext changes, it looks up the trade main window
 * through the UI service. It then binds the hosted content to the left view model of that window's
 * total-account view model, and logs and stops if either lookup fails. A button click resizes
 * whichever window contains the control.
 */
using System.Windows;
using System.Windows.Controls;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.Presentation.Controls.Trade.Left;

namespace ElviLor.Presentation.Controls.Trade.CloudQuant
{
    public partial class ManualAccountControl
    {
        /// <summary>
        /// Cached owner window. It stays null until a lookup succeeds, so a failed lookup is
        /// retried on the next access.
        /// </summary>
        private Window _window;

        private Window window
        {
            get
            {
                // Window.GetWindow returns null while the control is not yet inside a window,
                // which is why the result is only cached once it is non-null.
                if (_window == null)
                    _window = Window.GetWindow(this);
                return _window;
            }

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualAccountControl"/> class.
        /// </summary>
        public ManualAccountControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor fills ContentTradeArea and subscribes to DataContextChanged; the
        /// parameterless one leaves the content empty.
        /// </summary>
        public ManualAccountControl(TradeArea tradeAreaControl)
        {
            InitializeComponent();
            ContentTradeArea.Content = tradeAreaControl;
            DataContextChanged += ManualAccountControl_DataContextChanged;
        }

        /// <summary>
        /// The new data context in e is ignored; any change simply re-fetches the view model from
        /// the trade main window.
        /// </summary>
        private void ManualAccountControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var win = TradeApi.uiService.CreateOrGetWindow(TradeApi.tradeMainWindowName,null);
            if (win == null)
            {
                Logger.WriteLineError("ManualAccountControl():tradeMainWindow is null");
                return;
            }

            var viewModel = win.ViewModel as ElviLor.Presentation.ViewModels.Trade.TradeViewModel;
            if (viewModel == null)
            {
                Logger.WriteLineError("ManualAccountControl():viewModel is null");
                return;
            }
            ContentTradeArea.DataContext = viewModel.TotalAccountViewModel.LeftViewModel;
        }

        private void NormalButton_OnClicked(object sender, RoutedEventArgs e)
        {
            var win = window;
            if (win == null) return;
            // Does nothing if the control is not yet attached to a window.
            win.Height = 540;

        }

    }
}
