/*
 * Contract for info windows that can be reset through one method.
 */
namespace ElviLor.Presentation.Controls.Interfaces
{
    public interface IInfoWindow
    {
        void Reset();
    }
}
