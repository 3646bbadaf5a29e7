using System;

namespace ElviLor.Infrastructure.Utilities
{
    /// <summary>
    ///     Describes configuration for automatic column generation
    /// </summary>
    public class ColumnGeneratorAttribute : Attribute
    {
        #region Public Properties

        /// <summary>
        ///     Header of the column
        /// </summary>
        public string DisplayHeader { get; set; }

        /// <summary>
        ///     Is the column visible by default
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        ///     Converter type to convert source value to display value
        /// </summary>
        public Type ConverterType { get; set; }

        /// <summary>
        ///     Is the column can be sortable
        /// </summary>
        public bool CanSort { get; set; }

        /// <summary>
        ///     Converter type to convert text in CellTextControl to source value
        /// </summary>
        public Type TextConverterType { get; set; }

        /// <summary>
        ///     Разрешает менять цвет текстового блока
        /// </summary>
        public bool CanChangeColor { get; set; }

        /// <summary>
        ///     Признак динамического свойства.
        /// </summary>
        public bool IsDynamicProperty { get; set; }

        /// <summary>
        ///     Can the cell be edited
        /// </summary>
        public bool EditAble { get; set; }

        /// <summary>
        ///     Is the column hidden by default (the opposite of IsVisible)
        /// </summary>
        public bool IsHidden
        {
            get { return !IsVisible; }
            set { IsVisible = !value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Only the header is required. The defaults give a visible, sortable column whose text
        /// colour may change, not dynamic, with no converters. Converters are passed as Type
        /// values, such as typeof(...), and stay null when omitted. The public setters also allow
        /// any value to be given as a named argument.
        /// </summary>
        public ColumnGeneratorAttribute(string displayHeader, Type converterType = null,
                                        bool isVisible = true, bool canSort = true, bool canChangeColor = true, bool isDynamicProperty = false, Type textConverterType = null)
        {
            // The header is stored as given, with no check for null or empty text.
            DisplayHeader = displayHeader;
            IsVisible = isVisible;
            TextConverterType = textConverterType;
            ConverterType = converterType;
            CanSort = canSort;
            CanChangeColor = canChangeColor;
            IsDynamicProperty = isDynamicProperty;
        }

        /// <summary>
        /// Header plus state: the cell is editable when enabled and not read-only; the other
        /// settings keep the defaults of the first constructor.
        /// </summary>
        public ColumnGeneratorAttribute(string displayHeader, bool enabled, bool isReadOnly, bool visible)
            : this(displayHeader, null, visible)
        {
            EditAble = enabled && !isReadOnly;
        }

        #endregion
    }
}
