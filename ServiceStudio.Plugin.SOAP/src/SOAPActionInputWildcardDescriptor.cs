/*
 * Describes a SOAP action input that stands for an XML Schema wildcard element, giving the model
 * editor its property set and editing rules. Each property is a static definition, and
 * GetBasePropertyDefinitions lists them all. PropertyIsReadOnly makes every property read-only
 * except DefaultValueBehavior, which is editable only while IsMandatory is false. The allowed
 * DefaultValueBehavior values depend on the same object's Nillable and MinOccurrencies through
 * SupportsDefaultValueBehaviorValue. Setting IsMandatory to true after initialization forces
 * DefaultValueBehavior to Send, and any WildcardType other than Any fails validation.
 */
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Plugin.SOAP {
  [CustomServiceStudioObject(HasDependentProperties = true, HasAddCommand = false)]
  [BridaNia.Model.Plugins.CustomObject("{FB521389-1315-4AA9-8DB4-BBCE716673F1}")]
  internal sealed class SOAPActionInputWildcardDescriptor : CustomActionInputDescriptor<SOAPActionInputWildcardDescriptor, SOAPActionDescriptor> {
    public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty("IsMandatory", "");
    public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty("DefaultValue", "Advanced");
    /// <summary>
    /// The final callback answers, per object and candidate value, whether that
    /// DefaultValueBehavior value is supported. It starts from true and lets the helper overwrite
    /// the result through the ref argument.
    /// </summary>
    public static readonly EnumProperty<DefaultValueBehavior> DefaultValueBehaviorProperty = new EnumProperty<DefaultValueBehavior>(
      "DefaultValueBehavior",
      "Send Default Value",
      DefaultValueBehavior.Send,
      "Send the input parameter value in the response payload if it is holding its default value.",
      "Advanced",
      true,
      false,
      new EnumProperty<DefaultValueBehavior>.Values {
        {DefaultValueBehavior.Send, "Yes"},
        {DefaultValueBehavior.DontSend, "No"},
        {DefaultValueBehavior.SendNil, "Send Nil"}
      },
      (obj, value) => {
        var supportsDefaultValueBehaviorValue = true;
        SupportsDefaultValueBehaviorValue(obj as ISOAPActionInputWildcard, value, ref supportsDefaultValueBehaviorValue);
        return supportsDefaultValueBehaviorValue;
      }
    );
    public static readonly StringProperty OriginalNameProperty = new StringProperty("OriginalName", "Original Name", null, "Name as defined in the WSDL.", false, "Advanced", "", true, false, false, null);
    public static readonly StringProperty OriginalDescriptionProperty = new StringProperty("OriginalDescription", "Original Description", null, "Description of the Web Service as provided in the WSDL.", false, "Advanced", "", true, false, false, null);
    /// <summary>
    /// Held as a string and only read as an integer inside SupportsDefaultValueBehaviorValue, where
    /// text that does not parse counts as 0.
    /// </summary>
    public static readonly StringProperty MinOccurrenciesProperty = new StringProperty("MinOccurrencies", "Min. Occurrences", null, "Minimum number of times this element can appear as defined in the WSDL.", true, "Advanced", "", true, false, false, null);
    public static readonly StringProperty MaxOccurrenciesProperty = new StringProperty("MaxOccurrencies", "Max. Occurrences", null, "Maximum number of times this element can appear as defined in the WSDL.", false, "Advanced", "", true, false, false, null);
    public static readonly EnumProperty<Nillable> NillableProperty = new EnumProperty<Nillable>(
      "Nillable",
      "Nillable",
      Nillable.No,
      "Set to Yes to allow elements to accept nil values.",
      "Advanced",
      true,
      false,
      new EnumProperty<Nillable>.Values {
        {Nillable.Yes, "Yes"},
        {Nillable.No, "No"}
      },
      (obj, value) => true
    );
    /// <summary>
    /// Unlike the other enum properties, this one also passes a model feature flag after its value
    /// callback.
    /// </summary>
    public static readonly EnumProperty<InputPlacement> InputPlacementProperty = new EnumProperty<InputPlacement>(
      "InputPlacement",
      "Send In",
      InputPlacement.BodyPlacement,
      "Placement of the parameter in the request.",
      "Advanced",
      true,
      false,
      new EnumProperty<InputPlacement>.Values {
        {InputPlacement.BodyPlacement, "Body"},
        {InputPlacement.HeaderPlacement, "Header"}
      },
      (obj, value) => true,
      ModelFeatures.ManyHeadersProcessingModelFeature
    );
    public static readonly StringProperty OriginalNamespaceProperty = new StringProperty("OriginalNamespace", "Original Namespace", null, "Namespace as defined in the WSDL. Used if namespace is ##targetNamespace", false, "Advanced", "", false, false, false, null);
    public static readonly StringProperty NamespaceProperty = new StringProperty("Namespace", "Namespace", null, "The namespaces containing the elements that can be used. If no namespace is specified, any may be used.", false, "Advanced", "", false, false, false, null);
    public static readonly EnumProperty<ProcessContents> ProcessContentsProperty = new EnumProperty<ProcessContents>(
      "ProcessContents",
      "ProcessContents",
      ProcessContents.Strict,
      "An indicator of how an application or XML processor should handle validation of XML documents against the elements specified by this any element.",
      "Advanced",
      false,
      false,
      new EnumProperty<ProcessContents>.Values {
        {ProcessContents.Skip  , "Skip"},
        {ProcessContents.Lax   , "Lax"},
        {ProcessContents.Strict, "Strict"}
      },
      (obj, value) => true
    );
    /// <summary>
    /// Only Any is offered as a choice, and ValidateWildcardTypeProperty reports an error for any
    /// other stored value.
    /// </summary>
    public static readonly EnumProperty<WildcardType> WildcardTypeProperty = new EnumProperty<WildcardType>(
      "WildcardType",
      "Wildcard Type",
      WildcardType.Any,
      "Specifies the specific kind of wildcard this object represents.",
      "Advanced",
      false,
      false,
      new EnumProperty<WildcardType>.Values {
        {WildcardType.Any, "Any"}
      },
      (obj, value) => true
    );
    public static readonly StringProperty FullPathProperty = new StringProperty("FullPath", "Full path", null, "Full hierarchy of the type.", false, "Advanced", "", false, false, false, null);

    /// <summary>
    /// For DefaultValueBehavior, the result is the current IsMandatory value, so a mandatory input
    /// cannot change how its default is sent. Every other property, IsMandatory included, is always
    /// read-only here.
    /// </summary>
    public override bool PropertyIsReadOnly(ICustomObject obj, Property property) {
      if (property == DefaultValueBehaviorProperty) return (bool) IsMandatoryProperty.GetValue(obj);
      return true;
    }

    /// <summary>
    /// The checks run in order and the first match wins. With Nillable Yes and MinOccurrencies "1",
    /// only SendNil or Send is allowed. With No and "0", Send or DontSend is allowed. With No and
    /// "1", only Send is allowed. Any other pair, such as Yes with "0" or No with "2", allows all
    /// three values.
    /// </summary>
    private static void SupportsDefaultValueBehaviorValue(ISOAPActionInputWildcard obj, DefaultValueBehavior value, ref bool isSupported) {
      var nillable = obj.Nillable;
      // The TryParse result is ignored, so a failed parse leaves minOc at 0. For example,
      // "unbounded" or an empty string falls into the minOc == 0 branches.
      int.TryParse(obj.MinOccurrencies, out var minOc);

      if (nillable == Nillable.Yes && minOc > 0) {
        isSupported = value.IsOneOf(DefaultValueBehavior.SendNil, DefaultValueBehavior.Send);
      } else if (nillable == Nillable.No && minOc == 0) {
        isSupported = value.IsOneOf(DefaultValueBehavior.Send, DefaultValueBehavior.DontSend);
      } else if (nillable == Nillable.No && minOc == 1) {
        isSupported = value == DefaultValueBehavior.Send;
      }
      else {
        isSupported = true;
      }
    }

    /// <summary>
    /// Yields each of the fourteen static property definitions declared above exactly once.
    /// </summary>
    protected sealed override System.Collections.Generic.IEnumerable<Property> GetBasePropertyDefinitions() {
      yield return IsMandatoryProperty;
      yield return DefaultValueProperty;
      yield return DefaultValueBehaviorProperty;
      yield return OriginalNameProperty;
      yield return OriginalDescriptionProperty;
      yield return MinOccurrenciesProperty;
      yield return MaxOccurrenciesProperty;
      yield return NillableProperty;
      yield return InputPlacementProperty;
      yield return OriginalNamespaceProperty;
      yield return NamespaceProperty;
      yield return ProcessContentsProperty;
      yield return WildcardTypeProperty;
      yield return FullPathProperty;
    }

    public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
      // Updates that arrive before the object is initialized are ignored entirely, so nothing
      // below runs for them.
      if (!obj.IsInitialized) return;
      ISOAPActionInputWildcard typedObj = (ISOAPActionInputWildcard) obj;

      // Only IsMandatory has a reaction, and changes to every other property pass through without
      // effect.
      switch(property.Name) {
        case "IsMandatory":
          OnIsMandatoryPropertyUpdated(typedObj, (bool) value, reason);
          break;
      }
    }

    public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {
      ISOAPActionInputWildcard typedObj = (ISOAPActionInputWildcard) obj;

      // Only WildcardType is checked, and other properties produce no validation messages here.
      switch(property.Name) {
        case "WildcardType":
          ValidateWildcardTypeProperty(typedObj, (WildcardType) value, validationMessageCreator);
          break;
      }
    }

    private void OnIsMandatoryPropertyUpdated(ISOAPActionInputWildcard obj, bool value, UpdateReason reason) {
      // Deserialization is excluded so that loading a mandatory input keeps its stored
      // DefaultValueBehavior instead of overwriting it. Setting IsMandatory to false changes
      // nothing.
      if (value && (reason != UpdateReason.FromDeserialization)) {
        // Send is the value PropertyIsReadOnly then locks in, because DefaultValueBehavior becomes
        // read-only once IsMandatory is true.
        obj.DefaultValueBehavior = DefaultValueBehavior.Send;
      }
    }

    private void ValidateWildcardTypeProperty(ISOAPActionInputWildcard obj, WildcardType value, IValidationMessageCreator validationMessageCreator) {
      // The message names the input so the user can locate the unsupported anyAttribute wildcard.
      if (value != WildcardType.Any) {
        validationMessageCreator.CreateErrorMessage("Invalid element", "Input " + obj.Name + " is a wildcard of type anyAttribute which is not supported. Please upgrade your Service Studio version");
      }
    }

    /// <summary>
    /// Forwards to the base implementation unchanged.
    /// </summary>
    private string GetHelpUrl(ISOAPActionInputWildcard obj) {
      return base.GetHelpUrl(obj);
    }

    private string GetHelpUrlForProperties(ISOAPActionInputWildcard obj, string propertyName) {
      return base.GetHelpUrlForProperties(obj, propertyName);
    }

    /// <summary>
    /// These two types tie the descriptor to the interface that the casts above use and to its
    /// concrete model class.
    /// </summary>
    public override System.Type ConcreteInterfaceType => typeof(ISOAPActionInputWildcard);
    public override System.Type ConcreteClassType => typeof(SOAPActionInputWildcard);

    public override string GetESpaceTab() {
      // The tab comes from the singleton Kind of SOAPActionInputWildcard rather than being stored
      // on this descriptor.
      return SOAPActionInputWildcard.Kind.Instance.ESpaceTreeTab;
    }
  }
}
