/*
 * Builds one chat bubble for a customer-service conversation from an NIM message. GetMessageItem
 * picks a content control and view model by message type, and falls back to a text placeholder for
 * audio and unsupported types. It places that control in a new NIMMessageItem's content border and
 * caps the item's width with MaxWidth. SetStyle then lays the bubble out left or right by
 * direction and sets its avatar and background. Avatars are cached in static properties, so the
 * first item on each side to load one fixes that image for every later item.
 */
using ElviLor.Core;
using ElviLor.Infrastructure.Utilities;
using ElviLor.Presentation.Controls.CustomerService.MessageItem;
using ElviLor.Presentation.ViewModels.CustomerService;
using NIM;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElviLor.DataManager.Models;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;

namespace ElviLor.Presentation.Controls.CustomerService
{
    /// <summary>
    /// NIMMessageItem.xaml 的交互逻辑
    /// </summary>
    public partial class NIMMessageItem : UserControl
    {
        /// <summary>
        /// Set once by the constructor; SetStyle reads the avatar URLs from it, so it must be set
        /// before SetStyle runs.
        /// </summary>
        public readonly CustomerServiceViewModel ViewModel;
        /// <summary>
        /// Shared by all items: loaded for the first sent message and reused afterwards, even when
        /// a later view model holds a different URL.
        /// </summary>
        public static BitmapImage UserAvatar
        {
            get;
            private set;
        }

        public static BitmapImage StaffAvatar
        {
            get;
            private set;
        }

        public NIMMessageItem(CustomerServiceViewModel model)
        {
            InitializeComponent();
            this.ViewModel = model;
        }

        /// <summary>
        /// Clips the content border to a rounded rectangle of its current size so children don't
        /// draw past its corners. It reruns on every resize because the clip uses fixed sizes. The
        /// top-left radius becomes the X radius and the bottom-right radius the Y radius, each
        /// truncated to a whole number, e.g. 6.8 gives 6.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            this.BDContent.Clip = new RectangleGeometry(new Rect(new Point(), new Size(this.BDContent.ActualWidth, this.BDContent.ActualHeight)), (int)this.BDContent.CornerRadius.TopLeft, (double)((int)this.BDContent.CornerRadius.BottomRight));
        }

        /// <summary>
        /// receive selects the incoming layout; max is the width cap, except for strategy and topic
        /// custom messages, which override it to 357.
        /// </summary>
        public static NIMMessageItem GetMessageItem(CustomerServiceViewModel model, NIMIMMessage msg, bool receive, double max)
        {
            UIElement element;

            int customType = -1;
            switch (msg.MessageType)
            {
                case NIMMessageType.NIMMessageTypeText:
                    {
                        var viewModel = new NIMTextMessageViewModel(model, msg as NIM.NIMTextMessage);
                        element = new MessageItem.NIMTextMessage(viewModel);
                        break;
                    }
                case NIMMessageType.NIMMessageTypeImage:
                    {
                        var viewModel = new NIMImageMessageViewModel(msg as NIM.NIMImageMessage);
                        element = new MessageItem.NIMImageMessage(viewModel);
                        break;
                    }
                case NIMMessageType.NIMMessageTypeFile:
                    {
                        var viewModel = new NIMFileMessageViewModel(msg as NIM.NIMFileMessage);
                        element = new MessageItem.NIMFileMessage(viewModel);
                        break;
                    }
                case NIMMessageType.NIMMessageTypeAudio:
                    {
                        // Audio isn't played here; a fixed text message is shown instead, with no
                        // log entry.
                        var viewModel = new NIMTextMessageViewModel(model, "语音消息，请用手机版盈益云查看");
                        element = new MessageItem.NIMTextMessage(viewModel);
                        break;
                    }
                case NIMMessageType.NIMMessageTypeCustom:
                    {
                        // A failed cast gives null, which GetModelType treats as 专题.
                        CustomMessageType type = GetModelType(msg as NIMCustomMessage<object>);
                        BasseNIMMsgViewModel viewModel = null;
                        if (type == CustomMessageType.策略)
                        {
                            viewModel = new NIMCustomMessageViewModel(msg as NIMCustomMessage<object>);
                            max = 357;
                            // Strategy and topic messages share this control and differ only in
                            // their view model.
                            element = new NIMCustomStrategyMessage(viewModel);
                        }
                        else if (type == CustomMessageType.专题)
                        {
                            viewModel = new NIMTopicViewModel(msg as NIMCustomMessage<object>);
                            max = 357;
                            element = new NIMCustomStrategyMessage(viewModel);
                        }
                        else
                        {
                            Logger.WriteLineInfo("不支持的自定义客服消息:" + msg.MessageType);
                            NIMTextMessageViewModel vm = new NIMTextMessageViewModel(model, "收到一条非文本消息 请用手机版盈益云查看");
                            element = new MessageItem.NIMTextMessage(vm);
                        }

                        break;
                    }
                default:
                    {
                        Logger.WriteLineInfo("不支持的客服消息:" + msg.MessageType);
                        NIMTextMessageViewModel vm = new NIMTextMessageViewModel(model, "收到一条非文本消息 请用手机版盈益云查看");
                        element = new MessageItem.NIMTextMessage(vm);
                        break;
                    }
            }

            // The nested initializer sets Child on the border that InitializeComponent already
            // created in the constructor rather than replacing it.
            var result = new NIMMessageItem(model)
            {
                BDContent =
                {
                    Child = element
                },
                MaxWidth = max
            };

            result.SetStyle(receive, msg.MessageType, customType);

            return result;
        }

