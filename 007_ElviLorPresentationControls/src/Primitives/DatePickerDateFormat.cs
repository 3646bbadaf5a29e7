/*
 * Lets a DatePicker show its selected date in a format string set through an attached property.
 * Setting the property hooks the picker's Loaded, SelectedDateChanged and CalendarClosed events;
 * each of them, like the property change itself, rewrites the template's PART_TextBox with the
 * selected date in that format.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ElviLor.Presentation.Controls.Primitives
{
    /// <summary>
    /// Attached property that shows a DatePicker's date in a custom format (e.g. yyyy-MM-dd or
    /// yyyy-MM) instead of the culture's short date.
    /// </summary>
    public static class DatePickerDateFormat
    {
        public static readonly DependencyProperty DateFormatProperty =
            DependencyProperty.RegisterAttached("DateFormat", typeof(string), typeof(DatePickerDateFormat),
                new PropertyMetadata(null, OnDateFormatChanged));

        public static string GetDateFormat(DependencyObject obj)
        {
            return (string)obj.GetValue(DateFormatProperty);
        }

        public static void SetDateFormat(DependencyObject obj, string value)
        {
            obj.SetValue(DateFormatProperty, value);
        }

        private static void OnDateFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var datePicker = d as DatePicker;
            if (datePicker == null)
            {
                return;
            }

            // Hooked once, when the first format is set.
            if (e.OldValue == null)
            {
                // The template's text box can be missing when the format is first set, so Loaded
                // applies it again once the template exists; the other two events rewrite the text
                // after the picker has put its own short-date text there.
                datePicker.Loaded += (sender, args) => ApplyDateFormat(datePicker);
                datePicker.SelectedDateChanged += (sender, args) => ApplyDateFormat(datePicker);
                datePicker.CalendarClosed += (sender, args) => ApplyDateFormat(datePicker);
            }
            ApplyDateFormat(datePicker);
        }

        private static void ApplyDateFormat(DatePicker datePicker)
        {
            var format = GetDateFormat(datePicker);
            // FindName gives null before a template is applied; a null box, or a null or empty
            // format, leaves the picker's own text in place.
            var textBox = datePicker.Template == null ? null : datePicker.Template.FindName("PART_TextBox", datePicker) as DatePickerTextBox;
            if (textBox == null || string.IsNullOrEmpty(format))
            {
                return;
            }

            DateTime? date = datePicker.SelectedDate;
            // ToString uses the current culture, so with yyyy-MM the box shows only year and
            // month; no selected date gives an empty box.
            textBox.Text = date.HasValue ? date.Value.ToString(format) : string.Empty;
        }
    }
}
