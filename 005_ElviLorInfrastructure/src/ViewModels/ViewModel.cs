using System.Collections.Generic;
using System.Windows.Threading;
using ElviLor.Infrastructure.Models;

namespace ElviLor.Infrastructure.ViewModels
{
    /// <summary>
    /// viewmodel 基类
    /// </summary>
    public class ViewModel : NotificationObject
    {
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// 在创建它的线程（UI 线程）上记下该线程的 Dispatcher
        /// </summary>
        public ViewModel()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 创建该 viewmodel 的线程的 Dispatcher
        /// </summary>
        public Dispatcher Dispatcher
        {
            get { return _dispatcher; }
        }

        /// <summary>
        /// 值不同时才赋值并通知属性改变
        /// </summary>
        /// <returns>是否改变</returns>
        protected bool RaisePropertyIfChanged<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }
}
