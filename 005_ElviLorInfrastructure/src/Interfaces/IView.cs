/*
 * Describes a view that exposes its ActivableViewModel and the WPF DataContextChanged event.
 */
using ElviLor.Infrastructure.ViewModels;
using System.Windows;

namespace ElviLor.Infrastructure.Interfaces
{
    public interface IView
    {
        event DependencyPropertyChangedEventHandler DataContextChanged;


        ActivableViewModel ViewModel { get; }
    }
}
