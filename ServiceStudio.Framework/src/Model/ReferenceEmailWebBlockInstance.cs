/*
 * Defines the reference-model web block instance used inside emails. It maps the widget
 * signature's translation calls onto the model and answers type queries with its argument and
 * placeholder-argument collections. It has constructors for each allowed parent kind, plus
 * key-based and undo-deserialization paths. Constructors that take a parent run OnAfterInit under
 * the write lock, while the key-only constructor, which the nested Kind uses when loading or
 * merging, does not. Kind supplies the type-level data: tag name, display name, email-only use, a
 * single custom-style property and two child collections. The nested scope entry and scope cache
 * add nothing to their bases.
 */
#pragma warning disable 108,109

using System;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using System.Diagnostics;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.UI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using BridaNia.Model.Implementation.Enumerations;
using System.Linq;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		
		public sealed partial class ReferenceEmailWebBlockInstance: AbstractReferenceWebBlockInstance, IWidgetSignature, IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IEmailWebBlockInstance {
			
			/// <summary>
			/// Falls back to an empty sequence when TextResources or its Resources is null, so
			/// signature callers never receive null.
			/// </summary>
			IEnumerable<ITextResource> IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

			/// <summary>
			/// Converts the signature's Culture enum to a CultureInfo before delegating to the
			/// model's translation method.
			/// </summary>
			void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
				CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
			}

			/// <summary>
			/// Forwards the text id and behavior unchanged to the model.
			/// </summary>
			void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
				CreateOrUpdateTranslationBehavior(id,behavior);
			}

			/// <summary>
			/// Returns the shared Kind singleton defined at the bottom of this file, which carries
			/// the type-level metadata.
			/// </summary>
			public sealed override WebWidgets.AbstractReferenceWebBlockInstanceKind AbstractReferenceWebBlockInstanceKind {
				get {
					return ReferenceEmailWebBlockInstance.Kind.Instance;
				}
			}
			
			#region Visitors
			
			#region Visitor Accept methods


			/// <summary>
			/// Dispatches to the visitor's overload for this concrete type.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(Visitor visitor) {
				visitor.Visit(this);
			}

			#endregion
			
			#region Visitor OnEnter/OnExit
			
			[DebuggerNonUserCode]
			protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
				return visitor.OnEnter(this);
			}
			
			[DebuggerNonUserCode]
			protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
				visitor.OnExit(this);
			}
			
			#endregion
			
			#endregion
			
			#region Child collections grouping
			
			#region CollectionsThatMayHaveChildrenOfType
			/// <summary>
			/// Maps a requested type to the child collections that may hold objects of that type at
			/// any depth. Most types map only to PlaceholderArguments. IObjectWithDefaultValue and
			/// IReferenceElement also map to Arguments, which is listed first, so asking with
			/// IReferenceElement yields Arguments then PlaceholderArguments. A type with no branch
			/// yields nothing and goes to CheckIfTypeIsInTypesForESpaceElementSelector; since this
			/// is an iterator, that check runs only when the sequence is enumerated.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
				if (typeof(Type) == typeof(AbstractWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ICustomObject)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IHtmlElementWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IIfWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IInlineExpressionWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IIntermediateObject)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				// One of the two branches that also yield Arguments, ahead of
				// PlaceholderArguments.
				if (typeof(Type) == typeof(IObjectWithDefaultValue)){
					yield return AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithWritableName)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IPlaceholderWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferedByName)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceElement)){
					yield return AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IServerPlaceholderWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IUserVisibleReferenceElement)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWebBlockInstanceWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IAbstractTable)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ReferenceImage)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(ReferencePlaceholder)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				// Reached only when no branch above matched, so the sequence ends empty.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			} 
			#endregion

			#region CollectionsThatMayHaveChildrenOfTypeDirectly
			/// <summary>
			/// Same mapping, but limited to objects held directly in a collection.
			/// IObjectWithDefaultValue here maps only to Arguments. Types such as IIfWidget or
			/// ICustomObject have no branch, so asking for them directly yields nothing even though
			/// the indirect version returns PlaceholderArguments.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				if (typeof(Type) == typeof(AbstractWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IHtmlElementWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithDefaultValue)){
					yield return AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IReferenceElement)){
					yield return AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWatchable)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				if (typeof(Type) == typeof(IWidget)){
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
					yield break;
				}
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			} 
			#endregion

			#region AllChildCollections
			/// <summary>
			/// Lists every child collection in a fixed order: text resources, then arguments, then
			/// placeholder arguments. Kind.Children lists only the last two.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections {
				get {
					yield return TextResourcesCollectionMetadata;
					yield return AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
					yield return AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
				}
			}

			#endregion
			
			#endregion

			#region Style properties

			#region HtmlTag
			#endregion

			/// <summary>
			/// Always an empty array; this widget contributes no CSS classes, unlike the email
			/// link, which reads them from Style.
			/// </summary>
			[DebuggerNonUserCode]
			public override string[] CssClasses { [DebuggerNonUserCode] get {  return EmptyArray<string>.Instance; } }

			#endregion

			#region Constructors
						/* Static constructor forcing type initializer */
			static ReferenceEmailWebBlockInstance(){}

			/// <summary>
			/// Each typed-parent overload casts its parent to
			/// IParent&lt;AbstractReferenceTopLevelWidget&gt; and forwards to the general
			/// constructor; together the overloads list the parent kinds that can hold this
			/// instance.
			/// </summary>
			public ReferenceEmailWebBlockInstance(ReferenceWebBlock parent):this((IParent<AbstractReferenceTopLevelWidget>)parent){
			}
			
			public ReferenceEmailWebBlockInstance(ReferenceCustomPlaceholderWidget parent):this((IParent<AbstractReferenceTopLevelWidget>)parent){
			}
			
			public ReferenceEmailWebBlockInstance(AbstractReferenceCell parent):this((IParent<AbstractReferenceTopLevelWidget>)parent){
			}
			
			public ReferenceEmailWebBlockInstance(AbstractReferenceContainer parent):this((IParent<AbstractReferenceTopLevelWidget>)parent){
			}
			
			public ReferenceEmailWebBlockInstance(ReferenceIfBranch parent):this((IParent<AbstractReferenceTopLevelWidget>)parent){
			}
			
			public ReferenceEmailWebBlockInstance(ReferenceListRecords parent):this((IParent<AbstractReferenceTopLevelWidget>)parent){
			}
			
			public ReferenceEmailWebBlockInstance(ReferenceLink parent):this((IParent<AbstractReferenceTopLevelWidget>)parent){
			}
			
			public ReferenceEmailWebBlockInstance(ReferenceEmailLink parent):this((IParent<AbstractReferenceTopLevelWidget>)parent){
			}
			
			public ReferenceEmailWebBlockInstance(ReferencePlaceholder parent):this((IParent<AbstractReferenceTopLevelWidget>)parent){
			}
			
			public ReferenceEmailWebBlockInstance(ReferencePlaceholderArgument parent):this((IParent<AbstractReferenceTopLevelWidget>)parent){
			}
			
			/// <summary>
			/// Runs OnAfterInit under the write lock after the base constructor has attached the
			/// parent; the finally block releases the lock even if initialization throws.
			/// </summary>
			public ReferenceEmailWebBlockInstance(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent) {
				EnterWriteLock();
				try {
					this.OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			#region Key-based constructors

			/// <summary>
			/// Builds a bare object from its key only, with no parent and no OnAfterInit call; Kind
			/// uses it when loading and merging.
			/// </summary>
			private ReferenceEmailWebBlockInstance(BridaNia.ObjectKeys.ObjectKey key) : base(key) {}

			/// <summary>
			/// Keyed counterpart for model API use: attaches to the parent with the given key, then
			/// initializes under the write lock like the parent-only constructor.
			/// </summary>
			[ModelAPIConstructor]
			internal ReferenceEmailWebBlockInstance(IParent<AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key) {
				EnterWriteLock();
				try {
					this.OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			#endregion

			#region Deserialization

			/// <summary>
			/// Rebuilds the object from an undo stream; all reading is done by the base
			/// constructor.
			/// </summary>
			public ReferenceEmailWebBlockInstance(IUndoDeserializer reader) : base(reader) {
			}

			#endregion

			#endregion

			#region IVisitable & IWidgetVisitable Members

			/// <summary>
			/// The cast selects the widget visitor's IEmailWebBlockInstance overload.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override void Accept(WidgetVisitor visitor) {
				visitor.Visit((IEmailWebBlockInstance)this);
			}

			/// <summary>
			/// Same cast for the recursive widget visitor's enter and exit calls.
			/// </summary>
			protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
				return visitor.OnEnter((IEmailWebBlockInstance)this);
			}

			protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
				visitor.OnExit((IEmailWebBlockInstance)this);
			}

			#endregion

			#region Deserialization

			#region Renamed Types
			#endregion


			#region Properties Order


			#endregion

			#endregion

			#region ScopeEntries
			
			/// <summary>
			/// Wraps this instance in its own scope entry type with the given parent entry and
			/// context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				return new ReferenceEmailWebBlockInstanceScopeEntry(parent, context, this);
			}

			/// <summary>
			/// Scope lookups that start at this widget go through this cache.
			/// </summary>
			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				return new ReferenceEmailWebBlockInstanceScopeCache(this);
			}
			
			#endregion

		}
