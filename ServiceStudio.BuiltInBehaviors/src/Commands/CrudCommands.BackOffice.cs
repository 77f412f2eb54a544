/*
 * Handles dropping an entity onto a web screen or block: it checks whether the drop is allowed
 * and, unless only testing, builds a table of the entity's records with one column per relevant
 * attribute. When the screen's single input is an identifier of a master entity and the dropped
 * entity has exactly one foreign key to it, the table is filtered by that input and a details
 * screen is also created and linked to it. Master detection is all or nothing, so a missing
 * identifier, missing create/change actions or a missing theme layout turns it off. The helpers
 * find the master entity, look for an existing edit screen, and build a details screen from the
 * theme's Edit template. TrySetOnNotify separately points a block instance's notify event at a
 * table refresh action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.WebWidgets.TableRecords;
using ServiceStudio.Presenter;
using ServiceStudio.Undo;

namespace ServiceStudio.Commands

{
    public static partial class CrudCommands
    {
        /// <summary>
        /// Returns true only when the node has a screen action named Refresh&lt;PrettyName&gt;Table
        /// whose two inputs are Booleans named ResetFilters and ResetPagination, in that order. For
        /// example, an entity whose pretty name is Customer needs RefreshCustomerTable.
        /// </summary>
        public static bool TrySetOnNotify(AbstractWebInteractiveContentNode contentNode, AbstractEntity entity, bool testOnly, 
                                                        Func<WebBlockInstance> webBlockInstanceGetter, bool resetFilters, bool resetPagination)
        {
            // SingleOrDefault throws if two screen actions share this name, so the name has to be
            // unique on the node.
            var refreshAction = contentNode.ScreenActions.SingleOrDefault(screenAction => screenAction.Name == $"Refresh{entity.GetPrettyName()}Table");
            if (refreshAction != null && 
                refreshAction.InputParameters.Count == 2 && 
                refreshAction.InputParameters[0].Name == "ResetFilters" && 
                refreshAction.InputParameters[0].Type == BasicTypes.GetBooleanType(contentNode.OwnerESpace) &&
                refreshAction.InputParameters[1].Name == "ResetPagination" && 
                refreshAction.InputParameters[1].Type == BasicTypes.GetBooleanType(contentNode.OwnerESpace))
            {
                // The getter runs only outside test mode, so a test never touches a block
                // instance.
                var webBlockInstance = testOnly ? null : webBlockInstanceGetter();
                if (webBlockInstance != null &&
                    webBlockInstance.SourceWebBlock != null &&
                    webBlockInstance.SourceWebBlock.CallsNotifyWidget)
                {
                    webBlockInstance.OnNotify.Destination = refreshAction;
                    // Single throws unless the event has exactly one argument with each of these
                    // names; the value is written as the expression text True or False.
                    webBlockInstance.OnNotify.Arguments.Single(arg => arg.Parameter.Name == "ResetFilters").SetValue(resetFilters ? "True" : "False");
                    webBlockInstance.OnNotify.Arguments.Single(arg => arg.Parameter.Name == "ResetPagination").SetValue(resetPagination ? "True" : "False");
                }

                // The result is true once the action matches, even when no instance was wired
                // because its source block does not call notify.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null to reject the drop; otherwise it returns the feedback for a created table.
        /// In test mode nothing is built, so the table in the result stays null.
        /// </summary>
        public static DropResult TryDragEntityToContentNode(ICommonContentNodeKind contentNodeKind, ITopLevelWidgetParent parent, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly, IPresenter dropTargetPresenter, ref string intelliWarpErrorMessage)
        {
            // Only copy/create drops qualify, and no drops are accepted in the ServiceCenter
            // eSpace.
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes)) {return null;}
            if (parent.AsAbstractObject.OwnerESpace.IsServiceCenter) {return null; }
            // The parent must accept a records table and the target presenter must be able to show
            // one.
            if (!AbstractTableKind<TableRecords.Kind>.Instance.IsAllowedIn(parent.AsAbstractObject) || !dropTargetPresenter.CanDisplayKind(AbstractTableKind<TableRecords.Kind>.Instance))   { return null; }
            // Check if entity is being dragged
            AbstractEntity entity = objectBeingDragged as AbstractEntity;
            // The dragged object must be an entity that is user-visible and belongs to the same
            // eSpace as the drop target.
            if ((entity == null) || (entity.IsUserVisible == false) || (entity.OwnerESpace != parent.AsAbstractObject.OwnerESpace)) { return null; }
            // Check if table is being drop inside a web screen / web block
            AbstractWebInteractiveContentNode linkedFrom = parent.AsAbstractObject.FindParentOrSelf<AbstractWebInteractiveContentNode>();
            // The table needs an enclosing web screen or web block, which later receives the data
            // set and the screen actions.
            if (linkedFrom == null) { return null; }
            // Check if there are already tables inside the screen, because we will create a table
            // so in case there already exists one - drop not allowed
            if (linkedFrom.GetAllChildrenOfType<TableRecords>().Any(tableRecord => {
                    // A table without a fixed line count counts as zero rows, so it only blocks
                    // the drop when it is bound to a record list.
                    int.TryParse(tableRecord.LineCount?.GetText(), out int numRowsPerPage);

                    return (tableRecord.SourceRecordList != null) || (numRowsPerPage > 0);
                }))
            {
                // not a valid structure to detect if MasterDetail frame should be created
                return null;
            }

            // No composite widget is passed here, so the master entity comes only from a web
            // screen whose single input is an entity identifier.
            AbstractEntity masterEntity = TryGetMasterEntity(linkedFrom);
            // Each step of the master chain needs the previous one: no master means no foreign
            // attribute, and no foreign attribute means no identifier parameter.
            AbstractEntityAttribute foreignAttr = masterEntity == null ? null : entity.EntityAttributes.Where(attribute => IsForeignKeyToMaster(attribute, entity, masterEntity)).FirstIfSingleOrDefault();
            SerializableInputParameter foreignIdParam = foreignAttr == null ? null : linkedFrom.InputParameters.Where(inputParam => IsMasterIdentifierParameter(inputParam, masterEntity)).FirstIfSingleOrDefault();
            // The details screen edits records, so an entity without an identifier, or one that
            // does not expose create and change actions for itself and every extended entity,
            // drops the master chain.
            if (entity.GetIdentifier() == null) { foreignIdParam = null; }
            else if (!ExposesCreateAndChangeActions(entity)) { foreignIdParam = null; }
            // Check for Edit screen theme and check if can build iw frame
            AbstractTheme theme = linkedFrom.GetThemeBeingUsed()?.ToLegacyTheme();
            ILegacyIntelliWarp iwprovider = linkedFrom.GetIntelliWarpProvider();
            IWebBlock layout;
            if ((foreignIdParam != null)) 
            {
                // Check if theme has Edit screen layout
                layout = (theme == null || theme.Mobile) ? null : theme.GetEditScreenLayout(true, true, ref intelliWarpErrorMessage);
                intelliWarpErrorMessage = null;
                // A mobile theme keeps the parameter without a layout; no theme, or a desktop
                // theme without an edit layout, disables the master chain.
                if ((layout == null) && ((theme == null) || !theme.Mobile)) {
                    foreignIdParam = null;
                }
            }
            else {
                layout = null;
            }
            if (foreignIdParam == null) {
                // stop foreign key detection (all or nothing feature)
                masterEntity = null;
                foreignAttr = null;
            }

            // Filtering attributes (in others things it ignores entity id)
            AbstractEntityAttribute[] relevantAttributes = LegacyWidgetDropHandler.GetAttributes(theme, entity, false, true, AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance, att => true).Cast<AbstractEntityAttribute>().ToArray();
            if (relevantAttributes.IsEmpty()) { return null; }
            // Names to give to widgets
            string entityPrettyName = entity.GetPrettyName();
            string entityPrettyNamePlural = entity.GetPrettyNamePlural();

            WebScreen detailsScreen = null;
            AbstractObject rootOfCreatedWidgets = null;
            TableRecords tableRecords = null;
            IEnumerable<AbstractObject> createdWidgets = Enumerable.Empty<AbstractObject>();
            if (!testOnly) {
                // The widgets are built inside the slow-operation wrapper. A details screen is
                // requested only when the master chain survived every check above.
                Runtime.Instance.DoSlowOperation(dropTargetPresenter.Aggregator, () => {
                    CreateEntityListTable(theme: theme, parent: parent, linkedFrom: linkedFrom, entity: entity, foreignAttr: foreignAttr, foreignIdParam: foreignIdParam,
                     createDetailsScreen: foreignIdParam != null, dropTargetPresenter: dropTargetPresenter, entityPrettyName: entityPrettyName,
                     relevantAttributes: relevantAttributes, layout: layout,
                     createdWidgetsContainer: out rootOfCreatedWidgets, createdTable: out tableRecords, detailsScreen: out detailsScreen);
                });
            }

            // The preview name is <PrettyName>Table, such as CustomerTable, or, with a foreign
            // key, the key's label in Pascal case followed by an underscore and CustomerTable.
            return new DropResult(
                new DropFeedback(DropType.Create,
                                 AbstractTableKind<TableRecords.Kind>.Instance.Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"),
                                 foreignAttr == null ? entityPrettyName + "Table" : $"{foreignAttr.Label.ToPascalCase()}_{entityPrettyName}Table"),
                AbstractTableKind<TableRecords.Kind>.Instance.ToEnumerable(), createdWidgets, true, null, null, tableRecords.ToEnumerable());
        }

        /// <summary>
        /// Makes the table of the dropped entity: a data set of the entity on the screen (filtered
        /// by the master record when foreignIdParam is set), a table bound to its list with one
        /// column per relevant attribute and, when asked, the details screen its rows link to.
        /// </summary>
        private static void CreateEntityListTable(AbstractTheme theme, ITopLevelWidgetParent parent, AbstractWebInteractiveContentNode linkedFrom, AbstractEntity entity,
            AbstractEntityAttribute foreignAttr, SerializableInputParameter foreignIdParam, bool createDetailsScreen, IPresenter dropTargetPresenter, string entityPrettyName,
            AbstractEntityAttribute[] relevantAttributes, IWebBlock layout,
            out AbstractObject createdWidgetsContainer, out TableRecords createdTable, out WebScreen detailsScreen)
        {
            var aggregator = dropTargetPresenter.Aggregator;
            // The parent is cast to a top-level widget parent, which the table kind needs in order
            // to create the instance inside it.
            var table = (TableRecords)AbstractTableKind<TableRecords.Kind>.Instance.CreateInstanceInParent((IParent<AbstractTopLevelWidget>)parent);
            table.SetName(entityPrettyName + "Table");

            // The records come from a data set of the entity on the screen; with a master record
            // the data set is filtered by the screen's master identifier input.
            if (Properties.CreateDataSetCommands.TryCreateDataSet(ServiceStudio.PluginAPI.Model.UI.QueryById.No, foreignIdParam, linkedFrom, (ICompositeWidget)table, aggregator, false, false, out AbstractDataSet dataSet, out string dataSetName, entity, null))
            {
                // If the data set is named X, the table reads X.List. When no data set is created,
                // the table stays unbound.
                table.SetSourceRecordList(dataSetName + ".List");
            }

            // One column per attribute, dropped as the user would; the drops are generated
            // content, so they are kept out of IntelliWarp operation tracking.
            UndoManager.IgnoreIntelliWarpOperationsIn(aggregator, () => {
                foreach (var attr in relevantAttributes) {
                    DropEntityAttribute(dropTargetPresenter, attr, table);
                }
            });

            detailsScreen = null;
            // A details screen is made only if the node holding the table sits directly in a web
            // flow, even when one was requested.
            if (createDetailsScreen && linkedFrom.GetParent() is WebFlow webFlow) {
                // The screen's master identifier may be left empty, so the list still opens
                // without a master record.
                foreignIdParam.IsMandatory = false;
                // The foreign key attribute is left off the details form because its value comes
                // from the master record.
                var detailsAttributes = LegacyWidgetDropHandler.GetAttributes(theme, entity, true, false, WebScreen.Kind.Instance, attr => attr != foreignAttr, null).Cast<AbstractEntityAttribute>().ToArray();
                // The details screen links back to the screen that holds the table, and the
                // table's rows link to the details screen.
                detailsScreen = CreateDetailsScreen(theme, dropTargetPresenter, webFlow, GetEditScreenName(entityPrettyName), entity, linkedFrom, false, detailsAttributes, layout);
                AutomaticallyPlaceNewDetailsScreen(detailsScreen, linkedFrom);
            }

            // The stars animation and the Create registration happen after the columns and the
            // details screen exist, and target the table.
            aggregator.StartStarsAnimation(table);
            aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, table.AbstractObjectKind);
            // The table is reported both as the created container and as the created table.
            createdWidgetsContainer = table;
            createdTable = table;
        }

        /// <summary>
        /// Finds the master entity from a web screen whose input list yields a single parameter of
        /// an entity identifier type; the cast throws if that type's parent is not an entity.
        /// Otherwise it falls back to the composite widget's own master entity, when one is given.
        /// </summary>
        private static AbstractEntity TryGetMasterEntity(IWidgetOwner owner, ICompositeWidget compositeWidget = null) {
            WebScreen webScreen = owner as WebScreen;
            if (webScreen != null) {
                SerializableInputParameter inputParam = webScreen.InputParameters.FirstIfSingleOrDefault();
                if (inputParam != null) {
                    EntityIdentifierType type = inputParam.Type as EntityIdentifierType;
                    if (type != null) { return (AbstractEntity)type.GetParent(); }
                }
            }
            if (compositeWidget != null) {
                return compositeWidget.GetMasterEntity();
            }
            return null;
        }

        /// <summary>
        /// True only if the entity and every entity it extends expose create and change actions;
        /// one entity without them makes the result false.
        /// </summary>
        private static bool ExposesCreateAndChangeActions(AbstractEntity entity) {
            foreach (AbstractEntity ent in entity.GetSelfAndAllExtendedEntities()) {
                if (!ent.ExposeCreateAndChangeActions) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Looks among the sibling screens of the list screen for a name that, with trailing digits
        /// removed, starts with screenName, and prefers the one with the fewest links. For example,
        /// CustomerEdit2 matches CustomerEdit. It returns that screen only when its last
        /// identifier-typed parameter exists and no other parameter is mandatory; otherwise both
        /// results are null.
        /// </summary>
        internal static WebScreen TryGetExistingEditScreen(Menu menu, WebScreen listScreen, AbstractEntity entity, string entityPrettyNamePlural, string screenName, out IInputParameter idParam) {
            IWebDestinationWithUrl editScreen = listScreen.GetParent().GetDirectChildrenOfType<WebScreen>().Where(screen => screen.Name.WithoutTrailingDigits().StartsWith(screenName)).OrderBy(screen => screen.Links.Count).FirstOrDefault();
            if (editScreen == null) { idParam = null; return null; }

            IInputParameter existingParam = editScreen.Parameters.LastOrDefault(param => param.Type == entity.IdentifierType);
            // Any other mandatory parameter would have to be filled by the caller's link, so such
            // a screen is not reused.
            if (existingParam == null || editScreen.Parameters.Any(param => param != existingParam && param.IsMandatory)) {
                idParam = null;
                return null;
            }
            else {
                idParam = existingParam;

                return editScreen as WebScreen;
            }
        }

        /// <summary>
        /// Builds a details screen from the theme template, drops each attribute onto its form, and
        /// then either makes it read-only or adds its actions and links. It then updates the menu,
        /// links the list screen when allowed, and fills the layout placeholders last.
        /// </summary>
        private static WebScreen CreateDetailsScreen(AbstractTheme theme, IPresenter presenter, WebFlow webFlow, string screenName, AbstractEntity entity, AbstractWebInteractiveContentNode listScreen, bool creatingLink, AbstractEntityAttribute[] relevantAttributes, IWebBlock layout) {

            IEnumerable<AbstractEntity> entities = entity.GetSelfAndAllExtendedEntities();
            ILegacyIntelliWarp iwprovider = webFlow.GetIntelliWarpProvider();
            string entityPrettyName = entity.GetPrettyName();
            string entityPrettyNameAllowingInvalidChars = entity.GetPrettyNameAllowingInvalidChars();
            WebScreen detailsScreen = GetInitializedDetailsScreenFromTemplate(theme, presenter.Aggregator, webFlow, screenName, entity, layout, entities, iwprovider, entityPrettyName, entityPrettyNameAllowingInvalidChars);
            // The list screen is changed only when it is in the same eSpace and has no links yet;
            // otherwise the details screen links back to itself.
            bool createNewAction = listScreen != null && (listScreen.OwnerESpace == detailsScreen.OwnerESpace) && (listScreen.Links.Count == 0);
            // Single throws unless the template screen holds exactly one custom widget, and
            // likewise exactly one container inside that form.
            CustomWidget form = detailsScreen.GetAllChildrenOfType<AbstractWidget>().OfType<CustomWidget>().Single();

            var aggregator = presenter.Aggregator;
            Container buttonsContainer = form.GetAllChildrenOfType<Container>().Single();
            // The attribute drops are generated content, so they are kept out of IntelliWarp
            // operation tracking, as the table columns are.
            UndoManager.IgnoreIntelliWarpOperationsIn(aggregator, () => {
                foreach (var relevantAttribute in relevantAttributes) {
                    DropHandler.HandleDrop(presenter.GetPresenterContext(), form, OverDropTargetRelativeLocation.Instance, new DropParameters(relevantAttribute, presenter, AllowedDropTypes.CopyOrCreate, false, null));
                }
            });

            // Entities that cannot be created or changed get a read-only screen, without save
            // actions or links.
            if (!ExposesCreateAndChangeActions(entity)) {
                SetDetailScreenAsReadOnly(detailsScreen, buttonsContainer);
            } else {
                MoveButtonsContainer(form, buttonsContainer);
                PrepareDetailsScreenActions(entity, relevantAttributes, entities, iwprovider, detailsScreen, entityPrettyNameAllowingInvalidChars, form);
                if (createNewAction) {
                    LinkDetailScreenToListScreen(detailsScreen, listScreen, entity);
                }
                else {
                    LinkDetailScreenToDetailScreen(detailsScreen, entity);
                }
            }

            //*****************************
            // MENU
            // Get Theme to add the created Screen to the theme menu
            Menu menu = Menu.TryGetMenuOrProxyWhenThereIsNoMenu(theme);
            // The menu entry uses the plural names and is filled for the details screen with the
            // list screen as context.
            FillActiveMenuEntry(entity.GetPrettyNamePlural(), entity.GetPrettyNamePluralAllowingInvalidChars(), menu, presenter.Aggregator, detailsScreen, listScreen);

            // Only when the list screen was eligible above is it animated, registered as changed
            // and given a link to the details screen.
            if (createNewAction) {
                // IntelliWarp - Open List screen to view IntelliWarp message regarding the inline Edit
                presenter.Aggregator.StartStarsAnimation(listScreen);
                // Register IntelliWarp Operations
                presenter.Aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, listScreen.AbstractObjectKind);

                // Link list screen to details screen 
                LinkListScreenToDetailsScreen(theme, entity, listScreen, creatingLink, entities, presenter.Aggregator, detailsScreen, entityPrettyName, entityPrettyNameAllowingInvalidChars, iwprovider);
            }

            // IntelliWarp - Open Details screen to view IntelliWarp message regarding the inline Edit
            presenter.Aggregator.StartStarsAnimation(detailsScreen);
            // Register IntelliWarp Operations
            presenter.Aggregator.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Change, AbstractWebInteractiveContentNodeKind<WebScreen.Kind>.Instance);

            // Fill details screen layout placeholders
            detailsScreen.FillLayoutPlaceholders();

            return detailsScreen;
        }

        /// <summary>
        /// Builds a details screen from the Edit template, or from Edit_NoLabel when no label
        /// attribute is found, then replaces the null identifier placeholder and types the screen's
        /// single input as the entity identifier.
        /// </summary>
        private static WebScreen GetInitializedDetailsScreenFromTemplate(AbstractTheme theme, IBaseAggregatorPresenter aggregator, WebFlow webFlow, string screenName, AbstractEntity entity, IWebBlock layout, IEnumerable<AbstractEntity> entities, ILegacyIntelliWarp iwprovider, string entityPrettyName, string entityPrettyNameAllowingInvalidChars) {

            // ********************
            // SELECT TEMPLATE Edit
            AbstractEntityAttribute labelAttribute = 
                entities.Reverse().Select(ent => new { ent, attr = ent.GetLabelOrFirstSmallTextAttribute() }).Where(a => a.attr != null).Select(a => a.attr).FirstOrDefault();
            string screenTemplateName = "Edit";
            if (labelAttribute == null) { screenTemplateName += "_NoLabel"; }

            // Creates the new Web Screen based on template
            WebScreen screenFromTemplate = iwprovider.GetTemplateScreen(screenTemplateName, theme);
            string nullValue = entity.GetNullIdentifier();
            WebScreen detailsScreen = GetScreenFromTemplateWithBasicInitialization(webFlow, screenName, entity, layout, labelAttribute, aggregator,
                                                                                        screenFromTemplate, entities, entityPrettyName, entityPrettyNameAllowingInvalidChars, false);
            // Placeholders for EntityID
            aggregator.ReplaceText(detailsScreen, "R_EntityNullIdentifier_R", nullValue);

            // set attribute type in screen ID
            detailsScreen.InputParameters.Single().Type = entity.IdentifierType;
            return detailsScreen;
        }
    }
}
