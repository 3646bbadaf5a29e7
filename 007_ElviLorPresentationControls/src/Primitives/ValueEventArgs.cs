/*
 * Event arguments that carry a single value of any type T, readable and replaceable through Value.
 */
using System;

namespace ElviLor.Presentation.Controls.Primitives
{
    public class ValueEventArgs<T> : EventArgs
    {
        private T value;

        public ValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
