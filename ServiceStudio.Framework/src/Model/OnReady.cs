/*
 * OnReady is a callback object in a process-flow model. It is attached under a human activity, a
 * wait activity or a conditional start, or under any other IParent<AbstractActivityCallback>.
 * Every public parent-based constructor ends in the IParent overload, which runs OnAfterInit while
 * holding the write lock. The key-based and undo-deserializer constructors skip that step.
 * GetCollectionsThatMayHaveChildrenOfTypeDirectly maps a requested element type to the child
 * collections that can hold it directly, and ChildCollections lists every collection the callback
 * owns. The scope members hand name lookup over to OnReady-specific scope entry and cache objects.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using BridaNia.Model.Logic;
    using static ProcessNodes;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Undo;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    public static partial class Flows
    {
        [ModelAPIKind("BridaNia.Internal.Logic.Flows$OnReady")]
        public sealed partial class OnReady : AbstractActivityCallback, ICallback
        {
            #region Constructors

            /// <summary>
            /// An explicit static constructor, even an empty one, keeps the type from being marked
            /// beforefieldinit. Static field initializers then run when the type is first used, not
            /// at an earlier point the runtime chooses.
            /// </summary>
            [Waived("false positive on binding irrelevant code")]
            static OnReady()
            {
            }

            /// <summary>
            /// Each typed overload only casts its parent to IParent&lt;AbstractActivityCallback&gt;
            /// and chains to the general constructor. Initialization and locking therefore live in
            /// one place, and OnAfterInit runs exactly once per construction.
            /// </summary>
            public OnReady(ProcessNodes.HumanActivity parent)
                : this((IParent<AbstractActivityCallback>)parent)
            {
            }

            public OnReady(ProcessNodes.WaitActivity parent)
                : this((IParent<AbstractActivityCallback>)parent)
            {
            }

            public OnReady(ProcessNodes.ConditionalStart parent)
                : this((IParent<AbstractActivityCallback>)parent)
            {
            }

            /// <summary>
            /// This constructor is the common target of all public parent-based constructors. The
            /// base constructor attaches the object to the parent first, and only then is
            /// OnAfterInit run, so OnAfterInit sees a parented object.
            /// </summary>
            [ModelAPIConstructor]
            public OnReady(IParent<AbstractActivityCallback> parent)
                : base(parent)
            {
                // The write lock is held for all of OnAfterInit, so other lock users do not see
                // the object while it is half initialized.
                EnterWriteLock();
                // The try/finally pairs every EnterWriteLock with an ExitWriteLock. If OnAfterInit
                // throws, the lock is still released instead of staying held after a failed
                // construction.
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
            /// This constructor builds the object from a bare object key and leaves everything else
            /// to the base. It neither takes the lock nor calls OnAfterInit, and being private it
            /// can only be reached from inside this class.
            /// </summary>
            private OnReady(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// All state comes from the undo reader through the base constructor. OnAfterInit is
            /// not called, so restoring an object during undo does not re-run first-time
            /// initialization.
            /// </summary>
            public OnReady(IUndoDeserializer reader)
                : base(reader)
            {
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// The generic parameter is named Type, so typeof(Type) here means the caller's type
            /// argument, not System.Type. Matching uses exact type equality, so a subclass only
            /// matches its own branch. For example, Type = Nodes.If yields just the non-shown node
            /// collection and not the AbstractNode pair. Because this is an iterator, nothing runs,
            /// including the else-branch check, until the caller enumerates the result.
            /// </summary>
            [Waived("false positive on binding irrelevant code")]
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // A general node may live in either node collection, so both are yielded, shown
                // collection first.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Variables are found only in the local-variables collection, never among
                    // nodes.
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    // Destinations are looked up only among nodes not shown in the eSpace tree.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // This type maps only to the metadata collection, which none of the node or
                    // variable branches yields.
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // Change tracking spans nodes and variables, so all three of those collections
                    // are yielded. The same three appear for the metadata, name-reference,
                    // writable-name, type-hierarchy and watchable interfaces below.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // Typed objects are searched among non-shown nodes and local variables, but
                    // not among shown nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // Content-node types, including the SMS, web and interactive web variants
                    // below, map only to the shown collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // Data sets and queries can be in either node collection, while the concrete
                    // SimpleQuery, AdvancedQuery and DataSet types further down map only to the
                    // non-shown one.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    // Most concrete node types from here on (Assign, If, ForEach, End, Start and
                    // so on) live only in the non-shown collection.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS maps to the shown collection, while QueueInteractiveSMS just
                    // below maps to the non-shown one.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // For any type not listed, no collection is yielded. Control goes to the
                    // base-side check, which is handed the unmatched type.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// This lists all five owned collections, in a fixed order from text resources to
            /// metadata. The text-resources collection appears only here and is never yielded by
            /// GetCollectionsThatMayHaveChildrenOfTypeDirectly.
            /// </summary>
            [Waived("false positive on binding irrelevant code")]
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
            #endregion Public Properties

            #region Public Methods

            /// <summary>
            /// Each call builds a new OnReadyScopeEntry that joins the given parent entry and
            /// context with this callback.
            /// </summary>
            [Waived("false positive on binding irrelevant code")]
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new OnReadyScopeEntry(parent, context, this);
            }
            #endregion Public Methods

            #region Language Bindings

            /// <summary>
            /// This factory builds an OnReady-specific cache bound to this instance, replacing the
            /// base cache of top-level scope entries.
            /// </summary>
            [DebuggerNonUserCode]
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new OnReadyScopeCache(this);
            }

            /// <summary>
            /// This returns the LocalVariables property as a plain enumerable for the binding code
            /// that uses it.
            /// </summary>
            private IEnumerable<Variables.LocalVariable> EnumerateLocalVariables()
            {
                return LocalVariables;
            }

            /// <summary>
            /// This returns the Metadata property as a plain enumerable of AbstractMetadata.
            /// </summary>
            private IEnumerable<AbstractMetadata> EnumerateMetadata()
            {
                return this.Metadata;
            }

            #endregion Language Bindings

        }
    }
}
