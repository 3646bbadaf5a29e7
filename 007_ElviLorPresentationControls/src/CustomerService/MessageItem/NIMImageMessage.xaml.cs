using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Presentation.ViewModels.CustomerService;

namespace ElviLor.Presentation.Controls.CustomerService.MessageItem
{
    /// <summary>
    /// 图片类型聊天消息项: the image, a loading cover while it downloads, and the error text, which
    /// starts the download again when clicked.
    /// </summary>
    public partial class NIMImageMessage : UserControl
    {
        public readonly NIMImageMessageViewModel ViewModel;

        public NIMImageMessage()
        {
            InitializeComponent();
        }

        public NIMImageMessage(NIMImageMessageViewModel model)
            : this()
        {
            DataContext = model;
            ViewModel = model;
        }

        private void ErrorInfo_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel == null || ViewModel.IsLoading == true) return;
            ViewModel.ShowError = null;
            ViewModel.Download(null);
        }
    }
}
