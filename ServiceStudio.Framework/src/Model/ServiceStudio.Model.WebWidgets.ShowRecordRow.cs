/*
 * Selects, for a show-record row widget, which of its child-object collections matter for a
 * requested element type, returned as sequences of CollectionMetadata descriptors.
 * GetCollectionMetadata and GetDirectCollectionMetadata each take that element type as a generic
 * argument. They pick a fixed set of descriptors through an if/else chain of exact type
 * comparisons. GetAllCollectionMetadata lists every descriptor whatever the type. These methods
 * only choose and order descriptor fields found elsewhere in the class. All three are iterators,
 * so none of their bodies runs until the caller starts enumerating the result.
 */
using ServiceStudio.Common;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using System.Linq.Expressions;
#pragma warning disable CS0109
#pragma warning disable SA1204
#pragma warning disable CA1822
#pragma warning disable S3218
#pragma warning disable CA1005
#pragma warning disable CA1018
#pragma warning disable CA1724
#pragma warning disable S1066
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ShowRecordRow : AbstractSingleRecordRow, IShowRecordRow
        {
            /// <summary>
            /// Inside these methods the name Type is the generic parameter, not System.Type, so
            /// typeof(Type) is the caller's type argument. Each branch matches exactly. A type that
            /// only derives from or implements a listed type does not match and falls through to
            /// the final else. This chain covers many more types than GetDirectCollectionMetadata.
            /// For example, asking for Button yields the cells descriptor here but nothing from the
            /// direct variant.
            /// </summary>
            public IEnumerable<CollectionMetadata> GetCollectionMetadata<Type>()
            {
                // Most branches yield only the cells descriptor. Branches that yield more emit a
                // fixed order. IIntermediateObject gives metadata, then extended properties, then
                // cells, so a caller enumerating it sees three descriptors. ExtendedProperty,
                // IObjectThatMayContainJavaScript, IObjectWithMetadata and IReferenceableElement
                // each give extended properties and then cells.
                if (typeof(Type) == typeof(AbstractWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(Argument)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(CustomEventHandler)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(CustomProperty)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(ExtendedProperty)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; }
                else if (typeof(Type) == typeof(IAjaxRefreshTarget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(ICompositeWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(ICustomEventsConsumer)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(ICustomObject)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IHtmlElementWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IIfWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IInlineExpressionWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IInputParametersConsumer)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; }
                else if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithChangeTracking)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithTypeConversions)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithTypeProperty)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithWritableName)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IPlaceholderWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IRecordCompositeWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IRecordListCompositeWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferableWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferedByName)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferenceableElement)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; }
                else if (typeof(Type) == typeof(IReferenceParametersConsumer)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IServerPlaceholderWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IValidationWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IWatchable)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IWebBlockInstanceWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IWidgetWithVariables)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(ReferenceParameterArgument)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IAbstractTable)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(AbstractSingleRecordTable)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(AbstractSubmitWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(AbstractWebBlockInstance)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(Button)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(ComboBox)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(Container)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(CustomWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(EditRecord)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(Image)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(InlineExpression)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(Input)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(InputFilename)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(Link)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(ListBox)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(ListRecords)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(Placeholder)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(ShowRecord)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(TableRecords)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(WebBlockInstance)) yield return CellsCollectionMetadata;
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                // An unlisted type yields no descriptor. Its sequence ends empty here after
                // CheckIfTypeIsInTypesForESpaceElementSelector has been called with that type.
                // Because this is an iterator, the call happens only when the result is
                // enumerated, not when the method is invoked.
                yield break;
            }
            /// <summary>
            /// Uses the same exact-type dispatch as GetCollectionMetadata, but over a shorter list.
            /// Several shared entries also yield fewer descriptors. IObjectThatMayContainJavaScript
            /// gives only extended properties, instead of extended properties and then cells.
            /// IIntermediateObject gives metadata and extended properties, without cells.
            /// ExtendedProperty gives only extended properties.
            /// </summary>
            public IEnumerable<CollectionMetadata> GetDirectCollectionMetadata<Type>()
            {
                // Many types accepted by GetCollectionMetadata are absent from this chain,
                // including Button, ComboBox, ICompositeWidget and IIfWidget. They reach the final
                // else and produce an empty sequence. AbstractWidget, IWidget and IWatchable still
                // map to the cells descriptor alone.
                if (typeof(Type) == typeof(AbstractWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(ExtendedProperty)) yield return ExtendedPropertiesCollectionMetadata;
                else if (typeof(Type) == typeof(IAjaxRefreshTarget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IHtmlElementWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return ExtendedPropertiesCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) yield return ExtendedPropertiesCollectionMetadata;
                else if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; }
                else if (typeof(Type) == typeof(IObjectWithWritableName)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferableWidget)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferedByName)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IReferenceableElement)) { yield return ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; }
                else if (typeof(Type) == typeof(IWatchable)) yield return CellsCollectionMetadata;
                else if (typeof(Type) == typeof(IWidget)) yield return CellsCollectionMetadata;
                else CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                // Every branch ends here. A type that matched no branch arrives having yielded
                // nothing, after the selector check above has run.
                yield break;
            }
            /// <summary>
            /// Ignores any element type and yields all four descriptors in a fixed order. Callers
            /// that need to visit every child collection of the row can rely on that order.
            /// </summary>
            public IEnumerable<CollectionMetadata> GetAllCollectionMetadata()
            {
                // The text-resources descriptor is qualified through AbstractObject. It is the one
                // descriptor that appears only in this full listing; neither type-based method
                // above ever returns it.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                // Cells come second, matching how the type-based methods return the cells
                // descriptor for most of the types they accept.
                yield return CellsCollectionMetadata;
                // Extended properties come third. The type-based methods return this descriptor
                // for ExtendedProperty and for the listed interfaces that can hold extended
                // properties.
                yield return ExtendedPropertiesCollectionMetadata;
                // The metadata descriptor here is reached through AbstractNonReferenceWidget,
                // while the type-based methods name MetadataCollectionMetadata without a
                // qualifier. In those methods only IIntermediateObject selects metadata.
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                // The sequence always has exactly four elements; nothing is yielded conditionally.
                yield break;
            }
        }
    }
}
#pragma warning restore CA1018
#pragma warning restore CA1005
#pragma warning restore S3218
#pragma warning restore CA1822
#pragma warning restore SA1204
