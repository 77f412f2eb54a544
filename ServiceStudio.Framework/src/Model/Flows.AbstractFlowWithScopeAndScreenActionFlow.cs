/*
 * Extends three nested model classes of the static Flows class. The exception handling flow
 * invalidates hashes on its direct children when its name changes, and drops its verification
 * cache when a referer is added or removed. The flow with scope keeps a lazily built, lock-guarded
 * visible-nodes cache that is cleared whenever child nodes or links are created or deleted;
 * heavier per-node invalidation is queued as a delayed action. The screen action flow holds a
 * name, a description and local variables. Their setters record undo operations, and the class
 * also handles merge ordering, loading, the parent callbacks and a warning when the flow is
 * unused.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Hashes;
using ServiceStudio.Serialization;
using ServiceStudio.Undo.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Model.Concurrency;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public abstract partial class AbstractExceptionHandlingFlow : AbstractStandaloneActionFlow
		{
			#region Method Overrides

			#region Invalidate Dependents On Property Or Collection Change

			/// <summary>
			/// Only a change of the name property does extra work here. Direct children of the
			/// listed types have the given hash kinds invalidated so they are recomputed. Changes
			/// to any other metadata only reach the base implementation.
			/// </summary>
			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
			{
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

				if (metadata == NamePropertyMetadata)
				{
					// Classic and NR content nodes lose both their compilation/debugger hashes and
					// their interface hash. Web screens and web blocks lose only
					// compilation/debugger, and process activities lose only the interface hash.
					this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().
						Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));

					this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().
						Apply(o => o.InvalidateHashes(HashType.CompilationInterface));

					// NR Nodes
					this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().
						Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));

					this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().
						Apply(o => o.InvalidateHashes(HashType.CompilationInterface));

					this.GetDirectChildrenOfType<NRNodes.WebScreen>().
						Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));

					this.GetDirectChildrenOfType<NRNodes.WebBlock>().
						Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));

					this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().
						Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
				}
			}

			#endregion Invalidate Dependents On Property Or Collection Change

			#region InvalidateDependentsOnRefererAddedOrRemoved

			/// <summary>
			/// Adding or removing a referer also drops this flow's cached self-verification result,
			/// on top of whatever the base class invalidates.
			/// </summary>
			protected override void InvalidateDependentsOnRefererAddedOrRemoved()
			{
				base.InvalidateDependentsOnRefererAddedOrRemoved();

				this.InvalidateSelfVerifyCache();
			}

			#endregion InvalidateDependentsOnRefererAddedOrRemoved

			#endregion Method Overrides
		}

		public abstract partial class AbstractFlowWithScope : AbstractFlow
		{
			/// <summary>
			/// Guards writes to visibleNodesCache. Readers first take a local copy without the
			/// lock, and only enter the lock when that copy is null.
			/// </summary>
			private readonly object visibleNodesCacheLockObj = new object();
			private VisibleNodesCache visibleNodesCache;
			#region Constructors

			protected AbstractFlowWithScope(AbstractObject parent) : base(parent)
			{
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			protected AbstractFlowWithScope(ObjectKey key) : base(key)
			{
			}

			protected internal AbstractFlowWithScope(AbstractObject parent, ObjectKey key) : base(parent, key)
			{
				EnterWriteLock();
				try
				{
				}
				finally
				{
					ExitWriteLock();
				}
			}

			protected AbstractFlowWithScope(IUndoDeserializer reader) : base(reader)
			{
			}

			#endregion

			#region Kind

			public abstract AbstractFlowWithScopeKind AbstractFlowWithScopeKind { get; }

			/// <summary>
			/// Sealed so that subclasses supply only the scope-specific kind, which is also
			/// returned as the general flow kind.
			/// </summary>
			public sealed override AbstractFlowKind AbstractFlowKind
			{
				get
				{
					return AbstractFlowWithScopeKind;
				}
			}

			protected virtual bool IsStartNodeMandatory
			{
				get
				{
					return true;
				}
			}

			#endregion

			#region Companion methods

			/// <summary>
			/// Keys of the nodes that were visible from outside at the last
			/// GetScopeDependentObjectsOfNode call on a preparation flow. It is null until that
			/// first call. It lets a node that has just stopped being visible pull in outside
			/// dependents once more.
			/// </summary>
			internal HashSet<ObjectKey> oldVisibleNodes = null;

			/// <summary>
			/// Starts with every node of this flow. Only preparation flows add more, and only when
			/// the node is visible from outside now or was at the last call. The extra objects are
			/// the parent content node, the nodes of the parent's screen actions, the task
			/// validation node with its nodes, and the preparation and validation nodes of a task's
			/// subtasks. The result is a lazy concatenation. Each call on a preparation flow
			/// replaces oldVisibleNodes, so repeated calls can differ. For example, a node that was
			/// visible and then hidden still extends the result on the next call, but not on the
			/// one after.
			/// </summary>
			public IEnumerable<AbstractObject> GetScopeDependentObjectsOfNode(IReferedInScope node)
			{
				IEnumerable<AbstractObject> dependentObjects = Nodes.Cast<AbstractObject>();
				IPreparationFlow preparationFlow = this as IPreparationFlow;
				if (preparationFlow != null)
				{
					IEnumerable<IReferedInScope> nodesVisibleToOutside = preparationFlow.GetNodesVisibleFromOutside();
					
					if (nodesVisibleToOutside.Contains(node) ||
						(oldVisibleNodes != null && oldVisibleNodes.Contains(node.AsAbstractObject.Key)))
					{
						Nodes.AbstractContentNode contentNode = this.GetParent() as Nodes.AbstractContentNode;
						if (contentNode != null)
						{
							dependentObjects = dependentObjects.Concat(contentNode);
						}

						INodeWithScreenActions screenNode = this.GetParent() as INodeWithScreenActions;
						if (screenNode != null)
						{
							// Apply runs over the screen actions right away. Each pass reassigns
							// dependentObjects, so every screen action's nodes wrap the previous
							// sequence in one more concatenation.
							screenNode.ScreenActions.Apply(flow => {
								dependentObjects = dependentObjects.Concat(flow.Nodes.Cast<AbstractObject>());
							});
						}

						IObjectWithTaskValidations taskValidationNode = this.GetParent() as IObjectWithTaskValidations;
						if (taskValidationNode != null)
						{
							dependentObjects = dependentObjects.Concat(taskValidationNode.AsAbstractObject);
							if (taskValidationNode.TaskValidations != null)
							{
								dependentObjects = dependentObjects.Concat(taskValidationNode.TaskValidations.Nodes.Cast<AbstractObject>());
							}
						}

						ScriptNodes.Task taskNode = this.GetParent() as ScriptNodes.Task;
						if (taskNode != null)
						{
							taskNode.GetAllChildrenOfType<TutorialWidgets.SubTask>().Apply(subTask => {
								if (subTask.Preparation != null)
								{
									dependentObjects = dependentObjects.Concat(subTask.Preparation.Nodes.Cast<AbstractObject>());
								}
								if (subTask.TaskValidations != null)
								{
									dependentObjects = dependentObjects.Concat(subTask.TaskValidations.Nodes.Cast<AbstractObject>());
								}
							});
						}
					}

					// Update managed old nodes.
					oldVisibleNodes = new HashSet<ObjectKey>(nodesVisibleToOutside.Select(n => n.AsAbstractObject.Key));
				}

				// oldVisibleNodes has already been replaced at this point, so the next call
				// compares against the visibility seen during this one.
				return dependentObjects;
			}

			/// <summary>
			/// For every node in the flow, a scope node clears the cached top-level scope entries
			/// of the nodes that might refer to it. A ForEach node drops its cached set of nodes
			/// within its cycle.
			/// </summary>
			private void InvalidateNodesVerifyAndScope()
			{
				foreach (AbstractNode node in Nodes)
				{
					IReferedInScope scopeNode = node as IReferedInScope;
					if (scopeNode != null)
					{
						scopeNode.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
					}
					Nodes.ForEach forEach = node as Nodes.ForEach;
					if (forEach != null)
					{
						forEach.InvalidateNodesWithinCycleCache();
					}
				}
			}


			/// <summary>
			/// Zombie flows are ignored. The visible-nodes cache is cleared at once, so any later
			/// read rebuilds it from the current graph. The per-node invalidation is only
			/// registered here and runs later.
			/// </summary>
			internal virtual void OnGraphChanged()
			{
				if (!IsZombie)
				{
					InvalidateVisibleNodesCache();
					RegisterDelayedAction(() => InnerOnGraphChanged());
				}
			}

			Dictionary<ObjectKey, AbstractNode> NodesNotShownInESpaceTree = null;
			Dictionary<ObjectKey, AbstractNode> NodesShownInESpaceTree = null;
			/// <summary>
			/// IsZombie is checked again because the flow may have become a zombie between
			/// registering this action and running it. For each node, the node and its referers
			/// lose their self-verification, expressions are invalidated, and scope nodes that are
			/// still alive are reported to the eSpace as a name change.
			/// </summary>
			void InnerOnGraphChanged() {
				if (!IsZombie) {
					InvalidateNodesVerifyAndScope();

					foreach (AbstractNode node in Nodes) 
					{
						node.InvalidateSelfVerifyCache();
						node.Referers.Apply(r => r.InvalidateSelfVerifyCache());
						node.InvalidateExpressions();

						// Expression can have an intermediate layer between the Node and the Expression so we need to validate those too.
						node.GetDirectChildrenOfType<IIntermediateObject>().Apply(obj => obj.AsAbstractObject.InvalidateExpressions());

						IReferedInScope scopeNode = node as IReferedInScope;
						if (scopeNode != null && !node.IsZombie) 
						{
							OwnerESpace.OnReferedByNameNameChange(scopeNode);
						}
					}
				}
			}

			/// <summary>
			/// The undo operation calls this same method, so undoing or redoing a graph change also
			/// clears the cache. The null check skips taking the lock when nothing is cached.
			/// </summary>
			void InvalidateVisibleNodesCache()
			{
				Undo.Operations.CreateInvalidateCache(this, Undo.Operations.CacheType.VisibleNodes, flowWithScope => flowWithScope.InvalidateVisibleNodesCache());
				if (visibleNodesCache != null)
				{
					ModelObjectLockUtils.Lock(visibleNodesCacheLockObj, "VisibleNodesCache", this, () => {
						visibleNodesCache = null;
					});
				}
			}

			/// <summary>
			/// Double-checked lazy build. The node array is taken before entering the lock. Inside
			/// the lock the cache is built only if it is still null, so callers that raced here all
			/// get the same instance.
			/// </summary>
			VisibleNodesCache VisibleNodesCache
			{
				get
				{
					VisibleNodesCache localRef = visibleNodesCache;
					if (localRef == null)
					{
						AbstractNode[] nodes = this.Nodes.ToArray();
						return ModelObjectLockUtils.Lock(visibleNodesCacheLockObj, "VisibleNodesCache", this, () => {
							if (visibleNodesCache == null)
							{
								visibleNodesCache = new VisibleNodesCache(nodes);
							}
							return visibleNodesCache;
						});
					}
					return localRef;
				}
			}

			internal IEnumerable<ObjectKey> GetParentScopeForNode(AbstractNode node)
			{
				return VisibleNodesCache.GetParentScopeForNode(node);
			}

			/// <summary>
			/// Each key is looked up first among the base class's nodes not shown in the eSpace
			/// tree, then among the shown ones. Keys found in neither are dropped.
			/// </summary>
			public IEnumerable<AbstractNode> GetVisibleNodeListForNode(AbstractNode node) {
				return this.GetVisibleNodeKeyListForNode(node).
					Select(key => base.NodesNotShownInESpaceTree.GetValueOrDefault(key) ?? base.NodesShownInESpaceTree.GetValueOrDefault(key)).
					Where(n => n != null);
			}

			#endregion

			#region Undo Callbacks

			/// <summary>
			/// Only creating or deleting child nodes or links counts as a graph change. Moves and
			/// updates of children leave the cache alone.
			/// </summary>
			protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.OnAfterCollectionUpdate(collection, reason);

				if ((collection.Index == CollectionIndex.ChildNodes || collection.Index == CollectionIndex.Links) && 
					(reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted))
				{
					OnGraphChanged();
				}
			}

			#endregion

			#region Verify

			protected override NodeInFlowVerifier VerifyNodeInFlow(Action<VerifyMessage> addMessage)
			{
				return new NodeVerifier(this, addMessage);
			}

			#endregion

			#region Closed Cycle Process

			/// <summary>
			/// Builds the visible-nodes cache on first use if it is missing.
			/// </summary>
			public bool IsNodeClosedCycle(AbstractNode node)
			{
				return VisibleNodesCache.IsNodeClosedCycle(node);
			}

			public IEnumerable<ObjectKey> GetVisibleNodeKeyListForNode(AbstractNode node)
			{
				return VisibleNodesCache.GetVisibleNodeKeyListForNode(node);
			}

			#endregion

		}

		public abstract partial class AbstractScreenActionFlow : AbstractContentNodeActionFlow, IParent<Variables.LocalVariable>
		{
			private string _name;
			private string _description;
			private ISSSequence<Variables.LocalVariable> _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
			private IEnumerable<PropertyDescriptor> properties;
			#region Statistics
		
			/// <summary>
			/// Always false for screen action flows.
			/// </summary>
			public bool IsFrequentDestination
			{
				get
				{
					return false;
				}
			}

			#endregion
			#region Kind

			public abstract AbstractScreenActionFlowKind AbstractScreenActionFlowKind { get; }

			public sealed override AbstractContentNodeActionFlowKind AbstractContentNodeActionFlowKind
			{
				get
				{
					return AbstractScreenActionFlowKind;
				}
			}

			#endregion
			#region Name and Description

			/// <summary>
			/// The name is normalized with newlines removed. Only a user-driven property change
			/// goes through NameClash; other reasons keep the value as given. Nothing happens if
			/// the value is unchanged. Under the write lock, the before-change callback runs unless
			/// the eSpace disables it, and the undo operation is created while the field still
			/// holds the old name. Only then is the field assigned and the update raised.
			/// </summary>
			private void SetName(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (reason == SetReason.PropertyChanged)
				{
					value = NameClash(this, value);
				}
				if (_name != value)
				{
					EnterWriteLock();
					try
					{
						if (!OwnerESpace.SkipOnBeforeNameChange)
						{
							CallOnBeforeNameChange(Name, value, reason);
						}
						Undo.Operations.CreateChangeField<AbstractScreenActionFlow, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						_name = value;
						OnPropertyUpdate(NamePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Unlike the name, newlines are normalized rather than removed, and there is no clash
			/// check or before-change callback.
			/// </summary>
			private void SetDescription(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
				if (_description != value)
				{
					EnterWriteLock();
					try
					{
						Undo.Operations.CreateChangeField<AbstractScreenActionFlow, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
						_description = value;
						OnPropertyUpdate(DescriptionPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			public sealed override string Name
			{
				get
				{
					return _name;
				}
			}

			public void SetName(string value)
			{
				SetName(value, SetReason.PropertyChanged);
			}

			public string Description
			{
				get
				{
					return _description;
				}
				set
				{
					SetDescription(value, SetReason.PropertyChanged);
				}
			}

			#endregion
			#region Properties

			/// <summary>
			/// Built once on first access as an array: the base properties followed by name and
			/// description.
			/// </summary>
			public override IEnumerable<PropertyDescriptor> Properties 
			{ 
				get 
				{ 
					if (properties == null)
					{
						properties = base.Properties.
							Concat(NamePropertyDescriptor).
							Concat(DescriptionPropertyDescriptor).
							ToArray();
					}
					return properties;
				} 
			}

			/// <summary>
			/// The name and description descriptors are matched here before falling back to the
			/// base lookup.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == NamePropertyDescriptor.Name)
				{
					return NamePropertyDescriptor;
				}
				if (name == DescriptionPropertyDescriptor.Name)
				{
					return DescriptionPropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				// Descriptions longer than 2000 characters produce a verification message.
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
			}

			#endregion
			#region Local Variables

			/// <summary>
			/// Starts as a shared empty sequence. The private setter records an undo operation only
			/// when the reference actually changes.
			/// </summary>
			public ISSSequence<Variables.LocalVariable> LocalVariables
			{
				get
				{
					return _localVariables;
				}
				private set
				{
					if (_localVariables != value)
					{
						Undo.Operations.CreateChangeField<AbstractScreenActionFlow, ISSSequence<Variables.LocalVariable>>(this, _localVariablesGetter, _localVariablesSetter);
						_localVariables = value;
					}
				}
			}

			/// <summary>
			/// Unless the match skips local variables, the local order is aligned with the foreign
			/// flow's order. ChildMoved is raised only when MergeOrderWith reports a change.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				AbstractScreenActionFlow foreignFlow = (AbstractScreenActionFlow)Match.ForeignObject;
				if (!Match.SkipProperty(CollectionIndex.LocalVariables) && LocalVariables != null && LocalVariables.MergeOrderWith(foreignFlow.LocalVariables))
				{
					OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
				}
			}

			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == CollectionIndex.LocalVariables)
				{
					// Only the local variable kind is accepted in this collection, and only if
					// that kind allows this flow as its parent.
					return childKind == Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == CollectionIndex.LocalVariables)
				{
					return _localVariables;
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <summary>
			/// Collections other than local variables go to the base class. Before loading, the
			/// collection must still be the read-only placeholder. With the feature on, it may
			/// instead be a collection allowed to hold system objects.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex != CollectionIndex.LocalVariables)
				{
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
					return;
				}

				if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				{
					DebugExtensions.MustBeTrue(_localVariables.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
				}
				else
				{
					DebugExtensions.MustBeTrue(_localVariables.IsReadOnly);
				}

				if (Collections.IsEmpty<Variables.LocalVariable>(_localVariables))
				{
					_localVariables = Collections.CreateSSSequence<Variables.LocalVariable>(this, LocalVariablesCollectionMetadata, capacity);
				}
				else
				{
					// Any entries already present must all come from the system structure. They
					// are copied to the front of a new sequence sized for both. For example, two
					// system variables with capacity 5 give a sequence of capacity 7 that starts
					// with those two.
					DebugExtensions.MustBeTrue(_localVariables.All(variable => variable.FromSystemStructure));
					ISSSequence<Variables.LocalVariable> systemVariables = _localVariables;
					_localVariables = Collections.CreateSSSequence<Variables.LocalVariable>(this, LocalVariablesCollectionMetadata, capacity + systemVariables.Count);
					_localVariables.AddAll(systemVariables);
				}
			}

			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				if (collectionIndex == CollectionIndex.LocalVariables)
				{
					return Collections.IsEmpty<Variables.LocalVariable>(LocalVariables);
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}

			/// <summary>
			/// Inside the scope-cache change, Initialize swaps the placeholder for a real sequence
			/// when needed, and the append is asserted to succeed. Afterwards the after-added hook
			/// runs, then ChildCreated is raised.
			/// </summary>
			void IParent<Variables.LocalVariable>.AddChild(Variables.LocalVariable child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					LocalVariables = Collections.Initialize<Variables.LocalVariable>(LocalVariables, this, LocalVariablesCollectionMetadata, null);
					DebugExtensions.AndCheckResult(((C5.IList<Variables.LocalVariable>)LocalVariables).Add(child));
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
			}

			void IParent<Variables.LocalVariable>.RemoveChild(Variables.LocalVariable child)
			{
				// The index is found and checked before removal because OnAfterChildRemoved needs
				// the old position. Here the collection update is raised before the hook, the
				// reverse of AddChild.
				int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<Variables.LocalVariable>)LocalVariables).IndexOf(child));
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
					((C5.IList<Variables.LocalVariable>)LocalVariables).RemoveAt(indexInParent);
				});
				OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
				OnAfterChildRemoved(child, indexInParent);
			}

			void IParent<Variables.LocalVariable>.OnChildUpdate(Variables.LocalVariable child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			CollectionMetadata IParent<Variables.LocalVariable>.GetChildCollectionMetadata(Variables.LocalVariable child)
			{
				return LocalVariablesCollectionMetadata;
			}

			ISSCollection<Variables.LocalVariable> IParent<Variables.LocalVariable>.GetChildCollection(Variables.LocalVariable child)
			{
				return LocalVariables;
			}

			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				// Only the local variable kind maps to this collection; every other kind falls
				// back to the base class.
				if (kind == Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance)
				{
					return LocalVariablesCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}

			#endregion
			#region Methods

			/// <summary>
			/// Subclasses override this to return false when a flow without referers should not be
			/// reported.
			/// </summary>
			protected virtual bool ShallWarnIfUnused
			{ 
				get
				{
					return true;
				}
			}

			internal override void InnerVerify(Action<VerifyMessage> addMessage)
			{
				base.InnerVerify(addMessage);

				// Reports UnusedAction with the flow's and its parent's display names when
				// warnings are enabled and nothing refers to the flow.
				if (ShallWarnIfUnused && !HasReferers)
				{
					addMessage(new VerifyMessage(this, VerifyMessageId.UnusedAction, DisplayName, GetParent().DisplayName));
				}
			}

			#endregion
		}
	}
}
