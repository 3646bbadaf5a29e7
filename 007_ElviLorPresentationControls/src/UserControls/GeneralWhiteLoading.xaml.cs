/*
 * Shows a spinner of nine ellipses. When the control loads, they are placed around a circle, and a
 * timer then turns the spinner 36 degrees every 90 ms. The timer runs only while the control is
 * visible and stops when it is unloaded. The size properties read and write the named XAML
 * elements directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ElviLor.Presentation.Controls.UserControls
{
    public partial class GeneralWhiteLoading : UserControl
    {
        /// <summary>
        /// Ticks at ContextIdle priority on the control's dispatcher, so ticks can fall later than
        /// the 90 ms interval.
        /// </summary>
        readonly DispatcherTimer animationTimer;

        public bool IsShowLoadDes
        {
            get
            {
                return LoadDes.Visibility == Visibility.Visible;
            }
            set
            {
                LoadDes.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public double VBoxWidth
        {
            get { return LoadViewBox.Width; }
            set { LoadViewBox.Width = value; }
        }

        public double VBoxHeight
        {
            get { return LoadViewBox.Height; }
            set { LoadViewBox.Height = value; }
        }

        public double CvasWidth
        {
            get { return LoadCvas.Width; }
            set { LoadCvas.Width = value; }
        }

        public double CvasHeight
        {
            get { return LoadCvas.Height; }
            set { LoadCvas.Height = value; }
        }

        /// <summary>
        /// Only C0 is resized by PointWidth and PointHeight; the other ellipses keep their XAML
        /// size.
        /// </summary>
        public double PointWidth
        {
            get { return C0.Width; }
            set { C0.Width = value; }
        }

        public double PointHeight
        {
            get { return C0.Height; }
            set { C0.Height = value; }
        }

        public GeneralWhiteLoading()
        {
            InitializeComponent();
            animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, this.Dispatcher);
            animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 90);
        }

        private void Start()
        {
            // Start and Stop attach and detach the tick handler as a pair.
            animationTimer.Tick += HandleAnimationTick;
            animationTimer.Start();
        }

        private void Stop()
        {
            animationTimer.Stop();
            animationTimer.Tick -= HandleAnimationTick;
        }

        void HandleAnimationTick(object sender, EventArgs e)
        {
            // 36-degree steps give ten ticks per turn, and the modulo wraps the angle: 324 + 36
            // gives 0.
            SpinnerRotate.Angle = (SpinnerRotate.Angle + 36) % 360;
        }

        void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // π/5 is 36 degrees, the same as the rotation step; ellipses 0 to 8 fill nine of the
            // ten slots, starting at angle π and leaving one gap.
            double portion = Math.PI / 5;

            SetPosition(C0, Math.PI, 0, portion);
            SetPosition(C1, Math.PI, 1, portion);
            SetPosition(C2, Math.PI, 2, portion);
            SetPosition(C3, Math.PI, 3, portion);
            SetPosition(C4, Math.PI, 4, portion);
            SetPosition(C5, Math.PI, 5, portion);
            SetPosition(C6, Math.PI, 6, portion);
            SetPosition(C7, Math.PI, 7, portion);
            SetPosition(C8, Math.PI, 8, portion);
        }

        private void SetPosition(System.Windows.Shapes.Ellipse ellipse, double offset, double posOffSet, double step)
        {
            // Radius and centre offset are both CvasWidth / 2.4. For a width of 24 the radius is
            // 10, and C0 at angle π gets sin 0 and cos −1, so it sits at Left 10, Top 0.
            double left = CvasWidth / 2.4;
            
            ellipse.SetValue(Canvas.LeftProperty, left + Math.Sin(offset + posOffSet * step) * left);

            ellipse.SetValue(Canvas.TopProperty, left + Math.Cos(offset + posOffSet * step) * left);
        }

        void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            Stop();
        }

        void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the new IsVisible value, so the animation starts when the control is
            // shown and stops when it is hidden.
            bool value = (bool)e.NewValue;
            if (value) Start();
            else Stop();
        }
    }

}
