/*
 * Edits a time of day in three template text boxes, one each for hours, minutes and seconds, plus
 * up and down buttons. Each box accepts only digit keys and the arrow keys. Digits go through
 * KeyDownCore, which appends while the value fits under the cap and otherwise restarts from the
 * typed digit. The arrows and the buttons step whichever box has keyboard focus, wrapping at 24 or
 * 60. The Hour, Minute and Second properties keep their own values; nothing shown here links them
 * to the boxes' text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ElviLor.Presentation.Controls.Primitives
{
    public class TimeEditer : Control
    {
        /// <summary>
        /// The default comes from the clock once, when the class is first loaded, and is shared by
        /// every instance.
        /// </summary>
        public static readonly DependencyProperty HourProperty = DependencyProperty.Register("Hour", typeof(string), typeof(TimeEditer), new PropertyMetadata(DateTime.Now.Hour.ToString()));
        public static readonly DependencyProperty MinuteProperty = DependencyProperty.Register("Minute", typeof(string), typeof(TimeEditer), new PropertyMetadata(DateTime.Now.Minute.ToString()));
        public static readonly DependencyProperty SecondProperty = DependencyProperty.Register("Second", typeof(string), typeof(TimeEditer), new PropertyMetadata(DateTime.Now.Second.ToString()));

        public string Hour
        {
            get { return (string)GetValue(HourProperty); }
            set { SetValue(HourProperty, value); }
        }

        public string Minute
        {
            get { return (string)GetValue(MinuteProperty); }
            set { SetValue(MinuteProperty, value); }
        }

        public string Second
        {
            get { return (string)GetValue(SecondProperty); }
            set { SetValue(SecondProperty, value); }
        }

        private TextBox _txthour;
        public TextBox TxtHour
        {
            get { return _txthour; }
            set { _txthour = value; }
        }

        private TextBox _txtminute;
        public TextBox TxtMinute
        {
            get { return _txtminute; }
            set { _txtminute = value; }
        }

        private TextBox _txtsecond;
        public TextBox TxtSecond
        {
            get { return _txtsecond; }
            set { _txtsecond = value; }
        }

        private ButtonBase _btndecrease;
        public ButtonBase BtnDecrease
        {
            get { return _btndecrease; }
            set { _btndecrease = value; }
        }

        private ButtonBase _btnincrease;
        public ButtonBase BtnIncrease
        {
            get { return _btnincrease; }
            set { _btnincrease = value; }
        }


        public TimeEditer() { }


        /// <summary>
        /// Template parts are found by name, and each group of handlers is attached only if every
        /// part in that group is found.
        /// </summary>
        public override void OnApplyTemplate()
        {

            base.OnApplyTemplate();

            BtnIncrease = Template.FindName("PART_UP", this) as ButtonBase;
            BtnDecrease = Template.FindName("PART_DOWN", this) as ButtonBase;

            TxtHour = Template.FindName("PART_TXTHOUR", this) as TextBox;
            TxtMinute = Template.FindName("PART_TXTMINUTE", this) as TextBox;
            TxtSecond = Template.FindName("PART_TXTSECOND", this) as TextBox;

            if (BtnDecrease != null && BtnIncrease != null)
            {
                BtnIncrease.Click += BtnIncrease_Click;
                BtnDecrease.Click += BtnDecrease_Click;
            }

            if (TxtHour != null && TxtMinute != null && TxtSecond != null)
            {
                TxtHour.PreviewTextInput += Timer_PreviewInput;
                TxtHour.PreviewKeyDown += TxtHour_PreviewKeyDown;
                TxtHour.LostFocus += TxtHour_LostFocus;

                TxtMinute.PreviewTextInput += Timer_PreviewInput;
                // Minutes reuse the seconds handler, which caps typed values at 59.
                TxtMinute.PreviewKeyDown += TxtSecond_PreviewKeyDown;
                TxtMinute.LostFocus += TxtHour_LostFocus;


                TxtSecond.PreviewTextInput += Timer_PreviewInput;
                TxtSecond.PreviewKeyDown += TxtSecond_PreviewKeyDown;
                TxtSecond.LostFocus += TxtHour_LostFocus;
            }
        }

        /// <summary>
        /// Widens a single digit to two when a box loses focus, so "7" becomes "07"; empty or
        /// longer text is left alone.
        /// </summary>
        private void TxtHour_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box != null)
            {
                if (box.Text.Length == 1)
                {
                    box.Text = box.Text.PadLeft(2, '0');
                }
            }
        }

        /// <summary>
        /// Blocks any input that contains a character other than a digit, '.' or '-'.
        /// </summary>
        private void Timer_PreviewInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9.-]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Maps both the top-row and the numpad digit keys (20 keys in all) to the digit they type.
        /// </summary>
        private static Dictionary<Key, string> KeyMap = new Dictionary<Key, string>(24)
            {{Key.NumPad0,"0"},{Key.NumPad1,"1"},{Key.NumPad2,"2"},{Key.NumPad3,"3"},{Key.NumPad4,"4"},{Key.NumPad5,"5"},
            {Key.NumPad6,"6"},{Key.NumPad7,"7"},{Key.NumPad8,"8"},{Key.NumPad9,"9"},{Key.D0,"0"},{Key.D1,"1"},
            {Key.D2,"2"},{Key.D3,"3"},{Key.D4,"4"},{Key.D5,"5"},{Key.D6,"6"},{Key.D7,"7"},{Key.D8,"8"},{Key.D9,"9"}
        };

        private void TxtHour_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key is marked handled, so Backspace, Delete and similar keys do nothing in the
            // box; only the arrows and the mapped digits have an effect, through the code below.
            e.Handled = true;

            if (e.Key == Key.Up)
            {
                // The click handlers ignore both arguments and act on whichever box has focus, so
                // passing null is enough.
                BtnIncrease_Click(null, null);
                return;
            }

            if (e.Key == Key.Down)
            {
                BtnDecrease_Click(null, null);
                return;
            }

            if (!KeyMap.ContainsKey(e.Key))
            {
                return;
            }
            TextBox txtbox = sender as TextBox;
            // Hours are capped at 23.
            KeyDownCore(txtbox, e.Key, 23);
        }

        private void TxtSecond_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;

            if (e.Key == Key.Up)
            {
                BtnIncrease_Click(null, null);
                return;
            }

            if (e.Key == Key.Down)
            {
                BtnDecrease_Click(null, null);
                return;
            }

            if (!KeyMap.ContainsKey(e.Key))
            {
                return;
            }
            TextBox txtbox = sender as TextBox;
            KeyDownCore(txtbox, e.Key, 59);
        }

        /// <summary>
        /// Example with maxNum 23: "1" then 5 gives "15"; "2" then 5 gives "25", which exceeds 23,
        /// so the box becomes "5"; "07" parses to 7, which is above 2, so it becomes the new digit.
        /// Text "0" then 5 gives "5", because int.Parse drops the leading zero.
        /// </summary>
        private static void KeyDownCore(TextBox box, Key key, int maxNum)
        {
            if (box == null) return;
            string num = KeyMap[key];
            // Empty or non-numeric text is replaced by the digit alone.
            int txtnum;
            if (!int.TryParse(box.Text, out txtnum))
            {
                box.Text = num;
                return;
            }
            // A digit can be appended only if the current value is at most the cap's tens digit: 2
            // for 23, 5 for 59.
            int maxnum = maxNum / 10;

            if (txtnum <= maxnum)
            {
                string t = box.Text + num;

                if (int.Parse(t) > maxNum)
                {
                    box.Text = num;
                }
                else
                {
                    box.Text = int.Parse(t).ToString();
                }
            }

            else
            {
                box.Text = num;
            }
        }

        /// <summary>
        /// If no box has focus, the hour box gets focus first so that the step applies to hours.
        /// </summary>
        private void BtnIncrease_Click(object sender, RoutedEventArgs e)
        {
            if (!TxtHour.IsKeyboardFocusWithin && !TxtMinute.IsKeyboardFocusWithin && !TxtSecond.IsKeyboardFocusWithin)
            {
                TxtHour.Focus();
            }
            if (TxtHour.IsKeyboardFocusWithin)
            {
                SetTimeText(TxtHour, true, 24);
            }
            else if (TxtMinute.IsKeyboardFocusWithin)
            {
                SetTimeText(TxtMinute, true, 60);
            }
            else if (TxtSecond.IsKeyboardFocusWithin)
            {
                SetTimeText(TxtSecond, true, 60);
            }
        }

        private void BtnDecrease_Click(object sender, RoutedEventArgs e)
        {
            if (!TxtHour.IsKeyboardFocusWithin && !TxtMinute.IsKeyboardFocusWithin && !TxtSecond.IsKeyboardFocusWithin)
            {
                TxtHour.Focus();
            }

            if (TxtHour.IsKeyboardFocusWithin)
            {
                SetTimeText(TxtHour, false, 24);
            }
            else if (TxtMinute.IsKeyboardFocusWithin)
            {
                SetTimeText(TxtMinute, false, 60);
            }
            else if (TxtSecond.IsKeyboardFocusWithin)
            {
                SetTimeText(TxtSecond, false, 60);
            }
        }

        /// <summary>
        /// Text that does not parse counts as 0. Values wrap at both ends: hour "23" going up
        /// becomes 24, which reaches the cap, so it shows "00"; "00" going down becomes -1, so it
        /// shows "23". The result is always two digits.
        /// </summary>
        private void SetTimeText(TextBox txt, bool isIncrease = true, int maxNum = 60)
        {
            int num;
            int.TryParse(txt.Text, out num);
            if (isIncrease) num++; else num--;
            if (num >= maxNum) num = 0;
            if (num < 0) num = maxNum - 1;
            txt.Text = num.ToString("00");
        }
    }
}
