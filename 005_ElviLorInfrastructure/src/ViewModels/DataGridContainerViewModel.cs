/*
 * Base view model for grid tabs: it builds grid columns by reflecting over the row type T's public
 * properties marked with ColumnGeneratorAttribute. It then orders those columns by the header
 * names in DisplayMemberList. Each non-null row selection is published as a contract-selection
 * event, and activation tracking comes from ActivableViewModel.
 */
using System;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Extensions;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Infrastructure.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Data;
    using System.Reflection;
    using Interfaces;

    /// <summary>
    /// The class constraint on T lets CurrentSelectItem compare a row with null and convert it with
    /// as.
    /// </summary>
    public abstract class DataGridContainerViewModel<T> : ActivableViewModel, IDisplayColumnGenerator where T: class
    {
        protected T _currentSelectItem;
        /// <summary>
        /// 显示字段Id列表
        /// 各派生类可通过Override来更改此集合，以实现动态修改表格的列
        /// </summary>
        public List<string> DisplayMemberList { get; protected set; }

        public abstract void LoadDisplayMemberList();

        /// <summary>
        /// Works in two passes: first it collects every annotated property of T, then it keeps and
        /// orders those entries by DisplayMemberList.
        /// </summary>
        public virtual List<IFiledAttribute> GenerateColumns()
        {
            var returnValue = new List<IFiledAttribute>();
            var propertyInfos = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            // A type with no public instance properties yields an empty list without
            // DisplayMemberList being read.
            if (propertyInfos.Length <= 0)
            {
                return returnValue;
            }

            FiledAttribute tempFiledAttribute = null;

            var filteredPropertyList = new List<FiledAttribute>();
            foreach (var tempPro in propertyInfos)
            {
                // Properties without ColumnGeneratorAttribute never become columns.
                var attri = Attribute.GetCustomAttribute(tempPro, typeof(ColumnGeneratorAttribute)) as ColumnGeneratorAttribute;
                if (attri == null)
                {
                    continue;
                }
                    // A fresh instance is made for each property, so entries in
                    // filteredPropertyList never share state.
                    tempFiledAttribute = new FiledAttribute();
                    tempFiledAttribute.Description = attri.DisplayHeader;
                    tempFiledAttribute.PropertyName = tempPro.Name;
                    tempFiledAttribute.Converter = ConverterCache.GetConverter(attri.ConverterType);
                    tempFiledAttribute.CanSort = attri.CanSort;
                    tempFiledAttribute.CanChangeColor = attri.CanChangeColor;
                    tempFiledAttribute.IsDynamicProperty = attri.IsDynamicProperty;
                    // TextConverter stays null when the attribute names no text converter type,
                    // while Converter is looked up in every case.
                    if (attri.TextConverterType != null)
                    {
                        tempFiledAttribute.TextConverter = ConverterCache.GetConverter(attri.TextConverterType);
                    }
                    filteredPropertyList.Add(tempFiledAttribute);
            }

            // Output order follows DisplayMemberList, not declaration order: with the list
            // ["B","A"] and headers A and B, the columns come out B then A. Names that match no
            // header are skipped, a repeated name adds the same entry twice, and a null list
            // throws here.
            foreach (var item in DisplayMemberList)
            {
                var memberName = item;
                var temp =
                    filteredPropertyList.FirstOrDefault(
                        x => x.Description == memberName);
                if (temp != null)
                {
                    returnValue.Add(temp);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Plain settable carrier for one column's metadata, built only by GenerateColumns.
        /// </summary>
        internal sealed class FiledAttribute : IFiledAttribute
        {
            public string Description { get; set; }
            public string PropertyName { get;  set; }
            public IValueConverter Converter { get;  set; }
            public bool CanSort { get;  set; }
            public bool CanChangeColor { get; set; }

            public bool IsDynamicProperty { get; set; }

            public IValueConverter TextConverter { get; set; }
        }

        /// <summary>
        /// A null (a grid clearing its selection while its list is replaced) keeps the last row
        /// selected; a row chosen is published to the trend views.
        /// </summary>
        public virtual T CurrentSelectItem
        {
            get { return _currentSelectItem; }
            set
            {
                if (value == null)
                    return;
                _currentSelectItem = value;
                RaisePropertyChanged(() => CurrentSelectItem);
                // as yields null when T does not implement IContent, so subscribers then receive
                // null; the event is published again even when the same row is set twice.
                EventAggregator.Instance.GetEvent<ContractSelectedChangedEvent>().Publish(value as IContent);
            }
        }
    }
}
