using System;
using System.Collections.Generic;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model;

namespace ServiceStudio.Plugin.REST
{
    /// <summary>
    /// Descriptor for the RestActionOutput.<br/>
    /// </summary>
    [CustomServiceStudioObject(
        DisplayName = "Output Parameter",
        Description = "Output parameter of a consumed REST API Method.",
        HasDependentProperties = true)]
    [CustomObject("{6C6F3E04-1C9D-45C7-A3AD-4DE2DF877AFD}")]
    internal sealed class RestActionOutputDescriptor : CustomActionOutputDescriptor<RestActionOutputDescriptor, RestActionDescriptor>
    {
        /// <summary>
        /// Title, message format and help id shared by both invalid header placement errors; the
        /// message takes the quoted type name as its only argument.
        /// </summary>
        private const string InvalidPlacement = "Invalid Receive In";
        private const string InvalidPlacementMessage = "Output parameters with {0} data type can only be received in the request body.";
        private const string InvalidPlacementHelpUrl = "17212";

        /// <summary>
        /// Defines if the action output was either found in the Header or Body.<br/>
        /// </summary>
        public static readonly EnumProperty<OutputPlacement> OutputPlacementProperty = new EnumProperty<OutputPlacement>(
            "OutputPlacement",
            "Receive In",
            OutputPlacement.BodyPlacement,
            "Indicates whether the output parameter is found in the HTTP Header or Body.",
            "Advanced",
            true,
            false,
            new EnumProperty<OutputPlacement>.Values
                {
                    { OutputPlacement.BodyPlacement, "Body" },
                    { OutputPlacement.HeaderPlacement, "Header" }
                },
            (obj, value) => true,
            null);

        /// <summary>
        /// Defines the name of the REST response item in its original format.<br/>
        /// </summary>
        public static readonly StringProperty OriginalNameProperty = new StringProperty(
            "Original Name",
            "Name in Response",
            null,
            "Original name of the output parameter that is used in the HTTP response.\nIf not specified, it has the same value as the Name.",
            false,
            "Advanced",
            "",
            true,
            false,
            false,
            null);

        /// <summary>
        /// Default value uses the built-in property, grouped with the other settings under
        /// Advanced.
        /// </summary>
        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty(
            "DefaultValue",
            "Advanced",
            true,
            null
        );

        /// <summary>
        /// Defaults to Sensitive so new outputs are redacted in logs unless set to No; the property
        /// is tied to the redacted integration logs feature.
        /// </summary>
        public static readonly EnumProperty<IsSensitive> IsSensitiveProperty = new EnumProperty<IsSensitive>(
            "IsSensitive",
            "Log Redaction",
            IsSensitive.Sensitive,
            "Set to Yes to hide sensitive information (for example, passwords) in the log entry.",
            "Advanced",
            true,
            false,
            new EnumProperty<IsSensitive>.Values
            {
                { IsSensitive.Sensitive, "Yes" },
                { IsSensitive.NotSensitive, "No" }
            },
            (obj, value) => true,
            ModelFeatures.RedactedIntegrationLogs);

        /// <summary>
        /// Validation method that will be called by ServiceStudio for validation of this descriptor's Model-Object
        /// </summary>
        /// <param name="obj">ICustomObject that this descriptor creates</param>
        /// <param name="validationMessageCreator">Instance of IValidationMessageCreator to gather validation messages</param>
        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            // Base validation runs first, then the shared check on how REST callback structures
            // are used by this output.
            base.Validate(obj, validationMessageCreator);
            RestCallbackStructureDescriptor.ValidateRestCallbackStructureUsage(obj, validationMessageCreator);
        }

        /// <summary>
        /// true, if this properties ReadOnly flag evaluates as read only.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            // The response name is editable only outside Body placement, matching the rule that
            // only header outputs use it.
            if (property == OriginalNameProperty)
            {
                return OutputPlacementProperty.GetValue(obj) == OutputPlacement.BodyPlacement;
            }

