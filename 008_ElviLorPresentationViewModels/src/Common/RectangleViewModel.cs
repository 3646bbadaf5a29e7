/*
 * Captures the screen once at construction as a frozen background image, then tracks a rectangular
 * selection driven by pointer calls and cuts that region into a second image. Selection runs
 * StartSelect, repeated OnSelecting, then StopSelect. A finished rectangle is dragged with
 * StartMove and repeated Moving, and StopSelect also clears the drag anchor. SetSelectRect clips
 * and scales the rectangle and produces SelectImageSource. Both image setters ignore the same
 * reference and release the old BitmapImage's stream after the swap.
 */
using System;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.ViewModels;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Presentation.ViewModels.Common
{
    public class RectangleViewModel : ViewModel
    {
        private BitmapSource _mainBackground;
        private Rect _selectRect;
        private BitmapSource _selectImageSource;
        /// <summary>
        /// Set only between StartSelect and StopSelect; while it has a value, Moving refuses to
        /// move the rectangle.
        /// </summary>
        private Point? _startPoint;
        private Point? _startMovePoint;
        /// <summary>
        /// Rectangle location when the drag began; Moving adds the pointer offset to it.
        /// </summary>
        private Point _startMoveLocation;
        public BitmapSource MainBackground
        {
            get { return _mainBackground; }
            set
            {
                var oldValue = _mainBackground;
                // Without this check, reassigning the current image would close the stream of the
                // image still in use.
                if (ReferenceEquals(oldValue, value))
                {
                    return;
                }
                RaisePropertyIfChanged(ref _mainBackground, value, "MainBackground");
                TryDisposeOldImageSource(oldValue);
            }
        }

        public Rect SelectRect
        {
            get { return _selectRect; }
            set { RaisePropertyIfChanged(ref _selectRect, value, "SelectRect"); }
        }

        public BitmapSource SelectImageSource
        {
            get { return _selectImageSource; }
            set
            {
                var oldValue = _selectImageSource;
                if (ReferenceEquals(oldValue, value))
                {
                    return;
                }
                RaisePropertyIfChanged(ref _selectImageSource, value, "SelectImageSource");
                TryDisposeOldImageSource(oldValue);
            }
        }

        /// <summary>
        /// Bounds the cut in SetSelectRect; the setter raises no change notification.
        /// </summary>
        private Rect _clipRect;

        public Rect ClipRect
        {
            get
            {
                return _clipRect;
            }
            set
            {
                _clipRect = value;
            }
        }

        public RectangleViewModel()
        {
            using (var bmp = Utility.ScreenShot())
            {

                var bmpSource = bmp.ToBitmapSource(true, BitmapCacheOption.OnLoad);

            // Freezing makes the bitmap read-only so it can be used from threads other than the
            // one that created it.
            if(bmpSource.CanFreeze)
                bmpSource.Freeze();
                MainBackground = bmpSource;
            }
        }

        public void StartSelect(Point point)
        {
            _startPoint = point;
            SelectRect = new Rect(_startPoint.Value, new Size());
        }

        public void OnSelecting(Point current)
        {
            if (!_startPoint.HasValue)
            {
                return;
            }

            // A zero offset on either axis leaves SelectRect unchanged, so a purely horizontal or
            // vertical drag does not update it.
            var offset = current - _startPoint.Value;
            if (offset.Y == 0 || offset.X == 0)
            {
                return; 
            }
            
            // The left and top edges come from whichever point is smaller. For example, start
            // (100,50) and current (40,80) give offset (-60,30), so x=40, y=50, width 60, height
            // 30.
            var x = offset.X < 0 ? current.X : _startPoint.Value.X;
            var y = offset.Y < 0 ? current.Y : _startPoint.Value.Y;
            var rect = SelectRect;
            rect.X = x;
            rect.Y = y;
            rect.Width = Math.Abs(offset.X);
            rect.Height = Math.Abs(offset.Y);
            SelectRect = rect;
        }

        public void StopSelect()
        {
            _startPoint = null;
            _startMovePoint = null;
        }

        public void StartMove(Point point)
        {
            _startMovePoint = point;
            _startMoveLocation = SelectRect.Location;
        }

        public bool Moving(Point current)
        {
            // Returns true whenever a move is permitted, even before StartMove has set an anchor.
            var isNoArea = SelectRect.Size.Width == 0 || SelectRect.Size.Height == 0;
            if (isNoArea)
            {
                return false;
            }
            if (_startPoint.HasValue)
            {
                return false; //当前正在选择区域中，不允许选区移动
            }
            if (!_startMovePoint.HasValue)
            {
                return true;
            }
            // Point minus Point gives a Vector, which is added to the saved location. For example,
            // anchor (10,10), saved location (100,50) and current (30,25) give a new location of
            // (120,65).
            var moveOffset = current - _startMovePoint.Value + _startMoveLocation;
            var tmp = SelectRect;
            tmp.Location = moveOffset;
            SelectRect = tmp;
            return true;
        }

        public bool SetSelectRect()
        {
            if (SelectRect.Width <= 0 || SelectRect.Height <= 0)
            {
                return false;
            }
            TryDisposeOldImageSource(MainBackground);
            var clipRect = SelectRect;
            // Keeps the cut inside ClipRect.
            clipRect.Intersect(ClipRect);
            var dpi = Utility.GetSystemDpi(96);
            // Coordinates are multiplied by the returned factors before cutting. For example,
            // factors 1.5 turn (100,50,200,100) into (150,75,300,150).
            if (dpi.X != 1 || dpi.Y != 1)
            {
                clipRect.X *= dpi.X;
                clipRect.Y *= dpi.Y;
                clipRect.Width *= dpi.X;
                clipRect.Height *= dpi.Y;
            }
            var tmp = Utility.CutImage(MainBackground, clipRect);
            if (tmp.CanFreeze)
                tmp.Freeze();
            SelectImageSource = tmp;
            return true;
        }

        /// <summary>
        /// Acts only on a BitmapImage that has a StreamSource; any other image type is left as is.
        /// </summary>
        private static void TryDisposeOldImageSource(ImageSource source)
        {
            var bitmap = source as BitmapImage;
            if (bitmap == null)
            {
                return;
            }
            if (bitmap.StreamSource == null)
            {
                return;
            }
            bitmap.StreamSource.Close();
            bitmap.StreamSource.Dispose();
        }
    }
}
