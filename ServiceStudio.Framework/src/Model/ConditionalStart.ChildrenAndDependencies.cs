/*
 * Keeps the child collections of a conditional-start process node consistent and lists what the
 * node depends on. GetChildren exposes four kinds of child: activity outputs, activity callbacks,
 * activity element actions and event filters. The parent hooks move children between this node's
 * collections, their previous owner's collections and the unused-item collections of the enclosing
 * Nodes container. BeforeSetChildParent detaches a child from its old owner first.
 * AfterSetChildParent then either adds it here or detaches it, parking outputs, callbacks and
 * actions as unused. GetDependencies reads event filters, and Kind lists the node's property
 * descriptors in a fixed order.
 */
using C5;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.Scope;

using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using System.Linq.Expressions;
using System.Linq;

namespace ServiceStudio.Model {

  public static partial class ProcessNodes {

    public sealed partial class ConditionalStart :
        AbstractNamedProcessActivity
    , BridaNia.Model.Processes.Nodes.IConditionalStartNode {

      private partial class ConditionalStartScopeEntry : AbstractNamedProcessActivityScopeEntry {
        /// <summary>
        /// Scope children of this entry are the owner's activity output parameters, filtered by
        /// VisibleScopeEntries for this entry and its context.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<ScopeEntry> GetExtraChildren() => Owner.ActivityOutputParameters.VisibleScopeEntries(this, context);

        /// <summary>
        /// Resolved from the owner on every read, using this entry's context; no value is cached.
        /// </summary>
        private AbstractType StartedByType {
          get => Owner.GetStartedByType(context);
        }
      }

    #region Properties
      /// <summary>
      /// Nullable slots for the node's property objects; each may remain unset.
      /// </summary>
      private Properties.EventTrigger? _eventTriggerProperty;
      private Properties.EventProvider? _eventProviderProperty;
      private Properties.PreviousEventProviderValue? _previousEventProviderValueProperty;
      private Properties.Public? _publicProperty;
    #endregion
    #region Parent/Child relationship consistency

      /// <summary>
      /// Returns all children from this node.
      /// </summary>
      public sealed override System.Collections.Generic.IEnumerable<AbstractObject> GetChildren() {
        // Yields in a fixed order: outputs, then callbacks, then actions, then event filters, so
        // callers see the same child sequence on every walk.
        foreach (Variables.ActivityOutput child in ActivityOutputParameters) {
          yield return child;
        }
        foreach (Flows.AbstractActivityCallback child in ActivityCallbacks) {
          yield return child;
        }
        foreach (AbstractActivityElementAction child in ActivityActions) {
          yield return child;
        }
        foreach (EventFilter child in EventFilters) {
          yield return child;
        }
      }

      /// <summary>
      /// Called before setting a new Parent reference for the specified child object.
      /// </summary>
      internal sealed override void BeforeSetChildParent(AbstractObject child, AbstractObject oldParent, AbstractObject newParent) {
        // Acts only when the child is moving into a ConditionalStart; event filters and moves to
        // other parent types pass through untouched.
        if (child is Variables.ActivityOutput aActivityOutputParameter) {
          if (newParent is ConditionalStart) {
            // A child still attached to another owner is first taken out of that owner's
            // collection, so it is never listed by two parents at once.
            if (aActivityOutputParameter.ParentReference?.Target != null) {
              aActivityOutputParameter.ParentReference.Target.ActivityOutputParameters.Remove(aActivityOutputParameter);
            }
            else {
              // Without a parent reference, the child is treated as coming from the container's
              // shared pool. Setting AllActivityOutputParameters to null on the enclosing Nodes
              // drops that list so it no longer holds the moved child.
              Nodes? nodesParent = (Nodes)aActivityOutputParameter.ParentNode?.ParentInContainer;
              if (nodesParent != null) {
                nodesParent.AllActivityOutputParameters = null;
              }
            }
          }
        }
        else if (child is Flows.AbstractActivityCallback aActivityCallback) {
          if (newParent is ConditionalStart) {
            if (aActivityCallback.ParentReference?.Target != null) {
              aActivityCallback.ParentReference.Target.ActivityCallbacks.Remove(aActivityCallback);
            }
            else {
              Nodes? nodesParent = (Nodes)aActivityCallback.ParentNode?.ParentInContainer;
              if (nodesParent != null) {
                nodesParent.AllActivityCallbacks = null;
              }
            }
          }
        }
        else if (child is AbstractActivityElementAction aActivityElement) {
          if (newParent is ConditionalStart) {
            if (aActivityElement.ParentReference?.Target != null) {
              aActivityElement.ParentReference.Target.ActivityActions.Remove(aActivityElement);
            }
            else {
              Nodes? nodesParent = (Nodes)aActivityElement.ParentNode?.ParentInContainer;
              if (nodesParent != null) {
                nodesParent.AllActivityActions = null;
              }
            }
          }
        }
      }

      /// <summary>
      /// Wraps this node in a conditional-start specific workflow info object.
      /// </summary>
      public sealed override Orchestration.NetCore.OrchestrationNodeWorkflowInfo CreateOrchestrationNodeWorkflowInfo() => new ConditionalStartOrchestrationNodeWorkflowInfo(this);

      /// <summary>
      /// Called after setting a new Parent reference for the specified child object or creating a child without a parent reference.
      /// </summary>
      internal sealed override void AfterSetChildParent(AbstractObject child, AbstractObject oldParent) {
        if (child is Variables.ActivityOutput aActivityOutputParameter) {
          // IsParentOfChild decides, from this node, the old parent and the collection, whether
          // this node should own the child. If it should, the collection is created on first use
          // and the add is asserted to succeed.
          if (Collections.IsParentOfChild(this, oldParent, ActivityOutputParameters, aActivityOutputParameter)) {
            ActivityOutputParameters = Collections.Initialize(ActivityOutputParameters, this, ActivityOutputParametersCollectionMetadata);
            DebugExtensions.AndCheckResult(((IList<Variables.ActivityOutput>)ActivityOutputParameters).Add(aActivityOutputParameter));
            return;
          }
          // Not owned here: the output is detached and moved into the container's
          // UnusedActivityOutputs, created on first use. OrphanedOutputs flags the container as
          // holding orphans; the Add result is not checked on this path.
          aActivityOutputParameter.SetParent(null);
          Nodes nodes = (Nodes)ParentInContainer;
          nodes.UnusedActivityOutputs = Collections.Initialize(nodes.UnusedActivityOutputs, nodes, UnusedActivityOutputParametersCollectionMetadata);
          _ = ((IList<Variables.ActivityOutput>)nodes.UnusedActivityOutputs).Add(aActivityOutputParameter);
          nodes.OrphanedOutputs = true;
        }
        else if (child is Flows.AbstractActivityCallback aActivityCallback) {
          if (Collections.IsParentOfChild(this, oldParent, ActivityCallbacks, aActivityCallback)) {
            ActivityCallbacks = Collections.Initialize(ActivityCallbacks, this, ActivityCallbacksCollectionMetadata);
            DebugExtensions.AndCheckResult(((ICollection<Flows.AbstractActivityCallback>)ActivityCallbacks).Add(aActivityCallback));
            return;
          }
          // Same fallback as for outputs: the callback goes to UnusedActivityCallbacks and the
          // container is flagged with OrphanedOutputs.
          aActivityCallback.SetParent(null);
          Nodes nodes = (Nodes)ParentInContainer;
          nodes.UnusedActivityCallbacks = Collections.Initialize(nodes.UnusedActivityCallbacks, nodes, UnusedActivityCallbacksCollectionMetadata);
          _ = ((ICollection<Flows.AbstractActivityCallback>)nodes.UnusedActivityCallbacks).Add(aActivityCallback);
          nodes.OrphanedOutputs = true;
        }
        else if (child is AbstractActivityElementAction aActivityElement) {
          if (Collections.IsParentOfChild(this, oldParent, ActivityActions, aActivityElement)) {
            ActivityActions = Collections.Initialize(ActivityActions, this, ActivityActionsCollectionMetadata);
            DebugExtensions.AndCheckResult(((ICollection<AbstractActivityElementAction>)ActivityActions).Add(aActivityElement));
            return;
          }
          // Unowned actions go to UnusedActivityActions, and the same OrphanedOutputs flag is
          // raised.
          aActivityElement.SetParent(null);
          Nodes nodes = (Nodes)ParentInContainer;
          nodes.UnusedActivityActions = Collections.Initialize(nodes.UnusedActivityActions, nodes, UnusedActivityActionsCollectionMetadata);
          _ = ((ICollection<AbstractActivityElementAction>)nodes.UnusedActivityActions).Add(aActivityElement);
          nodes.OrphanedOutputs = true;
        }
        else if (child is EventFilter aEventFilter) {
          if (Collections.IsParentOfChild(this, oldParent, EventFilters, aEventFilter)) {
            EventFilters = Collections.Initialize(EventFilters, this, EventFiltersCollectionMetadata);
            DebugExtensions.AndCheckResult(((ICollection<EventFilter>)EventFilters).Add(aEventFilter));
            return;
          }
          // Event filters have no unused pool, so an unowned filter is only detached.
          aEventFilter.SetParent(null);
        }
      }

      /// <summary>
      /// Called after removing the Parent reference from a child.<br />
      /// This happens when the child is being deeply cloned.
      /// </summary>
      internal sealed override void AfterRemoveChildParent(AbstractObject child) {
        if (child is Variables.ActivityOutput aActivityOutputParameter) {
          // With no old parent to compare, IsParentOfChild checks ownership against this node
          // alone; a child that is not ours is left alone.
          if (!Collections.IsParentOfChild(this, null, ActivityOutputParameters, aActivityOutputParameter))
            return;

          // Outputs are kept in a list, so removal goes by index. A missing item gives -1 and
          // nothing is removed, rather than failing the assertion used for the other kinds.
          int indexInParent = ((IList<Variables.ActivityOutput>)ActivityOutputParameters).IndexOf(aActivityOutputParameter);
          if (indexInParent >= 0) {
            _ = ((IList<Variables.ActivityOutput>)ActivityOutputParameters).RemoveAt(indexInParent);
          }
        }
        else if (child is Flows.AbstractActivityCallback aActivityCallback) {
          if (!Collections.IsParentOfChild(this, null, ActivityCallbacks, aActivityCallback))
            return;

          // For the other three kinds, Remove is asserted to return true, which flags a child that
          // was expected here but absent.
          DebugExtensions.AndCheckResult(((ICollection<Flows.AbstractActivityCallback>)ActivityCallbacks).Remove(aActivityCallback));
        }
        else if (child is AbstractActivityElementAction aActivityElement) {
          if (!Collections.IsParentOfChild(this, null, ActivityActions, aActivityElement))
            return;

          DebugExtensions.AndCheckResult(((ICollection<AbstractActivityElementAction>)ActivityActions).Remove(aActivityElement));
        }
        else if (child is EventFilter aEventFilter) {
          if (!Collections.IsParentOfChild(this, null, EventFilters, aEventFilter))
            return;

          DebugExtensions.AndCheckResult(((ICollection<EventFilter>)EventFilters).Remove(aEventFilter));
        }
      }

      /// <summary>
      /// Collects the attributes this node depends on through its event filters, each tagged
      /// DependencyType.None.
      /// </summary>
      public HashSet<(DependencyType, AbstractObject)> GetDependencies() {
        HashSet<(DependencyType, AbstractObject)> outDependencies = [];
        foreach (EventFilter eventFilter in EventFilters) {
          // A filter counts only if it has an attribute that is an identifier attribute and a
          // non-null value. Two filters on the same identifier attribute give one set entry, since
          // the tuples compare equal.
          if (eventFilter.Attribute != null && eventFilter.Attribute.IsIdentifierAttribute && eventFilter.Value != null) {
            outDependencies.Add((DependencyType.None, eventFilter.Attribute));
          }
        }
        return outDependencies;
      }
    #endregion

      /// <summary>
      /// Extends the base child objects with the event provider, which is not among the collection
      /// children returned by GetChildren.
      /// </summary>
      public override IEnumerable<AbstractObject> GetChildObjects()
      {
          foreach (AbstractObject child in base.GetChildObjects())
          {
              yield return child;
          }

          // A null provider is skipped, so the sequence holds only base children until one is set.
          if (_eventProvider != null)
          {
              yield return _eventProvider;
          }
      }

      public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind> {
        /// <summary>
        /// Enumerates descriptor and metadata pairs in a fixed order: position (X, Y), disabled
        /// flag, the created, modified and merged audit fields, then Description and Label.
        /// </summary>
        public override IEnumerator<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetEnumerator() {
        // Each descriptor is cast to the base PropertyDescriptor so that every pair has the same
        // element type.
        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) XPropertyDescriptor, XPropertyMetadata);
        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) YPropertyDescriptor, YPropertyMetadata);
        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) LabelPropertyDescriptor, LabelPropertyMetadata);
        }
      }
    }
  }
}
