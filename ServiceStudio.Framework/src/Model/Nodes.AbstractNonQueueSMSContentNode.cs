/*
 * Gives SMS content nodes a preparation flow, a collection of screen actions and an ordered
 * sequence of SMS patterns, each stored in a private field behind a property with a private
 * setter. Each setter skips the write when the new reference equals the current one. Otherwise it
 * registers a change with the undo operations before the field is assigned. The patterns sequence
 * is loaded lazily when its getter is read. Merging reorders patterns after the base merge, and
 * `AcceptsKindInCollection` limits each of the three collections to a single child kind.
 */
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
public static partial class Nodes
{
	public abstract partial class AbstractNonQueueSMSContentNode : Nodes.AbstractSMSContentNode, ServiceStudio.Model.Interfaces.INodeWithScreenActions, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IObjectWithPreparation, ServiceStudio.Model.Interfaces.IServerScreenFlowNodeWithNavigationLinks, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNodeWithNavigationLinks, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference
	{
        /// <summary>
        /// Subclasses supply only this kind; the sealed `AbstractSMSContentNodeKind` override below
        /// returns it, so both kind properties always agree.
        /// </summary>
        public abstract global::ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNodeKind AbstractNonQueueSMSContentNodeKind { get; }
		private Flows.NonQueueSMSPreparation _preparation;
		/// <summary>
		/// Both collections start as shared empty instances, so reads before any assignment see an
		/// empty collection rather than null.
		/// </summary>
		private ISSCollection<Flows.SMSScreenAction> _screenActions = Collections.EmptyCollection<Flows.SMSScreenAction>();
		private ISSSequence<SMSPattern> _smsPatterns = Collections.EmptySequence<SMSPattern>();
		public sealed override Nodes.AbstractSMSContentNodeKind AbstractSMSContentNodeKind
		{
			get
			{
				return this.AbstractNonQueueSMSContentNodeKind;
			}
		}

		public Flows.NonQueueSMSPreparation Preparation
		{
			get 
			{ 
				return _preparation;
			}
			private set 
			{ 
				// Reference comparison, so assigning the same instance again records no undo
				// entry.
				if(_preparation != value)
				{
					// Registered before the assignment, while the getter would still return the
					// old value.
					ServiceStudio.Undo.Operations.CreateChangeField(this, _preparationGetter, _preparationSetter);
					_preparation = value; 
				}
			}
		}
		public ISSCollection<Flows.SMSScreenAction> ScreenActions
		{
			get 
			{ 
				return _screenActions;
			}
			private set 
			{ 
				if(_screenActions != value)
				{
					ServiceStudio.Undo.Operations.CreateChangeField(this, _screenActionsGetter, _screenActionsSetter);
					_screenActions = value; 
				}
			}
		}
		
		public ISSSequence<SMSPattern> SMSPatterns
		{
			get 
			{ 
				// The loaded flag is passed by ref, so the load runs on the first read; later
				// reads return the field directly.
				EnsureCacheableCollectionIsLoaded(() => _smsPatterns, BridaNia.Model.Implementation.CollectionIndex.SMSPatterns, ref _smsPatternsIsLoaded);
				return _smsPatterns;
			}
			private set 
			{ 
				if(_smsPatterns != value)
				{
					// Uses the cacheable-collection variant with the patterns collection index,
					// unlike the other two setters.
					ServiceStudio.Undo.Operations.CreateChangeCacheableCollectionField(this, _smsPatternsGetter, _smsPatternsSetter, BridaNia.Model.Implementation.CollectionIndex.SMSPatterns);
					_smsPatterns = value; 
				}
			}
		}
		
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			
			// The matched foreign object must be of this same type; any other type throws
			// `InvalidCastException` here.
			AbstractNonQueueSMSContentNode foreignObject = (AbstractNonQueueSMSContentNode)Match.ForeignObject;
			
			// Reordering is skipped when the match skips this property or the local sequence is
			// null. A collection update with `ChildMoved` is raised only when `MergeOrderWith`
			// reports that the order actually changed.
			if(!this.Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.SMSPatterns) &&
				this.SMSPatterns != null &&
				this.SMSPatterns.MergeOrderWith(foreignObject.SMSPatterns))
			{
				this.OnCollectionUpdate(Nodes.AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata, UpdateReason.ChildMoved);
			}
		}

		public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			// Each index accepts exactly one kind, and only if that kind also allows this node as
			// its parent; any other index is decided by the base class.
			switch (collectionIndex)
			{
				case BridaNia.Model.Implementation.CollectionIndex.NonQueueSMSPreparationIndex:
					return childKind == Flows.AbstractSMSPreparationFlowKind<Flows.NonQueueSMSPreparation.Kind>.Instance 
					&& childKind.IsAllowedIn(this);
				case BridaNia.Model.Implementation.CollectionIndex.ScreenActions:
					return childKind == Flows.AbstractScreenActionFlowKind<Flows.SMSScreenAction.Kind>.Instance 
					&& childKind.IsAllowedIn(this);
				case BridaNia.Model.Implementation.CollectionIndex.SMSPatterns:
					return childKind == ServiceStudio.Model.AbstractObjectKind<SMSPattern.Kind>.Instance 
					&& childKind.IsAllowedIn(this);
				default:
					return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}
	}
}
}
