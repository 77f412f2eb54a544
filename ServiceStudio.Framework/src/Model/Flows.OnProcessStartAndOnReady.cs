/*
 * Declares two callback classes of the Flows model. OnProcessStart answers, for a requested child
 * type, which of its child collections may hold objects of that type directly, and lists those
 * collections in a fixed order. It initializes new instances under a write lock and creates its
 * own scope entry and scope cache. OnReady implements the BridaNia ICallback interface explicitly,
 * wrapping its own local variables, metadata, nodes and text resources in the interface's types
 * and sending create and translation calls to the model factory or to its own methods. OnReady
 * also supplies the double-dispatch hooks used by plain and recursive visitors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnProcessStart : AbstractProcessCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
            /// <summary>
            /// Maps the generic argument to the child collections that may directly contain objects
            /// of that type. Matching is exact type equality, not assignability, so a type missing
            /// from the list falls to the final branch even if it derives from a listed one.
            /// Because the method is an iterator, none of this runs until the caller starts
            /// enumerating. For example, asking for AbstractVariable yields only the local
            /// variables collection.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Node types can live in both node collections, so callers searching for nodes
                // must look in each of the two.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Variables appear only in the local variables collection, whose metadata is
                    // taken from AbstractStandaloneActionFlow rather than AbstractFlow.
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    // Destinations are looked up only among the nodes not shown in the eSpace
                    // tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Intermediate objects map only to the metadata collection, which no other
                    // branch returns.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    // This interface maps only to the nodes shown in the eSpace tree, the mirror
                    // image of the IDestination case.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // Change-tracked objects may sit in any of the three collections, so all three
                    // are returned, nodes before variables.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    // Objects with a type property are looked for among hidden nodes and local
                    // variables, but not among the nodes shown in the tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractContentNode))
                {
                    // Content nodes, including the SMS and web variants below, are expected only
                    // among the nodes shown in the eSpace tree.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractDataSet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractExecuteAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AdvancedQuery))
                {
                    // From here on, concrete flow node types each map to the single hidden-nodes
                    // collection.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(QueueBulkSMS))
                {
                    // QueueBulkSMS maps to the shown-nodes collection, while QueueInteractiveSMS
                    // just below maps to the hidden one, so the two SMS nodes are searched in
                    // different places.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(QueueInteractiveSMS))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else
                {
                    // An unlisted type yields an empty sequence after this check. The check runs
                    // only when enumeration begins, not when the method is called. None of the
                    // branches ever returns the text resources collection.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    yield break;
                }
            }

            /// <summary>
            /// Lists every child collection in a fixed order: text resources, local variables, both
            /// node collections, then metadata. The type mapping above draws only from the last
            /// four of these.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        
            /// <summary>
            /// An explicit static constructor, even an empty one, makes the type's static
            /// initialization run at first use rather than at a time of the runtime's choosing.
            /// </summary>
            static OnProcessStart() { }
            /// <summary>
            /// Casts the Process parent and forwards to the IParent overload, so both public
            /// creation paths share the same locked initialization.
            /// </summary>
            public OnProcessStart(Flows.Process parent) : this((IParent<AbstractProcessCallback>)(parent)) { }
            [ModelAPIConstructor]
            public OnProcessStart(IParent<AbstractProcessCallback> parent) : base(parent)
            {
                // OnAfterInit runs while the write lock is held. The finally block releases the
                // lock even if initialization throws, so a failed construction does not leave the
                // object locked.
                EnterWriteLock();
                try { OnAfterInit(); } finally { ExitWriteLock(); }
            }
          
            /// <summary>
            /// Key-based construction goes straight to the base class and skips both the write lock
            /// and OnAfterInit.
            /// </summary>
            private OnProcessStart(ObjectKey key) : base(key) { }
        
        
            /// <summary>
            /// Restores the object from an undo stream through the base constructor. Like the key
            /// constructor, it does not call OnAfterInit.
            /// </summary>
            public OnProcessStart(IUndoDeserializer reader) : base(reader) { }
          
        
            /// <summary>
            /// Builds a new OnProcessStartScopeEntry on each call, tying this callback to the given
            /// parent entry and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new OnProcessStartScopeEntry(parent, context, this);
            }
          
            /// <summary>
            /// Supplies the cache of top-level scope entries as an OnProcessStartScopeCache bound
            /// to this instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new OnProcessStartScopeCache(this);
            }
          
        
        
            /// <summary>
            /// Exposes LocalVariables as a plain enumerable of LocalVariable.
            /// </summary>
            private IEnumerable<Variables.LocalVariable> sat() => LocalVariables;
            /// <summary>
            /// Exposes Metadata as a plain enumerable of AbstractMetadata.
            /// </summary>
            private IEnumerable<AbstractMetadata> sau() => Metadata;
        }

        public sealed partial class OnReady : AbstractActivityCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
            /// <summary>
            /// Each read builds a new wrapper around a delegate that reads LocalVariables, rather
            /// than a snapshot taken at that moment. The identity conversion c =&gt; c works
            /// because LocalVariable is returned as ILocalVariable.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ICallback.LocalVariables => new Model.API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c);
            /// <summary>
            /// Metadata is wrapped the same way as the local variables above, with an identity
            /// conversion to IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.ICallback.Metadata => new Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            /// <summary>
            /// Nodes that do not implement IActionNode are filtered out silently, so this sequence
            /// can be shorter than Nodes.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ICallback.Nodes => this.Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
            /// <summary>
            /// When TextResources is null, an empty sequence is returned instead of null, so
            /// interface callers can enumerate without a null check.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.ICallback.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// Creates the variable with this callback as its parent, converting the interface key
            /// with ToObjectKey before it is passed to the LocalVariable constructor.
            /// </summary>
            BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key) => new Variables.LocalVariable((IParent<Variables.LocalVariable>)this, ToObjectKey(key), name);
            /// <summary>
            /// Metadata is created through the model factory with a null key, unlike nodes, and
            /// carries the managedBy value through to the factory.
            /// </summary>
            T BridaNia.Model.Logic.ICallback.CreateMetadata<T>(string name, string managedBy) => Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            /// <summary>
            /// Nodes get the converted key and are then placed with AtDefaultPosition, so every
            /// node created through the interface starts at the same default placement.
            /// </summary>
            T BridaNia.Model.Logic.ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key) => Model.API.ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            /// <summary>
            /// Converts the interface's Culture value to a CultureInfo and passes it to the class's
            /// own CreateOrUpdateTranslation.
            /// </summary>
            void BridaNia.Model.Logic.ICallback.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            /// <summary>
            /// Forwards to CreateOrUpdateTranslationBehavior without change. The interface method
            /// and the class method use different names.
            /// </summary>
            void BridaNia.Model.Logic.ICallback.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <summary>
            /// Returns the shared Instance of the kind descriptor that is parameterized by
            /// OnReady.Kind, so all OnReady objects report the same kind object.
            /// </summary>
            public sealed override AbstractActivityCallbackKind AbstractActivityCallbackKind => AbstractActivityCallbackKind<OnReady.Kind>.Instance;

            /// <summary>
            /// Double dispatch: because this has the static type OnReady, the call selects the
            /// Visitor overload for OnReady.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
          
            /// <summary>
            /// Gives a recursive visitor its OnReady-specific enter hook and returns its
            /// VisitorResult unchanged to the caller.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
      
            /// <summary>
            /// Matching exit hook, which calls the OnReady overload of OnExit on the recursive
            /// visitor.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }
    }
}
