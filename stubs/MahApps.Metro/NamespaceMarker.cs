// Stand-in for MahApps.Metro: ElviLor imports the namespace MahApps.Metro but names no type in it;
// this internal marker only makes the namespace exist.
namespace MahApps.Metro
{
    internal static class NamespaceMarker
    {
    }
}