            return base.PropertyIsReadOnly(obj, property);
        }

        /// <summary>
        /// Gets the help url for this object's descriptor.
        /// </summary>
        /// <returns>The help URL to show in the Properties panel</returns>
        public override string GetHelpUrl(ICustomObject obj)
        {
            // Every output of this kind shares this help id, whatever its placement.
            return "30081";
        }

        public override bool PropertyIsVisible(ICustomObject obj, Property property)
        {
            var custObj = obj as IRestActionOutput;

            if (property == OriginalNameProperty)
            {
                // Visibility uses the typed model value while read-only state uses the property
                // getter; both must agree that Header is the only placement showing the response
                // name. The cast assumes every object handled here is an IRestActionOutput,
                // otherwise this dereference throws.
                return custObj.OutputPlacement == OutputPlacement.HeaderPlacement;
            }

            return base.PropertyIsVisible(obj, property);
        }

        /// <summary>
        /// Returns the base list of ServiceStudio.PluginAPI.Property object<br/> instance defining the default order for the properties of this descriptor.<br/>
        /// </summary>
        /// <returns>An IEnumerable of ServiceStudio.PluginAPI.Property objects.</returns>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            // This order is the default order of the properties in the panel.
            yield return OutputPlacementProperty;
            yield return OriginalNameProperty;
            yield return DefaultValueProperty;
            yield return IsSensitiveProperty;
        }

        /// <summary>
        /// Processes modifications of custom defined properties. Triggered by ServiceStudio if the user has changed the contents of the property or for initialization of the object.<br/>
        /// </summary>
        /// <param name="obj">The model-time object to which we are adding properties, of type <code>ICustomObject</code></param>
        /// <param name="property">The property that invoked the update method</param>
        /// <param name="value">The new value (in IntegrationStudio the value may be assigned to the ICustomObject from within this method</param>
        /// <param name="reason">The reason why the property was updated, initialize, the property was set by the user, the help was pressed or the property was copied from another concept</param>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates raised during initialization are ignored, so loading a stored Body output
            // never wipes its response name.
            if (!obj.IsInitialized)
            {
                return;
            }

            // The cast throws for any object that is not an IRestActionOutput; this descriptor
            // only creates that type.
            var restObj = (IRestActionOutput)obj;

            switch (property.Name)
            {
                // Matched by the internal property name, so renaming the identifier of
                // OutputPlacementProperty would silently stop this handler.
                case "OutputPlacement":
                    this.OnOutputPlacementPropertyUpdated(restObj, (OutputPlacement)value, reason);
                    break;

                // These names must equal the first constructor argument of each property; Original
                // Name uses its display-style name with a space.
                case "Original Name":
                case "DefaultValue":
                case "IsSensitive":
                    break;
            }
        }

        /// <summary>
        /// Processes validation of single properties. Triggered by ServiceStudio if the user has changed the contents of the property.<br/>
        /// </summary>
        /// <param name="obj">The model-time object to which we are adding properties, of type <code>ICustomObject</code></param>
        /// <param name="property">The property that invoked the update method</param>
        /// <param name="value">The new value.If you need to modify the Model - using either the Property-Setters or remove Properties and value is of type <code>IIntegrationObject</code>, you must do so within a try/catch for a <code>PropertyBeingModifiedException</code>.  Executing the code outside of a try/catch may result in improper execution.</param>
        /// <param name="validationMessageCreator">Reference to the validation message factory</param>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var restObj = (IRestActionOutput)obj;
            switch (property.Name)
            {
                // Validation runs with the proposed value, which may differ from the placement
                // still stored on the object.
                case "OutputPlacement":
                    this.ValidateOutputPlacementProperty(restObj, (OutputPlacement)value, validationMessageCreator);
                    break;

                case "Original Name":
                case "DefaultValue":
                case "IsSensitive":
                    break;
            }
        }

        private void OnOutputPlacementPropertyUpdated(IRestActionOutput obj, OutputPlacement value, UpdateReason reason)
        {
            // A copied object keeps its response name as it came; clearing it on copy would lose
            // the header name of a duplicated Header output.
            if (reason == UpdateReason.Copy)
            {
                return;
            }

            // Reads the placement already stored on the object rather than the value argument, so
            // this handler expects the model to be updated before it runs. Switching to Body
            // clears the response name, which keeps a header-only name from lingering while the
            // field is hidden and read-only.
            if (obj.OutputPlacement == OutputPlacement.BodyPlacement)
            {
                obj.OriginalName = null;
            }
        }

        private void ValidateOutputPlacementProperty(IRestActionOutput obj, OutputPlacement value, IValidationMessageCreator validationMessageCreator)
        {
            // The display value is computed and discarded; the call has no effect on the messages
            // created below.
            _ = OutputPlacementProperty.GetDisplayValueFor(obj.OutputPlacement);
            // Only non-Body placements are checked. A Binary Data or Structure (including List)
            // output placed in a header gets an error; other type kinds pass without a message.
            if (value != OutputPlacement.BodyPlacement)
            {
                switch (obj.Type.TypeKind)
                {
                    case TypeKind.BinaryData:
                        validationMessageCreator.CreateErrorMessage(InvalidPlacement,
                            string.Format(InvalidPlacementMessage, "'Binary Data'"), InvalidPlacementHelpUrl);
                        break;
                    case TypeKind.Structure:
                        validationMessageCreator.CreateErrorMessage(InvalidPlacement,
                            string.Format(InvalidPlacementMessage, "'Structure' or 'List'"), InvalidPlacementHelpUrl);
                        break;
                }

                // The header name is checked only for Header placement, passing the stored
                // response name, which may be null when the user left it empty.
                if (value == OutputPlacement.HeaderPlacement)
                {
                    RestActionDescriptor.ValidateHeaderName(obj.OriginalName, false, validationMessageCreator);
                }
            }
        }

        /// <summary>
        /// Interface type of the Rest Action Output model.
        /// </summary>
        /// <returns>ConcreteInterfaceType for the Rest Action Output model implementation.</returns>
        public override Type ConcreteInterfaceType => typeof(IRestActionOutput);

        /// <summary>
        /// Class type of the Rest Action Output model.
        /// </summary>
        /// <returns>ConcreteClassType for the Rest Action Output model implementation.</returns>
        public override Type ConcreteClassType => typeof(RestActionOutput);

        /// <summary>
        /// Returns the eSpace tree tab of the Rest Action Output.
        /// </summary>
        public override string GetESpaceTab()
        {
            return RestActionOutput.Kind.Instance.ESpaceTreeTab;
        }

        private string GetHelpUrl(IRestActionOutput obj) => this.GetHelpUrl((ICustomObject)obj);

        private string GetHelpUrlForProperties(IRestActionOutput obj, string propertyName) => this.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
    }
}
