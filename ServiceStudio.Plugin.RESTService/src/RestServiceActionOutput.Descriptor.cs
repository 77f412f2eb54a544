/*
 * Defines the editor metadata for an output parameter of an exposed REST method: four extra
 * properties (Send In, Default Value, Name in Response, Log Redaction), how they react to edits,
 * when Name in Response is read-only, and what makes an output invalid. The SendIn value drives
 * everything else. Setting it to Body clears and locks SendAs. Setting it to Header unlocks SendAs
 * and enables header name checks. Type checks reject some data kinds, and Validate allows at most
 * one Body output per method.
 */
using BridaNia.Model.Plugins;
using ServiceStudio.Plugin.RESTService.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.RESTService
{
    [CustomObject("{3E9640D2-B6BC-4FDA-BCD2-A931727714AE}")]
    [CustomServiceStudioObject(
        HasDependentProperties = true,
        Description = "Output parameter of an exposed REST API Method.",
        CommandsInGroupOrder = 2f,
        CommandsGroupOrder = 8f
        )]
    internal sealed class RestServiceActionOutputDescriptor : CustomActionOutputDescriptor<RestServiceActionOutputDescriptor, RestServiceActionDescriptor>
    {

        /// <summary>
        /// Every value passes the validity delegate, so bad combinations are reported by
        /// ValidateSendInProperty instead. The Values table supplies the display text that
        /// GetDisplayValueFor puts into the error messages.
        /// </summary>
        public static readonly ServiceStudio.PluginAPI.Descriptors.Properties.EnumProperty<ServiceStudio.Plugin.RESTService.Enumerations.SendIn> SendInProperty = new EnumProperty<SendIn>("SendIn", "Send In",
                default,
                "Indicates whether the output parameter is sent in the HTTP Header or Body.",
                "Advanced",
                true, false,
                new EnumProperty<SendIn>.Values
                {
                        { SendIn.Body, "Body" },
                        { SendIn.Header, "Header" },
                },
                (obj, value) => true);


        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty("DefaultValue", "Advanced", true);
        /// <summary>
        /// Holds the header name for outputs sent in Header. It is locked by PropertyIsReadOnly and
        /// cleared by OnSendInPropertyUpdated while SendIn is Body, and only the Header branch of
        /// ValidateSendInProperty checks its content.
        /// </summary>
        public static readonly StringProperty SendAsProperty = new StringProperty(
                        "SendAs", // Name of this property
                        "Name in Response", // Display name
                        null,
                        "The parameter name sent in the response, for example: Content-Language.",
                        false,
                        "Advanced",
                        "",
                        true,
                        false,
                        false
                        );

        /// <summary>
        /// Defaults to NotSensitive. The last argument passes ModelFeatures.RedactedIntegrationLogs
        /// along with the property definition.
        /// </summary>
        public static readonly ServiceStudio.PluginAPI.Descriptors.Properties.EnumProperty<ServiceStudio.Plugin.RESTService.Enumerations.IsSensitive> IsSensitiveProperty = new EnumProperty<IsSensitive>("IsSensitive", "Log Redaction",
                IsSensitive.NotSensitive, // Default value
                "Set to Yes to hide sensitive information (for example, passwords) in the log entry.",
                "Advanced", // Category
                true, // Show in properties panel
                false, // Read only
                new EnumProperty<IsSensitive>.Values // List of values for the property
				{
                    { IsSensitive.Sensitive, "Yes" },
                    { IsSensitive.NotSensitive, "No" }
                },
                (obj, value) => true, ModelFeatures.RedactedIntegrationLogs); // Supports value delegate

        internal const string InvalidDataType = "Invalid Data Type";
        /// <summary>
        /// Yields the four plugin properties in a fixed order.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return SendInProperty;
            yield return DefaultValueProperty;
            yield return SendAsProperty;
            yield return IsSensitiveProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates on objects that are not yet initialized are ignored, so side effects such as
            // clearing SendAs do not run for them.
            if (!obj.IsInitialized)
            {
                return;
            }

            // to access the properties in obj, cast it to the interface we have defined
            var rsObj = (IRestServiceActionOutput)obj;

            // Only SendIn has an update side effect; the other named cases do nothing, and unknown
            // property names fall through silently.
            switch (property.Name)
            {
                case "SendIn":
                    OnSendInPropertyUpdated(rsObj, (ServiceStudio.Plugin.RESTService.Enumerations.SendIn)value, reason);
                    break;
                case "DefaultValue":
                    break;
                case "SendAs":
                    break;
                case "IsSensitive":
                    break;
            }
        }

        /// <summary>
        /// Unlike OnPropertyUpdate, there is no IsInitialized guard here, so the cast to
        /// IRestServiceActionOutput must succeed for every object passed in.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var rsObj = (IRestServiceActionOutput)obj;

            switch (property.Name)
            {
                case "SendIn":
                    ValidateSendInProperty(rsObj, (ServiceStudio.Plugin.RESTService.Enumerations.SendIn)value, validationMessageCreator);
                    break;
                case "DefaultValue":
                    break;
                case "SendAs":
                    break;
                case "IsSensitive":
                    break;
            }
        }

        const string InvalidDataTypeMessage = "Data type '{0}' cannot be sent when the '{1}' property is set to '{2}'. Review the data type of the output parameter.";
        const string InvalidDataTypeHelpUrl = "2008";
        #region Properties Callbacks

        // def on property update callbacks
        void OnSendInPropertyUpdated(IRestServiceActionOutput obj, SendIn value, UpdateReason reason)
        {
            // Copied objects keep the SendAs they were copied with.
            if (reason == UpdateReason.Copy)
            {
                return;
            }
            // Reads the object's stored SendIn rather than the value argument. Clearing SendAs for
            // Body keeps a header name from lingering on an output that PropertyIsReadOnly has
            // just locked.
            if (obj.SendIn == SendIn.Body)
            {
                obj.SendAs = null;
            }
        }

        // def validate property callbacks
        void ValidateSendInProperty(IRestServiceActionOutput obj, SendIn value, IValidationMessageCreator validationMessageCreator)
        {
            var sendIn = (SendIn)value;
            var sendInDisplayValue = SendInProperty.GetDisplayValueFor(sendIn);
            var typeKind = obj.Type.TypeKind;
            // Record types are rejected for both Body and Header, which is why this check sits
            // outside the Header branch.
            if (typeKind == TypeKind.Record)
            {
                validationMessageCreator.CreateErrorMessage(InvalidDataType,
                    string.Format(InvalidDataTypeMessage, "'Object'", SendInProperty.DisplayName, sendInDisplayValue),
                    InvalidDataTypeHelpUrl);
            }
            // For Header, Binary, List and Structure types each add one error, and other kinds
            // pass the switch. SendAs is then checked by
            // RestServiceActionDescriptor.ValidateHeaderName regardless of type. For example, a
            // List output sent in Header gets the type error plus whatever the header name check
            // reports.
            if (sendIn == SendIn.Header)
            {
                switch (typeKind)
                {
                    case TypeKind.Binary:
                        validationMessageCreator.CreateErrorMessage(InvalidDataType,
                            string.Format(InvalidDataTypeMessage, "'Binary Data'", SendInProperty.DisplayName, sendInDisplayValue),
                            InvalidDataTypeHelpUrl);
                        break;
                    case TypeKind.List:
                        validationMessageCreator.CreateErrorMessage(InvalidDataType,
                            string.Format(InvalidDataTypeMessage, "'List'", SendInProperty.DisplayName, sendInDisplayValue),
                            InvalidDataTypeHelpUrl);
                        break;
                    case TypeKind.Structure:
                        validationMessageCreator.CreateErrorMessage(InvalidDataType,
                            string.Format(InvalidDataTypeMessage, "'Structure'", SendInProperty.DisplayName, sendInDisplayValue),
                            InvalidDataTypeHelpUrl);
                        break;
                }
                RestServiceActionDescriptor.ValidateHeaderName(obj.SendAs, false, validationMessageCreator);
            }
        }
        #endregion Properties Callbacks

        #region Help
        /// <summary>
        /// These interface-typed helpers cast back to ICustomObject and call the base-signature
        /// methods; GetHelpUrl lands on the override at the end of the class.
        /// </summary>
        string GetHelpUrl(IRestServiceActionOutput obj) => GetHelpUrl((ICustomObject)obj);

        string GetHelpUrlForProperties(IRestServiceActionOutput obj, string propertyName) => GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        #endregion Help

        #region Class properties


        /// <summary>
        /// Ties this descriptor to the model interface and class it describes.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(IRestServiceActionOutput);

        public override Type ConcreteClassType => typeof(RestServiceActionOutput);

        public override string GetESpaceTab() => RestServiceActionOutput.Kind.Instance.ESpaceTreeTab;
        #endregion Class properties

        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            if (property == SendAsProperty)
            {
                // SendAs is editable only while SendIn is Header, the one other value of the enum.
                return (SendInProperty.GetValue(obj) == SendIn.Body);

            }
            return base.PropertyIsReadOnly(obj, property);
        }

        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            base.Validate(obj, validationMessageCreator);
            // The count includes this object, so a result above one means a sibling also uses
            // Body. With outputs A(Body), B(Body) and C(Header), A and B each get the error, and C
            // is skipped by the first condition. The check only runs when the parent is an
            // ICustomActionFlow.
            if (SendInProperty.GetValue(obj) == SendIn.Body &&
                    ((IModelObject)obj).GetParent() is ICustomActionFlow parent &&
                    parent.OutputParameters.Count(input => SendInProperty.GetValue(input) == SendIn.Body) > 1)
            {
                validationMessageCreator.CreateErrorMessage("Multiple Outputs in Body",
                    $"Method '{parent.Name}' can have only one output parameter when the '{SendInProperty.DisplayName}' property is set to '{SendInProperty.GetDisplayValueFor(SendIn.Body)}'.");
            }
        }

        #region Overrides

        /// <summary>
        /// Fixed help topic id for this object kind, returned for every object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj) => "30060";

        #endregion Overrides
    }
}
