/*
 * A SciChart point marker that draws only the last point of its series as two concentric ellipses.
 * Its outer size and opacity pulse through a storyboard that loops with half-second pauses until
 * Dispose. Each property change is passed to an executor built around Callback, which invalidates
 * the parent chart surface on the UI thread. The storyboard, the Completed handler and the
 * disposed flag tie the loop to Dispose.
 */
using SciChart.Charting.Visuals.RenderableSeries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Drawing.Common;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ElviLor.Presentation.ViewModels.Common.SciChartCommon
{
    public class CustomEllipsePointMarker : BasePointMarker
    {
        /// <summary>
        /// Property changes raised before the constructor body runs find this null, which is why
        /// OnPropertyChanged checks it.
        /// </summary>
        private readonly LazyMergeExecutor lazyMergeExecutor = null;

        public CustomEllipsePointMarker()
        {
            lazyMergeExecutor = new LazyMergeExecutor(Callback, null, 120);

            //不透明度动画
            var opacityAnimation = new DoubleAnimation
            {
                From = 0.4,
                To = 0.1,
                AutoReverse = true,
                Duration = new Duration(TimeSpan.FromSeconds(1))
            };
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty));
            storyboard.Children.Add(opacityAnimation);
            //宽度动画
            var widthAnimation = new DoubleAnimation
            {
                From = 10,
                To = 18,
                AutoReverse = true,
                Duration = new Duration(TimeSpan.FromSeconds(1))
            };
            Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(WidthProperty));
            storyboard.Children.Add(widthAnimation);
            //高度动画
            var heightAnimation = new DoubleAnimation
            {
                From = 10,
                To = 18,
                AutoReverse = true,
                Duration = new Duration(TimeSpan.FromSeconds(1))
            };
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(HeightProperty));
            storyboard.Children.Add(heightAnimation);

            storyboard.Completed += Storyboard_Completed;
            // No target is set on the storyboard, so it animates this marker.
            BeginStoryboard(storyboard);
        }

        /// <summary>
        /// The pulse runs forward and back, pauses half a second on a pool thread, then restarts on
        /// the UI thread, looping until the marker is disposed.
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            // The pause runs on a pool thread so the UI thread is not blocked. The restart is
            // marshalled back with Dispatcher.Invoke, and disposed is checked after the wait
            // because Dispose may run during it.
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                System.Threading.Thread.Sleep(500);
                Dispatcher.Invoke(new Action(() =>
                {
                    if (!disposed)
                    {
                        BeginStoryboard(storyboard);
                    }
                }));
            });
        }

        readonly Storyboard storyboard = new Storyboard();

        /// <summary>
        /// Set only by Dispose and read on the UI thread before each restart.
        /// </summary>
        private bool disposed;

        protected override void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(lazyMergeExecutor == null)
            {
                return;
            }
            // The change details are ignored; each change simply triggers the executor.
            lazyMergeExecutor.Execute();
        }

        private void Callback(object state)
        {
            // Does nothing when RenderableSeries is not a BaseRenderableSeries.
            Dispatcher.Invoke(new Action(() =>
            {
                var series = RenderableSeries as BaseRenderableSeries;
                if (series != null)
                {
                    series.OnInvalidateParentSurface();
                }

            }));
        }

        public override void Draw(IRenderContext2D context, IEnumerable<Point> centers)
        {
            if(centers == null || centers.Count() <= 0)
            {
                return;
            }
            // Only the last center is drawn. The outer ellipse uses Fill at the animated Opacity
            // and Width/Height minus StrokeThickness, for example 18-1=17 at the pulse peak. The
            // inner dot uses the series Stroke with a fixed size of 6 minus StrokeThickness.
            var point = centers.Last();
            var outerEllipsePen = context.CreatePen(Fill, true, (float)StrokeThickness, Opacity, null, PenLineCap.Round);
            var outerEllipseBrush = context.CreateBrush(Fill, Opacity);
            context.DrawEllipse(outerEllipsePen, outerEllipseBrush, point, Width - StrokeThickness, Height - StrokeThickness);
            var innerEllipseBrush = context.CreateBrush(RenderableSeries.Stroke, 1);
            var innerEllipsePen = context.CreatePen(RenderableSeries.Stroke, true, (float)StrokeThickness, Opacity, null, PenLineCap.Round);
            context.DrawEllipse(innerEllipsePen, innerEllipseBrush, point, 6 - StrokeThickness, 6 - StrokeThickness);
        }


        public override void Dispose()
        {
            // The flag is set before unhooking so that a restart already queued sees it and stops
            // the loop.
            disposed = true;
            storyboard.Completed -= Storyboard_Completed;
            base.Dispose();
            lazyMergeExecutor.Dispose();
        }
    }
}
