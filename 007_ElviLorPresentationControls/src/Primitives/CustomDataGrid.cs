using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Primitives
{
    /// <summary>
    /// The quote grids' DataGrid. Its look comes from the implicit style in the theme's DataGrid
    /// dictionary; the behaviour is the plain DataGrid's.
    /// </summary>
    public class CustomDataGrid : DataGrid
    {
    }
}
