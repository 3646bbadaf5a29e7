/*
 * A TextBlock that flashes its text colour whenever IsFlicker becomes true. The resting colour is
 * an application resource whose key is the current theme header, a hyphen and
 * ForegroundResourceName, and it is looked up again on every skin change. FlickerForeground gives
 * the colour the 500 ms animation starts from.
 */
namespace ElviLor.Presentation.Controls.Primitives
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using ElviLor.Infrastructure.Events;
    using ElviLor.Infrastructure.Events.CustomEvents;
    using ElviLor.Infrastructure.Utilities;


    public class FlickerTextBlock : TextBlock
    {
        public static readonly DependencyProperty IsFlickerProperty =
            DependencyProperty.Register("IsFlicker", typeof(bool), typeof(FlickerTextBlock), new PropertyMetadata(false, OnFlickerChanged));

        /// <summary>
        /// Bindings bypass the CLR setter, so the callback reassigns the value through the setter
        /// to start the animation. Dispatcher.Invoke runs it at once when called on the UI thread.
        /// The value is already stored, so the SetValue inside the setter raises no second change.
        /// </summary>
        private static void OnFlickerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            obj.Dispatcher.Invoke((Action)delegate ()
            {
                var block = obj as FlickerTextBlock;
                if (block != null && e.NewValue is bool)
                {
                    block.IsFlicker = (bool)e.NewValue;
                }
            });
        }

        public bool IsFlicker
        {
            get
            {
                return (bool)GetValue(IsFlickerProperty);
            }
            set
            {
                SetValue(IsFlickerProperty, value);
                // Only a true value on a visible control starts a flash; setting false stores the
                // value and lets any running flash finish.
                if (IsVisible && value)
                {
                    if (Foreground.IsFrozen)
                        Foreground = Foreground.Clone();
                    Foreground.BeginAnimation(SolidColorBrush.ColorProperty, _animation, HandoffBehavior.SnapshotAndReplace);
                }
            }
        }

        public static readonly DependencyProperty FlickerForegroundProperty =
            DependencyProperty.Register("FlickerForeground",
                                         typeof(SolidColorBrush),
                                         typeof(FlickerTextBlock),
                                         new PropertyMetadata(null, OnFlickerForegroundChanged));

        /// <summary>
        /// Copies the new brush's colour into the animation's From; null values and brushes that
        /// are not a SolidColorBrush are ignored.
        /// </summary>
        private static void OnFlickerForegroundChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var block = obj as FlickerTextBlock;
            if (block == null)
            {
                return;
            }

            var newValue = e.NewValue as SolidColorBrush;
            if (newValue == null)
                return;

            block.FlickerForeground = newValue;
            block._animation.From = newValue.Color;
        }

        public SolidColorBrush FlickerForeground
        {
            get
            {
                return (SolidColorBrush)GetValue(FlickerForegroundProperty);
            }
            set
            {
                SetValue(FlickerForegroundProperty, value);
            }
        }

        #region ForegroundResourceName

        public static readonly DependencyProperty ForegroundResourceNameProperty =
            DependencyProperty.Register("ForegroundResourceName",
                                         typeof(string),
                                         typeof(FlickerTextBlock),
                                         new PropertyMetadata(null, OnForegroundResourceNameChanged));

        /// <summary>
        /// Empty names are ignored; otherwise the themed resource for the name is applied at once.
        /// </summary>
        private static void OnForegroundResourceNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var block = obj as FlickerTextBlock;
            if (block == null)
            {
                return;
            }

            var newValue = e.NewValue as string;
            if (string.IsNullOrEmpty(newValue))
            {
                return;
            }

            block.ForegroundResourceName = newValue;
            SetCurrentForeground(block, newValue);
        }

        public string ForegroundResourceName
        {
            get
            {
                return (string)GetValue(ForegroundResourceNameProperty);
            }
            set
            {
                SetValue(ForegroundResourceNameProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// From and To begin as white and black and are replaced by the FlickerForeground colour
        /// and the resource colour; FillBehavior.Stop returns the brush to its base colour after
        /// each run.
        /// </summary>
        private readonly ColorAnimation _animation = new ColorAnimation(Colors.White, Colors.Black, TimeSpan.FromMilliseconds(500), FillBehavior.Stop) { AutoReverse = false };

        public FlickerTextBlock()
        {
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(OnSetSkinChangeEvent);
            // Applies the current skin at once; later skin change events repeat the lookup with
            // whatever name is set then.
            OnSetSkinChangeEvent(ClientConfig.CurrThemeSkin);
        }

        private void OnSetSkinChangeEvent(int obj)
        {
            SetCurrentForeground(this, ForegroundResourceName);
        }

        /// <summary>
        /// There is no empty-name check here, so a null name gives a key of the header and hyphen
        /// alone. The key is header + "-" + name: a name "Up" under header "H" looks up "H-Up". A
        /// missing resource leaves Foreground unchanged. Otherwise the old brush is frozen and
        /// replaced by an unfrozen clone, whose colour becomes the animation's end colour.
        /// </summary>
        private static void SetCurrentForeground(FlickerTextBlock block, string name)
        {
            var skin = ClientConfig.GetThemeHeader(ClientConfig.CurrThemeSkin) + "-";

            var res = Application.Current.TryFindResource(skin + name) as SolidColorBrush;
            if (res == null)
            {
                return;
            }

            if (block.Foreground.CanFreeze)
            {
                block.Foreground.Freeze();
            }
            block.Foreground = (SolidColorBrush)res.Clone();
            block._animation.To = res.Color;
        }
    }
}
