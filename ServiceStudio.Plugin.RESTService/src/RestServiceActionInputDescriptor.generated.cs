/*
 * Describes the RestServiceActionInput type to the plugin framework. Its static constructor
 * defines five properties (IsMandatory, ReceiveIn, DefaultValue, ReceiveAs and IsSensitive), and
 * the object class reads and writes its values through them. Property updates and per-property
 * validation arrive with a property name and are dispatched by string comparison; only ReceiveIn
 * has logic, which clears ReceiveAs for Body inputs and rejects data types that cannot be received
 * in the chosen place. Object validation allows at most one Body input per parent method, and
 * renaming an input rewrites its {name} placeholder in the parent's URL path. Read-only and
 * visibility rules follow the current ReceiveIn value.
 */
namespace ServiceStudio.Plugin.RESTService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.Descriptors.Properties;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.Integration;
    
    /// <summary>
    /// Provides descriptor information about objects of type: 'RestServiceActionInput'
    /// </summary>
    [BridaNia.Model.Plugins.CustomObjectAttribute("{44C0D458-2658-4FA6-81DD-07B538BEA8C8}")]
    [ServiceStudio.PluginAPI.CustomServiceStudioObjectAttribute(HasDependentProperties=true, CommandsInGroupOrder=1, CommandsGroupOrder=8, Description="Input parameter of an exposed REST API Method.")]
    internal sealed class RestServiceActionInputDescriptor : CustomActionInputDescriptor<RestServiceActionInputDescriptor, RestServiceActionDescriptor>
    {
        /// <summary>
        /// Title shared by every invalid-data-type error raised in ValidateReceiveInProperty. It is
        /// internal, so other classes in the assembly can use the same title.
        /// </summary>
        internal const string InvalidDataType = @"Invalid Data Type";
        
        /// <summary>
        /// Format string with three slots: {0} is the quoted data type label, {1} is the display
        /// name of ReceiveIn, and {2} is the display value of the chosen option.
        /// </summary>
        private const string InvalidDataTypeMessage = @"Data type '{0}' cannot be received when the '{1}' property is set to '{2}'. Review the data type of the input parameter.";
        
        /// <summary>
        /// Passed unchanged as the help argument of each invalid-data-type error.
        /// </summary>
        private const string InvalidDataTypeHelpUrl = @"2008";
        
        /// <summary>
        /// All five property fields are assigned only in the static constructor, so they exist
        /// before any instance accessor or handler uses them.
        /// </summary>
        public static readonly ServiceStudio.PluginAPI.Descriptors.Properties.BuiltInProperty IsMandatoryProperty;
        
        public static readonly ServiceStudio.PluginAPI.Descriptors.Properties.EnumProperty<ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn> ReceiveInProperty;
        
        public static readonly ServiceStudio.PluginAPI.Descriptors.Properties.BuiltInProperty DefaultValueProperty;
        
        public static readonly ServiceStudio.PluginAPI.Descriptors.Properties.StringProperty ReceiveAsProperty;
        
        public static readonly ServiceStudio.PluginAPI.Descriptors.Properties.EnumProperty<ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive> IsSensitiveProperty;
        
        /// <summary>
        /// Yields the properties in a fixed order: IsMandatory, ReceiveIn, DefaultValue, ReceiveAs,
        /// IsSensitive. Any caller that enumerates them sees that order.
        /// </summary>
        protected sealed override System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Descriptors.Properties.Property> GetBasePropertyDefinitions()
        {
            yield return ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.IsMandatoryProperty;
            yield return ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.ReceiveInProperty;
            yield return ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.DefaultValueProperty;
            yield return ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.ReceiveAsProperty;
            yield return ServiceStudio.Plugin.RESTService.RestServiceActionInputDescriptor.IsSensitiveProperty;
        }
        
        public sealed override void OnPropertyUpdate(ServiceStudio.PluginAPI.Model.ICustomObject obj, ServiceStudio.PluginAPI.Descriptors.Properties.Property property, object value, ServiceStudio.PluginAPI.UpdateReason reason)
        {
            // Updates that arrive before the object reports IsInitialized are ignored. This means
            // the ReceiveIn handler cannot clear ReceiveAs while the object is still being set up.
            if (!(obj.IsInitialized))
            {
                return;
            }
            // Throws InvalidCastException if obj does not implement IRestServiceActionInput.
            ServiceStudio.Plugin.RESTService.IRestServiceActionInput convertedObj = ((ServiceStudio.Plugin.RESTService.IRestServiceActionInput)(obj));
            // Dispatch is by the property's Name string, so these literals must match the names
            // passed in the static constructor. If one is renamed there and not here, its branch
            // is skipped without any error.
            string propertyName = ((BridaNia.Model.Plugins.AbstractProperty)(property)).Name;
            if ((propertyName == "IsMandatory"))
            {
            }
            else
            {
                if ((propertyName == "ReceiveIn"))
                {
                    // Of all the names, only ReceiveIn has an update handler. The value is unboxed
                    // to the enum, so it must actually be a ReceiveIn.
                    this.OnReceiveInPropertyUpdated(convertedObj, ((ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn)(value)), reason);
                }
                else
                {
                    if ((propertyName == "DefaultValue"))
                    {
                    }
                    else
                    {
                        if ((propertyName == "ReceiveAs"))
                        {
                        }
                        else
                        {
                            if ((propertyName == "IsSensitive"))
                            {
                            }
                        }
                    }
                }
            }
        }
        
        public sealed override void ValidateProperty(ServiceStudio.PluginAPI.Model.ICustomObject obj, ServiceStudio.PluginAPI.Descriptors.Properties.Property property, object value, ServiceStudio.PluginAPI.Model.IValidationMessageCreator validationMessageCreator)
        {
            // Unlike OnPropertyUpdate, this method has no IsInitialized check, so validation runs
            // for any object passed in.
            ServiceStudio.Plugin.RESTService.IRestServiceActionInput convertedObj = ((ServiceStudio.Plugin.RESTService.IRestServiceActionInput)(obj));
            string propertyName = ((BridaNia.Model.Plugins.AbstractProperty)(property)).Name;
            if ((propertyName == "IsMandatory"))
            {
            }
            else
            {
                if ((propertyName == "ReceiveIn"))
                {
                    // ReceiveIn is the only property with its own validation. The other names fall
                    // through without any messages.
                    this.ValidateReceiveInProperty(convertedObj, ((ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn)(value)), validationMessageCreator);
                }
                else
                {
                    if ((propertyName == "DefaultValue"))
                    {
                    }
                    else
                    {
                        if ((propertyName == "ReceiveAs"))
                        {
                        }
                        else
                        {
                            if ((propertyName == "IsSensitive"))
                            {
                            }
                        }
                    }
                }
            }
        }
        
        private void OnReceiveInPropertyUpdated(ServiceStudio.Plugin.RESTService.IRestServiceActionInput obj, ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn value, ServiceStudio.PluginAPI.UpdateReason reason)
        {
            // Undo updates return early, so undoing a ReceiveIn change never clears ReceiveAs.
            // Only other update reasons do.
            if ((reason == UpdateReason.Undo))
            {
                return;
            }
            // When receiving the value in the Body should not be able to set a name.
            if ((obj.ReceiveIn == Enumerations.ReceiveIn.Body))
            {
                // Reads the object's ReceiveIn rather than the value parameter. Example: an input
                // with ReceiveIn Header and ReceiveAs Content-Language that is switched to Body
                // ends with ReceiveAs set to null, which matches PropertyIsReadOnly locking the
                // field for Body.
                obj.ReceiveAs = null;
            }
        }
        
        private void ValidateReceiveInProperty(ServiceStudio.Plugin.RESTService.IRestServiceActionInput obj, ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn value, ServiceStudio.PluginAPI.Model.IValidationMessageCreator validationMessageCreator)
        {
            Enumerations.ReceiveIn currentReceiveInPropertyEnumValue = value;
            string receiveInPropertyDisplayValue = ReceiveInProperty.GetDisplayValueFor(currentReceiveInPropertyEnumValue);
            // The type kind comes from the object's data type through ICustomObjectWithType. The
            // cast throws if obj does not implement that interface.
            BridaNia.Model.Plugins.TypeKind typeKind = ((ServiceStudio.PluginAPI.Model.ICustomObjectWithType)(obj)).Type.TypeKind;
            // Object data types are rejected for every ReceiveIn value, Body included.
            if ((typeKind == BridaNia.Model.Plugins.TypeKind.Object))
            {
                validationMessageCreator.CreateErrorMessage(InvalidDataType, string.Format(InvalidDataTypeMessage, "\'Object\'", ReceiveInProperty.DisplayName, receiveInPropertyDisplayValue), InvalidDataTypeHelpUrl);
            }
            // For URL and Header, binary data, lists and structures are also rejected. With Body,
            // only the Object check above applies.
            if (((currentReceiveInPropertyEnumValue == Enumerations.ReceiveIn.URL) 
                        || (currentReceiveInPropertyEnumValue == Enumerations.ReceiveIn.Header)))
            {
                // At most one of these three errors is raised, because the kinds are tested with
                // else-if. Example: a List input with ReceiveIn Header gets one error whose text
                // names List, Receive In and Header.
                if ((typeKind == BridaNia.Model.Plugins.TypeKind.BinaryData))
                {
                    validationMessageCreator.CreateErrorMessage(InvalidDataType, string.Format(InvalidDataTypeMessage, "\'Binary Data\'", ReceiveInProperty.DisplayName, receiveInPropertyDisplayValue), InvalidDataTypeHelpUrl);
                }
                else if ((typeKind == BridaNia.Model.Plugins.TypeKind.List))
                {
                    validationMessageCreator.CreateErrorMessage(InvalidDataType, string.Format(InvalidDataTypeMessage, "\'List\'", ReceiveInProperty.DisplayName, receiveInPropertyDisplayValue), InvalidDataTypeHelpUrl);
                }
                else if ((typeKind == BridaNia.Model.Plugins.TypeKind.Structure))
                {
                    validationMessageCreator.CreateErrorMessage(InvalidDataType, string.Format(InvalidDataTypeMessage, "\'Structure\'", ReceiveInProperty.DisplayName, receiveInPropertyDisplayValue), InvalidDataTypeHelpUrl);
                }
                // Header inputs also have their ReceiveAs name checked by
                // RestServiceActionDescriptor.ValidateHeaderName. This runs even when a data type
                // error was already raised, so both messages can appear together.
                if ((currentReceiveInPropertyEnumValue == Enumerations.ReceiveIn.Header))
                {
                    RestServiceActionDescriptor.ValidateHeaderName(obj.ReceiveAs, true, validationMessageCreator);
                }
            }
        }
        
        private string GetHelpUrl(ServiceStudio.Plugin.RESTService.IRestServiceActionInput obj)
        {
            // Forwards to the public override below, which returns the same fixed value for every
            // object.
            return this.GetHelpUrl(((ServiceStudio.PluginAPI.Model.ICustomObject)(obj)));
        }
        
        private string GetHelpUrlForProperties(ServiceStudio.Plugin.RESTService.IRestServiceActionInput obj, string propertyName)
        {
            // Forwards to the ICustomObject overload with the same property name.
            return this.GetHelpUrlForProperties(((ServiceStudio.PluginAPI.Model.ICustomObject)(obj)), propertyName);
        }
        
        public override System.Type ConcreteInterfaceType
        {
            get
            {
                // Ties the descriptor to IRestServiceActionInput. The Kind reports the same
                // interface.
                return typeof(ServiceStudio.Plugin.RESTService.IRestServiceActionInput);
            }
        }
        
        public override Type ConcreteClassType
        {
            get
            {
                // Ties the descriptor to the RestServiceActionInput class, whose Kind in turn
                // points back to this descriptor.
                return typeof(RestServiceActionInput);
            }
        }
        
        public override string GetESpaceTab()
        {
            // The tab is read from the Kind singleton, so the descriptor and the kind always
            // report the same tab.
            return ((ServiceStudio.Model.AbstractObjectKind)(RestServiceActionInput.Kind.Instance)).ESpaceTreeTab;
        }
        
        public override void OnBeforeNameChange(ServiceStudio.PluginAPI.Model.ICustomObject obj, string oldName, string newName)
        {
            // Base handling runs first, and the URL path rewrite follows it.
            base.OnBeforeNameChange(obj, oldName, newName);
            // The parent is cast to ICustomActionFlow. An input whose parent is not one throws
            // InvalidCastException.
            ICustomActionFlow customActionFlow = ((ICustomActionFlow)(((ServiceStudio.PluginAPI.Model.IModelObject)(obj)).GetParent()));
            // Every {oldName} in the path is replaced by {newName}, comparing case-sensitively.
            // Example: /orders/{Id}/items with Id renamed to OrderId becomes
            // /orders/{OrderId}/items. An Id that is not wrapped in braces stays unchanged.
            RestServiceActionDescriptor.URLPathProperty.SetValue(customActionFlow, RestServiceActionDescriptor.URLPathProperty.GetValue(customActionFlow).Replace(("{" 
                            + (oldName + "}")), ("{" 
                            + (newName + "}"))));
        }
        /// <summary>
        /// Indicates if a property is read-only for the specified object's current state.
        /// </summary>
        /// <param name="obj">
        /// The object being queried.
        /// </param>
        /// <param name="property">
        /// The property being queried.
        /// </param>
        /// <returns>
        /// True if the property is read-only.
        /// </returns>
        public override bool PropertyIsReadOnly(ServiceStudio.PluginAPI.Model.ICustomObject obj, ServiceStudio.PluginAPI.Descriptors.Properties.Property property)
        {
            if ((property == RestServiceActionInputDescriptor.ReceiveAsProperty))
            {
                // ReceiveAs is locked exactly while ReceiveIn is Body, which matches the clearing
                // in OnReceiveInPropertyUpdated. It stays editable for URL and Header, and every
                // other property follows the base rule.
                return (RestServiceActionInputDescriptor.ReceiveInProperty.GetValue(obj) == ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn.Body);
            }
            return base.PropertyIsReadOnly(obj, property);
        }
        /// <summary>
        /// Indicates if a property is visible for the specified object's current state.
        /// </summary>
        /// <param name="obj">
        /// The object being queried.
        /// </param>
        /// <param name="property">
        /// The property being queried.
        /// </param>
        /// <returns>
        /// True if the property is visible.
        /// </returns>
        public override bool PropertyIsVisible(ServiceStudio.PluginAPI.Model.ICustomObject obj, ServiceStudio.PluginAPI.Descriptors.Properties.Property property)
        {
            if ((property == RestServiceActionInputDescriptor.IsSensitiveProperty))
            {
                // Log Redaction is hidden for URL inputs and shown for Header and Body inputs.
                return (((obj as ServiceStudio.Plugin.RESTService.IRestServiceActionInput)).ReceiveIn != Enumerations.ReceiveIn.URL);
            }
            return base.PropertyIsVisible(obj, property);
        }
        /// <summary>
        /// Validates the specified object inside the specified validation context.
        /// </summary>
        /// <param name="obj">
        /// The object being validated
        /// </param>
        /// <param name="validationMessageCreator">
        /// The validation context.
        /// </param>
        public override void Validate(ServiceStudio.PluginAPI.Model.ICustomObject obj, ServiceStudio.PluginAPI.Model.IValidationMessageCreator validationMessageCreator)
        {
            // Base validation runs first. The Body check adds its own message to the base messages
            // and does not replace them.
            base.Validate(obj, validationMessageCreator);
            // The count runs only when this input itself receives in Body, so URL and Header
            // inputs never raise this error.
            if ((RestServiceActionInputDescriptor.ReceiveInProperty.GetValue(obj) == ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn.Body))
            {
                ICustomActionFlow customActionFlow = ((ICustomActionFlow)(((ServiceStudio.PluginAPI.Model.IModelObject)(obj)).GetParent()));
                // Counts the inputs of the parent flow, this one included, whose ReceiveIn is
                // Body. Example: two Body inputs give a count of 2, which is above 1, so each of
                // them reports the error when it is validated. A single Body input gives 1 and
                // passes.
                if ((customActionFlow.InputParameters.Count((ICustomActionInput input) => (RestServiceActionInputDescriptor.ReceiveInProperty.GetValue(input) == ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn.Body)) > 1))
                {
                    // The message names the method and shows the ReceiveIn display name and the
                    // display text for Body. No help argument is given.
                    validationMessageCreator.CreateErrorMessage("Multiple Inputs in Body", string.Format("Method \'{0}\' can have only one input parameter with \'{1}\' property set to \'{2}\'.", customActionFlow.Name, RestServiceActionInputDescriptor.ReceiveInProperty.DisplayName, RestServiceActionInputDescriptor.ReceiveInProperty.GetDisplayValueFor(Enumerations.ReceiveIn.Body)), null);
                }
            }
        }
        /// <summary>
        /// Gets the custom help URL for the specific object.
        /// </summary>
        /// <param name="obj">
        /// The object instance.
        /// </param>
        /// <returns>
        /// Returns the custom help URL.
        /// </returns>
        public override string GetHelpUrl(ServiceStudio.PluginAPI.Model.ICustomObject obj)
        {
            // Returns the same fixed value for every object, whatever its state.
            return "30059";
        }
        
        static RestServiceActionInputDescriptor()
        {
            IsMandatoryProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.BuiltInProperty("IsMandatory", @"", true);
            // Maps each ReceiveIn value to its display text. These three are the only values
            // offered.
            EnumProperty<ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn>.Values ReceiveInPropertyAllowedValues = new ServiceStudio.PluginAPI.Descriptors.Properties.EnumProperty<ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn>.Values();
            ReceiveInPropertyAllowedValues.Add(ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn.URL, "URL");
            ReceiveInPropertyAllowedValues.Add(ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn.Header, "Header");
            ReceiveInPropertyAllowedValues.Add(ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn.Body, "Body");
            // ReceiveIn is shown as Receive In, defaults to URL, and has a value filter that
            // accepts every value.
            ReceiveInProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.EnumProperty<ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn>("ReceiveIn", "Receive In", ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn.URL, "Specifies if the value of the input parameter is to be received in the URL, the Header or Body of the HTTP request.", @"Advanced", true, false, ReceiveInPropertyAllowedValues, delegate(ICustomObject obj, ServiceStudio.Plugin.RESTService.Enumerations.ReceiveIn value)
            {
                return true;
            });
            DefaultValueProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.BuiltInProperty("DefaultValue", "Advanced", true);
            // ReceiveAs is shown as Name in Request and starts as null, the same value the update
            // handler writes for Body inputs.
            ReceiveAsProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.StringProperty("ReceiveAs", "Name in Request", null, "The parameter name received in the request, for example: Content-Language.", false, "Advanced", "", true, false, false, null);
            EnumProperty<ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive>.Values IsSensitivePropertyAllowedValues = new ServiceStudio.PluginAPI.Descriptors.Properties.EnumProperty<ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive>.Values();
            // Yes maps to Sensitive and No maps to NotSensitive.
            IsSensitivePropertyAllowedValues.Add(ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive.Sensitive, "Yes");
            IsSensitivePropertyAllowedValues.Add(ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive.NotSensitive, "No");
            // Log Redaction defaults to NotSensitive and is linked to RedactedIntegrationLogs, the
            // feature that AddModelFeaturesUsages reports when the value is Sensitive.
            IsSensitiveProperty = new ServiceStudio.PluginAPI.Descriptors.Properties.EnumProperty<ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive>("IsSensitive", "Log Redaction", ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive.NotSensitive, "Set to Yes to hide sensitive information (for example, passwords) in the log entry.", @"Advanced", true, false, IsSensitivePropertyAllowedValues, delegate(ICustomObject obj, ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive value)
            {
                return true;
            }, ModelFeatures.RedactedIntegrationLogs);
        }
    }

}
