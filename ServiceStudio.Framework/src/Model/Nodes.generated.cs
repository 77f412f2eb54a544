#pragma warning disable CS0649, CS0414, CS0219

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BridaNia.Communication;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {

        #pragma warning disable 0169
        public sealed partial class JSONDeserialize : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IJSONDeserializeNode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
        #pragma warning restore 0169
        {
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            public sealed partial class Kind : AbstractNodeKind<Nodes.JSONDeserialize.Kind>
            {
                /// <summary>
                /// Yields lazily, so each enumeration restarts from the first entry. The shared X,
                /// Y and IsDisabled pairs come first, in that order, and this node adds no entries
                /// of its own.
                /// </summary>
                [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
                public static IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetStaticPropertiesDescriptorsAndMetadata()
                {
                    // The upcast makes the pair's first type argument the base descriptor type the
                    // iterator declares. A pair typed on a derived descriptor would not convert,
                    // because generic class and struct types are invariant.
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                }
                /// <summary>
                /// The only collection yielded for this node is the links collection inherited from
                /// AbstractNode.
                /// </summary>
                [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
                public static IEnumerable<CollectionMetadata> GetStaticCollectionsMetadata()
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
                public static IEnumerable<Triplet<String, Boolean, String>> GetSupportedDocumentations()
                {
                    // A single triplet whose third value packs two entries, Record and RecordList,
                    // into one comma-separated string, with Data as the first value and false as
                    // the second.
                    yield return Triplet.Create("Data", false, "Record,RecordList");
                }
            }
            /// <summary>
            /// A partial void hook has no cost when it has no body. When a body is given, it
            /// receives the new and old X coordinates after an update.
            /// </summary>
            partial void XPropertyUpdated(int newValue, int oldValue);

            partial void YPropertyUpdated(int newValue, int oldValue);

            /// <summary>
            /// Receives the new and old Data definitions, both typed as ITypedDataDefinition, so a
            /// body can react to a change of the deserialized type.
            /// </summary>
            partial void DataPropertyUpdated(ITypedDataDefinition newValue, ITypedDataDefinition oldValue);

            /// <summary>
            /// Each link gets two hooks: this one with the new and old link objects, and the Model
            /// one with only the old model value. That old value is a pair of the link's Kind and a
            /// string-keyed dictionary.
            /// </summary>
            partial void LinkSuccessPropertyUpdated(global::ServiceStudio.Model.AbstractLink newValue, global::ServiceStudio.Model.AbstractLink oldValue);
            partial void LinkSuccessModelPropertyUpdated(Pair<global::ServiceStudio.Model.AbstractLink.Kind, Dictionary<string, object>> oldModelValue);

            partial void LinkExceptionPropertyUpdated(global::ServiceStudio.Model.AbstractLink newValue, global::ServiceStudio.Model.AbstractLink oldValue);
            partial void LinkExceptionModelPropertyUpdated(Pair<global::ServiceStudio.Model.AbstractLink.Kind, Dictionary<string, object>> oldModelValue);

            partial void IsDisabledPropertyUpdated(bool newValue, bool oldValue);

            /// <summary>
            /// Hook for changes to the upgrade-warning flag that marks a failed property upgrade.
            /// </summary>
            partial void UpgradeWarning_HasPropertiesUpgradeFailedPropertyUpdated(bool newValue, bool oldValue);

            private partial class JSONDeserializeScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                /// <summary>
                /// Only forwards parent, context and owner to the base entry. The typed
                /// JSONDeserializeContext and owner parameters tie it to this node kind.
                /// </summary>
                public JSONDeserializeScopeEntry(IScopeEntry parent, JSONDeserializeContext context, JSONDeserialize owner) : base(parent, context, owner)
                {}

                [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
                public override IEnumerable<ScopeEntry> EnumerateChildren()
                {
                    // The type is given as a lambda rather than a value, so Owner.Type is read
                    // each time the lambda is invoked, not when the entry is built. A later change
                    // to the node's Type is therefore seen by the next evaluation. The name is
                    // Data and the flag passed is false.
                    yield return new RuntimeProperty(this, context, "Data", false, () => Owner.Type);
                }
            }
        }

        #pragma warning disable 0169
        public sealed partial class JSONSerialize : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IJSONSerializeNode, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName
        #pragma warning restore 0169
        {
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            public sealed partial class Kind : AbstractNodeKind<Nodes.JSONSerialize.Kind>
            {
                /// <summary>
                /// Lazy like the deserialize version, but it yields eight pairs: the three shared
                /// ones, then five declared on JSONSerialize.
                /// </summary>
                [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
                public static IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetStaticPropertiesDescriptorsAndMetadata()
                {
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    // The node-specific entries Name, Description, Record, SendDefaultValue and
                    // DateFormat are qualified with JSONSerialize, so they come from this class
                    // and not from the base node.
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)JSONSerialize.NamePropertyDescriptor, JSONSerialize.NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)JSONSerialize.DescriptionPropertyDescriptor, JSONSerialize.DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)JSONSerialize.RecordPropertyDescriptor, JSONSerialize.RecordPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)JSONSerialize.SendDefaultValuePropertyDescriptor, JSONSerialize.SendDefaultValuePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)JSONSerialize.DateFormatPropertyDescriptor, JSONSerialize.DateFormatPropertyMetadata);
                }
                /// <summary>
                /// Yields two collections, links first.
                /// </summary>
                [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
                public static IEnumerable<CollectionMetadata> GetStaticCollectionsMetadata()
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    // Unlike the deserialize node, this adds a metadata collection declared on
                    // JSONSerialize itself.
                    yield return Nodes.JSONSerialize.MetadataCollectionMetadata;
                }
                [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
                public static IEnumerable<Triplet<String, Boolean, String>> GetSupportedDocumentations()
                {
                    // One documentation triplet: JSON, false and Text, with a single entry in the
                    // third value.
                    yield return Triplet.Create("JSON", false, "Text");
                }

            }
            partial void XPropertyUpdated(int newValue, int oldValue);

            partial void YPropertyUpdated(int newValue, int oldValue);

            /// <summary>
            /// Receives the new and old JSON output, both held as Variable objects.
            /// </summary>
            partial void JSONPropertyUpdated(Variable newValue, Variable oldValue);

            /// <summary>
            /// Same pairing as on the deserialize node: object-level hooks for the new and old
            /// link, plus model-level hooks that see only the old kind and value dictionary.
            /// </summary>
            partial void LinkSuccessPropertyUpdated(global::ServiceStudio.Model.AbstractLink newValue, global::ServiceStudio.Model.AbstractLink oldValue);
            partial void LinkSuccessModelPropertyUpdated(Pair<global::ServiceStudio.Model.AbstractLink.Kind, Dictionary<string, object>> oldModelValue);

            partial void LinkExceptionPropertyUpdated(global::ServiceStudio.Model.AbstractLink newValue, global::ServiceStudio.Model.AbstractLink oldValue);
            partial void LinkExceptionModelPropertyUpdated(Pair<global::ServiceStudio.Model.AbstractLink.Kind, Dictionary<string, object>> oldModelValue);

            partial void IsDisabledPropertyUpdated(bool newValue, bool oldValue);

            /// <summary>
            /// Hook for the flag that records a failed property upgrade on this node.
            /// </summary>
            partial void UpgradeWarning_HasPropertiesUpgradeFailedPropertyUpdated(bool newValue, bool oldValue);

            private partial class JSONSerializeScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                /// <summary>
                /// Forwards to the base entry. The JSONSerializeContext parameter keeps
                /// serialize-node scope entries apart from deserialize ones.
                /// </summary>
                public JSONSerializeScopeEntry(IScopeEntry parent, JSONSerializeContext context, JSONSerialize owner) : base(parent, context, owner)
                {}

                [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
                public override IEnumerable<ScopeEntry> EnumerateChildren()
                {
                    // Unlike Data on the deserialize node, the JSON property has the fixed type
                    // TypeKind.Text. Its type never follows node state, while the flag passed is
                    // false, as for Data.
                    yield return new RuntimeProperty(this, context, "JSON", false, TypeKind.Text);
                }
            }
        }

        #pragma warning disable 0169
        public sealed partial class Outcome : Nodes.AbstractTerminalNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IDecisionOutcomeNode, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
        #pragma warning restore 0169
        {
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            public sealed partial class Kind : Nodes.AbstractTerminalNodeKind<Nodes.Outcome.Kind>
            {
                /// <summary>
                /// The three shared pairs come first, then LinkOutcome, declared on Outcome, for
                /// four in all.
                /// </summary>
                [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
                public static IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetStaticPropertiesDescriptorsAndMetadata()
                {
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)XPropertyDescriptor, XPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)YPropertyDescriptor, YPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                    // The descriptor and metadata are named through Nodes.Outcome, so this
                    // resolves to the outcome node's own LinkOutcome members.
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)Nodes.Outcome.LinkOutcomePropertyDescriptor, Nodes.Outcome.LinkOutcomePropertyMetadata);
                }
                /// <summary>
                /// Yields the links collection and then a metadata collection.
                /// </summary>
                [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
                public static IEnumerable<CollectionMetadata> GetStaticCollectionsMetadata()
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    // This metadata collection is taken from the base AbstractTerminalNode, not
                    // from Outcome, unlike JSONSerialize, which yields its own.
                    yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
                }
            }
        }

    }
}