        /// <summary>
        /// Reads the type from the JSON text of the object's ToString. Any exception while parsing
        /// is written to the console and gives 专题, so this method never throws.
        /// </summary>
        private static CustomMessageType GetModelType(object content)
        {
            try
            {
                if (content != null)
                {
                    var json = new JsonString(content.ToString());
                    var cType = json.TryGetValue("type", 0);
                    // Only a "type" value equal to (int)策略 gives 策略. Any other value gives 专题,
                    // including a missing key, which reads as 0.
                    CustomMessageType type = cType == (int)CustomMessageType.策略 ? CustomMessageType.策略 : CustomMessageType.专题;
                    return type;
                }
                else
                    return CustomMessageType.专题;
            }
            catch (Exception e)
            {
                Console.WriteLine("NIMCustomMessageViewModel.Init():" + e);
                return CustomMessageType.专题;
            }

        }

        private void SetStyle(bool receive, NIMMessageType type, int customType)
        {
            // Sent messages move the triangle and avatar to the right-hand columns and right-align
            // the item; received ones keep the XAML layout.
            if (!receive)
            {
                Grid.SetColumn(this.BDTriangle, 1);
                Grid.SetColumn(this.BDHead, 2);
                BDHead.Margin = new Thickness(10, 0, 0, 0);
                this.HorizontalAlignment = HorizontalAlignment.Right;
            }

            try
            {
                if (receive)
                {
                    if (StaffAvatar == null)
                    {
                        var url = this.ViewModel.StaffAvatar;
                        // A null or empty URL falls back to the built-in staff icon. A malformed
                        // URL makes Uri throw, and the catch below logs it; the item then has no
                        // avatar, and StaffAvatar stays null so the next item tries again.
                        StaffAvatar = new BitmapImage(new Uri(!string.IsNullOrEmpty(url) ? url : IconRepository.GetIconImage(IconEnum.Staff_Head)));
                    }

                    this.ImgHead.Source = StaffAvatar;
                    if (type == NIMMessageType.NIMMessageTypeFile || customType == 7)
                        this.BDContent.SetResourceReference(Border.BackgroundProperty, "CustomerServiceFileMessageBackground");
                }
                else
                {
                    if (UserAvatar == null)
                    {
                        var url = this.ViewModel.UserAvatar;
                        UserAvatar = new BitmapImage(new Uri(!string.IsNullOrEmpty(url) ? url : IconRepository.GetIconImage(IconEnum.IM_User_Head)));
                    }

                    this.ImgHead.Source = UserAvatar;
                    // Sent bubbles get the send-button colour; received bubbles keep the XAML
                    // background unless the file-message case above applies.
                    this.BDContent.SetResourceReference(Border.BackgroundProperty, "CustomerServiceSendButtonColor");
                }
            }
            catch (Exception e)
            {
                Logger.WriteLineError("NIMMessageItem.SetStyle():" + e.ToString());
            }

        }
    }
}
