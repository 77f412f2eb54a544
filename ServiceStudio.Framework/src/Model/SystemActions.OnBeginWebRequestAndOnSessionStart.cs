/*
 * Gives two system server actions nested in SystemActions their child-collection layout,
 * construction paths, model API surface and visitor hooks. For OnBeginWebRequest, ChildCollections
 * lists every collection the action owns. GetCollectionsThatMayHaveChildrenOfTypeDirectly narrows
 * that list to the collections that can hold a requested element type, so a search can skip the
 * rest. Of its constructors, only the parent-based path runs OnAfterInit, and it does so under the
 * write lock. OnSessionStart serves its contents through explicit IFlow and ISystemEvent members,
 * which wrap live collections in new views on each access and convert API keys to ObjectKeys
 * before creating children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using BridaNia.Model.Logic.Nodes;

namespace ServiceStudio.Model {
    public static partial class SystemActions {
        public sealed partial class OnBeginWebRequest : AbstractSystemServerAction, IFlow, ISystemEvent {
            /// <summary>
            /// Enumerates all eight owned collections lazily and in this fixed order. A caller
            /// walking the result sees text resources first and the metadata collection last, so
            /// reordering the yields changes the order in which children are visited.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Maps a requested element type to the collections that can hold it directly. The test
            /// is exact type equality, not assignability, so a type that derives from a listed one
            /// but is not itself listed falls through to the final else. Because this is an
            /// iterator, no check runs until the result is enumerated. Example: for
            /// AbstractVariable a caller gets local variables, then input parameters, then output
            /// parameters; for Nodes.Start it gets only the collection of nodes not shown in the
            /// eSpace tree.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(AbstractNamedRecord)) {
                    // Every record, structure and type-like request resolves to the structures
                    // collection alone.
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractNode)) {
                    // Abstract nodes can sit in either node collection, so both are yielded, shown
                    // ones first.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractRecord)) {
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractSerializableType)) {
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractStructure)) {
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractType)) {
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractURLSerializableType)) {
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable)) {
                    // Variables span three collections. This branch yields local variables ahead
                    // of the parameter collections, which is not the order ChildCollections uses.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) {
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    // Destinations are searched only among nodes not shown in the eSpace tree.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    // Parameter interfaces map to the two parameter collections only, never to
                    // local variables.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    // Intermediate objects are looked up only in the metadata collection.
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    // Broad interfaces such as this one match objects in six collections: both
                    // node collections, the three variable collections and structures.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    // Objects with a type property are searched among hidden nodes and the three
                    // variable collections, but not among shown nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    // Content node bases, including the SMS and web variants below, are looked up
                    // only among nodes shown in the eSpace tree.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    // Concrete or executable node types from here on mostly resolve to the
                    // not-shown node collection alone, while the abstract query and data-set bases
                    // above search both node collections.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    // QueueBulkSMS is looked up among shown nodes, while QueueInteractiveSMS, just
                    // below, is looked up only among nodes not shown.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    // The abstract parameter bases each map to the single collection matching
                    // their direction.
                    yield return InputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                    yield return OutputParametersCollectionMetadata;
                }
                else {
                    // A type that no branch matches yields nothing. The type is handed to
                    // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and the
                    // enumeration then ends empty unless that call throws.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// An explicit static constructor, even an empty one, makes the runtime initialise
            /// static fields just before first use of the type rather than at an earlier point of
            /// its choosing.
            /// </summary>
            static OnBeginWebRequest() {
            }

            /// <summary>
            /// Builds the action directly under an eSpace by casting it to the parent interface and
            /// chaining to the model API constructor, so it gets the same locked OnAfterInit step.
            /// </summary>
            public OnBeginWebRequest(ESpace parent) : this((ServiceStudio.Model.Interfaces.IParent<Flows.AbstractSystemServerAction>)parent) {
            }

            /// <summary>
            /// Runs base construction first, then OnAfterInit while the write lock is held. The
            /// finally block releases the lock even if OnAfterInit throws, so a failed
            /// initialisation does not leave the object locked.
            /// </summary>
            [ModelAPIConstructorAttribute]
            public OnBeginWebRequest(ServiceStudio.Model.Interfaces.IParent<Flows.AbstractSystemServerAction> parent) : base(parent) {
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds from an existing key without the lock or OnAfterInit, unlike the parent-based
            /// constructors. Being private, it can only be called from inside this class.
            /// </summary>
            private OnBeginWebRequest(ObjectKey key) : base(key) {
            }

            /// <summary>
            /// Rebuilds the action from an undo stream. Like the key-based constructor it skips
            /// OnAfterInit and relies on the base reader constructor for state.
            /// </summary>
            public OnBeginWebRequest(IUndoDeserializer reader) : base(reader) {
            }

            /// <summary>
            /// Returns a fresh scope entry on every call, binding the given parent and context to
            /// this action; nothing is cached here.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new SystemActions.OnBeginWebRequest.OnBeginWebRequestScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Each call builds a new top-level scope cache bound to this action.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new SystemActions.OnBeginWebRequest.OnBeginWebRequestScopeCache(this);
            }

            /// <summary>
            /// These source methods read the property each time they run, so a delegate that is
            /// invoked later reflects the collection as it is at that moment.
            /// </summary>
            private IEnumerable<AbstractMetadata> MetadataSource() => Metadata;
            private IEnumerable<Variables.GenericInputParameter> InputParametersSource() => InputParameters;
            private IEnumerable<Variables.LocalVariable> LocalVariablesSource() => LocalVariables;
            private IEnumerable<Variables.GenericOutputParameter> OutputParametersSource() => OutputParameters;
        }

        public sealed partial class OnSessionStart : AbstractSystemServerAction, IFlow, ISystemEvent {
            /// <summary>
            /// Each read wraps the metadata in a new SequenceOfModelObjects. The lambda defers
            /// reading Metadata until the sequence is used, and c =&gt; c turns each
            /// AbstractMetadata into its IMetadata view.
            /// </summary>
            ISequence<IMetadata> IFlow.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            /// <summary>
            /// Falls back to an empty sequence when TextResources or its Resources is null, so API
            /// callers get an empty sequence rather than null.
            /// </summary>
            IEnumerable<ITextResource> IFlow.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            /// <summary>
            /// Creates metadata through ModelFactory with this flow as parent and a null key,
            /// passing the name and managedBy values through unchanged.
            /// </summary>
            T IFlow.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

            /// <summary>
            /// Converts the API Culture to a CultureInfo before delegating, because the model-side
            /// translation method takes a CultureInfo.
            /// </summary>
            void IFlow.CreateOrUpdateTranslation(Culture culture, string id, string value) {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// Forwards to the model's behaviour setter for the given text id.
            /// </summary>
            void IFlow.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <summary>
            /// The parameter and variable views follow the same pattern as Metadata: a new wrapper
            /// on each access over the live collection.
            /// </summary>
            ISequence<IInputParameter> ISystemEvent.InputParameters => new SequenceOfModelObjects<IInputParameter, Variables.GenericInputParameter>(() => InputParameters, c => c);
            ISequence<ILocalVariable> ISystemEvent.LocalVariables => new SequenceOfModelObjects<ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c);
            /// <summary>
            /// Only nodes that implement IActionNode are exposed and any others are skipped. The
            /// filter is applied lazily, each time the sequence is enumerated.
            /// </summary>
            IEnumerable<IActionNode> ISystemEvent.Nodes => Nodes.OfType<IActionNode>();
            ISequence<IOutputParameter> ISystemEvent.OutputParameters => new SequenceOfModelObjects<IOutputParameter, Variables.GenericOutputParameter>(() => OutputParameters, c => c);
            /// <summary>
            /// The create methods convert the API key with ToObjectKey and construct the child with
            /// this action as its parent.
            /// </summary>
            IInputParameter ISystemEvent.CreateInputParameter(string name, IKey key) => new Variables.GenericInputParameter(this, ToObjectKey(key), name);
            ILocalVariable ISystemEvent.CreateLocalVariable(string name, IKey key) => new Variables.LocalVariable(this, ToObjectKey(key), name);
            /// <summary>
            /// Nodes also have AtDefaultPosition applied to the object ModelFactory returns,
            /// whereas parameters and variables are constructed directly.
            /// </summary>
            T ISystemEvent.CreateNode<T>(string name, IKey key) => ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            IOutputParameter ISystemEvent.CreateOutputParameter(string name, IKey key) => new Variables.GenericOutputParameter(this, ToObjectKey(key), name);

            /// <summary>
            /// Returns the single Instance of the generic kind closed over OnSessionStart.Kind.
            /// </summary>
            public sealed override Flows.AbstractSystemServerActionKind AbstractSystemServerActionKind
            => Flows.AbstractSystemServerActionKind<SystemActions.OnSessionStart.Kind>.Instance;

            /// <summary>
            /// The name is a constant literal, so it is the same for every instance.
            /// </summary>
            public sealed override string Name
            => "OnSessionStart";

            /// <summary>
            /// Double dispatch: passing this typed as OnSessionStart picks the visitor overload for
            /// this exact type at compile time. DebuggerNonUserCode lets the debugger step over
            /// these forwarding methods.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) => visitor.Visit(this);
            /// <summary>
            /// Lets a recursive visitor act on entry and hands its VisitorResult straight back to
            /// the caller.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);
            /// <summary>
            /// Exit counterpart of the entry hook, resolved to the same exact-type visitor
            /// overload.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);
        }
    }
}
