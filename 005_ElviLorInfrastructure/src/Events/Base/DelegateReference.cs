using System;
using System.Reflection;

namespace ElviLor.Infrastructure.Events.Base
{
    /// <summary>
    /// 委托引用：强引用，或对委托目标的弱引用
    /// </summary>
    public class DelegateReference : IDelegateReference
    {
        private readonly Delegate _delegate;
        private readonly WeakReference _weakTarget;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        /// <summary>
        /// 委托引用构造函数
        /// </summary>
        /// <param name="delegate">委托</param>
        /// <param name="keepReferenceAlive">true 时强引用委托，false 时只弱引用其目标</param>
        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null)
            {
                throw new ArgumentNullException("delegate");
            }
            if (keepReferenceAlive)
            {
                _delegate = @delegate;
            }
            else
            {
                _weakTarget = new WeakReference(@delegate.Target);
                _method = @delegate.Method;
                _delegateType = @delegate.GetType();
            }
        }

        /// <summary>
        /// 获取引用的委托，目标已被回收时为 null
        /// </summary>
        public Delegate Target
        {
            get
            {
                if (_delegate != null)
                {
                    return _delegate;
                }
                if (_method.IsStatic)
                {
                    return Delegate.CreateDelegate(_delegateType, null, _method);
                }
                object target = _weakTarget.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }
    }
}
