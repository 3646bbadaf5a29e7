/*
 * Code-behind for a layout view that rounds the corners of a tab header panel by clipping the
 * panel to its current size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    /// <summary>
    /// AStockTransaction.xaml 的交互逻辑
    /// </summary>
    public partial class AStockTransaction
    {
        public AStockTransaction()
        {
            InitializeComponent();
        }

        private void IndexTabControlHeaderPanel_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes that arrive before the control has loaded are skipped, so no clip is
            // set.
            if (!this.IsLoaded)
                return;
            var uiElement = sender as UIElement;
            if (uiElement != null)
                uiElement.Clip = new RectangleGeometry(new Rect(new Point(), e.NewSize), 2d, 2d);
        }
    }
}
