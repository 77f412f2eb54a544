/*
 * Declares the stored state of a WaitForMessage node and its constructors. Each property and child
 * collection gets a static getter and setter pair that reads or writes its backing field. It also
 * gets a static PropertyMetadata or CollectionMetadata object that other parts of the node use to
 * identify it, as the parent methods and the kind lookup do with PermissionsCollectionMetadata and
 * MetadataCollectionMetadata. Every constructor first sets the child collections to empty
 * sequences or collections. The two constructors that take a name then set it and run OnAfterInit
 * under the node's write lock.
 */
namespace ServiceStudio.Model
{
    using System;
    using BridaNia.Model.Implementation;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using C5;

    public static partial class Nodes
    {
        partial class WaitForMessage
        {
            /// <summary>
            /// These delegates are static, so one pair per property is shared by every node. Each
            /// lambda only reads or assigns the field, with no lock, validation or update
            /// notification of its own.
            /// </summary>
            private static readonly Func<Nodes.WaitForMessage, string> _nameGetter = (Nodes.WaitForMessage obj) => obj._name;
            private static readonly Action<Nodes.WaitForMessage, string> _nameSetter = (Nodes.WaitForMessage obj, string val) => obj._name = val;
            private static readonly Func<Nodes.WaitForMessage, string> _descriptionGetter = (Nodes.WaitForMessage obj) => obj._description;
            private static readonly Action<Nodes.WaitForMessage, string> _descriptionSetter = (Nodes.WaitForMessage obj, string val) => obj._description = val;
            private static readonly Func<Nodes.WaitForMessage, bool> _isFrequentDestinationGetter = (Nodes.WaitForMessage obj) => obj._isFrequentDestination;
            private static readonly Action<Nodes.WaitForMessage, bool> _isFrequentDestinationSetter = (Nodes.WaitForMessage obj, bool val) => obj._isFrequentDestination = val;
            private static readonly Func<Nodes.WaitForMessage, string> _createdByGetter = (Nodes.WaitForMessage obj) => obj._createdBy;
            private static readonly Action<Nodes.WaitForMessage, string> _createdBySetter = (Nodes.WaitForMessage obj, string val) => obj._createdBy = val;
            private static readonly Func<Nodes.WaitForMessage, string> _lastModifiedByGetter = (Nodes.WaitForMessage obj) => obj._lastModifiedBy;
            private static readonly Action<Nodes.WaitForMessage, string> _lastModifiedBySetter = (Nodes.WaitForMessage obj, string val) => obj._lastModifiedBy = val;
            private static readonly Func<Nodes.WaitForMessage, System.DateTime> _lastModifiedDateGetter = (Nodes.WaitForMessage obj) => obj._lastModifiedDate;
            private static readonly Action<Nodes.WaitForMessage, System.DateTime> _lastModifiedDateSetter = (Nodes.WaitForMessage obj, System.DateTime val) => obj._lastModifiedDate = val;
            private static readonly Func<Nodes.WaitForMessage, string> _lastMergedByGetter = (Nodes.WaitForMessage obj) => obj._lastMergedBy;
            private static readonly Action<Nodes.WaitForMessage, string> _lastMergedBySetter = (Nodes.WaitForMessage obj, string val) => obj._lastMergedBy = val;
            private static readonly Func<Nodes.WaitForMessage, System.DateTime> _lastMergedDateGetter = (Nodes.WaitForMessage obj) => obj._lastMergedDate;
            private static readonly Action<Nodes.WaitForMessage, System.DateTime> _lastMergedDateSetter = (Nodes.WaitForMessage obj, System.DateTime val) => obj._lastMergedDate = val;


