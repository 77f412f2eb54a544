/*
 * Models an abstract web cell widget that holds a name, height, vertical alignment, style classes,
 * and two child collections: top-level widgets and extended properties. The same four values and
 * two collections are carried through undo binary serialization, XML attribute and child
 * load/save, merging from a matched foreign object, and property-grid descriptors. Each of these
 * paths uses the static PropertyMetadata and CollectionMetadata objects as keys. Field-level
 * delegates give raw access, while the descriptors built in the static constructor go through the
 * public properties. Lifecycle overrides forward child moves and removals to GridLayout, bump
 * preview generations when height, alignment or style change, and invalidate verification caches
 * of dependents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Serialization;
using System.Diagnostics;
using ServiceStudio.Commands;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.UIProviders;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model {

	public static partial class WebWidgets {
		public abstract partial class AbstractCell : AbstractServerWebWidget, IAbstractCell {
			/// <summary>
			/// Property-grid descriptors created once in the static constructor; their getters and
			/// setters go through Name/SetName, Height, VerticalAlignment and Style rather than the
			/// backing fields.
			/// </summary>
			public static readonly NamePropertyDescriptor<AbstractCell> NamePropertyDescriptor;
			public static readonly NonGridSizePropertyDescriptor<AbstractCell> HeightPropertyDescriptor;
			public static readonly EnumPropertyDescriptor<AbstractCell, VerticalAlignment> VerticalAlignmentPropertyDescriptor;
			public static readonly StylePropertyDescriptor<AbstractCell> StylePropertyDescriptor;
			/// <summary>
			/// Lazily built caches shared by every AbstractCell instance, since they are static;
			/// once filled they are never rebuilt.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Called only from the constructors that take a name, and always inside the write lock
			/// those constructors hold.
			/// </summary>
			private void InitializeDefaultValues() {
				// Only an unset (Null) alignment is replaced, so a value already set is kept; a new
				// cell thus starts with VerticalAlignmentDefaultValue.
				if (VerticalAlignment == VerticalAlignment.Null) {
					VerticalAlignment = VerticalAlignmentDefaultValue;
				}
			}

			/// <summary>
			/// Both collections are set to empty sequences before anything else, so they are never
			/// null even if SetName or the default initialization throws.
			/// </summary>
			protected AbstractCell(AbstractObject parent, string name) : base(parent) {
				_childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();

				EnterWriteLock();
				try {
					SetName(name);
					InitializeDefaultValues();
				}
				finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Key-only construction sets neither the name nor the default vertical alignment; only
			/// the two collections are initialized here.
			/// </summary>
			protected AbstractCell(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
				_childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
			}

			/// <summary>
			/// Same steps as the parent-and-name constructor, but with an explicit object key
			/// passed to the base.
			/// </summary>
			protected internal AbstractCell(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
				: base(parent, key) {

				_childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();

				EnterWriteLock();
				try {
					SetName(name);
					InitializeDefaultValues();
				}
				finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Restores state from an undo stream by reading name, height, alignment, style, child
			/// widgets and extended properties in this exact order. Serialize writes these values
			/// in the same order, so both methods must be changed together.
			/// </summary>
			protected AbstractCell(ServiceStudio.Undo.IUndoDeserializer reader)
				: base(reader) {
				_childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
				reader.Read(out _name);
				reader.Read(out _height);
				reader.Read(out _verticalAlignment);
				reader.Read(out _style);
				reader.Read(out _childWidgets);
				// A null sequence from the reader is replaced with an empty one, keeping the rule
				// that both collections are never null.
				if (_childWidgets == null) {
					_childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
				}
				reader.Read(out _extendedProperties);
				if (_extendedProperties == null) {
					_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
				}
			}

			/// <summary>
			/// Writes the base state first, then each value only where the writer's ShouldSerialize
			/// allows it for that metadata. The order matches the one read back by the
			/// IUndoDeserializer constructor.
			/// </summary>
			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(NamePropertyMetadata)) {
					writer.Write(_name);
				}
				if (writer.ShouldSerialize(HeightPropertyMetadata)) {
					writer.Write(_height);
				}
				if (writer.ShouldSerialize(VerticalAlignmentPropertyMetadata)) {
					writer.Write(_verticalAlignment);
				}
				if (writer.ShouldSerialize(StylePropertyMetadata)) {
					writer.Write(_style);
				}
				if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) {
					// Uses the ChildWidgets property rather than the _childWidgets field, as
					// SaveChildren does too.
					writer.Write(ChildWidgets);
				}
				if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) {
					writer.Write(this.ExtendedProperties);
				}
			}

			#region Load Logic

			/// <summary>
			/// Assigns the backing fields straight from the XML attributes instead of going through
			/// the property setters. The alignment is parsed as a VerticalAlignment enum through
			/// GetEnum.
			/// </summary>
			public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				_name = loader.GetString(NamePropertyMetadata);
				_height = loader.GetString(HeightPropertyMetadata);
				_verticalAlignment = loader.GetEnum<VerticalAlignment>(VerticalAlignmentPropertyMetadata);
				_style = loader.GetString(StylePropertyMetadata);
			}

			#endregion

			#region Save Logic

			/// <summary>
			/// Each attribute is emitted only when ShouldSave approves it for this object and
			/// metadata, after the base attributes have been written.
			/// </summary>
			public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata)) {
					saver.AddAttribute(NamePropertyMetadata, _name);
				}
				if (saver.ShouldSave(this, HeightPropertyMetadata)) {
					saver.AddAttribute(HeightPropertyMetadata, _height);
				}
				if (saver.ShouldSave(this, VerticalAlignmentPropertyMetadata)) {
					saver.AddAttribute(VerticalAlignmentPropertyMetadata, _verticalAlignment);
				}
				if (saver.ShouldSave(this, StylePropertyMetadata)) {
					saver.AddAttribute(StylePropertyMetadata, _style);
				}
			}

			/// <summary>
			/// Child elements are loaded per collection index, first child widgets and then
			/// extended properties, each only when ShouldLoad allows it.
			/// </summary>
			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(ChildWidgetsCollectionMetadata)) {
					loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ChildWidgets);
				}
				if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) {
					loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);
				}
			}

			/// <summary>
			/// Passes each collection with its current count so the saver can write it under the
			/// collection's metadata name.
			/// </summary>
			public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata)) {
					saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
				}
				if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) {
					saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count);
				}
			}

			#endregion

			/// <summary>
			/// Style holds class names separated by spaces, so a style of "a b" split at ' ' yields
			/// the two names a and b.
			/// </summary>
			[DebuggerNonUserCode]
			public virtual string[] CssClasses {
				[DebuggerNonUserCode]
				get { return Style.SafeSplit(' '); }
			}

			/// <summary>
			/// Raw field accessors that touch the fields directly, with no locking, name handling
			/// or change notification, unlike the property-based lambdas in the static constructor.
			/// </summary>
			public static readonly System.Func<AbstractCell, string> _nameGetter = (obj) => obj._name;
			public static readonly System.Action<AbstractCell, string> _nameSetter = (obj, val) => obj._name = val;

			public static readonly System.Func<AbstractCell, string> _heightGetter = (obj) => obj._height;
			public static readonly System.Action<AbstractCell, string> _heightSetter = (obj, val) => obj._height = val;

			public static readonly System.Func<AbstractCell, VerticalAlignment> _verticalAlignmentGetter = (obj) => obj._verticalAlignment;
			public static readonly System.Action<AbstractCell, VerticalAlignment> _verticalAlignmentSetter = (obj, val) => obj._verticalAlignment = val;

			public static readonly System.Func<AbstractCell, string> _styleGetter = (obj) => obj._style;
			public static readonly System.Action<AbstractCell, string> _styleSetter = (obj, val) => obj._style = val;

			/// <summary>
			/// Metadata keys used by Serialize, the XML load/save methods, merge, refresh and
			/// invalidation to identify each property. The Name entry differs from the other three
			/// in several of its flags.
			/// </summary>
			public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
			public static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata VerticalAlignmentPropertyMetadata = new PropertyMetadata("VerticalAlignment", "VerticalAlignment", false, String.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			public static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

			public static readonly System.Func<AbstractCell, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = (obj) => obj._childWidgets;
			public static readonly System.Action<AbstractCell, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;

			public static readonly System.Func<AbstractCell, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter = (obj) => obj._extendedProperties;
			public static readonly System.Action<AbstractCell, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;



			/// <summary>
			/// Collection keys for the two child collections, saved under the element names
			/// "Widgets" and "ExtendedProperties" and typed by their element kinds.
			/// </summary>
			public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
			public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

			/// <summary>
			/// Builds the four descriptors, each combining display info, a selector that returns
			/// the matching PropertyMetadata, and a getter and setter. Name is written through
			/// SetName rather than a property setter.
			/// </summary>
			static AbstractCell() {
				System.Func<AbstractCell, string> getName = (obj) => obj.Name;
				System.Action<AbstractCell, string> setName = (obj, val) => obj.SetName(val);
				System.Func<AbstractCell, string> getHeight = (obj) => obj.Height;
				System.Action<AbstractCell, string> setHeight = (obj, val) => obj.Height = val;
				System.Func<AbstractCell, VerticalAlignment> getVerticalAlignment = (obj) => obj.VerticalAlignment;
				System.Action<AbstractCell, VerticalAlignment> setVerticalAlignment = (obj, val) => obj.VerticalAlignment = val;
				System.Func<AbstractCell, string> getStyle = (obj) => obj.Style;
				System.Action<AbstractCell, string> setStyle = (obj, val) => obj.Style = val;
				NamePropertyDescriptor = new NamePropertyDescriptor<AbstractCell>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.String,
				"Name",
				"Name",
				null,
				null,
				false,
				false,
				false,
				true,
				true,
				false,
				false,
				(obj) => null,
				null), o => NamePropertyMetadata, getName, setName);
				// Height uses a NonGridSizePropertyDescriptor with PropertyType.NotApplicable, and
				// its default-value lambda returns null.
				HeightPropertyDescriptor = new NonGridSizePropertyDescriptor<AbstractCell>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.NotApplicable,
				"Height",
				"Height",
				null,
				null,
				false,
				false,
				false,
				true,
				true,
				true,
				false,
				(obj) => null,
				null), o => HeightPropertyMetadata, getHeight, setHeight);
				// Only this descriptor supplies a real default, read from the instance's
				// VerticalAlignmentDefaultValue, so each subclass can report its own default.
				VerticalAlignmentPropertyDescriptor = new EnumPropertyDescriptor<AbstractCell, VerticalAlignment>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.VerticalAlignment,
				"VerticalAlignment",
				"Vertical Alignment",
				null,
				null,
				false,
				false,
				false,
				true,
				true,
				false,
				false,
				(obj) => ((AbstractCell)obj).VerticalAlignmentDefaultValue,
				null), o => VerticalAlignmentPropertyMetadata, getVerticalAlignment, setVerticalAlignment);
				StylePropertyDescriptor = new StylePropertyDescriptor<AbstractCell>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.TextArea,
				"Style",
				"Style Classes",
				null,
				null,
				false,
				false,
				false,
				true,
				true,
				true,
				false,
				(obj) => null,
				null), o => StylePropertyMetadata, getStyle, setStyle);
			}

			#region Extra Code

			/// <summary>
			/// Adds width and height taken from the cell's effective size, then vertical-align, to
			/// the dictionary.
			/// </summary>
			private void ExtraGetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
				CssParser.ParseWidth(this.GetCellEffectiveWidth().ToCssProperty(), dictionary);
				CssParser.ParseHeight(this.GetCellEffectiveHeight().ToCssProperty(), dictionary);
				CssParser.ParseVerticalAlign(VerticalAlignment.ToCssProperty(), dictionary);
			}

			/// <summary>
			/// Puts vertical-align into the dictionary and then adds the effective width, height
			/// and vertical-align through the helper. Overrides can extend or replace this set.
			/// </summary>
			public virtual void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
				CssParser.ParseVerticalAlign(VerticalAlignment.ToCssProperty(), dictionary);
				ExtraGetCssPropertiesFromWidgetProperties(dictionary);
			}

			/// <summary>
			/// Only moves of non-grid widgets are forwarded, passing the old and new indexes. For
			/// example, a widget moved from index 0 to 2 calls
			/// GridLayout.OnAfterChildWidgetMoved(0, 2). IGridChildWidget children are excluded.
			/// </summary>
			internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent) {
				base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);

				if(child is IWidget && (!(child is IGridChildWidget))) {
					GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
				}
			}

			/// <summary>
			/// As with moves, removing a plain widget tells GridLayout the index it left, and grid
			/// children are ignored.
			/// </summary>
			protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent) {
				base.OnAfterChildRemoved(child, oldIndexInParent);

				if(child is IWidget && (!(child is IGridChildWidget))) {
					GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
				}
			}

			/// <summary>
			/// The cell padding is the only inherited CSS property contributed here.
			/// </summary>
			private void ExtraGetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
				CssParser.ParsePadding(this.GetCellPadding().ToCssProperty(), dictionary);
			}

			public virtual void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
				ExtraGetInheritedCssPropertiesFromWidgetProperties(dictionary);
			}

			/// <summary>
			/// A change to the child widget collection triggers OnWidgetCollectionUpdated. Any
			/// collection update, including one to the extended properties, also invalidates the
			/// self-verify cache of every direct ExtendedProperty child.
			/// </summary>
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
				base.InnerOnAfterCollectionUpdate(collection, reason);
				if(collection == ChildWidgetsCollectionMetadata){
					//Actual value of "Width" tag might have changed
					this.OnWidgetCollectionUpdated(reason);
				}
				this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
			}

			/// <summary>
			/// After a merge, raises OnPropertyUpdate for each of the four properties the merge
			/// actually set, after the base class has raised its own.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);

				if(wasSet(NamePropertyMetadata)) {
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if(wasSet(HeightPropertyMetadata)) {
					OnPropertyUpdate(HeightPropertyMetadata);
				}
				if(wasSet(VerticalAlignmentPropertyMetadata)) {
					OnPropertyUpdate(VerticalAlignmentPropertyMetadata);
				}
				if(wasSet(StylePropertyMetadata)) {
					OnPropertyUpdate(StylePropertyMetadata);
				}
			}

			/// <summary>
			/// Copies each property from the matched foreign object with SetReason.Merge, unless
			/// the match says to skip it. Skipped properties are added to skippedProperties for the
			/// caller. The cast requires the foreign object to be an AbstractCell, otherwise it
			/// throws InvalidCastException.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);

				AbstractCell foreignObject = (AbstractCell)this.Match.ForeignObject;

				if (Match.SkipProperty(NamePropertyMetadata)) {
					skippedProperties.Add(NamePropertyMetadata);
				} else {
					this.SetName(foreignObject.Name, SetReason.Merge);
				}
				if (Match.SkipProperty(HeightPropertyMetadata)) {
					skippedProperties.Add(HeightPropertyMetadata);
				} else {
					this.SetHeight(foreignObject.Height, SetReason.Merge);
				}
				if (Match.SkipProperty(VerticalAlignmentPropertyMetadata)) {
					skippedProperties.Add(VerticalAlignmentPropertyMetadata);
				} else {
					this.SetVerticalAlignment(foreignObject.VerticalAlignment, SetReason.Merge);
				}
				if (Match.SkipProperty(StylePropertyMetadata)) {
					skippedProperties.Add(StylePropertyMetadata);
				} else {
					this.SetStyle(foreignObject.Style, SetReason.Merge);
				}
			}

			/// <summary>
			/// Only height, alignment or style changes affect rendering here. They raise the
			/// preview generation of this cell and of its referers, while a name change alone does
			/// not.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if(wasSet(HeightPropertyMetadata) || wasSet(VerticalAlignmentPropertyMetadata) || wasSet(StylePropertyMetadata)) {
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}

			/// <summary>
			/// The cell may be left without a name.
			/// </summary>
			bool IObjectWithWritableName.NameIsOptional {
				get { return true; }
			}
			PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
				get { return NamePropertyDescriptor; }
			}

			/// <summary>
			/// Filled on first access without the lock that PropertyCollection takes;
			/// PropertyCollection calls this from inside that lock. The order is Name, Height,
			/// Vertical Alignment and Style, followed by wrappers for the two child collections.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>(){
							NamePropertyDescriptor,
							HeightPropertyDescriptor,
							VerticalAlignmentPropertyDescriptor,
							StylePropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(
								BridaNia.Model.Implementation.CollectionIndex.ChildWidgets,
								"ChildWidgets"),
							new ChildrenWrapperPropertyDescriptor(
								BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties,
								"ExtendedProperties")
						};
					}
					return specificProperties;
				}
			}

			/// <summary>
			/// Built once under a lock on the AbstractCell type object and shared by all instances.
			/// inheritedProperties is always an empty list here, so the result is just the specific
			/// properties, reordered by CustomizePropertiesOrder.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock(typeof(AbstractCell))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>();

						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);

						}
						return propertyCollection;
					}
				}
			}

			/// <summary>
			/// Renaming the cell invalidates the verification cache of each AjaxRefresh node that
			/// refers to this cell as its WidgetOrWebBlock.
			/// </summary>
			protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
				base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
				if (metadata == NamePropertyMetadata) {
					this.ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
				}
			}

			/// <summary>
			/// Has an effect only when the cell sits in a row, in which case the row's table is
			/// told its layout changed. The parent table must be an AbstractTable, or the cast
			/// throws.
			/// </summary>
			protected void OnSpanValueChange() {
				// Table may need to be adjusted
				AbstractRow parentRow = GetParentRow();
				if(parentRow != null) {
					((AbstractTable)parentRow.GetParentTable()).OnTableLayoutChange();
				}

			}

			/// <summary>
			/// Spans are fixed at 1 in this class. Setting 1 is a no-op, while setting any other
			/// value, such as 2, throws InvalidOperationException naming the runtime type.
			/// Subclasses override these properties to allow spans.
			/// </summary>
			public virtual int ColumnSpanIntValue {
				get { return 1; }
				set {
					if(value != this.ColumnSpanIntValue) {
						throw new InvalidOperationException("Cannot change the ColumnSpan of the " + this.GetType().Name);
					}
				}
			}
			public virtual int RowSpanIntValue {
				get { return 1; }
				set {
					if(value != this.RowSpanIntValue) {
						throw new InvalidOperationException("Cannot change the RowSpan of the " + this.GetType().Name);
					}
				}
			}

			/// <summary>
			/// Combines the common widget suggestions with those registered for the table-cell
			/// kind. When that kind has no entry, an empty array is used, so only the common
			/// suggestions remain.
			/// </summary>
			public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues() {
				return PropertyDescriptor.WidgetCommonExtendedPropertiesSuggestions
						.Concat(PropertyDescriptor.WidgetExtendedPropertiesSuggestionsByKind.GetValueOrDefault(AbstractCellWithColumnAndRowSpanKind<TableCell.Kind>.Instance, EmptyArray<string>.Instance));
			}

			/// <summary>
			/// The descriptor's kind must be an ICustomObjectKind; otherwise the as-cast yields
			/// null and the call throws NullReferenceException. The new widget is created inside
			/// this cell.
			/// </summary>
			ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(CustomObjectDescriptor customObjectDescriptor) {
				return (ServiceStudio.PluginAPI.Model.UI.ICustomWidget)(customObjectDescriptor.ToObjectKind() as ICustomObjectKind).CreateInstanceInParent(this, null, customObjectDescriptor);
			}

			/// <summary>
			/// Built-in widgets are created through the shared WidgetFactory with this cell as the
			/// parent.
			/// </summary>
			WidgetType ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>() {
				return WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this);
			}
			IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.Widgets {
				get { return ChildWidgets.Cast<ServiceStudio.PluginAPI.Model.UI.IWidget>(); }
			}
			/// <summary>
			/// An out-of-range index returns null instead of throwing. With three children, for
			/// example, index 3 or -1 gives null, while 0 to 2 return a widget.
			/// </summary>
			ServiceStudio.PluginAPI.Model.UI.IWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index) {
				if(index < 0 || index >= ChildWidgets.Count) {
					return null;
				}
				return ChildWidgets[index];
			}

			#endregion

		}
	}
}
