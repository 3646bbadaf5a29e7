using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using ElviLor.Core;
using ElviLor.DataManager.Apis;
using ElviLor.DataManager.Models;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.ViewModels;
using ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs;
using NIM;

namespace ElviLor.Presentation.ViewModels.CustomerService
{
    /// <summary>
    /// 客服聊天：the one conversation between the user's chat account and the staff account.
    /// Messages of that conversation that the chat SDK receives go to the open window through
    /// AddMessageEvent; while the window is hidden or minimized they wait in NoInUiMessages and
    /// count as unread (the window flashes and the live tab plays the message sound).
    /// </summary>
    public class CustomerServiceViewModel : ViewModel
    {
        private static readonly object InstanceLock = new object();
        private static CustomerServiceViewModel _instance;

        /// <summary>
        /// Emoji flag ("[微笑]") to the image file that shows it.
        /// </summary>
        private readonly Dictionary<string, string> _emojiPaths = new Dictionary<string, string>();

        private ObservableCollection<string> _emojis = new ObservableCollection<string>();
        private bool _emojiPanelIsOpen;
        private int _unreadCount;
        private string _title;
        private string _tips;
        private bool _isEnable;

        public static CustomerServiceViewModel Instance
        {
            get
            {
                lock (InstanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new CustomerServiceViewModel();
                    }
                    return _instance;
                }
            }
        }

        private CustomerServiceViewModel()
        {
            NoInUiMessages = new List<NIMIMMessage>();
            TalkAPI.OnReceiveMessageHandler += OnReceiveMessage;
        }

        /// <summary>
        /// A message to show: the message and whether it came in through the receive path.
        /// </summary>
        public event Action<NIMIMMessage, bool> AddMessageEvent;

        /// <summary>
        /// 用户的聊天账号
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 客服的聊天账号
        /// </summary>
        public string StaffId { get; set; }

        /// <summary>
        /// 客服头像地址
        /// </summary>
        public string StaffAvatar { get; set; }

        /// <summary>
        /// 用户头像地址
        /// </summary>
        public string UserAvatar { get; set; }

        /// <summary>
        /// 聊天窗口标题（客服昵称）
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// 聊天配置带来的提示，显示在窗口的错误提示处
        /// </summary>
        public string Tips
        {
            get { return _tips; }
            set
            {
                _tips = value;
                RaisePropertyChanged(() => Tips);
                RaisePropertyChanged(() => IsShowTips);
            }
        }

        /// <summary>
        /// 是否显示提示
        /// </summary>
        public bool IsShowTips
        {
            get { return !string.IsNullOrEmpty(Tips); }
        }

        /// <summary>
        /// 客服是否开启；关闭时不显示客服按钮
        /// </summary>
        public bool IsEnable
        {
            get { return _isEnable; }
            set
            {
                _isEnable = value;
                RaisePropertyChanged(() => IsEnable);
            }
        }

        /// <summary>
        /// 直播页签，客服消息里的策略和专题在其中打开，新消息提示音由它播放
        /// </summary>
        public LiveTabViewModel LiveTabViewModel { get; set; }

        /// <summary>
        /// 聊天窗口是否可见（显示且未最小化），由窗口设置
        /// </summary>
        public bool IsVisibly { get; set; }

        /// <summary>
        /// 窗口不可见时收到的消息，按到达顺序，窗口显示时取走
        /// </summary>
        public List<NIMIMMessage> NoInUiMessages { get; private set; }

        /// <summary>
        /// 未读消息数；大于0时窗口闪烁，清零时停止
        /// </summary>
        public int UnreadCount
        {
            get { return _unreadCount; }
            set
            {
                _unreadCount = value;
                RaisePropertyChanged(() => UnreadCount);
                EventAggregator.Instance.GetEvent<FlickWindowEvent>().Publish(value > 0);
            }
        }

        /// <summary>
        /// 表情标记列表
        /// </summary>
        public ObservableCollection<string> Emojis
        {
            get { return _emojis; }
            set
            {
                _emojis = value;
                RaisePropertyChanged(() => Emojis);
            }
        }

        /// <summary>
        /// 表情面板是否打开
        /// </summary>
        public bool EmojiPanelIsOpen
        {
            get { return _emojiPanelIsOpen; }
            set
            {
                _emojiPanelIsOpen = value;
                RaisePropertyChanged(() => EmojiPanelIsOpen);
            }
        }

