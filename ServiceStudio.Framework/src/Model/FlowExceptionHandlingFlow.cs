/*
 * Defines the model element for an exception-handling flow that a web flow owns, adding one
 * boolean, Public, to what its base class already handles. The static constructor builds the
 * metadata and descriptor for Public once per type. The serializers and merge code key every read
 * and write of the _public field on PublicPropertyMetadata. The constructors that take a parent
 * run OnAfterInit under the write lock, while the deserializing constructor reads _public right
 * after the base constructor has read its own data, matching the order Serialize writes them. The
 * property descriptor lists are built on first use and cached in static fields that every instance
 * shares.
 */
namespace ServiceStudio.Model {
    using BridaNia.ObjectKeys;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using System;
    using System.Collections.Generic;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model;
    using BridaNia.Model;
    using System.Linq;
    using BridaNia.Model.Concurrency;
    using static ServiceStudio.Model.Flows;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.NewRuntime;
    using static ServiceStudio.Model.Nodes;
    using static ServiceStudio.Model.NRNodes;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.PluginAPI.Commands;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.API;
    using NewRuntime = NewRuntime;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model;

    public static partial class NRFlows {

        /// <summary>
        /// Represents a Web flow to be used as the generic on error handler.
        /// </summary>
        public sealed partial class FlowExceptionHandlingFlow : AbstractClientExceptionHandlingFlow, BridaNia.Model.UI.IOnExceptionAction {
            /// <summary>
            /// Accessor pair that reads and writes the _public field directly, without going
            /// through the Public property. It is assigned once in the static constructor and
            /// shared by every instance.
            /// </summary>
            private static readonly Func<FlowExceptionHandlingFlow, bool> _publicGetter;
            private static readonly Action<FlowExceptionHandlingFlow, bool> _publicSetter;
            /// <summary>
            /// One shared metadata instance identifies Public in the binary serializer check, the
            /// XML load and save calls, the merge skip check and the property update event.
            /// </summary>
            public static readonly PropertyMetadata PublicPropertyMetadata;
            /// <summary>
            /// Descriptor through which property lists reach Public. Its getter and setter call the
            /// Public property rather than touching the field, unlike _publicGetter and
            /// _publicSetter.
            /// </summary>
            public static readonly BooleanPropertyDescriptor<FlowExceptionHandlingFlow> PublicPropertyDescriptor;
            /// <summary>
            /// Static caches built on first use and then reused by all instances.
            /// specificProperties holds only PublicPropertyDescriptor, inheritedProperties holds
            /// Name and Description, and propertyCollection holds both lists combined and then
            /// reordered.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;

            #region Properties

