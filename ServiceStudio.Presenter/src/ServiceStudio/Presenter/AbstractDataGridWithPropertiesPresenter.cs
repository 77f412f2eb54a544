/*
 * Presents a data grid where each cell is backed by an IProperty, which derived classes supply
 * through GetProperty for a row and column pair. Edits, edit-type choice, error and warning
 * decoration, tooltips and dropdown values are all read from or written to that property. A new
 * cell value reaches the model only through ChangeProperty, which assigns the string to the
 * property's Value. The presenter also answers the properties-presenter interface with fixed
 * answers: no sparse mode, every property loaded and editable, and no object-based property lookup
 * or change.
 */
using System;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using ServiceStudio.Common.WeakReferences;
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter
{
    public abstract class AbstractDataGridWithPropertiesPresenter<ObjectType>: AbstractDataGridEditorPresenter<ObjectType>, IAbstractDataGridWithPropertiesPresenter<ObjectType>
    {
        public AbstractDataGridWithPropertiesPresenter(String id, IPresenter parentPresenter, MergeContext mergeContext, IDataGridView view) : base(id, parentPresenter, mergeContext, view)
        {
        }

        /// <summary>
        /// Rows stay in the order the derived presenter supplies them; the grid does not re-sort
        /// them.
        /// </summary>
        protected override Boolean AutoSortItems { get { return false; } }
        protected override Boolean IsEditionEnabled { get { return true; } }

        protected override void OnCellValueChanged(DataGridItem<ObjectType> row, DataGridColumn column, String newValue)
        {
            var property = GetProperty(row, column);
            ChangeProperty(property, newValue);
        }

        /// <summary>
        /// Unlike OnCellValueChanged, this skips the write when the text is unchanged. For example,
        /// opening a cell holding "10" and leaving it as "10" does not assign Value again.
        /// </summary>
        protected override void OnCellEditionEnded(DataGridItem<ObjectType> row, DataGridColumn column, String newValue)
        {
            {
                var property = GetProperty(row, column);
                if (property.ValueStringRepresentation == newValue)
                    return;
                ChangeProperty(property, newValue);
            }
        }

        /// <summary>
        /// Cells edit as free text unless a property exists and declares predefined values, in
        /// which case the view offers a choice list. A null property falls back to String.
        /// </summary>
        protected override DataGridCellEditionInfo GetCellEditionInfo(DataGridItem<ObjectType> row, DataGridColumn column)
        {
            {
                var valueType = CellValueType.String;
                var property = GetProperty(row, column);
                if (property != null)
                    if (property.HasPredefinedValues)
                        valueType = CellValueType.PredefinedValues;
                return new DataGridCellEditionInfo{ valueType = valueType };
            }
        }

        /// <summary>
        /// Errors take precedence over warnings, so a property with both is shown only as an error.
        /// </summary>
        protected override CellDecoration GetCellDecoration(DataGridItem<ObjectType> row, DataGridColumn column)
        {
            var property = GetProperty(row, column);
            if (property.HasErrors)
                return CellDecoration.HasError;
            else if (property.HasWarnings)
                return CellDecoration.HasWarning;
            return CellDecoration.Normal;
        }

        protected override String GetTooltip(DataGridItem<ObjectType> row, DataGridColumn column)
        {
            var property = GetProperty(row, column);
            String result = property.GetToolTip();
            return result;
        }

        /// <summary>
        /// Each computed predefined value keeps its full string as the value written back on
        /// selection, while the label is a shortened form of the same string for display. The icon
        /// conversion casts the view to IWebView, so the view must implement it.
        /// </summary>
        protected override PredefinedValue[] GetCellEditionPredefinedValues(DataGridItem<ObjectType> row, DataGridColumn column)
        {
            {
                var property = GetProperty(row, column);
                return PropertiesService.ComputePredefinedValuesForProperty(property, this).Select(predefValue =>
                    {
                        var result = new PredefinedValue();
                        result.isCategory = predefValue.IsCategory;
                        result.value = predefValue.StringRepresentation;
                        result.label = predefValue.StringRepresentation.SimplifyLongPathNames(true);
                        result.icon = predefValue.Icon.ConvertToViewIcon(predefValue, (IWebView)view);
                        return result;
                    }).ToArray();
            }
        }

        /// <summary>
        /// MustBeSet flags a missing property, and the null check still keeps a null property from
        /// being written.
        /// </summary>
        private void ChangeProperty(IProperty property, String newValue)
        {
            DebugExtensions.MustBeSet(property);
            if (property != null)
                property.Value = newValue;
        }

        /// <summary>
        /// Derived classes map a grid cell to its backing property; every cell operation above
        /// depends on this lookup.
        /// </summary>
        protected abstract IProperty GetProperty(DataGridItem<ObjectType> row, DataGridColumn column);

        #region IPropertiesBasePresenter Members

        Boolean IPropertiesBasePresenter.SparseMode { get { return false; } }
        AbstractEditorPresenter IPropertiesBasePresenter.AsPresenter { get { return this; } }
        PropertyDescriptor IPropertiesBasePresenter.LastChangedRealProperty { get; set; }
        AbstractObject IPropertiesBasePresenter.LastChangedPropertyRealPropertyOwner { get; set; }
        Guid IPropertiesBasePresenter.LastPropertyChangeCommandRepeatId { get; set; }
        Boolean IPropertiesBasePresenter.IsPropertyLoaded(IProperty property) { return true; }
        IProperty IPropertiesBasePresenter.GetProperty(AbstractObject obj, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propDesc)
        {
            // Properties here are found by grid cell, not by object and descriptor, so this lookup
            // is not supported.
            throw new NotSupportedException();
        }
        Boolean IPropertiesBasePresenter.IsPropertyReadonly(AbstractObject obj, PropertyDescriptor prop) { return false; }

        /// <summary>
        /// Returning false reports that no change was made through this object-based path; grid
        /// edits go through the private ChangeProperty instead.
        /// </summary>
        Boolean IPropertiesBasePresenter.ChangeProperty(AbstractObject obj, PropertyDescriptor prop, Object value)
        {
            return false;
        }
        #endregion
    }
}
