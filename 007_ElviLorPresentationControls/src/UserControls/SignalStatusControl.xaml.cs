/*
 * Five-bar signal indicator. The SignalCount dependency property, from 0 to 5, sets how many of
 * Signal1 through Signal5, counting from the first, get the green border style, and the rest get
 * the white one. Both styles are looked up from resources in the constructor and kept in static
 * fields shared by all instances. Changes are applied in the property-changed callback, and any
 * exception there is logged instead of thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ElviLor.Core;

namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// Interaction logic for SignalStatusControl.xaml
    /// </summary>
    public partial class SignalStatusControl
    {
        /// <summary>
        /// Default in the property metadata. WPF does not run the change callback for a default
        /// value, so the bars keep their initial styles until SignalCount is given a different
        /// value.
        /// </summary>
        private static readonly Int32 DefaultSignalCount = 5;

        private static readonly DependencyProperty SignalCountProperty =
             DependencyProperty.Register("SignalCount", typeof(int), typeof(SignalStatusControl),
                     new PropertyMetadata(DefaultSignalCount, OnSignalCountChanged));

        public int SignalCount
        {
            get { return (int)GetValue(SignalCountProperty); }
            set { SetValue(SignalCountProperty, value); }
        }

        /// <summary>
        /// Static, so each new instance overwrites these fields with its own TryFindResource
        /// result. A lookup that finds no resource stores null.
        /// </summary>
        private static Style greenStyle;
        private static Style whiteStyle;

        public SignalStatusControl()
        {
            InitializeComponent();
            greenStyle = (Style)TryFindResource("BorderStyle");
            whiteStyle = (Style)TryFindResource("WhiteBorderStyle");
        }

        private static void OnSignalCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as SignalStatusControl;
            if(control==null)
                return;
            try
            {
                // For example, SignalCount 3 makes Signal1 to Signal3 green and Signal4 and
                // Signal5 white. A value outside 0..5 matches no case and leaves every bar as it
                // was.
                switch (control.SignalCount)
                {
                    case 0:
                        control.Signal1.Style = whiteStyle;
                        control.Signal2.Style = whiteStyle;
                        control.Signal3.Style = whiteStyle;
                        control.Signal4.Style = whiteStyle;
                        control.Signal5.Style = whiteStyle;
                        break;
                    case 1:
                        control.Signal1.Style = greenStyle;
                        control.Signal2.Style = whiteStyle;
                        control.Signal3.Style = whiteStyle;
                        control.Signal4.Style = whiteStyle;
                        control.Signal5.Style = whiteStyle;
                        break;
                    case 2:
                        control.Signal1.Style = greenStyle;
                        control.Signal2.Style = greenStyle;
                        control.Signal3.Style = whiteStyle;
                        control.Signal4.Style = whiteStyle;
                        control.Signal5.Style = whiteStyle;
                        break;
                    case 3:
                        control.Signal1.Style = greenStyle;
                        control.Signal2.Style = greenStyle;
                        control.Signal3.Style = greenStyle;
                        control.Signal4.Style = whiteStyle;
                        control.Signal5.Style = whiteStyle;
                        break;
                    case 4:
                        control.Signal1.Style = greenStyle;
                        control.Signal2.Style = greenStyle;
                        control.Signal3.Style = greenStyle;
                        control.Signal4.Style = greenStyle;
                        control.Signal5.Style = whiteStyle;
                        break;
                    case 5:
                        control.Signal1.Style = greenStyle;
                        control.Signal2.Style = greenStyle;
                        control.Signal3.Style = greenStyle;
                        control.Signal4.Style = greenStyle;
                        control.Signal5.Style = greenStyle;
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }
    }
}
