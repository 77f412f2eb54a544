/*
 * Tells which of a Container's collections can hold an element of a requested type, and gathers
 * the data sources behind a web widget's expressions. GetMetadataInCollections compares the
 * generic argument against a fixed list of widget classes and interfaces and yields the collection
 * metadata for the first match. If no entry matches, it passes the type to
 * CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. GetDataSources goes through
 * every expression of an AbstractWebWidget and keeps only those that resolve to a data source.
 * Both methods are lazy iterators that keep no state of their own, so their work runs only while
 * the caller enumerates the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.UI.Web.Widgets;
using System.ComponentModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Expressions;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Model.UI;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;


namespace ServiceStudio.Model
{
    /// <summary>
    /// ESpace elements related to widgets
    /// </summary>
    public static partial class WebWidgets
    {
        #region Container

        /// <summary>
        /// A container is a widget that acts as a container to other widgets
        /// </summary>
        public sealed partial class Container : AbstractContainer, IServerWidget,
            Interfaces.IContainerWidget,
            IGridChildWidgetWithHeight,
            IWidgetWithReplaceableDataDescriptor
        {
            /// <summary>
            /// Inside this method the generic parameter named Type hides System.Type, so
            /// typeof(Type) means the caller's type argument. Each test uses exact equality, not
            /// assignability, so at most one branch can match. A derived class such as Button is
            /// matched by its own entry, not through AbstractWidget. Because the method is an
            /// iterator, none of the tests run and the fallback check at the end is not reached
            /// until the caller starts enumerating.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetMetadataInCollections<Type>()
            {
                // The yield break after each match ends the sequence at once, so the caller never
                // reaches the fallback check for a type that matched. Exact matching also makes
                // the order of these tests irrelevant to the result.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Extended properties are the only collection offered for this type. Example:
                // GetMetadataInCollections<ExtendedProperty>() gives one item,
                // ExtendedPropertiesCollectionMetadata.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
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

                // This case gives two collections, the child widgets and then the OnClick
                // collection, and the caller sees them in that order.
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                // This is the only case that takes a collection from AbstractNonReferenceWidget
                // rather than from Container itself. It is also the only case with no child-widget
                // collection. It yields three items: the metadata collection, then extended
                // properties, then OnClick.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                // This entry and the IObjectWithDestinationProperty entry below yield only
                // OnClick, and no child-widget collection.
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                // Elements of this type can be found among the child widgets and among the
                // extended properties, so both collections are yielded, in that order.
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
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                // This is the widest case, with three collections. Example: enumerating
                // GetMetadataInCollections<IObjectWithMetadata>() gives
                // ChildWidgetsCollectionMetadata, ExtendedPropertiesCollectionMetadata,
                // OnClickCollectionMetadata.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return OnClickCollectionMetadata;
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

                if (typeof(Type) == typeof(IPlaceholderWidget))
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

                // Like IObjectThatMayContainJavaScript, this case yields child widgets and then
                // extended properties.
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

                // From this point the entries name abstract and concrete widget classes instead of
                // interfaces. Every one of them yields only the child-widget collection.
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

                // Container is in its own list, so a container can be placed among another
                // container's child widgets.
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

                if (typeof(Type) == typeof(Placeholder))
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

                // This line is reached only when no test above matched. In that case nothing has
                // been yielded, so the sequence is empty unless this call ends the enumeration
                // some other way.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #region UIProviders

            /// <summary>
            /// Returns nothing unless the widget is an AbstractWebWidget. Any other implementation
            /// of the plugin IWidget interface gives an empty sequence without any error. Results
            /// come in expression order, as the loop below visits the expressions.
            /// </summary>
            private static IEnumerable<IWidgetDataSource> GetDataSources(ServiceStudio.PluginAPI.Model.UI.IWidget widget)
            {
                // The Cast to AbstractExpression happens element by element while the loop runs.
                // If a collection held an element of another type, Cast would throw
                // InvalidCastException partway through, after the earlier data sources had already
                // been yielded.
                if (widget is AbstractWebWidget abstractWebWidget)
                {
                    // Expressions lists the expression collections, and SelectMany flattens their
                    // contents. Example: collections of 2, 0 and 3 expressions give 5 expressions
                    // tried, in collection order.
                    foreach (AbstractExpression abstractExpression in abstractWebWidget.Expressions.SelectMany(collection => collection.GetCollection(abstractWebWidget).Cast<AbstractExpression>()))
                    {
                        // Each expression is handed on its own to the plugin API lookup. Its null
                        // result is treated as "this expression has no data source" rather than as
                        // an error.
                        IWidgetDataSource widgetDataSource =
                            ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource(abstractExpression);
                        // Null results are skipped, so the output can be shorter than the number
                        // of expressions. Example: five expressions of which only the second and
                        // fifth resolve give two data sources, in that order. If one data source
                        // is returned for two expressions, it appears twice.
                        if (widgetDataSource != null)
                        { yield return widgetDataSource; }
                    }
                }
            }

            #endregion
        }

        #endregion
    }
}
