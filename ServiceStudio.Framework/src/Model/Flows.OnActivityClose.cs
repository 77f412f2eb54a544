/*
 * Tells the model framework which child collections of an OnActivityClose callback flow can
 * directly hold objects of a given node, variable or interface type, and lists all child
 * collections of that flow. The type query is an iterator that tests the requested type against a
 * fixed list by exact equality and stops at the first match, falling back to a selector check when
 * nothing matches. There are two kinds of constructor. The model-API path runs OnAfterInit under
 * the object's write lock, while the key-based and undo-deserialization paths only pass their
 * argument to the base class. Scope lookups are served by a new OnActivityCloseScopeEntry per call
 * and by a cache created through the CreateTopLevelScopeEntriesCache override.
 */
#nullable disable

using System.Collections.Generic;
using System.Diagnostics;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        /// Flow for OnActivityClose
        /// </summary>
        public sealed partial class OnActivityClose : AbstractProcessCallback
        {
            /// <summary>
            /// GetCollectionsThatMayHaveChildrenOfTypeDirectly for type Type
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Because the body is an iterator, none of these tests run until the caller
                // enumerates the result. Each test checks the type argument for exact equality, so
                // a subclass or implementer that is not named does not fall into its base type's
                // branch. For example, asking for Nodes.SimpleQuery yields only the not-shown node
                // collection, while asking for Nodes.AbstractQuery yields both node collections.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Generic nodes may live in either node collection, so both are reported, with
                    // the shown-in-tree collection first and the not-shown collection second.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables map only to the local variables collection. Neither node collection is
                // offered for them, so a caller looking for variables never scans nodes.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                // Destinations are looked for only among nodes kept out of the eSpace tree, not
                // among the tree-visible nodes or the variables.
                if (typeof(Type) == typeof(Interfaces.IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Intermediate objects map only to the metadata collection, and no other branch of
                // this method returns that collection.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Interfaces such as change tracking, metadata holders, writable names, name
                // references, type hierarchy roots and watchables apply to both nodes and local
                // variables. Their branches therefore report all three of those collections,
                // though never the metadata collection.
                if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                // This is the only interface that pairs the not-shown node collection with local
                // variables while leaving out the nodes shown in the tree.
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                // From here on, the branches name node classes rather than interfaces. Content
                // nodes, together with the SMS, web and web-interactive content bases below, map
                // only to the shown-in-tree collection.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractDataSet reports both node collections, but the concrete Nodes.DataSet
                // further down reports only the not-shown one. This is because the exact match
                // means a query for the concrete class never reaches the abstract class's branch.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Action-execution and go-to-destination bases map only to the not-shown
                // collection, and so do most of the concrete statement nodes that follow, from
                // AdvancedQuery through Switch.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS is the only concrete node class in this list that maps to the
                // shown-in-tree collection, unlike QueueInteractiveSMS just below it.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This line is reached only when no branch matched. Because the generic parameter
                // is named Type, typeof(Type) here is the runtime type argument rather than
                // System.Type itself. After this call returns, the sequence ends without yielding
                // any collection.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Child collections of OnActivityClose
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                // This yields the five collections one after another. Text resources are listed
                // here even though the type query above never maps any type to them.
                get
                {
                    // The text resources collection comes first in the enumeration, ahead of the
                    // variable, node and metadata collections.
                    yield return TextResourcesCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// This is a convenience overload for a Process parent. The explicit cast sends the
            /// call to the model-API constructor below, so a Process-created flow gets the same
            /// locked initialisation.
            /// </summary>
            public OnActivityClose(Process parent) : this((IParent<AbstractProcessCallback>)parent)
            {
            }

            /// <summary>
            /// This is the constructor used through the model API. It is the only constructor here
            /// that calls OnAfterInit.
            /// </summary>
            [ModelAPIConstructor]
            public OnActivityClose(IParent<AbstractProcessCallback> parent) : base(parent)
            {
                // The write lock is taken before OnAfterInit so that initialisation runs while
                // this object is exclusively held. The finally block releases the lock even if
                // OnAfterInit throws; otherwise the object would stay write-locked after a failed
                // construction.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-based construction hands the key to the base class and neither takes the lock
            /// nor calls OnAfterInit. Because it is private, only code within this class can reach
            /// it.
            /// </summary>
            private OnActivityClose(ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Undo deserialization passes the reader straight to the base constructor. Like the
            /// key-based path, it does not call OnAfterInit.
            /// </summary>
            public OnActivityClose(IUndoDeserializer reader) : base(reader)
            {
            }

            /// <summary>
            /// Each call builds a new scope entry that links this flow to the given parent entry
            /// and context object. Nothing is stored on the flow, so repeated calls return distinct
            /// entries.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new OnActivityCloseScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Overrides the cache factory so that top-level scope entries for this flow come from
            /// an OnActivityCloseScopeCache bound to this instance instead of a generic cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new OnActivityCloseScopeCache(this);
            }
        }
    }
}
