/*
 * Extension helpers that connect custom objects defined by plugin descriptors to the model. They
 * read labels and suggestions from an object's CustomObjectDescriptor, bring its custom properties
 * in line with that descriptor, map descriptors and CustomObjectType values to object kinds, build
 * types from type kinds, and check the record and entity types used in custom definitions.
 * Descriptor-to-kind lookups go first through a static map filled by RegisterKind, so kinds should
 * be registered before ToObjectKind or CreateInstance are relied on for those descriptors;
 * otherwise the lookup falls back to the descriptor's object type. The validation methods report
 * problems through the supplied addMessage callback, and the model-feature helper reports through
 * addUsage only when a value differs from its default.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Verify;
using global::System;
using System.Collections.Generic;
using System.Linq;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using ICustomObject = global::ServiceStudio.Model.Interfaces.ICustomObject;
using BridaNia.MetaModel.Enumerations;
using TypeKind = BridaNia.Model.Plugins.TypeKind;

namespace ServiceStudio.Model {
  public static class CustomObjectExtensions {    
    /// <summary>
    /// Returns an empty sequence rather than null when the object has no descriptor, so callers can
    /// enumerate the result directly.
    /// </summary>
    public static IEnumerable<string> GetExtendedPropertySuggestions(this ICustomObject obj) {
      if (obj.GetCustomObjectDescriptor() != null) {
        return obj.GetCustomObjectDescriptor().GetExtendedPropertyNameSuggestions();
      }
      return Enumerable.Empty<string>();
    }

    /// <summary>
    /// Null-conditional: yields null when there is no descriptor, as does
    /// GetCustomExtendedEventsGroup below.
    /// </summary>
    public static string GetCustomExtendedPropertiesLabel(this ICustomObject obj) {
      return obj.GetCustomObjectDescriptor()?.GetCustomExtendedPropertiesGroup();
    }

    public static string GetCustomExtendedEventsGroup(this ICustomObject obj) {
      return obj.GetCustomObjectDescriptor()?.GetCustomExtendedEventsGroup();
    }

    /// <summary>
    /// Picks the descriptor's item-name format for boolean properties and the item-value format for
    /// all others, then formats it with index; for a format "Item {0}" and index 3 the label is
    /// "Item 3". A missing format gives an empty label, and a missing descriptor gives null.
    /// </summary>
    public static string GetCustomExtendedPropertiesItemDisplayLabel(this ICustomObject obj, PropertyDescriptor prop, int index) {
      if (obj.GetCustomObjectDescriptor() == null) {
        return null;
      }
      if (prop.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.BooleanProperty) {
        return string.Format(obj.GetCustomObjectDescriptor().GetCustomExtendedPropertiesItemName() ?? string.Empty, index);
      }

      return string.Format(obj.GetCustomObjectDescriptor().GetCustomExtendedPropertiesItemValue() ?? string.Empty, index);
    }

    /// <summary>
    /// Same selection as the extended-properties label, but reading the descriptor's
    /// extended-events formats.
    /// </summary>
    public static string GetCustomEventsPropertiesItemDisplayLabel(this ICustomObject obj, PropertyDescriptor prop, int index) {
      if (obj.GetCustomObjectDescriptor() == null) {
        return null;
      }

      if (prop.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.BooleanProperty) {
        return string.Format(obj.GetCustomObjectDescriptor().GetCustomExtendedEventsItemName() ?? string.Empty, index);
      }

      return string.Format(obj.GetCustomObjectDescriptor().GetCustomExtendedEventsItemValue() ?? string.Empty, index);
    }

    /// <summary>
    /// Synchronizes custom properties and custom extended properties according to their AbstractCustomObjectDescriptor.
    /// Use this method when a presentation is done.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="deleteMissingProperties">Delete missing properties that don't appear in the descriptor</param>
    public static void SynchronizeCustomProperties(this ICustomObject obj, bool deleteMissingProperties = true) {
      // Reference elements are left untouched; their custom properties are not synchronized here.
      if (obj is IReferenceElement) {
        return;
      }
      
      CustomObjectDescriptor descriptor = obj.GetCustomObjectDescriptor();

      if (descriptor != null) {
        var requiredProperties = descriptor.Properties;
        var requiredPropertiesDic = descriptor.PropertiesDictionary;

        // Deletes properties that are missing from the descriptor
        if (deleteMissingProperties) {
          // Runs before missing properties are computed, so the later ordering only sees names the
          // descriptor declares.
          obj.DeleteMissingCustomProperties();
        }

        // Missing properties are only created when the object can parent CustomProperty instances.
        // ToArray fixes the pairs, so each new CustomProperty is constructed once and the same
        // instances receive both the default value and the OnPropertyUpdate call.
        if (obj is IParent<CustomProperty> objParent) {
          // Create properties and initialize their default value if they don't exist
          var missingPropertiesPairs = requiredProperties.Where(reqProp => !obj.GetCustomProperties().Any(p => p.Name == reqProp.Name))
                                                         .Select(p => Pair.Create(p, new CustomProperty(objParent, p.Name))).ToArray();

          // Set property and extended properties default value
          // DONT CHANGE THIS! Custom Propeties behave slightly different from Built In
          // Custom properties only receive a default value for the first time (and save it) 
          // The call to OnPropertyUpdate only happens on creation to align the ICustomAbstractObject with the Property
          // It's valuable to NO IMPORTANT to call OnPropertyUpdate later, see discussion on 51630.
          // If the dev wants further control over the Abstract object -> ICustomAbstractObject, then it must implement 
          // further control in their own property methods (those set though Model.SetXXX). Not the other way around"          
          missingPropertiesPairs
            .Where(pair => pair.First.DefaultValue != null)
            .Apply(pair => pair.Second.EffectiveValue = pair.First.DefaultValue);
          
          // OnPropertyUpdate is skipped while the model is loading or importing, and for
          // BinaryData properties; otherwise it receives the effective value just set from the
          // descriptor default.
          if (!obj.AsAbstractObject.IsLoadingOrImporting) {
            missingPropertiesPairs
              .Where(pair => pair.First.UnderlyingType != BridaNia.Model.Plugins.PropertyType.BinaryData)
              .Apply(pair => descriptor.OnPropertyUpdate(obj, (Property)pair.First, pair.Second.EffectiveValue, obj.AsAbstractObject.GetUpdateReason()));
          }
        }

        // Sorts the properties
        var propertiesSorted = requiredProperties.Select(reqProp => obj.GetCustomProperties().First(p => p.Name == reqProp.Name));

        // The order is only applied when missing properties were deleted. The sorted sequence is
        // lazy, so its First lookups run inside SetCustomPropertiesOrderTo and follow descriptor
        // order; a descriptor listing B then A turns stored properties A, B into B, A.
        if (deleteMissingProperties) {
          obj.SetCustomPropertiesOrderTo(propertiesSorted);
        }
      }
    }

    /// <summary>
    /// Snapshots the properties whose names are not keys of the descriptor's dictionary with
    /// ToArray before deleting them, so Delete is not called while the property sequence is still
    /// being enumerated.
    /// </summary>
    private static void DeleteMissingCustomProperties(this ICustomObject obj) {
      CustomObjectDescriptor descriptor = obj.GetCustomObjectDescriptor();
      if (descriptor != null) {
        var requiredPropertiesDic = descriptor.PropertiesDictionary;
        obj.GetCustomProperties().Where(p => !requiredPropertiesDic.ContainsKey(p.Name)).ToArray().Apply(p => p.Delete());
      }
    }

    /// <summary>
    /// Scans every plugin implementation, keeping those whose parent equals this descriptor and
    /// whose object kind is an instance of the runtime type of kind; the kind argument only
    /// supplies that type.
    /// </summary>
    public static IEnumerable<CustomObjectDescriptor> GetPossibleChildrenForKind(this CustomObjectDescriptor customObjectDescriptor, AbstractObjectKind kind) {
      return PluginProvider.Implementations.Where(impl => impl.GetParent() == customObjectDescriptor && kind.GetType().IsInstanceOfType(impl.ToObjectKind()));
    }

    /// <summary>
    /// Calls GetCustomObjectDescriptor without a null check and maps each matching child descriptor
    /// to its object kind.
    /// </summary>
    public static IEnumerable<AbstractObjectKind> GetPossibleChildrenKinds(this ICustomObject customObject, AbstractObjectKind kind) {
      return customObject.GetCustomObjectDescriptor().GetPossibleChildrenForKind(kind).Select(impl => impl.ToObjectKind());
    }

    /// <summary>
    /// Shared by all callers; filled only through RegisterKind and read by ToObjectKind.
    /// </summary>
    static Dictionary<CustomObjectDescriptor, AbstractObjectKind> descriptorToKind = new Dictionary<CustomObjectDescriptor, AbstractObjectKind>();

    /// <summary>
    /// Reference kinds and kinds without a descriptor are not stored. Dictionary.Add throws if the
    /// same descriptor is registered twice, and the kind's concrete conversions are registered with
    /// KindConversion at the same time.
    /// </summary>
    internal static void RegisterKind(ICustomObjectKind kind) {
      if (!kind.IsReferenceObjectKind && kind.Descriptor != null) {
        descriptorToKind.Add(kind.Descriptor, kind.AsAbstractObjectKind);
        kind.ConcreteConversions.Apply(c => KindConversion.Register(c));
      }
    }

    /// <summary>
    /// Resolves the descriptor's kind through ToObjectKind, which must be an ICustomObjectKind for
    /// the cast, and asks it to create the instance under parent; the cast through object lets the
    /// result be returned as the generic ObjectType.
    /// </summary>
    public static ObjectType CreateInstance<ObjectType>(this CustomObjectDescriptor customObjectDescriptor, AbstractObject parent, string name = null)
      where ObjectType : ICustomObject
      => (ObjectType)(object)((ICustomObjectKind)customObjectDescriptor.ToObjectKind()).CreateInstanceInParent(parent, name, customObjectDescriptor);

    public static AbstractObjectKind ToObjectKind(this CustomObjectDescriptor customObjectDescriptor) {
      // A null descriptor maps to the ESpace kind.
      if (customObjectDescriptor == null) {
        return ESpace.Kind.Instance;
      }
      AbstractObjectKind kind;
      if (descriptorToKind.TryGetValue(customObjectDescriptor, out kind)) {
        return kind;
      }
      // Fallback for descriptors not in the registered map: the kind is chosen from the
      // descriptor's object type by the switch below.
      return customObjectDescriptor.GetObjectType().ToObjectKind();
    }

    /// <summary>
    /// Each listed CustomObjectType value maps to one singleton kind; a value without a case throws
    /// InvalidOperationException naming it.
    /// </summary>
    internal static AbstractObjectKind ToObjectKind(this CustomObjectType objectType) {
      switch (objectType) {
        case CustomObjectType.CustomClient:
          return CustomClient.Kind.Instance;
        case CustomObjectType.CustomService:
          return CustomService.Kind.Instance;
        case CustomObjectType.CustomAction:
          return CustomAction.Kind.Instance;
        case CustomObjectType.CustomActionFlow:
          return global::ServiceStudio.Model.Flows.CustomActionFlow.Kind.Instance;
        case CustomObjectType.CustomCallbackFlow:
          return global::ServiceStudio.Model.Flows.CustomCallbackFlow.Kind.Instance;
        case CustomObjectType.CustomActionInput:
          return Variables.CustomActionInput.Kind.Instance;
        case CustomObjectType.CustomActionOutput:
          return Variables.CustomActionOutput.Kind.Instance;
        case CustomObjectType.CustomStructure:
          return CustomStructure.Kind.Instance;
        case CustomObjectType.CustomStructureAttribute:
          return CustomStructureAttribute.Kind.Instance;
        case CustomObjectType.CustomEntity:
          return CustomEntity.Kind.Instance;
        case CustomObjectType.CustomEntityAttribute:
          return CustomEntityAttribute.Kind.Instance;
        case CustomObjectType.CustomWidget:
          return WebWidgets.CustomWidget.Kind.Instance;
        case CustomObjectType.NRCustomWidget:
          return NRWebWidgets.CustomWidget.Kind.Instance;
        default:
          throw new InvalidOperationException("There's a missing case in the switch: " + objectType);
      }
    }

    /// <summary>
    /// Only structures, structure attributes and the two custom widget types have reference kinds.
    /// The other listed types throw, and values not listed, such as CustomEntity, reach the default
    /// case.
    /// </summary>
    internal static AbstractObjectKind ToReferenceObjectKind(this CustomObjectType objectType) {
      switch (objectType) {
        case CustomObjectType.CustomClient:
          throw new InvalidOperationException();
        case CustomObjectType.CustomService:
          throw new InvalidOperationException();
        case CustomObjectType.CustomAction:
          throw new InvalidOperationException();
        case CustomObjectType.CustomActionFlow:
          throw new InvalidOperationException();
        case CustomObjectType.CustomCallbackFlow:
          throw new InvalidOperationException();
        case CustomObjectType.CustomActionInput:
          throw new InvalidOperationException();
        case CustomObjectType.CustomActionOutput:
          throw new InvalidOperationException();
        case CustomObjectType.CustomStructure:
          return ReferenceStructure.Kind.Instance;
        case CustomObjectType.CustomStructureAttribute:
          return ReferenceStructureAttribute.Kind.Instance;
        case CustomObjectType.CustomWidget:
          return WebWidgets.ReferenceCustomWidget.Kind.Instance;
        case CustomObjectType.NRCustomWidget:
          return NRWebWidgets.ReferenceCustomWidget.Kind.Instance;
        default:
          throw new InvalidOperationException("There's a missing case in the switch: " + objectType);
      }
    }

    /// <summary>
    /// Only list types report an element kind, taken from the element's underlying type; any other
    /// type, including a plain structure, gives Undefined.
    /// </summary>
    public static TypeKind GetElementTypeKind(AbstractType type) {
      var listType = type as ListType;
      if (listType != null) {
        return listType.ElementType.SafeGetUnderlyingType().AsPlugInTypeKind();
      }
      return TypeKind.Undefined;
    }

    /// <summary>
    /// Accepts either a custom structure itself or a list whose element is one; anything else
    /// returns null.
    /// </summary>
    public static ICustomStructure GetAssociatedCustomStructure(AbstractType type) {
      ICustomStructure customStructure = type as ICustomStructure;
      if (customStructure == null) {
        var listType = type as ListType;
        if (listType != null) {
          customStructure = listType.ElementType as ICustomStructure;
        }
      }
      return customStructure;
    }

    /// <summary>
    /// Builds the serializable type for a type kind. For List or Structure, a List element kind is
    /// rejected, and a missing record type needs an element kind other than Undefined or Structure.
    /// Example: type List, elementType Integer and recordElementType null pass these checks and
    /// recurse with Integer to get the basic type, then return its list type. For any other kind
    /// the basic type is looked up only when the current type's kind differs, so an unchanged kind
    /// keeps currentType.
    /// </summary>
    public static AbstractSerializableType ToAbstractTypeType(this ESpace eSpace, AbstractSerializableType currentType, TypeKind type, TypeKind elementType, IStructureType recordElementType) {

      if (type == TypeKind.List || type == TypeKind.Structure) {
        if (elementType == TypeKind.List) {
          throw new ArgumentException("Element Type cannot be set to " + elementType);
        }
        if (recordElementType == null) {
          if (elementType == TypeKind.Undefined || elementType == TypeKind.Structure) {
            throw new ArgumentException("Element Type must be set to change type to " + type);
          }
        }
        var namedRecord = recordElementType as AbstractNamedRecord;
        // A Structure element needs the record to be an AbstractNamedRecord, since that record is
        // returned directly or wrapped in a list.
        if (namedRecord == null && elementType == TypeKind.Structure) {
          throw new ArgumentException("Invalid Record Type Owner: " + recordElementType);
        }
        switch (type) {
          case TypeKind.Structure:
            return namedRecord;
          case TypeKind.List:
            if (elementType == TypeKind.Structure) {
              return eSpace.GetListType(namedRecord);
            }
            // The recursive call takes the non-list branch, since its type argument is the element
            // kind.
            return eSpace.GetListType(ToAbstractTypeType(eSpace, currentType, elementType, TypeKind.Undefined, null));
        }
      }
      else if (currentType.SafeGetUnderlyingType().AsPlugInTypeKind() != type) {
        // The as cast yields null when the basic type is not an AbstractSerializableType.
        return eSpace.GetBasicTypeForUnderlyingType(type.AsTypeKind()) as AbstractSerializableType;
      }
      return currentType;
    }

    public static void ValidateRecordDefinition(this ICustomObject obj, AbstractType type, PropertyDescriptor typePropertyDescriptor,
                                                 Action<VerifyMessage> addMessage) {

      // Only objects inside a CustomClient are checked; elsewhere no messages are added.
      var customClient = CustomClient.GetCustomClientParent(obj);
      if (customClient == null) {
        return;
      }
      // Anonymous record checks run first and do not stop the ownership checks below.
      ValidateRecordOrRecordListUsages(obj, type, typePropertyDescriptor, addMessage);

      // An entity identifier type is valid when the entity belongs to a custom object under the
      // same CustomClient; otherwise one message names the kind of usage and the client.
      if (type is IEntityReferenceType) {
        
        string returnWhich;
        if (obj is ICustomEntityAttribute) {
          // Entity attributes skip the check when the entity is restricted in queries; the cast
          // expects the type's parent to be an AbstractEntity.
          if (((Model.AbstractEntity)type.GetParent()).IsRestrictedInQueries) {
            return;
          }
          returnWhich = "entity attributes";
        } else if (obj is ICustomActionInput) {
          returnWhich = "input parameters";
        } else if (obj is ICustomActionOutput) {
          returnWhich = "output parameters";
        } else if (obj is ICustomStructureAttribute) {
          returnWhich = "structure attributes";
        } else {
          // Any other custom object kind that uses an entity identifier throws here.
          throw new NotImplementedException();
        }

        var typeCustomObj = type.GetParent() as ICustomObject;
        if (typeCustomObj != null && CustomClient.GetCustomClientParent(typeCustomObj) == customClient) {
          return;
        }
        addMessage(new VerifyMessage(obj, typePropertyDescriptor, VerifyMessageId.InvalidCustomObjectTypeEntityIdentifier,
                                     new[] { returnWhich, customClient.Name }));
        return;
      }

      // A named record used directly must be a direct child of the CustomClient, and a list's
      // element record is checked the same way; this block adds at most one message.
      if (type is IRecordType || type is IRecordListType) {
        var namedRecord = type as Model.AbstractNamedRecord;
        if (namedRecord != null && namedRecord.GetParent() != customClient) {
          addMessage(new VerifyMessage(obj, typePropertyDescriptor, VerifyMessageId.InvalidCustomObjectRecordDefinition, new[] { obj.Name, customClient.Name }));
          return;
        }
        if (type is IRecordListType) {
          var recordListType = ((IRecordListType)type);
          var elementType = recordListType.ElementType;
          if (elementType is Model.AbstractRecord && ((Model.AbstractRecord)elementType).GetParent() != customClient) {
            addMessage(new VerifyMessage(obj, typePropertyDescriptor, VerifyMessageId.InvalidCustomObjectRecordDefinition, new[] { obj.Name, customClient.Name }));
            return;
          }
        }
      }
    }

    private static void ValidateRecordOrRecordListUsages(ICustomObject obj, AbstractType type, PropertyDescriptor typePropertyDescriptor,
                                                         Action<VerifyMessage> addMessage) {
      // A record list is only flagged when its element is an AnonymousStructure; other lists
      // return without a message.
      if (type is IRecordListType) {
        var recordListType = ((IRecordListType)type);
        var elementType = recordListType.ElementType;
        if (elementType is ServiceStudio.Model.AnonymousStructure) {
          addMessage(new VerifyMessage(obj, typePropertyDescriptor, VerifyMessageId.InvalidCustomObjectRecordListInDefinition,
                                       new[] {obj.Name }));
          return;
        }
        return;
      }
      // A single record is flagged only when it is itself an AnonymousStructure.
      if (type is IRecordType && type is ServiceStudio.Model.AnonymousStructure) {
        addMessage(new VerifyMessage(obj, typePropertyDescriptor, VerifyMessageId.InvalidCustomObjectRecordInDefinition,
                                     new[] { obj.Name }));
        return;
      }
    }

    /// <summary>
    /// Reports modelFeature as used, through addUsage with the descriptor of the value or of the
    /// expression, whenever the property's value differs from its default; a null modelFeature
    /// reports nothing.
    /// </summary>
    internal static void AddCustomPropertyModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage,
                                                              BridaNia.MetaModel.ModelFeatures.ModelFeature modelFeature, Property prop, object value,
                                                              PropertyDescriptor valuePropertyDescriptor, AbstractExpression valueExpression,
                                                              PropertyDescriptor valueExpressionPropertyDescriptor) {      
      if (modelFeature == null) {
        return;
      }

      object defaultValue = prop.DefaultValue;

      // Expression properties compare the expression text with the default's string form; a
      // missing expression counts as a usage only when a default exists.
      if (prop.UnderlyingType.AsPropertyType().IsExpression()) {
        if (valueExpression == null) {
          if (defaultValue != null) {
            addUsage(modelFeature, valueExpressionPropertyDescriptor);
          }
        } else if (valueExpression.GetText() != (defaultValue != null ? defaultValue.ToString() : null)) {
          addUsage(modelFeature, valueExpressionPropertyDescriptor);
        }
      } else {
        // Text defaults are normalized before comparing, with new lines removed for properties
        // shown in properties and normalized otherwise, so the comparison uses the adjusted
        // default.
        if (prop.UnderlyingType == BridaNia.Model.Plugins.PropertyType.Text && defaultValue is string) {
          if (prop.IsShownInProperties) {
            defaultValue = ((string)defaultValue).FixEmptyStringAndRemoveNewLines();
          } else {
            defaultValue = ((string)defaultValue).FixEmptyStringAndNormalizeNewLines();
          }
        }
        // Enums become ints on both sides so an enum and its integer form compare equal; a default
        // enum member with value 2 and a stored 2 match and add no usage.
        if (defaultValue is Enum) {
          defaultValue = (int)defaultValue;
        }
        if (value is Enum) {
          value = (int)value;
        }
        // A null value counts as a usage only when a default exists; otherwise Equals against the
        // default decides.
        if (value == null) {
          if (defaultValue != null) {
            addUsage(modelFeature, valuePropertyDescriptor);
          }
        } else if (!value.Equals(defaultValue)) {
          addUsage(modelFeature, valuePropertyDescriptor);
        }
      }
    }
  }
}
