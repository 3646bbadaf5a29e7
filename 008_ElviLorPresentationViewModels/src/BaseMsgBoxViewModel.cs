/*
 * Backs a message box with a bindable title and an acknowledge command that closes the window
 * returned for TradeApi.RightBottomBox.
 */
using System.Windows;
using ElviLor.DataManager.Apis;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.ViewModels;

namespace ElviLor.Presentation.ViewModels
{
    public class BaseMsgBoxViewModel : ViewModel
    {
        /// <summary>
        /// Never assigned in this class, so it stays null unless set from outside.
        /// </summary>
        public Command GoCommand { set; get; }
        public Command KnowCommand { set; get;}
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }
        private string _title = "温馨提示";
        public BaseMsgBoxViewModel()
        {
            KnowCommand = new Command("知道了", OnKnowCommand);
        }

        private void OnKnowCommand(object obj)
        {
            CloseWindow();
        }
        
        public void CloseWindow()
        {
            // The as-cast gives null when the returned object is not a Window, and then nothing is
            // closed.
            var window = TradeApi.uiService.CreateOrGetWindow(TradeApi.RightBottomBox) as Window;
            if (window != null)
                window.Close();
        }
    }
}
