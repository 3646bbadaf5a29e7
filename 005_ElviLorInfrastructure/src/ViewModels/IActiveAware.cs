/*
 * Settable IsActive flag plus an IsActiveChanged event for listeners.
 */
using System;

namespace ElviLor.Infrastructure.ViewModels
{ 
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
