using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Form = System.Windows.Forms.Form;
using FormBorderStyle = System.Windows.Forms.FormBorderStyle;
using NativeWindow = System.Windows.Forms.NativeWindow;
using WebBrowser = System.Windows.Forms.WebBrowser;

namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// Shows a Windows Forms WebBrowser over a WPF element: a borderless form owned by the
    /// element's window follows the element's place and size, and closes with the window.
    /// </summary>
    public class WebBrowserOverlay
    {
        private readonly FrameworkElement _placementTarget;
        private readonly Window _owner;
        private readonly Form _form;
        private readonly WebBrowser _webBrowser = new WebBrowser();

        /// <summary>
        /// 浏览器控件
        /// </summary>
        public WebBrowser WebBrowser
        {
            get { return _webBrowser; }
        }

        public WebBrowserOverlay(FrameworkElement placementTarget)
        {
            _placementTarget = placementTarget;
            // GetWindow finds the window that holds the target. A target not yet in a window has
            // none, and the overlay cannot be built for it.
            _owner = Window.GetWindow(placementTarget);
            if (_owner == null)
            {
                throw new ArgumentException("The placement target must be in a window.", "placementTarget");
            }

            _form = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                ShowInTaskbar = false,
                StartPosition = System.Windows.Forms.FormStartPosition.Manual
            };
            // Fill keeps the browser the size of the form, so sizing the form sizes the browser.
            _webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            _form.Controls.Add(_webBrowser);

            _owner.LocationChanged += (sender, e) => UpdatePlacement();
            _placementTarget.SizeChanged += (sender, e) => UpdatePlacement();
            // LayoutUpdated also catches moves inside the window that neither SizeChanged nor
            // LocationChanged report.
            _placementTarget.LayoutUpdated += (sender, e) => UpdatePlacement();
            // The form is closed with its owner, so it does not outlive the window.
            _owner.Closed += (sender, e) => _form.Close();

            // If the window is already loaded, Loaded will not fire again, so the form is shown at
            // once.
            if (_owner.IsLoaded)
            {
                ShowForm();
            }
            else
            {
                _owner.Loaded += (sender, e) => ShowForm();
            }
        }

        private void ShowForm()
        {
            // If the window has no HwndSource yet, the form is not shown, and UpdatePlacement does
            // nothing while the form stays hidden.
            var source = PresentationSource.FromVisual(_owner) as HwndSource;
            if (source == null)
            {
                return;
            }

            // The form is owned by the WPF window, so it stays above it and minimises with it.
            var owner = new NativeWindow();
            owner.AssignHandle(source.Handle);
            _form.Show(owner);
            // The owner is fixed when the form's window is created, so the wrapper can let go of
            // the WPF handle straight after Show.
            owner.ReleaseHandle();
            UpdatePlacement();
        }

        private void UpdatePlacement()
        {
            // PointToScreen throws when the target is not connected to a PresentationSource, so
            // placement waits until it is.
            if (!_form.Visible || PresentationSource.FromVisual(_placementTarget) == null)
            {
                return;
            }

            var topLeft = _placementTarget.PointToScreen(new Point());
            var toDevice = PresentationSource.FromVisual(_placementTarget).CompositionTarget.TransformToDevice;
            // PointToScreen already gives device pixels; the size is turned from DIPs to device
            // pixels to match. For example, 200 x 100 DIPs at 150% gives 300 x 150.
            var size = toDevice.Transform(new Point(_placementTarget.ActualWidth, _placementTarget.ActualHeight));
            var bounds = new System.Drawing.Rectangle((int)topLeft.X, (int)topLeft.Y, (int)size.X, (int)size.Y);
            // LayoutUpdated fires on every layout pass, so the form is moved only when its bounds
            // really change.
            if (_form.Bounds != bounds)
            {
                _form.Bounds = bounds;
            }
        }
    }
}
