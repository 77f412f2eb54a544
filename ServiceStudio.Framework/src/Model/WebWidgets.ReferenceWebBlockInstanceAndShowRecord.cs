/*
 * Models two designer widgets as partial classes. ReferenceWebBlockInstance reports which child
 * collections may hold a given element type, lists its own child collections, and routes every
 * parent-specific constructor into one constructor that runs OnAfterInit under the write lock.
 * ShowRecord exposes its state through explicit interface implementations that forward to its own
 * properties and cast between two enumeration namespaces. Its private setters share one sequence:
 * normalize or compare the value, take the write lock, call Operations.CreateChangeField, assign
 * the field, move referer links, then raise OnPropertyUpdate. Its property descriptor list is
 * built once and then reused.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Types;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model {

	public static partial class WebWidgets {

		public sealed partial class ReferenceWebBlockInstance : AbstractReferenceWebBlockInstance {

			// ********************************************************************************
			// HELPERS

			#region Children

			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				// The type argument is compared by exact equality, so a type that only derives
				// from or implements one of these does not match and falls through to the final
				// branch. For example, Type = IReferenceElement yields ArgumentsCollectionMetadata
				// and then PlaceholderArgumentsCollectionMetadata. Any other listed type yields
				// one of the two.
				if (typeof(Type) == typeof(AbstractWidget)) {
					yield return ReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IHtmlElementWidget)) {
					yield return ReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
					// IObjectWithDefaultValue is matched only against the arguments collection,
					// not the placeholder arguments.
					yield return ReferenceWebBlockInstance.ArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return ReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IReferenceElement)) {
					// IReferenceElement is the only case that reports both collections, in this
					// order.
					yield return ReferenceWebBlockInstance.ArgumentsCollectionMetadata;
					yield return ReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IWatchable)) {
					yield return ReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IWidget)) {
					yield return ReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
				} else {
					// No collection is yielded for an unmatched type. Because this is an iterator,
					// the check call runs only when the caller starts enumerating.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}

			// ********************************************************************************
			// CHILDREN

			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					// Child collections are reported in a fixed order: text resources, then
					// arguments, then placeholder arguments.
					yield return TextResourcesCollectionMetadata;
					yield return ReferenceWebBlockInstance.ArgumentsCollectionMetadata;
					yield return ReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
				}
			}

			#endregion
			
			// ********************************************************************************
			// LIFETIME
			
			public ReferenceWebBlockInstance(ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			/// <summary>
			/// Each of these overloads casts its typed parent to
			/// IParent&lt;AbstractReferenceTopLevelWidget&gt; and chains to the general
			/// constructor, so every parent kind gets the same OnAfterInit call.
			/// </summary>
			public ReferenceWebBlockInstance(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceWebBlockInstance(AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceWebBlockInstance(AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceWebBlockInstance(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceWebBlockInstance(ReferenceListRecords parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceWebBlockInstance(ReferenceLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceWebBlockInstance(ReferenceEmailLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceWebBlockInstance(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceWebBlockInstance(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
			public ReferenceWebBlockInstance(IParent<AbstractReferenceTopLevelWidget> parent)
				: base(parent) {
				// OnAfterInit runs while the write lock is held. The finally block releases the
				// lock even if initialisation throws.
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// The key-only constructor takes no parent and does not call OnAfterInit.
			/// </summary>
			private ReferenceWebBlockInstance(ObjectKey key)
				: base(key) {
			}

			/// <summary>
			/// Builds the instance under a given parent with a caller-supplied key and runs the
			/// same locked OnAfterInit as the parent-only constructor.
			/// </summary>
			[ModelAPIConstructorAttribute]
			internal ReferenceWebBlockInstance(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key)
				: base(parent, key) {
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// The undo deserializer constructor only delegates to the base and does not call
			/// OnAfterInit here.
			/// </summary>
			public ReferenceWebBlockInstance(IUndoDeserializer reader)
				: base(reader) {
			}

			// ********************************************************************************
			// VISITOR

			[DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor) {
				// Double dispatch: the visitor's Visit overload for ReferenceWebBlockInstance is
				// chosen at compile time from the static type of this.
				visitor.Visit(this);
			}

			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
				return visitor.OnEnter(this);
			}

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
				visitor.OnExit(this);
			}

			// ********************************************************************************
			// PROPERTIES

			#region Properties

			[DebuggerNonUserCode]
			public override string[] CssClasses {
				// This widget reports no CSS classes. Every read returns the shared empty array
				// rather than allocating a new one.
				[DebuggerNonUserCode]
				get { return EmptyArray<string>.Instance; }
			}

			#endregion
			
			// ********************************************************************************
			// SCOPE			

			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				// Wraps this instance in a scope entry tied to the given parent entry and context
				// object.
				return new ReferenceWebBlockInstanceScopeEntry(parent, context, this);
			}

			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				// Supplies the cache type used for this widget's top-level scope entries.
				return new ReferenceWebBlockInstanceScopeCache(this);
			}

		}

		public sealed partial class ShowRecord : AbstractSingleRecordTable, IShowRecordWidget, IShowRecordWidgetSignature {
			/// <summary>
			/// Backing fields for the Style, DefaultCaptionStyle, DefaultValueStyle, Type and
			/// MasterEntity properties. They are changed only through the private setters below.
			/// </summary>
			private string _style;
			private string _defaultCaptionStyle;
			private string _defaultValueStyle;
			private AbstractRecord _type;
			private AbstractEntity _masterEntity;
			/// <summary>
			/// Cached descriptor list. It stays null until Properties is first read.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;
			
			// ********************************************************************************
			// IWIDGET SIGNATURE

			#region IWidgetSignature
			
			ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata {
				get {
					// Passes a lambda that reads Metadata instead of the collection itself. The
					// selector c => c hands each item through unchanged.
					return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
				}
			}
			
			T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) {
				// Creates the metadata object with this widget as its owner and null as the second
				// argument.
				return ModelFactory.Create<T>(this, null, name, managedBy);
			}

			IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
				get {
					// Either a missing TextResources object or a null Resources list gives an
					// empty sequence instead of null.
					IEnumerable<ITextResource> resources = TextResources?.Resources;
					return resources ?? Enumerable.Empty<ITextResource>();
				}
			}

			void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) {
				// The public Culture value is converted to a CultureInfo before being passed to
				// the class's own translation method.
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			}

			void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) {
				// Translation behaviour is stored per text resource id.
				CreateOrUpdateTranslationBehavior(id, behavior);
			}

			#endregion

			#region IShowRecordWidget

			String IShowRecordWidget.CellHeight { get { return CellHeight; } set { CellHeight = value; } }
			
			Nullable<Int32> IShowRecordWidget.CellSpacing { get { return CellSpacing; } set { CellSpacing = value; } }
			
			/// <summary>
			/// The casts convert between the public and implementation enumerations by underlying
			/// numeric value. Both enums must therefore keep matching values for each member, or
			/// the mapping silently changes.
			/// </summary>
			DisplayColumns IShowRecordWidget.DisplayColumns { get { return (BridaNia.Model.Enumerations.DisplayColumns)DisplayColumns; } set { DisplayColumns = (BridaNia.Model.Implementation.Enumerations.DisplayColumns)value; } }

			EffectiveWidthType IShowRecordWidget.EffectiveCaptionWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveCaptionWidth; } set { EffectiveCaptionWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; } }

			EffectiveMarginLeftType IShowRecordWidget.EffectiveMarginLeft { get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; } set { EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value; } }

			EffectiveWidthType IShowRecordWidget.EffectiveValueWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveValueWidth; } set { EffectiveValueWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; } }

			EffectiveWidthType IShowRecordWidget.EffectiveWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; } set { EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; } }

			/// <summary>
			/// Interface names differ from the model's names. LabelStyle maps to
			/// DefaultCaptionStyle, LabelWidth to CaptionWidth, StyleClasses to Style, ValueStyle
			/// to DefaultValueStyle, and VaueWidth to ValueWidth.
			/// </summary>
			String IShowRecordWidget.LabelStyle { get { return DefaultCaptionStyle; } set { DefaultCaptionStyle = value; } }

			String IShowRecordWidget.LabelWidth { get { return CaptionWidth; } set { CaptionWidth = value; } }

			String IShowRecordWidget.MarginLeft { get { return MarginLeft; } set { MarginLeft = value; } }
			
			String IShowRecordWidget.MarginTop { get { return MarginTop; } set { MarginTop = value; } }
			
			/// <summary>
			/// MasterEntity and Type are read-only through this interface. They are changed only
			/// through the class's own properties.
			/// </summary>
			IRecordTypeSignature IShowRecordWidget.MasterEntity { get { return MasterEntity; } }

			/// <summary>
			/// The name is set through SetName rather than a plain property assignment.
			/// </summary>
			String IShowRecordWidget.Name { get { return Name; } set { SetName(value); } }

			IExpression IShowRecordWidget.SourceRecord { get { return SourceRecord; } }

			/// <summary>
			/// The source record is set from a string and handled by an overload of SetSourceRecord
			/// that takes a string.
			/// </summary>
			void IShowRecordWidget.SetSourceRecord(string value) { SetSourceRecord(value); }

			String IShowRecordWidget.StyleClasses { get { return Style; } set { Style = value; } }

			IRecordTypeSignature IShowRecordWidget.Type { get { return Type; } }

			String IShowRecordWidget.ValueStyle { get { return DefaultValueStyle; } set { DefaultValueStyle = value; } }

			String IShowRecordWidget.VaueWidth { get { return ValueWidth; } set { ValueWidth = value; } }

			String IShowRecordWidget.Width { get { return Width; } set { Width = value; } }
			
			ISequence<IExtendedProperty> IShowRecordWidget.ExtendedProperties { get { return new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c); } }

			ISequence<IRowWidget> IShowRecordWidget.Rows { get { return new SequenceOfModelObjects<IRowWidget, ShowRecordRow>(() => Rows, c => c); } }

			/// <summary>
			/// The new extended property receives this widget as its parent through its
			/// constructor.
			/// </summary>
			IExtendedProperty IShowRecordWidget.CreateExtendedProperty() { return new ExtendedProperty(this); }

			/// <summary>
			/// The interface key is converted with ToObjectKey before the row is constructed under
			/// this widget.
			/// </summary>
			IRowWidget IShowRecordWidget.CreateRow(String name, IKey key) { return new ShowRecordRow(this, ToObjectKey(key), name); }

			#endregion

			#region IShowRecordWidgetSignature

			/// <summary>
			/// The signature interface repeats the widget mappings as getters only, using the same
			/// casts and renamed members.
			/// </summary>
			String IShowRecordWidgetSignature.CellHeight { get { return CellHeight; } }
			
			Nullable<Int32> IShowRecordWidgetSignature.CellSpacing { get { return CellSpacing; } }
			
			DisplayColumns IShowRecordWidgetSignature.DisplayColumns { get { return (BridaNia.Model.Enumerations.DisplayColumns)DisplayColumns; } }

			EffectiveWidthType IShowRecordWidgetSignature.EffectiveCaptionWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveCaptionWidth; } }

			EffectiveMarginLeftType IShowRecordWidgetSignature.EffectiveMarginLeft { get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; } }

			EffectiveWidthType IShowRecordWidgetSignature.EffectiveValueWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveValueWidth; } }

			EffectiveWidthType IShowRecordWidgetSignature.EffectiveWidth { get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; } }

			String IShowRecordWidgetSignature.LabelStyle { get { return DefaultCaptionStyle; } }

			String IShowRecordWidgetSignature.LabelWidth { get { return CaptionWidth; } }

			String IShowRecordWidgetSignature.MarginLeft { get { return MarginLeft; } }

			String IShowRecordWidgetSignature.MarginTop { get { return MarginTop; } }

			String IShowRecordWidgetSignature.StyleClasses { get { return Style; } }

			String IShowRecordWidgetSignature.ValueStyle { get { return DefaultValueStyle; } }

			String IShowRecordWidgetSignature.VaueWidth { get { return ValueWidth; } }

			String IShowRecordWidgetSignature.Width { get { return Width; } }
			
			/// <summary>
			/// OfType filters out items that do not implement the signature interface and is
			/// evaluated lazily each time the sequence is enumerated.
			/// </summary>
			IEnumerable<IExtendedPropertySignature> IShowRecordWidgetSignature.ExtendedProperties { get { return ExtendedProperties.OfType<IExtendedPropertySignature>(); } }

			IEnumerable<IRowWidgetSignature> IShowRecordWidgetSignature.Rows { get { return Rows.OfType<IRowWidgetSignature>(); } }

			#endregion

			// ********************************************************************************
			// ABSTRACT SINGLE RECORD TABLE

			#region AbstractSingleRecordTable

			public sealed override AbstractSingleRecordTableKind AbstractSingleRecordTableKind {
				// Every ShowRecord returns the same shared kind instance.
				get { return AbstractSingleRecordTableKind<Kind>.Instance; }
			}

			#endregion

			// ********************************************************************************
			// SETTERS
			
			#region Setters

			private void SetSourceRecord(AbstractExpression value, SetReason reason) {
				// Uses reference equality, so a different expression object with identical content
				// still counts as a change. An unchanged value returns before the lock is taken.
				if (ReferenceEquals(_sourceRecord, value)) {
					return;
				}
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _sourceRecordGetter, _sourceRecordSetter, SourceRecordPropertyDescriptor.PropertyCSharpType);
					_sourceRecord = value;
					// Unlike the other setters, the update notification is skipped when
					// SkipPropertyUpdate(value) returns true.
					if (! SkipPropertyUpdate(value)) {
						OnPropertyUpdate(SourceRecordPropertyMetadata);
					}
				} finally {
					ExitWriteLock();
				}
			}

			private void SetStyle(string value, SetReason reason) {
				// The value is normalized before the comparison, so the equality check and the
				// stored field both use the normalized form. Two inputs that normalize to the same
				// string cause no change.
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_style == value) {
					return;
				}
				EnterWriteLock();
				try {
					// CreateChangeField is called with the field's getter and setter before the
					// new value is assigned.
					Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
					_style = value;
					OnPropertyUpdate(StylePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}

			private void SetDefaultCaptionStyle(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_defaultCaptionStyle == value) {
					return;
				}
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _defaultCaptionStyleGetter, _defaultCaptionStyleSetter, DefaultCaptionStylePropertyDescriptor.PropertyCSharpType);
					_defaultCaptionStyle = value;
					OnPropertyUpdate(DefaultCaptionStylePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}

			private void SetDefaultValueStyle(string value, SetReason reason) {
				value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
				if (_defaultValueStyle == value) {
					return;
				}
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _defaultValueStyleGetter, _defaultValueStyleSetter, DefaultValueStylePropertyDescriptor.PropertyCSharpType);
					_defaultValueStyle = value;
					OnPropertyUpdate(DefaultValueStylePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
			
			private void SetType(AbstractRecord value, SetReason reason) {
				if (ReferenceEquals(_type, value)) {
					return;
				}
				EnterWriteLock();
				try {
					// HandleTypeChange is given the old and new record types before the field
					// changes. Any actions it returns are invoked only at the end, after the
					// property update notification.
					var oldTypeUpdated = AbstractType.HandleTypeChange(this, _type, value);
					var oldType = _type;
					Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
					_type = value;
					// The new type registers this widget as a referer before the old type drops
					// it. The early return guarantees the two types are never the same object
					// here.
					if (_type != null) {
						_type.AddReferer(this);
					}
					if (oldType != null) {
						oldType.RemoveReferer(this);
					}
					OnPropertyUpdate(TypePropertyMetadata);
					if (oldTypeUpdated != null) {
						oldTypeUpdated.Apply(a => a());
					}
				} finally {
					ExitWriteLock();
				}
			}

			private void SetMasterEntity(AbstractEntity value, SetReason reason) {
				if (ReferenceEquals(_masterEntity, value)) {
					return;
				}
				EnterWriteLock();
				try {
					// The old entity is captured first so its referer link can be removed after
					// the field points to the new one.
					var oldMasterEntity = _masterEntity;
					Operations.CreateChangeField(this, _masterEntityGetter, _masterEntitySetter, MasterEntityPropertyDescriptor.PropertyCSharpType);
					_masterEntity = value;
					// Either side may be null. Clearing MasterEntity only removes the old link,
					// and setting it from null only adds the new one.
					if (_masterEntity != null) {
						_masterEntity.AddReferer(this);
					}
					if (oldMasterEntity != null) {
						oldMasterEntity.RemoveReferer(this);
					}
					OnPropertyUpdate(MasterEntityPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
			#endregion
			
			// ********************************************************************************
			// PROPERTIES
			
			#region Properties

			public string Style {
				get {
					return _style;
				}
				set {
					// Every public property setter passes SetReason.PropertyChanged to its private
					// setter.
					SetStyle(value, SetReason.PropertyChanged);
				}
			}

			public string DefaultCaptionStyle {
				get {
					return _defaultCaptionStyle;
				}
				set {
					SetDefaultCaptionStyle(value, SetReason.PropertyChanged);
				}
			}

			public string DefaultValueStyle {
				get {
					return _defaultValueStyle;
				}
				set {
					SetDefaultValueStyle(value, SetReason.PropertyChanged);
				}
			}

			public AbstractRecord Type {
				get {
					return _type;
				}
				set {
					SetType(value, SetReason.PropertyChanged);
				}
			}

			public AbstractEntity MasterEntity {
				get {
					return _masterEntity;
				}
				set {
					SetMasterEntity(value, SetReason.PropertyChanged);
				}
			}

			#endregion
			
			// ********************************************************************************
			// VISITOR
			
			#region Visitor
			
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) {
				// The Visitor overload for ShowRecord is selected statically, as in the widget
				// visitor above.
				visitor.Visit(this);
			}

			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				// The recursive visitor's enter result is returned to the caller unchanged.
				return visitor.OnEnter(this);
			}

			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}

			#endregion
			
			// ********************************************************************************
			// PROPERTY DESCRIPTORS
			
			#region Property Descriptors
			
			public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
				get {
					// Built once: the base descriptors come first, followed by this class's six.
					// ToArray materializes the list so later reads do not rerun Concat.
					if (properties == null) {
						properties = base.Properties.Concat(new PropertyDescriptor[] { 
							SourceRecordPropertyDescriptor,
							StylePropertyDescriptor,
							DefaultCaptionStylePropertyDescriptor,
							DefaultValueStylePropertyDescriptor,
							TypePropertyDescriptor,
							MasterEntityPropertyDescriptor
						}).ToArray();
					}
					return properties;
				}
			}
			
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
				// This class's descriptor names are checked before the base lookup, so a matching
				// name here takes precedence over any base descriptor with the same name.
				if (name == SourceRecordPropertyDescriptor.Name) {
					return SourceRecordPropertyDescriptor;
				}
				if (name == StylePropertyDescriptor.Name) {
					return StylePropertyDescriptor;
				}
				if (name == DefaultCaptionStylePropertyDescriptor.Name) {
					return DefaultCaptionStylePropertyDescriptor;
				}
				if (name == DefaultValueStylePropertyDescriptor.Name) {
					return DefaultValueStylePropertyDescriptor;
				}
				if (name == TypePropertyDescriptor.Name) {
					return TypePropertyDescriptor;
				}
				if (name == MasterEntityPropertyDescriptor.Name) {
					return MasterEntityPropertyDescriptor;
				}
				// Names not declared by ShowRecord are resolved by the base class.
				return base.GetPropertyByName(name);
			}
			
			#endregion
		}
	}
}
