/*
 * Content control that offers two style slots, HeaderStyle and PanelStyle, as dependency
 * properties so they can be set, bound or styled from XAML. The StyleTypedProperty attributes
 * declare Grid and Border as their target types for designers. The constructor only loads the XAML
 * part.
 */
using System.Windows;
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Primitives
{
    [StyleTypedProperty(Property = "PanelStyle", StyleTargetType = typeof(Border))]
    [StyleTypedProperty(Property = "HeaderStyle", StyleTargetType = typeof(Grid))]
    public partial class BubblePanel : ContentControl
    {
        #region HeaderStyleProperty
        /// <summary>
        /// 获取或设置整个面板的头风格
        /// </summary>
        public Style HeaderStyle
        {
            // The value is read through the dependency property system, so it may come from a
            // local set, a binding or a style. It is null when nothing supplies one, because the
            // property is registered with a null default.
            get { return (Style)GetValue(HeaderStyleProperty); }
            set { SetValue(HeaderStyleProperty, value); }
        }

        /// <summary>
        /// 用来面板Header样式的依赖属性
        /// </summary>
        public static readonly DependencyProperty HeaderStyleProperty =
            DependencyProperty.Register("HeaderStyle", typeof(Style), typeof(BubblePanel),
            new PropertyMetadata(null));
        #endregion

        #region PanelStyleProperty
        /// <summary>
        /// 获取或设置面板的除标题之外的那部分的风格
        /// </summary>
        public Style PanelStyle
        {
            // Same pattern as HeaderStyle: PanelStyleProperty is also registered with a null
            // default, and the getter casts the stored value to Style.
            get { return (Style)GetValue(PanelStyleProperty); }
            set { SetValue(PanelStyleProperty, value); }
        }

        /// <summary>
        /// 用来面板Panel样式的依赖属性
        /// </summary>
        public static readonly DependencyProperty PanelStyleProperty =
            DependencyProperty.Register("PanelStyle", typeof(Style), typeof(BubblePanel),
            new PropertyMetadata(null));
        #endregion

        public BubblePanel()
        {
            InitializeComponent();
        }
    }
}
