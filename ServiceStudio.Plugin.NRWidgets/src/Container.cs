/*
 * Chooses, during data-descriptor replacement, the writable data source used most often in a
 * container's widget tree. A depth-first walk reads each custom widget's string, byte array, int
 * and bool expression properties and keeps the data sources that resolve to screen data elements.
 * The walk descends through placeholders or child widgets, but not into validation aggregators.
 * The collected sources are then counted, and the most frequent one is returned.
 */
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Plugin.NRWidgets.Enumerations;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed partial class Container : ServiceStudio.Model.NRWebWidgets.CustomWidget, IWidgetWithReplaceableDataDescriptor, IContainer
    {
        #region IWidgetWithReplaceableDataDescriptor implementation
        IWidget IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData => ContainerDescriptor.ContentPlaceholder.Get(this);
        AfterReplaceWidgets IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess => AfterReplaceWidgets.CustomWidgetsWithPlaceholders;
        /// <summary>
        /// Counts each non-read-only source by default equality and keeps the one seen most often.
        /// OrderByDescending is stable, so a tie goes to the source met first in the walk. For
        /// example, A, B, A gives A with count 2, and A, B gives A by order. The result is null
        /// when no writable source is found.
        /// </summary>
        IWidgetDataSource IWidgetWithReplaceableDataDescriptor.DataSource =>
            RecursivelyGetDataSources(this)
            .Where(source => !source.ReadOnly)
            .Select(src => src)
            .GroupBy(src => src)
            .Select(n => (n.Key, count: n.Count()))
            .OrderByDescending(n => n.count)
            .Select(group => group.Item1)
            .FirstOrDefault();

        /// <summary>
        /// Obtains all data sources, recursively, starting at the given widget, 
        /// with no exclusion whatsoever.
        /// </summary>
        private static IEnumerable<IWidgetDataSource> GetDataSources(IWidget widget)
        {
            // Only this widget's own expression properties are read, in the order string, byte
            // array, int, bool; descent into children is done by RecursivelyGetDataSources.
            return
                   GetExpressionsWithDataSources<string>(widget)
                   .Concat(GetExpressionsWithDataSources<byte[]>(widget))
                   .Concat(GetExpressionsWithDataSources<int>(widget))
                   .Concat(GetExpressionsWithDataSources<bool>(widget));
        }

        private static IEnumerable<IWidgetDataSource> GetExpressionsWithDataSources<T>(IWidget widget)
        {
            // A widget that is not a custom widget has no descriptor properties to inspect and
            // yields nothing.
            if (widget is ICustomWidget customWidget)
            {
                foreach (var prop in customWidget.CustomWidgetDescriptor.Properties.OfType<ExpressionProperty<T>>())
                {
                    var expression = prop.GetExpression(customWidget);

                    var datasource = ServiceStudio.PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryGetDataSource(expression);
                    // Sources with no screen data element are dropped, so only screen-level data
                    // is counted.
                    if ((datasource != null) && (datasource.AsScreenDataElement != null))
                    {
                        yield return datasource;
                    }
                }
            }
        }
        #endregion

        private static IEnumerable<IWidget> InnerGetChildWidgets(IWidget widget)
        {
            // Placeholders take precedence: a widget with both placeholders and children is walked
            // only through its placeholders, and any other widget is treated as a leaf.
            if (widget is IWidgetWithPlaceholders widgetWithPlaceholders)
            {
                return widgetWithPlaceholders.Placeholders;
            }
            else if (widget is IWidgetWithChildren widgetWithChildren)
            {
                return widgetWithChildren.Widgets;
            }
            else
            {
                return Enumerable.Empty<IWidget>();
            }
        }

        private static IEnumerable<IWidgetDataSource> RecursivelyGetDataSources(IWidget widget)
        {
            foreach (var ds in GetDataSources(widget))
            {
                yield return ds;
            }

            foreach (var child in InnerGetChildWidgets(widget))
            {
                // A custom widget flagged as a validation aggregator is skipped along with its
                // whole subtree. The starting widget's own sources are read above regardless of
                // this flag.
                if ((child is not ICustomWidget childAsCustomWidget) || (!childAsCustomWidget.CustomWidgetDescriptor.IsValidationAggregator))
                {
                    foreach (var ds in RecursivelyGetDataSources(child))
                    {
                        yield return ds;
                    }
                }
            }
        }
    }
}
