/*
 * Holds one text chat message together with the customer service view model it belongs to. Either
 * constructor sets Text, which notifies the view when it changes. Two static helpers scan any
 * string for link-like and bracketed emoji tokens and return them keyed by their start index.
 */
using ElviLor.Infrastructure.ViewModels;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ElviLor.Presentation.ViewModels.CustomerService
{
    public class NIMTextMessageViewModel : ViewModel
    {
        static readonly Regex linkRegex = new Regex(@"(?<url>(http(s)?://)?([a-zA-Z0-9]+\.)+[a-zA-Z0-9]+([a-zA-Z0-9#\-\./?%&=]*)?)");
        /// <summary>
        /// Square brackets around one or more characters in the CJK range between 一 and 龥.
        /// </summary>
        static readonly Regex emojiRegex = new Regex(@"(?<emoji>(\[[一-龥]+\]))");

        public readonly CustomerServiceViewModel Parent;

        string text;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        public NIMTextMessageViewModel(CustomerServiceViewModel model, NIM.NIMTextMessage msg)
        {
            Parent = model;
            Text = msg.TextContent;
        }

        public NIMTextMessageViewModel(CustomerServiceViewModel model, string msg)
        {
            Parent = model;
            Text = msg;
        }

        public static Dictionary<int, string> GetLink(string text)
        {
            // The cheap Contains checks reject text that cannot match before the regex runs. A
            // null result, not an empty dictionary, means no link was found.
            if (string.IsNullOrEmpty(text)
                || !text.Contains(".")
                || !linkRegex.IsMatch(text)
                )
            {
                return null;
            }

            MatchCollection cs = linkRegex.Matches(text);
            // The regex cannot match an empty string and Matches returns non-overlapping results,
            // so every Index is distinct and Add will not throw on a duplicate key.
            Dictionary<int, string> dic = new Dictionary<int, string>(cs.Count);
            foreach (Match m in cs)
            {
                dic.Add(m.Index, m.Result("${url}"));
            }

            return dic;
        }

        public static Dictionary<int, string> GetEmojis(string text)
        {
            // Same contract as GetLink: null when the text lacks either bracket or has no emoji
            // match, otherwise start index -> bracketed token.
            if (string.IsNullOrEmpty(text)
                || !text.Contains("[")
                || !text.Contains("]")
                || !emojiRegex.IsMatch(text)
                )
            {
                return null;
            }

            MatchCollection cs = emojiRegex.Matches(text);
            Dictionary<int, string> dic = new Dictionary<int, string>(cs.Count);
            foreach (Match m in cs)
            {
                dic.Add(m.Index, m.Result("${emoji}"));
            }

            return dic;
        }
    }
}
