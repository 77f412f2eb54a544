/*
 * Defines a custom action input parameter type with no members beyond the base input parameter. It
 * differs from other inputs only by its descriptor, class tag and interface. Its nested Kind
 * singleton builds instances for loading, merging and adding under a parent, and it accepts only
 * the exact SOAPDynamicUsernameInputDescriptor singleton. Every parent-based constructor binds the
 * object to that same descriptor.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Variables;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.SOAP
{
    public interface ISOAPDynamicUsernameInput : BridaNia.Model.IInputParameter
    {

    }

    internal sealed class SOAPDynamicUsernameInput : CustomActionInput, ISOAPDynamicUsernameInput
    {

        public new class Kind : CustomActionInput.Kind
        {
            public new static readonly SOAPDynamicUsernameInput.Kind Instance = new SOAPDynamicUsernameInput.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new SOAPDynamicUsernameInput(key);
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new SOAPDynamicUsernameInput(key);

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // The check is by reference, so any other descriptor object throws
                // InvalidOperationException before anything is constructed.
                if (!ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<SOAPDynamicUsernameInputDescriptor>.Instance))
                { throw new System.InvalidOperationException("Object descriptor is not of the correct type"); }

                return new SOAPDynamicUsernameInput(parent, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.SOAP.SOAPDynamicUsernameInput";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<SOAPDynamicUsernameInputDescriptor>.Instance;

            public override System.Type ConcreteInterfaceType => typeof(ISOAPDynamicUsernameInput);
        }

        /// <summary>
        /// Key-only construction, reached only from the Kind loader and merge paths.
        /// </summary>
        private SOAPDynamicUsernameInput(ObjectKey key)
            : base(key)
        { }

        /// <summary>
        /// Forwards a null key to the constructor that binds the descriptor.
        /// </summary>
        public SOAPDynamicUsernameInput(AbstractObject parent, string name)
            : this(parent, null, name)
        { }

        [ModelAPIConstructor]
        internal SOAPDynamicUsernameInput(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SOAPDynamicUsernameInputDescriptor>.Instance)
        { }

        /// <summary>
        /// Restores the input from an undo record through the base constructor.
        /// </summary>
        public SOAPDynamicUsernameInput(IUndoDeserializer reader) : base(reader)
        { }

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;
    }
}