            /// <summary>
            /// Returns the child collections of this flow that may hold an instance of the queried
            /// type directly. Inside this method, Type is the generic parameter, so typeof(Type) is
            /// the caller's type argument, not System.Type. The type is matched by exact equality,
            /// not by assignability, so a subclass that is not listed falls through every branch.
            /// Each branch ends the iterator after its yields. For example, asking for
            /// IObjectWithChangeTracking yields the shown nodes, the nodes not shown and the local
            /// variables, in that order, while asking for ServiceStudio.Model.Nodes.If yields only
            /// the nodes not shown.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if ((typeof(Type) == typeof(AbstractNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractVariable))) {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IDestination))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IDownloadAndOpenTarget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IInputParametersConsumer))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IInputParametersProvider))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Intermediate objects map to the metadata collection, the only branch that yields
                // it.
                if ((typeof(Type) == typeof(IIntermediateObject))) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectThatMayContainJavaScript))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithCalculatedName))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithChangeTracking))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithDefaultValue))) {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithDestinationProperty))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithLicensedCache))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithMetadata))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithPropertiesReferedByName))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithTypeProperty))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithWritableLabel))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IObjectWithWritableName))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IReferedByName))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IRefreshQueryTarget))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ITestableObject))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ITypeSuggestionsProvider))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(IWatchable))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractDataSet))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractExecuteAction))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractGoToDestinationNode))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractQuery))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractSMSContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractWebContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS))) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Nodes.WebDestination))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.NRNodes.JavascriptNode))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.NRNodes.TriggerEvent))) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, and in that case nothing has been yielded.
                // Because this is an iterator, the call runs only when a caller enumerates far
                // enough to pass every branch, not when the method is first called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            /// <summary>
            /// Yields every child collection of this flow in a fixed order: text resources, local
            /// variables, the shown nodes, the nodes not shown, then metadata. Unlike the method
            /// above, it does not depend on any type argument.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Runs once per type, before any instance or static member is used. The descriptor's
            /// metadata lambda reads PublicPropertyMetadata at call time, so every object gets the
            /// same metadata instance.
            /// </summary>
            static FlowExceptionHandlingFlow() {
                _publicGetter = new Func<NRFlows.FlowExceptionHandlingFlow, bool>(obj => obj._public);
                _publicSetter = new Action<NRFlows.FlowExceptionHandlingFlow, bool>((obj, val) => obj._public = val);
                // Uses "Public" as both of its first two names. The remaining arguments are fixed
                // flags that are read elsewhere.
                PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                // Unlike _publicGetter and _publicSetter, these go through the Public property, so
                // reads and writes made through the descriptor behave as the property does.
                Func<NRFlows.FlowExceptionHandlingFlow, bool> publicGetter = obj => obj.Public;
                Action<NRFlows.FlowExceptionHandlingFlow, bool> publicSetter = (obj, val) => obj.Public = val;
                // Boolean descriptor for the "Public" property. The predicate argument returns
                // false for every object.
                PublicPropertyDescriptor = new BooleanPropertyDescriptor<NRFlows.FlowExceptionHandlingFlow>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "Public", "Public", null, null, false, false, false, true, true, false, false, (Interfaces.IObject obj) => false, null),
                    o => PublicPropertyMetadata, publicGetter, publicSetter);
            }

            /// <summary>
            /// Overload for a WebFlow parent that casts it to
            /// IParent&lt;FlowExceptionHandlingFlow&gt;. If the parent does not implement that
            /// interface, the explicit cast throws InvalidCastException before the other
            /// constructor runs.
            /// </summary>
            public FlowExceptionHandlingFlow(WebFlow parent, string name) : this((IParent<NRFlows.FlowExceptionHandlingFlow>)(parent), name) {
            }

            // Simple constructor that locks the model instance
            public FlowExceptionHandlingFlow(IParent<NRFlows.FlowExceptionHandlingFlow> parent, string name) : base(((Interfaces.IObject)(parent)).AsAbstractObject, name) {
                // Holds the write lock for OnAfterInit. The finally block releases it even if
                // OnAfterInit throws, so a failed init does not leave the object locked.
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
         
            /// <summary>
            /// Key-only constructor, private to this class. It neither takes the write lock nor
            /// calls OnAfterInit.
            /// </summary>
            private FlowExceptionHandlingFlow(ObjectKey key) : base(key) {
            }
         
            /// <summary>
            /// Same lock-and-init sequence as the simple constructor, but it passes a supplied
            /// ObjectKey to the base together with the parent and name.
            /// </summary>
            [ModelAPIConstructorAttribute()]
            internal FlowExceptionHandlingFlow(IParent<NRFlows.FlowExceptionHandlingFlow> parent, ObjectKey key, string name) : base(((Interfaces.IObject)(parent)).AsAbstractObject, key, name) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            // Used by the serializer to generate a NR element from a binary stream
            public FlowExceptionHandlingFlow(IUndoDeserializer reader) : base(reader) {
                // Must come after the base constructor has consumed its part of the stream.
                // Serialize writes the base data first and _public second, so the two orders have
                // to stay in step.
                reader.Read(out _public);
            }
            #endregion

            #region Methods

            #region Serialization

            // Used by the serializer to convert a NR element into a binary stream
            public override void Serialize(IBinarySerializer writer) {
                // The base data is written before _public, and the deserializing constructor
                // relies on that order.
                base.Serialize(writer);
                // The field is written only when the writer accepts PublicPropertyMetadata.
                if (writer.ShouldSerialize(PublicPropertyMetadata)) {
                    writer.Write(_public);
                }
            }
         
            // Used by the serializer to convert a NR attribute value into the corresponding element property
            // Overrides ISSSerializable.LoadPropertyAttributes
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                // Assigned without a condition, after the base has loaded its own attributes. The
                // value comes from whatever the loader's GetBoolean returns for this metadata.
                _public = loader.GetBoolean(PublicPropertyMetadata);
            }
         
            // Used by the serializer to convert element properties into NR element attributes
            // Overrides ISSSerializable.SavePropertyAttributes
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                // The attribute is added only when the saver decides this object's Public should
                // be saved. The check takes both the object and the metadata.
                if (saver.ShouldSave(this, PublicPropertyMetadata)) {
                    saver.AddAttribute(PublicPropertyMetadata, _public);
                }
            }
            #endregion

            #region Property
            /// <summary>
            /// Constant false for every instance, whatever the flow's state.
            /// </summary>
            public bool HiddenWhenIndirectlyReferenced {
                get {
                    return false;
                }
            }
            #endregion
            
            /// <summary>
            /// After a merge, raises the update for Public only when wasSet reports that it was
            /// set. The base handles its own properties first.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(PublicPropertyMetadata)) {
                    OnPropertyUpdate(PublicPropertyMetadata);
                }
            }

            /// <summary>
            /// Copies Public from the matched foreign object through SetPublic, tagged
            /// SetReason.Merge. If the match says to skip it, the metadata is added to
            /// skippedProperties instead and the local value stays. The cast assumes
            /// Match.ForeignObject is a FlowExceptionHandlingFlow, and it throws
            /// InvalidCastException otherwise.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                var otherFlowExceptionHandlingFlow = (NRFlows.FlowExceptionHandlingFlow)Match.ForeignObject;
                if (Match.SkipProperty(PublicPropertyMetadata)) {
                    skippedProperties.Add(PublicPropertyMetadata);
                } else
                {
                    SetPublic(otherFlowExceptionHandlingFlow.Public, SetReason.Merge);
                }
            }
            
            #region ScopeEntry

            /// <summary>
            /// Wraps this flow with the given parent entry and context in a new
            /// FlowExceptionHandlingFlowScopeEntry on each call.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new FlowExceptionHandlingFlowScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Creates the scope cache for this flow's top-level entries, bound to this instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new FlowExceptionHandlingFlowScopeCache(this);
            }

            #endregion

            #region PropertyDescriptors

            /// <summary>
            /// The list is created on the first get and then returned for every instance. It
            /// contains only PublicPropertyDescriptor.
            /// </summary>
            protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                        specificProperties = new System.Collections.Generic.List<IPropertyDescriptor> {PublicPropertyDescriptor};
                    return specificProperties;
                }
            }

            /// <summary>
            /// Builds the full descriptor list once per type: first Name and Description, then the
            /// specific list, then CustomizePropertiesOrder reorders the combined list in place.
            /// Later calls return the same cached list, so the reordering runs once. For example,
            /// before reordering the list is Name, Description, Public.
            /// </summary>
            protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock covers both checks and the build, so concurrent first calls through
                    // this getter cannot add items to propertyCollection twice.
                    lock (typeof(NRFlows.FlowExceptionHandlingFlow))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor>
                                    { NamePropertyDescriptor,
                                    DescriptionPropertyDescriptor
                                    };
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // Goes through SpecificPropertyCollection so that Public is included
                            // whether or not that cache was already filled.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            #endregion

            #region IReferedByName Members

            /// <summary>
            /// Joins the parent's name and this flow's name with a backslash. A parent "MainFlow"
            /// and a handler "OnException" give "MainFlow\OnException". The referer argument is not
            /// used, and GetParent must return a non-null parent.
            /// </summary>
            public override string GetNameUsedInReference(AbstractObject referer) {
                return GetParent().Name + "\\" + Name;
            }

            /// <summary>
            /// Same shape as the reference name above but built from display names. The referer
            /// argument is not used here either.
            /// </summary>
            public override string GetDisplayNameUsedInReference(AbstractObject referer) {
                return GetParent().DisplayName + "\\" + DisplayName;
            }

            #endregion

            /// <summary>
            /// Public is always hidden from the user, whatever the base decides. The check compares
            /// with PublicPropertyDescriptor by reference, then defers to the base for every other
            /// property.
            /// </summary>
            internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
            {
                if (prop == PublicPropertyDescriptor) return false;
                return base.PropertyIsUserVisible(prop);
            }

            /// <summary>
            /// Reorders the toolbox entries in the given list in place, using kindGetter to read
            /// each entry's kind. The three calls run in sequence on the same list, so the third
            /// one, which places Comment relative to RaiseError, sees the positions left by the
            /// second, which placed the JavaScript node relative to Comment.
            /// </summary>
            public void CustomizeToolsOrder(List<IDraggableKind> entries, Func<IDraggableKind, AbstractObjectKind> kindGetter) {
                entries.MoveBefore(kindGetter, AbstractNodeKind<FeedbackMessage.Kind>.Instance, AbstractNodeKind<If.Kind>.Instance);
                entries.MoveBefore(kindGetter, AbstractNodeKind<JavascriptNode.Kind>.Instance, AbstractNodeKind<Comment.Kind>.Instance);
                entries.MoveAfter(kindGetter, AbstractNodeKind<Comment.Kind>.Instance, AbstractTerminalNodeKind<RaiseError.Kind>.Instance);
            }
            #endregion

            #region API
            /// <summary>
            /// Returns the flow's LocalVariables collection typed as a plain sequence.
            /// </summary>
            private IEnumerable<LocalVariable> GetOnExceptionActionLocalVariables() { return LocalVariables; }
        
            /// <summary>
            /// Returns this flow's Metadata collection typed as a plain sequence.
            /// </summary>
            private IEnumerable<AbstractMetadata> GetOnExceptionActionMetadata() { return this.Metadata; }
        
            #endregion
        }
    }
}
