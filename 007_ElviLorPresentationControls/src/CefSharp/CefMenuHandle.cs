/*
 * Context-menu handler for CefSharp browsers that suppresses the page's right-click menu.
 * OnBeforeContextMenu clears every entry from the model, and the remaining callbacks return false
 * or do nothing. CefSharp's default handling therefore runs with an empty menu.
 */
using System.Security.Principal;
using System.Windows;
using CefSharp;
namespace ElviLor.Presentation.Controls.CefSharp
{
    public class CefMenuHandle : IContextMenuHandler
    {
        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            model.Clear();
        }

        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            // False means the command is not handled here.
            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
        }

        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            // False leaves showing the menu to CefSharp, which now has no entries.
            return false;
        }

    }
}
