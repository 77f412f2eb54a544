/*
 * Models an image widget that points at an image object and holds three expression children (URL,
 * Width, Height), formatting strings, effective sizing enums and a sequence of extended
 * properties. Every scalar setter follows the same path: return early when the value is unchanged,
 * take the write lock, record the change, assign, then raise a property update. Expression
 * children attach and detach through AddExpression and RemoveExpression, which route by the
 * child's associated property descriptor to the private two-argument setters. Extended properties
 * enter through the IParent members, which keep the sequence, scope caches and update
 * notifications in step. The remaining members expose descriptors, collections, validation, merge
 * ordering, visitor dispatch and grid layout to the rest of the model.
 */
using System;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Undo;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
namespace ServiceStudio.Model
{
partial class WebWidgets
{
    public sealed partial class ReferenceImage : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IImageWebWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IReferer, IParent<ReferenceExtendedProperty>
    {
        // Cache for the Properties getter; null until first read, then the full base-plus-local
        // descriptor array.
        private IEnumerable<PropertyDescriptor> properties;
        partial void OnCreatedInternal();
        // Links this widget to an image object and keeps the referer bookkeeping on both images in
        // sync. Passing the current value is a no-op: no lock, no change record, no notification.
        // The new image gains this widget as a referer before the old one loses it, and null is
        // allowed on either side, so clearing the image only removes the referer from the old one.
        void SetActualImage(AbstractImage value, SetReason reason)
        {
            if (_actualImage != value)
            {
                EnterWriteLock();
                try
                {
                    // Captured before the assignment because after it the previous image is no
                    // longer reachable to detach.
                    var oldValue = _actualImage;
                    // Called while the field still holds the old value, so the getter it receives
                    // reads the value before the change.
                    Operations.CreateChangeField(this, _actualImageGetter, _actualImageSetter, ActualImagePropertyDescriptor.PropertyCSharpType);
                    _actualImage = value;
                    if (_actualImage != null)
                    {
                        _actualImage.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    // Raised last, inside the lock, so listeners see the field and both referer
                    // lists already updated.
                    OnPropertyUpdate(ActualImagePropertyMetadata);
                }
                finally
                {
                    // In finally so the lock is released even when a referer call or a listener
                    // throws.
                    ExitWriteLock();
                }
            }
        }

        // Same pattern as SetActualImage without referer handling; an equal enum value returns
        // before the lock is taken.
        void SetType(ImageType value, SetReason reason)
        {
            if (_type != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                    _type = value;
                    OnPropertyUpdate(TypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        // Expression setter reached from AddExpression and RemoveExpression. The field and change
        // record are always written, but the update is raised only when SkipPropertyUpdate returns
        // false for the new value, so null also goes through that check.
        void SetURL(AbstractExpression value, SetReason reason)
        {
            if (_url != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _urlGetter, _urlSetter, URLPropertyDescriptor.PropertyCSharpType);
                    _url = value;
                    if(!SkipPropertyUpdate(value))
                        OnPropertyUpdate(URLPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        // Same as SetURL for the Width expression, including the SkipPropertyUpdate check before
        // notifying.
        void SetWidth(AbstractExpression value, SetReason reason)
        {
            if (_width != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                    _width = value;
                    if(!SkipPropertyUpdate(value))
                        OnPropertyUpdate(WidthPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        // Same as SetURL for the Height expression.
        void SetHeight(AbstractExpression value, SetReason reason)
        {
            if (_height != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                    _height = value;
                    if(!SkipPropertyUpdate(value))
                        OnPropertyUpdate(HeightPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        // The value is normalized before the comparison, so two inputs that normalize to the same
        // string count as unchanged and nothing is recorded; the stored field always holds the
        // normalized form.
        void SetStyle(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_style != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                    _style = value;
                    OnPropertyUpdate(StylePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        // Same normalization-then-compare rule as SetStyle, applied to the left margin text.
        void SetMarginLeft(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_marginLeft != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                    _marginLeft = value;
                    OnPropertyUpdate(MarginLeftPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        // Same normalization-then-compare rule as SetStyle, applied to the top margin text.
        void SetMarginTop(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_marginTop != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                    _marginTop = value;
                    OnPropertyUpdate(MarginTopPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        // Enum setter with the shared pattern; EffectiveWidthDefaultValue below gives Variable as
        // its default.
        void SetEffectiveWidth(EffectiveWidthType value, SetReason reason)
        {
            if (_effectiveWidth != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                    _effectiveWidth = value;
                    OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        // Enum setter with the shared pattern; EffectiveMarginLeftDefaultValue below gives
        // Variable as its default.
        void SetEffectiveMarginLeft(EffectiveMarginLeftType value, SetReason reason)
        {
            if (_effectiveMarginLeft != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                    _effectiveMarginLeft = value;
                    OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the ActualImage property
        /// </summary>
        public AbstractImage ActualImage
        {
            get {
                return _actualImage;
            }
            set {
                // Every public set passes PropertyChanged; the private setters take the reason as
                // a parameter.
                SetActualImage(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Gets or sets the value of the Type property
        /// </summary>
        public ImageType Type
        {
            get {
                return _type;
            }
            set {
                SetType(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Gets or sets the value of the Style property
        /// </summary>
        public string Style
        {
            get {
                return _style;
            }
            set {
                SetStyle(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Gets or sets the value of the MarginLeft property
        /// </summary>
        public string MarginLeft
        {
            get {
                return _marginLeft;
            }
            set {
                SetMarginLeft(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Gets or sets the value of the MarginTop property
        /// </summary>
        public string MarginTop
        {
            get {
                return _marginTop;
            }
            set {
                SetMarginTop(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Gets or sets the value of the EffectiveWidth property
        /// </summary>
        public EffectiveWidthType EffectiveWidth
        {
            get {
                return _effectiveWidth;
            }
            set {
                SetEffectiveWidth(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Gets or sets the value of the EffectiveMarginLeft property
        /// </summary>
        public EffectiveMarginLeftType EffectiveMarginLeft
        {
            get {
                return _effectiveMarginLeft;
            }
            set {
                SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Invokes the visitor to perform double-dispatching.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor)
        {
            // Calls the Visit overload for this concrete type, so a visitor can handle
            // ReferenceImage separately from its base types.
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerStepThrough]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Returns the visitor's result for entering this node, which the recursive walk in the
            // base class acts on.
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerStepThrough]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Returns an enumerable object that contains all the <see cref="PropertyDescriptor"/> of this object.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get {
                // Built once on first read by appending the ten local descriptors after the base
                // ones, then stored as an array so later reads neither re-enumerate nor allocate.
                return properties ?? 
                    (properties = base.Properties.Concat(new PropertyDescriptor[] { ActualImagePropertyDescriptor, TypePropertyDescriptor, URLPropertyDescriptor, WidthPropertyDescriptor, HeightPropertyDescriptor, StylePropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor }).ToArray());
            }
        }

        /// <summary>
        /// Returns the corresponding <see cref="PropertyDescriptor"/> to the given name
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Checks local names first in a fixed order and falls back to the base class only when
            // none match, so a local descriptor name takes precedence over any base descriptor of
            // the same name.
            if (name == ActualImagePropertyDescriptor.Name) return ActualImagePropertyDescriptor;
            if (name == TypePropertyDescriptor.Name) return TypePropertyDescriptor;
            if (name == URLPropertyDescriptor.Name) return URLPropertyDescriptor;
            if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
            if (name == HeightPropertyDescriptor.Name) return HeightPropertyDescriptor;
            if (name == StylePropertyDescriptor.Name) return StylePropertyDescriptor;
            if (name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;
            if (name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;
            if (name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;
            if (name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        // Runs base validation first, then adds messages for the three expressions, Style and the
        // two margins. ActualImage, Type and the two Effective enums are not validated here. The
        // margins use ValidateValue rather than Validate.
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            URLPropertyDescriptor.Validate(this, addMessage);
            WidthPropertyDescriptor.Validate(this, addMessage);
            HeightPropertyDescriptor.Validate(this, addMessage);
            StylePropertyDescriptor.Validate(this, addMessage);
            MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
            MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
        }

        #region IObjectWithExtendedProperties implementation
        public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
        {
            // This widget offers no predefined values, so callers get an empty sequence rather
            // than null.
            return Enumerable.Empty<string>();
        }

        IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
        {
            // Exposes the typed sequence under the interface's element type; the cast is lazy and
            // happens as the caller enumerates.
            get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); }
        }

        CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
        {
            get { return ExtendedPropertiesCollectionMetadata; }
        }
        #endregion

        #region IGridChild implementation

        public Dimension SupportedGridDimensions
        {
            // Only the left and top margins take part in grid layout; width is not among the
            // supported dimensions.
            get { return Dimension.MarginLeft | Dimension.MarginTop; }
        }

        // Reading this always throws InvalidOperationException; width is not among the
        // SupportedGridDimensions above.
        public string WidthDefaultValue { get { throw new InvalidOperationException(); } }

        AbstractGridLayoutHelper gridLayout;

        public AbstractGridLayoutHelper GridLayout
        {
            get {
                // Created on first access and reused until InvalidateGridLayout clears it.
                return gridLayout ??
                    (gridLayout = AbstractGridLayoutHelper.CreateInstance(this));
            }
        }

		public void InvalidateGridLayout() {
			// Dropping the helper forces the next GridLayout read to build a fresh one from the
			// widget's current state.
			gridLayout = null;
		}
		#endregion

	#region Children handling code


	// Both IIntermediateObject and IReferenceElement map only to the extended properties
	// collection. Any other type yields nothing, after a check on the type. Because this is an
	// iterator, that check runs only when the caller starts enumerating, not when the method is
	// called.
	[System.Diagnostics.DebuggerNonUserCode]
	public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
	{
		if (typeof(Type) == typeof (IIntermediateObject))
		{
			yield return ExtendedPropertiesCollectionMetadata;
			yield break;
		}
		if (typeof(Type) == typeof (IReferenceElement))
		{
			yield return ExtendedPropertiesCollectionMetadata;
			yield break;
		}
		CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
	}

	// Same mapping as the method above, limited to direct children; the two answers agree for
	// every type here.
	[System.Diagnostics.DebuggerNonUserCode]
	public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
	{
		if (typeof(Type) == typeof (IIntermediateObject))
		{
			yield return ExtendedPropertiesCollectionMetadata;
			yield break;
		}
		if (typeof(Type) == typeof (IReferenceElement))
		{
			yield return ExtendedPropertiesCollectionMetadata;
			yield break;
		}
		CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
	}
	/// <summary>
	/// Gets the value of the ExtendedProperties property
	/// </summary>
	public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
	{
		get { return _extendedProperties; }
		// Private so the sequence is replaced only from inside the class. A change is recorded
		// only when the reference actually differs, so re-assigning the same sequence adds nothing
		// to the history.
		private set
		{
			if (_extendedProperties != value)
			{
				Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
				_extendedProperties = value;
			}
		}
	}


	// Aligns the extended property order with the matched foreign object after the base merge. The
	// cast throws if the match is not a ReferenceImage. No reorder is tried when this side's
	// sequence is null, and ChildMoved is raised only when MergeOrderWith reports a change.
	internal override void MergeSequencesOrder()
	{
		base.MergeSequencesOrder();
		var foreignReferenceImage = (ReferenceImage) Match.ForeignObject;

		// merge extended properties
		if (!Match.SkipProperty(CollectionIndex.ExtendedProperties))
		{
			if (this.ExtendedProperties != null && this.ExtendedProperties.MergeOrderWith(foreignReferenceImage.ExtendedProperties))
			{
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
			}
		}
	}

	// Lists five collections in fixed order: text resources first, then extended properties, then
	// the three single-expression slots.
	public sealed override IEnumerable<CollectionMetadata> ChildCollections
	{
		get {
			yield return TextResourcesCollectionMetadata;
			yield return ExtendedPropertiesCollectionMetadata;
			yield return URLCollectionMetadata;
			yield return WidthCollectionMetadata;
			yield return HeightCollectionMetadata;
		}
	}

	/// <summary>
	/// Checks if the child can be inserted in the collection specified by the <code>collectionIndex</code>
	/// </summary>
	public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
	{
		// Extended properties accept only the exact ReferenceExtendedProperty kind instance, while
		// each expression slot accepts any expression kind. Both cases still require IsAllowedIn
		// to pass for this widget.
		if (collectionIndex == CollectionIndex.ExtendedProperties)
		{
			return childKind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
		}
		if (collectionIndex == URLPropertyDescriptor.CollectionIndex)
		{
			return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
		}
		if (collectionIndex == WidthPropertyDescriptor.CollectionIndex)
		{
			return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
		}
		if (collectionIndex == HeightPropertyDescriptor.CollectionIndex)
		{
			return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
		}
		return base.AcceptsKindInCollection(collectionIndex, childKind);
	}

	// The expression slots are wrapped as sequences on each call; skipUnloadedObjects is passed on
	// only to the base class.
	protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
	{
		if (collectionIndex == CollectionIndex.ExtendedProperties)
		{
			return _extendedProperties;
		}
		if (collectionIndex == URLPropertyDescriptor.CollectionIndex)
		{
			return URL.ToSSSequence();
		}
		if (collectionIndex == WidthPropertyDescriptor.CollectionIndex)
		{
			return Width.ToSSSequence();
		}
		if (collectionIndex == HeightPropertyDescriptor.CollectionIndex)
		{
			return Height.ToSSSequence();
		}
		return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
	}

	/// <summary>
	/// This method is automatically called to initialize <code>collectionIndex</code> during loading.
	/// </summary>
	internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
	{
		// During load the existing sequence must be read-only, or, when the feature flag is set,
		// read-only or in a collection that may hold system objects. An empty sequence is simply
		// replaced at the requested capacity. A non-empty one may hold only system-structure
		// items; these are copied first into a larger sequence. For example, capacity 3 with 2
		// existing items gives capacity 5 with those 2 at the front.
		if (collectionIndex == CollectionIndex.ExtendedProperties)
		{	
			if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				_extendedProperties.IsReadOnly.MustBeTrue();
			else
				(_extendedProperties.IsReadOnly||collectionIndex.MayContainSystemObjects()).MustBeTrue();
			
			if (_extendedProperties.IsEmpty())
			{
				_extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
			}
			else
			{
				// case where the objects loaded from a system structure and extended properties were added by the user.
				_extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
				var oldSequence = _extendedProperties;
				_extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + oldSequence.Count);
				_extendedProperties.AddAll(oldSequence);
			}
			// Returns without calling the base so the extended properties collection is set up
			// only once.
			return;
		}
		base.InitializeCollectionDuringLoad(collectionIndex, capacity);
	}

	public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
	{
		if (collectionIndex == CollectionIndex.ExtendedProperties)
		{
			// Extended properties are empty when the sequence has no items; each expression slot
			// below counts as empty when its expression is null.
			return ExtendedProperties.IsEmpty();
		}
		if (collectionIndex == URLPropertyDescriptor.CollectionIndex)
		{
			return URL == null;
		}
		if (collectionIndex == WidthPropertyDescriptor.CollectionIndex)
		{
			return Width == null;
		}
		if (collectionIndex == HeightPropertyDescriptor.CollectionIndex)
		{
			return Height == null;
		}
		return base.ChildCollectionIsEmpty(collectionIndex);
	}

	#region IParent<ReferenceExtendedProperty> implementation

	// Adds inside DoModelChangeAffectingScopeCaches so scope caches see the change.
	// Collections.Initialize goes through the private setter, so creating the sequence is recorded
	// like any other change. The add result must be successful. Only after the add are the child
	// hooks and the ChildCreated update raised.
	void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading)
	{
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
			ExtendedProperties = Collections.Initialize(_extendedProperties, this, ExtendedPropertiesCollectionMetadata);
			_extendedProperties.Add(child).AndCheckResult();
		});
		OnAfterChildAdded(child);
		OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
	}

	void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child)
	{
		// The index is read before removal because OnAfterChildRemoved needs the child's former
		// position; the child must be present, since the lookup result is checked.
		var indexInParent = _extendedProperties.IndexOf(child).AndCheckResult();
		OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			_extendedProperties.RemoveAt(indexInParent));
		// Unlike AddChild, the collection update is raised before the per-child hook.
		OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
		OnAfterChildRemoved(child, indexInParent);
	}

	void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
	{
		// Forwards a child's change as a collection update, passing on the original metadata, its
		// owner and the tracking flag, then runs the per-child hook.
		OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
		OnAfterChildUpdated(child);
	}

	CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child)
	{
		return ExtendedPropertiesCollectionMetadata;
	}

	ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child)
	{
		return this.ExtendedProperties;
	}

	#endregion

	public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
	{
		// Only the extended property kind maps here; every other kind is resolved by the base
		// class.
		if (kind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance)
		{
			return ExtendedPropertiesCollectionMetadata;
		}
		return base.GetChildCollectionMetadataForKind(kind);
	}

	#endregion

	#region Expressions


	/// <summary>
	/// Return the Expression of the URL property.
	/// </summary>
	public ServiceStudio.Expressions.AbstractExpression URL
	{
		// Null when no URL expression is attached; ChildCollectionIsEmpty relies on that.
		get { return _url; }
	}

	/// <summary>
	/// Set the Expression of the URL property.
	/// </summary>
	public void SetURL(string value)
	{
		// Entry point for setting the URL from text through AbstractExpression.SetExpression; the
		// private SetURL taking an expression and a reason is a separate overload chosen by
		// argument count.
		AbstractExpression.SetExpression(this, URLPropertyDescriptor, value);
	}

	/// <summary>
	/// Return the Expression of the Width property.
	/// </summary>
	public ServiceStudio.Expressions.AbstractExpression Width
	{
		get { return _width; }
	}

	/// <summary>
	/// Set the Expression of the Width property.
	/// </summary>
	public void SetWidth(string value)
	{
		// Sets the Width expression from text, with the same overload split as SetURL.
		AbstractExpression.SetExpression(this, WidthPropertyDescriptor, value);
	}

	/// <summary>
	/// Return the Expression of the Height property.
	/// </summary>
	public ServiceStudio.Expressions.AbstractExpression Height
	{
		get { return _height; }
	}

	/// <summary>
	/// Set the Expression of the Height property.
	/// </summary>
	public void SetHeight(string value)
	{
		// Sets the Height expression from text, with the same overload split as SetURL.
		AbstractExpression.SetExpression(this, HeightPropertyDescriptor, value);
	}

	/// <summary>
	/// Returns an enumerable object with the collection metadata that point to the Expressions of this object.
	/// </summary>
	[System.Diagnostics.DebuggerNonUserCode]
	public sealed override IEnumerable<CollectionMetadata> Expressions
	{
		[System.Diagnostics.DebuggerStepThrough]
		get {
			// Same three slots and order as the last three entries of ChildCollections.
			yield return URLCollectionMetadata;
			yield return WidthCollectionMetadata;
			yield return HeightCollectionMetadata;
		}
	}

	/// <summary>
	/// Returns the Expression referenced by the <code>CollectionIndex</code> parameter.
	/// </summary>
	[System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerStepThrough]
	public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex)
	{
		// Maps a collection index to the attached expression, which may be null; other indexes go
		// to the base class.
		if (expressionIndex == URLPropertyDescriptor.CollectionIndex)
		{
			return URL;
		}
		if (expressionIndex == WidthPropertyDescriptor.CollectionIndex)
		{
			return Width;
		}
		if (expressionIndex == HeightPropertyDescriptor.CollectionIndex)
		{
			return Height;
		}
		return base.GetExpression(expressionIndex);
	}

	/// <summary>
	/// Called by child to add itself to this object. Do not call this method directly.
	/// </summary>
	[System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerStepThrough]
	protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
	{
		// Routes the child by the descriptor it is associated with. The slot must be empty first,
		// so attaching a second URL fails the MustNotBeSet check instead of replacing the first
		// one. The field is set before OnAfterChildAdded runs.
		var associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;
		if (associatedProperty == URLPropertyDescriptor)
		{
			URL.MustNotBeSet();
			SetURL(child, SetReason.PropertyChanged);
			OnAfterChildAdded(child);
			return;
		}
		if (associatedProperty == WidthPropertyDescriptor)
		{
			Width.MustNotBeSet();
			SetWidth(child, SetReason.PropertyChanged);
			OnAfterChildAdded(child);
			return;
		}
		if (associatedProperty == HeightPropertyDescriptor)
		{
			Height.MustNotBeSet();
			SetHeight(child, SetReason.PropertyChanged);
			OnAfterChildAdded(child);
			return;
		}
		base.AddExpression(child);
	}

	/// <summary>
	/// Called by child to remove itself from this object. Do not call this method directly.
	/// </summary>
	protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
	{
		// Mirror of AddExpression: the slot must currently be set, and it is cleared through the
		// same private setter, so the clear is recorded and may notify.
		var associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;
		if (associatedProperty == URLPropertyDescriptor)
		{
			URL.MustBeSet();
			SetURL(null, SetReason.PropertyChanged);
			return;
		}
		if (associatedProperty == WidthPropertyDescriptor)
		{
			Width.MustBeSet();
			SetWidth(null, SetReason.PropertyChanged);
			return;
		}
		if (associatedProperty == HeightPropertyDescriptor)
		{
			Height.MustBeSet();
			SetHeight(null, SetReason.PropertyChanged);
			return;
		}
		base.RemoveExpression(child);
	}

	/// <summary>
	/// Get the corresponding associated collection id in this object of the child.
	/// </summary>
	[System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerStepThrough]
	protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
	{
		// Gives the collection metadata for a child expression by its associated descriptor;
		// unmatched children go to the base class.
		var associatedProperty = child.AssociatedProperty.AsPropertyDescriptor;
		if(associatedProperty == URLPropertyDescriptor) {
			return URLCollectionMetadata;
		}
		if(associatedProperty == WidthPropertyDescriptor) {
			return WidthCollectionMetadata;
		}
		if(associatedProperty == HeightPropertyDescriptor) {
			return HeightCollectionMetadata;
		}
		return base.GetExpressionCollectionId(child);
	}
	/// <summary>
	/// Returns the expected type of an Expression.
	/// </summary>
	[System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerStepThrough]
	public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
	{
		// All three expressions accept any type here, so no type constraint comes from this widget
		// for URL, Width or Height.
		var associatedProperty = exprProperty.AsPropertyDescriptor;
		if(associatedProperty == URLPropertyDescriptor) {
			return RequiredTypes.Any;
		}
		if(associatedProperty == WidthPropertyDescriptor) {
			return RequiredTypes.Any;
		}
		if(associatedProperty == HeightPropertyDescriptor) {
			return RequiredTypes.Any;
		}
		return base.GetRequiredExpressionTypes(exprProperty);
	}

	#endregion

        // Default for Type, used when no image type has been chosen.
        public ImageType TypeDefaultValue { get { return ImageType.None; } }

        public EffectiveWidthType EffectiveWidthDefaultValue { get { return EffectiveWidthType.Variable; } }

        public EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get { return EffectiveMarginLeftType.Variable; } }
    }
}
}
