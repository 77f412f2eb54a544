/*
 * Defines two tutorial widget model types. Comment exposes its text descriptor through the
 * editable-text interface and reports its expansion state from its design mode, which it limits to
 * EXTENDED and Collapsed. HighlightContainer holds four optional expression slots (Target,
 * ToolTip, TextPosition, FolderName) plus a PointerLocation enum value. The framework's generic
 * hooks for property lookup, child collections, expression add and remove, required types and
 * validation are routed to the matching slot by comparing descriptors or collection indexes, and
 * fall back to the base class otherwise. Each field change goes through a private setter that
 * takes the write lock, records an undo step before assigning, and then may raise a property
 * update.
 */
namespace ServiceStudio.Model
{
	public static partial class TutorialWidgets
	{
		public sealed partial class Comment : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.ICommentWidget, ServiceStudio.Model.Interfaces.IWidgetWithEditableText, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.IExpandableWidget
		{
			/// <summary>
			/// Explicit interface implementation that forwards to the class's own
			/// TextPropertyDescriptor member, so callers that hold the widget as
			/// IWidgetWithEditableText reach the same descriptor.
			/// </summary>
			ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IWidgetWithEditableText.TextPropertyDescriptor
			{ 
				get
				{
					return TextPropertyDescriptor;
				}
			}
		}
		public sealed partial class Comment
		{
			bool ServiceStudio.Model.Interfaces.IExpandableWidget.IsExpanded
			{
				get
				{
					// Expanded exactly when the design mode is EXTENDED; Collapsed or any other
					// value reads as not expanded.
					return this.DesignMode == BridaNia.Model.Implementation.Enumerations.DesignMode.EXTENDED;
				}
			}
			/// <summary>
			/// Iterator that yields the two modes the widget can switch between, EXTENDED first and
			/// then Collapsed; each enumeration runs the iterator again from the start.
			/// </summary>
			System.Collections.Generic.IEnumerable<BridaNia.Model.Implementation.Enumerations.DesignMode> ServiceStudio.Model.Interfaces.IWidgetWithDesignMode.ModesAllowed
			{
				get
				{
					yield return BridaNia.Model.Implementation.Enumerations.DesignMode.EXTENDED;
					yield return BridaNia.Model.Implementation.Enumerations.DesignMode.Collapsed;
				}
			}
			ServiceStudio.Model.Interfaces.IWidgetWithDesignMode ServiceStudio.Model.Interfaces.IExpandableWidget.ExpandingOwner
			{
				get
				{
					// The comment holds its own expansion state, so it returns itself as the
					// design-mode owner that IsExpanded and ModesAllowed belong to.
					return this;
				}
			}
			string ServiceStudio.Model.Interfaces.IWidgetWithDesignMode.TooltipForMode(BridaNia.Model.Implementation.Enumerations.DesignMode? mode)
			{
				// Every call throws InvalidOperationException, whatever mode is passed, null
				// included.
				throw new System.InvalidOperationException();
			}
		}

