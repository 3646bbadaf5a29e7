/*
 * Base view-model contract with change notification, a description, enabled and visible flags, and
 * read-only display text.
 */
using System.ComponentModel;

namespace ElviLor.Infrastructure.Interfaces
{
    public interface IViewModel : INotifyPropertyChanged
    {
        string Description { get; set; }
        bool IsEnabled { get; set; }
        bool IsVisible { get; set; }
        string Display { get; }
    }
}
