/*
 * Holds any object in its Data dependency property. Because it derives from Freezable, it can sit
 * in a resource dictionary and inherit a DataContext, letting bindings reach data from places
 * outside the visual tree.
 */
namespace ElviLor.Presentation.Controls.Common
{
    using System.Windows;

    /// <summary>
    /// 数据绑定数据传递类
    /// </summary>
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        /// <summary>
        /// 创建实例时被调用
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable requires this factory for cloning; it returns an empty proxy.
            return new BindingProxy();
        }

        /// <summary>
        /// 依赖属性
        /// </summary>
        public object Data
        {
            get
            {
                return this.GetValue(DataProperty);
            }

            set
            {
                this.SetValue(DataProperty, value);
            }
        }
    }
}
