/*
 * Maps a requested element type to an ordered sequence of CollectionMetadata entries for
 * EditRecordRow. Two lookups work the same way: each compares the type argument against a fixed
 * list of types by exact equality, yields one to three entries for the first match and stops. A
 * type with no match falls through to CheckIfTypeIsInTypesForESpaceElementSelector and yields
 * nothing. The direct lookup covers fewer types, and for each type it matches, its output is a
 * prefix of the broader lookup's output. A third method lists every collection entry in a fixed
 * order, and all three are lazy iterators, so no comparison runs until a caller enumerates the
 * result.
 */
namespace ServiceStudio.Model;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

public static partial class WebWidgets {
    public sealed partial class EditRecordRow : AbstractSingleRecordRow, IEditRecordRow {

        /// <summary>
        /// The type parameter is named Type, so inside this method Type means the type argument and
        /// not System.Type, and typeof(Type) is the type the caller passed, for example
        /// typeof(Button) for GetCollectionsMetadataForType&lt;Button&gt;(). Matching is by exact
        /// equality, so a class that derives from a listed type, or implements a listed interface
        /// without being listed itself, gets no entries from these branches.
        /// </summary>
        static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>() {
            // Each branch yields its entries and then hits yield break, so at most one branch
            // contributes. Every type appears in only one branch, so the order of the checks does
            // not change the result. Most types get only CellsCollectionMetadata; for example
            // GetCollectionsMetadataForType<Input>() yields a single Cells entry.
            if (typeof (Type) == typeof (AbstractWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (Argument)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (CustomEventHandler)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (CustomProperty)) { yield return CellsCollectionMetadata; yield break; }
            // ExtendedProperty, IObjectThatMayContainJavaScript, IObjectWithMetadata and
            // IReferenceableElement yield two entries, with extended properties first and cells
            // second.
            if (typeof (Type) == typeof (ExtendedProperty)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IAjaxRefreshTarget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (ICompositeWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (ICustomEventsConsumer)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (ICustomObject)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IHtmlElementWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IIfWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IInlineExpressionWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IInputParametersConsumer)) { yield return CellsCollectionMetadata; yield break; }
            // IIntermediateObject is the only type here with three entries: the metadata
            // collection declared on AbstractNonReferenceWidget, then extended properties, then
            // cells.
            if (typeof (Type) == typeof (IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IIntermediateObjectWithCommands)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectThatMayContainJavaScript)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectWithCalculatedName)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectWithChangeTracking)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectWithDestinationProperty)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectWithMetadata)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectWithPropertiesReferedByName)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectWithTypeConversions)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectWithTypeProperty)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectWithWritableName)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IPlaceholderWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IRecordCompositeWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IRecordListCompositeWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IReferableWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IReferedByName)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IReferenceableElement)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IReferenceParametersConsumer)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IServerPlaceholderWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IServerWebBlockInstanceWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IValidationWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IWatchable)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IWebBlockInstanceWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IWidgetWithVariables)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (ReferenceParameterArgument)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (WebWidgetEvents.OnNotify)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IAbstractTable)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (AbstractSingleRecordTable)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (AbstractSubmitWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (AbstractWebBlockInstance)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (Button)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (ComboBox)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (Container)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (CustomWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (EditRecord)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (Image)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (InlineExpression)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (Input)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (InputFilename)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (Link)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (ListBox)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (ListRecords)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (Placeholder)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (ShowRecord)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (TableRecords)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (WebBlockInstance)) { yield return CellsCollectionMetadata; yield break; }
            // Reached only when no branch matched, and nothing is yielded after this call, so the
            // caller gets an empty sequence. Because the method is an iterator, this call runs
            // while the result is being enumerated, not when GetCollectionsMetadataForType is
            // invoked.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
        }

        /// <summary>
        /// Uses the same exact-type matching as GetCollectionsMetadataForType over a smaller set of
        /// 13 types, each of which is also listed there. For every matched type, the sequence here
        /// is a prefix of the broader method's sequence: IWidget gives Cells in both, while
        /// ExtendedProperty gives only ExtendedProperties here but ExtendedProperties then Cells
        /// there.
        /// </summary>
        static IEnumerable<CollectionMetadata> GetDirectCollectionsMetadataForType<Type>() {
            if (typeof (Type) == typeof (AbstractWidget)) { yield return CellsCollectionMetadata; yield break; }
            // Unlike the broader lookup, ExtendedProperty here and IObjectThatMayContainJavaScript
            // further down get no Cells entry.
            if (typeof (Type) == typeof (ExtendedProperty)) { yield return ExtendedPropertiesCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IAjaxRefreshTarget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IHtmlElementWidget)) { yield return CellsCollectionMetadata; yield break; }
            // IIntermediateObject yields metadata then extended properties, without the trailing
            // Cells entry the broader lookup adds. IObjectWithMetadata and IReferenceableElement
            // below keep both of their entries unchanged.
            if (typeof (Type) == typeof (IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectThatMayContainJavaScript)) { yield return ExtendedPropertiesCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectWithMetadata)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IObjectWithWritableName)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IReferableWidget)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IReferedByName)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IReferenceableElement)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IWatchable)) { yield return CellsCollectionMetadata; yield break; }
            if (typeof (Type) == typeof (IWidget)) { yield return CellsCollectionMetadata; yield break; }
            // Types matched by the broader lookup but not here, such as Button or IIfWidget, fall
            // through to this call and yield an empty sequence, while the broader lookup gives
            // them Cells.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
        }

        /// <summary>
        /// Lists all four collection metadata entries in a fixed order with no type filter. Every
        /// entry either per-type lookup can yield appears here.
        /// </summary>
        static IEnumerable<CollectionMetadata> GetAllCollectionsMetadata() {
            // TextResourcesCollectionMetadata comes from AbstractObject and is yielded only by
            // this method; neither per-type lookup returns it for any type argument.
            yield return AbstractObject.TextResourcesCollectionMetadata;
            yield return CellsCollectionMetadata;
            yield return ExtendedPropertiesCollectionMetadata;
            yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
        }
    }
}
