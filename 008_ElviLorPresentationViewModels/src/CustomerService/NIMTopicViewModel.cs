/*
 * Builds a topic entry from a NIM custom message the same way as the custom message view model:
 * stores the message, then reads "type" (default 0) and "data" from its JSON content.
 */
using System;
using ElviLor.Infrastructure.Utilities;
using NIM;

namespace ElviLor.Presentation.ViewModels.CustomerService
{
    public class NIMTopicViewModel : BasseNIMMsgViewModel
    {
        public NIMTopicViewModel(NIMCustomMessage<object> message)
        {
            ImMessage = message;
            Init(message.CustomContent);
        }

        private void Init(object content)
        {
            try
            {
                // With null content, Type stays 0 and Message stays null; exceptions are printed
                // to the console and swallowed.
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
