/*
 * Implements a generic placeholder widget and exposes its fields through several BridaNia
 * interfaces. Most of the explicit interface members forward to the public properties, and they
 * cast between two enumeration namespaces that are expected to share values. Every public setter
 * calls a private SetX method with SetReason.PropertyChanged. Each SetX normalizes string input
 * and returns early if the value is unchanged. Otherwise it takes the write lock, registers an
 * undo change-field operation, assigns the field and raises a property update, in that order. The
 * property-descriptor list and the grid layout helper are both built lazily and cached; only the
 * grid layout cache can be reset.
 */
#pragma warning disable 108

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.API;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Enumerations;
using ServiceStudio.Serialization;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Verify;
using ServiceStudio.Undo;
using ServiceStudio.Expressions;
using SSOperations = ServiceStudio.Undo.Operations;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using Align = BridaNia.Model.Enumerations.Align;
using EffectiveMarginLeftType = BridaNia.Model.Enumerations.EffectiveMarginLeftType;
using EffectiveWidthType = BridaNia.Model.Enumerations.EffectiveWidthType;
using IWidget = BridaNia.Model.UI.IWidget;
using IMetadata = BridaNia.Model.IMetadata;
using Culture = BridaNia.Model.Enumerations.Culture;
using TranslationBehavior = BridaNia.Model.Enumerations.TranslationBehavior;

namespace ServiceStudio.Model
{
	partial class NRWebWidgets
	{
		/// <summary>
		/// Represents a generic widget placeholder.
		/// </summary>
		public sealed partial class Placeholder : AbstractTopLevelWidget, IClientPlaceholderWidget
		{
			/// <summary>
			/// Cache for the Properties getter. It stays null until the first read, and nothing in
			/// this class clears it afterwards.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			#region IWidget
			/// <inheritdoc />
			BridaNia.Model.ISequence<IMetadata> IWidget.Metadata
			{
				// Each read builds a new wrapper whose lambda reads Metadata when the sequence is
				// used, so callers see the current metadata and not a snapshot. The c => c
				// conversion works because each AbstractMetadata is already an IMetadata.
				get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
			}

			/// <inheritdoc />
			T IWidget.CreateMetadata<T>(string name, string managedBy)
			{
				// Passes a null key, so no key is given for the new metadata; the placeholder is
				// passed as the owner, along with the given name and managedBy.
				return ModelFactory.Create<T>(this, key: null, name: name, managedBy);
			}
			#endregion

			#region IWidgetSignature
			/// <summary>
			/// A null TextResources yields an empty sequence, so callers of the interface never get
			/// null.
			/// </summary>
			IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
			{
				// The interface hands over a BridaNia Culture value; it is turned into a
				// CultureInfo before the class's own translation method is called.
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
			{
				CreateOrUpdateTranslationBehavior(id, behavior);
			}
			#endregion

			#region IMobileWidget
			#endregion

			#region IPlaceholderWidget
			/// <inheritdoc />
			Align BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.Align
			{
				// These are plain numeric casts between two distinct Align enums. They are only
				// correct while both enums give each member the same underlying value; no range
				// check is done, so an unmatched value passes through unchanged.
				get { return (BridaNia.Model.Enumerations.Align)Align; }
				set { Align = (BridaNia.Model.Implementation.Enumerations.Align)value; }
			}

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.Description
			{
				get { return Description; }
				set { Description = value; }
			}

			/// <inheritdoc />
			EffectiveMarginLeftType BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.EffectiveMarginLeft
			{
				// Same numeric cast rule as Align: both EffectiveMarginLeftType enums must keep
				// matching underlying values.
				get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; }
				set { EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value; }
			}

			/// <inheritdoc />
			EffectiveWidthType BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.EffectiveWidth
			{
				// Same numeric cast rule for the two EffectiveWidthType enums.
				get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; }
				set { EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; }
			}

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.Height
			{
				get { return Height; }
				set { Height = value; }
			}

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.MarginLeft
			{
				get { return MarginLeft; }
				set { MarginLeft = value; }
			}

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.MarginTop
			{
				get { return MarginTop; }
				set { MarginTop = value; }
			}

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.Name
			{
				get { return Name; }
				// Setting Name through the interface goes through SetName, which can rename the
				// value to avoid a clash. A value read back can therefore differ from the one
				// written.
				set { SetName(value); }
			}

			/// <inheritdoc />
			BridaNia.Model.IExpression BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.StyleClasses => Style;

			void BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.SetStyleClasses(string value)
			{
				SetStyle(value);
			}

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.Width
			{
				get { return Width; }
				set { Width = value; }
			}

