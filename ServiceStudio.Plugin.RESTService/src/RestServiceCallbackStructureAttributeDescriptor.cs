/*
 * Describes attributes of the structures used by REST API callback arguments. It declares the
 * IsMandatory and DefaultValue properties and pairs the descriptor with its interface and class.
 * It also reports every attribute as read-only and gives a help identifier and a minimum required
 * version.
 */
using ServiceStudio.PluginAPI.Model;
using System;
using System.Collections.Generic;
using ServiceStudio.Plugin.RESTService.Enumerations;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;


namespace ServiceStudio.Plugin.RESTService
{
    /// <summary>
    /// The attribute cannot be added through an Add command.
    /// </summary>
    [CustomServiceStudioObject(HasAddCommand = false, Description = "Attribute of structure used in input and output arguments of REST API Callbacks.")]
    [CustomObject("{FFAA3EC1-F7EB-44B6-9700-A964C5284CF9}")]
    internal sealed class RestServiceCallbackStructureAttributeDescriptor : CustomStructureAttributeDescriptor<RestServiceCallbackStructureAttributeDescriptor, RestServiceCallbackStructureDescriptor>
    {
        public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty("IsMandatory", "", true);
        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty("DefaultValue", "", true);

        /// <summary>
        /// Yields the two built-in properties in a fixed order: IsMandatory first, then
        /// DefaultValue.
        /// </summary>
        protected override sealed IEnumerable<Property> GetBasePropertyDefinitions() 
        {
            yield return IsMandatoryProperty;
            yield return DefaultValueProperty;
        }

        public override sealed void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates made before the object is initialized are ignored.
            if (!obj.IsInitialized)
                return;

            IRestServiceCallbackStructureAttribute target = (IRestServiceCallbackStructureAttribute)obj;

            var propertyName = property.Name;

            switch (propertyName)
            {
                case "IsMandatory":                
                    break;
                case "DefaultValue":
                    break;
            }
        }      

        public override sealed void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            IRestServiceCallbackStructureAttribute target = (IRestServiceCallbackStructureAttribute)obj;
            var propertyName = property.Name;

            switch (propertyName)
            {
                case "IsMandatory":
                    
                    break;
                case "DefaultValue":
                    
                    break;
            }          
        }

        /// <summary>
        /// The cast to ICustomObject makes the call bind to the public override below, not to this
        /// overload, so the method does not recurse.
        /// </summary>
        string GetHelpUrl(IRestServiceCallbackStructureAttribute obj)
        {
            return GetHelpUrl(obj as ICustomObject);
        }

        /// <summary>
        /// Forwards to the base implementation using the ICustomObject view of the attribute.
        /// </summary>
        string GetHelpUrlForProperties(IRestServiceCallbackStructureAttribute obj, string propertyName)
        {
            return base.GetHelpUrlForProperties(obj as ICustomObject, propertyName);
        }

        /// <summary>
        /// This type and ConcreteClassType together tell the framework which interface and class
        /// back this descriptor.
        /// </summary>
        public override Type ConcreteInterfaceType
        {
            get { return typeof(IRestServiceCallbackStructureAttribute); }
        }

        public override Type ConcreteClassType
        {
            get { return typeof(RestServiceCallbackStructureAttribute); }
        }

        public override string GetESpaceTab()
        {
            // The tree tab comes from the Kind singleton of the attribute class.
            return RestServiceCallbackStructureAttribute.Kind.Instance.ESpaceTreeTab;
        }

        public override bool IsReadOnly(ICustomObject obj)
        {
            // Returns true for every object, whatever its state.
            return true;
        }

        public override Version GetMinimumRequiredVersion()
        {
            // The lowest version this object supports is 9.0.1.35.
            return new Version(9, 0, 1, 35);
        }

        public override string GetHelpUrl(ICustomObject obj) 
        {
            // The same help identifier is returned for every object.
            return "30065";
        }
    }    
}
