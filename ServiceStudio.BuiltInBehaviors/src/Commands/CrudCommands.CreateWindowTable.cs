/*
 * Builds a records table on a screen from a template block, choosing the template by whether a
 * master entity is given. It clones the template's root widget, screen actions and local
 * variables, then replaces R_..._R placeholder tokens in them with names derived from the entity.
 * It binds the table to the entity and creates a data set for it. It points the cloned refresh and
 * delete nodes at that data set and entity, and for non-mobile or missing themes swaps the data
 * set's sorts for a sort-column expression. Existing widgets holding the names the new table will
 * use are renamed "TEMP" during the build, and every parked name is reapplied at the end.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Commands.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Commands
{
    public static partial class CrudCommands
    {
        /// <summary>
        /// Only the cloned root widget is returned; the screen actions, local variables, data set,
        /// dropped attributes and popup link are added to the model as side effects. A non-null
        /// foreignAttr turns on the foreign placeholders and prefixes the final widget names. A
        /// non-null foreignIdParam adds the boolean structure and the popup link.
        /// </summary>
        public static IEnumerable<AbstractObject> CreateWindowTable(
            AbstractEntity entity,
            AbstractWebInteractiveContentNode linkedFrom,
            AbstractEntity masterEntity, // null for normal tables and master enity for master-detail tables
            IPresenter dropTargetPresenter,
            AbstractEntityAttribute foreignAttr, // if a new screen arises from a detail table in a master-detail window, the attribute that references this instance of the master entity record
                                                 // if a new screen arises from a Many-to-Many association in this entity, the attribute that references the other entity in the many-to-many
            SerializableInputParameter foreignIdParam, // null for normal tables, an ID parameter of the detail screeen if a master-detail window is being created
            AbstractEntityAttribute[] relevantAttributes = null,
            ServiceStudio.Model.Interfaces.IWebBlock layout = null)
        {
            string entityPrettyName = entity.GetPrettyName();
            var entityPrettyNamePlural = entity.GetPrettyNamePlural();
            ILegacyIntelliWarp iwprovider = new IntelliwarpProvider();
            ServiceStudio.Model.Interfaces.ITheme theme = dropTargetPresenter.GetCurrentTheme();
            IBaseAggregatorPresenter aggregator = dropTargetPresenter.Aggregator;
            // A null masterEntity selects the in-screen table template; otherwise the detail-table
            // template is used, and that one must have an If as its single root.
            LegacyIntelliWarpContentSnippets templateId =
                masterEntity == null ? LegacyIntelliWarpContentSnippets.CreateWindowTableInScreen : LegacyIntelliWarpContentSnippets.DetailTableInMasterDetailTable;
            string templateName = templateId.ToString();
            WebBlock template = iwprovider.GetTemplateBlock(templateId, theme);

            // The default order-by attribute is searched across the entity and all of its extended
            // entities, and it may be null.
            AbstractEntityAttribute defaultOrderByAttribute = entity.GetSelfAndAllExtendedEntities(null).GetDefaultOrderByAttribute();

            string entityPrettyNameAllowingInvalidChars = entity.GetPrettyNameAllowingInvalidChars();
            string entityPrettyNameAllowingInvalidCharsLowerCase = entityPrettyNameAllowingInvalidChars.ToLower();
            // Stays null unless masterEntity is given, so R_EntityId_R only gets an identifier
            // name for master-detail tables.
            string entityIdentifier = (masterEntity == null) ? null : entity.GetIdentifier().Name;
            string entityPrettyNamePluralAllowingInvalidChars = entity.GetPrettyNamePluralAllowingInvalidChars();
            string entityPrettyNamePluralLowerCase = entityPrettyNamePlural.ToLower();
            string entityPrettyNamePluralLowerCaseAllowingInvalidChars = entityPrettyNamePluralAllowingInvalidChars.ToLower();
            string foreignIdParamName = (foreignIdParam == null) ? null : foreignIdParam.Name;
            string foreignAttrName = (foreignAttr == null) ? null : foreignAttr.Name;
            string masterEntityName = (masterEntity == null) ? null : masterEntity.Name;
            string masterEntityPrettyName = (masterEntity == null) ? null : masterEntity.GetPrettyName();
            string foreignNullIdentifier = (masterEntity == null) ? null : masterEntity.GetNullIdentifier();
            // The text keeps its surrounding double quotes so it can be spliced into an expression
            // as a literal; an attribute Name whose parent is Customer gives "{Customer}.[Name]",
            // and no attribute gives "".
            string defaultOrderBy = (defaultOrderByAttribute != null
                ? "\"{" + defaultOrderByAttribute.GetParent().Name + "}.[" + defaultOrderByAttribute.Name + "]\"" : "\"\"");
            string dsName = CreateDataSetCommands.GetDataSetName(entity, false, foreignIdParam);

            // The local function captures the locals above, so it reads dsName at call time, not
            // at the point of declaration.
            void ReplaceParametersInScreen(AbstractObject obj)
            {
                aggregator.ReplaceText(obj, "R_EntityName_R", entity.Name);
                aggregator.ReplaceText(obj, "R_EntityPrettyName_R", entityPrettyName);
                aggregator.ReplaceText(obj, "R_EntityPrettyNamePlural_R", entityPrettyNamePlural);
                aggregator.ReplaceText(obj, "R_EntityPrettyNamePluralLowerCase_R", entityPrettyNamePluralLowerCase);
                aggregator.ReplaceText(obj, "R_EntityPrettyNameAllowingInvalidChars_R", entityPrettyNameAllowingInvalidChars);
                aggregator.ReplaceText(obj, "R_EntityPrettyNameAllowingInvalidCharsLowerCase_R", entityPrettyNameAllowingInvalidCharsLowerCase);
                aggregator.ReplaceText(obj, "R_EntityPrettyNamePluralAllowingInvalidChars_R", entityPrettyNamePluralAllowingInvalidChars);
                aggregator.ReplaceText(obj, "R_EntityPrettyNamePluralLowerCaseAllowingInvalidChars_R", entityPrettyNamePluralLowerCaseAllowingInvalidChars);
                // The order-by token is substituted under the same non-mobile condition that later
                // adds the sort-column order-by to the data table.
                if (theme == null || !theme.Mobile)
                {
                    aggregator.ReplaceText(obj, "R_DefaultOrderBy_R", defaultOrderBy);
                }
                aggregator.ReplaceText(obj, "R_EntityId_R", entityIdentifier);
                aggregator.ReplaceText(obj, "R_QueryName_R", dsName);

                // The foreign tokens depend on foreignAttr alone, even though some of their values
                // come from foreignIdParam or masterEntity.
                if (foreignAttr != null)
                {
                    aggregator.ReplaceText(obj, "R_ForeignIdParamName_R", foreignIdParamName);
                    aggregator.ReplaceText(obj, "R_ForeignAttrName_R", foreignAttrName);
                    aggregator.ReplaceText(obj, "R_MasterEntityName_R", masterEntityName);
                    aggregator.ReplaceText(obj, "R_MasterEntityPrettyName_R", masterEntityPrettyName);
                    aggregator.ReplaceText(obj, "R_ForeignNullIdentifier_R", foreignNullIdentifier);
                }
            }

            // Holds each renamed widget with the name it must end with; all are applied together
            // in the loop near the end.
            List<Pair<IObjectWithWritableName, string>> objectsWithNameToRestore = new List<Pair<IObjectWithWritableName, string>>();

            // An existing table with the name the new one will use is moved to "TEMP" while the
            // template is cloned in. SingleOrDefault throws if more than one widget already has
            // that name.
            var table = (IObjectWithWritableName)linkedFrom.AllWidgets.SingleOrDefault(c => c.Name == entityPrettyName + "Table");
            if (table != null)
            {
                table.SetName("TEMP");
                objectsWithNameToRestore.Add(Pair.Create(table,
                    entityPrettyName + "Table"));
            }

            var wrapper = (IObjectWithWritableName)linkedFrom.AllWidgets.SingleOrDefault(c => c.Name == entityPrettyName + "Table_Wrapper");
            if (wrapper != null)
            {
                wrapper.SetName("TEMP");
                objectsWithNameToRestore.Add(Pair.Create(wrapper,
                    entityPrettyName + "Table_Wrapper"));
            }

            // Single throws unless the template has exactly one top-level widget.
            AbstractTopLevelWidget rootOfTemplate = template.Widgets.Single();
            if (masterEntity != null && !(rootOfTemplate is Model.WebWidgets.If))
            {
                LegacyIntelliWarpModelExtensions.InvalidTemplate(templateName, "The screen must have a single root widget and it must be an If");
            }
            if (!rootOfTemplate.GetAllChildrenOfType<TableRecords>().IsSingle())
            {
                LegacyIntelliWarpModelExtensions.InvalidTemplate(templateName, "The screen must have exacly one TableRecords");
            }

            // The widgets are cloned into parent as the import target, while actions and variables
            // below are cloned into linkedFrom.
            rootOfCreatedWidgets = LegacyIntelliWarpModelExtensions.CloneFromTemplateAndFixWidths(aggregator, rootOfTemplate, parent as IImportTarget);

            // Clone the Actions from the template
            List<WebScreenAction> createdScreenActions = new List<WebScreenAction>();
            foreach (var screenAction in template.ScreenActions)
            {
                WebScreenAction copiedScreenAction = LegacyIntelliWarpModelExtensions.CloneFromTemplateAndFixWidths(aggregator, screenAction, linkedFrom);
                createdScreenActions.Add(copiedScreenAction);
            }

            // Clone the LocalVariables from the template
            foreach (var localVariable in template.LocalVariables)
            {
                ReplaceParametersInScreen(LegacyIntelliWarpModelExtensions.CloneFromTemplateAndFixWidths(aggregator, localVariable, linkedFrom));
            }

            // Set the MasterEntity
            tableRecords = rootOfCreatedWidgets.GetAllChildrenOfType<TableRecords>().Single();
            if (theme != null && theme.Mobile)
            {
                tableRecords.ShowHeader = false;
            }
            aggregator.StartStarsAnimation(tableRecords);

            // The property-set operation is registered before MasterEntity is assigned on the next
            // line.
            LegacyIntelliWarpModelExtensions.RegisterIntelliwarpOperation(aggregator, LegacyIntelliWarpOperationType.SetProperty, AbstractTableKind<TableRecords.Kind>.Instance);
            tableRecords.MasterEntity = entity;

            // Create and adjust the DataSet
            AbstractDataSet dataSet;
            var dataSetGenerationResult = CreateDataSetCommands.TryCreateDataSet(
                    QueryById.No,
                    foreignIdParam,
                    tableRecords.Owner,
                    tableRecords,
                    aggregator,
                    false,
                    false,
                    out dataSet,
                    out dsName);
            // The result is checked before dataSet is used, since dataSet.Table is read on the
            // next line.
            DebugExtensions.AndCheckResult(dataSetGenerationResult);

            var dataTable = dataSet.Table;

            // Substituted only now, so R_QueryName_R in the widgets and actions gets the name
            // returned by TryCreateDataSet.
            ReplaceParametersInScreen(rootOfCreatedWidgets);
            foreach (WebScreenAction screenAction in createdScreenActions)
            {
                ReplaceParametersInScreen(screenAction);
            }

            #region add relevant attributes
            // relevantAttributes defaults to null, in which case no attributes are added. Each
            // attribute is dropped onto the table as if the user had
            // dragged it there.
            foreach (AbstractEntityAttribute attr in relevantAttributes ?? Enumerable.Empty<AbstractEntityAttribute>())
            {
                DropHandler.HandleDrop(
                        dropTargetPresenter.GetPresenterContext(),
                        tableRecords,
                        OverDropTargetRelativeLocation.Instance,
                        new DropParameters(attr, dropTargetPresenter, AllowedDropTypes.EntityAttribute, false)
                    );
            }
            #endregion

            #region fix actions
            foreach (WebScreenAction screenAction in createdScreenActions)
            {
                // Every RefreshQuery in the cloned actions is pointed at the new data set,
                // whatever the template targeted.
                var refreshQueries = screenAction.GetAllChildrenOfType<RefreshQuery>();
                foreach (RefreshQuery refreshQueryNode in refreshQueries)
                {
                    refreshQueryNode.Target = dataSet;
                }

                // Each template delete node is rebound to this entity's DeleteEntity action;
                // Single throws if the entity has none or more than one.
                var deleteEntityActions = screenAction.GetAllChildrenOfType<AbstractExecuteAction>().Where(act => act.Action is DeleteEntity);
                foreach (AbstractExecuteAction deleteEntityAction in deleteEntityActions)
                {
                    deleteEntityAction.Action = entity.EntityActions.OfType<DeleteEntity>().Single();
                }
            }
            #endregion

            // For a screen with a foreign ID parameter, the boolean structure becomes an extra
            // source of the data table, and its actual name fills R_BooleanStructure_R in both the
            // actions and the widgets.
            if (foreignIdParam != null)
            {
                var booleanStructure = iwprovider.GetBooleanStructure();
                dataTable.AddSource(booleanStructure);
                //replace name in actions
                foreach (var act in createdScreenActions)
                {
                    aggregator.ReplaceText(act, "R_BooleanStructure_R", booleanStructure.Name);
                }
                //replace name in structure in table
                aggregator.ReplaceText(rootOfCreatedWidgets, "R_BooleanStructure_R", booleanStructure.Name);
            }

            if (theme == null || !theme.Mobile)
            {
                // ToArray takes a snapshot so the sorts can be removed without changing the
                // sequence being enumerated. For a table named CustomerTable this yields
                // List_SortColumn_GetOrderBy(CustomerTable.Id, "{Customer}.[Name]").
                dataTable.GetAllChildrenOfType<AttributeSort>().ToArray().Apply(sort => dataTable.RemoveAttributeSort(sort));
                dataTable.AddOrderBy("List_SortColumn_GetOrderBy(" + tableRecords.Name + ".Id, " + defaultOrderBy + ")", true);
            }

            if (foreignIdParam != null)
            {

                if (theme == null || !theme.Mobile) {
                    // FirstIfSingleOrDefault yields null when no submit widget, or more than one,
                    // has an empty destination.
                    var submitControl = rootOfCreatedWidgets.GetAllChildrenOfType<AbstractSubmitWidget>().Where(c => string.IsNullOrEmpty(c.Destination)).FirstIfSingleOrDefault();
                    if (submitControl == null) {
                        LegacyIntelliWarpModelExtensions.InvalidTemplate(templateName, "The screen must have a single button or link without the destination set");
                    }

                    // The popup screen gets every attribute GetAttributes returns except
                    // foreignAttr.
                    var emptyAttributes = LegacyWidgetDropHandler.GetAttributes(
                                        theme, entity, false, false, AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance, attr => attr != foreignAttr, null)
                                        .Cast<AbstractEntityAttribute>()
                                        .ToArray();

                    // The popup link is wired to the submit widget found above, using the entity's
                    // null identifier.
                    CrudCommands.LinkToPopupScreen(theme.ToLegacyTheme(), false, entity, entityPrettyName, linkedFrom, foreignAttr, foreignIdParam,
                    dropTargetPresenter, submitControl, entity.GetNullIdentifier(), emptyAttributes, layout);
                }
            }
            var currScreenTable = tableRecords as IObjectWithWritableName;

            // The new table is parked as "TEMP" too, and its final name goes into the restore
            // list. Without foreignAttr it is e.g. "CustomerTable"; with a foreignAttr labelled
            // Owner it becomes "Owner_CustomerTable", assuming ToPascalCase leaves "Owner"
            // unchanged.
            currScreenTable.SetName("TEMP");
            if (foreignAttr == null)
            {
                objectsWithNameToRestore.Add(Pair.Create(
                    currScreenTable,
                    entityPrettyName + "Table"));
            }
            else
            {
                objectsWithNameToRestore.Add(Pair.Create(
                    currScreenTable,
                    foreignAttr.Label.ToPascalCase() + "_" + entityPrettyName + "Table"));
            }

            var currScreenWrapper = (IObjectWithWritableName)linkedFrom.AllWidgets.Single(c => c.Name == entityPrettyName + "Table_Wrapper");
            currScreenWrapper.SetName("TEMP");
            if (foreignAttr == null)
            {
                objectsWithNameToRestore.Add(Pair.Create(
                    currScreenWrapper,
                    entityPrettyName + "Table_Wrapper"));
            }
            else
            {
                objectsWithNameToRestore.Add(Pair.Create(
                    currScreenWrapper,
                    foreignAttr.Label.ToPascalCase() + "_" + entityPrettyName + "Table_Wrapper"));
            }

            // Names are set in insertion order: the existing table, the existing wrapper, then the
            // new table and the new wrapper.
            foreach (var objectWithNameToRestore in objectsWithNameToRestore)
            {
                objectWithNameToRestore.First.SetName(objectWithNameToRestore.Second);
            }

            if (theme == null || !theme.Mobile) {
                // The export is added to linkedFrom for non-mobile or missing themes only,
                // matching the sort handling.
                iwprovider.AddExportToExcel(linkedFrom, rootOfCreatedWidgets, entityPrettyNamePlural, entityPrettyNamePluralAllowingInvalidChars);
            }

            // The result is stored in createdWidgets and returned as a one-element sequence
            // holding the cloned root.
            createdWidgets = rootOfCreatedWidgets.ToEnumerable();
            return createdWidgets;
        }
    }
}
