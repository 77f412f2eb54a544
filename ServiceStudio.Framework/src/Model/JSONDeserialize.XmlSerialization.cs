/*
 * Defines how a JSON deserialize node exposes its properties to the editor and how it is read from
 * and written to XML. Each static property descriptor pairs a display name with getter and setter
 * lambdas. Some setters go through methods such as SetName or SetJSON rather than plain
 * assignment. DeserializeProperties reads the node's attributes from the element the serialization
 * context is currently on. SerializeProperties writes attributes back through XmlWriter helpers.
 * CanBeChild and Children tell the serializer which nested elements and child objects belong to
 * the node.
 */
namespace ServiceStudio.Model {
  using ServiceStudio.Serialization;
  using ServiceStudio.Undo;
  using System;
  using System.Xml;
  using ServiceStudio.PluginAPI.Commands;
  
  using ServiceStudio.PluginAPI.DragDrop;
  using BridaNia.RuntimeCommon;
  using System.Diagnostics;
  using System.Collections.Generic;
  using System.Collections;
  using BridaNia.Model.Logic.Nodes;
  using ServiceStudio.Scope;

  using ServiceStudio.Model.Interfaces;
  using System.Collections.Concurrent;
  using System.Linq;
public static partial class Nodes {
/// <summary>
/// <para>
/// Represents a deserialization node
/// </para>
/// </summary>
public sealed partial class JSONDeserialize:AbstractNode, IActionNode, IJSONDeserializeNode, IReferedByName, IObjectWithPropertiesReferedByName, IReferer, IObjectWithTypeDependentOnRecordDefinition, IObjectWithTypeProperty {
  /// <summary>
  /// Static, so one value is shared by every JSONDeserialize; InitializeExternalStreamChecksum is
  /// its only writer here.
  /// </summary>
  private static uint _externalStreamChecksum;

#region Original Properties
  /// <summary>
  /// The name is editable in general, but the generated-provider lambda ignores its argument and
  /// returns false for every object. Writes go through SetName instead of assigning the field.
  /// </summary>
  protected static readonly ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, string> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, string>(
      name: "Node Name",
      getValue: (obj) => obj.Name,
      setValue: (obj, val) => obj.SetName(val),
      isEditable: true,
      isEditableForGeneratedProvider: (AbstractObject obj) => false);
  protected static readonly ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, string> DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, string>(
      name: LanguageUtils.GetString("PropertyDescriptorDescription"),
      getValue: (obj) => obj.Description,
      setValue: (obj, val) => obj.Description = val);
  /// <summary>
  /// Edits to the JSON expression go through SetJSON, the same method used when loading.
  /// </summary>
  protected static readonly ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, ServiceStudio.Expressions.AbstractExpression> JSONPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, ServiceStudio.Expressions.AbstractExpression>(
      name: LanguageUtils.GetString("PropertyDescriptorJSON"),
      getValue: (obj) => obj.JSON,
      setValue: (obj, val) => obj.SetJSON(val));
  protected static readonly ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, AbstractType> TypePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, AbstractType>(
      name: LanguageUtils.GetString("PropertyDescriptorType"),
      getValue: (obj) => obj.Type,
      setValue: (obj, val) => obj.Type = val);
  /// <summary>
  /// Unlike the other descriptors, this one passes no display name, only a getter and setter for
  /// PreviousTypeValue.
  /// </summary>
  protected static readonly ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, PreviousValue> PreviousTypeValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, PreviousValue>(
      getValue: (obj) => obj.PreviousTypeValue,
      setValue: (obj, val) => obj.PreviousTypeValue = val);
  protected static readonly ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, BridaNia.Model.Implementation.Enumerations.JSONDateFormat> DateFormatPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ObjectSpecificPropertyDescriptor<JSONDeserialize, BridaNia.Model.Implementation.Enumerations.JSONDateFormat>(
      name: LanguageUtils.GetString("PropertyDescriptorDateFormat"),
      getValue: (obj) => obj.DateFormat,
      setValue: (obj, val) => obj.DateFormat = val);
      

#region Backing Fields
  
  // Backing property container for Metadata
  protected ISSSequence<AbstractMetadata> _metadata = new ServiceStudio.Serialization.ModelComposition<AbstractMetadata>();
  
#endregion
#endregion
    
#region Serialization
  
  // Deserialization Process
  private void DeserializeProperties(SerializationContext context, IProgress progress) {
    // Every property below is read from this one element, so the context must already point at
    // this node's element before the call.
    XmlElement loader = context.CurrentElement;
  
    // Deserialization of the Name property
    SetName(LoadStringAttribute(loader, "Name", name: null));

    // Deserialization of the Description property
    _description = LoadStringAttribute(loader, "Description", name: null);

    // Deserialization of the JSON property
    load_JSON(loader);

    // Deserialization of the Type property
    load_Type(loader);

    // Deserialization of the DateFormat property
    DateFormat = (BridaNia.Model.Implementation.Enumerations.JSONDateFormat) loader.LoadEnumAttribute<BridaNia.Model.Implementation.Enumerations.JSONDateFormat>("DateFormat").AndCheckProperty("DateFormat");


  }
  
  // Parent Serialization Data
  private static void InitializeExternalStreamChecksum() { _externalStreamChecksum = 2463805853U; }
  
  // Defines where the current object can be deserialized as a child
  public override bool CanBeChild(XmlNode xml, out System.Type type) {
    // A child element named "Metadata" is deserialized as AbstractMetadata, the element type of
    // the _metadata sequence. Any other name falls through to the base class decision.
    if(xml.Name == "Metadata") { type = typeof(AbstractMetadata); return true; }
    return base.CanBeChild(xml, out type);
  }
  
  // Serialization Process
  protected override void SerializeProperties(XmlWriter writer) {
    // Each value is written as an attribute of the current element, and DateFormat goes through
    // the enum-specific SaveEnum.
    writer.SaveAttribute("Name", Name);
    writer.SaveAttribute("Description", Description);
    writer.SaveAttribute("Type", Type);
    writer.SaveEnum("DateFormat", DateFormat);
  }

  internal override IEnumerable<AbstractObject> Children { 
    get {
      // Base children come first, in their own order. The type object is appended last and only
      // when _type is not null, so a node with no type yields just the base children.
      foreach (var child in base.Children) {
        yield return child;
      }
      if (_type != null) {
        yield return _type; 
      }
    } 
  }
  
#endregion
}
}
}
