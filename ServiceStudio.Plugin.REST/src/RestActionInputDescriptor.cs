using ServiceStudio.Model;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using TypeKind = BridaNia.Model.Plugins.TypeKind;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Plugin.REST
{
    [CustomServiceStudioObject(DisplayName = "Input Parameter", Description = "Input parameter of a consumed REST API Method.", HasDependentProperties = true)]
    [CustomObject("{99C68359-6CC8-4B7D-99B9-C52FFE74FD4A}")]
    internal sealed class RestActionInputDescriptor : CustomActionInputDescriptor<RestActionInputDescriptor, RestActionDescriptor>
    {
        internal const string InvalidDataType = "Invalid Data Type";
        /// <summary>
        /// Format arguments: {0} is the quoted type display name, {1} the Send In display value,
        /// {2} the request format display value.
        /// </summary>
        private const string InvalidDataTypeMessage = "Cannot send a {0} parameter in the request '{1}' of a method with '{2}' request format. Change the parameter data type or the method request format.";
        /// <summary>
        /// Help identifier passed with every Invalid Data Type error raised in
        /// ValidateInputPlacementProperty.
        /// </summary>
        private const string InvalidDataTypeHelpUrl = "2008";

        internal const string InvalidParameterType = "Invalid Parameter Type";

        #region Properties


        /// <summary>
        /// Built-in property with no category; its value is read as a bool by PropertyIsReadOnly.
        /// </summary>
        public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty("IsMandatory", "", true, null);

        public static readonly EnumProperty<InputPlacement> InputPlacementProperty = new EnumProperty<InputPlacement>(
            name: "InputPlacement",
            displayName: "Send In",
            defaultValue: InputPlacement.UrlPlacement,
            description: "Name to use for the parameter in the request. Only available when parameter is sent in the header of the request.",
            group: "Advanced", isReadOnly: false,
            predefinedValues: new EnumProperty<InputPlacement>.Values
            {
                { InputPlacement.UrlPlacement, "URL" },
                { InputPlacement.HeaderPlacement, "Header" },
                { InputPlacement.BodyPlacement, "Body" }
            },
            supportsValue: (ICustomObject obj, InputPlacement value) => true,
            modelFeature: null);

        public static readonly StringProperty OriginalNameProperty = new StringProperty(
                       name: "Original Name",
                       displayName: "Name in Request",
                       getPredefinedValues: null,
                       description: "Original name of the input parameter that is used in the HTTP request.\nIf not specified, it has the same value as the Name.",
                       group: "Advanced",
                       mandatory: false,
                       modelFeature: null);

        public static readonly StringProperty ContentTypeProperty = new StringProperty(
                        name: "ContentType",
                        displayName: "Content-Type in Multipart",
                        getPredefinedValues: null,
                        description: "Content-Type of the part associated with the input parameter.",
                        group: "Advanced",
                        mandatory: false,
                        modelFeature: ModelFeatures.MultipartFormat);

        /// <summary>
        /// Built-in default value placed under "Advanced"; DefaultValueBehaviorProperty decides
        /// whether that value is sent.
        /// </summary>
        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty("DefaultValue", "Advanced", true, null);
        public static readonly EnumProperty<DefaultValueBehavior> DefaultValueBehaviorProperty = new EnumProperty<DefaultValueBehavior>(
            name: nameof(DefaultValueBehavior),
            displayName: "Send Default Value",
            defaultValue: DefaultValueBehavior.DontSend,
            description: "Send the input parameter value in the response payload if it is holding its default value.",
            group: "Advanced", isReadOnly: false,
            predefinedValues: new EnumProperty<DefaultValueBehavior>.Values
            {
                { DefaultValueBehavior.Send, "Yes" },
                { DefaultValueBehavior.DontSend, "No" }
            },
            supportsValue: (ICustomObject obj, DefaultValueBehavior value) => true,
            modelFeature: null);

        public static readonly EnumProperty<IsSensitive> IsSensitiveProperty = new EnumProperty<IsSensitive>(
            name: nameof(IsSensitive),
            displayName: "Log Redaction",
            defaultValue: IsSensitive.Sensitive,
            description: "Set to Yes to hide sensitive information (for example, passwords) in the log entry.",
            group: "Advanced", isReadOnly: false,
            predefinedValues:
            new EnumProperty<IsSensitive>.Values
            {
                { IsSensitive.Sensitive, "Yes" },
                { IsSensitive.NotSensitive, "No" }
            },
            supportsValue: (ICustomObject obj, IsSensitive value) => true,
            modelFeature: ModelFeatures.RedactedIntegrationLogs);

        /// <summary>
        /// Validates this object instance, and adds the validation results (warns and errors) to ValidationMessageCreator.
        /// </summary>
        /// <param name="obj">Instance to be validated.</param>
        /// <param name="validationMessageCreator">Object used to add the validation messages.</param>
        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            base.Validate(obj, validationMessageCreator);

            InputPlacement placement = InputPlacementProperty.GetValue(obj);
            string contentType = ContentTypeProperty.GetValue(obj);

            // Create references to reduce casting.
            var customObject = (ICustomObject)obj;
            var customObjectWithType = (ICustomObjectWithType)customObject;
            var restActionInput = obj as IRestActionInput;
            var restAction = (IRestAction)restActionInput.Parent;

            // Only URL-placed inputs must appear in the path; header and body inputs are sent
            // without a placeholder.
            if (placement == InputPlacement.UrlPlacement)
            {
                string urlTemplate = RestActionDescriptor.URLPathProperty.GetValue((ICustomObject)customObject.GetParent());
                // A parent with no URL path is treated as empty, so every URL-placed input of that
                // method gets the unused-parameter error.
                if (urlTemplate == null) urlTemplate = string.Empty;

                string actionName = ((IModelObjectWithName)customObject.GetParent()).Name;
                // The check is a case-insensitive substring test for the braced name, so "{Id}" in
                // the path satisfies a parameter named "id"; a name that appears without braces
                // does not count as used.
                if (!urlTemplate.ToLower().Contains("{" + customObjectWithType.Name.ToLower() + "}"))
                {
                    validationMessageCreator.CreateErrorMessage("Unused Input Parameter", StringUtils.F("'{0}' is not used by '{1}' REST API method. Either use it in the '{1}' URL path, change the '{0}' Send In property, or delete it.", customObjectWithType.Name, actionName), "17222");
                }
            }

            // Checked for every placement, after the URL check.
            RestCallbackStructureDescriptor.ValidateRestCallbackStructureUsage(obj, validationMessageCreator);
        }

        /// <summary>
        /// Controls at runtime which sub-properties can be exposed to the developer in the property grid.
        /// </summary>
        /// A property cannot be hidden if it's mandatory however. This way we guarantee it is never invisible to the developer.
        /// <param name="obj">Instance to be updated.</param>
        /// <param name="property">The property to be considered for visibility.</param>
        /// <returns>Returns whether the property should be visible or not.</returns>
        public override bool PropertyIsVisible(ICustomObject obj, Property property)
        {
            IRestActionInput restActionInput = obj as IRestActionInput;

            if (property == ContentTypeProperty)
            {
                IType type = ((ICustomObjectWithType)restActionInput).Type;

                // Content-Type applies only to a body part of a multipart request. It is hidden
                // for a list of RestMultipartStructure, since that list supplies its own parts.
                return restActionInput.InputPlacement == InputPlacement.BodyPlacement
                       && ((IRestAction)((BridaNia.Model.IObjectSignature)obj).Parent).RequestFormat == RequestFormat.MultipartFormat
                       && !(type.TypeKind == TypeKind.List && type.ListElementType is RestMultipartStructure);
            }

            if (property == OriginalNameProperty)
            {
                // Has to be refreshed since it can have been changed by another property
                IRestAction action = (IRestAction)obj.GetParent();
                // Name in Request is shown for headers and for body fields of multipart or
                // form-URL-encoded requests; in other cases the request uses the parameter Name.
                return restActionInput.InputPlacement == InputPlacement.HeaderPlacement
                       || (restActionInput.InputPlacement == InputPlacement.BodyPlacement
                           && (action.RequestFormat == RequestFormat.MultipartFormat
                               || action.RequestFormat == RequestFormat.FormURLEncoded));
            }

            return base.PropertyIsVisible(obj, property);
        }

        /// <summary>
        /// Update the given <paramref name="uriTemplate"/>, replacing the matching {<paramref name="oldName"/>} with {<paramref name="newName"/>} in a case insensitive manner
        /// 
        /// Mandatory and optional groups are supported. For example, calling this function with ("{{{oldName}}}path1/path2", "path1", "newPath1")
        /// results in "{{{newName}}/path2".
        /// 
        /// It does NOT handle every corner case because the uriTemplate might be syntactically too wrong.
        /// For example, the uriTemplate could be "{backup_now}server/backup/{backup_now" and we are trying
        /// to change {backup_now} with {backup}. Replacing "backup_now" with "backup" results in
        /// "{backup}server/backup/{backup" which still contains "backup" two times but not for the reason we expected
        /// </summary>
        /// <param name="uriTemplate">The uriTemplate to be updated</param>
        /// <param name="oldName">oldName to be replaced</param>
        /// <param name="newName">newName that will replace oldName</param>
        /// <returns>Returns the updated uriTemplate</returns>
        public static string ReplaceNameUriTemplate(string uriTemplate, string oldName, string newName)
        {
            // oldName is escaped so regex metacharacters in a name match literally; only the exact
            // braced form "{oldName}" matches, ignoring case and culture. Example: oldName "id",
            // newName "userId" turns "/items/{ID}/x" into "/items/{userId}/x", while "/items/id"
            // and "{identity}" stay unchanged.
            var regex = new Regex("{(" + Regex.Escape(oldName) + ")}", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            // The replacement is built in a delegate rather than passed as a pattern string, so a
            // "$" in newName is inserted as-is instead of being read as a group reference.
            return regex.Replace(uriTemplate, match => "{" + newName + "}");
        }

        /// <summary>
        /// The rename runs before the name changes, so the URL path is rewritten while oldName
        /// still matches its placeholder; Validate then finds the parameter under its new name
        /// without reporting it as unused.
        /// </summary>
        public override void OnBeforeNameChange(ICustomObject obj, string oldName, string newName)
        {
            base.OnBeforeNameChange(obj, oldName, newName);

            ICustomAction action = obj.GetParent() as ICustomAction;
            string uri = RestActionDescriptor.URLPathProperty.GetValue(action);
            // A null or empty URL path has no placeholders to rename, so the parent is left
            // untouched.
            if (!string.IsNullOrEmpty(uri))
            {
                RestActionDescriptor.URLPathProperty.SetValue(action, ReplaceNameUriTemplate(uri, oldName, newName));
            }
        }

        /// <summary>
        /// Controls at runtime which sub-properties can be edited by the developer in the property grid
        /// </summary>
        /// <param name="obj">Instance to be updated.</param>
        /// <param name="property">The property to be considered for editability.</param>
        /// <returns>Returns whether the property is readonly or editable.</returns>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            if (property == DefaultValueBehaviorProperty)
            {
                // With a mandatory input, Send Default Value is locked;
                // OnIsMandatoryPropertyUpdated forces it to Send when IsMandatory becomes true.
                return (bool)IsMandatoryProperty.GetValue(obj);
            }

            if (property == OriginalNameProperty)
            {
                // URL inputs are bound by the braced Name in the path, so Name in Request cannot
                // be edited.
                if (InputPlacementProperty.GetValue(obj) == InputPlacement.UrlPlacement)
                    return true;

                // Read Only when you can only se the default behavior in the REST Services editor - form URL encoded affects body and default.
                if (InputPlacementProperty.GetValue(obj) == InputPlacement.BodyPlacement)
                    return RestActionDescriptor.RequestFormatProperty.GetValue((ICustomAction)(obj.GetParent() as ICustomAction)) != RequestFormat.FormURLEncoded;
            }

            return base.PropertyIsReadOnly(obj, property);
        }

        /// <summary>
        /// Returns the help url for the <paramref name="obj"/> instance
        /// </summary>
        /// <param name="obj">Instance for which the help url is needed</param>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30080";
        }

        #endregion

        /// <summary>
        /// The order given here is the order in which the properties are defined for the object.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return IsMandatoryProperty;
            yield return InputPlacementProperty;
            yield return OriginalNameProperty;
            yield return ContentTypeProperty;
            yield return DefaultValueProperty;
            yield return DefaultValueBehaviorProperty;
            yield return IsSensitiveProperty;
        }

        /// <summary>
        /// Updates the current instance when any of the specific properties of the class are changed in Service Studio.
        /// </summary>
        /// <param name="obj">The current instance.</param>
        /// <param name="property">The property to be updated.</param>
        /// <param name="value">The new value for the property.</param>
        /// <param name="reason">The reason for the property being updated.</param>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Property updates that arrive before the object is initialized are ignored, so
            // setting up the defaults does not trigger the side effects below.
            if (!obj.IsInitialized)
            {
                return;
            }
            var restActionInput = (IRestActionInput)obj;
            // The switch uses the property's Name string. "IsMandatory" and nameof(InputPlacement)
            // must stay equal to the names given in the property definitions above, or the
            // handlers silently stop running.
            switch (property.Name)
            {
                case "IsMandatory":
                    OnIsMandatoryPropertyUpdated(restActionInput, (bool)value, reason);
                    return;
                case nameof(InputPlacement):
                    OnInputPlacementPropertyUpdated(restActionInput, (InputPlacement)value, reason);
                    return;
            }
        }

        /// <summary>
        /// Adds validation error and warning messages to the collection that associates validation error and warning messages to the current instance, for changes to specific properties of the class.
        /// </summary>
        /// <param name="obj">The current instance.</param>
        /// <param name="property">The property to be validated.</param>
        /// <param name="value">The new value for the property.</param>
        /// <param name="validationMessageCreator">A tool for adding validation messages.</param>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var restActionInput = (IRestActionInput)obj;
            switch (property.Name)
            {
                case nameof(InputPlacement):
                    ValidateInputPlacementProperty(restActionInput, (InputPlacement)value, validationMessageCreator);
                    return;
            }
        }

        #region Custom Events for properties


        /// <summary>
        /// Updates RestActionInput when the IsMandatory property changes
        /// </summary>
        /// <param name="obj">The current instance.</param>
        /// <param name="value">The new value for the IsMandatory property.</param>
        /// <param name="reason">The reason for the property being updated.</param>
        private void OnIsMandatoryPropertyUpdated(IRestActionInput obj, bool value, UpdateReason reason)
        {
            // Loading a saved model must keep the stored DefaultValueBehavior, so only edits made
            // by the developer force it.
            if (reason == UpdateReason.FromDeserialization)
                return;

            // Turning IsMandatory off leaves the current behavior as it is; only turning it on
            // sets Send.
            if (value)
            {
                obj.DefaultValueBehavior = DefaultValueBehavior.Send;
            }
        }

        /// <summary>
        /// Updates RestActionInput when the InputPlacement property changes
        /// </summary>
        /// <param name="obj">The current instance.</param>
        /// <param name="value">The new value for the InputPlacement property.</param>
        /// <param name="reason">The reason for the property being updated.</param>
        private void OnInputPlacementPropertyUpdated(IRestActionInput obj, InputPlacement value, UpdateReason reason)
        {
            // On deserialization a stored OriginalName is kept even if the current placement would
            // clear it.
            if (reason == UpdateReason.FromDeserialization)
                return;

            // The handler reads obj.InputPlacement rather than the value argument, so it relies on
            // the new placement already being stored when it runs.
            if (obj.InputPlacement == InputPlacement.UrlPlacement)
            {
                obj.OriginalName = null; // Input is what it is.
            }

            // OriginalName is cleared wherever it is hidden for a body input, meaning any body
            // format other than form-URL-encoded or multipart, so a leftover name is not kept.
            if (obj.InputPlacement == InputPlacement.BodyPlacement && ((IRestAction)obj.Parent).RequestFormat != RequestFormat.FormURLEncoded && ((IRestAction)obj.Parent).RequestFormat != RequestFormat.MultipartFormat)
            {
                obj.OriginalName = null; // Input is what it is.
            }
        }

        /// <summary>
        /// Validates the InputPlacement property of RestActionInput
        /// </summary>
        /// <param name="obj">The current instance.</param>
        /// <param name="value">The new value for the InputPlacement property.</param>
        /// <param name="validationMessageCreator">A validation message creator for the property.</param>
        private void ValidateInputPlacementProperty(IRestActionInput obj, InputPlacement value, IValidationMessageCreator validationMessageCreator)
        {
            var restAction = (IRestAction)obj.Parent;

            // Data types are only restricted where the value has to be a single text value: URL,
            // header, or body under a form-URL-encoded format. Body inputs under other request
            // formats skip this check entirely, including the header-name check.
            if (value == InputPlacement.UrlPlacement || value == InputPlacement.HeaderPlacement || (restAction.RequestFormat == RequestFormat.FormURLEncoded && value == InputPlacement.BodyPlacement))
            {
                TypeKind type = ((ICustomObjectWithType)obj).Type.TypeKind;
                string requestFormat = RestActionDescriptor.RequestFormatProperty.GetDisplayValueFor(restAction.RequestFormat);
                // The message shows the stored InputPlacement, while the branch above tests the
                // incoming value; both are display names from the property definitions, not enum
                // names.
                string inputPlacement = InputPlacementProperty.GetDisplayValueFor(obj.InputPlacement);

                // Binary, List and Structure each raise the same error with their own display
                // name; any other kind passes without a message.
                switch (type)
                {
                    case TypeKind.Binary:
                        validationMessageCreator.CreateErrorMessage(InvalidDataType, string.Format(InvalidDataTypeMessage, "'Binary Data'", inputPlacement, requestFormat), InvalidDataTypeHelpUrl);
                        break;
                    case TypeKind.List:
                        validationMessageCreator.CreateErrorMessage(InvalidDataType, string.Format(InvalidDataTypeMessage, "'List'", inputPlacement, requestFormat), InvalidDataTypeHelpUrl);
                        break;
                    case TypeKind.Structure:
                        validationMessageCreator.CreateErrorMessage(InvalidDataType, string.Format(InvalidDataTypeMessage, "'Structure'", inputPlacement, requestFormat), InvalidDataTypeHelpUrl);
                        break;
                }

                // If the input placement is header validate the original name
                if (value == InputPlacement.HeaderPlacement)
                {
                    RestActionDescriptor.ValidateHeaderName(obj.OriginalName, true, validationMessageCreator);
                }
            }
        }

        // These are simple exposure delegates to descriptor CustomObjectDescriptor
        private string GetHelpUrl(IRestActionInput obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }
        private string GetHelpUrlForProperties(IRestActionInput obj, string propertyName)
        {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override System.Type ConcreteInterfaceType
        {
            get { return typeof(IRestActionInput); }
        }

        public override System.Type ConcreteClassType
        {
            get { return typeof(RestActionInput); }
        }

        #endregion

        public override string GetESpaceTab()
        {
            return RestActionInput.Kind.Instance.ESpaceTreeTab;
        }
    }
}
