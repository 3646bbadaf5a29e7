/*
 * A TextBlock that flashes when a numeric value in its ContractInfoModel data context changes.
 * Through the model's indexer it reads the current value under ValueName and the last seen value
 * under OldValueName, and compares them each time a binding updates the control. On a change it
 * plays a 500 ms animation from FromForeground to the themed colour named by
 * ToForegroundResourceName. Applying that colour, at construction, on a skin change or when the
 * name is set, is also what attaches the binding-update handler. So nothing flashes until a
 * resource name resolves.
 */
namespace ElviLor.Presentation.Controls.Primitives
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using ElviLor.Core;
    using ElviLor.Infrastructure.Events;
    using ElviLor.Infrastructure.Events.CustomEvents;
    using ElviLor.Infrastructure.Models.ContractModels;
    using ElviLor.Infrastructure.Utilities;

    public class FickerTxExpand : TextBlock
    {
        /// <summary>
        /// From and To start as white and black and are replaced by FromForeground's colour and the
        /// themed resource colour. FillBehavior.Stop returns the brush to its base colour when the
        /// 500 ms run ends.
        /// </summary>
        private readonly ColorAnimation _animation = new ColorAnimation(Colors.White, Colors.Black, TimeSpan.FromMilliseconds(500), FillBehavior.Stop) { AutoReverse = false };

        public FickerTxExpand()
        {
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(OnSetSkinChangeEvent);
            OnSetSkinChangeEvent(ClientConfig.CurrThemeSkin);
        }

        private void OnSetSkinChangeEvent(int obj)
        {
            SetCurrentForeground(this, ToForegroundResourceName);
        }


        #region OldValue委托名
        /// <summary>
        /// Name of the model entry that holds the last value seen, stored as a double.
        /// </summary>
        public static readonly DependencyProperty OldValueNameProperty =
            DependencyProperty.Register("OldValueName",
                                         typeof(string),
                                         typeof(FickerTxExpand), new PropertyMetadata(null));


        public string OldValueName
        {
            get
            {
                return (string)GetValue(OldValueNameProperty);
            }
            set
            {
                SetValue(OldValueNameProperty, value);
            }
        }
        #endregion

        #region MyRegion
        #region [ValueName] :

        /// <summary> 
        /// 依赖项属性
        /// </summary>
        public static readonly DependencyProperty ValueNameProperty =
            DependencyProperty.Register("ValueName",
                                         typeof(string),
                                         typeof(FickerTxExpand), new PropertyMetadata(null));

        /// <summary>
        /// Name of the model entry that holds the current value as a string, which may carry a
        /// leading sign.
        /// </summary>
        public string ValueName
        {
            get
            {
                return (string)GetValue(ValueNameProperty);
            }
            set
            {
                SetValue(ValueNameProperty, value);
            }
        }
        #endregion
        #endregion


        public static readonly DependencyProperty FromForegroundProperty =
            DependencyProperty.Register("FromForeground",
                                         typeof(SolidColorBrush),
                                         typeof(FickerTxExpand),
                                         new PropertyMetadata(null, OnFromForegroundChanged));

        /// <summary>
        /// Copies the new brush's colour into the animation's From; null values and brushes that
        /// are not a SolidColorBrush are ignored.
        /// </summary>
        private static void OnFromForegroundChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var block = obj as FickerTxExpand;
            if (block == null)
            {
                return;
            }

            var newValue = e.NewValue as SolidColorBrush;
            if (newValue == null)
            {
                return;
            }

            block.FromForeground = newValue;
            block._animation.From = newValue.Color;
        }

        public SolidColorBrush FromForeground
        {
            get
            {
                return (SolidColorBrush)GetValue(FromForegroundProperty);
            }
            set
            {
                SetValue(FromForegroundProperty, value);
            }
        }

        #region ToForegroundResourceName

        public static readonly DependencyProperty ToForegroundResourceNameProperty =
            DependencyProperty.Register("ToForegroundResourceName",
                                         typeof(string),
                                         typeof(FickerTxExpand),
                                         new PropertyMetadata(null, OnForegroundResourceNameChanged));

        /// <summary>
        /// Empty names are ignored; otherwise the named resource is applied at once and the handler
        /// is attached.
        /// </summary>
        private static void OnForegroundResourceNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var block = obj as FickerTxExpand;
            if (block == null)
            {
                return;
            }

            var newValue = e.NewValue as string;
            if (string.IsNullOrEmpty(newValue))
            {
                return;
            }

            if (string.IsNullOrEmpty(block.ToForegroundResourceName))
            {
                block.ToForegroundResourceName = block.Foreground.ToString();
            }
            else
            {
                block.ToForegroundResourceName = newValue;
            }

            SetCurrentForeground(block, newValue);
        }

        public string ToForegroundResourceName
        {
            get
            {
                return (string)GetValue(ToForegroundResourceNameProperty);
            }
            set
            {
                SetValue(ToForegroundResourceNameProperty, value);
            }
        }
        #endregion



        /// <summary>
        /// Handles Binding.TargetUpdated, which WPF raises only for bindings that set
        /// NotifyOnTargetUpdated. While the control is loaded, it compares the current value, with
        /// its sign removed, against the stored one. A stored 1.5 and new text "+1.6" give 1.6,
        /// which differs, so a visible control flashes and 1.6 is stored. A stored value of 0
        /// counts as the first value and is only stored. Before loading, the handler just records
        /// the parsed value so that later updates have something to compare against.
        /// </summary>
        public static void TargetUpdatedHandler(object o, DataTransferEventArgs e)
        {
            var element = o as FickerTxExpand;
            if (element == null)
            {
                return;
            }

            var contract = element.DataContext as ContractInfoModel;
            if (contract == null)
                return;

            if (element.IsLoaded)
            {
                try
                {
                    // The unboxing cast needs the entry to hold a boxed double, and the string
                    // cast needs a string; a mismatch or an unparsable number throws and is logged
                    // below.
                    double lastP = (double)contract[element.OldValueName];
                    // TrimStart removes only leading signs, so "-2.5" and "+2.5" both give 2.5,
                    // and a change of sign alone does not flash.
                    double p = Convert.ToDouble(((string)contract[element.ValueName]).TrimStart(new[] { '+', '-' }));

                    //第一次赋值
                    if (lastP == 0)
                    {
                        contract[element.OldValueName] = p;
                        return;
                    }

                    if (p != lastP)
                    {
                        if (element.IsVisible)
                        {
                            element.Dispatcher.BeginInvoke((Action)delegate
                            {
                                // SnapshotAndReplace replaces any flash still running, so rapid
                                // updates restart the 500 ms animation rather than queue it.
                                element.Foreground.BeginAnimation(SolidColorBrush.ColorProperty, element._animation, HandoffBehavior.SnapshotAndReplace);
                            });
                        }
                    }

                    contract[element.OldValueName] = p;

                }
                catch (Exception ex)
                {
                    Logger.WriteLineError(ex.Message);
                }
            }
            else
            {
                // TryParse is used here, so an empty or unparsable value is skipped without
                // throwing and the stored value stays as it was.
                var text = Convert.ToString(contract[element.ValueName]);
                double value;
                if (!string.IsNullOrEmpty(text) && double.TryParse(text.TrimStart(new[] { '+', '-' }), out value))
                {
                    contract[element.OldValueName] = value;
                }
            }
        }

        /// <summary>
        /// Applies the themed brush the same way as the other flicker controls and also registers
        /// the binding-update handler. Removing the handler before adding it keeps a single
        /// registration however many skin changes occur, because removal matches the same static
        /// method.
        /// </summary>
        private static void SetCurrentForeground(FickerTxExpand block, string name)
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
            block.RemoveHandler(Binding.TargetUpdatedEvent, new EventHandler<DataTransferEventArgs>(TargetUpdatedHandler));
            block.AddHandler(Binding.TargetUpdatedEvent, new EventHandler<DataTransferEventArgs>(TargetUpdatedHandler));

            block.Foreground = (SolidColorBrush)res.Clone();
            block._animation.To = res.Color;
        }
    }
}
