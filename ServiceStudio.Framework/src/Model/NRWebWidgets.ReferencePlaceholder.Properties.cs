/*
 * Holds the editable layout state of a placeholder widget that sits at the top level of a
 * referenced block, along with its two child collections: child widgets and extended properties.
 * Each public property setter passes the value to a private Set method with
 * SetReason.PropertyChanged. That method normalizes strings, ignores unchanged values, and under
 * the write lock records an undo change before storing the value and raising OnPropertyUpdate. The
 * rest of the class answers the generic model machinery: which property descriptors exist and how
 * they validate, and which collections can hold which child kinds. It also covers how collections
 * are created during load, how their order is merged against a matched foreign object, and how
 * children are added and removed through IParent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;


using BridaNia.Model.Concurrency;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.UserSettings;

using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Expressions;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.ExpressionParser;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{
		
		/// <summary>
		/// This class represents the top level web widget placeholder of a referenced web block.
		/// </summary>
		public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IPlaceholder, IClientPlaceholderWidget, IPlaceholderWidget, IObjectWithExtendedProperties, IGridChildWidgetWithHeight, IObjectWithDescription, IObjectWithWritableName, IAbstractNRWebWidget, IAbstractWebWidget, IReferencePlaceholder, IParent<AbstractReferenceTopLevelWidget>
		{
			private EffectiveMarginLeftType _effectiveMarginLeft;
			private string _height;
			/// <summary>
			/// Both collections start as a shared empty sequence; InitializeCollectionDuringLoad or
			/// AddChild replaces it with a sequence owned by this widget before any child is
			/// stored.
			/// </summary>
			private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
			private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
			/// <summary>
			/// Cache for the Properties getter; it stays null until the first read builds the
			/// array.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
		
			/// <summary>
			/// The value is normalized by StringUtils.FixEmptyStringAndRemoveNewLines before the
			/// comparison, so both the equality test and the stored value use the normalized form;
			/// an input that normalizes to the current value does nothing.
			/// </summary>
			private void SetMarginLeft(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_marginLeft != value)
				{
					// The lock is taken only when a change will happen, so setting the same value
					// twice records no undo step and raises no update.
					EnterWriteLock();
					try
					{
						// The change is recorded with getter and setter delegates before the field
						// is overwritten, so at the moment of recording the getter still reads the
						// old value.
						Operations.CreateChangeField<ReferencePlaceholder, string>(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);

						_marginLeft = value;
						OnPropertyUpdate(MarginLeftPropertyMetadata);
					}
					finally
					{
						// Released in finally so the lock is freed even if the undo recording or
						// the property update notification throws.
						ExitWriteLock();
					}
				}
			}
		
			/// <summary>
			/// Same sequence as SetMarginLeft: normalize, compare, lock, record undo change,
			/// assign, notify.
			/// </summary>
			private void SetMarginTop(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_marginTop != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<ReferencePlaceholder, string>(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);

						_marginTop = value;
						OnPropertyUpdate(MarginTopPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
		
			/// <summary>
			/// Enum values need no normalization, so the comparison is made directly on the
			/// incoming value.
			/// </summary>
			private void SetEffectiveWidth(EffectiveWidthType value, SetReason reason)
			{
				if (_effectiveWidth != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<ReferencePlaceholder, EffectiveWidthType>(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);

						_effectiveWidth = value;
						OnPropertyUpdate(EffectiveWidthPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
		
			private void SetEffectiveMarginLeft(EffectiveMarginLeftType value, SetReason reason)
			{
				if (_effectiveMarginLeft != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<ReferencePlaceholder, EffectiveMarginLeftType>(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);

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
			/// Height follows the string pattern: it is normalized first, so only a value that
			/// differs after normalization is stored and reported through HeightPropertyMetadata.
			/// </summary>
			private void SetHeight(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_height != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<ReferencePlaceholder, string>(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);

						_height = value;
						OnPropertyUpdate(HeightPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
		
			/// <summary>
			/// The comparison uses the ObjectKey inequality operator; only when it reports a
			/// difference is an undo change recorded and OriginalKeyPropertyMetadata raised.
			/// </summary>
			private void SetOriginalKey(ObjectKey value, SetReason reason)
			{
				if (_originalKey != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField<ReferencePlaceholder, ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);

						_originalKey = value;
						OnPropertyUpdate(OriginalKeyPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}
		
			/// <summary>
			/// Gets the Name.
			/// </summary>
			public override sealed String Name
			{
				get
				{
					return _name;
				}
			}
			
			/// <summary>
			/// Sets the Name value.
			/// </summary>
			public void SetName(String value)
			{
				// Uses the same PropertyChanged reason as every property setter in this class.
				SetName(value, SetReason.PropertyChanged);
			}
		
			/// <summary>
			/// Gets or sets this widget description.
			/// </summary>
			public String Description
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
			/// <summary>
			/// Gets or sets the Align.
			/// </summary>
			public Align Align
			{
				get
				{
					return _align;
				}
				set
				{
					SetAlign(value, SetReason.PropertyChanged);
				}
			}
			/// <summary>
			/// Gets or sets this widget width.
			/// </summary>
			public String Width
			{
				get
				{
					return _width;
				}
				set
				{
					SetWidth(value, SetReason.PropertyChanged);
				}
			}
			/// <summary>
			/// Gets or sets the MarginLeft.
			/// </summary>
			public String MarginLeft
			{
				get
				{
					return _marginLeft;
				}
				set
				{
					SetMarginLeft(value, SetReason.PropertyChanged);
				}
			}
			/// <summary>
			/// Gets or sets the MarginTop.
			/// </summary>
			public String MarginTop
			{
				get
				{
					return _marginTop;
				}
				set
				{
					SetMarginTop(value, SetReason.PropertyChanged);
				}
			}
			/// <summary>
			/// Indicates the actual effective value of the widget 'width' property.
			/// </summary>
			public EffectiveWidthType EffectiveWidth
			{
				get
				{
					return _effectiveWidth;
				}
				set
				{
					SetEffectiveWidth(value, SetReason.PropertyChanged);
				}
			}
			/// <summary>
			/// Indicates the actual effective value of the widget 'margin-left' property.
			/// </summary>
			public EffectiveMarginLeftType EffectiveMarginLeft
			{
				get
				{
					return _effectiveMarginLeft;
				}
				set
				{
					SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
				}
			}
			/// <summary>
			/// Gets the height of this widget.
			/// </summary>
			public String Height
			{
				get
				{
					return _height;
				}
				set
				{
					SetHeight(value, SetReason.PropertyChanged);
				}
			}
			/// <summary>
			/// Gets the key of the original object of this widget.
			/// </summary>
			public ObjectKey OriginalKey
			{
				get
				{
					return _originalKey;
				}
				set
				{
					SetOriginalKey(value, SetReason.PropertyChanged);
				}
			}
		
			public override bool IsMergeUnit
			{
				get
				{
					return false;
				}
			}
		
			public override bool SupportsReplace
			{
				get
				{
					return false;
				}
			}
		
			/// <summary>
			/// Double dispatch: the call binds to the visitor overload for ReferencePlaceholder, so
			/// visitors see the concrete type.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}
		
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
		
			[System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
		
			/// <summary>
			/// The list is built once: the base descriptors come first, followed by the eleven
			/// descriptors of this widget in a fixed order. ToArray materializes it so later reads
			/// do not re-run the Concat.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					if (properties == null)
					{
						properties = base.Properties
							.Concat(new PropertyDescriptor[]
							{
								NamePropertyDescriptor, DescriptionPropertyDescriptor, AlignPropertyDescriptor, StylePropertyDescriptor, WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor, HeightPropertyDescriptor, OriginalKeyPropertyDescriptor
							})
							.ToArray();
					}
					return properties;
				}
			}
		
		
			/// <summary>
			/// Checks this widget's own descriptors in the same order as Properties and falls back
			/// to the base lookup for any other name, so an inherited descriptor is found only when
			/// no local descriptor has that name.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
				if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
				if (name == AlignPropertyDescriptor.Name) return AlignPropertyDescriptor;
				if (name == StylePropertyDescriptor.Name) return StylePropertyDescriptor;
				if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
				if (name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;
				if (name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;
				if (name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;
				if (name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;
				if (name == HeightPropertyDescriptor.Name) return HeightPropertyDescriptor;
				if (name == OriginalKeyPropertyDescriptor.Name) return OriginalKeyPropertyDescriptor;
				return base.GetPropertyByName(name);
			}
		
			/// <summary>
			/// Base rules run first, then each local rule reports through addMessage. Description
			/// is capped at 2000 characters, Width has a minimum of 0 and is also value-checked,
			/// the margins and Height are value-checked, and OriginalKey must be set.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
				StylePropertyDescriptor.Validate(this, addMessage);
				WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
				WidthPropertyDescriptor.ValidateValue(this, addMessage);
				MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
				MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
				HeightPropertyDescriptor.ValidateValue(this, addMessage);
				OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
			}
		
			/// <summary>
			/// This widget offers no predefined extended property values, so the result is always
			/// an empty sequence.
			/// </summary>
			public System.Collections.Generic.IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
			{
				return Enumerable.Empty<string>();
			}
		
			/// <summary>
			/// Exposes the typed collection through the interface as the base extended property
			/// type; the Cast is lazy and reads the current collection each time it is enumerated.
			/// </summary>
			System.Collections.Generic.IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
			{
				get
				{
					return this.ExtendedProperties.Cast<AbstractExtendedProperty>();
				}
			}
		
			CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
			{
				get
				{
					return ExtendedPropertiesCollectionMetadata;
				}
			}
		
			/// <summary>
			/// Height is not part of the grid dimensions; only width and the left and top margins
			/// take part in grid layout.
			/// </summary>
			public Dimension SupportedGridDimensions
			{
				get
				{
					return Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop;
				}
			}
			
			/// <summary>
			/// Reading this always throws InvalidOperationException, so code that works with grid
			/// widgets must not ask this widget for a default width.
			/// </summary>
			public String WidthDefaultValue
			{
				get
				{
					throw new InvalidOperationException();
				}
			}
			
			/// <summary>
			/// Lazily created helper, rebuilt on the next GridLayout read after
			/// InvalidateGridLayout sets it back to null.
			/// </summary>
			private AbstractGridLayoutHelper gridLayout;
			
			public AbstractGridLayoutHelper GridLayout
			{
				get
				{
					if (gridLayout == null)
					{
						gridLayout = AbstractGridLayoutHelper.CreateInstance((IAbstractWebWidget)this);
					}
					return gridLayout;
				}
			}
			
			public void InvalidateGridLayout()
			{
				gridLayout = null;
			}
		
			/// <summary>
			/// Maps a requested child type to the collections whose subtree may contain it. For
			/// IIntermediateObject, ExtendedProperties is yielded before ChildWidgets; for
			/// IReferenceElement the order is reversed. Compared with the Directly variant, this
			/// one also answers IObjectWithDefaultValue and adds ChildWidgets for
			/// IIntermediateObject, because matching objects can sit deeper inside child widgets.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IClientPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ICustomObject))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIfWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ReferenceCustomWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else
				{
					// Unlisted types yield nothing after this check. As an iterator, the method
					// only runs the check when the result is enumerated, not when it is called.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
					yield break;
				}
			}
		
			/// <summary>
			/// Only collections that hold the type as an immediate child are listed. For example,
			/// IIntermediateObject yields only ExtendedProperties, and IObjectWithDefaultValue
			/// falls to the final branch and yields nothing.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IClientPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ICustomObject))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIfWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IUserVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ReferenceCustomWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
				}
				else
				{
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
					yield break;
				}
			}
			
			/// <summary>
			/// The widget extended properties.
			/// </summary>
			public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
			{
				get
				{
					return _extendedProperties;
				}
				// The private setter records an undo change only when a different sequence
				// instance is assigned; it raises no property update, since collection
				// notifications are sent by the callers.
				private set
				{
					if(_extendedProperties != value)
					{
						Operations.CreateChangeField<ReferencePlaceholder, ISSSequence<ReferenceExtendedProperty>>(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
						_extendedProperties = value;
					}
				}
			}
		
			/// <summary>
			/// Contains this widget's child widgets.
			/// </summary>
			public ISSSequence<AbstractReferenceTopLevelWidget> ChildWidgets
			{
				get
				{
					return _childWidgets;
				}
				// Assigning the same sequence instance is a no-op, so AddChild's reassignment
				// after Initialize only records an undo step when Initialize returns a new
				// sequence.
				private set
				{
					if(_childWidgets != value)
					{
						Operations.CreateChangeField<ReferencePlaceholder, ISSSequence<AbstractReferenceTopLevelWidget>>(this, _childWidgetsGetter, _childWidgetsSetter);
						_childWidgets = value;
					}
				}
			}
			
			/// <summary>
			/// Runs after base merging. It casts the matched foreign object to
			/// ReferencePlaceholder, which throws InvalidCastException if the match is of another
			/// type. Each collection that is not skipped by the match and is non-null reorders
			/// itself after the foreign one, and a ChildMoved update is raised only when
			/// MergeOrderWith reports a change.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				ReferencePlaceholder otherObject = (ReferencePlaceholder)(object)this.Match.ForeignObject;
				if (!this.Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null)
				{
					if (ChildWidgets.MergeOrderWith(otherObject.ChildWidgets))
					{
						OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
					}
				}
				if (!this.Match.SkipProperty(CollectionIndex.ExtendedProperties) && ExtendedProperties != null)
				{
					if (this.ExtendedProperties.MergeOrderWith(otherObject.ExtendedProperties))
					{
						OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
					}
				}
			}
		
			/// <summary>
			/// Fixed enumeration order: text resources, child widgets, extended properties, then
			/// style.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return StyleCollectionMetadata;
				}
			}
		
			/// <summary>
			/// ExtendedProperties accepts only the single ReferenceExtendedProperty kind instance,
			/// while ChildWidgets accepts any top-level reference widget kind; both also require
			/// IsAllowedIn to approve this parent.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.ExtendedProperties: return childKind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.ChildWidgets: return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);
					default:
						// The style collection index is read from its descriptor rather than being
						// a constant, so it cannot be a case label and is tested here instead.
						if (collectionIndex == StylePropertyDescriptor.CollectionIndex) return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
						return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}
			
			/// <summary>
			/// skipUnloadedObjects only matters for the base lookup; the two local collections are
			/// returned as they are, and the style collection is built from the Style value.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.ExtendedProperties: return _extendedProperties;
					case CollectionIndex.ChildWidgets: return _childWidgets;
					default:
						if (collectionIndex == StylePropertyDescriptor.CollectionIndex) return Style.ToSSSequence<AbstractExpression>();
						return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}
		
			/// <summary>
			/// Called while loading to give a collection its final sequence. The current sequence
			/// must still be read-only, unless the feature flag allows collections that may contain
			/// system objects. An empty collection is replaced by one with the requested capacity.
			/// Otherwise every existing entry must come from system structure and is carried over
			/// first, for example 2 existing children with capacity 5 give a sequence of capacity 7
			/// holding those 2.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.ExtendedProperties:
						if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						{
							_extendedProperties.IsReadOnly.MustBeTrue();
						}
						else
						{
							(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
						}
				
				
						if (_extendedProperties.IsEmpty())
						{
							_extendedProperties = this.CreateSSSequence<ReferenceExtendedProperty>(ExtendedPropertiesCollectionMetadata, capacity);
						}
						else
						{
							_extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
							var oldChildren = _extendedProperties;
							_extendedProperties = this.CreateSSSequence<ReferenceExtendedProperty>(ExtendedPropertiesCollectionMetadata, capacity + oldChildren.Count);
							_extendedProperties.AddAll(oldChildren);
						}
						// Returning here keeps the base class from also initializing a collection
						// this class owns; only other indexes reach the base call.
						return;
					case CollectionIndex.ChildWidgets:
						if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						{
							_childWidgets.IsReadOnly.MustBeTrue();
						}
						else
						{
							(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
						}
				
				
						if (_childWidgets.IsEmpty())
						{
							_childWidgets = this.CreateSSSequence<AbstractReferenceTopLevelWidget>(ChildWidgetsCollectionMetadata, capacity);
						}
						else
						{
							_childWidgets.All(x => x.FromSystemStructure).MustBeTrue();
							var oldChildren = _childWidgets;
							_childWidgets = this.CreateSSSequence<AbstractReferenceTopLevelWidget>(ChildWidgetsCollectionMetadata, capacity + oldChildren.Count);
							_childWidgets.AddAll(oldChildren);
						}
						return;
				}
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			
			/// <summary>
			/// The style collection counts as empty exactly when Style is null; the two local
			/// collections report their own emptiness.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.ExtendedProperties: return this.ExtendedProperties.IsEmpty();
					case CollectionIndex.ChildWidgets: return ChildWidgets.IsEmpty();
					default:
						if (collectionIndex == StylePropertyDescriptor.CollectionIndex) return Style == null;
						return base.ChildCollectionIsEmpty(collectionIndex);
				}
			}
			
			
			/// <summary>
			/// The sequence is initialized and the child added inside
			/// DoModelChangeAffectingScopeCaches, passing through isLazyLoading. AndCheckResult
			/// asserts the Add succeeded. The after-add hook and the ChildCreated update run only
			/// after the model change has finished.
			/// </summary>
			void IParent<AbstractReferenceTopLevelWidget>.AddChild(AbstractReferenceTopLevelWidget child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
					ChildWidgets.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
			}
			
			/// <summary>
			/// The index is found and checked before removal, so OnAfterChildRemoved receives the
			/// position the child held. Removal always passes isLazyLoading as false, and
			/// ChildDeleted is raised before the after-remove hook.
			/// </summary>
			void IParent<AbstractReferenceTopLevelWidget>.RemoveChild(AbstractReferenceTopLevelWidget child)
			{
				var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
				{
					ChildWidgets.RemoveAt(indexInParent);
				});
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}
		
		}
	}
}
