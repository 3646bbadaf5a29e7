/*
 * A WPF control that shows a date-time as text and opens a popup for choosing a new one. Clicking
 * the button builds a DateTimeView from the current text, TimeFormat, StartValue and EndValue,
 * puts it in the popup, and writes the picked string back into TimeValue. Each TimeValue change
 * reformats the text block with TimeFormat. Each StartValue change is copied into TimeValue, so
 * setting StartValue also moves the displayed value. The popup's open state switches the border
 * brush between two resource keys.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ElviLor.Presentation.Controls.UserControls.DatePicker;

#endregion

namespace ElviLor.Presentation.Controls.UserControls.DatePicker
{
    public partial class DateTimePicker
    {
        /// <summary>
        /// Evaluated once when the type is initialized, so every instance shares that same default
        /// moment rather than the time it was constructed.
        /// </summary>
        private static readonly DateTime DefaultTimeValue = DateTime.Now;

        private static readonly DependencyProperty TimeFormatProperty
            = DependencyProperty.Register(
               "TimeFormat", typeof(string), typeof(DateTimePicker));

        /// <summary>
        /// The default value does not raise OnTimeValueChanged, so the text block is not filled
        /// from it until TimeValue is set or Loaded copies StartValue.
        /// </summary>
        private static readonly DependencyProperty TimeValueProperty
            = DependencyProperty.Register(
               "TimeValue",
               typeof(DateTime),
               typeof(DateTimePicker),
               new PropertyMetadata(
                   DefaultTimeValue,
                   OnTimeValueChanged));

        /// <summary>
        /// DateTime.MinValue serves as the "not set" value that UserControl_Loaded checks before
        /// writing the text.
        /// </summary>
        private static readonly DependencyProperty StartValueProperty
            = DependencyProperty.Register(
               "StartValue",
               typeof(DateTime),
               typeof(DateTimePicker),
               new PropertyMetadata(
                   DateTime.MinValue, OnStartValueChanged));

        /// <summary>
        /// There is no change callback; EndValue is read only when the popup is opened and is
        /// handed to DateTimeView.
        /// </summary>
        private static readonly DependencyProperty EndValueProperty
            = DependencyProperty.Register(
               "EndValue",
               typeof(DateTime),
               typeof(DateTimePicker),
               new PropertyMetadata(
                   DateTime.MinValue));

        private static void OnStartValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = (d as DateTimePicker);
            if (p == null) return;
            // This goes through the TimeValue setter, so OnTimeValueChanged refreshes the text; if
            // StartValue equals the current TimeValue, no change is raised.
            p.TimeValue = p.StartValue;
        }

        /// <summary>
        ///     构造函数
        /// </summary>
        public DateTimePicker()
        {
            InitializeComponent();
            Loaded += UserControl_Loaded;
        }

        public DateTimePicker(string txt)
            : this()
        {
        }

        /// <summary>
        ///     确认按钮事件
        ///     弹出DateTime选择控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void iconButton1_Click(object sender, RoutedEventArgs e)
        {
            // The popup is closed before its child is replaced, so each click shows a fresh view
            // built from the current values.
            if (PopChioce.IsOpen)
            {
                PopChioce.IsOpen = false;
            }

            var tmview = new DateTimeView(TimeTxtBlock.Text, TimeFormat, StartValue, EndValue);
            tmview.DateTimeOK += delegate(string dateTimeStr)
                                     {
                                         // Convert.ToDateTime parses with the current culture and
                                         // throws on text it cannot parse.
                                         TimeValue = Convert.ToDateTime(dateTimeStr);
                                         PopChioce.IsOpen = false;
                                     };
            PopChioce.Child = tmview;
            PopChioce.IsOpen = true;
        }

        /// <summary>
        ///     用户控件加载事件
        ///     为textblock赋值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // With StartValue still at MinValue, the text keeps whatever OnTimeValueChanged last
            // wrote.
            if (StartValue != DateTime.MinValue)
            {
                TimeTxtBlock.Text = StartValue.ToString(TimeFormat);
            }
        }

        /// <summary>
        ///     时间格式
        ///     为TimeValue的显示格式
        /// </summary>
        /// <value>The TimeFormat.</value>
        public string TimeFormat
        {
            get { return (string)GetValue(TimeFormatProperty); }
            set { SetValue(TimeFormatProperty, value); }
        }


        /// <summary>
        ///     时间值
        ///     为控件TimeTxtBlock.Text的访问器
        /// </summary>
        /// <value>The TimeValue.</value>
        public DateTime TimeValue
        {
            get { return (DateTime)GetValue(TimeValueProperty); }
            set { SetValue(TimeValueProperty, value); }
        }

        /// <summary>
        ///     时间开始值
        ///     为控件选择的时间最小值
        /// </summary>
        /// <value>The StartValue.</value>
        public DateTime StartValue
        {
            get { return (DateTime)GetValue(StartValueProperty); }
            set { SetValue(StartValueProperty, value); }
        }

        /// <summary>
        ///     时间结束值
        ///     为控件选择的时间最大值
        /// </summary>
        /// <value>The EndValue.</value>
        public DateTime EndValue
        {
            get { return (DateTime)GetValue(EndValueProperty); }
            set { SetValue(EndValueProperty, value); }
        }

        private static void OnTimeValueChanged(
           DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = (d as DateTimePicker);
            if (p == null) return;
            // A null TimeFormat makes DateTime.ToString use the general "G" pattern of the current
            // culture.
            p.TimeTxtBlock.Text = p.TimeValue.ToString(p.TimeFormat);
        }

        /// <summary>
        ///     弹出框打开或关闭事件
        ///     弹出时选中边框颜色为选中时颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopChioceIsOpenChanged(object sender, EventArgs e)
        {
            // SetResourceReference keeps the brush tied to the named resource, so later changes to
            // "CheckedBrush" or "NormalBrush" show up. It also replaces any brush assigned through
            // TitleBorderBrush whenever the popup opens or closes.
            MyBorder.SetResourceReference(
               Control.BorderBrushProperty, PopChioce.IsOpen ? "CheckedBrush" : "NormalBrush");
        }

        /// <summary>
        /// A plain property passing straight through to MyBorder, not a dependency property, so it
        /// cannot be a binding target.
        /// </summary>
        public Brush TitleBorderBrush
        {
            get
            {
                return MyBorder.BorderBrush;
            }
            set
            {
                MyBorder.BorderBrush = value;
            }
        }

        /// <summary>
        /// Passes straight through to MyBorder's thickness; unlike the brush, it is not reset when
        /// the popup opens or closes.
        /// </summary>
        public Thickness TitleBorderThickness
        {
            get
            {
                return MyBorder.BorderThickness;
            }
            set
            {
                MyBorder.BorderThickness = value;
            }
        }

    }
}
