/*
 * Defines the Text widget's metadata, storage and persistence. A static constructor builds field
 * accessors, PropertyMetadata, CollectionMetadata and property descriptors for Name, Value, Style
 * and ExtendedProperties, and the other members look these up. Style is held as an expression
 * child and passes through the expression add, remove and lookup overrides. Extended properties
 * form a child collection that reports updates to the parent. The same metadata drives binary undo
 * serialization, XML attribute and child load and save, merging from a matched foreign object,
 * translation resources and preview refresh.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.PluginAPI.DragDrop;
using Expressions = ServiceStudio.Expressions;

namespace ServiceStudio.Model {
	public static partial class NRWebWidgets {		public sealed partial class Text : AbstractTopLevelWidget, Interfaces.IParent<ExtendedProperty>, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.ITextWidget, BridaNia.Model.UI.Mobile.Widgets.ITextWidgetSignature, ServiceStudio.Model.Interfaces.ITextWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IWidgetWithEditableText, ServiceStudio.Model.Interfaces.IWidgetWithFormatting, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IText, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.UI.IText, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName {
			// Backing field for the Style expression. It is null when no style classes are set,
			// and it changes only through SetStyle, AddExpression, RemoveExpression,
			// deserialization and merge.
			private ServiceStudio.Expressions.AbstractExpression _style;
			// Static accessor delegates that read and write the private fields directly. The
			// static constructor assigns them, so they skip any change notification a public
			// setter might raise.
			private static readonly Func<Text, string> _nameGetter;
			private static readonly Func<Text, string> _valueGetter;
			private static readonly Func<Text, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter;
			private static readonly Func<Text, Expressions.AbstractExpression> _styleGetter;
			private static readonly Action<Text, string> _nameSetter;
			private static readonly Action<Text, string> _valueSetter;
			private static readonly Action<Text, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter;
			private static readonly Action<Text, Expressions.AbstractExpression> _styleSetter;
			// Shared per-type metadata. Serialization, XML load and save, merge and refresh checks
			// all use these instances as keys, so every instance of Text uses the same objects.
			public static readonly PropertyMetadata NamePropertyMetadata;
			public static readonly PropertyMetadata ValuePropertyMetadata;
			public static readonly PropertyMetadata StylePropertyMetadata;
			public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
			public static readonly CollectionMetadata StyleCollectionMetadata;
			// Descriptors that expose Name, Value and Style to the property editor. Each one is
			// bound to its matching PropertyMetadata through the metadata lambda given in the
			// static constructor.
			public static readonly NamePropertyDescriptor<Text> NamePropertyDescriptor;
			public static readonly StringPropertyDescriptor<Text> ValuePropertyDescriptor;
			public static readonly ExpressionStylePropertyDescriptor<Text> StylePropertyDescriptor;
			// Lazily built property lists shared by all Text instances. PropertyCollection fills
			// them once under a lock on the type.
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			// Relays a change in an extended property child as an update of the whole
			// ExtendedProperties collection, with reason ChildUpdated. The original change
			// metadata is passed through so change tracking can still see where the change
			// started, and only then does the child-updated hook run.
			void Interfaces.IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			// Every ExtendedProperty child belongs to the single ExtendedProperties collection, so
			// the child argument is not inspected.
			CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
			{
				return ExtendedPropertiesCollectionMetadata;
			}

			ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
			{
				return ExtendedProperties;
			}

			// Compares with the singleton kind instance by reference. Any other kind falls through
			// to the base widget's collections.
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
			{
				if (ReferenceEquals(kind, ExtendedProperty.Kind.Instance))
					return ExtendedPropertiesCollectionMetadata;

				return base.GetChildCollectionMetadataForKind(kind);
			}
			// Read-only view of the style expression. Callers change it through SetStyle, which
			// takes expression text and goes through the descriptor.
			public Expressions.AbstractExpression Style { get { return _style; } }
			public void SetStyle(string value)
			{
				ServiceStudio.Expressions.AbstractExpression.SetExpression(this, StylePropertyDescriptor, value);
			}

			// Lists Style as this widget's only expression collection. Expression walkers use this
			// list to find the Style child.
			public sealed override IEnumerable<CollectionMetadata> Expressions { get {
				yield return StyleCollectionMetadata;
			} }

			// Matches by collection index. StylePropertyDescriptor was built with
			// StyleCollectionMetadata.Index, so the Style slot resolves here and any other index
			// goes to the base class.
			public sealed override Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
			{
				if (expressionIndex == StylePropertyDescriptor.CollectionIndex) return Style;
				return base.GetExpression(expressionIndex);
			}

			// Adding a Style expression requires the slot to be empty; MustNotBeSet enforces this
			// before the child is assigned and the after-add hook runs. Expressions for any other
			// property are handled by the base class.
			protected sealed override void AddExpression(Expressions.AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor) {
					Style.MustNotBeSet();
					SetStyle(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
				}
				else base.AddExpression(child);
			}

			// Removing the Style expression requires it to be present, and then clears the slot to
			// null. Unlike AddExpression, no after-child hook is called here.
			protected sealed override void RemoveExpression(Expressions.AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor) {
					Style.MustBeSet();
					SetStyle((Expressions.AbstractExpression)null, SetReason.PropertyChanged);
				}
				else base.RemoveExpression(child);
			}

			protected sealed override CollectionMetadata GetExpressionCollectionId(Expressions.AbstractExpression child)
			{
				if (child.AssociatedProperty.AsPropertyDescriptor == StylePropertyDescriptor)
					return StyleCollectionMetadata;
				return base.GetExpressionCollectionId(child);
			}

			// Style accepts an expression of any type. Other expression properties defer to the
			// base rules.
			public sealed override Expressions.RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
			{
				if (exprProperty.AsPropertyDescriptor == StylePropertyDescriptor)
					return ServiceStudio.Expressions.RequiredTypes.Any;
				return base.GetRequiredExpressionTypes(exprProperty);
			}
			// Default shown for Value. InitializeDefaultValues applies it, and the descriptor's
			// default lambda returns it as well.
			public string ValueDefaultValue { get { return "text"; } }
			// Builds all static metadata once per type. The metadata objects are created before
			// the descriptors because each descriptor refers back to its metadata through a
			// lambda.
			static Text()		{
				_nameGetter = obj => obj._name;
				_nameSetter = (obj, val) => obj._name = val;
				_valueGetter = obj => obj._value;
				_valueSetter = (obj, val) => obj._value = val;
				NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
				// The metadata default is the quoted literal form of the same "text" value that
				// ValueDefaultValue returns.
				ValuePropertyMetadata = new PropertyMetadata("Value", "Text", false, "\"text\"", false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);
				StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_extendedPropertiesGetter = obj => obj._extendedProperties;
				_extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;
				ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
				_styleGetter = obj => obj._style;
				_styleSetter = (obj, val) => obj._style = val;
				StyleCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Style, "Style", false, false, false, true, false, false, false, null, null, false, typeof(Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				NamePropertyDescriptor = new NamePropertyDescriptor<Text>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null), s => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));
				ValuePropertyDescriptor = new StringPropertyDescriptor<Text>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Value", "Text", null, null, false, false, false, true, true, true, false, obj => ((Text)obj).ValueDefaultValue, null), s => ValuePropertyMetadata, obj => obj.Value, (obj, val) => obj.Value = val, true);
				// The Style descriptor receives StyleCollectionMetadata.Index, which ties it to
				// the collection slot compared in GetExpression and used during XML child loading
				// and saving.
				StylePropertyDescriptor = new ExpressionStylePropertyDescriptor<Text>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ArrayString, "Style", "Style Classes", null, null, false, false, false, true, true, true, false, obj => null, null), s => StylePropertyMetadata, obj => obj.Style , null, null, StyleCollectionMetadata.Index, StylePropertyMetadata);
			}

			#region MetaModel

			#region Metadata

			#endregion
			#region Properties
			#endregion
			#endregion  // MetaModel

			#region Initializations
			// Fills Value only when it is null, so a name-only construction ends up with Value
			// "text", while a non-null Value is kept.
			private void InitializeDefaultValues() {
				if (Value == null) Value = ValueDefaultValue;
			}
			/// <summary>
			/// This constructor is meant for the generator only. It'll break things if called afterwards, don't use it yourself
			/// </summary>
			public Text(AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
			public Text(CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
			public Text(Placeholder parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
			public Text(PlaceholderArgument parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
			public Text(IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

			/// <summary>
			/// Creates a new text with the specified parent.
			/// </summary>
			public Text (IParent<AbstractTopLevelWidget> parent, string name) : base(parent) {
				// The collection starts as an empty sequence rather than null, so
				// ExtendedProperties and its Count can be read straight after construction.
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
				// Name assignment, defaults and the init hook run under the write lock, and
				// ExitWriteLock in the finally block releases it even if one of them throws.
				EnterWriteLock();
				try
				{
					SetName(name);
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}


			// Key-only constructor. It sets only the empty extended-properties sequence and leaves
			// name and defaults unassigned.
			private Text(ObjectKey key) : base(key) { _extendedProperties = Collections.EmptySequence<ExtendedProperty>(); }
			/// <summary>
			/// Constructs a copy of <paramref name="widget"/> to be fully merged into the local object.
			/// </summary>
			/// <remarks>
			/// Only for Service Studio internal usage, do not use.
			/// </remarks>
			[ModelAPIConstructor]
			internal Text(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name) : base(parent, key) {
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
				EnterWriteLock();
				try
				{
					SetName(name);
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally
				{
					ExitWriteLock();
				}
			}


			#endregion  // Initializations

			#region Serialization
			#region Deserialization
			// Reads fields in the exact order that Serialize writes them: name, value, style, then
			// extended properties. A null extended-properties result is replaced with an empty
			// sequence so later code never sees null.
			public Text(IUndoDeserializer reader) : base(reader) {
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
				reader.Read(out _name);
				reader.Read(out _value);
				reader.Read(out _style);
				reader.Read(out _extendedProperties);
				if (_extendedProperties == null) _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
			}
			#endregion
			#region Properties
			// Writes after the base state. Each field is written only when the writer accepts its
			// metadata, and the field order must stay aligned with the deserializing constructor.
			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name);
				if (writer.ShouldSerialize(ValuePropertyMetadata)) writer.Write(_value);
				if (writer.ShouldSerialize(StylePropertyMetadata)) writer.Write(_style);
				if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) writer.Write(ExtendedProperties);
			}
			#endregion

			#region Attributes
			// The base call comes first, then Name and Value are read as plain strings.
			public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
				/* Should be called at the beginning of the method to ensure the Name property is set first */
				base.LoadPropertyAttributes(loader);
				_name = loader.GetString(NamePropertyMetadata);
				_value = loader.GetString(ValuePropertyMetadata);
				// Style can be stored either as a child element or as an attribute. When it is not
				// stored as an element, the attribute text is parsed through SetStyle, and that
				// call is deferred with ExecuteDuringLoadOrImport.
				if (!loader.LoadExpressionOrSQLExpressionAsElement(StylePropertyMetadata)) {
					ExecuteDuringLoadOrImport(() => SetStyle(loader.GetString(StylePropertyMetadata)));
				}
			}
			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata)) saver.AddAttribute(NamePropertyMetadata, _name);
				if (saver.ShouldSave(this, ValuePropertyMetadata)) saver.AddAttribute(ValuePropertyMetadata, _value);
				// Style is written as an attribute only when it is not saved as an element, so
				// exactly one of SavePropertyAttributes and SaveChildren emits it.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(StylePropertyMetadata) && saver.ShouldSave(this, StylePropertyMetadata)) saver.AddAttribute(StylePropertyMetadata, _style);
			}
			#endregion
			#region Children
			protected override void InnerLoadChildren(IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				// This is the element-form counterpart of the attribute path: Style is loaded as a
				// child into its collection index, then extended properties are loaded if allowed.
				if (loader.LoadExpressionOrSQLExpressionAsElement(StylePropertyMetadata)) loader.LoadChildren(this, StylePropertyDescriptor.CollectionIndex);
				if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) loader.LoadChildren(this, ExtendedPropertiesCollectionMetadata.Index);
			}

			public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);
				// Saves Style as a child element under the same condition
				// LoadExpressionOrSQLExpressionAsElement checks on load, followed by extended
				// properties with their current count.
				if (saver.SaveExpressionOrSQLExpressionAsElement(StylePropertyMetadata) && saver.ShouldSave(this, StylePropertyMetadata)) saver.SaveChild(StylePropertyMetadata, StylePropertyDescriptor.CollectionIndex, Style);
				if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
			}
			#endregion
			#endregion

			#region Visitors
			// Double dispatch: each visitor callback receives the concrete Text type, so visitors
			// can handle Text specifically.
			[System.Diagnostics.DebuggerNonUserCode]
			public override sealed void Accept(WidgetVisitor visitor) { visitor.Visit(this); }

			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) { return visitor.OnEnter(this); }

			protected override void  CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) { visitor.OnExit(this); }
			#endregion  // Visitors

			[System.Diagnostics.DebuggerNonUserCode]
			public string HtmlTag { [System.Diagnostics.DebuggerNonUserCode] get { return "span"; } }

			// Both methods leave the dictionary unchanged, so Text adds no CSS properties of its
			// own.
			public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) { }

			public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) { }

			#region IScopeProvider
			// After any collection update, cached self-verification results of every direct
			// ExtendedProperty child are invalidated, since they can depend on their siblings.
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
				base.InnerOnAfterCollectionUpdate(collection, reason);
				this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
			}
			#endregion

			#region Merging

			// After a merge, raises a property update for each of Name, Value and Style that the
			// merge actually set.
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
				if (wasSet(ValuePropertyMetadata)) OnPropertyUpdate(ValuePropertyMetadata);
				if (wasSet(StylePropertyMetadata)) OnPropertyUpdate(StylePropertyMetadata);
			}

			// Copies Name and Value from the matched foreign Text using SetReason.Merge. A
			// property the match says to skip is recorded in skippedProperties instead of being
			// copied.
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				var matched = (Text)Match.ForeignObject;
				if (Match.SkipProperty( NamePropertyMetadata))
					skippedProperties.Add( NamePropertyMetadata);
				else
					SetName(matched.Name, SetReason.Merge);
				if (Match.SkipProperty( ValuePropertyMetadata))
					skippedProperties.Add( ValuePropertyMetadata);
				else
					SetValue(matched.Value, SetReason.Merge);
			}

			// Style is merged as an expression. SetExpression copies the foreign expression and
			// maps its references to local objects through MatchTree. The copied Style then takes
			// over the foreign Match, and that Match is pointed back at the local expression.
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				var matched = (Text)Match.ForeignObject;
				if (Match.SkipProperty( StylePropertyMetadata, matched == null ? null : matched.Style))
					skippedProperties.Add( StylePropertyMetadata);
				else {
					ServiceStudio.Expressions.AbstractExpression.SetExpression(this, StylePropertyDescriptor, matched.Style, obj => MatchTree.ForeignToLocal(obj));
					if (matched.Style != null) {
						Style.Match = matched.Style.Match;
						Style.Match.LocalObject = Style;
					}
				}
			}

			#endregion

			#region ApplyToTextResources
			// Reports Value as a translatable property resource. For Style, the work is delegated
			// to the expression itself, which is only done when Style exists.
			internal override void ApplyToTextResources(VisitTextResource action) {
				base.ApplyToTextResources(action);
            	if (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, ValuePropertyMetadata.Name, Value))
            		action(ValuePropertyMetadata.Name, TextResourceType.Property, Value);
                if (Style != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, StylePropertyMetadata.Name, Style))
                    Style.ApplyToTextResources(action);
			}
			#endregion ApplyToTextResources

			#region Scope

			// An unnamed Text cannot be referenced by name, so it is left out of scope whatever
			// the context.
			protected sealed override bool InnerExcludeFromScope(AbstractObject context , PropertyDescriptor propertyInEdition) {
				return Name.IsEmpty();
			}

			public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context) {
				return new TextScopeEntry(parent , context, this);
			}

			protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
				return new TextScopeCache(this);
			}

			#endregion

			#region Cache (preview)

			// A change to Value or Style alters the rendered preview, so the preview generation of
			// this widget and of its referrers is increased. Name changes do not trigger this.
			protected override void InnerRefreshState (RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState (reason, wasSet, additionalDataGetter);

				if (wasSet (ValuePropertyMetadata) || wasSet (StylePropertyMetadata)) {
					IncreasePreviewGeneration (ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration ();
				}
			}

			#endregion Cache (preview)
// Name may be left empty; InnerExcludeFromScope handles the unnamed case.
bool Interfaces.IObjectWithWritableName.NameIsOptional { get { return true; } }

			PropertyDescriptor Interfaces.IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }
 			#region Children
			private IEnumerable<AbstractMetadata> RuleMetadata() {
				return this.Metadata;
			}
			private IEnumerable<ExtendedProperty> RuleExtendedProperties() {
				return this.ExtendedProperties;
			}
		

			#endregion
		
			// Built on first access: the Name, Value and Style descriptors, plus a wrapper that
			// exposes the ExtendedProperties children as a property.
			protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
					if (specificProperties == null) {
						specificProperties = new List<IPropertyDescriptor>{ NamePropertyDescriptor, ValuePropertyDescriptor, StylePropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties")
};
					}
					return specificProperties;
				}
			}
			// Combines the inherited list (always empty here) with the specific descriptors,
			// applies the custom ordering once, and returns the same cached list afterwards.
			protected override List<IPropertyDescriptor> PropertyCollection {
				get {
					lock (typeof(Text)) {
						if (inheritedProperties == null) {
							inheritedProperties = new List<IPropertyDescriptor>();
						} 
						if (propertyCollection == null) {
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
		
			public override int HelpId{get { return 30050; }}
			public override int PropertyHelpId{get { return 30052; }}
		
				// Editable-text support maps the widget's text onto Value and its descriptor.
				PropertyDescriptor Interfaces.IWidgetWithEditableText.TextPropertyDescriptor { get { return ValuePropertyDescriptor; } }

			string Interfaces.IWidgetWithEditableText.Text { get { return Value; } set {  Value = value; } }



			string ServiceStudio.PluginAPI.Model.UI.IText.Value { get { return Value; } set { Value = value; } }

			// Plugin view of Style as plain text. It returns an empty string when no expression is
			// set, and assigning it re-parses the text through SetStyle.
			string ServiceStudio.PluginAPI.Model.UI.IText.Style { get { return Style != null ? Style.GetText() : string.Empty; } set { SetStyle(value); } }
			[System.Diagnostics.DebuggerNonUserCode]
			public string[] CssClasses { [System.Diagnostics.DebuggerNonUserCode] get { return this.GetWidgetWithFormattingCssClasses(); } }
			public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
			{
				return ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor.BasicExtendedPropertySuggestions;
			}

			// Returning null means Text declares no default property.
			public override PropertyDescriptor DefaultProperty {
				get {
					return null;
				}
			}

			// The plugin kind is the shared singleton for this widget kind.
			ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget.Kind { get { return AbstractTopLevelWidgetKind<Kind>.Instance; } }

			private AbstractObject MapForeignToLocal(AbstractObject obj)
			{
				return
					MatchTree.ForeignToLocal(obj);
			}
		}
	}
}
