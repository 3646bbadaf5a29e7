using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ElviLor.Infrastructure.Interfaces;

namespace ElviLor.Presentation.Controls.Primitives
{
    /// <summary>
    /// The quote grids' DataGrid. Its look comes from the implicit style in the theme's DataGrid
    /// dictionary. A DataContext that is an IDisplayColumnGenerator gives the columns: one text
    /// column a descriptor, sorted by its property, its text (and, where the colour may change,
    /// its foreground) through the descriptor's converter.
    /// </summary>
    public class CustomDataGrid : DataGrid
    {
        public CustomDataGrid()
        {
            DataContextChanged += (sender, e) => GenerateColumns(e.NewValue as IDisplayColumnGenerator);
        }

        private void GenerateColumns(IDisplayColumnGenerator generator)
        {
            if (generator == null)
                return;
            AutoGenerateColumns = false;
            Columns.Clear();
            foreach (var descriptor in generator.GenerateColumns())
            {
                var column = new DataGridTextColumn
                {
                    Header = descriptor.Description,
                    Binding = new Binding(descriptor.PropertyName) { Converter = descriptor.Converter },
                    SortMemberPath = descriptor.PropertyName,
                    CanUserSort = descriptor.CanSort
                };
                if (descriptor.CanChangeColor && descriptor.Converter != null)
                {
                    var style = new Style(typeof(TextBlock));
                    style.Setters.Add(new Setter(TextBlock.ForegroundProperty,
                        new Binding(descriptor.PropertyName) { Converter = descriptor.Converter, ConverterParameter = "Color" }));
                    column.ElementStyle = style;
                }
                Columns.Add(column);
            }
        }
    }
}
