/*
 * Defines the structure type reserved for REST API callback arguments: a read-only descriptor, and
 * a model class whose singleton Kind builds instances. The descriptor turns off copy and paste and
 * adds no property definitions. Its static ValidateRestCallbackStructureUsage lets other code
 * report an error when a typed object uses this structure as its data type. The model class
 * exposes its attributes through the callback signature interfaces, and its CreateAttribute
 * override throws rather than creating an attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;

namespace ServiceStudio.Plugin.RESTService
{
    [CustomObject("{EACB866F-434E-48D3-82CE-92CB6CFCC74E}")]
    [CustomServiceStudioObject(Description = "Structure used in input and output arguments of REST API Callbacks.", HasAddCommand = false)]
    internal sealed class RestServiceCallbackStructureDescriptor
    : CustomStructureDescriptor<RestServiceCallbackStructureDescriptor, RestServiceDescriptor>
    {
        /// <summary>
        /// Internal rather than private, so other types in the assembly can use the same error
        /// group name.
        /// </summary>
        internal const string groupError = "Invalid Data Type";
        /// <summary>
        /// Format string with two placeholders: {0} takes the object's name and {1} the structure's
        /// name.
        /// </summary>
        const string invalidTypeError = "Data Type of '{0}' can't be '{1}' because it is reserved for REST API Callbacks.";

        protected override sealed IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield break;
        }

        /// <summary>
        /// Returns early while uninitialized; otherwise the cast throws InvalidCastException for
        /// the wrong type, and the switch has only a default branch, so no update has an effect.
        /// </summary>
        public override sealed void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
                return;
            var restServiceCallbackStructure = (IRestServiceCallbackStructure)obj;
            switch (property.Name)
            {
                default:
                    break;
            }
        }

        /// <summary>
        /// Casts on every call and produces no validation message for any property.
        /// </summary>
        public override sealed void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var restServiceCallbackStructure = (IRestServiceCallbackStructure)obj;
            switch (property.Name)
            {
                default:
                    break;
            }
        }

        /// <summary>
        /// Virtual dispatch through the base-type cast still reaches the override below that
        /// returns a fixed string.
        /// </summary>
        string GetHelpUrl(IRestServiceCallbackStructure obj) => ((CustomObjectDescriptor)this).GetHelpUrl((ICustomObject)obj);

        string GetHelpUrlForProperties(IRestServiceCallbackStructure obj, string propertyName) => ((CustomObjectDescriptor)this).GetHelpUrlForProperties((ICustomObject)obj, propertyName);

        public override Type ConcreteInterfaceType => typeof(IRestServiceCallbackStructure);
        public override Type ConcreteClassType => typeof(RestServiceCallbackStructure);

        /// <summary>
        /// Takes the tree tab from the structure Kind singleton.
        /// </summary>
        public override string GetESpaceTab() => (RestServiceCallbackStructure.Kind.Instance as AbstractObjectKind).ESpaceTreeTab;

        public override bool IsReadOnly(ICustomObject obj) => true;

        /// <summary>
        /// Always false, so this descriptor disallows copy and paste for callback structures.
        /// </summary>
        public override bool AllowsCopyPaste()
        {
            return false;
        }

        /// <summary>
        /// The cast to ICustomObjectWithType throws InvalidCastException for any other object. An
        /// error is reported only when the type is a custom structure whose descriptor is this
        /// descriptor's singleton. Example: an object named "Payload" typed with a callback
        /// structure "Request" yields group "Invalid Data Type" and message "Data Type of 'Payload'
        /// can't be 'Request' because it is reserved for REST API Callbacks.", with null as the
        /// third argument. Any other type reports nothing.
        /// </summary>
        public static void ValidateRestCallbackStructureUsage(ICustomObject obj, Action<string, string, string> addErrorMessage)
        {
            if (((ICustomObjectWithType)obj).Type is ICustomStructure type
                && type.GetCustomObjectDescriptor() == CustomObjectDescriptor<RestServiceCallbackStructureDescriptor>.Instance)
            {
                addErrorMessage.Invoke(groupError, string.Format(invalidTypeError, obj.Name, type.Name), null);
            }
        }

        /// <summary>
        /// Fixed minimum version, built anew on each call.
        /// </summary>
        public override Version GetMinimumRequiredVersion() => new Version(9, 0, 1, 35);

        public override string GetHelpUrl(ICustomObject obj) => "30064";
    }

    /// <summary>
    /// Model class for the callback structure, built on CustomStructure and tied to its descriptor
    /// through the constructors and the Kind.
    /// </summary>
    internal sealed class RestServiceCallbackStructure : CustomStructure, IRestServiceCallbackStructure
    {
        /// <summary>
        /// Used by the loader and merge factories, passing the key and null to the base.
        /// </summary>
        RestServiceCallbackStructure(ObjectKey key)
            : base(key, null) { }

        /// <summary>
        /// Passes a null key to the annotated constructor.
        /// </summary>
        public RestServiceCallbackStructure(AbstractObject parent, string name)
            : this(parent, null, name) { }

        [ModelAPIConstructor]
        internal RestServiceCallbackStructure(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<RestServiceCallbackStructureDescriptor>.Instance) { }

        /// <summary>
        /// Restores the structure from undo data.
        /// </summary>
        public RestServiceCallbackStructure(IUndoDeserializer reader) : base(reader) { }

        #region IRestServiceCallbackStructureSignature Members

        /// <summary>
        /// Casts each base attribute to the signature interface and copies the result into a new
        /// list. An attribute that does not implement the interface throws InvalidCastException
        /// when the property is read, and the list does not follow later changes.
        /// </summary>
        IEnumerable<IRestServiceCallbackStructureAttributeSignature> IRestServiceCallbackStructureSignature.Attributes => ((IStructure)this).Attributes.Cast<IRestServiceCallbackStructureAttributeSignature>().ToList();

        #endregion

        #region IRestServiceCallbackStructure Members

        /// <summary>
        /// Same cast-and-copy as the signature member, so both interfaces return equal lists that
        /// are separate objects.
        /// </summary>
        IEnumerable<IRestServiceCallbackStructureAttributeSignature> IRestServiceCallbackStructure.Attributes => ((IStructure)this).Attributes.Cast<IRestServiceCallbackStructureAttributeSignature>().ToList();

        #endregion

        /// <summary>
        /// Throws for every name and key, so attributes cannot be created on this structure through
        /// this route.
        /// </summary>
        protected override IStructureAttribute CreateAttribute(string name, IKey key)
        {
            throw new InvalidOperationException();
        }

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        // Class that respects the singleton pattern to create instance of objects through the factory
        public new class Kind : CustomStructure.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new RestServiceCallbackStructure(key);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new RestServiceCallbackStructure(key);

            /// <summary>
            /// The singleton descriptor is checked by reference; any other descriptor, null
            /// included, throws InvalidOperationException before construction.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<RestServiceCallbackStructureDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");

                return new RestServiceCallbackStructure(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.RESTService.RestServiceCallbackStructure";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<RestServiceCallbackStructureDescriptor>.Instance;

            public override Type ConcreteInterfaceType => typeof(IRestServiceCallbackStructure);
        }
    }
}
