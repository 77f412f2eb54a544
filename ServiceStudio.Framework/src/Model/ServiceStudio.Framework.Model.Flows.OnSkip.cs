/*
 * Describes an activity callback flow: which of its child collections can hold an element of a
 * given type directly, and which child collections it has at all. Lookup code calls
 * GetCollectionsThatMayHaveChildrenOfTypeDirectly with a type argument and gets back the
 * collection metadata to search; a type that no branch lists yields nothing and goes through a
 * type check instead. The flow is built in one of three ways: from an activity parent, from a bare
 * key, or from an undo stream. Only the parent route runs the after-init hook, and it does so
 * under the write lock. Scope lookups use a new scope entry on every call, plus a cache built by
 * CreateTopLevelScopeEntriesCache.
 */
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.API.V1;
using static global::ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Theme;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnSkip: Flows.AbstractActivityCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
                /// <summary>
                /// Maps a requested element type to the child collections of this flow that may
                /// hold such an element directly. Each branch compares the exact type, so a subtype
                /// or unlisted type matches no branch and falls through to the final check.
                /// </summary>
                [DebuggerNonUserCode()]
                public sealed override  System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
                {
                    // Nodes may sit in either node collection, so both are yielded. Callers
                    // searching for a node must look in both.
                    if(typeof(Type) == typeof(AbstractNode))
                    {
                        // The method is an iterator, so nothing here runs until the caller
                        // enumerates the result. A caller may also stop after the first
                        // collection.
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        // The yield break ends the iterator at this point. Without it, control
                        // would fall through the later tests and reach the final type check even
                        // for a listed type. Each listed type appears in exactly one branch, and
                        // every test is an exact type comparison, so at most one branch can ever
                        // match.
                        yield break;
                    }
                    // Variables live only in the local variable collection, never among the nodes.
                    if(typeof(Type) == typeof(AbstractVariable))
                    {
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield break;
                    }
                    // Destinations are yielded only from the collection of nodes not shown in the
                    // tree.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Download targets, input-parameter consumers and input-parameter providers
                    // all resolve to both node collections, the same pair that plain nodes use.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Intermediate objects resolve only to the metadata collection, the one branch
                    // that yields it.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                    {
                        // No other branch yields the metadata collection, so any other type is
                        // never searched for there.
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield break;
                    }
                    // Only nodes shown in the tree carry the flow name in references, so the
                    // hidden collection is left out here.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Objects with calculated names are looked up only among hidden nodes, the
                    // same as destinations.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Change-tracked objects can be nodes of either kind or local variables, so
                    // all three collections are yielded. Text resources and metadata are not among
                    // them.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield break;
                    }
                    // Default values are found only on local variables, so a search for this type
                    // never scans the node collections.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                    {
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield break;
                    }
                    // Objects with a destination property come only from hidden nodes, which
                    // matches the IDestination branch above.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Objects with a licensed cache may be nodes of either kind, but local
                    // variables are left out.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Objects with metadata yield both node collections and the local variables,
                    // but not the metadata collection itself.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield break;
                    }
                    // Objects whose properties are referred to by name span nodes and variables,
                    // like the other name-related interfaces below.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield break;
                    }
                    // Typed-property objects skip the shown-node collection, unlike the wider
                    // interfaces around it.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield break;
                    }
                    // Writable labels are found only among hidden nodes. Writable names, in the
                    // next branch, span all three collections.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Example: with Type set to IObjectWithWritableName, every earlier test fails,
                    // then this branch yields three entries in order: shown nodes, hidden nodes,
                    // local variables.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield break;
                    }
                    // Objects referred to by name yield the same three collections as objects with
                    // writable names.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield break;
                    }
                    // Refresh-query targets, testable objects and type-suggestion providers are
                    // limited to the two node collections.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Tree elements with a type hierarchy root and watchable objects can also be
                    // local variables, so they yield three collections.
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield break;
                    }
                    // Content nodes and their subtypes below are yielded only from the shown-node
                    // collection.
                    if(typeof(Type) == typeof(Nodes.AbstractContentNode))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // AbstractDataSet and AbstractQuery yield both node collections, unlike the
                    // content-node branches around them.
                    if(typeof(Type) == typeof(Nodes.AbstractDataSet))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Execute-action nodes and go-to-destination nodes are yielded only from the
                    // hidden-node collection.
                    if(typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.AbstractQuery))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Each concrete action node from here to Switch is yielded from the
                    // hidden-node collection only. QueueBulkSMS is the exception and goes to the
                    // shown-node collection.
                    if(typeof(Type) == typeof(Nodes.AdvancedQuery))
                    {
                        // Example: asking for Assign passes every earlier test and yields one
                        // entry, the hidden-node collection. Because the tests compare exact
                        // types, only the exact listed types get these results.
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.Assign))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.Comment))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.DataSet))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.End))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.ErrorHandler))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.ExcelToRecordList))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.ForEach))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.If))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.JSONDeserialize))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.JSONSerialize))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Unlike QueueInteractiveSMS below, bulk SMS nodes are listed as shown in the
                    // tree.
                    if(typeof(Type) == typeof(Nodes.QueueBulkSMS))
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.RaiseError))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.RecordListToExcel))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.SimpleQuery))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    if(typeof(Type) == typeof(Nodes.Start))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // If Switch does not match either, execution reaches the type check after this
                    // block. That check runs only when the caller iterates the result. No branch
                    // in this method yields the text-resource collection, even though
                    // ChildCollections lists it.
                    if(typeof(Type) == typeof(Nodes.Switch))
                    {
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield break;
                    }
                    // Reached only when no branch matched; the iterator then yields nothing. This
                    // call checks the type against the selector's known types.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
                
                /// <summary>
                /// Every child collection, in a fixed order: text resources, local variables, shown
                /// nodes, hidden nodes, metadata. Code that walks children relies on this sequence.
                /// </summary>
                public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
                {
                    // The getter is an iterator, so every read produces a new enumeration over the
                    // same five entries. Nothing is cached between reads.
                    get {
                        yield return AbstractObject.TextResourcesCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                    }
                }
                
            /// <summary>
            /// Because the static constructor is declared explicitly, even though it is empty, the
            /// type is not marked beforefieldinit. Its static initializers therefore run exactly at
            /// the first use of the type.
            /// </summary>
            static OnSkip()
            {
                
            }
            
            /// <summary>
            /// The typed constructors below limit the parents to the three activity kinds that own
            /// a skip callback. They forward to the general parent constructor.
            /// </summary>
            public OnSkip(ProcessNodes.HumanActivity parent): this((ServiceStudio.Model.Interfaces.IParent<Flows.AbstractActivityCallback>)(parent))
            {
            }
            
            /// <summary>
            /// The cast makes the call bind to the IParent overload. Without it, the call would
            /// resolve to this same constructor.
            /// </summary>
            public OnSkip(ProcessNodes.WaitActivity parent): this((ServiceStudio.Model.Interfaces.IParent<Flows.AbstractActivityCallback>)(parent))
            {
            }
            
            public OnSkip(ProcessNodes.ConditionalStart parent): this((ServiceStudio.Model.Interfaces.IParent<Flows.AbstractActivityCallback>)(parent))
            {
            }
            
            /// <summary>
            /// Runs the after-init hook under the write lock so no other thread sees a half-built
            /// object. The finally block releases the lock even if the hook throws.
            /// </summary>
            [ModelAPIConstructor()]
            public OnSkip(ServiceStudio.Model.Interfaces.IParent<Flows.AbstractActivityCallback> parent): base(parent)
            {
                // The base constructor has already run before the lock is taken, so only the hook
                // is guarded.
                EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            
            /// <summary>
            /// Builds from a key only; the after-init hook is not run.
            /// </summary>
            private OnSkip(BridaNia.ObjectKeys.ObjectKey key): base(key)
            {
            }
            
            /// <summary>
            /// Rebuilds from an undo stream through the base class; the after-init hook is not run
            /// here either.
            /// </summary>
            public OnSkip(ServiceStudio.Undo.IUndoDeserializer reader): base(reader)
            {
            }

                
                /// <summary>
                /// Each call gives a new scope entry bound to the given parent and context.
                /// </summary>
                public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
                {
                    return new Flows.OnSkip.OnSkipScopeEntry(parent, context, this);
                }

                /// <summary>
                /// Builds the cache for this flow's top-level scope entries.
                /// </summary>
                protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
                {
                    return new Flows.OnSkip.OnSkipScopeCache(this);
                }
                
            /// <summary>
            /// Returns the LocalVariables property as a plain enumerable, with no filtering or
            /// conversion.
            /// </summary>
            private System.Collections.Generic.IEnumerable<Variables.LocalVariable> EnumerateLocalVariables()
            {
                return this.LocalVariables;
            }

            
            /// <summary>
            /// Returns the Metadata property as a plain enumerable, with no filtering or
            /// conversion.
            /// </summary>
            private System.Collections.Generic.IEnumerable<AbstractMetadata> EnumerateMetadata()
            {
                return this.Metadata;
            }
        }
    }
}
