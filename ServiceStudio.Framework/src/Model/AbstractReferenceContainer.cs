/*
 * Keeps a reference container widget's layout and style settings, its Display expression, and two
 * child collections: child widgets and extended properties. Each public setter calls a private Set
 * method. That method returns early when the value is unchanged. Otherwise, under the write lock,
 * it calls CreateChangeField while the field still holds the old value, assigns the field, and
 * raises a property update. Both child collections start as empty sequences. They are replaced
 * with sequences owned by this container either during load or on the first AddChild, and adds and
 * removals raise collection updates afterwards. The descriptor list and the grid layout helper are
 * built on first read and then cached.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using ServiceStudio.Model;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public abstract partial class AbstractReferenceContainer : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, IContainerWidget, IObjectWithExtendedProperties, IGridChildWidgetWithHeight, ILegacyWidgetWithFormatting, IParent<AbstractReferenceTopLevelWidget>, IParent<ReferenceExtendedProperty>, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature
		{
            /// <summary>
            /// Every persisted field below carries the same attribute flags. Setters change them
            /// through CreateChangeField, but load-time setup assigns _childWidgets and
            /// _extendedProperties directly.
            /// </summary>
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected global::BridaNia.Model.Implementation.Enumerations.Align _align;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _style;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _width;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _marginLeft;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _marginTop;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _height;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected global::ServiceStudio.Expressions.AbstractExpression _display;

            /// <summary>
            /// A new container's left margin defaults to Auto.
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue => global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Auto;

			/// <summary>
			/// Filled by the GridLayout getter; InvalidateGridLayout sets it back to null so the
			/// next read builds a fresh helper.
			/// </summary>
			private AbstractGridLayoutHelper gridLayout;
			/// <summary>
			/// Holds the descriptor array built on the first read of Properties; nothing in this
			/// class resets it.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;

			/// <summary>
			/// Returns an empty sequence instead of null when TextResources or its Resources is
			/// null, so callers can enumerate without checks.
			/// </summary>
			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
			{
				get
				{
					IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
					return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
				}
			}

			/// <summary>
			/// The signature passes a Culture enum value, which is converted to a CultureInfo
			/// before the translation is written.
			/// </summary>
			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			}

			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				CreateOrUpdateTranslationBehavior(id, behavior);
			}

			/// <summary>
			/// The Align of this web widget, regardless of being a Structure or a ScreenTemplate.
			/// The semantics depends on the Kind of the widget.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.Align Align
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
			/// When the value equals _align, the method returns without taking the lock, recording
			/// a change or raising an update, so setting the same Align twice notifies once.
			/// </summary>
			private void SetAlign(BridaNia.Model.Implementation.Enumerations.Align value, SetReason reason)
			{
				if(_align != value)
				{
					EnterWriteLock();
					try
					{
						// Runs before the assignment so it sees the old value; the lock spans
						// change capture, assignment and notification together.
						Operations.CreateChangeField(this, _alignGetter, _alignSetter, AlignPropertyDescriptor.PropertyCSharpType);
						_align = value;
						OnPropertyUpdate(AlignPropertyMetadata);
					}
					finally
					{
						// Released in finally so an exception from change capture or from a
						// property-update handler does not leave the write lock held.
						ExitWriteLock();
					}
				}
			}

			/// <value>Align property's default value in the current platform</value>
			public BridaNia.Model.Implementation.Enumerations.Align AlignDefaultValue
			{
				get
				{
					
					return BridaNia.Model.Implementation.Enumerations.Align.Left;
				} 
			}

			/// <summary>
			/// The Style of this web widget, regardless of being a Structure or a ScreenTemplate.
			/// The semantics depends on the Kind of the widget.
			/// </summary>
			public string Style
			{
				get
				{
					return _style;
				}
				set
				{
					SetStyle(value, SetReason.PropertyChanged);
				}
			}

			private void SetStyle(string value, SetReason reason)
			{
				// The value is normalized before comparison, so an input that normalizes to the
				// stored string is treated as no change: nothing is locked, recorded or notified.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if(_style != value)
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

			/// <summary>
			/// Has no public setter. Text goes through SetDisplay(string), and expression children
			/// reach the field through AddExpression and RemoveExpression.
			/// </summary>
			public ServiceStudio.Expressions.AbstractExpression Display { get { return _display; } }

			/// <summary>
			/// Follows the same compare, lock, record and assign steps as the other setters, but
			/// notification is conditional.
			/// </summary>
			private void SetDisplay(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
			{
				if(_display != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _displayGetter, _displaySetter, DisplayPropertyDescriptor.PropertyCSharpType);
						_display = value;
						// SkipPropertyUpdate sees the new value, which is null when
						// RemoveExpression clears Display, so a removal may pass without a
						// property update.
						if(!SkipPropertyUpdate(value))
						{
							OnPropertyUpdate(DisplayPropertyMetadata);
						}
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// Hands the text to AbstractExpression.SetExpression with the Display descriptor
			/// rather than assigning _display here.
			/// </summary>
			public void SetDisplay(string value)
			{
				ServiceStudio.Expressions.AbstractExpression.SetExpression(this, DisplayPropertyDescriptor, value);
			}

			/// <summary>
			/// Width use an enhanced styling property
			/// </summary>
			public string Width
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

			private void SetWidth(string value, SetReason reason)
			{
				// Same normalization and no-change early return as Style; an empty or multi-line
				// input is compared only after normalization.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if(_width != value)
				{
					EnterWriteLock();
					try
					{
						// Each Set method passes its own getter, setter and descriptor type. A new
						// property copied from this pattern needs all three matched to its field,
						// or the recorded change would target the wrong field.
						Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
						_width = value;
						OnPropertyUpdate(WidthPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <summary>
			/// MarginLeft use an enhanced styling property
			/// </summary>
			public string MarginLeft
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

			private void SetMarginLeft(string value, SetReason reason)
			{
				// Normalized before comparison, like Width.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if(_marginLeft != value)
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

			/// <summary>
			/// MarginTop use an enhanced styling property
			/// </summary>
			public string MarginTop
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

			private void SetMarginTop(string value, SetReason reason)
			{
				// Normalized before comparison, like Width.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if(_marginTop != value)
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

			/// <summary>
			/// This value represents the effective width that is set or inherited. 
			/// This value will only be different from Inherited when the widget has DynamicWidthStyle as its original origin.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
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

			private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
			{
				// Enum values are compared directly with no normalization, so any distinct member
				// counts as a change.
				if(_effectiveWidth != value)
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

			/// <value>EffectiveWidth property's default value in the current platform</value>
			public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue
			{
				get
				{
					
					return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Inherited;
				} 
			}

			/// <summary>
			/// This value represents the effective marginLeft that is set or inherited. 
			/// This value will only be different from Inherited when the widget has DynamicMarginLeft as its original origin.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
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

			private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
			{
				// Same direct enum comparison as EffectiveWidth.
				if(_effectiveMarginLeft != value)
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
			/// Height use an enhanced styling property
			/// </summary>
			public string Height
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

			private void SetHeight(string value, SetReason reason)
			{
				// Normalized before comparison, like Width.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if(_height != value)
				{
					EnterWriteLock();
					try
					{
						Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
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
			/// Concrete containers supply their kind here. The sealed override below returns the
			/// same object as the top-level widget kind, so subclasses cannot report two different
			/// kinds.
			/// </summary>
			public abstract AbstractReferenceContainerKind AbstractReferenceContainerKind { get; }

			public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind { get { return AbstractReferenceContainerKind; } }

			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					// Built once per instance as the base descriptors followed by this class's
					// nine in the listed order. ToArray stores the result so later reads do not
					// rerun the concatenation.
					if(properties == null)
					{
						properties = base.Properties.Concat(new PropertyDescriptor[] {
							AlignPropertyDescriptor,
							StylePropertyDescriptor,
							DisplayPropertyDescriptor,
							WidthPropertyDescriptor,
							MarginLeftPropertyDescriptor,
							MarginTopPropertyDescriptor,
							EffectiveWidthPropertyDescriptor,
							EffectiveMarginLeftPropertyDescriptor,
							HeightPropertyDescriptor
						}).ToArray();
					}
					return properties;
				}
			}

			/// <summary>
			/// This class's nine names are checked before base, so a base descriptor with the same
			/// name as one of them would never be returned by this method.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				if(name == AlignPropertyDescriptor.Name) return AlignPropertyDescriptor;
				if(name == StylePropertyDescriptor.Name) return StylePropertyDescriptor;
				if(name == DisplayPropertyDescriptor.Name) return DisplayPropertyDescriptor;
				if(name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
				if(name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;
				if(name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;
				if(name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;
				if(name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;
				if(name == HeightPropertyDescriptor.Name) return HeightPropertyDescriptor;
				return base.GetPropertyByName(name);
			}

			/// <summary>
			/// Base validation runs first, so its messages precede these. Align, EffectiveWidth and
			/// EffectiveMarginLeft get no checks here.
			/// </summary>
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				StylePropertyDescriptor.Validate(this, addMessage);
				DisplayPropertyDescriptor.Validate(this, addMessage);
				// Width alone gets a minimum-value check against 0, run before its general value
				// check.
				WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
				WidthPropertyDescriptor.ValidateValue(this, addMessage);
				MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
				MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
				HeightPropertyDescriptor.ValidateValue(this, addMessage);
			}
			/// <summary>
			/// Always returns an empty sequence for this container.
			/// </summary>
			public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
			{
				return Enumerable.Empty<string>();
			} // GetBasicExtendedPropertiesPredefinedValues

			/// <summary>
			/// LINQ Cast converts each ReferenceExtendedProperty lazily as the sequence is
			/// enumerated.
			/// </summary>
			IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties { get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); } }

			CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata { get { return ExtendedPropertiesCollectionMetadata; } } 

			/// <summary>
			/// Combines MarginTop, MarginLeft and Width as flags; Height is not included.
			/// </summary>
			public Dimension SupportedGridDimensions { get { return Dimension.MarginTop | Dimension.MarginLeft | Dimension.Width; } }

			/// <summary>
			/// Throws on every read, so grid code must not ask this container for a Width default.
			/// </summary>
			public string WidthDefaultValue
			{
				get
				{
					throw new InvalidOperationException();
				}
			}

			public AbstractGridLayoutHelper GridLayout
			{
				get
				{
					// Created on first read from this container and reused until
					// InvalidateGridLayout clears it.
					if(gridLayout == null)
					{
						gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
					}
					return gridLayout;
				}
			}

			public void InvalidateGridLayout() 
			{ 
				gridLayout = null; 
			}

			public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
			{
				get
				{
					return _extendedProperties;
				}
				// Within this class, only AddChild assigns it, passing the result of Initialize.
				// CreateChangeField runs only when the reference differs, and no property update
				// is raised here; AddChild raises the collection update instead.
				private set
				{
					if(_extendedProperties != value)
					{
						Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
						_extendedProperties = value;
					}
				}
			}


			public ISSSequence<AbstractReferenceTopLevelWidget> ChildWidgets
			{
				get
				{
					return _childWidgets;
				}
				// Same rules as the ExtendedProperties setter, used by the child-widget AddChild.
				private set
				{
					if(_childWidgets != value)
					{
						Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
						_childWidgets = value;
					}
				}
			}

			/// <summary>
			/// Match.ForeignObject is cast to this type, so the matched object must also be a
			/// container of this type or the cast throws. Each sequence is reordered only if the
			/// match does not skip it and it is not null. ChildMoved is raised only when
			/// MergeOrderWith returns true.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				AbstractReferenceContainer otherObject = (AbstractReferenceContainer)Match.ForeignObject;
				if(!Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null)
				{
					if(ChildWidgets.MergeOrderWith(otherObject.ChildWidgets))
					{
						OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
					}
				}
				if(!Match.SkipProperty(CollectionIndex.ExtendedProperties) && ExtendedProperties != null)
				{
					if(ExtendedProperties.MergeOrderWith(otherObject.ExtendedProperties))
					{
						OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
					}
				}
			}

			/// <summary>
			/// Display has no case label because a case label must be a constant and its index
			/// comes from the descriptor, so it is tested in the default branch. Unmatched indexes
			/// and kinds fall through to base.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch (collectionIndex)
				{
					// Accepts only the single ReferenceExtendedProperty kind instance, compared by
					// reference, and only when that kind allows this container.
					case CollectionIndex.ExtendedProperties:
						return 
							childKind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance
							&& childKind.IsAllowedIn(this)
							;
					// Accepts any top-level widget kind, subject to IsAllowedIn.
					case CollectionIndex.ChildWidgets:
						return 
							childKind is AbstractReferenceTopLevelWidgetKind
							&& childKind.IsAllowedIn(this)
							;
					default:
						if(collectionIndex == DisplayPropertyDescriptor.CollectionIndex)
						{
							return 
								childKind is AbstractExpressionKind
								&& childKind.IsAllowedIn(this)
								;
						}
						break;
				}

				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			/// <summary>
			/// Display has no stored collection; a sequence is built from the single expression on
			/// each call.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.ChildWidgets:
						return _childWidgets;
					case CollectionIndex.ExtendedProperties:
						return _extendedProperties;
					default:
						if (collectionIndex == DisplayPropertyDescriptor.CollectionIndex)
						{
							return Display.ToSSSequence();
						}
						break;
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			/// <summary>
			/// Replaces the empty placeholder with a sequence owned by this container and sized for
			/// loading. Items already present must all come from the system structure; they are
			/// carried over first. For example, 2 system widgets and a capacity of 5 give a
			/// sequence sized 7 that starts with those 2.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.ChildWidgets:
						// With the feature flag on, a sequence that is not read-only is tolerated
						// when the index may hold system objects. Otherwise the debug check
						// requires the placeholder to still be read-only.
						if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						{
							DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
						}
						else
						{
							DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
						}
						if(_childWidgets.IsEmpty())
						{
							_childWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
						}
						else
						{
							DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));
							var existing = _childWidgets;
							_childWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + existing.Count);
							_childWidgets.AddAll(existing);
						}
						break;
					case CollectionIndex.ExtendedProperties:
						if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
						{
							DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
						}
						else
						{
							DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
						}
						if(_extendedProperties.IsEmpty())
						{
							_extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
						}
						else
						{
							DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));
							var existing = _extendedProperties;
							_extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + existing.Count);
							_extendedProperties.AddAll(existing);
						}
						break;
					default:
						base.InitializeCollectionDuringLoad(collectionIndex, capacity);
						break;
				}
			}

			/// <summary>
			/// The two sequences report through IsEmpty; Display counts as empty only when the
			/// expression is null.
			/// </summary>
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.ChildWidgets:
						return ChildWidgets.IsEmpty();
					case CollectionIndex.ExtendedProperties:
						return ExtendedProperties.IsEmpty();
					default:
						if (collectionIndex == DisplayPropertyDescriptor.CollectionIndex)
						{
							return Display == null;
						}
						break;
				}

				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			/// <summary>
			/// Inside DoModelChangeAffectingScopeCaches, the result of Initialize is assigned back
			/// through the private setter, and AndCheckResult asserts that Add succeeded. The add
			/// hook runs before the ChildCreated update, and both run after the change block.
			/// </summary>
			void IParent<AbstractReferenceTopLevelWidget>.AddChild(AbstractReferenceTopLevelWidget child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
					DebugExtensions.AndCheckResult(ChildWidgets.Add(child));
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
			}
			/// <summary>
			/// The index is read before removal because OnAfterChildRemoved receives it. The
			/// lazy-loading flag is always false here. The ChildDeleted update is raised before the
			/// hook, the reverse of AddChild's order.
			/// </summary>
			void IParent<AbstractReferenceTopLevelWidget>.RemoveChild(AbstractReferenceTopLevelWidget child)
			{
				int indexInParent = DebugExtensions.AndCheckResult(ChildWidgets.IndexOf(child));
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					ChildWidgets.RemoveAt(indexInParent);
				});
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}
			/// <summary>
			/// A change inside a child is raised here as a ChildUpdated collection update that
			/// carries the original metadata, its owner and the change-tracking flag, and then the
			/// child hook runs.
			/// </summary>
			void IParent<AbstractReferenceTopLevelWidget>.OnChildUpdate(AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			CollectionMetadata IParent<AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(AbstractReferenceTopLevelWidget child)
			{
				return ChildWidgetsCollectionMetadata;
			}
			ISSCollection<AbstractReferenceTopLevelWidget> IParent<AbstractReferenceTopLevelWidget>.GetChildCollection(AbstractReferenceTopLevelWidget child)
			{
				return ChildWidgets;
			}
			/// <summary>
			/// Same steps as the child-widget AddChild, applied to the extended-property sequence.
			/// </summary>
			void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading)
			{
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					ExtendedProperties = ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata);
					DebugExtensions.AndCheckResult(ExtendedProperties.Add(child));
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
			}
			/// <summary>
			/// Same index-first removal and notification order as the child-widget RemoveChild.
			/// </summary>
			void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child)
			{
				int indexInParent = DebugExtensions.AndCheckResult(ExtendedProperties.IndexOf(child));
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					ExtendedProperties.RemoveAt(indexInParent);
				});
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}
			void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child)
			{
				return ExtendedPropertiesCollectionMetadata;
			}
			ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child)
			{
				return ExtendedProperties;
			}
			/// <summary>
			/// Any top-level widget kind maps to ChildWidgets, while only the exact
			/// ReferenceExtendedProperty kind instance maps to ExtendedProperties; everything else
			/// goes to base.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if(kind is AbstractReferenceTopLevelWidgetKind)
				{
					return ChildWidgetsCollectionMetadata;
				}
				if(kind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance)
				{
					return ExtendedPropertiesCollectionMetadata;
				}
				return base.GetChildCollectionMetadataForKind(kind);
			}

			/// <summary>
			/// Yields Display as the one expression collection this override lists.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Expressions { get { yield return DisplayCollectionMetadata; } }
			public override ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex)
			{
				if (expressionIndex == DisplayPropertyDescriptor.CollectionIndex)
				{
					return this.Display;
				}

				return base.GetExpression(expressionIndex);
			}
			
			/// <summary>
			/// The child is matched by its associated descriptor, and Display must be unset
			/// beforehand. The field is set through SetDisplay, so the change is captured, and the
			/// add hook runs after that.
			/// </summary>
			protected override void AddExpression(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == DisplayPropertyDescriptor)
				{
					DebugExtensions.MustNotBeSet(Display);
					SetDisplay(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
					return;
				}
				base.AddExpression(child);
			}
			
			/// <summary>
			/// Display must be set beforehand. It is cleared through SetDisplay(null), so the
			/// change is captured, and no removal hook runs for Display, unlike the add path.
			/// </summary>
			protected override void RemoveExpression(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == DisplayPropertyDescriptor)
				{
					DebugExtensions.MustBeSet(Display);
					SetDisplay(null, SetReason.PropertyChanged);
					return;
				}
				base.RemoveExpression(child);
			}
			
			protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == DisplayPropertyDescriptor)
				{
					return DisplayCollectionMetadata;
				}
				return base.GetExpressionCollectionId(child);
			}

			/// <summary>
			/// Display accepts an expression of any type; other expression properties defer to
			/// base.
			/// </summary>
			public override RequiredTypes GetRequiredExpressionTypes(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
			{
				if (exprProperty.AsPropertyDescriptor == DisplayPropertyDescriptor)
				{
					return RequiredTypes.Any;
				}
				return base.GetRequiredExpressionTypes(exprProperty);
			}
		}
	}}
