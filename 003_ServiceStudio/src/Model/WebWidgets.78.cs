using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using C5;
using C5;
using BridaNia.FrameworkExtensions;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Services;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Events;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
namespace ServiceStudio.Model {
public static partial class WebWidgets
{
public sealed partial class ReferenceEmailLink : ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailLink, ServiceStudio.Model.Interfaces.ILinkWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget
{
/// <summary>
/// The attribute and index arguments are ignored here, so a child is always appended at the end of
/// ChildWidgets.
/// </summary>
protected override void AddChild(ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget child, string attribute = null, int index = -1) {
// ChildWidgets may not exist before the first child is added. Initialize receives the current
// value and its result replaces the field, so Add below always has a collection to work on.
ChildWidgets = Collections.Initialize<WebWidgets.AbstractReferenceTopLevelWidget>(ChildWidgets, this, ChildWidgetsCollectionMetadata, null);
// A C5 Add returns false when the item is not added. That result is passed to AndCheckResult
// instead of being dropped.
DebugExtensions.AndCheckResult(ChildWidgets.Add(child));
}
/// <summary>
/// There is no null check here, so if ChildWidgets was never initialized by an add, this call
/// throws a NullReferenceException.
/// </summary>
protected override void RemoveChild(ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget child) {
// The index is looked up rather than removing by value, so the element is removed at its position
// in the list.
int indexInParent = ChildWidgets.IndexOf(child);
// For a child that is not in the collection, IndexOf gives a negative index, and RemoveAt then
// throws instead of doing nothing.
ChildWidgets.RemoveAt(indexInParent);
}
/// <summary>
/// This is the same lazy set-up as the widget overload, but for ExtendedProperties. The attribute
/// and index arguments are ignored, and the property is appended.
/// </summary>
private void AddChild(ReferenceExtendedProperty child, string attribute = null, int index = -1) {
ExtendedProperties = Collections.Initialize<ReferenceExtendedProperty>(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata, null);
DebugExtensions.AndCheckResult(ExtendedProperties.Add(child));
}
/// <summary>
/// ExtendedProperties must already have been created by an add, and the child must be in it. A
/// negative index from IndexOf makes RemoveAt throw.
/// </summary>
private void RemoveChild(ReferenceExtendedProperty child) {
int indexInParent = ExtendedProperties.IndexOf(child);
ExtendedProperties.RemoveAt(indexInParent);
}
}
public sealed partial class ReferenceEmailWebBlockInstance : ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailWebBlockInstance, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractWebBlockInstance, ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IServerPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget
{
/// <summary>
/// This is the scope cache for the email block instance. It adds no entries of its own beyond those
/// from the base block-instance cache.
/// </summary>
private class ReferenceEmailWebBlockInstanceScopeCache : ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.AbstractReferenceWebBlockInstanceScopeCache {
private new ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance Owner {
get {
// The owner is cast through object to the concrete type. An owner of any other type would throw
// InvalidCastException here.
return (ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance)(object) owner;
}
}
public ReferenceEmailWebBlockInstanceScopeCache(ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance owner) : base(owner) {
}
/// <summary>
/// The override only delegates to the base. New entries for this widget would go after the base
/// call.
/// </summary>
protected override void AddEntries() {
base.AddEntries();
}
}
private class ReferenceEmailWebBlockInstanceScopeEntry : ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.AbstractReferenceWebBlockInstanceScopeEntry {
private new ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance Owner {
get {
// The same cast-through-object pattern as the cache, here applied to OwnerObject.
return (ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance)(object) OwnerObject;
}
}
public ReferenceEmailWebBlockInstanceScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ServiceStudio.Model.WebWidgets.ReferenceEmailWebBlockInstance owner) : base(parent, context, owner) {
}
}
/// <summary>
/// This describes the email web block instance kind: its tag, its display name, how instances are
/// built, and which properties and child collections it exposes.
/// </summary>
public sealed partial class Kind : ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstanceKind<WebWidgets.ReferenceEmailWebBlockInstance.Kind> {
public override string TagName {
get {
return "WebWidgets.ReferenceEmailWebBlockInstance";
}
}
public override string DisplayName {
get {
return "Web Block";
}
}
/// <summary>
/// Loading and merging both build the instance from a key only. An instance created in a parent
/// goes through the parent constructor instead.
/// </summary>
protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
return new ReferenceEmailWebBlockInstance(key);
}
protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
return new ReferenceEmailWebBlockInstance(key);
}
public override ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidget> parent) {
return new ReferenceEmailWebBlockInstance(parent);
}
/// <summary>
/// This kind is restricted to emails. It always reports true.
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
/// The only designer property exposed is the custom style inherited from AbstractWidget.
/// </summary>
public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> Properties {
get {
yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
}
}
/// <summary>
/// This returns an empty sequence rather than null, so callers can enumerate it directly.
/// </summary>
public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
get {
return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
}
}
/// <summary>
/// The child collections are listed in this order: arguments, then placeholder arguments.
/// </summary>
public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> Children {
get {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
}
}
}
/// <summary>
/// Every listed type yields the same two collections in the same order:
/// ArgumentsCollectionMetadata, then PlaceholderArgumentsCollectionMetadata. As in the link,
/// matching is by exact type, so unlisted types, including subtypes of listed ones, yield nothing.
/// </summary>
protected override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetContainedCollectionsForType<Type>() {
if (typeof(Type) == typeof(AbstractWidget)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferenceImage)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferencePlaceholder)) {
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.ArgumentsCollectionMetadata;
yield return ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance.PlaceholderArgumentsCollectionMetadata;
} else {
CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
yield break;
}
}
}
}
}
