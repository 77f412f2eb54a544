using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Types;

using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.Model.Common;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Legacy;
using BridaNia.Model.Presentation;
using BridaNia.Model.Db;
using BridaNia.Model.Wires;
using BridaNia.Model.Integration;
using BridaNia.Model.Technology;
using BridaNia.Model.Logic.Sql;
using BridaNia.Model.Eventbus;

using ServiceStudio.Model;
using ServiceStudio.Model.Integration;
using ServiceStudio.Model.Logic;
using ServiceStudio.Model.Common;
using ServiceStudio.Model.Common.ServiceStudio;
using ServiceStudio.Model.Presentation;
using ServiceStudio.Model.Presentation.PresentationExpression;
using ServiceStudio.Model.Types;
using ServiceStudio.Model.Data;
using ServiceStudio.Model.Data.Logic;
using ServiceStudio.Model.IntegratedStudio;
using ServiceStudio.Model.Logic.Sql;
using ServiceStudio.Model.Technology;
using ServiceStudio.Model.Eventbus;

using ServiceStudio.Undo;
using ServiceStudio.Framework.Undo.UndoExpressions;
using BridaNiaModel = BridaNia.Model;
using ServiceStudioModel = ServiceStudio.Model;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Migrations;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Wires;
using ServiceStudio.PluginAPI.Descriptors.Util;
using ServiceStudio.PluginAPI.Descriptors.Actions;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Descriptors.Internal.Eventbus;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Eventbus;
using BridaNia.Model.Logic;
using BridaNia.Model.Common;
using BridaNia.Model.Types;
using BridaNia.Model.Wires;
using BridaNia.Model.Legacy;
using BridaNia.Model.Presentation;
using BridaNia.Model.Db.FormatCondition;
using BridaNia.Model.Extensions;
using BridaNia.Model.Technology;
using BridaNia.Model.Technology.Custom;
using ServiceStudio.Plugin.SOAP.UI ;
using ServiceStudio.PluginAPI.Descriptors.UI ;
using ServiceStudio.PluginAPI.Descriptors.Presentation ;
using ServiceStudio.PluginAPI.Descriptors.Versioning ;
using ServiceStudio.PluginAPI.Descriptors.Versioning.Merge ;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.Model.Common;
using ServiceStudio.Model.Logic;
using ServiceStudio.Model.Logic.Eventbus;
using ServiceStudio.Model.Presentation;
using ServiceStudio.Model.Types;
using ServiceStudio.Model.Presentation.PresentationExpression;
using ServiceStudio.Model.IntegratedStudio;
using ServiceStudio.Model.Technology;
using ServiceStudio.Model.Technology.Custom;
using ServiceStudio.Model.Versioning ;
using ServiceStudio.Model.Versioning.Merge ;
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
        /// The type is locked in addition to whatever the base already locks, so an imported
        /// attribute keeps the type given by the service contract.
        /// </summary>
        public override bool PropertyIsReadOnly(BridaNia.Model.IProperty prop) {
            return prop == ((ICustomObjectWithType)this).TypePropertyDescriptor ||  base.PropertyIsReadOnly(prop);
        }
        /// <summary>
        /// Used only by the Kind factories for loading and merging; the descriptor is passed as
        /// null here and is not set in this constructor.
        /// </summary>
        private SOAPStaticEntityAttributePolymorphic(ObjectKey key) : base(key, /* descriptor */ null) {
        }

        /// <summary>
        /// A null key lets the base assign one, giving the object a fresh identity.
        /// </summary>
        public SOAPStaticEntityAttributePolymorphic(AbstractObject parent, string name) : this(parent, /* key */ null, name) {
        }

        /// <summary>
        /// Passes the descriptor Instance so the object is linked to its property definitions from
        /// the moment it is created.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPStaticEntityAttributePolymorphic(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, SOAPStaticEntityAttributePolymorphicDescriptor.Instance) {}

        /// <summary>
        /// Rebuilds the object from undo data.
        /// </summary>
        public SOAPStaticEntityAttributePolymorphic(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }

        /// <summary>
        /// Every instance reports the single shared Kind, which the model uses to find factories
        /// and the tag name.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind {
            get {
                return Kind.Instance;
            }
        }

        public new class Kind : CustomEntityAttribute.Kind {
            public static readonly SOAPStaticEntityAttributePolymorphic.Kind Instance = new SOAPStaticEntityAttributePolymorphic.Kind();

            /// <summary>
            /// Loading and merging both go through the key-only constructor, so an existing
            /// identity is kept rather than a new one being made.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new SOAPStaticEntityAttributePolymorphic(key); }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new SOAPStaticEntityAttributePolymorphic(key); }
            /// <summary>
            /// Refuses any descriptor other than this class's own, so an object is never paired
            /// with foreign property definitions.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
                if (customObjectDescriptor != SOAPStaticEntityAttributePolymorphicDescriptor.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                return new SOAPStaticEntityAttributePolymorphic(parent, /* key */ null, name);
            }
            /// <summary>
            /// Tag stored in saved models; changing it would stop existing files from mapping back
            /// to this class.
            /// </summary>
            protected override string ConcreteClassTagName {get {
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
