/*
 * Metadata that DrawLineService reads from each annotation class: a numeric type, a tip text and
 * an icon string, plus three settable drawing options whose defaults the constructor sets.
 */
using System;

namespace ElviLor.Presentation.Controls.DrawLine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal class DrawLineAttribute : Attribute
    {
        public DrawLineAttribute(int lineType, string lineTip, string lineIcon)
        {
            this.LineType = lineType;
            this.LineTip = lineTip;
            this.LineIcon = lineIcon;
            // MaxFreeDraw starts at -1 and both flags start false; a class can change any of them
            // with named arguments on the attribute.
            this.MaxFreeDraw = -1;
            this.IsAttachBeginEnd = false;
            this.DirectEnd = false;
        }

        public int LineType { get; private set; }

        public string LineTip { get; private set; }

        public string LineIcon { get; private set; }

        /// <summary>
        /// 最大可以自由绘制的次候选
        /// </summary>
        public int MaxFreeDraw { set; get; }

        /// <summary>
        /// 自由画开始就得画第三个点
        /// </summary>
        public bool IsAttachBeginEnd { set; get; }

        /// <summary>
        /// 直接停下，任意点直接新建线
        /// </summary>
        public bool DirectEnd { set; get; }

    }
}
