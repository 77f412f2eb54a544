/*
 * Defines the OnClose callback that sits under an activity-style parent and tells the model which
 * of its child collections can hold a given element type. The three parent-specific constructors
 * cast their argument and hand off to the general parent constructor, which runs OnAfterInit while
 * holding the write lock. The key and undo-reader constructors only pass their argument to the
 * base. Scope lookups are served by an OnCloseScopeEntry and an OnCloseScopeCache created around
 * this instance. GetCollectionsThatMayHaveChildrenOfTypeDirectly maps an exact requested type to
 * collection metadata, and ChildCollections lists every child collection in a fixed order.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Model.API;
using BridaNia.Model;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnClose : AbstractActivityCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
            /// <summary>
            /// An explicit static constructor, even an empty one, stops the runtime from marking
            /// the type beforefieldinit, so static initialization runs exactly when the type is
            /// first used rather than at an earlier point the runtime picks.
            /// </summary>
            static OnClose() 
            { 
            }

            /// <summary>
            /// The cast makes overload resolution pick the IParent&lt;AbstractActivityCallback&gt;
            /// constructor; without it the call would bind back to this same overload. An explicit
            /// cast to an interface compiles for any non-sealed class and throws
            /// InvalidCastException at run time if the parent does not implement the interface.
            /// </summary>
            public OnClose(ProcessNodes.HumanActivity parent) : this((IParent<AbstractActivityCallback>)parent) 
            {}

            /// <summary>
            /// Same hand-off as the HumanActivity overload: the cast routes a WaitActivity parent
            /// to the general constructor, so it gets the same locked OnAfterInit step.
            /// </summary>
            public OnClose(ProcessNodes.WaitActivity parent) : this((IParent<AbstractActivityCallback>)parent) 
            {}

            /// <summary>
            /// Same hand-off for a ConditionalStart parent. All three typed overloads end in the
            /// constructor below.
            /// </summary>
            public OnClose(ProcessNodes.ConditionalStart parent) : this((IParent<AbstractActivityCallback>)parent) 
            {}

            #region Constructors

            /// <summary>
            /// General constructor used by the typed overloads. The base(parent) initializer
            /// finishes before the body runs, so the lock is taken only after the base object is
            /// built.
            /// </summary>
            [ModelAPIConstructor]
            public OnClose(IParent<AbstractActivityCallback> parent) : base(parent) 
            {
                // The lock is held across OnAfterInit. The finally block releases it even if
                // OnAfterInit throws, so a failed init cannot leave the lock held.
                EnterWriteLock();
                try {OnAfterInit();} finally {ExitWriteLock();}
            }

            /// <summary>
            /// Being private, this constructor can only be called from inside the class. Unlike the
            /// parent constructor, it does not take the write lock or call OnAfterInit.
            /// </summary>
            private OnClose(ObjectKey key) : base(key)
            {}

            /// <summary>
            /// Builds the object from an undo reader by passing it straight to the base. As with
            /// the key constructor, this body does not call OnAfterInit.
            /// </summary>
            public OnClose(IUndoDeserializer reader) : base(reader)
            {}
            #endregion

            #region Scope

            /// <summary>
            /// Returns a new OnCloseScopeEntry on every call, wrapping the given parent entry, the
            /// context object and this callback. Nothing is cached here.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new OnCloseScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the top-level scope cache as a new OnCloseScopeCache bound to this
            /// instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new OnCloseScopeCache(this);
            }
            #endregion

            /// <summary>
            /// This is an iterator, so no branch runs until the caller starts enumerating, and
            /// DebuggerNonUserCode lets the debugger step over it. Matching uses exact type
            /// equality, not assignability. A type missing from the list matches no branch even if
            /// it derives from a listed one, yields nothing, and reaches the final check call on
            /// the first MoveNext. For example, asking for Nodes.If yields only the not-shown node
            /// collection.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Plain nodes can sit in either node collection. The shown-in-tree collection is
                // yielded first, then the not-shown one.
                if (typeof(Type) == typeof(AbstractNode)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractVariable)) 
                {
                    // Variables are reported only in the local variables collection, never in
                    // either node collection.
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IDestination)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) 
                {
                    // This is the only branch that reports the metadata collection; no other
                    // requested type yields it.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue)) 
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferedByName)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.ITestableObject)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Interfaces.IWatchable)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Assign)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Comment)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.End)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.If)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) 
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Start)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Switch)) 
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This is reached only when no branch matched, because every matching branch ends
                // in yield break. The call runs when enumeration reaches this point, so a caller
                // that never enumerates never triggers the check.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists all five child collections in a fixed order, with text resources first and
            /// metadata last. Text resources appear only here; no requested type in the lookup
            /// above returns them. Each enumeration starts a fresh iterator.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get 
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }

            private System.Collections.Generic.IEnumerable<Variables.LocalVariable> EnumerateLocalVariables() { return LocalVariables; }

            private System.Collections.Generic.IEnumerable<AbstractMetadata> EnumerateMetadata() { return Metadata; }

        }
    }
}
