/*
 * Gives two model classes their own handling of contained collections. ReferenceEmailLink keeps
 * its child widgets and extended properties in lists that it sets up on the first add. It adds by
 * appending and removes by looking up the child's position, so a remove only works after an add
 * has set up the list and placed the child in it. ReferenceEmailWebBlockInstance maps a requested
 * type, by exact identity, to the ArgumentsCollectionMetadata and
 * PlaceholderArgumentsCollectionMetadata pair. Any other type is handed to
 * CheckIfTypeIsInTypesForESpaceElementSelector and gets an empty sequence.
 */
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
// The result of Initialize is assigned back to ExtendedProperties before the Add on the next line
// runs, so the Add works on that returned collection. ExtendedPropertiesCollectionMetadata ties
// the collection to its own metadata entry, not to the one used for ChildWidgets.
ExtendedProperties = Collections.Initialize<ReferenceExtendedProperty>(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata, null);
// This method does nothing further with the Boolean from Add beyond passing it on. Whether a
// refused add stops anything depends on AndCheckResult, not on code here.
DebugExtensions.AndCheckResult(ExtendedProperties.Add(child));
}
/// <summary>
/// ExtendedProperties must already have been created by an add, and the child must be in it. A
/// negative index from IndexOf makes RemoveAt throw.
/// </summary>
private void RemoveChild(ReferenceExtendedProperty child) {
// The lookup gives the first matching position. If the same property was added twice, as in [P, Q,
// P], removing P finds index 0 and leaves [Q, P], so only one copy goes per call.
int indexInParent = ExtendedProperties.IndexOf(child);
// RemoveAt shifts every later element down by one. Removing index 1 from [P, Q, R] leaves [P, R],
// so any stored positions past the removed one are off by one afterwards.
ExtendedProperties.RemoveAt(indexInParent);
}
}
public sealed partial class ReferenceEmailWebBlockInstance : ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailWebBlockInstance, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractWebBlockInstance, ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget, ServiceStudio.Model.Interfaces.IPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IServerPlaceholdersConsumer, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget
{
/// <summary>
/// Every listed type yields the same two collections in the same order:
/// ArgumentsCollectionMetadata, then PlaceholderArgumentsCollectionMetadata. As in the link,
/// matching is by exact type, so unlisted types, including subtypes of listed ones, yield nothing.
/// </summary>
protected override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetContainedCollectionsForType<Type>() {
// The generic parameter is named Type, so inside this method typeof(Type) is the type argument and
// not System.Type. Each test compares identities, so an interface that a listed type implements
// does not match unless it is listed itself. Because the method is an iterator, none of these
// tests run until the caller starts enumerating.
if (typeof(Type) == typeof(AbstractWidget)) {
// Arguments always come before placeholders. A caller that takes only the first element, for
// example GetContainedCollectionsForType<IWidget>().First(), gets ArgumentsCollectionMetadata.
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
// The check receives the runtime System.Type of the argument, and any return value it has is
// ignored. It runs only on the first MoveNext, not at the call, so code that builds the sequence
// but never enumerates it skips this check.
CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
// This ends the iterator with an empty sequence rather than null. Callers can loop over the result
// directly, and the loop body runs zero times.
yield break;
}
}
}
}
}
