/*
 * Base class for bindable models. All three raise helpers end in one PropertyChanged call, with
 * the property name supplied by the compiler, given by the caller, or read from a lambda
 * expression.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace ElviLor.Infrastructure.Models
{
    /// <summary>
    /// 属性变更通知基类
    /// </summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        /// <summary>
        /// 属性值改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性改变，不给名字时取调用者的属性名
        /// </summary>
        /// <param name="propertyName">属性名</param>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local means a handler removed on another thread between the
            // check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 通知属性改变，属性由表达式 () => Property 给出
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Example: RaisePropertyChanged(() => Price) raises the event for "Price".
            RaisePropertyChanged(ExtractPropertyName(propertyExpression));
        }

        /// <summary>
        /// 通知属性改变，不给名字时取调用者的属性名
        /// </summary>
        /// <param name="propertyName">属性名</param>
        protected void AutoRaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName on this method captures its own caller's name, which is then passed
            // on explicitly.
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// 从 () => Property 表达式中取属性名
        /// </summary>
        protected static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            var memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                // Only a direct member access is accepted: () => Price works, while () => Price +
                // 1 or a method call throws here.
                throw new ArgumentException("The expression is not a member access expression.", "propertyExpression");
            }
            return memberExpression.Member.Name;
        }
    }
}
