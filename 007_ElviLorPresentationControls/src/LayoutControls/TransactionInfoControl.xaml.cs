using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using ElviLor.Core;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    /// <summary>
    /// Interaction logic for TransactionInfoControl.xaml
    /// </summary>
    public partial class TransactionInfoControl
    {
        public TransactionInfoControl()
        {
            InitializeComponent();
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>()
                .Subscribe(OnSetSkinChangeEvent);
        }

        private void OnSetSkinChangeEvent(int skin)
        {
            try
            {
                // Only the first MultiDataTrigger on the detail grid's row style carries the
                // highlight animation. If the row style has none, FirstOrDefault yields null and
                // the EnterActions access throws, which the catch logs.
                var storyboard = DetailGrid.RowStyle.Triggers.FirstOrDefault(x => x is MultiDataTrigger)
                                           .EnterActions;
                if (storyboard == null)
                    return;
                // Clearing before adding keeps a single BeginStoryboard, so repeated skin changes
                // do not stack animations.
                storyboard.Clear();
                var actions = new BeginStoryboard()
                {
                    Name = "Storyboard",
                    Storyboard = (Storyboard)Application.Current.TryFindResource("TransDetailStoryboard")
                };
                storyboard.Add(actions);
            }
            catch (Exception e)
            {
                Logger.WriteLineError(e.ToString());
            }
        }

        private void Surface_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var temp = e.NewSize.Height;
            if (temp < 0)
                return;
            // Height is capped at 300, so a 450-high band still draws 300-high donuts.
            if (temp >= 300)
            {
                ShortDonutSurface.Height = 300;
                LongSountSurface.Height = 300;
                LongSountSurface.LayoutTransform = null;
                ShortDonutSurface.LayoutTransform = null;
            }
            else if (temp >= 180 && temp <= 300)
            {
                ShortDonutSurface.Height = temp;
                LongSountSurface.Height = temp;
                LongSountSurface.LayoutTransform = null;
                ShortDonutSurface.LayoutTransform = null;
            }
            else
            {
                ShortDonutSurface.Height = 200;
                LongSountSurface.Height = 200;
                LongSountSurface.LayoutTransform = new System.Windows.Media.ScaleTransform(0.8, 0.8,
                                                                                           0.5, 0.5);
                ShortDonutSurface.LayoutTransform = new System.Windows.Media.ScaleTransform(0.8, 0.8,
                                                                                            0.5, 0.5);
                Logger.WriteLineError("Surface_OnSizeChanged() height={0},width={1}", e.NewSize.Height, e.NewSize.Width);
            }
        }

    }
}
