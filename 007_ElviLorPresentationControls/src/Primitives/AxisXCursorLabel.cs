/*
 * Half-transparent red rounded box, 140 by 200, around a black inner border that holds a
 * red-backed text block. Hit testing is off on both the label and the inner border, so pointer
 * events reach whatever lies beneath. Reset clears the text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ElviLor.Presentation.Controls.Primitives
{
    public sealed class AxisXCursorLabel : Border
    {
        private TextBlock _timeTb;

        public void Reset()
        {
            _timeTb.Text = string.Empty;
        }

        public AxisXCursorLabel()
        {
            _timeTb = new TextBlock();
            _timeTb.Background = new SolidColorBrush(Colors.Red);

            var child = new Border()
                        {
                            Background = new SolidColorBrush(Colors.Black), 
                            CornerRadius = new CornerRadius(2), 
                            Opacity = 1, 
                            IsHitTestVisible = false,
                            Child = _timeTb
                        };

            IsHitTestVisible = false;
            BorderBrush = new SolidColorBrush(Colors.Red);
            BorderThickness = new Thickness(1);
            Background = new SolidColorBrush(Colors.Red);
            CornerRadius = new CornerRadius(5);
            // The 0.5 opacity applies to the whole label, including the inner border and the text.
            Opacity = 0.5;

            Width = 140;
            Height = 200;

            Child = child;
        }
    }
}
