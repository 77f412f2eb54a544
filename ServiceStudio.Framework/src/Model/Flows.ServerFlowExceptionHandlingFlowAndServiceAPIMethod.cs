/*
 * Defines two model classes nested in the static partial Flows class.
 * ServerFlowExceptionHandlingFlow adds one boolean, Public, to its base class. That value is
 * carried through a static metadata and descriptor pair, binary undo serialization, XML attribute
 * load and save, merge, and the cached property lists. The class also reports which of its child
 * collections may directly hold a given type. ServiceAPIMethod adds no state of its own: it maps
 * the BridaNia IFlow, IAction and IActionSignature interfaces onto existing members, wraps
 * collections in SequenceOfModelObjects, and turns API keys into ObjectKeys through ToObjectKey
 * when it creates children.
 */
#pragma warning disable CS1591
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Telemetry;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Logic;
using BridaNia.Model.Enumerations;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Model.API;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Model {
    public static partial class Flows {
        #region ServerFlowExceptionHandlingFlow

        public sealed partial class ServerFlowExceptionHandlingFlow : Flows.AbstractServerExceptionHandlingFlow, BridaNia.Model.UI.IOnExceptionAction, IServerExceptionHandler, IReferedByName {
            /// <summary>
            /// These delegates read and write the _public field directly, without going through the
            /// Public property. They are static, so one pair serves every instance.
            /// </summary>
            private static readonly Func<ServerFlowExceptionHandlingFlow, bool> _publicGetter;
            private static readonly Action<ServerFlowExceptionHandlingFlow, bool> _publicSetter;
            /// <summary>
            /// Identifies the Public property in Serialize, SavePropertyAttributes,
            /// LoadPropertyAttributes, CallEventsForMergedProperties and MergeRegularProperties.
            /// Changing it affects every one of these paths at once.
            /// </summary>
            public static readonly PropertyMetadata PublicPropertyMetadata;
            /// <summary>
            /// Exposes Public to property lists. Unlike _publicGetter and _publicSetter, its
            /// accessors go through the Public property rather than the field.
            /// </summary>
            public static readonly BooleanPropertyDescriptor<ServerFlowExceptionHandlingFlow> PublicPropertyDescriptor;
            /// <summary>
            /// Holds only the properties this class adds. It is built on first read of
            /// SpecificPropertyCollection and then shared by all instances.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The full ordered list: the inherited descriptors, then the specific ones, after
            /// CustomizePropertiesOrder has run. It is computed once per type inside
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// Runs once per type before first use. It sets the field delegates, then the metadata,
            /// then the descriptor whose metadata lambda returns that metadata.
            /// </summary>
            static ServerFlowExceptionHandlingFlow() {
                _publicGetter = obj => obj._public;
                _publicSetter = (obj, val) => obj._public = val;
                // The boolean flags are positional, so their meaning comes from the
                // PropertyMetadata constructor's parameter order. Keep the count and order aligned
                // with that signature when editing.
                PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                // The descriptor combines a PropertyDescriptorInfo of type Boolean with a metadata
                // selector and with get and set delegates on obj.Public. All instances share the
                // same metadata.
                PublicPropertyDescriptor = new BooleanPropertyDescriptor<ServerFlowExceptionHandlingFlow>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "Public", "Public", null, null, false, false, false, true, true, false, false, obj => false, null),
                    o => PublicPropertyMetadata, obj => obj.Public, (obj, val) => obj.Public = val);
            }

            /// <summary>
            /// Forwards to the IParent overload through an explicit cast. If the given WebFlow does
            /// not implement IParent&lt;ServerFlowExceptionHandlingFlow&gt;, the cast throws
            /// InvalidCastException at runtime.
            /// </summary>
            public ServerFlowExceptionHandlingFlow(Flows.WebFlow parent, string name): this((IParent<ServerFlowExceptionHandlingFlow>) parent, name) {
            }
            /// <summary>
            /// Passes the parent's AsAbstractObject and the name to the base. It then runs
            /// OnAfterInit while holding the write lock, and the finally block releases the lock
            /// even when OnAfterInit throws.
            /// </summary>
            public ServerFlowExceptionHandlingFlow(IParent<ServerFlowExceptionHandlingFlow> parent, string name): base(parent.AsAbstractObject, name) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Hands only the key to the base. Unlike the public constructors, it takes no lock and
            /// does not call OnAfterInit.
            /// </summary>
            private ServerFlowExceptionHandlingFlow(ObjectKey key): base(key) {}
            /// <summary>
            /// The variant used with an explicit key; the attribute marks it as a
            /// ModelAPIConstructor. It follows the same lock, OnAfterInit, unlock pattern as the
            /// name-only constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal ServerFlowExceptionHandlingFlow(IParent<ServerFlowExceptionHandlingFlow> parent, ObjectKey key, string name): base(parent.AsAbstractObject, key, name) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Rebuilds an instance from an undo stream. The base reads its own fields first and
            /// _public is read after them, matching Serialize, which writes the base data before
            /// _public.
            /// </summary>
            public ServerFlowExceptionHandlingFlow(IUndoDeserializer reader): base(reader) {
                reader.Read(out _public);
            }
            /// <summary>
            /// Writes the base state, then Public. Public is written only when the writer's
            /// ShouldSerialize accepts its metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(PublicPropertyMetadata)) {
                    writer.Write(_public);
                }
            }
            /// <summary>
            /// Loads base attributes first, then reads Public through GetBoolean. The value goes
            /// straight into the field, so the Public setter's logic is not run during load.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _public = loader.GetBoolean(PublicPropertyMetadata);
            }
            /// <summary>
            /// Saves base attributes first. The Public attribute is added only when ShouldSave
            /// returns true for this object and PublicPropertyMetadata.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, PublicPropertyMetadata)) {
                    saver.AddAttribute(PublicPropertyMetadata, _public);
                }
            }
            #region Properties

            /// <summary>
            /// Fixed at false for this type, whatever its state.
            /// </summary>
            public bool HiddenWhenIndirectlyReferenced => false;

            /// <summary>
            /// After a merge, the base raises events for its own properties. Public gets an
            /// OnPropertyUpdate only when the wasSet predicate reports that its metadata was set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(PublicPropertyMetadata)) {
                    OnPropertyUpdate(PublicPropertyMetadata);
                }
            }
            #endregion
            #region Methods

            /// <summary>
            /// Merges in two steps: the base properties first, then Public. Match.ForeignObject is
            /// cast to this class, and the cast throws if the matched object has a different type.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                var match = (Flows.ServerFlowExceptionHandlingFlow)Match.ForeignObject;

                // When the merge rules skip Public, its metadata is added to skippedProperties so
                // the caller can see it was left out. Otherwise the foreign value is copied
                // through SetPublic with SetReason.Merge.
                if (MergeExtensions.SkipProperty(Match, PublicPropertyMetadata)) {
                    skippedProperties.Add(PublicPropertyMetadata);
                } else {
                    SetPublic(match.Public, SetReason.Merge);
                }
            }

            /// <summary>
            /// Each call builds a new scope entry that ties this flow to the given parent entry and
            /// context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new ServerFlowExceptionHandlingFlowScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the cache type that holds this flow's top-level scope entries.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new ServerFlowExceptionHandlingFlowScopeCache(this);
            }

            /// <summary>
            /// Built without a lock on first access and holds only PublicPropertyDescriptor.
            /// PropertyCollection reads it while holding its own lock.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor> { PublicPropertyDescriptor };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Takes the lock on the type object, so the shared lists are filled once even when
            /// several threads get here together. For example, before CustomizePropertiesOrder runs
            /// the list is Name, Description, Public, the first two coming from
            /// AbstractExceptionHandlingFlow.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(ServerFlowExceptionHandlingFlow)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor> {
                                Flows.AbstractExceptionHandlingFlow.NamePropertyDescriptor,
                                Flows.AbstractExceptionHandlingFlow.DescriptionPropertyDescriptor
                            };
                        }
                        // Once filled, the cached list is returned unchanged. Later edits to
                        // inheritedProperties or specificProperties are not seen unless
                        // propertyCollection is reset to null.
                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // May reorder the combined list in place before it is cached. Whatever
                            // order it produces is the one every instance uses.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion
            #region Reflection

            /// <summary>
            /// Exposes LocalVariables as a plain IEnumerable without copying it.
            /// </summary>
            private System.Collections.Generic.IEnumerable<Variables.LocalVariable> EnumerateLocalVariables() {
                return LocalVariables;
            }

            /// <summary>
            /// Exposes Metadata as a plain IEnumerable without copying it.
            /// </summary>
            private System.Collections.Generic.IEnumerable<AbstractMetadata> EnumerateMetadata() {
                return Metadata;
            }

            #region CollectionsThatMayHaveChildrenOfTypeDirectly
            /// <summary>
            /// The generic parameter is named Type, so inside this method Type means the parameter
            /// and not System.Type. Each branch tests for exact type equality, so a subtype matches
            /// only if it has a branch of its own. A match yields that type's collections and
            /// stops. For example, Assign yields only NodesNotShownInESpaceTreeCollectionMetadata.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                // Abstract nodes may be in either node collection, so both are yielded,
                // shown-in-tree first.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables may sit directly only in the LocalVariables collection, which is
                // declared on AbstractStandaloneActionFlow.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractVariable)) {
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The only branch that yields the metadata collection. No other type asked for
                // here maps to it.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Change-tracked objects may be in both node collections and in LocalVariables.
                // Metadata and text resources are not yielded for this type.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Content nodes, including the SMS, web and interactive web kinds below, may
                // appear only among the nodes shown in the tree.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractDataSet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractExecuteAction)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractQuery)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From this point the branches check concrete node types. Almost all of them
                // belong only to the collection of nodes not shown in the tree.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AdvancedQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Assign)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.DataSet)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.End)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ErrorHandler)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ExcelToRecordList)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ForEach)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.If)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONDeserialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONSerialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The exception among the concrete nodes: QueueBulkSMS maps to the shown-in-tree
                // collection, while QueueInteractiveSMS just below maps to the not-shown one.
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueBulkSMS)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueInteractiveSMS)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RaiseError)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RecordListToExcel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.SimpleQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Start)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Switch)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.WebDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                #region Select other types

                // Reached only when no branch matched. The type is passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence then ends with no
                // items.
                global::ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));

                #endregion
            }
            #endregion

            /// <summary>
            /// Lists the five collections that can hold children, in a fixed order: text resources,
            /// local variables, shown nodes, not-shown nodes, metadata. A new sequence is produced
            /// on each enumeration.
            /// </summary>
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }
            #endregion
        }
        #endregion
        #region AbstractServiceAPIMethod

        public sealed partial class ServiceAPIMethod : Flows.AbstractServiceAPIMethod
            , global::BridaNia.Model.Logic.IServiceAction {

            #region AbstractFlow Interface
            /// <summary>
            /// Explicit IFlow implementations that forward to the class's own members of the same
            /// name. They can only be reached through an IFlow reference.
            /// </summary>
            string BridaNia.Model.IFlow.CreatedBy { get => CreatedBy; set => CreatedBy = value; }
            string BridaNia.Model.IFlow.Description { get => Description; set => Description = value; }
            string BridaNia.Model.IFlow.LastMergedBy { get => LastMergedBy; set => LastMergedBy = value; }
            DateTime BridaNia.Model.IFlow.LastMergedDate { get => LastMergedDate; set => LastMergedDate = value; }
            string BridaNia.Model.IFlow.LastModifiedBy { get => LastModifiedBy; set => LastModifiedBy = value; }
            DateTime BridaNia.Model.IFlow.LastModifiedDate { get => LastModifiedDate; set => LastModifiedDate = value; }
            /// <summary>
            /// Calls GetTextResourcesIds again on every read, so no list of ids is cached here.
            /// </summary>
            IEnumerable<string> BridaNia.Model.IFlow.TextResourcesIds => GetTextResourcesIds();
            /// <summary>
            /// A new wrapper is made on each read. It is given a delegate rather than the
            /// collection, so Metadata is fetched through the delegate, and c =&gt; c passes each
            /// AbstractMetadata through as IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlow.Metadata => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            /// <summary>
            /// Returns an empty sequence, never null, when TextResources is null or when its
            /// Resources is null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlow.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// Creates metadata with this flow as parent, a null key, and the given name and
            /// managedBy through ModelFactory.Create.
            /// </summary>
            T BridaNia.Model.IFlow.CreateMetadata<T>(string name, string managedBy) => ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            /// <summary>
            /// Converts the API Culture enum to a CultureInfo with ToCultureInfo before calling the
            /// class's own CreateOrUpdateTranslation.
            /// </summary>
            void BridaNia.Model.IFlow.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            /// <summary>
            /// Forwards to CreateOrUpdateTranslationBehavior, which has a different name from the
            /// interface method.
            /// </summary>
            void BridaNia.Model.IFlow.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            #endregion
            #region AbstractAction Interface
            /// <summary>
            /// Each read returns a new SequenceOfModelObjects over InputParameters. LocalVariables
            /// and OutputParameters below are wrapped the same way.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.Logic.IAction.InputParameters => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IInputParameter, global::ServiceStudio.Model.Variables.SerializableInputParameter>(() => InputParameters, c => c);
            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.IAction.LocalVariables => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, global::ServiceStudio.Model.Variables.LocalVariable>(() => LocalVariables, c => c);
            /// <summary>
            /// Filters Nodes with OfType, so nodes that do not implement IActionNode are left out
            /// of the API view.
            /// </summary>
            IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.IAction.Nodes => Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
            BridaNia.Model.ISequence<BridaNia.Model.IOutputParameter> BridaNia.Model.Logic.IAction.OutputParameters => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IOutputParameter, global::ServiceStudio.Model.Variables.SerializableOutputParameter>(() => OutputParameters, c => c);

            /// <summary>
            /// Creates the parameter with this method as parent and the API key converted by
            /// ToObjectKey. CreateLocalVariable and CreateOutputParameter follow the same pattern.
            /// </summary>
            BridaNia.Model.IInputParameter BridaNia.Model.Logic.IAction.CreateInputParameter(string name, BridaNia.Model.IKey key) => new global::ServiceStudio.Model.Variables.SerializableInputParameter(this, AbstractObject.ToObjectKey(key), name);
            BridaNia.Model.ILocalVariable BridaNia.Model.Logic.IAction.CreateLocalVariable(string name, BridaNia.Model.IKey key) => new global::ServiceStudio.Model.Variables.LocalVariable(this, AbstractObject.ToObjectKey(key), name);
            /// <summary>
            /// Builds the node through ModelFactory.Create with the converted key, then places it
            /// with AtDefaultPosition. The caller receives the node after it has been positioned.
            /// </summary>
            T BridaNia.Model.Logic.IAction.CreateNode<T>(string name, BridaNia.Model.IKey key) => ServiceStudio.Model.API.ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name).AtDefaultPosition();
            BridaNia.Model.IOutputParameter BridaNia.Model.Logic.IAction.CreateOutputParameter(string name, BridaNia.Model.IKey key) => new global::ServiceStudio.Model.Variables.SerializableOutputParameter(this, AbstractObject.ToObjectKey(key), name);
            #endregion
            #region AbstractActionSignature Interface
            /// <summary>
            /// The signature view filters InputParameters with OfType, so it returns a plain
            /// sequence of IInputParameterSignature. IAction.InputParameters instead wraps the same
            /// collection in a SequenceOfModelObjects.
            /// </summary>
            IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters => InputParameters.OfType<BridaNia.Model.IInputParameterSignature>();
            #endregion
        }

        #endregion
    } // Flows
} // ServiceStudio.Model
#pragma warning restore CS1591
