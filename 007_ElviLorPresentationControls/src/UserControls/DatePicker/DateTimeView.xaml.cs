using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.UserControls.DatePicker
{
    /// <summary>
    /// The drop-down of <see cref="DateTimePicker"/>: a calendar limited to the start and end
    /// values, and a time editor when the format shows the time. OK raises DateTimeOK with the
    /// chosen moment as text that Convert.ToDateTime reads back.
    /// </summary>
    public partial class DateTimeView : UserControl
    {
        /// <summary>
        /// 确定选择的时间
        /// </summary>
        public event Action<string> DateTimeOK;

        /// <param name="text">the shown value, in <paramref name="format"/></param>
        /// <param name="format">the display format</param>
        /// <param name="start">the earliest date; DateTime.MinValue for none</param>
        /// <param name="end">the latest date; DateTime.MinValue for none</param>
        public DateTimeView(string text, string format, DateTime start, DateTime end)
        {
            InitializeComponent();

            DateTime value;
            if (!(!string.IsNullOrEmpty(format) && DateTime.TryParseExact(text, format, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
                && !DateTime.TryParse(text, out value))
            {
                value = start != DateTime.MinValue ? start : DateTime.Now;
            }

            if (start != DateTime.MinValue)
            {
                DateCalendar.DisplayDateStart = start.Date;
            }
            if (end != DateTime.MinValue && end >= start)
            {
                DateCalendar.DisplayDateEnd = end.Date;
            }
            DateCalendar.SelectedDate = value.Date;
            DateCalendar.DisplayDate = value.Date;

            TimeEditer.Hour = value.Hour.ToString("00");
            TimeEditer.Minute = value.Minute.ToString("00");
            TimeEditer.Second = value.Second.ToString("00");
            // A date-only format (no hour, minute or second) needs no time editor.
            if (!string.IsNullOrEmpty(format) && format.IndexOfAny(new[] { 'H', 'h', 'm', 's' }) < 0)
            {
                TimeEditer.Visibility = Visibility.Collapsed;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var date = DateCalendar.SelectedDate ?? DateCalendar.DisplayDate;
            var value = date.Date;
            if (TimeEditer.Visibility == Visibility.Visible)
            {
                value = value.AddHours(ReadPart(TimeEditer.TxtHour, TimeEditer.Hour, 23))
                    .AddMinutes(ReadPart(TimeEditer.TxtMinute, TimeEditer.Minute, 59))
                    .AddSeconds(ReadPart(TimeEditer.TxtSecond, TimeEditer.Second, 59));
            }

            DateTimeOK?.Invoke(value.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// The editor's box when its template has one, else its property; out of range or
        /// unreadable counts as 0.
        /// </summary>
        private static int ReadPart(TextBox box, string property, int max)
        {
            int part;
            var text = box != null ? box.Text : property;
            if (!int.TryParse(text, out part) || part < 0 || part > max)
            {
                return 0;
            }
            return part;
        }
    }
}
