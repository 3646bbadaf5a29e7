using ElviLor.Infrastructure.ViewModels;
using System.Windows;

namespace ElviLor.Infrastructure.Interfaces
{
    /// <summary>
    /// Show is expected to follow BeforeWindowShow only when it returns false, with AfterWindowShow
    /// after display.
    /// </summary>
    public interface IWindow
    {
        event DependencyPropertyChangedEventHandler DataContextChanged;


        /// <summary>
        /// UI 开始显示前调用
        /// </summary>
        /// <returns> 为真则不继续调用show方法</returns>
        bool BeforeWindowShow();
        /// <summary>
        /// 生成视图模型
        /// </summary>
        /// <param name="dataContext"></param>
        void GenerateViewModel(object dataContext);

        /// <summary>
        /// UI显示结束后调用
        /// </summary>
        void AfterWindowShow();

        ViewModel ViewModel { get; }

        void Show();

        void Close();
    }
}