        /// <summary>
        /// Asks the chat settings of the signed-in user (after login). On the reply the chat SDK is
        /// initialised and logged in with the app key and the user's chat account, and the accounts,
        /// title, tips and whether the chat is offered are filled from it.
        /// </summary>
        public void Init(string userToken)
        {
            NIMApi.GetNIMConfig(userToken, OnGetNIMConfigBack);
        }

        private void OnGetNIMConfigBack(NIMConfig config)
        {
            if (config == null || config.data == null)
            {
                Logger.WriteLineError("CustomerServiceViewModel.OnGetNIMConfigBack():" + (config == null ? "no reply" : config.msg));
                return;
            }

            var data = config.data;
            Tips = data.tips;
            if (data.enable)
            {
                UserName = data.ImAccount.username;
                UserAvatar = data.ImAccount.avatar;
                StaffId = data.staff.imAccount;
                Title = data.staff.nickname;
                ClientAPI.Init(data.appKey);
                ClientAPI.Login(data.appKey, UserName, data.ImAccount.password, OnLoginBack);
            }
            IsEnable = data.enable;
        }

        private void OnLoginBack(bool success)
        {
            if (!success)
            {
                Logger.WriteLineError("CustomerServiceViewModel: chat login failed for " + UserName);
            }
        }

        /// <summary>
        /// Reads the emoji images (Resources/Emoji/*.png beside the program); each one is offered
        /// under the flag "[file name]", the form text messages carry emojis in.
        /// </summary>
        public void LoadEmojis()
        {
            _emojiPaths.Clear();
            var emojis = new ObservableCollection<string>();
            try
            {
                var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Emoji");
                if (Directory.Exists(folder))
                {
                    foreach (var file in Directory.GetFiles(folder, "*.png"))
                    {
                        var flag = "[" + Path.GetFileNameWithoutExtension(file) + "]";
                        if (!_emojiPaths.ContainsKey(flag))
                        {
                            _emojiPaths.Add(flag, file);
                            emojis.Add(flag);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("CustomerServiceViewModel.LoadEmojis():" + ex);
            }
            Emojis = emojis;
        }

        /// <summary>
        /// The image file of an emoji flag, or null for a flag with no image.
        /// </summary>
        public string GetEmojiPath(string flag)
        {
            string path;
            return flag != null && _emojiPaths.TryGetValue(flag, out path) ? path : null;
        }

        /// <summary>
        /// Sends a text message to the staff account.
        /// </summary>
        public void SendText(string text)
        {
            Send(new NIMTextMessage
            {
                SenderID = UserName,
                ReceiverID = StaffId,
                TextContent = text
            });
        }

        /// <summary>
        /// Lets the user pick a picture and sends it to the staff account.
        /// </summary>
        public void SendImage()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "图片|*.jpg;*.jpeg;*.png;*.bmp;*.gif",
                Multiselect = false
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            Send(new NIMImageMessage
            {
                SenderID = UserName,
                ReceiverID = StaffId,
                LocalFilePath = dialog.FileName,
                ImageAttachment = new NIMImageAttachment()
            });
        }

        private void Send(NIMIMMessage message)
        {
            try
            {
                TalkAPI.SendMessage(message);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("CustomerServiceViewModel.Send():" + ex);
            }
        }

        /// <summary>
        /// Only messages of the conversation with the staff account are taken.
        /// </summary>
        private void OnReceiveMessage(object sender, NIMReceiveMessageEventArgs e)
        {
            var message = e.Message;
            if (message == null || string.IsNullOrEmpty(StaffId)
                || (message.SenderID != StaffId && message.ReceiverID != StaffId))
            {
                return;
            }

            if (IsVisibly)
            {
                var handler = AddMessageEvent;
                if (handler != null)
                {
                    handler(message, true);
                }
                return;
            }

            NoInUiMessages.Add(message);
            // The user's own messages (sent from another device) wait for the window too, but
            // only the staff's count as unread and ring.
            if (message.SenderID != UserName)
            {
                UnreadCount = UnreadCount + 1;
                if (LiveTabViewModel != null)
                {
                    LiveTabViewModel.RaisePlayImMessageSound(true);
                }
            }
        }
    }
}
