/*
 * Defines the model object for an attribute of a REST API callback structure, built on
 * CustomStructureAttribute and bound to RestServiceCallbackStructureAttributeDescriptor through
 * its constructors and singleton Kind. The Kind's factories create instances when loading, when
 * merging, or under a parent; the parent path first checks that the descriptor passed in is that
 * descriptor's singleton instance.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.RESTService
{
    internal sealed class RestServiceCallbackStructureAttribute : CustomStructureAttribute, IRestServiceCallbackStructureAttribute
    {
        /// <summary>
        /// Key-only constructor, used by the loader and merge factories, passing null as the base's
        /// second argument.
        /// </summary>
        RestServiceCallbackStructureAttribute(ObjectKey key)
            : base(key, null) { }

        /// <summary>
        /// Chains with a null key to the annotated constructor.
        /// </summary>
        public RestServiceCallbackStructureAttribute(AbstractObject parent, string name)
            : this(parent, null, name) { }

        [ModelAPIConstructor]
        internal RestServiceCallbackStructureAttribute(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<RestServiceCallbackStructureAttributeDescriptor>.Instance) { }

        /// <summary>
        /// Restores the attribute from undo data.
        /// </summary>
        public RestServiceCallbackStructureAttribute(IUndoDeserializer reader) : base(reader) { }

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        // Class that respects the singleton pattern to create instance of objects through the factory
        public new class Kind : CustomStructureAttribute.Kind
        {
            public static readonly Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new RestServiceCallbackStructureAttribute(key);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new RestServiceCallbackStructureAttribute(key);

            /// <summary>
            /// Descriptors are compared by reference, so anything but the singleton, null included,
            /// throws InvalidOperationException.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<RestServiceCallbackStructureAttributeDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");

                return new RestServiceCallbackStructureAttribute(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.RESTService.RestServiceCallbackStructureAttribute";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<RestServiceCallbackStructureAttributeDescriptor>.Instance;

            public override Type ConcreteInterfaceType => typeof(IRestServiceCallbackStructureAttribute);
        }
    }
}
