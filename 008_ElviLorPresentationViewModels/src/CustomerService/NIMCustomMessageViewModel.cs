/*
 * Wraps a NIM custom message for display: the constructor stores the message, then parses its
 * custom content as JSON, taking the integer "type" (0 when absent) and the "data" object as
 * Message.
 */
using System;
using ElviLor.Infrastructure.Utilities;
using NIM;

namespace ElviLor.Presentation.ViewModels.CustomerService
{
    public class NIMCustomMessageViewModel : BasseNIMMsgViewModel
    {
        public NIMCustomMessageViewModel(NIMCustomMessage<object> message)
        {
            ImMessage = message;
            Init(message.CustomContent);
        }

        private void Init(object content)
        {
            try
            {
                // Null content leaves Type at 0 and Message null; parse errors are only written to
                // the console.
                if (content != null)
                {
                    var jsonString = new JsonString(content.ToString());
                    Type = jsonString.TryGetValue("type", 0);
                    Message = jsonString.GetJson("data");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(@"NIMCustomMessageViewModel.Init():" + ex);
            }
        }
    }
}
