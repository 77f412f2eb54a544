/*
 * Defines a custom action input parameter type with no members beyond the base input parameter. It
 * differs from other inputs only by its descriptor, class tag and interface. Its nested Kind
 * singleton builds instances for loading, merging and adding under a parent, and it accepts only
 * the exact SOAPDynamicPasswordInputDescriptor singleton. Every parent-based constructor binds the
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
    public interface ISOAPDynamicPasswordInput : BridaNia.Model.IInputParameter
    {

    }

    internal sealed class SOAPDynamicPasswordInput : CustomActionInput, ISOAPDynamicPasswordInput
    {

        public new class Kind : CustomActionInput.Kind
        {
            public new static readonly SOAPDynamicPasswordInput.Kind Instance = new SOAPDynamicPasswordInput.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new SOAPDynamicPasswordInput(key);
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new SOAPDynamicPasswordInput(key);

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // The check is by reference, so any other descriptor object throws
                // InvalidOperationException before anything is constructed.
                if (!ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<SOAPDynamicPasswordInputDescriptor>.Instance))
                { throw new System.InvalidOperationException("Object descriptor is not of the correct type"); }

                return new SOAPDynamicPasswordInput(parent, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.SOAP.SOAPDynamicPasswordInput";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<SOAPDynamicPasswordInputDescriptor>.Instance;

            public override System.Type ConcreteInterfaceType => typeof(ISOAPDynamicPasswordInput);
        }

        /// <summary>
        /// Key-only construction, reached only from the Kind loader and merge paths.
        /// </summary>
        private SOAPDynamicPasswordInput(ObjectKey key)
            : base(key)
        { }

        /// <summary>
        /// Forwards a null key to the constructor that binds the descriptor.
        /// </summary>
        public SOAPDynamicPasswordInput(AbstractObject parent, string name)
            : this(parent, null, name)
        { }

        [ModelAPIConstructor]
        internal SOAPDynamicPasswordInput(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SOAPDynamicPasswordInputDescriptor>.Instance)
        { }

        /// <summary>
        /// Restores the input from an undo record through the base constructor.
        /// </summary>
        public SOAPDynamicPasswordInput(IUndoDeserializer reader) : base(reader)
        { }

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;
    }
}
