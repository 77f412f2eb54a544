/*
 * The Placeholder widget keeps extended-property children in a collection that is created on first
 * add, and it also maps a requested type to an ordered sequence of collection metadata entries.
 * AddExtendedPropertyChild and RemoveExtendedPropertyChild share the ExtendedProperties
 * collection, so a removal works only after an add has created it and placed that child in it. The
 * static GetCollectionsMetadataFor matches the type argument against a fixed list of types. Most
 * entries yield only ChildWidgetsCollectionMetadata, a few also yield
 * ExtendedPropertiesCollectionMetadata, and any type not listed yields nothing.
 */
using C5;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;

namespace ServiceStudio.Model { public static partial class WebWidgets {
 /// <summary>
 /// Represents the Placeholder web widget
 /// </summary>
 public sealed partial class Placeholder : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget, IServerPlaceholderWidget
 {
  /// <summary>
  /// Appends an extended property, creating the collection on the first call so that callers never
  /// need to set it up first.
  /// </summary>
  private void AddExtendedPropertyChild(ExtendedProperty child)
  {
   // Collections.Initialize gets the current collection together with this widget as owner and the
   // extended-properties metadata, and its result is stored back. That way the first add creates
   // the collection and every later add reuses it, passing through the same metadata that
   // GetCollectionsMetadataFor reports.
   ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
   // The result of Add is not dropped but passed to the debug-extension check, so a failed add can
   // be caught there.
   global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ExtendedProperties.Add(child));
  }

  /// <summary>
  /// This path has no null or membership check. The collection must already exist, which only
  /// AddExtendedPropertyChild ensures, and the child must be in it.
  /// </summary>
  private void RemoveExtendedPropertyChild(ExtendedProperty child)
  {
   // The position of the child is looked up first and then removed by index, so the entry removed
   // is the one IndexOf found.
   var indexInParent = ExtendedProperties.IndexOf(child);
   ExtendedProperties.RemoveAt(indexInParent);
  }

  /// <summary>
  /// The generic parameter is named Type, so each typeof(Type) below means the caller's type
  /// argument. As an iterator, the method runs nothing, including the final
  /// CheckIfTypeIsInTypesForESpaceElementSelector call, until the result is enumerated. Each test
  /// compares types for exact equality, not assignability, so a derived type matches only if it is
  /// listed itself. The first match yields its entries in a fixed order and stops.
  /// </summary>
  public static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>()
  {
   // Most branches, like this one, yield only ChildWidgetsCollectionMetadata. The branches that
   // differ are the ones to check when adding a type.
   if (typeof(Type) == typeof(AbstractWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(Argument))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(CustomEventHandler))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(CustomProperty))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   // Yields two entries with extended properties first. For example,
   // GetCollectionsMetadataFor<ExtendedProperty>() enumerates ExtendedPropertiesCollectionMetadata
   // and then ChildWidgetsCollectionMetadata, which is the reverse of the order used for
   // IObjectWithMetadata and IReferenceableElement.
   if (typeof(Type) == typeof(ExtendedProperty))
   {
    yield return ExtendedPropertiesCollectionMetadata;
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IAjaxRefreshTarget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(ICompositeWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(ICustomEventsConsumer))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(ICustomObject))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IHtmlElementWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IIfWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IInlineExpressionWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IInputParametersConsumer))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   // This is the only branch that yields three entries, and the only one that draws on metadata
   // from another class. AbstractNonReferenceWidget.MetadataCollectionMetadata comes first, then
   // extended properties, then child widgets.
   if (typeof(Type) == typeof(IIntermediateObject))
   {
    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
    yield return ExtendedPropertiesCollectionMetadata;
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   // Here child widgets come before extended properties, so callers that depend on position see a
   // different order than for ExtendedProperty.
   if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield return ExtendedPropertiesCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IObjectWithCalculatedName))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IObjectWithChangeTracking))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IObjectWithDestinationProperty))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IObjectWithMetadata))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield return ExtendedPropertiesCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IObjectWithTypeConversions))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IObjectWithTypeProperty))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IObjectWithWritableName))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   // Qualified to pick the interface under ServiceStudio.Model, not the BridaNia one of the same
   // name that this class also implements.
   if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IRecordCompositeWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IRecordListCompositeWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IReferableWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IReferedByName))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IReferenceableElement))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield return ExtendedPropertiesCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IReferenceParametersConsumer))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   // This check compares against the server placeholder interface that Placeholder declares, which
   // is a different type from the Interfaces.IPlaceholderWidget test above, so each one needs its
   // own branch.
   if (typeof(Type) == typeof(IServerPlaceholderWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IValidationWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IWatchable))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IWebBlockInstanceWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   // Like the placeholder interface above, this check is written as Interfaces.IWidget so that it
   // compares against the type in that namespace.
   if (typeof(Type) == typeof(Interfaces.IWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IWidgetWithVariables))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(ReferenceParameterArgument))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(IAbstractTable))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(AbstractSingleRecordTable))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(AbstractSubmitWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(AbstractWebBlockInstance))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(Button))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(ComboBox))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(Container))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(CustomWidget))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(EditRecord))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(Image))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(InlineExpression))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(Input))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(InputFilename))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(Link))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(ListBox))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(ListRecords))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   // This branch matches the Placeholder class itself.
   // GetCollectionsMetadataFor<WebWidgets.Placeholder>() yields only
   // ChildWidgetsCollectionMetadata and no extended-properties entry.
   if (typeof(Type) == typeof(WebWidgets.Placeholder))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(ShowRecord))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(TableRecords))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   if (typeof(Type) == typeof(WebBlockInstance))
   {
    yield return ChildWidgetsCollectionMetadata;
    yield break;
   }

   // This line is reached only when no listed type matched, so the sequence ends with no entries.
   // The unmatched type argument is passed to CheckIfTypeIsInTypesForESpaceElementSelector before
   // enumeration finishes.
   CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
  }
 }
} }
