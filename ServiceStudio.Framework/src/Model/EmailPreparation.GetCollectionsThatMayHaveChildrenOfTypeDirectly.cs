/*
 * Describes the child collections of an email preparation flow and answers which of them can
 * directly hold objects of a given model type. GetCollectionsThatMayHaveChildrenOfTypeDirectly is
 * a hard-coded lookup. It maps an exact type to one or both node collections, or to the metadata
 * collection. ChildCollections lists all four collections the preparation owns. The constructors
 * that take a parent run OnAfterInit under the write lock, while the key-only and
 * undo-deserializer constructors pass straight to the base class. Scope lookups are served by a
 * new EmailPreparationScopeEntry or EmailPreparationScopeCache built around this instance.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI.Web;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public sealed partial class EmailPreparation: AbstractScreenPreparationFlow, IPreparation
        {
            /// <summary>
            /// The method runs lazily as an iterator, so none of the type tests execute until the
            /// caller starts enumerating. The generic parameter is named Type, which means
            /// typeof(Type) here is the caller's type argument, not System.Type. Each test is an
            /// exact equality, so a subclass of a listed type never matches its base's branch. For
            /// example, Nodes.If yields only NodesNotShownInESpaceTreeCollectionMetadata, while
            /// AbstractNode yields the shown collection and then the not-shown one. The first
            /// matching branch ends the sequence with yield break, so later branches are never
            /// reached.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {

                // The broadest node type can sit in either node collection, so both are yielded.
                // The shown collection comes first, and every two-collection branch below keeps
                // that same order.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // An argument of exactly IDestination is answered with the not-shown node
                // collection alone.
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

                // IIntermediateObject is the only type answered with the metadata collection. It
                // gets no node collection at all.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                // Among the interface branches, this is the only one answered with the shown
                // collection alone.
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

                if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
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
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Like IDestination and IObjectWithDestinationProperty above, the writable-label
                // and type-property interfaces map only to the not-shown collection.
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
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
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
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
                    yield break;
                }

                // From here the tests are against node classes rather than interfaces. The
                // content-node types map to the shown collection alone.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The abstract action and go-to node types map only to the not-shown collection,
                // as most of the concrete node classes after them do.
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

                // AbstractQuery maps to both collections, but AdvancedQuery and SimpleQuery below
                // map only to the not-shown one. Because matching is exact, a concrete query type
                // never reaches this branch.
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

                // DataSet maps only to the not-shown collection, although AbstractDataSet above
                // maps to both. A DataSet argument never reaches that earlier branch.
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

                // QueueBulkSMS is the one concrete node class here placed in the shown collection.
                // QueueInteractiveSMS, next, goes to the not-shown one.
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

                // This call is reached only when no branch matched. The method yields nothing
                // after it, so an unlisted type gives an empty sequence unless the call throws.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            
            /// <summary>
            /// Lists every child collection the preparation owns, in a fixed order: text resources,
            /// shown nodes, not-shown nodes, then metadata. The text resources collection appears
            /// here but is never returned by the type lookup above.
            /// </summary>
            public sealed override  IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            static EmailPreparation()
            {
            }

            /// <summary>
            /// Casts the email screen and chains to the IParent overload, so both public parent
            /// constructors share one initialization path.
            /// </summary>
            public EmailPreparation(Nodes.EmailScreen parent): this((IParent<EmailPreparation>)parent)
            {
            }

            /// <summary>
            /// Hands the parent's AbstractObject to the base constructor, then runs OnAfterInit
            /// while holding the write lock. The finally block releases the lock even if
            /// OnAfterInit throws, so a failed initialization does not leave the object locked.
            /// </summary>
            public EmailPreparation(IParent<EmailPreparation> parent): base(((IObject)parent).AsAbstractObject)
            {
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
            /// Passes only the key to the base constructor and neither takes the lock nor calls
            /// OnAfterInit. Being private, it can only be called from code inside EmailPreparation.
            /// </summary>
            private EmailPreparation(ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Follows the same lock and OnAfterInit sequence as the public parent constructor, but
            /// also forwards the given key to the base constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal EmailPreparation(IParent<EmailPreparation> parent, ObjectKey key) : base(((IObject)parent).AsAbstractObject, key)
            {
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
            /// Rebuilds the object from an undo reader through the base class alone, and
            /// OnAfterInit is not run here.
            /// </summary>
            public EmailPreparation(IUndoDeserializer reader): base(reader)
            {
            }

            /// <summary>
            /// Builds a fresh scope entry on every call, tying this preparation to the supplied
            /// parent entry and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new EmailPreparationScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Returns a new cache object per call, bound to this preparation.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new EmailPreparation.EmailPreparationScopeCache(this);
            }
            /// <summary>
            /// Returns the Metadata collection itself, typed as a sequence of AbstractMetadata.
            /// </summary>
            private IEnumerable<AbstractMetadata> sae()
            {
                return this.Metadata;
            }
        }
    }
}
