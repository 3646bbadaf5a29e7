/*
 * Number entry control whose Value is a two-way dependency property coerced into the range Minimum
 * to Maximum and rounded to DecimalPlaces. User input reaches Value by two paths: ReadText parses
 * the template's text box on Return or focus loss, and Step, called from the buttons, the Up/Down
 * keys and the wheel, first commits any typed text and then adds or subtracts Increment. Every
 * write to Value passes through CoerceValue, and UpdateText writes the result back into the box,
 * so text and value agree after each commit. Changing Minimum, Maximum or DecimalPlaces coerces
 * the current Value again.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ElviLor.Presentation.Controls.Primitives
{
    /// <summary>
    /// A number box with up and down buttons. Value stays within Minimum and Maximum and is
    /// rounded to DecimalPlaces; the buttons, the Up/Down keys and the mouse wheel step it by
    /// Increment. Tail is the unit the template shows after the number.
    /// </summary>
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_Up", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_Down", Type = typeof(ButtonBase))]
    public class NumericUpDown : Control
    {
        /// <summary>
        /// Two-way by default, so a bound view-model property receives the coerced value, not the
        /// raw one typed or stepped to.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        /// <summary>
        /// The defaults span the whole double range, so the value is limited only by a bound that
        /// is set.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(NumericUpDown),
                new PropertyMetadata(double.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(NumericUpDown),
                new PropertyMetadata(double.MaxValue, OnRangeChanged));

        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(double), typeof(NumericUpDown), new PropertyMetadata(1d));

        public static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericUpDown),
                new PropertyMetadata(0, OnRangeChanged));

        public static readonly DependencyProperty TailProperty =
            DependencyProperty.Register("Tail", typeof(string), typeof(NumericUpDown), new PropertyMetadata(string.Empty));

        private TextBox _textBox;
        private ButtonBase _upButton;
        private ButtonBase _downButton;


        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// 步长
        /// </summary>
        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        /// <summary>
        /// 小数位数
        /// </summary>
        public int DecimalPlaces
        {
            get { return (int)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Tail
        {
            get { return (string)GetValue(TailProperty); }
            set { SetValue(TailProperty, value); }
        }

        /// <summary>
        /// Every part is optional.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Handlers on the parts of a previous template are removed before the new parts are
            // looked up, so a template applied again does not leave the old ones firing.
            if (_textBox != null)
            {
                _textBox.LostKeyboardFocus -= TextBox_LostKeyboardFocus;
                _textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
            }
            if (_upButton != null)
            {
                _upButton.Click -= UpButton_Click;
            }
            if (_downButton != null)
            {
                _downButton.Click -= DownButton_Click;
            }

            _textBox = GetTemplateChild("PART_TextBox") as TextBox;
            _upButton = GetTemplateChild("PART_Up") as ButtonBase;
            _downButton = GetTemplateChild("PART_Down") as ButtonBase;

            if (_textBox != null)
            {
                _textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
                _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            }
            if (_upButton != null)
            {
                _upButton.Click += UpButton_Click;
            }
            if (_downButton != null)
            {
                _downButton.Click += DownButton_Click;
            }
            // Shows the current Value in the new text box, which otherwise keeps the template's
            // text until the next change.
            UpdateText();
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // The wheel steps only while the control has keyboard focus, and marking it handled
            // stops a surrounding scroll viewer from scrolling as well.
            if (IsKeyboardFocusWithin)
            {
                Step(e.Delta > 0 ? 1 : -1);
                e.Handled = true;
            }
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            Step(1);
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            Step(-1);
        }

        private void Step(int direction)
        {
            // Committing the text first makes a step start from what was typed: with Value 2, text
            // 4 and Increment 1, Up gives 5, not 3.
            ReadText();
            Value = Value + direction * Increment;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    Step(1);
                    e.Handled = true;
                    break;
                case Key.Down:
                    Step(-1);
                    e.Handled = true;
                    break;
                // Return commits the text but is left unhandled, so the key still reaches later
                // handlers.
                case Key.Return:
                    ReadText();
                    break;
            }
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ReadText();
        }

        /// <summary>
        /// Takes a number typed into the box; other text is replaced by the current value.
        /// </summary>
        private void ReadText()
        {
            if (_textBox == null)
            {
                return;
            }

            double typed;
            // Parsing follows the current culture's decimal separator; text that is no number
            // leaves Value unchanged.
            if (double.TryParse(_textBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out typed))
            {
                Value = typed;
            }
            // Always rewritten, because when the parsed number coerces to the Value already held
            // no change callback runs and the box would keep the typed text: with Maximum 10 and
            // Value 10, typing 12 still ends up showing 10.
            UpdateText();
        }

        private void UpdateText()
        {
            if (_textBox != null)
            {
                // F formats with a fixed count of decimals; a negative DecimalPlaces is shown as
                // F0.
                _textBox.Text = Value.ToString("F" + Math.Max(0, DecimalPlaces), CultureInfo.CurrentCulture);
            }
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var control = (NumericUpDown)d;
            var value = (double)baseValue;
            // Minimum is applied before Maximum, so if Minimum is above Maximum the value ends at
            // Maximum.
            if (value < control.Minimum)
            {
                value = control.Minimum;
            }
            if (value > control.Maximum)
            {
                value = control.Maximum;
            }
            var places = control.DecimalPlaces;
            // Math.Round accepts only 0 to 15 digits and throws outside them, so other
            // DecimalPlaces skip rounding; with 1 place, 3.46 becomes 3.5.
            if (places >= 0 && places <= 15)
            {
                value = Math.Round(value, places);
            }
            return value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown)d).UpdateText();
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (NumericUpDown)d;
            // Re-runs the coercion on the current value so a new bound or precision takes effect
            // at once; UpdateText covers the case where Value stays the same but the number of
            // decimals shown changes.
            control.CoerceValue(ValueProperty);
            control.UpdateText();
        }
    }
}