public sealed partial class ReferenceEmailWebBlockInstance : ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailWebBlockInstance, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractWebBlockInstance, ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IServerPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget
{
/// <summary>
/// Adds no entries beyond those of the base web block instance cache.
/// </summary>
private class ReferenceEmailWebBlockInstanceScopeCache : ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.AbstractReferenceWebBlockInstanceScopeCache {
/// <summary>
/// Hides the base Owner and casts it through object to this concrete type.
/// </summary>
private new ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance Owner {
get {
return (ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance)(object) owner;
}
}
public ReferenceEmailWebBlockInstanceScopeCache(ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance owner) : base(owner) {
}
protected override void AddEntries() {
base.AddEntries();
}
}
/// <summary>
/// Scope entry with no behaviour of its own beyond a typed Owner.
/// </summary>
private class ReferenceEmailWebBlockInstanceScopeEntry : ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.AbstractReferenceWebBlockInstanceScopeEntry {
private new ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance Owner {
get {
return (ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance)(object) OwnerObject;
}
}
public ReferenceEmailWebBlockInstanceScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance owner) : base(parent, context, owner) {
}
}
public sealed partial class Kind : ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstanceKind<WebWidgets.ReferenceEmailWebBlockInstance.Kind> {
/// <summary>
/// Qualified tag name that identifies this type.
/// </summary>
public override string TagName {
get {
return "WebWidgets.ReferenceEmailWebBlockInstance";
}
}
/// <summary>
/// Shown to users as "Web Block".
/// </summary>
public override string DisplayName {
get {
return "Web Block";
}
}
/// <summary>
/// Loading builds a bare keyed object through the private constructor, with no parent and no
/// OnAfterInit.
/// </summary>
protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
return new ReferenceEmailWebBlockInstance(key);
}
/// <summary>
/// Merge uses the same bare construction as loading.
/// </summary>
protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
return new ReferenceEmailWebBlockInstance(key);
}
/// <summary>
/// Creating in a parent goes through the public constructor, so OnAfterInit runs under the write
/// lock.
/// </summary>
public override ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget> parent) {
return new ReferenceEmailWebBlockInstance(parent);
}
/// <summary>
/// Limits this kind to email content.
/// </summary>
public override bool OnlyAllowedInEmail {
get {
return true;
}
}
public override string DocName {
get {
return "WebBlockWidget";
}
}
public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
get {
return BridaNia.Model.Implementation.SoftwareUnitClass.Widget;
}
}
/// <summary>
/// Exposes only the custom-style property, pairing its descriptor with its metadata.
/// </summary>
public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> Properties {
get {
yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
}
}
/// <summary>
/// This kind has no runtime properties.
/// </summary>
public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
get {
return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
}
}
/// <summary>
/// Arguments, then placeholder arguments; text resources are not listed here, unlike in
/// ChildCollections.
/// </summary>
public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> Children {
get {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
}
}
}
}
	}
}