            /// <summary>
            /// Name and Description keep the property name in both of the first two arguments and
            /// use string.Empty as the fourth, the same pattern as every other property metadata
            /// here.
            /// </summary>
            internal static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
            internal static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            internal static readonly PropertyMetadata IsFrequentDestinationPropertyMetadata = new PropertyMetadata("IsFrequentDestination", "IsFrequentDestination", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// CreatedBy has the same flag list as the four LastModified and LastMerged entries
            /// below, except that its third argument is false where theirs is true.
            /// </summary>
            internal static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            /// <summary>
            /// LastModifiedBy, LastModifiedDate, LastMergedBy and LastMergedDate have identical
            /// argument lists apart from their names.
            /// </summary>
            internal static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            internal static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            internal static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            internal static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            /// <summary>
            /// Child collections follow the same static getter and setter pattern as the scalar
            /// properties. Ordered children use ISSSequence, and unordered ones use ISSCollection.
            /// </summary>
            private static readonly Func<Nodes.WaitForMessage, ISSSequence<Variables.SerializableInputParameter>> _inputParametersGetter = (Nodes.WaitForMessage obj) => obj._inputParameters;
            private static readonly Action<Nodes.WaitForMessage, ISSSequence<Variables.SerializableInputParameter>> _inputParametersSetter = (Nodes.WaitForMessage obj, ISSSequence<Variables.SerializableInputParameter> val) => obj._inputParameters = val;
            private static readonly Func<Nodes.WaitForMessage, ISSSequence<Variables.LocalVariable>> _localVariablesGetter = (Nodes.WaitForMessage obj) => obj._localVariables;
            private static readonly Action<Nodes.WaitForMessage, ISSSequence<Variables.LocalVariable>> _localVariablesSetter = (Nodes.WaitForMessage obj, ISSSequence<Variables.LocalVariable> val) => obj._localVariables = val;
            /// <summary>
            /// Preparation holds a single flow rather than a collection, so its accessors work with
            /// one NonQueueSMSPreparation reference.
            /// </summary>
            private static readonly Func<Nodes.WaitForMessage, Flows.NonQueueSMSPreparation> _preparationGetter = (Nodes.WaitForMessage obj) => obj._preparation;
            private static readonly Action<Nodes.WaitForMessage, Flows.NonQueueSMSPreparation> _preparationSetter = (Nodes.WaitForMessage obj, Flows.NonQueueSMSPreparation val) => obj._preparation = val;
            private static readonly Func<Nodes.WaitForMessage, ISSCollection<Flows.SMSScreenAction>> _screenActionsGetter = (Nodes.WaitForMessage obj) => obj._screenActions;
            private static readonly Action<Nodes.WaitForMessage, ISSCollection<Flows.SMSScreenAction>> _screenActionsSetter = (Nodes.WaitForMessage obj, ISSCollection<Flows.SMSScreenAction> val) => obj._screenActions = val;
            private static readonly Func<Nodes.WaitForMessage, ISSSequence<SMSPattern>> _smsPatternsGetter = (Nodes.WaitForMessage obj) => obj._smsPatterns;
            private static readonly Action<Nodes.WaitForMessage, ISSSequence<SMSPattern>> _smsPatternsSetter = (Nodes.WaitForMessage obj, ISSSequence<SMSPattern> val) => obj._smsPatterns = val;
            private static readonly Func<Nodes.WaitForMessage, ISSCollection<Permission>> _permissionsGetter = (Nodes.WaitForMessage obj) => obj._permissions;
            private static readonly Action<Nodes.WaitForMessage, ISSCollection<Permission>> _permissionsSetter = (Nodes.WaitForMessage obj, ISSCollection<Permission> val) => obj._permissions = val;
            private static readonly Func<Nodes.WaitForMessage, ISSSequence<AbstractMetadata>> _metadataGetter = (Nodes.WaitForMessage obj) => obj._metadata;
            private static readonly Action<Nodes.WaitForMessage, ISSSequence<AbstractMetadata>> _metadataSetter = (Nodes.WaitForMessage obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;

            /// <summary>
            /// Each CollectionMetadata takes its CollectionIndex and the child Kind type it holds.
            /// GetChildCollectionMetadataForKind returns these same objects when it maps a kind to
            /// its collection.
            /// </summary>
            internal static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.SerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
            internal static readonly CollectionMetadata LocalVariablesCollectionMetadata = new CollectionMetadata(CollectionIndex.LocalVariables, "LocalVariables", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.LocalVariable.Kind), false, false, false, false, false, false, false, false, false, false);
            internal static readonly CollectionMetadata PreparationCollectionMetadata = new CollectionMetadata(CollectionIndex.Preparation, "Preparation", false, false, true, true, true, true, false, null, "All", false, typeof(Flows.NonQueueSMSPreparation.Kind), false, false, false, false, false, false, false, false, false, false);
            internal static readonly CollectionMetadata ScreenActionsCollectionMetadata = new CollectionMetadata(CollectionIndex.ScreenActions, "ScreenActions", false, false, false, false, true, true, false, null, "All", false, typeof(Flows.SMSScreenAction.Kind), false, false, false, false, false, false, false, false, false, false);
            internal static readonly CollectionMetadata SMSPatternsCollectionMetadata = new CollectionMetadata(CollectionIndex.SMSPatterns, "SMSPatterns", false, true, true, false, false, false, false, null, "All", false, typeof(SMSPattern.Kind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// PermissionsCollectionMetadata is the only entry whose third argument is true.
            /// </summary>
            internal static readonly CollectionMetadata PermissionsCollectionMetadata = new CollectionMetadata(CollectionIndex.Permissions, "Permissions", true, false, false, false, false, false, false, null, "All", false, typeof(Permission.Kind), false, false, false, false, false, false, true, false, false, false);
            /// <summary>
            /// The metadata collection is the only one created with a null name. Its Kind type is
            /// the non-generic AbstractMetadataKind, which matches the type test used in the kind
            /// lookup.
            /// </summary>
            internal static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            /// <summary>
            /// The three typed overloads only cast their parent to IParent&lt;AbstractNode&gt; and
            /// forward to the main constructor. A null parent passes through the reference cast as
            /// null.
            /// </summary>
            public WaitForMessage(AbstractEntity parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) {}
            public WaitForMessage(AbstractFlow parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) {}
            public WaitForMessage(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) {}
            /// <summary>
            /// base(parent) runs before the body, so the node is attached to its parent before its
            /// own collections are filled in.
            /// </summary>
            public WaitForMessage(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name) : base(parent) {
                // The collections are given empty values before SetName and OnAfterInit run, so
                // neither call finds a null collection field. _preparation is never assigned here
                // and starts as null.
                this._inputParameters = global::ServiceStudio.Model.Collections.EmptySequence<Variables.SerializableInputParameter>();
                this._localVariables = global::ServiceStudio.Model.Collections.EmptySequence<Variables.LocalVariable>();
                this._screenActions = global::ServiceStudio.Model.Collections.EmptyCollection<Flows.SMSScreenAction>();
                this._smsPatterns = global::ServiceStudio.Model.Collections.EmptySequence<SMSPattern>();
                this._permissions = global::ServiceStudio.Model.Collections.EmptyCollection<Permission>();
                this._metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
                // The write lock covers naming and initialization together. ExitWriteLock sits in
                // finally, so the lock is released even if SetName or OnAfterInit throws.
                this.EnterWriteLock();
                try {
                    this.SetName(name);
                    this.OnAfterInit();
                } finally {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// The base initialization runs first, and the default permissions are applied only
            /// after it.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                // Because both name-taking constructors call OnAfterInit, each node built through
                // them receives its default permissions before the constructor returns.
                this.SetAllDefaultPermissions();
            }

            /// <summary>
            /// The key-only constructor sets nothing but the empty collections. It takes no write
            /// lock, sets no name and does not call OnAfterInit, so the node gets no default
            /// permissions from this path.
            /// </summary>
            private WaitForMessage(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
                this._inputParameters = global::ServiceStudio.Model.Collections.EmptySequence<Variables.SerializableInputParameter>();
                this._localVariables = global::ServiceStudio.Model.Collections.EmptySequence<Variables.LocalVariable>();
                this._screenActions = global::ServiceStudio.Model.Collections.EmptyCollection<Flows.SMSScreenAction>();
                this._smsPatterns = global::ServiceStudio.Model.Collections.EmptySequence<SMSPattern>();
                this._permissions = global::ServiceStudio.Model.Collections.EmptyCollection<Permission>();
                this._metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// This constructor matches the public parent-and-name one but forwards an explicit
            /// ObjectKey to base(parent, key) instead of leaving key creation to the base.
            /// </summary>
            [ModelAPIConstructor]
            internal WaitForMessage(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key) {
                this._inputParameters = global::ServiceStudio.Model.Collections.EmptySequence<Variables.SerializableInputParameter>();
                this._localVariables = global::ServiceStudio.Model.Collections.EmptySequence<Variables.LocalVariable>();
                this._screenActions = global::ServiceStudio.Model.Collections.EmptyCollection<Flows.SMSScreenAction>();
                this._smsPatterns = global::ServiceStudio.Model.Collections.EmptySequence<SMSPattern>();
                this._permissions = global::ServiceStudio.Model.Collections.EmptyCollection<Permission>();
                this._metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
                // Same lock, SetName and OnAfterInit sequence as the public constructor, with the
                // same guarantee that the lock is released if a step throws.
                this.EnterWriteLock();
                try {
                    this.SetName(name);
                    this.OnAfterInit();
                } finally {
                    this.ExitWriteLock();
                }
            }
        }
    }
}
