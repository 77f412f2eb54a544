/*
 * Models two tutorial widgets: InlineExpression, a top-level widget that renders as a span and
 * holds an expression Value, a Style enumeration and an Example string, and Link, which adds a URL
 * expression to AbstractLink. Each static constructor builds raw field accessors, property
 * metadata and property descriptors before any instance exists, and the descriptors pass metadata
 * straight into their constructors. Instance constructors run their setup under the write lock and
 * then call OnAfterInit. Values move through binary undo serialization, XML attributes or child
 * elements, and merge, where a local object takes values from its matched foreign object.
 */
#pragma warning disable 1591 // Disable missing XML comment warning
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using ServiceStudio.Expressions;


using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;

using RuntimeModel = ServiceStudio.Model;

namespace ServiceStudio.Model
{
	public static partial class TutorialWidgets {

		#region Concrete Classes
		public sealed partial class InlineExpression : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IInlineExpressionWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.INonReferenceInlineExpressionWidget {
			/// <summary>
			/// Delegates that read and write the backing fields directly, with no property logic.
			/// They are the kind of accessor that SetURL in Link passes to CreateChangeField so
			/// undo can restore a field.
			/// </summary>
			private static readonly Func<InlineExpression, BridaNia.Model.Implementation.Enumerations.TutorialStyle> _styleGetter;
			private static readonly Func<InlineExpression, string> _exampleGetter;
			private static readonly Func<InlineExpression, AbstractExpression> _valueGetter;
			private static readonly Action<InlineExpression, BridaNia.Model.Implementation.Enumerations.TutorialStyle> _styleSetter;
			private static readonly Action<InlineExpression, string> _exampleSetter;
			private static readonly Action<InlineExpression, AbstractExpression> _valueSetter;
			/// <summary>
			/// Metadata objects used as keys for serialization decisions, merge skipping, wasSet
			/// checks and property update events. Value and Style are built with the fifth flag
			/// true and Example with it false.
			/// </summary>
			public static readonly PropertyMetadata ValuePropertyMetadata;
			public static readonly PropertyMetadata StylePropertyMetadata;
			public static readonly PropertyMetadata ExamplePropertyMetadata;
			/// <summary>
			/// Describes Value as a child collection that accepts AbstractExpressionKind children,
			/// so the expression can be stored and loaded as a nested element.
			/// </summary>
			public static readonly CollectionMetadata ValueCollectionMetadata;
			public static readonly ExpressionPropertyDescriptor<InlineExpression> ValuePropertyDescriptor;
			public static readonly PropertyDescriptors.EnumPropertyDescriptor<InlineExpression, BridaNia.Model.Implementation.Enumerations.TutorialStyle> StylePropertyDescriptor;
			public static readonly PropertyDescriptors.StringPropertyDescriptor<InlineExpression> ExamplePropertyDescriptor;
			/// <summary>
			/// Lazily built, type-wide caches of descriptors. They are shared by every
			/// InlineExpression instance.
			/// </summary>
			private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Order matters here: each metadata object is assigned before the descriptor
			/// constructor that takes it as a direct argument. Passing a still-null static field
			/// would store null inside the descriptor.
			/// </summary>
			static InlineExpression() {
				_styleGetter = delegate(InlineExpression obj) { return obj._style; };
				_styleSetter = delegate(InlineExpression obj, BridaNia.Model.Implementation.Enumerations.TutorialStyle val) { obj._style = val; };
				_exampleGetter = delegate(InlineExpression obj) { return obj._example; };
				_exampleSetter = delegate(InlineExpression obj, String val) { obj._example = val; };
				// Each metadata object gets its property name as the key, followed by a fixed run
				// of flags.
				ValuePropertyMetadata = new PropertyMetadata("Value", null, false, global::System.String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				StylePropertyMetadata = new PropertyMetadata("Style", null, false, global::System.String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				ExamplePropertyMetadata = new PropertyMetadata("Example", null, false, global::System.String.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_valueGetter = delegate(InlineExpression obj) { return obj._value; };
				_valueSetter = delegate(InlineExpression obj, ServiceStudio.Expressions.AbstractExpression val) { obj._value = val; };
				// Ties Value to CollectionIndex.Value. InnerLoadChildren, SaveChildren and the
				// descriptor all use this index to find the expression child.
				ValueCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Value, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				// Unlike the field delegates above, these accessors go through the public
				// properties. Any change-tracking in those properties therefore runs when the
				// descriptors read or write.
				Func<InlineExpression, ServiceStudio.Expressions.AbstractExpression> _valueGetterFunc = delegate(InlineExpression obj) { return obj.Value; };
				Func<InlineExpression, BridaNia.Model.Implementation.Enumerations.TutorialStyle> _styleGetterFunc = delegate(InlineExpression obj) { return obj.Style; };
				Action<InlineExpression, BridaNia.Model.Implementation.Enumerations.TutorialStyle> _styleSetterFunc = delegate(InlineExpression obj, BridaNia.Model.Implementation.Enumerations.TutorialStyle val) { obj.Style = val; };
				Func<InlineExpression, String> _exampleGetterFunc = delegate(InlineExpression obj) { return obj.Example; };
				Action<InlineExpression, String> _exampleSetterFunc = delegate(InlineExpression obj, String val) { obj.Example = val; };
				// The Value descriptor has no setter, so editors cannot assign the expression as a
				// plain value. It changes through AbstractExpression.SetExpression or the child
				// collection identified by CollectionIndex.Value, and its default-value delegate
				// returns null.
				ValuePropertyDescriptor = new ExpressionPropertyDescriptor<InlineExpression>(
					new RuntimeModel.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.BinaryExpression, "Value", "Expression", null, null, false, false, false, true, true, false, false, delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null),
					(o) => ValuePropertyMetadata,
					_valueGetterFunc, null, null, BridaNia.Model.Implementation.CollectionIndex.Value, ValuePropertyMetadata, false
				);
				// The default-value delegate casts the object to InlineExpression and returns its
				// StyleDefaultValue, so the default can differ from one instance to another.
				StylePropertyDescriptor = new RuntimeModel.PropertyDescriptors.EnumPropertyDescriptor<InlineExpression, BridaNia.Model.Implementation.Enumerations.TutorialStyle>(
					new RuntimeModel.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration, "Style", "Style Classes", null, null, false, false, false, true, true, false, false, delegate(ServiceStudio.Model.Interfaces.IObject obj) { return (BridaNia.Model.Implementation.Enumerations.TutorialStyle)((InlineExpression)obj).StyleDefaultValue; }, null),
					(o) => StylePropertyMetadata,
					_styleGetterFunc, _styleSetterFunc
				);
				// Example is a plain string property with a getter and setter through the public
				// Example property. Its default-value delegate returns null.
				ExamplePropertyDescriptor = new RuntimeModel.PropertyDescriptors.StringPropertyDescriptor<InlineExpression>(
					new RuntimeModel.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.String, "Example", "Example", null, null, false, false, false, true, true, true, false, delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null),
					(o) => ExamplePropertyMetadata,
					_exampleGetterFunc, _exampleSetterFunc, false
				);
			}
			/// <summary>
			/// A Style still equal to the enumeration's zero value is treated as unset and replaced
			/// by StyleDefaultValue. As a result, a Style explicitly set to the zero member is also
			/// overwritten here.
			/// </summary>
			private void InitializeDefaultValues() {
				if (Style == default(BridaNia.Model.Implementation.Enumerations.TutorialStyle)) { Style = StyleDefaultValue; }
			}
			/// <summary>
			/// These overloads fix at compile time which parent kinds may own the widget. All of
			/// them funnel into the IParent constructor below.
			/// </summary>
			public InlineExpression(ScriptNodes.Task parent) : this((IParent<AbstractTopLevelWidget>) parent) { }
			public InlineExpression(TutorialWidgets.IfBranch parent) : this((IParent<AbstractTopLevelWidget>) parent) { }
			public InlineExpression(TutorialWidgets.SubTask parent) : this((IParent<AbstractTopLevelWidget>) parent) { }
			public InlineExpression(TutorialWidgets.ListItem parent) : this((IParent<AbstractTopLevelWidget>) parent) { }
			public InlineExpression(TutorialWidgets.AbstractContainer parent) : this((IParent<AbstractTopLevelWidget>) parent) { }
			/// <summary>
			/// Default initialization and OnAfterInit run inside the write lock. The finally block
			/// releases the lock even if either step throws.
			/// </summary>
			public InlineExpression(IParent<AbstractTopLevelWidget> parent) : base(parent) {
				EnterWriteLock();
				try {
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally { ExitWriteLock(); }
			}
			/// <summary>
			/// Only passes the key to the base class. Unlike the other constructors, it skips
			/// InitializeDefaultValues and OnAfterInit.
			/// </summary>
			private InlineExpression(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }
			/// <summary>
			/// Builds the widget with both a parent and an existing object key. Apart from the key,
			/// it initializes exactly like the public parent constructor.
			/// </summary>
			[ModelAPIConstructor]
			internal InlineExpression(IParent<AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key) {
				EnterWriteLock();
				try {
					InitializeDefaultValues();
					OnAfterInit();
				}
				finally { ExitWriteLock(); }
			}
			/// <summary>
			/// Restores fields from the undo stream in the order Value, Style, Example. This must
			/// match the order in which Serialize writes them.
			/// </summary>
			public InlineExpression(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
				reader.Read<ServiceStudio.Expressions.AbstractExpression>(out _value);
				reader.Read<BridaNia.Model.Implementation.Enumerations.TutorialStyle>(out _style);
				reader.Read(out _example);
			}
			/// <summary>
			/// Writes the same three fields, each only if the writer reports that its metadata
			/// should be serialized. Style is boxed as Enum so it uses the writer's Enum overload.
			/// </summary>
			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(ValuePropertyMetadata)) { writer.Write(_value); }
				if(writer.ShouldSerialize(StylePropertyMetadata)) { writer.Write((Enum)_style); }
				if(writer.ShouldSerialize(ExamplePropertyMetadata)) { writer.Write(_example); }
			}
			/// <summary>
			/// Style and Example are always read from attributes.
			/// </summary>
			public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				_style = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.TutorialStyle>(StylePropertyMetadata);	
				_example = loader.GetString(ExamplePropertyMetadata);	
				// When the loader says Value is stored as an element, it arrives later through
				// InnerLoadChildren. Otherwise the attribute string is parsed by SetValue,
				// deferred through ExecuteDuringLoadOrImport rather than run immediately.
				if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) { 
					ExecuteDuringLoadOrImport(
						delegate {
							SetValue(loader.GetString(ValuePropertyMetadata));
						}
					);
				}
			}
			/// <summary>
			/// Style and Example are written as attributes only when ShouldSave allows it.
			/// </summary>
			public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if(saver.ShouldSave(this, StylePropertyMetadata)) { saver.AddAttribute(StylePropertyMetadata, (Enum)_style); }
				if(saver.ShouldSave(this, ExamplePropertyMetadata)) { saver.AddAttribute(ExamplePropertyMetadata, _example); }
				// Mirrors loading: Value becomes an attribute only when the saver is not in
				// element mode. SaveChildren handles the element case, so exactly one of the two
				// paths emits Value.
				if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
					if (saver.ShouldSave(this, ValuePropertyMetadata)) { saver.AddAttribute(ValuePropertyMetadata, _value); }
			}
			/// <summary>
			/// Counterpart of the attribute branch in LoadPropertyAttributes. In element mode, the
			/// Value expression is loaded as a child of the Value collection.
			/// </summary>
			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
					loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
			}
			/// <summary>
			/// Writes Value as a child element only when element mode is active and ShouldSave
			/// allows it.
			/// </summary>
			public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
				base.SaveChildren(saver);
				if(saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata)) {
					saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value); } 
			}
			/// <summary>
			/// Double dispatch: the visitor's overload for InlineExpression is chosen, and the
			/// recursive visitor gets matching enter and exit callbacks.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor) { visitor.Visit(this); }
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) { return visitor.OnEnter(this); }
			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) { visitor.OnExit(this); }
			/// <summary>
			/// The widget's HTML element is a span with no CSS classes. The two CSS methods below
			/// leave the dictionary unchanged, so widget properties add no CSS.
			/// </summary>
			[DebuggerNonUserCode]
			public string HtmlTag {
				[DebuggerNonUserCode]
				get { return "span"; }
			}
			[DebuggerNonUserCode]
			public string[] CssClasses {
				[DebuggerNonUserCode]
				get { return BridaNia.RuntimeCommon.EmptyArray<string>.Instance; }
			}
			public void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) { }
			public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) { }
			/// <summary>
			/// After a merge, raises a property update for each of the three properties that wasSet
			/// reports as changed, once the base class has raised its own.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(ValuePropertyMetadata)) { OnPropertyUpdate(ValuePropertyMetadata); }
				if (wasSet(StylePropertyMetadata)) { OnPropertyUpdate(StylePropertyMetadata); }
				if (wasSet(ExamplePropertyMetadata)) { OnPropertyUpdate(ExamplePropertyMetadata); }
			}
			/// <summary>
			/// Copies Style and Example from the matched foreign object using SetReason.Merge. Any
			/// property the match says to skip is added to skippedProperties for the caller
			/// instead. Value is not handled here; MergeExpressionsAndSQLExpressions handles it.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				InlineExpression foreignObj = (InlineExpression)Match.ForeignObject;
				if (Match.SkipProperty(StylePropertyMetadata)) { skippedProperties.Add(StylePropertyMetadata); }
				else
					SetStyle(foreignObj.Style, SetReason.Merge);
				if (Match.SkipProperty(ExamplePropertyMetadata)) { skippedProperties.Add(ExamplePropertyMetadata); }
				else
					SetExample(foreignObj.Example, SetReason.Merge);
			}
			/// <summary>
			/// Value is merged by rebuilding the foreign expression locally. ForeignToLocal maps
			/// any object the expression refers to onto its local counterpart.
			/// </summary>
			internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				InlineExpression foreignObj = (InlineExpression)Match.ForeignObject;
				if (Match.SkipProperty(ValuePropertyMetadata, foreignObj?.Value)) { skippedProperties.Add(ValuePropertyMetadata); }
				else {
					AbstractExpression.SetExpression(this, ValuePropertyDescriptor, foreignObj.Value, 
						delegate(AbstractObject obj) { return MatchTree.ForeignToLocal(obj); }
					);
					// The new local expression takes over the foreign expression's Match, and the
					// match is pointed back at it as LocalObject, so later merge steps can pair
					// the two. When the foreign Value is null, no match is copied.
					if (foreignObj.Value != null) { Value.Match = foreignObj.Value.Match; Value.Match.LocalObject = Value; }
				}
			}
			/// <summary>
			/// Text resources inside Value are visited only when Value exists and the object kind
			/// reports translation resources for the Value property.
			/// </summary>
			internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action) {
				base.ApplyToTextResources(action);
				if (this.Value != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, ValuePropertyMetadata.Name, this.Value))
					Value.ApplyToTextResources(action);
			}
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) { return new InlineExpressionScopeEntry(parent, context, this); }
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() { return new InlineExpressionScopeCache(this); }
			/// <summary>
			/// A Style or Example change bumps this widget's preview generation and also that of
			/// its referers.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(StylePropertyMetadata) || wasSet(ExamplePropertyMetadata)) { IncreasePreviewGeneration(ContentObjectChangeType.Self); IncreaseReferersPreviewGeneration(); }
			}
			/// <summary>
			/// Built on first access, and called under the type lock from PropertyCollection. Holds
			/// the three descriptors in the order Value, Style, Example.
			/// </summary>
			protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
				get {
					if (specificProperties == null) {
						specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() { ValuePropertyDescriptor, StylePropertyDescriptor, ExamplePropertyDescriptor };
					}
					return specificProperties;
				}
			}
			/// <summary>
			/// Locks on the type so the shared list is built once. inheritedProperties starts
			/// empty, so the result is the specific descriptors reordered by
			/// CustomizePropertiesOrder.
			/// </summary>
			protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
				get {
					lock (typeof(InlineExpression)) {
						if (inheritedProperties == null) {
							inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						}
						if (propertyCollection == null) {
							propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			/// <summary>
			/// A Value change bumps only this widget's preview generation, and only while Example
			/// is empty. A non-empty Example leaves the generation untouched by Value edits.
			/// </summary>
			internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
				base.RefreshState(reason, wasSet, additionalDataGetter);
				if (wasSet(ValuePropertyMetadata) && (BridaNia.RuntimeCommon.StringUtils.IsEmpty(Example))) { IncreasePreviewGeneration(ContentObjectChangeType.Self); }
			}
		}

		public sealed partial class Link : TutorialWidgets.AbstractLink {
			/// <summary>
			/// Backing field for the URL expression. It is null when no URL child is present, which
			/// ChildCollectionIsEmpty relies on.
			/// </summary>
			private AbstractExpression _url;
			private static readonly Func<Link, AbstractExpression> _urlGetter;
			private static readonly Action<Link, AbstractExpression> _urlSetter;
			public static readonly PropertyMetadata URLPropertyMetadata;
			public static readonly CollectionMetadata URLCollectionMetadata;
			public static readonly ExpressionPropertyDescriptor<Link> URLPropertyDescriptor;
			/// <summary>
			/// Per-instance cache of base properties plus URLPropertyDescriptor. Unlike
			/// InlineExpression's lists, it is not shared between instances.
			/// </summary>
			private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
			public sealed override TutorialWidgets.AbstractLinkKind AbstractLinkKind { get { return TutorialWidgets.AbstractLinkKind<TutorialWidgets.Link.Kind>.Instance; } }
			/// <summary>
			/// Central setter for URL, used by AddExpression and RemoveExpression.
			/// </summary>
			private void SetURL(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
				// Reference equality skips assigning the same instance again, so no undo entry or
				// update event is produced.
				if (!object.ReferenceEquals(_url, value)) {
					EnterWriteLock();
					try {
						// Records the old value through the raw field accessors before the field
						// changes, so undo can put it back.
						ServiceStudio.Undo.Operations.CreateChangeField<Link, ServiceStudio.Expressions.AbstractExpression>(this, _urlGetter, _urlSetter, URLPropertyDescriptor.PropertyCSharpType);
						_url = value;
						// The update event is raised unless SkipPropertyUpdate says this value
						// should not raise one.
						if (!SkipPropertyUpdate(value)) { OnPropertyUpdate(URLPropertyMetadata); }
					}
					finally { ExitWriteLock(); }
				}
			}
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
			/// <summary>
			/// Built on first access and materialized with ToArray, so later reads return the same
			/// sequence without concatenating again.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
				get {
					if (properties == null) {
						properties = base.Properties.Concat(
							new[] {
								URLPropertyDescriptor
							}
						).ToArray();
					}
					return properties;
				}
			}
			/// <summary>
			/// Resolves URL locally and leaves every other name to the base class.
			/// </summary>
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
				if (name == URLPropertyDescriptor.Name) return URLPropertyDescriptor;
				return base.GetPropertyByName(name);
			}
			/// <summary>
			/// Runs the base validation first, then lets URLPropertyDescriptor add its own
			/// messages.
			/// </summary>
			protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
				URLPropertyDescriptor.Validate(this, addMessage);
			}
			/// <summary>
			/// Because this is an iterator, nothing runs until it is enumerated. For
			/// IIntermediateObject, it yields only the metadata collection.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield break;
				}
				// For any other type, CheckIfTypeIsInTypesForESpaceElementSelector is called and
				// the sequence ends empty.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			[DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield break;
				}
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
			/// <summary>
			/// Yields four collections in a fixed order: text resources, metadata, URL and Value.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
				get {
					yield return TextResourcesCollectionMetadata;
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return URLCollectionMetadata;
					yield return ValueCollectionMetadata;
				}
			}
			/// <summary>
			/// The URL collection accepts only expression kinds that are also allowed in this link.
			/// </summary>
			public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				if (collectionIndex == URLPropertyDescriptor.CollectionIndex) return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			/// <summary>
			/// Exposes the single URL expression as a sequence.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				if (collectionIndex == URLPropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(URL);
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			/// <summary>
			/// The URL collection counts as empty exactly when URL is null.
			/// </summary>
			public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
				if (collectionIndex == URLPropertyDescriptor.CollectionIndex) return URL == null;
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
			public ServiceStudio.Expressions.AbstractExpression URL { get { return _url; } }
			/// <summary>
			/// Turns text into an expression through SetExpression with the URL descriptor. It does
			/// not assign the field directly.
			/// </summary>
			public void SetURL(string value) { ServiceStudio.Expressions.AbstractExpression.SetExpression(this, URLPropertyDescriptor, value); }
			/// <summary>
			/// Lists the expression collections URL and Value, in that order.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions {
				get {
					yield return URLCollectionMetadata;
					yield return ValueCollectionMetadata;
				}
			}
			public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
				if (expressionIndex == URLPropertyDescriptor.CollectionIndex) return URL;
				return base.GetExpression(expressionIndex);
			}
			/// <summary>
			/// Adding a URL child requires that no URL is set yet. The child is stored through
			/// SetURL with SetReason.PropertyChanged before OnAfterChildAdded runs; other
			/// expressions go to the base class.
			/// </summary>
			protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child) {
				if (child.AssociatedProperty.AsPropertyDescriptor == URLPropertyDescriptor) { global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(URL); SetURL(child, SetReason.PropertyChanged); OnAfterChildAdded(child); }
				else { base.AddExpression(child); }
			}
			/// <summary>
			/// Removing the URL child requires that a URL is set, and clears it through SetURL so
			/// the change is undoable.
			/// </summary>
			protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child) {
				if (child.AssociatedProperty.AsPropertyDescriptor == URLPropertyDescriptor) { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(URL); SetURL(null, SetReason.PropertyChanged); }
				else { base.RemoveExpression(child); }
			}
			/// <summary>
			/// Maps a URL expression to URLCollectionMetadata and leaves other expressions to the
			/// base class.
			/// </summary>
			protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child) {
				if (child.AssociatedProperty.AsPropertyDescriptor == URLPropertyDescriptor) return URLCollectionMetadata;
				return base.GetExpressionCollectionId(child);
			}
			/// <summary>
			/// A URL expression must evaluate to Text, resolved against the owning eSpace. Other
			/// expression properties use the base rules.
			/// </summary>
			public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) {
				RequiredTypes result;
				if (exprProperty.AsPropertyDescriptor == URLPropertyDescriptor) result = new RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Text);
				else {
					result = base.GetRequiredExpressionTypes(exprProperty);
				}
				return result;
			}
			/// <summary>
			/// Adds the mandatory-value messages for URL and lets the base class check the others.
			/// </summary>
			public sealed override void ValidateMandatoryOfExpression(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
				if (exprProperty.AsPropertyDescriptor == URLPropertyDescriptor) URLPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
				else base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			}
			/// <summary>
			/// Builds metadata and accessors before the descriptor, because URLPropertyMetadata is
			/// passed to its constructor directly.
			/// </summary>
			static Link() {
				URLPropertyMetadata = new PropertyMetadata("URL", null, false, global::System.String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
				_urlGetter = delegate(Link obj) { return obj._url; };
				_urlSetter = delegate(Link obj, ServiceStudio.Expressions.AbstractExpression val) { obj._url = val; };
				// Ties URL to CollectionIndex.URL, the index checked by the collection and
				// expression overrides above.
				URLCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.URL, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
				Func<Link, ServiceStudio.Expressions.AbstractExpression> _urlGetterFunc = delegate(Link obj) { return obj.URL; };
				// Like Value in InlineExpression, the URL descriptor has no setter and a null
				// default. Changes go through SetExpression or the child collection.
				URLPropertyDescriptor = new ExpressionPropertyDescriptor<Link>(
					new RuntimeModel.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.BinaryExpression, "URL", "URL", null, null, false, false, false, true, true, false, false, delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null),
					(o) => URLPropertyMetadata,
					_urlGetterFunc, null, null, BridaNia.Model.Implementation.CollectionIndex.URL, URLPropertyMetadata, false
				);
			}
			/// <summary>
			/// These typed overloads limit which parent kinds can own a link, and all of them
			/// forward to the IParent constructor.
			/// </summary>
			public Link(ScriptNodes.Task parent) : this((IParent<AbstractTopLevelWidget>) parent) { }
			public Link(TutorialWidgets.IfBranch parent) : this((IParent<AbstractTopLevelWidget>) parent) { }
			public Link(TutorialWidgets.SubTask parent) : this((IParent<AbstractTopLevelWidget>) parent) { }
			public Link(TutorialWidgets.ListItem parent) : this((IParent<AbstractTopLevelWidget>) parent) { }
			public Link(TutorialWidgets.AbstractContainer parent) : this((IParent<AbstractTopLevelWidget>) parent) { }
			/// <summary>
			/// Link has no default values to set, so only OnAfterInit runs under the write lock.
			/// The finally block releases the lock even if it throws.
			/// </summary>
			public Link(IParent<AbstractTopLevelWidget> parent) : base(parent) {
				EnterWriteLock();
				try {
					OnAfterInit();
				}
				finally { ExitWriteLock(); }
			}
		}
		#endregion
	}
}
