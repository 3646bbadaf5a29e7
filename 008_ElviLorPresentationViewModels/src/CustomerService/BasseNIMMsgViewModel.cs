/*
 * Base view model for instant-messaging entries: holds the message type, its JSON payload and the
 * raw NIM message, and raises a change notification whenever IsTopic is set.
 */
using ElviLor.Infrastructure.Utilities;
using ElviLor.Infrastructure.ViewModels;
using NIM;

namespace ElviLor.Presentation.ViewModels.CustomerService
{
    public class BasseNIMMsgViewModel : ViewModel
    {
        private bool _isTopic;
        public int Type { get; set; }

        public JsonString Message { get; set; }

        public NIMIMMessage ImMessage { get; set; }

        public bool IsTopic
        {
            get { return _isTopic; }
            set
            {
                _isTopic = value;
                AutoRaisePropertyChanged("IsTopic");
            }
        }
    }
}
