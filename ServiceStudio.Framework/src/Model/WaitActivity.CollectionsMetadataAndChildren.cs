/*
 * Describes the WaitActivity process node's child collections and adds a runtime property to the
 * scope entries of named process activities. GetCollectionMetadataOf takes an element type and
 * returns the collections of this node that hold elements of that type. GetCollectionsMetadata
 * lists every collection the node has, and GetExpressionsCollectionMetadata lists the one that
 * holds expressions. GetPropertyValueReferencesOf and GetChildren read the node's event provider
 * state (PreviousEventProviderValue and _eventProvider), which is defined elsewhere in the class.
 * The scope entry part exposes "ActivityId" and resolves its type through the owner only when the
 * type is requested.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.API.V1;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using IAction = ServiceStudio.Model.Interfaces.IAction;
using IEventConsumer = ServiceStudio.Model.Interfaces.IEventConsumer;
using IReferer = ServiceStudio.Model.Interfaces.IReferer;
using ITopLevelReferenceableElement = ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement;
using IGlobalExecuteActionTarget = ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget;
using IExecuteActionTarget = ServiceStudio.Model.Interfaces.IExecuteActionTarget;
using IDownloadAndOpenTarget = ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget;
using IInputParametersProvider = ServiceStudio.Model.Interfaces.IInputParametersProvider;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IInputOrOutputParameter = ServiceStudio.Model.Interfaces.IInputOrOutputParameter;
using IIntermediateObject = ServiceStudio.Model.Interfaces.IIntermediateObject;
using IObjectWithChangeTracking = ServiceStudio.Model.Interfaces.IObjectWithChangeTracking;
using IObjectWithDefaultValue = ServiceStudio.Model.Interfaces.IObjectWithDefaultValue;
using IObjectWithMetadata = ServiceStudio.Model.Interfaces.IObjectWithMetadata;
using IObjectWithPropertiesReferedByName = ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName;
using IObjectWithTypeProperty = ServiceStudio.Model.Interfaces.IObjectWithTypeProperty;
using IObjectWithWritableName = ServiceStudio.Model.Interfaces.IObjectWithWritableName;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;
using IReferedByName = ServiceStudio.Model.Interfaces.IReferedByName;
using IReferenceableElement = ServiceStudio.Model.Interfaces.IReferenceableElement;
using ITreeElementWithTypeHierarchyRoot = ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot;
using IWatchable = ServiceStudio.Model.Interfaces.IWatchable;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        [DebuggerDisplay("Name = {Name} RefId = {RefId.GetHashCode()} Del = {IsDeleted}")]
        public sealed partial class WaitActivity : 
            AbstractNamedProcessActivity,
            BridaNia.Model.Processes.Nodes.IWaitNode,
            BridaNia.Model.Processes.Nodes.IWaitNodeSignature,
            ITriggerWithFiltersOwner,
            ITopLevelReferenceableElement,
            IDownloadAndOpenTarget,
            IObjectWithChangeTracking,
            IInputParametersProvider,
            IEventConsumer,
            IObjectWithPropertiesReferedByName,
            IReferer
        {
            #region Collections

            /// <summary>
            /// Each branch compares typeof(Type) with a listed type for exact equality, so a
            /// subclass or a derived interface of a listed type does not match its entry. Every
            /// branch ends with yield break, so at most one branch yields. For example,
            /// GetCollectionMetadataOf&lt;IAction&gt;() returns the callbacks collection and then
            /// the actions collection. Because this is an iterator, none of the checks run until
            /// the caller enumerates the result.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionMetadataOf<Type>()
            {
                if (typeof(Type) == typeof(AbstractActionSignature))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractActivityElementAction))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractElementActionSignature))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractActivityAction))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractActivityCallback))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.OnSkip))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                // IAction is the only type here that maps to both callbacks and activity actions,
                // and callbacks come first.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IExecuteActionTarget))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                // Returns the metadata collection declared on AbstractProcessActivity, followed by
                // the event filters.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return EventFiltersCollectionMetadata;
                    yield break;
                }
                // Covers output parameters and callbacks, but not actions or event filters.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                // Returns five collections in this order: links, output parameters, callbacks,
                // actions and event filters. The text resources, metadata and timeout collections
                // are not included.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityCallbacksCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield return EventFiltersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                // Returns output parameters and activity actions, in that order.
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return ActivityActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.ActivityOutput))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield break;
                }
                // This line is reached only when no branch matched, so the sequence is empty and
                // the type is passed to the shared check. It runs only if the caller enumerates
                // the sequence to its end.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Yields all eight collections in a fixed order. Text resources from AbstractObject
            /// come first, the links collection from AbstractNode comes next to last, and timeout
            /// comes last.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsMetadata()
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return ActivityOutputParametersCollectionMetadata;
                yield return ActivityCallbacksCollectionMetadata;
                yield return ActivityActionsCollectionMetadata;
                yield return EventFiltersCollectionMetadata;
                yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
                yield return TimeoutCollectionMetadata;
            }

            /// <summary>
            /// Timeout is the only collection listed as holding expressions. It is the same
            /// metadata that GetCollectionsMetadata yields last.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetExpressionsCollectionMetadata()
            {
                yield return TimeoutCollectionMetadata;
            }

            /// <summary>
            /// Yields at most one name, the PreviousName of PreviousEventProviderValue. When that
            /// value is null, the sequence is empty.
            /// </summary>
            public IEnumerable<string> GetPropertyValueReferencesOf()
            {
                if (PreviousEventProviderValue != null)
                {
                    yield return PreviousEventProviderValue.PreviousName;
                }
            }

            /// <summary>
            /// Yields every child from the base class first, then _eventProvider when it is set, so
            /// the event provider always comes after the inherited children. The work is deferred
            /// until the caller enumerates the result, so a provider assigned before enumeration
            /// begins is included.
            /// </summary>
            public override IEnumerable<AbstractObject> GetChildren()
            {
                foreach (AbstractObject child in base.GetChildren())
                {
                    yield return child;
                }
                if (_eventProvider != null)
                {
                    yield return _eventProvider;
                }
            }
            #endregion
        }
    }

    public static partial class ProcessNodes
    {
        public abstract partial class AbstractNamedProcessActivity : AbstractProcessActivity, 
            IReferedInScope,
            IReferedByName
        {
            #region Scope
            protected partial class AbstractNamedProcessActivityScopeCache : AbstractProcessActivityScopeCache
            {
            }
            #endregion
            #region Model Entry

            protected partial class AbstractNamedProcessActivityScopeEntry : AbstractProcessActivityScopeEntry
            {
        /// <summary>
        /// Returns an empty sequence by default. The property is virtual, so a derived entry can
        /// override it to supply its own entries.
        /// </summary>
        public virtual global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Scope.ScopeEntry> Entries => global::System.Linq.Enumerable.Empty<global::ServiceStudio.Scope.ScopeEntry>();
                /// <summary>
                /// Yields exactly one entry, a RuntimeProperty named "ActivityId" that is bound to
                /// this entry and its context.
                /// </summary>
                protected IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // The lambda reads Owner and context each time it is invoked, so the
                    // ActivityId type is resolved at that moment rather than when the property is
                    // created.
                    yield return new RuntimeProperty(this, context, "ActivityId", true, () => Owner.GetActivityIdType(context));
                }
            }
            #endregion
        }
    }
}
