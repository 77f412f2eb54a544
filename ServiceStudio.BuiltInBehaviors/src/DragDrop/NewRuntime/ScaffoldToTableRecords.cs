/*
 * Builds the UI that goes around a table widget a drop has just created. The table is wired in
 * three steps. First, its OnSort handler gets a newly built action. Next, a container holding
 * empty and loading If widgets is placed right after the table. Then, when the start-index model
 * feature is usable, a BridaNiaUI Pagination block instance goes after that container. The block's
 * inputs are bound to the table's data set, and its OnNavigate event is handled by a new
 * OnPaginationNavigate screen action. The order matters because the empty/loading step returns the
 * index where pagination is inserted.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.NewRuntime;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NREvents;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgetEvents;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.Variables;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;
using System;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Telemetry;
using static ServiceStudio.Model.DataSetOperations;
using System.Linq;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Signatures;
using WebScreen = ServiceStudio.Model.NRNodes.WebScreen;
using ReferenceWebBlock = ServiceStudio.Model.NewRuntime.ReferenceWebBlock;

namespace ServiceStudio.DragDrop.NewRuntime
{
    public static class ScaffoldToTableRecords
    {   
        /// <summary>
        /// Scaffolds the table that a drop created (the new widget with an "OnSort" event): its sort
        /// handler, the empty and loading states right after it, then pagination after those. A
        /// test-only drop, or a drop that created no such table, is left as it is.
        /// </summary>
        public static bool TryScaffoldTableRecords(DropResult result, DropParameters dropParameters, ESpace eSpace)
        {
            // Note that dropParameters is dereferenced here, so only result may be null.
            if (result == null || dropParameters.TestOnly)
            {
                return false;
            }

            // A widget counts as a table only by having an event handler named OnSort, and only
            // the first such widget is scaffolded.
            var table = result.NewOrUpdatedObjects.OfType<CustomWidget>().FirstOrDefault(w => w.EventHandlers.Any(e => e.Name == "OnSort"));
            if (table == null)
            {
                return false;
            }

            TryScaffoldTableRecordsSort(table, dropParameters);
            var indexForPagination = TryScaffoldTableIsEmptyOrLoading(table);
            // The overall result comes from the pagination step alone; the sort and empty/loading
            // steps report no failure.
            return TryScaffoldTableRecordsPagination(eSpace, table, dropParameters, indexForPagination);
        }

        
        /// <summary>
        /// Asks the OnSort handler's kind which implementation it would use for an empty
        /// destination, builds that object, sets it as the handler's destination, then syncs the
        /// event arguments to it.
        /// </summary>
        private static void TryScaffoldTableRecordsSort(CustomWidget table, DropParameters dropParameters)
        {
            // First cannot fail here, because the caller chose this table for having an OnSort
            // handler.
            var onSort = table.EventHandlers.First(e => e.Name == "OnSort");
            var customImplementation = onSort.AbstractObjectKind.GetCustomImplementationForEmptyProperty(onSort, null, dropParameters.DropTargetPresenter);
            var newServerAction = customImplementation.Value.Constructor();
            onSort.SetPropertyValue(AbstractClientSideEvent.DestinationPropertyDescriptor.Name, newServerAction);
            onSort.SyncCustomEventArgumentsIfNeeded();
        }

        /// <summary>
        /// Returns the index right after the new wrapper container, where pagination goes. Example:
        /// table at index 2, wrapper requested at 3, and the returned index is the wrapper's actual
        /// index plus one, 4 if it landed at 3.
        /// </summary>
        private static int TryScaffoldTableIsEmptyOrLoading(CustomWidget table)
        {
            var tableWidgetSource = table.GetDataSource();
            var tableDataSource = tableWidgetSource.TryGetViewDataSource();

            var indexToDropIsLoading = table.GetIndexInParentSequence() + 1;
            var widgetWrapperForIf = WidgetFactory.CreateWidget<IContainerWidgetDescriptor>((IObjectWithWidgets)table.GetParent(), null);
            widgetWrapperForIf.Name = "IsTableLoadingOrEmpty";
            widgetWrapperForIf.MoveToIndex(indexToDropIsLoading);

            // Read back from the wrapper instead of reusing the requested value, so the returned
            // index follows the wrapper's real position.
            indexToDropIsLoading = widgetWrapperForIf.GetIndexInParent() + 1;

            var scaffoldIfEmpty = WidgetFactory.CreateBuiltinWidget<IIf>(widgetWrapperForIf.Placeholders.First());
            // The loading If sits in the empty If's false branch, so it only applies when the
            // empty condition is false.
            var scaffoldIfLoading = WidgetFactory.CreateBuiltinWidget<IIf>(scaffoldIfEmpty.FalseBranch);

            //if tableViewDataSource exists and is Valid --> user selected Widget source from source viewer
           
            if (tableDataSource != null && tableWidgetSource.IsValid)
            {
                // Example: a data source displayed as GetOrders with source text GetOrders.List
                // gives the empty condition "GetOrders.IsDataFetched and GetOrders.List.Empty".
                var viewDataSourceFullName = tableDataSource.SafeDisplayName() + ".IsDataFetched";
                var tableSourceEmpty = tableWidgetSource.GetText() + ".Empty";
               
                scaffoldIfEmpty.Name = "IsEmpty";
                scaffoldIfEmpty.SetCondition( viewDataSourceFullName + " and " + tableSourceEmpty);

                // Both branches are shown in the designer, so the empty and loading states can be
                // edited.
                ((ServiceStudio.Model.NRWebWidgets.If)scaffoldIfEmpty).SetDesignMode(DesignMode.Both);

                // The style is passed as an expression, hence the quotes around the class name.
                var widgetWrapperForIsEmpty = WidgetFactory.CreateWidget<IContainerWidgetDescriptor>(scaffoldIfEmpty.TrueBranch, null);

                ((IContainerWidgetDescriptor)widgetWrapperForIsEmpty.CustomWidgetDescriptor).SetStyle(widgetWrapperForIsEmpty, "\"table-empty\"");

                var styledTextempty = WidgetFactory.CreateBuiltinWidget<IText>(widgetWrapperForIsEmpty.Placeholders.First());

                styledTextempty.Value = "No items to show...";

                scaffoldIfLoading.Name = "IsLoading";
                // Loading applies while the data is not fetched, e.g. "not
                // GetOrders.IsDataFetched".
                scaffoldIfLoading.SetCondition("not " + viewDataSourceFullName );
                var widgetWrapperForLoading = WidgetFactory.CreateWidget<IContainerWidgetDescriptor>(scaffoldIfLoading.TrueBranch, null);
                ((IContainerWidgetDescriptor)widgetWrapperForLoading.CustomWidgetDescriptor).SetStyle(widgetWrapperForLoading, "\"list-updating\"");
                return indexToDropIsLoading;
            }
            //user sets Widget source manually, so we need to add to apply the following expressions
            scaffoldIfLoading.SetCondition("not TableWidgetSource.IsDataFetched");
            return indexToDropIsLoading;
        }

        /// <summary>
        /// Returns true both when the block is added and when pagination is skipped (feature
        /// unusable, no Pagination block, or table not owned by a web screen). Returns false only
        /// when the table's data set cannot be resolved.
        /// </summary>
        private static bool TryScaffoldTableRecordsPagination(ESpace eSpace, CustomWidget table, DropParameters dropParameters, int indexForPagination)
        {
            // The feature check uses the presenter's active eSpace, while the Pagination block is
            // looked up in the eSpace parameter.
            var usePaginationDropdown = ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.AggregateStartIndex, dropParameters.DropTargetPresenter.Aggregator.ActiveESpace);
            if (!usePaginationDropdown)
            {
                return true;
            }
            
            var bridaNiaUIReference = GetBridaNiaUIReference(eSpace);
            // Needs the BridaNiaUI Pagination block and a table owned by a web screen; without
            // them nothing is added and this is not treated as a failure.
            if (bridaNiaUIReference is null || !(table.Owner is WebScreen))
            {
                return true;
            }

            // Created in the table's parent, then moved to its index below.
            var webBlockInstance = new WebBlockInstance(table.Parent, null)
            {
                SourceWebBlock = bridaNiaUIReference
            };
            
            // With a zero or negative index, the block goes directly after the table instead.
            if (indexForPagination <= 0)
            {
                indexForPagination = table.GetIndexInParentSequence() + 1;
            }
            webBlockInstance.MoveToNewAbsoluteIndex(indexForPagination);            
            var successOnNavigationGeneration = GenerateOnNavigation(webBlockInstance, table, dropParameters.DropTargetPresenter);
            return successOnNavigationGeneration;
        }
        /// <summary>
        /// Binds StartIndex and MaxRecords to the data set's properties of those names, and
        /// TotalCount to the data set name plus ".Count", e.g. "GetOrders.Count". Any of these
        /// inputs the block lacks is skipped. It then creates OnPaginationNavigate on the table's
        /// owner, fills it through CreateOnPagination, and sets it as the OnNavigate handler when
        /// the block has that event.
        /// </summary>
        private static bool GenerateOnNavigation(WebBlockInstance webBlockInstance, CustomWidget table, IPresenter targetPresenter)
        {
            var dataSet = GetDataSource(table);
            if (dataSet == null)
            {
                // By this point the block instance has already been inserted, and it stays when
                // false is returned.
                return false;
            }

            var startIndexArgument = webBlockInstance.InputArguments
                .FirstOrDefault(x => x.ParameterName.Equals("StartIndex"));
            if (startIndexArgument is not null)
            {
                Argument.ValuePropertyDescriptor.SetValue(startIndexArgument, dataSet.GetPropertyValue("StartIndex"));
            }
            
            var maxRecordsArgument = webBlockInstance.InputArguments
                .FirstOrDefault(x => x.ParameterName.Equals("MaxRecords"));
            
            if (maxRecordsArgument is not null)
            {
                Argument.ValuePropertyDescriptor.SetValue(maxRecordsArgument, dataSet.GetPropertyValue("MaxRecords"));
            }

            var totalCountArgument = webBlockInstance.InputArguments
                .FirstOrDefault(x => x.ParameterName.Equals("TotalCount"));

            if (totalCountArgument is not null)
            {
                Argument.ValuePropertyDescriptor.SetValue(totalCountArgument, dataSet.Name + ".Count");
            }
            
            var onNavigationName = "OnPaginationNavigate";
            // The cast relies on the owner being a WebScreen, which the caller checked.
            var onNavigation = new ClientScreenActionFlow((IParent<ClientScreenActionFlow>)table.Owner, onNavigationName);

            onNavigation.CreateOnPagination(table, dataSet, targetPresenter);
            var onNavigationEvent = webBlockInstance.CustomEventHandlers.FirstOrDefault(e => e.Event.Name == "OnNavigate");
            if (onNavigationEvent != null)
            {
                CustomEventHandler.HandlerPropertyDescriptor.SetValue(onNavigationEvent, onNavigation);
                // Keeps the handler's arguments in line with the newly assigned action.
                onNavigationEvent.SyncCustomEventArgumentsIfNeeded();
            }

            return true;
        }
        /// <summary>
        /// Follows BridaNiaUI reference, then the Navigation flow, then the Pagination block;
        /// null if any step is missing.
        /// </summary>
        public static ReferenceWebBlock? GetBridaNiaUIReference(ESpace eSpace)
        {
            // Name matches are exact, and with several matches at any step the first is used.
            var reference = eSpace.References.FirstOrDefault(reference => reference.Name == "BridaNiaUI");
            var webFlow = reference?.ReferenceNRWebFlows?.FirstOrDefault(e => e.Name == "Navigation");
            var webBlock = webFlow?.ReferenceWebBlocks?.FirstOrDefault(e => e.Name == "Pagination");
            return webBlock;
        }
        
        
        /// <summary>
        /// Returns null for a null table, for a descriptor that is not a table-records descriptor,
        /// or for a source that is not a parsed expression. Otherwise it returns the data set that
        /// expression resolves to, which may itself be null.
        /// </summary>
        public static AbstractDataSet? GetDataSource(CustomWidget table)
        {
            var tableDescriptor = table?.GetCustomObjectDescriptor() as ITableRecordsWidgetDescriptor;
            return tableDescriptor?.GetSource(table) as ParsedExpression is {} expression ? expression.TryGetDataSet() : null;
        }
    }
}
