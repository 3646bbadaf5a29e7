/*
 * Keeps a strong reference to a delegate, so the delegate's target object stays reachable for as
 * long as this reference is held.
 */
using System;

namespace ElviLor.Infrastructure.Events.Base
{
    /// <summary>
    /// 委托引用（强引用）
    /// </summary>
    public class DelegateReference : IDelegateReference
    {
        private readonly Delegate _delegate;

        /// <summary>
        /// 委托引用构造函数
        /// </summary>
        /// <param name="delegate">委托</param>
        public DelegateReference(Delegate @delegate)
        {
            // A null delegate is rejected at construction, so Target is never null.
            if (@delegate == null)
            {
                throw new ArgumentNullException("delegate");
            }
            _delegate = @delegate;
        }

        /// <summary>
        /// 获取引用的委托
        /// </summary>
        public Delegate Target
        {
            get { return _delegate; }
        }
    }
}
