using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.ViewModels;


namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// Starts at 1, so a default value of 0 matches no paging command.
    /// </summary>
    public enum PagingEnumCommand
    {

        /// <summary>
        /// First，第一页
        /// </summary>
        First = 1,

        /// <summary>
        /// Pre， 上一页
        /// </summary>
        Prev,

        /// <summary>
        /// Next， 下一页
        /// </summary>
        Next,

        /// <summary>
        /// Last， 最后一页
        /// </summary>
        Last,

        /// <summary>
        /// Go， 指定页
        /// </summary>
        Go,
    }
}
