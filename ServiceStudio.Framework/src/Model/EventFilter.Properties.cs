/*
 * Declares the static metadata and property descriptors for EventFilter's two properties,
 * Attribute (an object reference) and Value (an expression). The other partial of this class uses
 * them for undo records, serialization, merging, validation and change notification. The Attribute
 * descriptor reads and writes through the public property. The Value descriptor has no setter
 * delegate and is bound to CollectionIndex.Value, so Value is handled as a child expression slot.
 */
using System;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Expressions;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge;
using ServiceStudio.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.CopyPaste;
using ServiceStudio.Properties;
using Action = System.Action;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Model
{
  public partial class EventFilter
  {
    #region Properties

    /// <summary>
    /// Raw accessors on the backing field. They are handed to Undo.Operations.CreateChangeField in
    /// SetAttribute, so the undo record can read and restore _attribute directly without going
    /// through SetAttribute again.
    /// </summary>
    private static readonly System.Func<EventFilter, AbstractEntityAttribute> _attributeGetter = obj => obj._attribute;
    private static readonly System.Action<EventFilter, AbstractEntityAttribute> _attributeSetter = (obj, val) => obj._attribute = val;

    public static readonly PropertyMetadata AttributePropertyMetadata = new PropertyMetadata("Attribute", "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
    public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "Value", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

    /// <summary>
    /// The setter delegate assigns through the public Attribute property. A change made through the
    /// descriptor therefore runs SetAttribute, with its undo record and referer updates, and
    /// deletes the filter when the value is null.
    /// </summary>
    public static readonly ModelObjectPropertyDescriptor<EventFilter, AbstractEntityAttribute> AttributePropertyDescriptor =
      new ModelObjectPropertyDescriptor<EventFilter, AbstractEntityAttribute>(
        new PropertyDescriptorInfo(PropertyType.Object, "Attribute", "Attribute", null, null, false, false, false, false, false, false, true, obj => null, null),
        o => AttributePropertyMetadata,
        obj => obj.Attribute,
        (obj, val) => obj.Attribute = val);
        
    /// <summary>
    /// The setter argument is null. Value is stored as an expression child under
    /// CollectionIndex.Value and changes through AddExpression and RemoveExpression in the other
    /// partial, not through a delegate.
    /// </summary>
    public static readonly ExpressionPropertyDescriptor<EventFilter> ValuePropertyDescriptor =
      new ExpressionPropertyDescriptor<EventFilter>(
        new PropertyDescriptorInfo(PropertyType.Expression, "Value", "Value", null, null, false, false, false, true, true, true, false, obj => null, null),
        o => ValuePropertyMetadata,
        obj => obj.Value, null,
        null, CollectionIndex.Value, ValuePropertyMetadata, false);

    #endregion
  }
}
