/*
 * Checks the calendar tab reached through the news tab. Activating it asks the calendar site for
 * today's list and fills Items. Selecting an entry asks for that entry's detail and shows its
 * Content as Detail. The detail handler echoes the requested id into the content, so the test can
 * tell which entry was asked for.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using ElviLor.Presentation.ViewModels.CenterContentViews.CenterTabs;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// J20: the calendar tab of the news tab loads the day's events and an entry's detail from a
    /// site on 127.0.0.1 (the reply's fields are the README's guesses).
    /// </summary>
    [Collection("LocalSites")]
    public class J20_FutureCalendarTests
    {
        [Fact]
        public void J20_CalendarTabLoadsTheDayAndTheSelectedEntrysDetail()
        {
            MainDispatcher.Ensure();
            var asked = new BlockingCollection<string>();
            // The list handler queues the date it was asked for, so the test can read it after
            // Items fills.
            LocalSites.Reply("newsfut/Api/GetTradingCalendarListPC.ashx", (r, b) =>
            {
                asked.Add(r.QueryString["date"]);
                return "{\"result\":1,\"message\":\"\",\"data\":[" +
                       "{\"Id\":\"7\",\"Time\":\"09:30\",\"Country\":\"中国\",\"Title\":\"CPI年率\",\"Importance\":3,\"Previous\":\"0.1%\",\"Forecast\":\"0.2%\",\"Actual\":\"0.3%\"}," +
                       "{\"Id\":\"8\",\"Time\":\"21:30\",\"Country\":\"美国\",\"Title\":\"非农就业\",\"Importance\":2,\"Previous\":\"\",\"Forecast\":\"\",\"Actual\":\"\"}]}";
            });
            LocalSites.Reply("newsfut/Api/GetTradingCalendarDetail.ashx", (r, b) =>
                "{\"result\":1,\"message\":\"\",\"data\":[{\"Id\":\"" + r.QueryString["id"] + "\",\"Content\":\"详情" + r.QueryString["id"] + "\"}]}");

            var newsTab = new NewsTabViewModel(new Infrastructure.ViewModels.ActivableViewModel());
            var calendar = newsTab.FutureCalendarViewModel;
            calendar.IsActive = true;
            // Both entries are kept, including the one whose Previous, Forecast and Actual are
            // empty.
            Assert.True(MainDispatcher.WaitFor(() => calendar.Items.Count == 2));
            string date;
            Assert.True(asked.TryTake(out date, 10000));
            // The date goes out as the local today in yyyy-MM-dd form.
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), date);
            var cpi = calendar.Items.First();
            Assert.Equal("CPI年率", cpi.Title);
            // Importance is read as an integer, while Actual stays the string sent.
            Assert.Equal(3, cpi.Importance);
            Assert.Equal("0.3%", cpi.Actual);

            // The last entry has Id 8, so the echoed detail is "详情8".
            calendar.SelectedItem = calendar.Items.Last();
            Assert.True(MainDispatcher.WaitFor(() => calendar.Detail == "详情8"));
        }
    }
}