			/// <inheritdoc />
			BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.Events
			{
				// As with Metadata, each read wraps ExtendedEvents lazily through a lambda, so the
				// sequence reflects later additions and removals.
				get { return new SequenceOfModelObjects<BridaNia.Model.UI.Mobile.Events.IEvent, ExtendedEvent>(() => ExtendedEvents, c => c); }
			}

			/// <inheritdoc />
			BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.ExtendedProperties
			{
				get { return new SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c); }
			}

			/// <inheritdoc />
			BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget> BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.Widgets
			{
				// Child widgets are typed here as AbstractTopLevelWidget and exposed as
				// IMobileWidget through the identity conversion.
				get { return new SequenceOfModelObjects<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, AbstractTopLevelWidget>(() => ChildWidgets, c => c); }
			}

			/// <inheritdoc />
			BridaNia.Model.UI.Mobile.Events.IEvent BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.CreateEvent()
			{
				// The new event gets this placeholder as its constructor argument.
				return new ExtendedEvent(this);
			}

			/// <inheritdoc />
			BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.CreateExtendedProperty()
			{
				return new ExtendedProperty(this);
			}

			/// <inheritdoc />
			T BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget.CreateWidget<T>(string name, BridaNia.Model.IKey key)
			{
				// The interface key is converted with ToObjectKey before ModelFactory creates the
				// child widget under this placeholder.
				return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
			}
			#endregion

			#region IPlaceholderWidgetSignature

			/// <inheritdoc />
			BridaNia.Model.Enumerations.Align BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.Align => (BridaNia.Model.Enumerations.Align)Align;

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.Description => Description;

			/// <inheritdoc />
			BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;

			/// <inheritdoc />
			BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.Height => Height;

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.MarginLeft => MarginLeft;

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.MarginTop => MarginTop;

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.Name => Name;

			/// <inheritdoc />
			BridaNia.Model.IExpression BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.StyleClasses => Style;

			/// <inheritdoc />
			string BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.Width => Width;

			/// <inheritdoc />
			IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();

			/// <inheritdoc />
			IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature.Widgets => ChildWidgets.OfType<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature>();
			#endregion

			#region AbstractTopLevelWidget

			/// <inheritdoc />
			public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind => AbstractTopLevelWidgetKind<global::ServiceStudio.Model.NRWebWidgets.Placeholder.Kind>.Instance;

			/// <summary>
			/// Shared path for every name change. It normalizes the value, resolves clashes only
			/// for user edits, notifies listeners of the rename, records undo, assigns the field
			/// and raises the update, all under the write lock.
			/// </summary>
			private void SetName(string value, SetReason reason)
			{
				// Fixes empty strings and strips newlines, so a name is always a single line.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (reason == SetReason.PropertyChanged)
				{
					// Clash resolution runs only for SetReason.PropertyChanged. Other reasons keep
					// the value as given, even if it collides with another name.
					value = NameClash(this, value);
				}

				// The comparison uses the normalized and de-clashed value. If it matches the
				// current name, no lock is taken, no undo entry is made and no event is raised.
				if (this._name != value)
				{
					EnterWriteLock();
					try
					{
						// The owner's SkipOnBeforeNameChange flag can suppress the before-change
						// callback, while the assignment and the undo entry still happen.
						if (!OwnerESpace.SkipOnBeforeNameChange)
						{
							// This runs before the field is assigned, so this.Name still returns
							// the old name and both the old and new names reach the callback.
							CallOnBeforeNameChange(this.Name, value, reason);
						}
						// The change-field operation is registered before the assignment, so the
						// getter it receives still reads the old value.
						SSOperations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
						this._name = value;
						this.OnPropertyUpdate(NamePropertyMetadata);
					}
					finally
					{
						// The finally block releases the lock even if the callback or the undo
						// registration throws; in that case the field may be left unchanged.
						ExitWriteLock();
					}
				}
			}