		public sealed partial class HighlightContainer : TutorialWidgets.AbstractContainer, ServiceStudio.Model.Interfaces.IContainerWidget
		{
			/// <summary>
			/// Backing field for Target; null means the slot is empty, which
			/// ChildCollectionIsEmpty, GetExpression and TryGetChildCollection rely on.
			/// </summary>
			private ServiceStudio.Expressions.AbstractExpression _target;
			private ServiceStudio.Expressions.AbstractExpression _toolTip;
			private ServiceStudio.Expressions.AbstractExpression _textPosition;
			/// <summary>
			/// Plain enum value rather than an expression, so it has no child collection and takes
			/// no part in the expression hooks below.
			/// </summary>
			private BridaNia.Model.Implementation.Enumerations.PointerLocation _location;
			private ServiceStudio.Expressions.AbstractExpression _folderName;
			/// <summary>
			/// Cache for the Properties getter; it stays null until the first read.
			/// </summary>
			private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			public sealed override TutorialWidgets.AbstractContainerKind AbstractContainerKind
			{
				get
				{
					// Returns a shared singleton kind object for HighlightContainer instead of
					// allocating a new one on each call.
					return TutorialWidgets.AbstractContainerKind<TutorialWidgets.HighlightContainer.Kind>.Instance;
				}
			}
			/// <summary>
			/// Pattern shared by all slot setters: do nothing when the same reference is passed,
			/// otherwise make the change under the write lock.
			/// </summary>
			private void SetTarget(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				// Reference comparison, not equality: an equal but distinct expression object
				// still counts as a change and replaces the stored child.
				if ((object)_target != (object)value)
				{
					EnterWriteLock();
					try
					{
						// Runs while the field still holds the prior expression. It is given this
						// field's getter and setter so the change can be reverted.
						ServiceStudio.Undo.Operations.CreateChangeField<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression>(this, _targetGetter, _targetSetter, TargetPropertyDescriptor.PropertyCSharpType);
						_target = value;
						// SkipPropertyUpdate decides per value whether the update is raised; the
						// field has already been assigned in both cases.
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(TargetPropertyMetadata);
						}
					}
					finally
					{
						// Inside finally, so the lock is released on every exit path, even if the
						// undo record or the notification throws.
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Same sequence as the private SetTarget, applied to the ToolTip slot.
			/// </summary>
			private void SetToolTip(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if ((object)_toolTip != (object)value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression>(this, _toolTipGetter, _toolTipSetter, ToolTipPropertyDescriptor.PropertyCSharpType);
						_toolTip = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(ToolTipPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Enum setter: it compares by value and has no SkipPropertyUpdate check, so every
			/// actual change raises OnPropertyUpdate.
			/// </summary>
			private void SetLocation(BridaNia.Model.Implementation.Enumerations.PointerLocation value, SetReason reason)
			{
				if (_location != value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<TutorialWidgets.HighlightContainer, BridaNia.Model.Implementation.Enumerations.PointerLocation>(this, _locationGetter, _locationSetter, LocationPropertyDescriptor.PropertyCSharpType);
						_location = value;
						OnPropertyUpdate(LocationPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Same sequence as the private SetTarget, applied to the TextPosition slot.
			/// </summary>
			private void SetTextPosition(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if ((object)_textPosition != (object)value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression>(this, _textPositionGetter, _textPositionSetter, TextPositionPropertyDescriptor.PropertyCSharpType);
						_textPosition = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(TextPositionPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			/// <summary>
			/// Same sequence as the private SetTarget, applied to the FolderName slot.
			/// </summary>
			private void SetFolderName(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if ((object)_folderName != (object)value)
				{
					EnterWriteLock();
					try
					{
						ServiceStudio.Undo.Operations.CreateChangeField<TutorialWidgets.HighlightContainer, ServiceStudio.Expressions.AbstractExpression>(this, _folderNameGetter, _folderNameSetter, FolderNamePropertyDescriptor.PropertyCSharpType);
						_folderName = value;
						if (!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(FolderNamePropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
			public BridaNia.Model.Implementation.Enumerations.PointerLocation Location
			{
				get
				{
					return this._location;
				}
				set
				{
					// Assigning the current value is a no-op, because SetLocation compares before
					// it locks or records undo.
					this.SetLocation(value, SetReason.PropertyChanged);
				}
			}
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				// Double dispatch: the call resolves to the visitor's Visit overload that takes a
				// HighlightContainer.
				visitor.Visit(this);
			}
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				// Hands this container to the recursive visitor on entry; the returned
				// VisitorResult goes back to the base traversal.
				return visitor.OnEnter(this);
			}
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
			{
				get
				{
					if (this.properties == null)
					{
						// Built once on the first read and then reused: base descriptors come
						// first, then the five own ones in the order Target, ToolTip, Location,
						// TextPosition, FolderName. ToArray materialises the result so later reads
						// do not re-run the concatenation.
						this.properties = System.Linq.Enumerable.ToArray(BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { TargetPropertyDescriptor, ToolTipPropertyDescriptor, LocationPropertyDescriptor, TextPositionPropertyDescriptor, FolderNamePropertyDescriptor }));
					}
					return this.properties;
				}
			}
			/// <summary>
			/// The five own descriptors are checked before the base, so if a base property shared
			/// one of these names, this type's descriptor would be returned. Any other name falls
			/// through to base.GetPropertyByName.
			/// </summary>
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == TargetPropertyDescriptor.Name)
				{
					return TargetPropertyDescriptor;
				}
				if (name == ToolTipPropertyDescriptor.Name)
				{
					return ToolTipPropertyDescriptor;
				}
				if (name == LocationPropertyDescriptor.Name)
				{
					return LocationPropertyDescriptor;
				}
				if (name == TextPositionPropertyDescriptor.Name)
				{
					return TextPositionPropertyDescriptor;
				}
				if (name == FolderNamePropertyDescriptor.Name)
				{
					return FolderNamePropertyDescriptor;
				}
				return base.GetPropertyByName(name);
			}
			protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
			{
				// Base checks run first; then each of the four expression descriptors validates
				// this widget and reports through addMessage. Location is not validated here.
				base.ValidateProperties(addMessage);
				TargetPropertyDescriptor.Validate(this, addMessage);
				ToolTipPropertyDescriptor.Validate(this, addMessage);
				TextPositionPropertyDescriptor.Validate(this, addMessage);
				FolderNamePropertyDescriptor.Validate(this, addMessage);
			}
			/// <summary>
			/// Lists which child collections may hold objects of Type at any depth. Most listed
			/// types map to the child-widget collection, and IIntermediateObject also maps to the
			/// metadata collection.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// Two collections for this type: the metadata collection first, then the child
					// widgets.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(TutorialWidgets.HighlightContainer))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else
				{
					// No collection is yielded for an unlisted type; this check call is the only
					// effect.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
			/// <summary>
			/// Same mapping as the non-direct version, except for IIntermediateObject, which yields
			/// only the metadata collection here rather than metadata plus child widgets.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(TutorialWidgets.HighlightContainer))
				{
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
				}
				else
				{
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					// Fixed order: text resources, child widgets and metadata, then the four
					// expression slots in the same order that Expressions uses.
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return TargetCollectionMetadata;
					yield return ToolTipCollectionMetadata;
					yield return TextPositionCollectionMetadata;
					yield return FolderNameCollectionMetadata;
				}
			}
			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == TargetPropertyDescriptor.CollectionIndex)
				{
					// A slot accepts a kind only when it is an expression kind that also allows
					// itself in this widget. For example, a non-expression kind offered to the
					// Target index returns false without calling IsAllowedIn.
					return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
				}
				else if (collectionIndex == ToolTipPropertyDescriptor.CollectionIndex)
				{
					return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
				}
				else if (collectionIndex == TextPositionPropertyDescriptor.CollectionIndex)
				{
					return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
				}
				else if (collectionIndex == FolderNamePropertyDescriptor.CollectionIndex)
				{
					return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == TargetPropertyDescriptor.CollectionIndex)
				{
					// Each expression slot is single-valued and is wrapped into a sequence by
					// ToSSSequence. skipUnloadedObjects is only passed on for indexes handled by
					// the base.
					return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(this.Target);
				}
				else if (collectionIndex == ToolTipPropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(this.ToolTip);
				}
				else if (collectionIndex == TextPositionPropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(this.TextPosition);
				}
				else if (collectionIndex == FolderNamePropertyDescriptor.CollectionIndex)
				{
					return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(this.FolderName);
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
			{
				if (collectionIndex == TargetPropertyDescriptor.CollectionIndex)
				{
					// A slot counts as empty exactly when its backing field is null.
					return this.Target == null;
				}
				else if (collectionIndex == ToolTipPropertyDescriptor.CollectionIndex)
				{
					return this.ToolTip == null;
				}
				else if (collectionIndex == TextPositionPropertyDescriptor.CollectionIndex)
				{
					return this.TextPosition == null;
				}
				else if (collectionIndex == FolderNamePropertyDescriptor.CollectionIndex)
				{
					return this.FolderName == null;
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			/// <summary>
			/// Read-only from outside; changes go through SetTarget(string) or the AddExpression
			/// and RemoveExpression hooks.
			/// </summary>
			public ServiceStudio.Expressions.AbstractExpression Target
			{
				get
				{
					return this._target;
				}
			}
			public void SetTarget(string value)
			{
				// Public string entry point: it passes the text and TargetPropertyDescriptor to
				// AbstractExpression.SetExpression instead of writing the field itself.
				ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TargetPropertyDescriptor, value);
			}
			public ServiceStudio.Expressions.AbstractExpression ToolTip
			{
				get
				{
					return this._toolTip;
				}
			}
			public void SetToolTip(string value)
			{
				// Same route as SetTarget(string), for the ToolTip descriptor.
				ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ToolTipPropertyDescriptor, value);
			}
			public ServiceStudio.Expressions.AbstractExpression TextPosition
			{
				get
				{
					return this._textPosition;
				}
			}
			public void SetTextPosition(string value)
			{
				// Same route as SetTarget(string), for the TextPosition descriptor.
				ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TextPositionPropertyDescriptor, value);
			}
			public ServiceStudio.Expressions.AbstractExpression FolderName
			{
				get
				{
					return this._folderName;
				}
			}
			public void SetFolderName(string value)
			{
				// Same route as SetTarget(string), for the FolderName descriptor.
				ServiceStudio.Expressions.AbstractExpression.SetExpression(this, FolderNamePropertyDescriptor, value);
			}
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions
			{
				get
				{
					// The four expression slots in the same order as in ChildCollections; Location
					// is absent because it is not an expression.
					yield return TargetCollectionMetadata;
					yield return ToolTipCollectionMetadata;
					yield return TextPositionCollectionMetadata;
					yield return FolderNameCollectionMetadata;
				}
			}
			public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
			{
				// Maps a collection index back to the stored expression, which is null when the
				// slot is empty; other indexes go to the base.
				if (expressionIndex == TargetPropertyDescriptor.CollectionIndex)
				{
					return this.Target;
				}
				else if (expressionIndex == ToolTipPropertyDescriptor.CollectionIndex)
				{
					return this.ToolTip;
				}
				else if (expressionIndex == TextPositionPropertyDescriptor.CollectionIndex)
				{
					return this.TextPosition;
				}
				else if (expressionIndex == FolderNamePropertyDescriptor.CollectionIndex)
				{
					return this.FolderName;
				}
				return base.GetExpression(expressionIndex);
			}
			protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
			{
				// The child's associated property picks the slot, compared by reference against
				// each descriptor.
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyDescriptor2 = child.AssociatedProperty.AsPropertyDescriptor;
				if ((object)propertyDescriptor2 == (object)TargetPropertyDescriptor)
				{
					// Requires the Target slot to be empty before the child is stored, so each
					// slot holds at most one expression.
					global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.Target);
					this.SetTarget(child, SetReason.PropertyChanged);
					// Called only after the field is set, so the hook sees the child already in
					// place.
					this.OnAfterChildAdded(child);
				}
				else if ((object)propertyDescriptor2 == (object)ToolTipPropertyDescriptor)
				{
					global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.ToolTip);
					this.SetToolTip(child, SetReason.PropertyChanged);
					this.OnAfterChildAdded(child);
				}
				else if ((object)propertyDescriptor2 == (object)TextPositionPropertyDescriptor)
				{
					global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.TextPosition);
					this.SetTextPosition(child, SetReason.PropertyChanged);
					this.OnAfterChildAdded(child);
				}
				else if ((object)propertyDescriptor2 == (object)FolderNamePropertyDescriptor)
				{
					global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.FolderName);
					this.SetFolderName(child, SetReason.PropertyChanged);
					this.OnAfterChildAdded(child);
				}
				else
				{
					base.AddExpression(child);
				}
			}
			protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
			{
				// Mirror of AddExpression: it requires the slot to be filled, then clears it with
				// null through the private setter, which also records an undo step. No
				// after-removal hook is called here.
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyDescriptor2 = child.AssociatedProperty.AsPropertyDescriptor;
				if ((object)propertyDescriptor2 == (object)TargetPropertyDescriptor)
				{
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.Target);
					this.SetTarget(null, SetReason.PropertyChanged);
				}
				else if ((object)propertyDescriptor2 == (object)ToolTipPropertyDescriptor)
				{
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.ToolTip);
					this.SetToolTip(null, SetReason.PropertyChanged);
				}
				else if ((object)propertyDescriptor2 == (object)TextPositionPropertyDescriptor)
				{
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.TextPosition);
					this.SetTextPosition(null, SetReason.PropertyChanged);
				}
				else if ((object)propertyDescriptor2 == (object)FolderNamePropertyDescriptor)
				{
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.FolderName);
					this.SetFolderName(null, SetReason.PropertyChanged);
				}
				else
				{
					base.RemoveExpression(child);
				}
			}
			protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
			{
				// Maps a child expression to its slot's collection metadata, using the same
				// descriptor dispatch as AddExpression.
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyDescriptor2 = child.AssociatedProperty.AsPropertyDescriptor;
				if ((object)propertyDescriptor2 == (object)TargetPropertyDescriptor)
				{
					return TargetCollectionMetadata;
				}
				else if ((object)propertyDescriptor2 == (object)ToolTipPropertyDescriptor)
				{
					return ToolTipCollectionMetadata;
				}
				else if ((object)propertyDescriptor2 == (object)TextPositionPropertyDescriptor)
				{
					return TextPositionCollectionMetadata;
				}
				else if ((object)propertyDescriptor2 == (object)FolderNamePropertyDescriptor)
				{
					return FolderNameCollectionMetadata;
				}
				return base.GetExpressionCollectionId(child);
			}
			private void GetRequiredExpressionTypesOverride(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, ref ServiceStudio.Expressions.RequiredTypes result)
			{
				// Applies only to Target; for any other property it returns at once and leaves
				// result unchanged.
				if ((object)exprProperty != (object)TargetPropertyDescriptor)
				{
					return;
				}
				// Resolved once and reused for all nine constant signature types below.
				var espace = this.OwnerESpace;
				// Replaces whatever result held, so these nine resolved types become the full
				// requirement for Target.
				result = new ServiceStudio.Expressions.RequiredTypes(new AbstractType[]
				{
					ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.ESpaceElementRecord, espace),
					ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.PropertyRecord, espace),
					ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.ScopeTreeNodeRecord, espace),
					ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.ESpaceReferenceRecord, espace),
					ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.MessageRecord, espace),
					ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.WorkspaceElementId, espace),
					ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.KindId, espace),
					ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.InteractionItemRecord, espace),
					ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(ServiceStudio.Model.Signatures.ConstantTypeSignature.SignatureType.ServerOperationId, espace)
				});
			}
			/// <summary>
			/// Chooses a base requirement for each slot, then always runs the override. Trace: for
			/// ToolTip the branch gives Text and the override returns early, so Text is returned.
			/// For Target the branch gives Any, and the override then replaces it with the nine
			/// resolved types.
			/// </summary>
			public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
			{
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyDescriptor2 = exprProperty.AsPropertyDescriptor;
				ServiceStudio.Expressions.RequiredTypes result;
				if ((object)propertyDescriptor2 == (object)TargetPropertyDescriptor)
				{
					result = ServiceStudio.Expressions.RequiredTypes.Any;
				}
				else if ((object)propertyDescriptor2 == (object)ToolTipPropertyDescriptor)
				{
					result = new ServiceStudio.Expressions.RequiredTypes(this.OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Text);
				}
				else if ((object)propertyDescriptor2 == (object)TextPositionPropertyDescriptor)
				{
					result = new ServiceStudio.Expressions.RequiredTypes(this.OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Integer);
				}
				else if ((object)propertyDescriptor2 == (object)FolderNamePropertyDescriptor)
				{
					result = new ServiceStudio.Expressions.RequiredTypes(this.OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Text);
				}
				else
				{
					result = base.GetRequiredExpressionTypes(exprProperty);
				}
				// Must follow the branch above, because for Target it overwrites the Any that was
				// set there.
				this.GetRequiredExpressionTypesOverride(exprProperty, ref result);
				return result;
			}
			public sealed override void ValidateMandatoryOfExpression(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
			{
				ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyDescriptor2 = exprProperty.AsPropertyDescriptor;
				// Mandatory checks are handled here for Target, TextPosition and FolderName; any
				// other property, ToolTip included, is passed to the base.
				if ((object)propertyDescriptor2 == (object)TargetPropertyDescriptor)
				{
					TargetPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
				}
				else if ((object)propertyDescriptor2 == (object)TextPositionPropertyDescriptor)
				{
					TextPositionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
				}
				else if ((object)propertyDescriptor2 == (object)FolderNamePropertyDescriptor)
				{
					FolderNamePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
				}
				else
				{
					base.ValidateMandatoryOfExpression(exprProperty, addMessage);
				}
			}
			public BridaNia.Model.Implementation.Enumerations.PointerLocation LocationDefaultValue
			{
				get
				{
					// Fixed default for Location; it does not depend on the current _location
					// value.
					return BridaNia.Model.Implementation.Enumerations.PointerLocation.DEFAULT;
				}
			}
		}
	}

}
