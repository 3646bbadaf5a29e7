/*
 * Code-behind for a ResourceDictionary; its constructor does nothing, so the dictionary's content
 * comes from its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ElviLor.Presentation.Controls.AutoUpdate
{
    public partial class AutoUpdateStyle : ResourceDictionary
    {
        public AutoUpdateStyle()
        {
        }
    }
}
