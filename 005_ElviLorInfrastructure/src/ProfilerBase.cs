/*
 * Abstract base that holds a message, set once in a constructor and not changeable afterwards
 * through Message.
 */
namespace ElviLor.Infrastructure
{
    public abstract class ProfilerBase
    {
        string _message;
        public string Message
        {
            get { return _message; }
            private set { _message = value; }
        }


        public ProfilerBase(string message)
        {
            this.Message = message;
        }

        /// <summary>
        /// string.Format throws when a placeholder index has no matching argument.
        /// </summary>
        public ProfilerBase(string format, params object[] args)
        {
            this.Message = string.Format(format, args);
        }
    }
}
