using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.DragDrop;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// Controls whether the query a data source operation finds or creates filters on the record
    /// identifier. Every overload of IDataSourceOperationsProvider defaults to No.
    /// </summary>
    public enum QueryById
    {
        /// <summary>
        /// No identifier filter is applied, so the query returns every matching record.
        /// </summary>
        No,
        /// <summary>
        /// The identifier filter is applied only when an identifier is available to filter on;
        /// otherwise this acts like No.
        /// </summary>
        YesIfIdAvailable,
        /// <summary>
        /// The identifier filter is always requested, whether or not an identifier is available.
        /// </summary>
        Yes
    }

    /// <summary>
    /// Finds, creates or replaces the queries and data sources behind screens and widgets. The Test
    /// overloads run an operation without registering its results in the model, so callers can
    /// preview names before committing. The Try overloads with an IContext do change the model.
    /// </summary>
    public interface IDataSourceOperationsProvider
    {
        /// <summary>
        /// <para>
        /// An alternative version of <see cref="TryCreateQuery(IContentNode, IWidget, IType, IType, IContext, out string, QueryById)"/> which merely
        /// tests if the operation can execute and also provides the operation name and its return type.
        /// </para>
        /// <para>
        /// This method is meant for use outside of the plugin context where the caller cannot supply an <see cref="IContext"/> object.
        /// The operations are executed but the objects they create are internally disposed of, without ever being registered in the model.
        /// </para>
        /// </summary>
        /// <param name="contentNode">The content node where the operation should be created</param>
        /// <param name="widget">Optional widget from which the query should be run</param>
        /// <param name="masterType">The data type serving as master type for the operation wizard</param>
        /// <param name="types">The set of data types being interacted with</param>
        /// <param name="operationName">The name of the operation</param>
        /// <param name="operationTypeName">If it is a query that can return a list, e.g. List&lt;Entity&gt;</param>
        /// <param name="operationIcon">The operation icon that should be shown to the user</param>
        /// <param name="withIdFilter">If the Id filter should be used on the operation. Default is no filter.</param>
        /// <returns>True if an appropriate query already exists, false otherwise if it should be created first.</returns>
        bool TestCreateQuery(IContentNode contentNode, IWidget widget, IType masterType, IType types, out string operationName, out string operationTypeName, out IIcon operationIcon, QueryById withIdFilter = QueryById.No);

        /// <summary>
        /// Creates a new query with the specificied characteristics, or retrieves an already existing one.
        /// </summary>
        /// <param name="contentNode">The content node where the operation should be created</param>
        /// <param name="widget">Optional widget from which the query should be run</param>
        /// <param name="masterType">The data type serving as master type for the operation wizard</param>
        /// <param name="types">The set of data types being interacted with</param>
        /// <param name="context">Contextual information such as an <see cref="ICommand"/> object</param>
        /// <param name="queryName">The name of the target operation</param>
        /// <param name="withIdFilter">If the Id filter should be used on the operation. Default is no filter.</param>
        /// <returns>True if an appropriate query already exists, false otherwise if it should be created first.</returns>
        bool TryCreateQuery(IContentNode contentNode, IWidget widget, IType masterType, IType types, IContext context, out string queryName, QueryById withIdFilter = QueryById.No);

        /// <summary>
        /// An alternative version of <see cref="TryCreateQuery(IContentNode, IType, QueryById)"/> which merely tests if the operation can
        /// execute and also provides the operation name.
        ///
        /// This version of the method is meant to be used outside of the plugin context where the caller cannot supply an <see cref="IContext"/> object.
        /// The operations are executed but the objects they create are internally disposed of, without ever being registered in the model.
        /// </summary>
        /// <param name="contentNode">The content node to look for compatible data sources</param>
        /// <param name="masterType">The type to try to get or create a query for</param>
        /// <param name="queryName">The operation's name</param>
        /// <param name="withIdFilter">If the Id filter should be used on the operation. Default is no filter.</param>
        /// <returns>True if an appropriate query already exists, false otherwise if it should be created first.</returns>
        bool TestCreateQuery(IContentNode contentNode, IType masterType, out string queryName, QueryById withIdFilter = QueryById.No);

        /// <summary>
        /// <para>
        /// Returns an existing query that returns a type or a list that can be traversed to yield
        /// the specified type, or creates one if it doesn't exist.
        /// </para>
        /// <para>
        /// An existing query is a query that returns either the same specified type,
        /// or a list of them, or a list that can be traversed to yield the specified type
        /// as per the application's Logic.
        /// </para>
        /// </summary>
        /// <returns>
        /// A <see cref="IWidgetDataSource"/> describing the new or existing query, or null if such a query could not be created nor found.
        /// </returns>
        IWidgetDataSource TryCreateQuery(IContentNode contentNode, IType masterType, QueryById withIdFilter = QueryById.No);

        /// <summary>
        /// Returns the <see cref="IWidgetDataSource"/> interface to access the <see cref="IWidgetDataSource.AdvancedQueryInfo"/>,
        /// <see cref="IWidgetDataSource.ScreenDataInfo"/> and other attributes of the <see cref="IExpression"/> object that corresponds
        /// to the given data source expression.
        /// </summary>
        IWidgetDataSource TryGetDataSource(IExpression expression);

        /// <summary>
        /// Returns a list of <see cref="IWidgetDataSource"/> that describe the data sources of a screen. This includes the screen record,
        /// the screen data items, the aggregates and data actions that were dragged into the screen's local data area.
        /// </summary>
        IEnumerable<IWidgetDataSource> GetDataSources(IContentNode screen);

        /// <summary>
        /// This method tries to replace a selected Data Source in the Content Tree,
        /// by verifying if the operations performed by the method can be performced on the screen.
        /// If it cannot, it'll display an message to the user.
        /// </summary>
        /// <param name="widget">This widget is passed in to set the Style Classes of the records.</param>
        /// <param name="contentNode">The screen where De Widget is being replaced.</param>
        /// <param name="source">The Widget Data Source of the widget that is going to be replaced.</param>
        /// <param name="type">This type will be used to compare with the new Data Source.</param>
        /// <param name="testOnly">Whether the method is to be merely tested or actually applied to widget.</param>
        /// <param name="showVerifyMessages">Whether an alert dialog should be displayed containing errors found via this method. Defaults to true.</param>
        /// <returns>True if the replacement is succesfull or false if it's not.</returns>
        bool TryReplaceOnDataSource(IWidgetWithReplaceableDataDescriptor widget, IContentNode contentNode, IWidgetDataSource source, IStructureType type, bool testOnly, bool showVerifyMessages = true);

        /// <summary>
        /// This method tries to get an existing data source for a given type in the provided content node. If no data source exists and none could
        /// be created, the user is asked to create a query.
        /// </summary>
        /// <param name="createdOrUpdatedSource">The <see cref="IScreenDataElement"/> created (or updated) to return the type defined in the <paramref name="type"/>
        /// or type list. If null, probably an existing source already returned the needed type.</param>
        bool TryCreateOrUpdateDataSource(IContentNode contentNode, IEnumerable<IWidgetDataSource> currentWidgetSources, IStructureType type, DataSourceMultiplicity queryMultiplicity, bool testOnly, out string dataSourceName, out bool returnsSingleRow, out IScreenDataElement createdOrUpdatedSource);

        /// <summary>
        /// This method tries to get an existing data source for a given field in the provided content node. If no data source exists it will automatically create an aggregate.
        /// </summary>
        /// <param name="createdOrUpdatedSource">The <see cref="IScreenDataElement"/> created (or updated) to return the type defined in the <paramref name="field"/>
        /// Will be null if the creation/update failed or the user has chosen not to proceed.</param>
        bool TryCreateOrUpdateDataSource(IContentNode contentNode, IEnumerable<IWidgetDataSource> currentWidgetSources, IStructureField field, DataSourceMultiplicity queryMultiplicity, bool testOnly, out string dataSourceName, out bool returnsSingleRow, out IScreenDataElement createdOrUpdatedSource);

        /// <summary>
        /// This method tries to update the current data source in the content node given a new selected data source coming from
        /// the widget configurator
        /// </summary>
        /// <param name="widget">This widget is passed in to set the Style Classes of the records.</param>
        /// <param name="createdOrUpdatedSource">The <see cref="IScreenDataElement"/> created for a field or structure, if the
        /// selected source is not defined in the provided <paramref name="contentNode"/></param>
        bool TryCreateOrUpdateDataSource(IWidgetWithReplaceableDataDescriptor widget, IContentNode contentNode, IWidgetDataSource source, ICustomizableDataSource selectedSource, bool testOnly, out IScreenDataElement createdOrUpdatedSource);

        /// <summary>
        /// Returns a suitable data source from a content node that matches the given type. Return types can either be Structures, Basic Types and Advanced Types.
        /// </summary>
        /// <param name="contentNode">Node where search is to be made in.</param>
        /// <param name="widgetSources">Widget data sources to look for in case multiplicity is set to <see cref="DataSourceMultiplicity.Widget"/></param>
        /// <param name="type">The structure whose node to find.</param>
        /// <param name="multiplicity">Chosen multiplicity setting.</param>
        /// <param name="typeElement">If type is already created in the screen element, this parameter is to be non-empty.</param>
        /// <param name="allowToCreateSource">If no node can be found, whether to allow querying the user to create a source for it.</param>
        IWidgetDataSource GetDataSourceForType(IContentNode contentNode, IEnumerable<IWidgetDataSource> widgetSources, IStructureType type, DataSourceMultiplicity multiplicity, out IScreenDataElement typeElement, out bool allowToCreateSource);
    }
}
