/*
 * Defines the model object for one attribute of a polymorphic static SOAP entity, built on
 * CustomEntityAttribute and bound to the SOAPStaticEntityAttributePolymorphicDescriptor singleton.
 * Objects come from three paths. The nested Kind factory builds bare keyed instances when loading
 * or merging. Creation under a parent goes through the internal constructor, which attaches the
 * descriptor. The undo reader rebuilds an object from its serialized state. ConcreteKind hands the
 * Kind singleton back to the base, which links each instance to its factory metadata.
 */
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;

using ServiceStudio.Model;

using ServiceStudio.Undo;
using BridaNiaModel = BridaNia.Model;
using ServiceStudioModel = ServiceStudio.Model;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Logic;
using BridaNia.Model.Types;
using BridaNia.Model.Extensions;
using ServiceStudio.Plugin.SOAP.UI ;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using System;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;

namespace ServiceStudio.Plugin.SOAP {
    sealed internal class SOAPStaticEntityAttributePolymorphic : CustomEntityAttribute, ISOAPStaticEntityAttributePolymorphic {
        /// <summary>
        /// The property behind the object's type, reached through the ICustomObjectWithType view,
        /// is always read-only; every other property falls back to the base rule.
        /// </summary>
        public override bool PropertyIsReadOnly(BridaNia.Model.IProperty prop) {
            return prop == ((ICustomObjectWithType)this).TypePropertyDescriptor ||  base.PropertyIsReadOnly(prop);
        }
        /// <summary>
        /// Reached only from Kind when loading or merging by key, so no parent or name is known yet
        /// and a null descriptor is passed.
        /// </summary>
        private SOAPStaticEntityAttributePolymorphic(ObjectKey key) : base(key, /* descriptor */ null) {
        }

        /// <summary>
        /// Public creation path that leaves the key null, passing it on to the internal
        /// constructor.
        /// </summary>
        public SOAPStaticEntityAttributePolymorphic(AbstractObject parent, string name) : this(parent, /* key */ null, name) {
        }

        /// <summary>
        /// Every creation path that has a parent ends here, and it is the one that attaches the
        /// descriptor singleton.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPStaticEntityAttributePolymorphic(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, SOAPStaticEntityAttributePolymorphicDescriptor.Instance) {}

        public SOAPStaticEntityAttributePolymorphic(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }

        /// <summary>
        /// Returns the shared Kind singleton, so all instances report the same kind object.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind {
            get {
                return Kind.Instance;
            }
        }

        /// <summary>
        /// Per-class factory and metadata used to create instances by key or under a parent.
        /// </summary>
        public new class Kind : CustomEntityAttribute.Kind {
            public static readonly SOAPStaticEntityAttributePolymorphic.Kind Instance = new SOAPStaticEntityAttributePolymorphic.Kind();

            /// <summary>
            /// Loading and merging both build the same bare keyed object and leave the rest of its
            /// state to the base.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new SOAPStaticEntityAttributePolymorphic(key); }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new SOAPStaticEntityAttributePolymorphic(key); }
            /// <summary>
            /// Only the matching descriptor singleton is accepted; passing, for example,
            /// SOAPStructureDescriptor.Instance throws InvalidOperationException before any object
            /// is created.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
                if (customObjectDescriptor != SOAPStaticEntityAttributePolymorphicDescriptor.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                return new SOAPStaticEntityAttributePolymorphic(parent, /* key */ null, name);
            }
            protected override string ConcreteClassTagName {get {
                // A fixed literal that does not follow the class's C# namespace, so renaming or
                // moving the class leaves this tag unchanged.
                return "BridaNia.Plugin.SOAP.SOAPStaticEntityAttributePolymorphic";
            } }
            public override CustomObjectDescriptor Descriptor {
                get {
                    return SOAPStaticEntityAttributePolymorphicDescriptor.Instance;
                }
            }
            public override Type ConcreteInterfaceType {
                get {
                    return typeof(ISOAPStaticEntityAttributePolymorphic);
                }
            }
        }
    }
}
