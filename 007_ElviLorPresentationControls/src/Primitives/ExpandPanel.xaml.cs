/*
 * Decides whether a headered control should show its header by comparing the control's own actual
 * size with its content element's size limits. After initialization, a dispatcher callback sets
 * IsHeaderShow once, and every later render size change recomputes it. Orientation chooses which
 * dimension is tested. Both paths share GetIsShow and leave the flag unchanged when Content is not
 * a FrameworkElement.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using ElviLor.Infrastructure.Enums;

namespace ElviLor.Presentation.Controls.Primitives
{
    public partial class ExpandPanel : HeaderedContentControl
    {
        /// <summary>
        /// Flag the size checks write; it stays false until the first check runs or sets it.
        /// </summary>
        public static readonly DependencyProperty IsHeaderShowProperty =
            DependencyProperty.Register("IsHeaderShow", typeof(bool), typeof(ExpandPanel), new PropertyMetadata(false));

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(ExpandOrientation), typeof(ExpandPanel), new PropertyMetadata(ExpandOrientation.Height));

        public bool IsHeaderShow
        {
            get { return (bool) GetValue(IsHeaderShowProperty); }
            set { SetValue(IsHeaderShowProperty, value); }
        }

        public ExpandOrientation Orientation
        {
            get { return (ExpandOrientation) GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }


        public ExpandPanel()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Deferred to a Render-priority dispatcher callback instead of running now, before
            // layout has given the control its actual sizes.
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(SetIsHeaderShow));
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            OnSizeChanged(sizeInfo);
        }

        private void OnSizeChanged(SizeChangedInfo info)
        {
            // Size changes that arrive before initialization are ignored; the queued callback
            // handles the first evaluation.
            if (!IsInitialized)
                return;

            // None always shows the header, without looking at the content or at which dimension
            // changed.
            if (Orientation == ExpandOrientation.None)
                IsHeaderShow = true;
            else
            {
                if (!info.HeightChanged && !info.WidthChanged)
                    return;

                if (info.NewSize == info.PreviousSize)
                    return;

                var fe = Content as FrameworkElement;

                if (fe == null)
                    return;

                switch (Orientation)
                {
                    case ExpandOrientation.Height:
                        if (!info.HeightChanged)
                            return;

                        IsHeaderShow = GetIsShow(fe, true);
                        break;

                    case ExpandOrientation.Width:
                        if (!info.WidthChanged)
                            return;

                        IsHeaderShow = GetIsShow(fe, false);
                        break;

                    // Unlike the single-dimension cases, this recomputes whichever dimension
                    // changed, and the header shows if either test is true.
                    case ExpandOrientation.HeightOrWidth:
                        IsHeaderShow = GetIsShow(fe, true) || GetIsShow(fe, false);
                        break;
                }
            }
        }

        private void SetIsHeaderShow()
        {
            var fe = Content as FrameworkElement;

            if (fe == null)
                return;

            // There is no None case here, so with None the flag keeps its value until a size
            // change sets it true.
            switch (Orientation)
            {
                case ExpandOrientation.Height:
                    IsHeaderShow = GetIsShow(fe, true);
                    break;

                case ExpandOrientation.Width:
                    IsHeaderShow = GetIsShow(fe, false);
                    break;

                case ExpandOrientation.HeightOrWidth:
                    IsHeaderShow = GetIsShow(fe, true) || GetIsShow(fe, false);
                    break;
            }
        }

        /// <summary>
        /// Height mode compares this control's ActualHeight with the content's MinHeight, and width
        /// mode compares ActualWidth with the content's RenderSize.Width. Example: ActualHeight 80
        /// with MinHeight 120 returns true, so the header shows; at ActualHeight 150 it returns
        /// false.
        /// </summary>
        private bool GetIsShow(FrameworkElement fe, bool height)
        {
            if (height)
                return ActualHeight < fe.MinHeight;

            return ActualWidth < fe.RenderSize.Width;
        }
    }
}
