/*
 * Defines two reference web widgets as nested classes of WebWidgets: a password input and a link.
 * Each one answers its signature interfaces through explicit members that forward to its own
 * properties, cast margin and width enums, or filter extended properties and children with OfType.
 * Each dispatches visitors to its own overloads and lists child collection metadata, so tree
 * walkers can find children by type. The password input's typed-parent constructors all lead to
 * one constructor that runs OnAfterInit under the write lock. The link also owns a sequence of
 * child widgets, and collection index 112 routes its lookup, kind checks, emptiness test,
 * load-time allocation and merge ordering to that sequence.
 */
using System.Linq;
using ServiceStudio.Scope;
using ServiceStudio.Model.PropertyDescriptors;
namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ReferenceInputPassword : WebWidgets.AbstractReferenceInput, global::BridaNia.Model.UI.IWidgetSignature, global::BridaNia.Model.IObjectSignature, global::BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractInput, ServiceStudio.Model.Interfaces.ISubmittableWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IWidgetWithMandatory, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
		{
			// Never returns null. When TextResources is null, or its Resources is null, the ??
			// falls back to an empty sequence, so signature readers can enumerate without
			// checking.
			System.Collections.Generic.IEnumerable<global::BridaNia.Model.ITextResource> global::BridaNia.Model.UI.IWidgetSignature.TextResources
			{
				get
				{
					return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<global::BridaNia.Model.ITextResource>();
				}
			}
			
			// Converts the signature culture value with ToCultureInfo before calling the widget's
			// own overload. The id and value pass through unchanged.
			void global::BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				this.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			}
			
			// The signature name differs, but this forwards id and behavior unchanged to
			// CreateOrUpdateTranslationBehavior. No conversion happens here.
			void global::BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}
			
			// A plain enum-to-enum cast keeps the numeric value, not the member name. Signature
			// readers see the right member only while both enums keep matching underlying values.
			global::BridaNia.Model.Enumerations.EffectiveMarginLeftType global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.EffectiveMarginLeft
			{
				get
				{
					return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft;
				}
			}
			
			// Same numeric cast as EffectiveMarginLeft, with the same dependence on matching enum
			// values.
			global::BridaNia.Model.Enumerations.EffectiveWidthType global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.EffectiveWidth
			{
				get
				{
					return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth;
				}
			}
			
			// Hands out the widget's Mandatory expression object itself, typed as the signature
			// expression interface.
			global::BridaNia.Model.IExpression global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.Mandatory
			{
				get
				{
					return this.Mandatory;
				}
			}
			
			// Margins are returned as the stored strings, with no parsing or unit handling here.
			string global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.MarginLeft
			{
				get
				{
					return this.MarginLeft;
				}
			}
			
			string global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.MarginTop
			{
				get
				{
					return this.MarginTop;
				}
			}
			
			// The signature calls this StyleClasses, but the value comes from the widget's Style
			// property.
			string global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.StyleClasses
			{
				get
				{
					return this.Style;
				}
			}
			
			global::BridaNia.Model.IExpression global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.Visible
			{
				get
				{
					return this.Visible;
				}
			}
			
			string global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.Width
			{
				get
				{
					return this.Width;
				}
			}
			
			// OfType filters rather than casts. Extended properties that do not implement the
			// signature interface are skipped instead of throwing, and the query is deferred, so
			// it reflects the collection at enumeration time.
			System.Collections.Generic.IEnumerable<global::BridaNia.Model.IExtendedPropertySignature> global::BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature.ExtendedProperties
			{
				get
				{
					return this.ExtendedProperties.OfType<global::BridaNia.Model.IExtendedPropertySignature>();
				}
			}
			
			// Every password input reports the same Instance held by the generic kind holder for
			// its nested Kind type.
			public sealed override WebWidgets.AbstractReferenceInputKind AbstractReferenceInputKind
			{
				get
				{
					return WebWidgets.AbstractReferenceInputKind<WebWidgets.ReferenceInputPassword.Kind>.Instance;
				}
			}
			
			// Double dispatch: passing this with the static type ReferenceInputPassword selects
			// the visitor's overload for this exact class.
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}
			
			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
			
			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			
			// Lists the child collections that may hold objects of type Type. Matching uses exact
			// Type equality, so a subtype or a related interface that is not listed gets nothing.
			// For the password input only the extended properties collection qualifies, and only
			// for IIntermediateObject or IReferenceElement.
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceElement))
				{
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				// Reached only for types with no matching collection. Because of the yield break
				// after it, the sequence is empty whatever the check decides, unless the check
				// throws.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				yield break;
			}

			// For this class the Directly variant gives the same answers as the method above:
			// extended properties for the same two interfaces, nothing otherwise.
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceElement))
				{
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				yield break;
			}
			
			// Callers see the collections in this order: text resources, extended properties,
			// Mandatory, Visible. The password input has no child widget sequence of its own.
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield return AbstractReferenceInput.MandatoryCollectionMetadata;
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
				}
			}
		
			static ReferenceInputPassword() {
			}
			
			// Each typed-parent overload only limits at compile time which parents are accepted.
			// All of them cast to IParent and forward to the constructor that does the
			// initialization.
			public ReferenceInputPassword(ReferenceWebBlock parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)(parent))
			{
			}
			
			public ReferenceInputPassword(WebWidgets.ReferenceCustomPlaceholderWidget parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)(parent))
			{
			}
			
			public ReferenceInputPassword(WebWidgets.AbstractReferenceCell parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)(parent))
			{
			}
			
			public ReferenceInputPassword(WebWidgets.AbstractReferenceContainer parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)(parent))
			{
			}
			
			public ReferenceInputPassword(WebWidgets.ReferenceIfBranch parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)(parent))
			{
			}
			
			public ReferenceInputPassword(WebWidgets.ReferenceListRecords parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)(parent))
			{
			}
			
			public ReferenceInputPassword(WebWidgets.ReferenceLink parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)(parent))
			{
			}
			
			public ReferenceInputPassword(WebWidgets.ReferenceEmailLink parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)(parent))
			{
			}
			
			public ReferenceInputPassword(WebWidgets.ReferencePlaceholder parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)(parent))
			{
			}
			
			public ReferenceInputPassword(WebWidgets.ReferencePlaceholderArgument parent) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>)(parent))
			{
			}
			
			// OnAfterInit runs while the write lock is held. The finally releases the lock even if
			// OnAfterInit throws, so a failed construction does not leave it held.
			public ReferenceInputPassword(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent) : base(parent)
			{
				this.EnterWriteLock();
				try {
					this.OnAfterInit();
				}
				finally {
					this.ExitWriteLock();
				}
			}
			
			// Builds the object from an ObjectKey alone. Unlike the parent constructors, its body
			// neither takes the write lock nor calls OnAfterInit.
			private ReferenceInputPassword(global::BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
			}
			
			// Like the parent-only constructor, but it also passes an existing ObjectKey to the
			// base. OnAfterInit still runs under the write lock, with the same finally release.
			[ModelAPIConstructor]
			internal ReferenceInputPassword(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent, global::BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
			{
				this.EnterWriteLock();
				try {
					this.OnAfterInit();
				}
				finally {
					this.ExitWriteLock();
				}
			}
			
			// Restores the widget from an undo deserializer. This body does not call OnAfterInit
			// or take the lock.
			public ReferenceInputPassword(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
			{
			}
			
			// The widget visitor's overload is chosen through the IInputPassword interface, not
			// the class. A widget visitor therefore treats this the same as any other
			// IInputPassword implementation.
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor)
			{
				visitor.Visit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword)this);
			}
			
			// Uses the same interface-typed dispatch for entering and leaving a recursive widget
			// walk.
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
			{
				return visitor.OnEnter((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword)this);
			}
			
			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
			{
				visitor.OnExit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword)this);
			}
			
			// Each call creates a new scope entry wrapping this widget with the given parent entry
			// and context. Entries are not reused here.
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
			{
				return new WebWidgets.ReferenceInputPassword.ReferenceInputPasswordScopeEntry(parent, context, this);
			}
			
			// Factory for the top-level scope cache; the cache it returns is bound to this
			// instance.
			protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new WebWidgets.ReferenceInputPassword.ReferenceInputPasswordScopeCache(this);
			}
			
			// Returns the style descriptor shared from
			// AbstractReferenceTopLevelWidgetWithParentEditRecord rather than one specific to this
			// class.
			public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty()
			{
				return AbstractReferenceTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
			}
			
			// The cast to IInputPassword decides at compile time which
			// WidgetExtensions.GetHtmlAttributeValue overload resolves the attribute.
			public override string GetHtmlAttributeValue(string attribute)
			{
				return WidgetExtensions.GetHtmlAttributeValue((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword)this, attribute);
			}
		}
		
		public sealed partial class ReferenceLink : WebWidgets.AbstractReferenceSubmitWidget, global::BridaNia.Model.UI.IWidgetSignature, global::BridaNia.Model.IObjectSignature, global::BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, global::BridaNia.Model.UI.Web.Widgets.ILinkWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ILink, ServiceStudio.Model.Interfaces.ILinkWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractSubmitWidget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
		{
			// This static getter and setter pair is given to the undo operation, so it can read
			// and later restore _childWidgets on the instance passed to it. One pair serves every
			// ReferenceLink.
			private static readonly System.Func<ReferenceLink, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;
			private static readonly System.Action<ReferenceLink, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
			// Same null-safe fallback as the password input: the result is an empty sequence when
			// either TextResources or its Resources is null.
			System.Collections.Generic.IEnumerable<global::BridaNia.Model.ITextResource> global::BridaNia.Model.UI.IWidgetSignature.TextResources
			{
				get
				{
					return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<global::BridaNia.Model.ITextResource>();
				}
			}
			
			// Converts the signature culture with ToCultureInfo, then uses the widget's own
			// translation overload.
			void global::BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value)
			{
				this.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			}
			
			// Forwards to CreateOrUpdateTranslationBehavior without changing id or behavior.
			void global::BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior)
			{
				this.CreateOrUpdateTranslationBehavior(id, behavior);
			}
			
			// Exposes the widget's IsDefault flag unchanged.
			bool global::BridaNia.Model.UI.Web.Widgets.ILinkWidgetSignature.IsDefault
			{
				get
				{
					return this.IsDefault;
				}
			}
			
			// As on the password input, the signature's StyleClasses reads the Style property.
			string global::BridaNia.Model.UI.Web.Widgets.ILinkWidgetSignature.StyleClasses
			{
				get
				{
					return this.Style;
				}
			}
			
			global::BridaNia.Model.IExpression global::BridaNia.Model.UI.Web.Widgets.ILinkWidgetSignature.Visible
			{
				get
				{
					return this.Visible;
				}
			}
			
			// Deferred OfType filter: extended properties that do not implement the signature
			// interface are left out without an exception.
			System.Collections.Generic.IEnumerable<global::BridaNia.Model.IExtendedPropertySignature> global::BridaNia.Model.UI.Web.Widgets.ILinkWidgetSignature.ExtendedProperties
			{
				get
				{
					return this.ExtendedProperties.OfType<global::BridaNia.Model.IExtendedPropertySignature>();
				}
			}
			
			// Only child widgets implementing IWebWidgetSignature appear, in ChildWidgets order.
			// Any others are skipped silently.
			System.Collections.Generic.IEnumerable<global::BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> global::BridaNia.Model.UI.Web.Widgets.ILinkWidgetSignature.Widgets
			{
				get
				{
					return this.ChildWidgets.OfType<global::BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>();
				}
			}
			
			// Every link shares the Instance held by the generic submit-widget kind holder for its
			// nested Kind type.
			public sealed override WebWidgets.AbstractReferenceSubmitWidgetKind AbstractReferenceSubmitWidgetKind
			{
				get
				{
					return WebWidgets.AbstractReferenceSubmitWidgetKind<WebWidgets.ReferenceLink.Kind>.Instance;
				}
			}
			
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor)
			{
				visitor.Visit(this);
			}
			
			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
			{
				return visitor.OnEnter(this);
			}
			
			[global::System.Diagnostics.DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
			{
				visitor.OnExit(this);
			}
			
			// Exact type matches decide the result. Most listed types map to ChildWidgets alone.
			// For example, IWidget yields only ChildWidgetsCollectionMetadata, while
			// IReferenceElement yields extended properties and then ChildWidgets.
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				// One of only two types here that yield two collections: extended properties come
				// before ChildWidgets.
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceElement))
				{
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				// Reached for any type not listed above. The yield break after the check means
				// nothing is yielded.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				yield break;
			}

			// A narrower list than the method above. ICustomObject, IIfWidget, IPlaceholderWidget,
			// IAbstractTable and ReferencePlaceholder, among others, get nothing here.
			[global::System.Diagnostics.DebuggerNonUserCode]
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				// Here IIntermediateObject yields only extended properties, whereas the method
				// above adds ChildWidgets as well.
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				// IReferenceElement still yields both collections, in the same order as the method
				// above.
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceElement))
				{
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
				{
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				yield break;
			}
				
			// The getter returns the field directly. The private setter uses reference comparison
			// and ignores reassignment of the same sequence. Otherwise it creates the undo
			// change-field operation while _childWidgets still holds the old sequence, then
			// overwrites the field.
			public ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget> ChildWidgets
			{
				get
				{
					return this._childWidgets;
				}
				private set
				{
					if (this._childWidgets != value)
					{
						ServiceStudio.Undo.Operations.CreateChangeField<ReferenceLink, ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>>(this, _childWidgetsGetter, _childWidgetsSetter);
						this._childWidgets = value;
					}
				}
			}
			
			// Runs the base merge first. It then reorders ChildWidgets to match the foreign
			// object's sequence, unless the match says to skip index 112 or ChildWidgets is null.
			// The direct cast assumes the match's foreign object is a ReferenceLink and throws
			// otherwise, even when the skip applies.
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				var foreignObject = (ReferenceLink)this.Match.ForeignObject;
				if(!ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, (global::BridaNia.Model.Implementation.CollectionIndex)112) && this.ChildWidgets != null)
				{
					// A ChildMoved collection update is raised only when MergeOrderWith reports
					// that the order changed, so an unchanged order sends no notification.
					if(this.ChildWidgets.MergeOrderWith(foreignObject.ChildWidgets))
					{
						this.OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
					}
				}
			}					
			// Text resources come first and ChildWidgets second, ahead of extended properties and
			// Visible.
			public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return AbstractObject.TextResourcesCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
				}
			}
			
			// For index 112 a kind is accepted only when both conditions hold: it is a top-level
			// reference widget kind, and its IsAllowedIn accepts this link. Every other index goes
			// to the base.
			public override bool AcceptsKindInCollection(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				if (collectionIndex == ((global::BridaNia.Model.Implementation.CollectionIndex)112))
				{
					return childKind is WebWidgets.AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);
				}
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			
			// For index 112 this returns the field as it is, which may be null, and
			// skipUnloadedObjects plays no part. Other indexes go to the base.
			protected override ISSCollection TryGetChildCollection(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				if (collectionIndex == ((global::BridaNia.Model.Implementation.CollectionIndex)112))
				{
					return this._childWidgets;
				}
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			
			// Prepares the ChildWidgets sequence before the loaded items for index 112 arrive.
			// Every other index goes to the base.
			internal override void InitializeCollectionDuringLoad(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
			{
				if (collectionIndex == ((global::BridaNia.Model.Implementation.CollectionIndex)112))
				{
					// Debug check on the current sequence. Normally it must be read-only. With the
					// feature flag that makes such collections writable, it must be read-only or
					// belong to an index that may contain system objects.
					if(!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
					{
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._childWidgets.IsReadOnly);
					}
					else
					{
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					
					// An empty sequence is replaced by a new one created with exactly the
					// requested capacity.
					if (Collections.IsEmpty<WebWidgets.AbstractReferenceTopLevelWidget>(this._childWidgets))
					{
						this._childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
					}
					else
					{
						// Debug check: any items already present must all come from system
						// structure before they are carried over.
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._childWidgets.All(x => x.FromSystemStructure));
						ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget> existingItems = this._childWidgets;
						// The new sequence has room for the incoming items plus the existing ones,
						// and the existing ones are added first. Example: capacity 5 with 2 system
						// widgets present gives capacity 7, holding those 2 before loading
						// continues.
						this._childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + existingItems.Count);
						this._childWidgets.AddAll(existingItems);
					}
					return;
				}
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
			
			// For index 112 emptiness is decided by Collections.IsEmpty on ChildWidgets. Other
			// indexes defer to the base.
			public override bool ChildCollectionIsEmpty(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex)
			{
				if (collectionIndex == ((global::BridaNia.Model.Implementation.CollectionIndex)112))
				{
					return Collections.IsEmpty<WebWidgets.AbstractReferenceTopLevelWidget>(this.ChildWidgets);
				}
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}
	}
}
