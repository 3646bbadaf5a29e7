/*
 * Runs a single customer-service chat window that shows instant messages from a shared view model
 * as items in a vertical panel inside a scroll viewer. Live messages arrive through the view
 * model's AddMessageEvent and are added at the bottom, and messages queued while the window was
 * not shown are drained once it becomes visible. On first render the newest 20 history messages
 * replace the panel's contents. Scrolling up at the top then fetches 20 older ones from _lastTime,
 * inserts them above and keeps the view in place after layout. Closing only hides the window until
 * the application's main window closes, and the rich-text input, including inline emoji images, is
 * flattened to plain text before sending.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Models;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.ViewModels.CustomerService;
using NIM;

namespace ElviLor.Presentation.Controls.CustomerService
{
    /// <summary>
    /// CustomerServiceMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerServiceMainWindow : Window
    {
        /// <summary>
        /// Created lazily by GetInstanceWindow and reused, because OnClosing hides the window
        /// rather than closing it while canClose is false.
        /// </summary>
        private static CustomerServiceMainWindow _instanceWindow;

        public readonly CustomerServiceViewModel ViewModel;

        /// <summary>
        /// Timestamp of the topmost loaded history message, used as the start of the next older
        /// page. It is 0 before any history arrives and -1 while a page request is pending, and it
        /// stays -1 if that page comes back null or empty.
        /// </summary>
        private long _lastTime;

        /// <summary>
        /// The first call creates the window, makes the main window its owner and hooks the main
        /// window's Closed to really close it. Later calls return the same instance. If no main
        /// window exists at creation, nothing here ever sets canClose.
        /// </summary>
        public static CustomerServiceMainWindow GetInstanceWindow()
        {
            if (_instanceWindow == null)
            {
                _instanceWindow = new CustomerServiceMainWindow(CustomerServiceViewModel.Instance);
                var mainWindow = Application.Current.MainWindow;
                if (mainWindow != null)
                {
                    _instanceWindow.Owner = mainWindow;
                    mainWindow.Closed += (o, e) =>
                    {
                        _instanceWindow.canClose = true;
                        _instanceWindow.Close();
                    };
                }
            }
            return _instanceWindow;
        }

        /// <summary>
        /// Checked by OnClosing: while false, Close only hides the window.
        /// </summary>
        bool canClose = false;

        private CustomerServiceMainWindow(CustomerServiceViewModel model)
        {
            InitializeComponent();
            ViewModel = model;

            DataContext = model;
            // Live messages come in through this handler, which marshals itself onto the UI
            // thread.
            model.AddMessageEvent += ModelOnAddMessageEvent;
            IsVisibleChanged += OnIsVisibleChanged;
            model.LoadEmojis();
            EventAggregator.Instance.GetEvent<FlickWindowEvent>().Subscribe(OnFlickWindow);
        }

        /// <summary>
        /// Minimizing or restoring does not change IsVisible, so state changes rerun the visibility
        /// logic to keep ViewModel.IsVisibly accurate.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            OnIsVisibleChanged(this, new DependencyPropertyChangedEventArgs());
        }

        /// <summary>
        /// Skipped before Loaded because the panel is not ready yet; OnContentRendered calls this
        /// again afterwards. IsVisibly is true only when the window is shown and not minimized,
        /// while draining the queue and clearing the unread count happen whenever the window is
        /// shown, even if minimized.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ViewModel == null || !IsLoaded)
            {
                return;
            }
            ViewModel.IsVisibly = IsVisible && WindowState != WindowState.Minimized;
            if (IsVisible)
            {
                // Always takes the head of the queue, so queued messages are added in arrival
                // order.
                while (ViewModel.NoInUiMessages.Count > 0)
                {
                    ModelOnAddMessageEvent(ViewModel.NoInUiMessages[0], true);
                    ViewModel.NoInUiMessages.RemoveAt(0);
                }
                ViewModel.UnreadCount = 0;
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread. A message counts as incoming when its SenderID
        /// differs from ViewModel.UserName, and its item gets a width of two thirds of the panel's
        /// current width. GetMessageItem may return null, and then nothing is added or scrolled.
        /// </summary>
        private void ModelOnAddMessageEvent(NIMIMMessage msg, bool isreceive)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                var item = NIMMessageItem.GetMessageItem(ViewModel, msg, msg.SenderID != ViewModel.UserName, VSPContent.ActualWidth * 2 / 3);
                if (item != null)
                {
                    VSPContent.Children.Add(item);
                    SVContent.ScrollToEnd();
                }
            }));
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // Start time 0 with count 20 loads the newest page. The panel is cleared first, so
            // this page replaces anything appended before it arrived. The wheel handler is
            // attached only afterwards, so older pages cannot be requested before the first page
            // is in.
            NIMApi.GetHistoryMessages(ViewModel.StaffId, (messages) =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    VSPContent.Children.Clear();
                    AddHistoryMessage(messages);
                    SVContent.ScrollToEnd();
                    SVContent.PreviewMouseWheel += SVContent_PreviewMouseWheel;
                }));
            }, 0, 20);
            OnIsVisibleChanged(this, new DependencyPropertyChangedEventArgs());
        }

        /// <summary>
        /// Only a wheel-up delta above 100 (a standard notch is 120) while scrolled to the very top
        /// asks for older messages. Setting _lastTime to -1 blocks further requests until this page
        /// has been added.
        /// </summary>
        private void SVContent_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 100 && SVContent.VerticalOffset <= 0)
            {
                if (_lastTime >= 0)
                {
                    var lastTime = _lastTime;
                    _lastTime = -1;
                    NIMApi.GetHistoryMessages(ViewModel.StaffId, (messages) =>
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            AddHistoryMessage(messages);
                            // Removing before adding keeps a single subscription even if the
                            // previous page's handler has not fired yet.
                            VSPContent.SizeChanged -= VspContentOnSizeChanged;
                            VSPContent.SizeChanged += VspContentOnSizeChanged;
                        }));
                    }, lastTime, 20);
                }
            }
        }

        /// <summary>
        /// Newly inserted older messages push the content down by their combined height, so
        /// scrolling to that difference keeps the previous top message where it was. For example,
        /// growth from 1000 to 1600 scrolls to 600. The handler unsubscribes on the first height
        /// change, so later resizes do not move the view.
        /// </summary>
        private void VspContentOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                VSPContent.SizeChanged -= VspContentOnSizeChanged;
                var off = e.NewSize.Height - e.PreviousSize.Height;
                SVContent.ScrollToVerticalOffset(off);
            }
        }

        /// <summary>
        /// Each item is inserted at index 0, so the last array element ends up topmost. A null
        /// array adds nothing and leaves _lastTime unchanged.
        /// </summary>
        private void AddHistoryMessage(NIMIMMessage[] msgs)
        {
            if (msgs != null)
            {
                foreach (var imMessage in msgs)
                {
                    var item = NIMMessageItem.GetMessageItem(ViewModel,
                            imMessage,
                            imMessage.SenderID != ViewModel.UserName,
                            VSPContent.ActualWidth * 2 / 3);
                    if (item != null)
                    {
                        VSPContent.Children.Insert(0, item);
                    }
                }
                if (msgs.Length > 0)
                {
                    // Only updated when still 0 from the start or reset to -1 by a pending
                    // request, so each page sets it exactly once, to the timestamp of its topmost
                    // message.
                    if (_lastTime <= 0)
                    {
                        _lastTime = msgs[msgs.Length-1].TimeStamp;
                    }
                }
            }
        }

        /// <summary>
        /// Unless canClose is set, the close is cancelled and the window is hidden, with the owner
        /// activated first so it gets focus back.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!canClose)
            {
                e.Cancel = true;
                if (Owner != null)
                {
                    Owner.Activate();
                }
                Hide();
            }
            else
                base.OnClosing(e);
        }

        /// <summary>
        /// A double click toggles maximize, and a single press drags the window. DragMove throws
        /// when the left button is not down, so exceptions are caught and written to the console.
        /// </summary>
        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ClickCount >= 2)
                {
                    MaxButton_OnClick(null, e);
                }
                else
                {
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        DragMove();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Hide();
        }
        private void BtnImage_OnClick(object sender, RoutedEventArgs e)
        {
            ViewModel.SendImage();
        }
        private void TBContent_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must match exactly, so only Ctrl+Enter or Shift+Enter inserts a paragraph
            // break, not both together. Marking the key handled keeps it from being processed
            // further.
            if (e.Key == Key.Return && (Keyboard.Modifiers == ModifierKeys.Control || Keyboard.Modifiers == ModifierKeys.Shift))
            {
                e.Handled = true;
                RTBContent.CaretPosition = RTBContent.CaretPosition.InsertParagraphBreak();
            }
        }

        private void EmojiPanel_LostFocused(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null && ViewModel.EmojiPanelIsOpen)
            {
                CloseEmojiPanel();
            }
        }

        private void EmojiPanel_OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (ViewModel != null && ViewModel.EmojiPanelIsOpen)
            {
                CloseEmojiPanel();
            }
        }
        /// <summary>
        /// Unchecking BtnEmoji closes the panel, but not while the mouse is over it, so an emoji
        /// click in progress is not lost to the focus change.
        /// </summary>
        private void CloseEmojiPanel()
        {
            if ((!BtnEmoji.IsKeyboardFocused && !EmojiPanel.IsKeyboardFocused) ||
                    (!BtnEmoji.IsFocused && !EmojiPanel.IsFocused))
            {
                if (!EmojiPanel.IsMouseOver)
                {
                    BtnEmoji.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// Clicking elsewhere in the window moves focus to the send button, away from the text box
        /// and the emoji panel.
        /// </summary>
        private void Window_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BtnSend.Focus();
        }

        private void EmojiButton_OnClicked(object sender, RoutedEventArgs e)
        {
            BtnEmoji.IsChecked = false;
            if (sender is Button)
            {
                // The button's tooltip holds the emoji flag, which is used to look up the image
                // and later becomes the text that is sent.
                InsertEmoji(((Button)sender).ToolTip.ToString());
            }
        }

        private void InsertEmoji(string flag)
        {
            if (ViewModel != null)
            {
                var path = ViewModel.GetEmojiPath(flag);
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    var caretPosition = this.RTBContent.CaretPosition;
                    // An offset from a position to itself is always 0, so this pointer is one
                    // symbol ahead of the caret. The caret moves there when that position exists,
                    // and the image is then inserted at the original caret position.
                    var offset = caretPosition.GetOffsetToPosition(caretPosition);
                    var pointer = caretPosition.GetPositionAtOffset(1 + offset, LogicalDirection.Forward);
                    if (pointer!=null)
                    {
                        RTBContent.CaretPosition = pointer;
                    }
                    // The image keeps the flag as its tooltip so GetMessage can turn the emoji
                    // back into text.
                    new InlineUIContainer(new Image
                    {
                        Width = 24,
                        Height = 24,
                        Margin = new Thickness(2, 0, 2, 0),
                        ToolTip = flag,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Source = new BitmapImage(new Uri(path))
                    },
                            caretPosition);
                }
            }
        }

        /// <summary>
        /// GetMessage trims the text, so whitespace-only input sends nothing and leaves the box as
        /// it was. Otherwise the box is cleared before the text goes to the view model.
        /// </summary>
        private void SendMessage(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                var text = GetMessage();
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                RTBContent.Document.Blocks.Clear();
                ViewModel.SendText(text);
            }
        }

        /// <summary>
        /// Paragraphs contribute run text plus emoji flags, each taken from the container's tooltip
        /// or else its image's tooltip, followed by a newline. Block containers contribute a flag
        /// with no newline. For example, a paragraph with run "hi" and an image tooltip X yields
        /// "hiX" once trailing whitespace is trimmed.
        /// </summary>
        private string GetMessage()
        {
            var blocks = RTBContent.Document.Blocks;
            var builder = new StringBuilder(128);
            foreach (var block in blocks)
            {
                var paragraph = block as Paragraph;
                if (paragraph != null)
                {
                    foreach (var inline in paragraph.Inlines)
                    {
                        if (inline is Run)
                        {
                            builder.Append(((Run)inline).Text);
                        }
                        else if (inline is InlineUIContainer)
                        {
                            if (inline.ToolTip != null)
                            {
                                builder.Append(inline.ToolTip);
                            }
                            else
                            {
                                var img = ((InlineUIContainer)inline).Child as Image;
                                if (img != null)
                                {
                                    builder.Append(img.ToolTip);
                                }
                            }
                        }
                    }
                    builder.AppendLine();
                }
                else if (block is BlockUIContainer)
                {
                    if (block.ToolTip != null)
                    {
                        builder.Append(block.ToolTip);
                    }
                    else
                    {
                        var img = ((BlockUIContainer)block).Child as Image;
                        if (img != null)
                        {
                            builder.Append(img.ToolTip);
                        }
                    }
                }
            }
            return builder.ToString().TrimEnd();
        }

        private void RTBContent_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            //Fist get the caret pointer Position
            TextPointer caretOrignalPosition = this.RTBContent.CaretPosition;
            //select all the text in RichBox
            this.RTBContent.SelectAll();
            //get the selected text, in other words get text in whole Rich box
            string trimText = this.RTBContent.Selection.Text;
            //set back the carets pointer position
            this.RTBContent.CaretPosition = caretOrignalPosition;
            //set the label text
            TBTip.Visibility = string.IsNullOrEmpty(trimText)?Visibility.Visible:Visibility.Collapsed;
        }
        /// <summary>
        /// Does nothing while hidden. The 45-unit bottom margin on customerGrid is applied only in
        /// the maximized state.
        /// </summary>
        private void MaxButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (IsVisible)
            {
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                if (WindowState == WindowState.Maximized)
                    customerGrid.Margin = new Thickness(0, 0, 0, 45);
                else
                {
                    customerGrid.Margin = new Thickness(0, 0, 0, 0);
                }
            }
        }

        private void MinButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (IsVisible)
            {
                WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Handles the aggregator's FlickWindowEvent, which may be raised from any thread, so
        /// flashing starts or stops through the dispatcher at Background priority.
        /// </summary>
        private void OnFlickWindow(bool start)
        {
            // 使用Dispatcher来确保UI线程执行，并降低到 Background 优先级。
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                if(start)
                    FlashWindow.Start(this);
                else
                    FlashWindow.Stop(this);
            }));
        }
    }
}
