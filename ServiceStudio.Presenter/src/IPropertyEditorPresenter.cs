/*
 * Property-grid presenter contract: it holds the displayed properties and the selected one,
 * remembers the last real property changed with its owner and command repeat id, and talks to its
 * owner through events.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using System.Collections.Generic;

internal interface IPropertyEditorPresenter : IEditorPresenter
{
    event System.Action? SelectedPropertyChanged;
    event System.Action? SelectedPropertyChangedChangedByUser;
    /// <summary>
    /// A Func-typed event where handlers return a property's predefined values or null; with
    /// several subscribers, invoking it yields only the last handler's result.
    /// </summary>
    event System.Func<IProperty, IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor.PredefinedValue>?>? PredefinedValuesRequested;
    event System.Action<IProperty, IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor.PredefinedValue>>? PredefinedValuesShown;
    event System.Action<IProperty, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor.PredefinedValue, int, int>? PredefinedValuePicked;
    event System.Action<IProperty>? PropertyDoubleClicked;
    event System.Action<PropertiesWidths>? PropertiesWidthsChanged;
    /// <summary>
    /// Also a Func event used as a query for the current widths, with the same rule that the last
    /// handler's result wins.
    /// </summary>
    event System.Func<PropertiesWidths>? PropertiesWidthsRequested;
    ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor? LastChangedRealProperty { get; set; }
    ServiceStudio.Model.AbstractObject? LastChangedPropertyRealPropertyOwner { get; set; }
    System.Guid LastPropertyChangeCommandRepeatId { get; set; }
    /// <summary>
    /// Get-only here, unlike ForceReadOnlyMode, so callers of this interface can read sparse mode
    /// but not set it.
    /// </summary>
    bool SparseMode { get; }
    bool ForceReadOnlyMode { get; set; }
    IProperty? SelectedProperty { get; set; }
    ServiceStudio.Presenter.Property[] Properties { get; set; }
    void Clear();
    IProperty? GetProperty(AbstractObject obj, PropertyDescriptor propDesc);
    bool IsPropertyLoaded(IProperty property);
    /// <summary>
    /// Ensures that the given property instance is visible
    /// </summary>
    void EnsurePropertyIsVisible(IProperty property);
}
