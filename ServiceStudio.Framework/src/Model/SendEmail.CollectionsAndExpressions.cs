/*
 * Manages the child collections and expression slots of the send-email node: an unordered
 * Arguments collection, an ordered Metadata sequence, and four single-expression slots (From, To,
 * CC, BCC). Collection indexes and child kinds are routed to the right storage by switch and
 * if-chains, and anything unmatched falls through to AbstractNode. Adds and removes run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and are followed by collection-update and
 * after-child notifications, in that order. Field setters record undo operations before changing
 * the reference. During loading, InitializeCollectionDuringLoad rebuilds the two collections with
 * the expected capacity and keeps any system-structure children already present.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using RuntimeCommon = BridaNia.RuntimeCommon;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public sealed partial class SendEmail : AbstractNode, BridaNia.Model.Logic.Nodes.ISendEmailNode, IParent<AbstractMetadata>, IParent<Argument>
		{
			/// <summary>
			/// Collection index of the node's metadata (the MetadataCollectionMetadata collection).
			/// </summary>
			internal const BridaNia.Model.Implementation.CollectionIndex MetadataNodeLabelCollectionIndex = BridaNia.Model.Implementation.CollectionIndex.Metadata;

			/// <summary>
			/// Lists the collections that may hold children of the given type, at any depth, by
			/// exact type equality, so a subtype or an interface not listed here matches nothing.
			/// For example, IIntermediateObject yields Arguments, Metadata and Links. For any other
			/// type the method only runs CheckIfTypeIsInTypesForESpaceElementSelector and yields an
			/// empty sequence.
			/// </summary>
			[DebuggerNonUserCode]
			public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if(typeof(Type) == typeof(Argument)) {
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IIntermediateObject)) {
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return LinksCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IObjectWithTypeConversions)) {
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IReferenceableElement)) {
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			
			/// <summary>
			/// Same mapping as GetCollectionsThatMayHaveChildrenOfType, restricted to direct
			/// children. The only difference is IIntermediateObject, which yields Arguments and
			/// Metadata here but not Links.
			/// </summary>
			[DebuggerNonUserCode]
			public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if(typeof(Type) == typeof(Argument)) {
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IIntermediateObject)) {
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return LinksCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IObjectWithTypeConversions)) {
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				if(typeof(Type) == typeof(IReferenceableElement)) {
					yield return ArgumentsCollectionMetadata;
					yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			
			public ISSCollection<Argument> Arguments
			{
				get
				{
					return _arguments;
				}
				private set
				{
					// This compares references, so assigning the same instance records no undo
					// step. The undo operation is given the getter and setter delegates while the
					// field still holds the old collection.
					if(_arguments != value) {
						Undo.Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
						_arguments = value;
					}
				}
			}
			
			public ISSSequence<AbstractMetadata> Metadata
			{
				get
				{
					return _metadata;
				}
				private set
				{
					// Same rule as the Arguments setter: an undo step is recorded only when the
					// reference changes, and it is recorded before the new value is stored.
					if(_metadata != value) {
						Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
						_metadata = value;
					}
				}
			}
			
			/// <summary>
			/// Only Metadata has its order merged here, because it is the sequence; Arguments is an
			/// unordered collection. The cast assumes the matched foreign object is also a
			/// SendEmail, and a mismatch throws InvalidCastException.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				SendEmail updatedNode = (SendEmail)Match.ForeignObject;
				// The order is skipped when the match marks the metadata collection index as
				// skipped. A ChildMoved update is raised only when MergeOrderWith reports that the
				// order actually changed.
				if(!Match.SkipProperty(SendEmail.MetadataNodeLabelCollectionIndex)) {
					if (Metadata != null && Metadata.MergeOrderWith(updatedNode.Metadata)) {
						OnCollectionUpdate(SendEmail.MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
					}
				}
			}
			
			/// <summary>
			/// Yields all eight child collections in a fixed order: text resources, arguments,
			/// metadata, links, and then the four expression slots.
			/// </summary>
			public override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
					yield return FromCollectionMetadata;
					yield return ToCollectionMetadata;
					yield return CCCollectionMetadata;
					yield return BCCCollectionMetadata;
				}
			}
			
			/// <summary>
			/// Arguments accept exactly the Argument kind, metadata accepts any
			/// AbstractMetadataKind, and each expression slot accepts any AbstractExpressionKind.
			/// In every case the kind must also report IsAllowedIn(this).
			/// </summary>
			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch(collectionIndex) {
					case BridaNia.Model.Implementation.CollectionIndex.Arguments:
						return childKind == Argument.Kind.Instance && childKind.IsAllowedIn(this);
					case SendEmail.MetadataNodeLabelCollectionIndex:
						return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
					default:
						// The expression slots are tested with if statements because their indexes
						// come from property descriptors rather than from constants that can
						// appear in case labels.
						if(collectionIndex == FromPropertyDescriptor.CollectionIndex) {
							return childKind is Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
						}
						if(collectionIndex == ToPropertyDescriptor.CollectionIndex) {
							return childKind is Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
						}
						if(collectionIndex == CCPropertyDescriptor.CollectionIndex) {
							return childKind is Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
						}
						if(collectionIndex == BCCPropertyDescriptor.CollectionIndex) {
							return childKind is Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
						}
						return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}
			
			/// <summary>
			/// For Arguments and Metadata this returns the backing fields directly, without
			/// initializing them, so callers can get a read-only or empty collection. Each
			/// expression slot is wrapped with ToSSSequence. skipUnloadedObjects is used only by
			/// the base class.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch(collectionIndex) {
					case BridaNia.Model.Implementation.CollectionIndex.Arguments:
						return _arguments;
					case SendEmail.MetadataNodeLabelCollectionIndex:
						return _metadata;
					default:
						if(collectionIndex == FromPropertyDescriptor.CollectionIndex) {
							return From.ToSSSequence();
						}
						if(collectionIndex == ToPropertyDescriptor.CollectionIndex) {
							return To.ToSSSequence();
						}
						if(collectionIndex == CCPropertyDescriptor.CollectionIndex) {
							return CC.ToSSSequence();
						}
						if(collectionIndex == BCCPropertyDescriptor.CollectionIndex) {
							return BCC.ToSSSequence();
						}
						return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}
			
			/// <summary>
			/// Before any children are loaded, the existing collection must be read-only. When the
			/// feature flag is on, a collection whose index may contain system objects is also
			/// allowed. An empty collection is replaced by one sized to capacity.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
			{
				switch(collectionIndex) {
					case BridaNia.Model.Implementation.CollectionIndex.Arguments:
						if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
							global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
						} else {
							global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
						}
						if(_arguments.IsEmpty()) {
							_arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
						} else {
							global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.All(x=>x.FromSystemStructure));
							var oldCollection = _arguments;
							_arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + oldCollection.Count);
							_arguments.AddAll(oldCollection);
						}
						break;
					case SendEmail.MetadataNodeLabelCollectionIndex:
						if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
							global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
						} else {
							global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
						}
						// This mirrors the Arguments branch, but it builds an ordered sequence, so
						// system metadata keeps its leading positions.
						if(_metadata.IsEmpty()) {
							_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
						} else {
							global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.All(x=>x.FromSystemStructure));
							var oldCollection = _metadata;
							_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
							_metadata.AddAll(oldCollection);
						}
						break;
					default:
						base.InitializeCollectionDuringLoad(collectionIndex, capacity);
						break;
				}
			}
			
			/// <summary>
			/// An expression slot counts as empty when its expression is null. The two collections
			/// defer to IsEmpty.
			/// </summary>
			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
			{
				switch(collectionIndex) {
					case BridaNia.Model.Implementation.CollectionIndex.Arguments:
						return Arguments.IsEmpty();
					case SendEmail.MetadataNodeLabelCollectionIndex:
						return this.Metadata.IsEmpty();
					default:
						if(collectionIndex == FromPropertyDescriptor.CollectionIndex) {
							return From == null;
						}
						if(collectionIndex == ToPropertyDescriptor.CollectionIndex) {
							return To == null;
						}
						if(collectionIndex == CCPropertyDescriptor.CollectionIndex) {
							return CC == null;
						}
						if(collectionIndex == BCCPropertyDescriptor.CollectionIndex) {
							return BCC == null;
						}
						return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}
			
			void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
			{
				// Initialize goes through the private setter, so if it produces a new collection
				// instance, that replacement is recorded for undo before the child is added. A
				// failed Add is caught by AndCheckResult.
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
					Arguments.Add(child).AndCheckResult();
				});
				// Notifications run outside the scope-cache block, after the model change is
				// complete.
				OnAfterChildAdded(child);
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
			}
			void IParent<Argument>.RemoveChild(Argument child)
			{
				// The index stays -1 because Arguments is unordered and removal is done by value,
				// so OnAfterChildRemoved receives no position.
				int indexInParent = -1;
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
					Arguments.Remove(child).AndCheckResult();
				});
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}
			/// <summary>
			/// Forwards a child change as a ChildUpdated event on the arguments collection and
			/// passes the original change metadata through unchanged.
			/// </summary>
			void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
			{
				return ArgumentsCollectionMetadata;
			}
			ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
			{
				return Arguments;
			}
			
			/// <summary>
			/// Same sequence as the argument AddChild: lazily initialize the sequence through the
			/// undo-recording setter, add the child, and then notify.
			/// </summary>
			void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
					Metadata.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
			}
			void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				// The index is looked up and checked before removal, so the position given to
				// OnAfterChildRemoved is the one the child held. A child that is not found fails
				// the check.
				int indexInParent = Metadata.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
					Metadata.RemoveAt(indexInParent);
				});
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}
			void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
			{
				return MetadataCollectionMetadata;
			}
			ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
			{
				return Metadata;
			}
			
			/// <summary>
			/// Only argument and metadata kinds are mapped here. Expression kinds and any other
			/// kind are resolved by the base class.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if(kind == Argument.Kind.Instance) {
					return ArgumentsCollectionMetadata;
				}
				if(kind is AbstractMetadataKind) {
					return MetadataCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}
			
			/// <summary>
			/// Read-only view of the From slot, which is null when no expression is set. It is
			/// changed through SetFrom or through AddExpression and RemoveExpression.
			/// </summary>
			public Expressions.AbstractExpression From
			{
				get
				{
					return _from;
				}
			}
			
			/// <summary>
			/// Passes the text and FromPropertyDescriptor to AbstractExpression.SetExpression, and
			/// the descriptor decides which slot receives the result.
			/// </summary>
			public void SetFrom(string value)
			{
				AbstractExpression.SetExpression(this, FromPropertyDescriptor, value);
			}
			
			public Expressions.AbstractExpression To
			{
				get
				{
					return _to;
				}
			}
			
			/// <summary>
			/// Same as SetFrom, targeting the To slot through ToPropertyDescriptor.
			/// </summary>
			public void SetTo(string value)
			{
				AbstractExpression.SetExpression(this, ToPropertyDescriptor, value);
			}
			
			public Expressions.AbstractExpression CC
			{
				get
				{
					return _cc;
				}
			}
			
			/// <summary>
			/// Same as SetFrom, targeting the CC slot through CCPropertyDescriptor.
			/// </summary>
			public void SetCC(string value)
			{
				AbstractExpression.SetExpression(this, CCPropertyDescriptor, value);
			}
			
			public Expressions.AbstractExpression BCC
			{
				get
				{
					return _bcc;
				}
			}
			
			/// <summary>
			/// Same as SetFrom, targeting the BCC slot through BCCPropertyDescriptor.
			/// </summary>
			public void SetBCC(string value)
			{
				AbstractExpression.SetExpression(this, BCCPropertyDescriptor, value);
			}
			
			/// <summary>
			/// Yields the four expression slots in the same order that ChildCollections uses for
			/// them.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Expressions
			{
				get
				{
					yield return FromCollectionMetadata;
					yield return ToCollectionMetadata;
					yield return CCCollectionMetadata;
					yield return BCCCollectionMetadata;
				}
			}
			
			/// <summary>
			/// Maps a collection index to the current expression in that slot, which may be null.
			/// Unknown indexes go to the base class.
			/// </summary>
			public override Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
			{
				if (expressionIndex == FromPropertyDescriptor.CollectionIndex) {
					return From;
				}
				if (expressionIndex == ToPropertyDescriptor.CollectionIndex) {
					return To;
				}
				if (expressionIndex == CCPropertyDescriptor.CollectionIndex) {
					return CC;
				}
				if (expressionIndex == BCCPropertyDescriptor.CollectionIndex) {
					return BCC;
				}
				return base.GetExpression(expressionIndex);
			}
			
			/// <summary>
			/// Routes the child by its associated property descriptor. Each slot holds a single
			/// expression, so the slot must be empty before the child is set. OnAfterChildAdded
			/// runs only after the slot has been assigned.
			/// </summary>
			protected override void AddExpression(AbstractExpression child)
			{
				PropertyDescriptor propertyId = child.AssociatedProperty.AsPropertyDescriptor;
				if(propertyId == FromPropertyDescriptor) {
					global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(From);
					SetFrom(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				if(propertyId == ToPropertyDescriptor) {
					global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(To);
					SetTo(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				if(propertyId == CCPropertyDescriptor) {
					global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(CC);
					SetCC(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				if(propertyId == BCCPropertyDescriptor) {
					global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(BCC);
					SetBCC(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				base.AddExpression(child);
			}
			
			/// <summary>
			/// Clears the matching slot by setting it to null, and that slot must currently hold an
			/// expression. Unlike AddExpression, no after-child callback is invoked here.
			/// </summary>
			protected override void RemoveExpression(AbstractExpression child)
			{
				PropertyDescriptor propertyId = child.AssociatedProperty.AsPropertyDescriptor;
				if(propertyId == FromPropertyDescriptor) {
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(From);
					SetFrom((AbstractExpression)null, SetReason.PropertyChanged);
					return;
				}
				if(propertyId == ToPropertyDescriptor) {
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(To);
					SetTo((AbstractExpression)null, SetReason.PropertyChanged);
					return;
				}
				if(propertyId == CCPropertyDescriptor) {
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(CC);
					SetCC((AbstractExpression)null, SetReason.PropertyChanged);
					return;
				}
				if(propertyId == BCCPropertyDescriptor) {
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(BCC);
					SetBCC((AbstractExpression)null, SetReason.PropertyChanged);
					return;
				}
				base.RemoveExpression(child);
			}
			
			/// <summary>
			/// Maps the child's associated property to the collection metadata of its slot.
			/// Properties that are not recognized go to the base class.
			/// </summary>
			protected override CollectionMetadata GetExpressionCollectionId(Expressions.AbstractExpression child)
			{
				PropertyDescriptor propertyId = child.AssociatedProperty.AsPropertyDescriptor;
				if (propertyId == FromPropertyDescriptor) {
					return FromCollectionMetadata;
				}
				if (propertyId == ToPropertyDescriptor) {
					return ToCollectionMetadata;
				}
				if (propertyId == CCPropertyDescriptor) {
					return CCCollectionMetadata;
				}
				if (propertyId == BCCPropertyDescriptor) {
					return BCCCollectionMetadata;
				}
				return base.GetExpressionCollectionId(child);
			}
			
			/// <summary>
			/// All four address slots require an expression of Text type in the owning eSpace.
			/// </summary>
			public override Expressions.RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
			{
				PropertyDescriptor propertyId = exprProperty.AsPropertyDescriptor;
				if(propertyId == FromPropertyDescriptor) {
					return new Expressions.RequiredTypes(OwnerESpace, RuntimeCommon.TypeKind.Text);
				}
				if(propertyId == ToPropertyDescriptor) {
					return new Expressions.RequiredTypes(OwnerESpace, RuntimeCommon.TypeKind.Text);
				}
				if(propertyId == CCPropertyDescriptor) {
					return new Expressions.RequiredTypes(OwnerESpace, RuntimeCommon.TypeKind.Text);
				}
				if(propertyId == BCCPropertyDescriptor) {
					return new Expressions.RequiredTypes(OwnerESpace, RuntimeCommon.TypeKind.Text);
				}
				return base.GetRequiredExpressionTypes(exprProperty);
			}
			
			/// <summary>
			/// Only To gets mandatory-value verification here. From, CC and BCC fall through to the
			/// base rule.
			/// </summary>
			public override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
			{
				if ( exprProperty.AsPropertyDescriptor == ToPropertyDescriptor ) {
					ToPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
					return ;
				}
				base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			}
			
			/// <summary>
			/// Always reports false. No state on this node can change the value.
			/// </summary>
			public bool StoreContentDefaultValue
			{
				get
				{
					return false;
				}
			}
		}
	}
}
