namespace ElviLor.Infrastructure.Times
{
    /// <summary>
    /// 时间编辑器的值：时、分、秒文字
    /// </summary>
    public class TimeEditorValue
    {
        public TimeEditorValue(string hour, string minute, string second)
        {
            Hour = hour;
            Minute = minute;
            Second = second;
        }

        /// <summary>
        /// 时
        /// </summary>
        public string Hour { get; private set; }

        /// <summary>
        /// 分
        /// </summary>
        public string Minute { get; private set; }

        /// <summary>
        /// 秒
        /// </summary>
        public string Second { get; private set; }
    }
}
