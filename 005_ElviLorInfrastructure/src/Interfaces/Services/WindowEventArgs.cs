/*
 * Event data carrying the IWindow an event concerns, set only by the constructor.
 */
using System;

namespace ElviLor.Infrastructure.Interfaces.Services
{
    public class WindowEventArgs : EventArgs
    {
        public IWindow Window { get; private set; }
        public WindowEventArgs(IWindow window)
        {
            Window = window;
        }
    }
}
