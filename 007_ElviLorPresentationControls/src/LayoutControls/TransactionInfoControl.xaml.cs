/*
 * Updates the transaction detail grid and two chart surfaces in this WPF control. On every
 * skin-change event from the shared aggregator, it swaps the enter actions of the first
 * MultiDataTrigger in DetailGrid's row style for a BeginStoryboard that plays the application
 * resource "TransDetailStoryboard". A sealed style is first rebuilt by CopyStyle before it is
 * edited and assigned back. Any exception is logged, not rethrown. A size-changed handler sizes
 * both surfaces from the new height.
 */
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
            // The handler is subscribed at construction, so every published skin change reruns it.
            // The int payload is not read.
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>()
                .Subscribe(OnSetSkinChangeEvent);
        }

        private void OnSetSkinChangeEvent(int skin)
        {
            try
            {
                var rowStyle = DetailGrid.RowStyle;
                // A sealed style's collections cannot be modified, so a style already in use is
                // rebuilt by CopyStyle into an unsealed one first.
                if (rowStyle != null && rowStyle.IsSealed)
                    rowStyle = CopyStyle(rowStyle);
                // In a copy, this finds the rebuilt trigger, whose enter actions start empty and
                // can be changed.
                var storyboard = rowStyle.Triggers.FirstOrDefault(x => x is MultiDataTrigger)
                                           .EnterActions;
                if (storyboard == null)
                    return;
                // Clearing first keeps a single BeginStoryboard however many skin changes arrive.
                storyboard.Clear();
                var actions = new BeginStoryboard()
                {
                    Name = "Storyboard",
                    Storyboard = (Storyboard)Application.Current.TryFindResource("TransDetailStoryboard")
                };
                storyboard.Add(actions);
                // A style in use is sealed, so the copy is set only after its storyboard is added.
                DetailGrid.RowStyle = rowStyle;
            }
            catch (Exception e)
            {
                Logger.WriteLineError(e.ToString());
            }
        }

        private static Style CopyStyle(Style source)
        {
            var copy = new Style(source.TargetType, source.BasedOn) { Resources = source.Resources };
            foreach (var setter in source.Setters)
                copy.Setters.Add(setter);
            // Only the first MultiDataTrigger is rebuilt, the same one the caller finds with
            // FirstOrDefault. Every other trigger is added to the copy as the same object.
            var copied = false;
            foreach (var trigger in source.Triggers)
            {
                var multi = trigger as MultiDataTrigger;
                if (multi == null || copied)
                {
                    copy.Triggers.Add(trigger);
                    continue;
                }
                // Enter actions are left out so the caller can fill them.
                var fresh = new MultiDataTrigger();
                foreach (var condition in multi.Conditions)
                    fresh.Conditions.Add(condition);
                foreach (var setter in multi.Setters)
                    fresh.Setters.Add(setter);
                foreach (var action in multi.ExitActions)
                    fresh.ExitActions.Add(action);
                copy.Triggers.Add(fresh);
                copied = true;
            }
            return copy;
        }

        private void Surface_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var temp = e.NewSize.Height;
            if (temp < 0)
                return;
            // From 300 up the height caps at 300, and from 180 to 300 it follows the height (250
            // gives 250). Below 180 it is 200 scaled by 0.8, so each surface takes about 160.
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
