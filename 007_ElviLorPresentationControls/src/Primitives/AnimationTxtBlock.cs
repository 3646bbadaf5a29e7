/*
 * A TextBlock whose text colour briefly flashes and then settles on a themed colour. The themed
 * colour is the application resource named by ForegroundResourceName, and it is looked up again on
 * every skin change event. FlickerForeground sets the colour the flash starts from. Each change of
 * IsFlicker plays a 500 ms colour animation on the Foreground brush.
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

    public class AnimationTxtBlock : TextBlock
    {
        public static readonly DependencyProperty IsFlickerProperty =
            DependencyProperty.Register("IsFlicker", typeof(string), typeof(AnimationTxtBlock), new PropertyMetadata(null, OnFlickerChanged));

        /// <summary>
        /// Bindings set the dependency property without going through the CLR setter. This callback
        /// therefore reassigns IsFlicker through the setter, queued on the dispatcher, so that the
        /// animation starts. The first value, when OldValue is null, is only stored and no flash
        /// plays. Setting an equal value raises no further change, so this does not loop.
        /// </summary>
        private static void OnFlickerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var objs = obj as AnimationTxtBlock;
            if (objs == null)
            {
                return;
            }

            obj.Dispatcher.BeginInvoke((Action)delegate ()
            {
                if (e.NewValue is string )
                {
                    if (e.OldValue != null && e.OldValue != e.NewValue)
                    {
                        objs.IsFlicker = (string)e.NewValue;
                    }
                }
            });
        }

        public string IsFlicker
        {
            get
            {
                return (string)GetValue(IsFlickerProperty);
            }
            set
            {
                SetValue(IsFlickerProperty, value);

                // The animation needs an unfrozen Foreground, so a frozen one is replaced by a
                // clone.
                if (IsVisible)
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
                                         typeof(AnimationTxtBlock),
                                         new PropertyMetadata(null, OnFlickerForegroundChanged));

        /// <summary>
        /// Stores the new brush's colour as the animation's From colour; a null value or any brush
        /// that is not a SolidColorBrush leaves the start colour unchanged.
        /// </summary>
        private static void OnFlickerForegroundChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var block = obj as AnimationTxtBlock;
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
                                         typeof(AnimationTxtBlock),
                                         new PropertyMetadata(null, OnForegroundResourceNameChanged));

        /// <summary>
        /// Empty names are ignored; otherwise the named resource is applied at once through
        /// SetCurrentForeground, and the property keeps the name for later skin changes.
        /// </summary>
        private static void OnForegroundResourceNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var block = obj as AnimationTxtBlock;
            if (block == null)
            {
                return;
            }

            var newValue = e.NewValue as string;
            if (string.IsNullOrEmpty(newValue))
            {
                return;
            }

            if (string.IsNullOrEmpty(block.ForegroundResourceName))
            {
                block.ForegroundResourceName = block.Foreground.ToString();
            }
            else
            {
                block.ForegroundResourceName = newValue;
            }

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
        /// Shared by every flash of this instance. From and To start as white and black and are
        /// replaced by the FlickerForeground colour and the themed resource colour.
        /// FillBehavior.Stop drops the animated value after 500 ms, so the brush shows its base
        /// colour again.
        /// </summary>
        private readonly ColorAnimation _animation = new ColorAnimation(Colors.White, Colors.Black, TimeSpan.FromMilliseconds(500), FillBehavior.Stop) { AutoReverse = false };

        public AnimationTxtBlock()
        {
            // The handler runs on each skin change event. The immediate call applies the current
            // skin, which does nothing until ForegroundResourceName is set.
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(OnSetSkinChangeEvent);
            OnSetSkinChangeEvent(ClientConfig.CurrThemeSkin);
        }

        private void OnSetSkinChangeEvent(int obj)
        {
            SetCurrentForeground(this, ForegroundResourceName);
        }

        /// <summary>
        /// Looks up the named SolidColorBrush in application resources. If it is found, the control
        /// gets an unfrozen clone of it, and its colour becomes the animation's end colour. A
        /// missing name or resource leaves the current Foreground as it is. The old brush is frozen
        /// before it is replaced.
        /// </summary>
        private static void SetCurrentForeground(AnimationTxtBlock block, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            var res = Application.Current.TryFindResource(name) as SolidColorBrush;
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