			private void SetDescription(string value, SetReason reason)
			{
				// Unlike the other string setters, this one normalizes newlines instead of
				// removing them, so a description can span several lines.
				value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

				if (this._description != value)
				{
					EnterWriteLock();
					try
					{
						SSOperations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
						this._description = value;
						this.OnPropertyUpdate(DescriptionPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetAlign(BridaNia.Model.Implementation.Enumerations.Align value, SetReason reason)
			{

				// Enum values are compared directly, with no normalization step.
				if (this._align != value)
				{
					EnterWriteLock();
					try
					{
						SSOperations.CreateChangeField(this, _alignGetter, _alignSetter, AlignPropertyDescriptor.PropertyCSharpType);
						this._align = value;
						this.OnPropertyUpdate(AlignPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetStyle(AbstractExpression value, SetReason reason)
			{
				// This uses reference equality, so a different expression object with the same
				// content still counts as a change and gets an undo entry.
				if (!ReferenceEquals(this._style, value))
				{
					EnterWriteLock();
					try
					{
						SSOperations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
						this._style = value;
						// The field and undo entry are always updated, but SkipPropertyUpdate can
						// suppress the notification for some values.
						if (!SkipPropertyUpdate(value))
							this.OnPropertyUpdate(StylePropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetWidth(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (this._width != value)
				{
					EnterWriteLock();
					try
					{
						// The grid layout helper is told about the new width before the undo entry
						// and the assignment. Reading GridLayout here creates the helper if it
						// does not exist yet.
						GridLayout.OnBeforeWidthChanged(value);
						SSOperations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
						this._width = value;
						this.OnPropertyUpdate(WidthPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetMarginLeft(string value, SetReason reason)
			{
				// Margins follow the same rules as Width, minus the grid notification: empty
				// strings are fixed and newlines are removed.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (this._marginLeft != value)
				{
					EnterWriteLock();
					try
					{
						SSOperations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
						this._marginLeft = value;
						this.OnPropertyUpdate(MarginLeftPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetMarginTop(string value, SetReason reason)
			{
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (this._marginTop != value)
				{
					EnterWriteLock();
					try
					{
						SSOperations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
						this._marginTop = value;
						this.OnPropertyUpdate(MarginTopPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
			{

				if (this._effectiveWidth != value)
				{
					EnterWriteLock();
					try
					{
						SSOperations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
						this._effectiveWidth = value;
						this.OnPropertyUpdate(EffectiveWidthPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
			{

				// Same early return for an unchanged value as the other enum setters; no
				// normalization is applied.
				if (this._effectiveMarginLeft != value)
				{
					EnterWriteLock();
					try
					{
						SSOperations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
						this._effectiveMarginLeft = value;
						this.OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			private void SetHeight(string value, SetReason reason)
			{
				// Height is normalized like the other single-line strings.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

				if (this._height != value)
				{
					EnterWriteLock();
					try
					{
						SSOperations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
						this._height = value;
						this.OnPropertyUpdate(HeightPropertyMetadata);
					}
					finally
					{
						ExitWriteLock();
					}
				}
			}

			/// <inheritdoc />
			public sealed override string Name
			{
				// Name has no public setter; writes go through SetName, which applies clash
				// resolution.
				get { return this._name; }
			}

			/// <inheritdoc />
			public void SetName(string value)
			{
				SetName(value, SetReason.PropertyChanged);
			}

			/// <summary>
			/// Gets or sets the Description of the widget.
			/// </summary>
			public string Description
			{
				get { return this._description; }
				set { SetDescription(value, SetReason.PropertyChanged); }
			}

			/// <summary>
			/// Gets or sets the Align of the widget.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.Align Align
			{
				get { return this._align; }
				set { SetAlign(value, SetReason.PropertyChanged); }
			}

			/// <summary>
			/// Gets or sets the Width of the widget.
			/// </summary>
			public string Width
			{
				get { return this._width; }
				set { SetWidth(value, SetReason.PropertyChanged); }
			}

			/// <summary>
			/// Gets or sets the MarginLeft of the widget.
			/// </summary>
			public string MarginLeft
			{
				get { return this._marginLeft; }
				set { SetMarginLeft(value, SetReason.PropertyChanged); }
			}

			/// <summary>
			/// Gets or sets the MarginTop of the widget.
			/// </summary>
			public string MarginTop
			{
				get { return this._marginTop; }
				set { SetMarginTop(value, SetReason.PropertyChanged); }
			}

			/// <summary>
			/// Gets or sets the EffectiveWidth of the widget.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
			{
				get { return this._effectiveWidth; }
				set { SetEffectiveWidth(value, SetReason.PropertyChanged); }
			}

			/// <summary>
			/// Gets or sets the EffectiveMarginLeft of the widget.
			/// </summary>
			public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
			{
				get { return this._effectiveMarginLeft; }
				set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); }
			}

			/// <summary>
			/// Gets or sets the Height of the widget.
			/// </summary>
			public string Height
			{
				get { return this._height; }
				set { SetHeight(value, SetReason.PropertyChanged); }
			}

			/// <inheritdoc />
			public override bool IsMergeUnit
			{
				// Returns false, so a placeholder is never a merge unit.
				get { return false; }
			}

			/// <inheritdoc />
			public override bool SupportsReplace
			{
				get { return false; }
			}

			/// <inheritdoc />
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				// Double dispatch: the visitor picks its Placeholder overload.
				visitor.Visit(this);
			}

			/// <inheritdoc />
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}

			/// <inheritdoc />
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}

			/// <inheritdoc />
			public override IEnumerable<PropertyDescriptor> Properties
			{
				get
				{
					// Built once: the base descriptors come first, followed by the ten placeholder
					// descriptors. ToArray materializes the result, so later reads do not re-run
					// Concat.
					if (this.properties == null)
						this.properties = base.Properties.Concat(
									new PropertyDescriptor[] {
											NamePropertyDescriptor,
											DescriptionPropertyDescriptor,
											AlignPropertyDescriptor,
											StylePropertyDescriptor,
											WidthPropertyDescriptor,
											MarginLeftPropertyDescriptor,
											MarginTopPropertyDescriptor,
											EffectiveWidthPropertyDescriptor,
											EffectiveMarginLeftPropertyDescriptor,
											HeightPropertyDescriptor,
									}).ToArray();

					return this.properties;
				}
			}

			/// <inheritdoc />
			public override PropertyDescriptor GetPropertyByName(string name)
			{
				// The placeholder's own descriptor names are checked before the base lookup, so a
				// matching name here wins over any base descriptor with the same name.
				if (name == NamePropertyDescriptor.Name)
					return NamePropertyDescriptor;
				if (name == DescriptionPropertyDescriptor.Name)
					return DescriptionPropertyDescriptor;
				if (name == AlignPropertyDescriptor.Name)
					return AlignPropertyDescriptor;
				if (name == StylePropertyDescriptor.Name)
					return StylePropertyDescriptor;
				if (name == WidthPropertyDescriptor.Name)
					return WidthPropertyDescriptor;
				if (name == MarginLeftPropertyDescriptor.Name)
					return MarginLeftPropertyDescriptor;
				if (name == MarginTopPropertyDescriptor.Name)
					return MarginTopPropertyDescriptor;
				if (name == EffectiveWidthPropertyDescriptor.Name)
					return EffectiveWidthPropertyDescriptor;
				if (name == EffectiveMarginLeftPropertyDescriptor.Name)
					return EffectiveMarginLeftPropertyDescriptor;
				if (name == HeightPropertyDescriptor.Name)
					return HeightPropertyDescriptor;


				return base.GetPropertyByName(name);
			}
			#endregion

			#region Validation

			/// <inheritdoc />
			protected override void ValidateProperties(Action<VerifyMessage> addMessage)
			{
				base.ValidateProperties(addMessage);
				
				// Description is limited to 2000 characters; any problems are reported through
				// addMessage and not thrown.
				DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
				StylePropertyDescriptor.Validate(this, addMessage);
				// Width gets both a minimum check against 0 and a general value check; margins and
				// height get only the general check.
				WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
				WidthPropertyDescriptor.ValidateValue(this, addMessage);
				MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
				MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
				HeightPropertyDescriptor.ValidateValue(this, addMessage);
			}
			#endregion Validation

			#region IObjectWithExtendedProperties

			/// <inheritdoc cref="global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedProperties" />
			IEnumerable<AbstractExtendedProperty> global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedProperties
			{
				// Cast throws when enumerated if any element is not an AbstractExtendedProperty.
				get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); }
			}

			/// <inheritdoc cref="global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata" />
			CollectionMetadata global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
			{
				get { return ExtendedPropertiesCollectionMetadata; }
			}
			#endregion

			/// <inheritdoc cref="global::ServiceStudio.Model.Interfaces.IGridChildWidget.SupportedGridDimensions" />
			public Dimension SupportedGridDimensions
			{
				// Only width and the two margins take part in grid sizing; height is not included
				// in these flags.
				get { return Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop; }
			}

			/// <inheritdoc cref="global::ServiceStudio.Model.Interfaces.IGridChildWidget.WidthDefaultValue" />
			public string WidthDefaultValue
			{
				// The default width is empty, not a number.
				get { return string.Empty; }
			}

			/// <summary>
			/// Cache for the GridLayout getter; InvalidateGridLayout clears it.
			/// </summary>
			private AbstractGridLayoutHelper gridLayout;
			/// <inheritdoc cref="global::ServiceStudio.Model.Interfaces.IGridChildWidget.GridLayout" />
			public AbstractGridLayoutHelper GridLayout
			{
				get
				{
					// The helper is created on first access, including the first width change
					// through SetWidth.
					if (gridLayout == null)
					{
						gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
					}
					return gridLayout;
				}
			}

			/// <inheritdoc cref="global::ServiceStudio.Model.Interfaces.IGridChildWidget.InvalidateGridLayout()" />
			public void InvalidateGridLayout()
			{
				// Dropping the cached helper means the next GridLayout read builds a new one from
				// the placeholder's current state.
				this.gridLayout = null;
			}
		}
	}
}
