using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using ElviLor.Presentation.ViewModels.CustomerService;

namespace ElviLor.Presentation.Controls.CustomerService.MessageItem
{
    /// <summary>
    /// 文本类型聊天消息项: the text with its links clickable and its [emoji] codes shown as images.
    /// </summary>
    public partial class NIMTextMessage : UserControl
    {
        public readonly NIMTextMessageViewModel ViewModel;

        public NIMTextMessage()
        {
            InitializeComponent();
        }

        public NIMTextMessage(NIMTextMessageViewModel model)
            : this()
        {
            DataContext = model;
            ViewModel = model;
            SetText();
        }

        /// <summary>
        /// Splits the text at the links and emoji codes the view model finds; an emoji without an
        /// image stays text.
        /// </summary>
        private void SetText()
        {
            try
            {
                var text = ViewModel.Text ?? string.Empty;
                var links = NIMTextMessageViewModel.GetLink(text) ?? new Dictionary<int, string>();
                var emojis = NIMTextMessageViewModel.GetEmojis(text) ?? new Dictionary<int, string>();

                var position = 0;
                foreach (var part in links.Select(x => new { x.Key, x.Value, IsLink = true })
                    .Concat(emojis.Select(x => new { x.Key, x.Value, IsLink = false }))
                    .OrderBy(x => x.Key))
                {
                    // A match inside an earlier one (e.g. a dot inside an emoji code) is skipped.
                    if (part.Key < position)
                    {
                        continue;
                    }
                    if (part.Key > position)
                    {
                        TBText.Inlines.Add(new Run(text.Substring(position, part.Key - position)));
                    }
                    TBText.Inlines.Add(part.IsLink ? CreateLink(part.Value) : CreateEmoji(part.Value));
                    position = part.Key + part.Value.Length;
                }
                if (position < text.Length)
                {
                    TBText.Inlines.Add(new Run(text.Substring(position)));
                }
            }
            catch (Exception ex)
            {
                Core.Logger.WriteLineError("NIMTextMessage.SetText()" + ex);
            }
        }

        private static Inline CreateLink(string url)
        {
            var link = new Hyperlink(new Run(url));
            // Links may come without a scheme, e.g. a bare domain.
            var target = url.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? url : "http://" + url;
            link.Click += (sender, e) =>
            {
                try
                {
                    Process.Start(target);
                }
                catch (Exception ex)
                {
                    Core.Logger.WriteLineError("NIMTextMessage open link:" + ex);
                }
            };
            return link;
        }

        private Inline CreateEmoji(string code)
        {
            var path = ViewModel.Parent == null ? null : ViewModel.Parent.GetEmojiPath(code);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return new Run(code);
            }

            var image = new Image
            {
                Source = new BitmapImage(new Uri(path, UriKind.Absolute)),
                Width = 24,
                Height = 24
            };
            return new InlineUIContainer(image) { BaselineAlignment = System.Windows.BaselineAlignment.Center };
        }
    }
}
