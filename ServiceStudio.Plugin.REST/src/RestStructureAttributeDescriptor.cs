/*
 * Describes the attributes of REST structures used in method input and output: their four extra
 * properties, read-only rules, reactions to edits, validation and the model types they map to.
 * IsMandatory and DefaultValueBehavior are linked. While IsMandatory is true, DefaultValueBehavior
 * is read-only, and switching IsMandatory to true outside an import sets the behavior to Send.
 * Validation runs the base checks first and then the callback-structure usage check from
 * RestCallbackStructureDescriptor. The eSpace tab comes from RestStructureAttribute's Kind, so the
 * descriptor and its model object report the same tab.
 */
using System;
using System.Collections.Generic;


using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Dialogs;

using BridaNia.Model.Plugins;
using BridaNia.Model;

using ServiceStudio.PluginAPI.Descriptors.Properties;
using BridaNia.MetaModel;

using BridaNia.Model.Data;
using BridaNia.Model.Types;
using ServiceStudio.Plugin.REST.Enumerations;

namespace ServiceStudio.Plugin.REST
{
    [CustomServiceStudioObject(
        DisplayName = "Attribute",
        Description = "Attribute of structure used in input and output arguments of REST API Methods.")]
    [CustomObject("{84D5294B-C8B6-47B6-BA68-E0FFA2197B99}")]
    internal sealed class RestStructureAttributeDescriptor : CustomStructureAttributeDescriptor<RestStructureAttributeDescriptor, RestStructureDescriptor>
    {
        #region Custom Properties

        /// <summary>
        /// A boolean flag; its value is read in PropertyIsReadOnly and acted on in
        /// OnIsMandatoryPropertyUpdated.
        /// </summary>
        public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty("IsMandatory", "", true, null);
        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty("DefaultValue", "Advanced", true, null);
        /// <summary>
        /// Defaults to Send and shows the two values as Yes and No; the lambda accepts any object
        /// and value by returning true.
        /// </summary>
        public static readonly EnumProperty<DefaultValueBehavior> DefaultValueBehaviorProperty = new EnumProperty<DefaultValueBehavior>("DefaultValueBehavior", "Send Default Value", DefaultValueBehavior.Send, "Indicates whether the attribute is sent in the request payload when the attribute is holding its default value.", "Advanced", true, false, new EnumProperty<DefaultValueBehavior>.Values()
        {
            { DefaultValueBehavior.Send, "Yes" },
            { DefaultValueBehavior.DontSend, "No" },
        },
        (obj, value) =>
        {
            return true;
        }, null);
        public static readonly BuiltInProperty NameInJSONProperty = new BuiltInProperty("NameInJSON", "Advanced", true, null);
        #endregion

        /// <summary>
        /// For example, when IsMandatory is true, DefaultValueBehavior is read-only and the base
        /// rule is never consulted for it; when IsMandatory is false, it is editable. Every other
        /// property uses the base rule.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            if (property == DefaultValueBehaviorProperty)
            {
                return (bool)IsMandatoryProperty.GetValue(obj);
            }

            return base.PropertyIsReadOnly(obj, property);
        }

        /// <summary>
        /// The base validation runs before the callback-structure usage check, so messages from
        /// both are reported for the same object.
        /// </summary>
        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            base.Validate(obj, validationMessageCreator);
            RestCallbackStructureDescriptor.ValidateRestCallbackStructureUsage(obj, validationMessageCreator);
        }

        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30058";
        }

        /// <summary>
        /// These four are the only extra properties this descriptor adds on top of the base
        /// definitions.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return IsMandatoryProperty;
            yield return DefaultValueProperty;
            yield return DefaultValueBehaviorProperty;
            yield return NameInJSONProperty;
        }

        /// <summary>
        /// Updates that arrive before the object is initialized return early, so they cause no side
        /// effects such as rewriting DefaultValueBehavior.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
            {
                return;
            }

            // The cast assumes every object handled here implements IRestStructureAttribute; any
            // other object throws InvalidCastException.
            IRestStructureAttribute model = (IRestStructureAttribute)obj;

            switch (((AbstractProperty)property).Name)
            {
                // Only IsMandatory changes have a side effect; the other named properties fall
                // through to break.
                case "IsMandatory":
                    OnIsMandatoryPropertyUpdated(model, (bool)value, reason);
                    break;
                case "DefaultValue":
                case "DefaultValueBehavior":
                case "NameInJSON":
                default:
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            IRestStructureAttribute model = (IRestStructureAttribute)obj;

            switch (((AbstractProperty)property).Name)
            {
                case "IsMandatory":
                case "DefaultValue":
                case "DefaultValueBehavior":
                case "NameInJSON":

                default:
                    break;
            }
        }

        #region Property Changed
        /// <summary>
        /// Imported values are kept as they are. Otherwise, setting the flag to true forces
        /// DefaultValueBehavior to Send, which matches the read-only rule so a mandatory attribute
        /// is always sent. Setting it to false leaves the behavior unchanged.
        /// </summary>
        private void OnIsMandatoryPropertyUpdated(IRestStructureAttribute obj, bool value, UpdateReason reason)
        {
            if (reason == UpdateReason.Import)
            {
                return;
            }

            if (value)
            {
                obj.DefaultValueBehavior = DefaultValueBehavior.Send;
            }
        }
        #endregion

        #region Helpers

        private String GetHelpUrl(IRestStructureAttribute obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        private String GetHelpUrlForProperties(IRestStructureAttribute obj, String propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        #endregion

        #region IHasObjectGroup

        /// <summary>
        /// This interface is what OnPropertyUpdate and ValidateProperty cast objects to.
        /// </summary>
        public override Type ConcreteInterfaceType
        {
            get
            {
                return typeof(IRestStructureAttribute);
            }
        }

        /// <summary>
        /// RestStructureAttribute is the concrete model class whose Kind also supplies the tab
        /// below.
        /// </summary>
        public override Type ConcreteClassType
        {
            get
            {
                return typeof(RestStructureAttribute);
            }
        }

        /// <summary>
        /// The tab is read from the model's Kind singleton rather than stored here, so both always
        /// agree.
        /// </summary>
        public override string GetESpaceTab()
        {
            return RestStructureAttribute.Kind.Instance.ESpaceTreeTab;
        }

        #endregion
    }
}
