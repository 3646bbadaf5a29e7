/*
 * Holds a display text, an integer value and an optional tag, apparently as one entry of a
 * list-style selection control.
 */
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Infrastructure.Utilities
{
    public  class EnumCombox
    {
        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        private int val;
        public int Value
        {
            get { return val; }
            set { val = value; }
        }
        private string tag;
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        public EnumCombox()
        {

        }

        /// <summary>
        /// The tag defaults to an empty string rather than null, so this constructor never leaves
        /// Tag null; the parameterless one does.
        /// </summary>
        public EnumCombox(string text, int value,string tag="")
        {
            this.Text = text;
            this.Value = value;
            this.Tag = tag;
        }
    }
}
