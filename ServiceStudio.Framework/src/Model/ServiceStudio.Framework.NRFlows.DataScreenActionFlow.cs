/*
 * Defines the model kind and scope plumbing for a data action flow that may only sit under web
 * interactive content nodes. The nested Kind supplies the flow's tag, display name, icon and
 * default name. It also lists the editable properties, the two boolean runtime properties and the
 * child collections the flow owns, and it builds instances from a key both when loading and when
 * merging. The scope cache adds the flow's output parameters as scope entries after the base
 * entries, unless that collection is to be avoided. The scope entry files the flow under the
 * "Screen Data" folder and appends runtime-property entries and output-parameter entries to what
 * the base class provides.
 */
namespace ServiceStudio.Model {
    public static partial class NRFlows {
        public sealed partial class DataScreenActionFlow : AbstractServerScreenActionFlow, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.Mobile.IDataAction, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IRefreshQueryTarget, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus, ServiceStudio.Model.Interfaces.IViewDataSource, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IServerAPIWithSignature, ServiceStudio.Model.Interfaces.IObjectWithOnAfterFetch {
            public sealed partial class Kind : AbstractServerScreenActionFlowKind<Kind> {
                /// <summary>
                /// Set once in the static constructor from an image path and shared by all Kind
                /// instances through the Icon property.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName { get { return "NRFlows.DataScreenActionFlow"; } }
                public override string DisplayName { get { return "Data Action"; } }
                public override Icon Icon { get { return _icon; } }
                /// <summary>
                /// The loader and merge paths build the flow the same way, from the key alone, so
                /// any difference between loaded and merged objects must come from later
                /// population.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new NRFlows.DataScreenActionFlow(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new NRFlows.DataScreenActionFlow(key);
                }
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Both conditions must hold: the base rule must allow the parent, and the
                    // parent kind must be a web interactive content node kind. A parent kind the
                    // base allows but of any other kind yields false.
                    return BaseIsAllowedInKind(parentKind) && (object)parentKind is NRNodes.AbstractWebInteractiveContentNodeKind;
                }
                public override string DefaultName { get { return "DataAction"; } }
                public override bool IsSoftwareUnit { get { return true; } }
                public override string DocName { get { return "DataScreenAction"; } }
                public override bool DocSummary { get { return true; } }
                public override bool IsTopLevelScopeEntry { get { return true; } }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.BridaNia_UI_Mobile_NRFlows_DataScreenActionFlow; } }
                /// <summary>
                /// Yields descriptor/metadata pairs in a fixed order. Inherited audit, name and
                /// description properties come first, then the two properties declared on this
                /// flow, timeout and fetch, so consumers that iterate this list see them last.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractScreenActionFlow.NamePropertyDescriptor, Flows.AbstractScreenActionFlow.NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)Flows.AbstractScreenActionFlow.DescriptionPropertyDescriptor, Flows.AbstractScreenActionFlow.DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)NRFlows.DataScreenActionFlow.TimeoutPropertyDescriptor, NRFlows.DataScreenActionFlow.TimeoutPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)NRFlows.DataScreenActionFlow.FetchPropertyDescriptor, NRFlows.DataScreenActionFlow.FetchPropertyMetadata);
                    }
                }
                /// <summary>
                /// Each triplet holds a name, a flag and a type name. The two entries expose the
                /// flow's fetch status, whether data was fetched and whether the fetch failed, as
                /// Boolean values.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("IsDataFetched", true, "Boolean");
                        yield return BridaNia.RuntimeCommon.Triplet.Create<string, bool, string>("HasFetchError", true, "Boolean");
                    }
                }
                /// <summary>
                /// The inherited node and metadata collections come first, then local variables,
                /// then the three collections declared on this flow: output parameters,
                /// on-after-fetch and view data dependencies.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                        yield return NRFlows.DataScreenActionFlow.OutputParametersCollectionMetadata;
                        yield return NRFlows.DataScreenActionFlow.OnAfterFetchCollectionMetadata;
                        yield return NRFlows.DataScreenActionFlow.ViewDataDependenciesCollectionMetadata;
                    }
                }
                /// <summary>
                /// Runs once before Kind is first used, so _icon is already assigned when Icon is
                /// read.
                /// </summary>
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/DataAction.ico");
                }
            }
            /// <summary>
            /// Builds the scope entries the flow contributes, extending the entries of the base
            /// server screen action flow cache.
            /// </summary>
            private class DataScreenActionFlowScopeCache : AbstractServerScreenActionFlow.AbstractServerScreenActionFlowScopeCache {
                /// <summary>
                /// Casts the base class's owner field to the concrete flow type so its
                /// OutputParameters collection can be read.
                /// </summary>
                private NRFlows.DataScreenActionFlow Owner { get { return (NRFlows.DataScreenActionFlow)(object)owner; } }
                public DataScreenActionFlowScopeCache(NRFlows.DataScreenActionFlow owner) : base(owner) { }
                /// <summary>
                /// Base entries are added first, so output parameters follow them. They are skipped
                /// entirely when AvoidEntry reports that the output-parameter collection should be
                /// left out.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                    if (!AvoidEntry(NRFlows.DataScreenActionFlow.OutputParametersCollectionMetadata)) {
                        // Adds each output parameter one by one through Add; an empty collection
                        // adds nothing.
                        SSCollectionsExtensions.Apply(Owner.OutputParameters, delegate(Variables.GenericOutputParameter obj) {
                        Add(obj);
                        });;
                    }
                }
            }
            /// <summary>
            /// Represents the flow in a scope tree. It also serves as a watchable entry and as a
            /// view-data-source entry through the two extra interfaces.
            /// </summary>
            private class DataScreenActionFlowScopeEntry : AbstractServerScreenActionFlow.AbstractServerScreenActionFlowScopeEntry, ServiceStudio.Scope.IWatchableScopeEntry, ServiceStudio.Model.Interfaces.IViewDataSourceScopeEntry {
                /// <summary>
                /// Casts the base OwnerObject to the concrete flow so OutputParameters and the
                /// runtime-property helper get the right type.
                /// </summary>
                private NRFlows.DataScreenActionFlow Owner { get { return (NRFlows.DataScreenActionFlow)(object)OwnerObject; } }
                public DataScreenActionFlowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, NRFlows.DataScreenActionFlow owner) : base(parent, context, owner) { }
                /// <summary>
                /// Groups this entry under the "Screen Data" folder wherever scope trees are
                /// organised by folder.
                /// </summary>
                public override string ScopeTreeFolder { get {
                    return "Screen Data";
                } }
                protected override System.Collections.Generic.IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren() {
                    // Base children come first and runtime-property entries are appended after
                    // them. Concat is lazy, so the runtime entries are built only when the
                    // sequence is enumerated.
                    return System.Linq.Enumerable.Concat(base.GetChildren(), GetRuntimeProperties());
                }
                private System.Collections.Generic.IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties() {
                    // Delegates to a shared scope utility that builds entries for a view data
                    // source's runtime properties, passing this entry as their parent and the
                    // current context.
                    return (System.Collections.Generic.IEnumerable<ServiceStudio.Scope.ScopeEntry>)ServiceStudio.Scope.ScopeUtils.GetViewDataSourceRuntimeProperties((NRFlows.DataScreenActionFlow)Owner, this, context);
                }
                /// <summary>
                /// Returns this instance so callers that work through the watchable or
                /// view-data-source interfaces can get at the underlying scope entry.
                /// </summary>
                public ServiceStudio.Scope.ScopeEntry AsScopeEntry { get {
                    return this;
                } }
                /// <summary>
                /// Returns the base extras followed by one entry per output parameter, each created
                /// with this entry as parent and the same context. Select runs lazily, so
                /// parameters added before enumeration are included.
                /// </summary>
                protected override System.Collections.Generic.IEnumerable<ServiceStudio.Scope.ScopeEntry> GetExtraChildren() {
                    return System.Linq.Enumerable.Concat(base.GetExtraChildren(), System.Linq.Enumerable.Select(Owner.OutputParameters, delegate(Variables.GenericOutputParameter p) {
                        return p.AsScopeEntry(this, context);
                    }));
                }
            }
        }
    }
}
