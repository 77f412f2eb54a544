/*
 * Builds a list screen for an entity from a theme's "List" template screen, then wires it to an
 * existing edit screen. CreateListScreen initializes the screen and creates a text session
 * variable for the search keyword. It then replaces the "R_..._R" placeholder texts and fills the
 * iterator through CreateEntityList. Next it adds a search filter built by GetSearchCondition to
 * the screen's single data set. If an edit screen with no links is found, it links the list to the
 * detail screen, links back, and fills the menu entry. The remaining helpers retarget link
 * destinations and adjust or delete their arguments.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.WebWidgetEvents;
using ServiceStudio.Presenter;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Commands;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Undo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Undo;

namespace ServiceStudio.Commands {
    public static partial class CrudCommands
    {
        /// <summary>
        /// The template must contain exactly one DataSet, or the Single call below throws.
        /// relevantTextAttributes must be non-empty, because GetSearchInputPrompt ends with Last().
        /// </summary>
        private static WebScreen CreateListScreen(AbstractTheme theme, IPresenter dropTargetPresenter, WebFlow webFlow, string screenName, string menuName, AbstractEntity entity, AbstractEntityAttribute[] relevantAttributes, AbstractEntityAttribute[] relevantTextAttributes, Menu menu, IWebBlock layout)
        {
            IBaseAggregatorPresenter aggregatorPresenter = dropTargetPresenter.Aggregator;

            ILegacyIntelliWarp intelliWarpProvider = webFlow.GetIntelliWarpProvider();

            WebScreen template = intelliWarpProvider.GetTemplateScreen("List", theme);

            IEnumerable<AbstractEntity> entities = entity.GetSelfAndAllExtendedEntities();

            // The default sort attribute is looked up across the entity and all the entities it
            // extends. A null result is handled below by an empty-string literal.
            AbstractEntityAttribute sortingAttribute = entities.GetDefaultOrderByAttribute();
            string entityPrettyName = entity.GetPrettyName();
            string entityPrettyNameAllowingInvalidChars = entity.GetPrettyNameAllowingInvalidChars();
            string entityPrettyNamePlural = entity.GetPrettyNamePlural();
            string entityPrettyNamePluralAllowingInvalidChars = entity.GetPrettyNamePluralAllowingInvalidChars();

            string entityPrettyNamePluralLowerCaseAllowingInvalidChars = entityPrettyNamePluralAllowingInvalidChars.ToLower();

            string menuCaption = entityPrettyNamePluralAllowingInvalidChars;

            string keywordFilterSessionVariableName = screenName + "_SearchKeyword";

            // The value is written as an expression literal. For attribute Name on entity Customer
            // it becomes "{Customer}.[Name]" with the quotes included. With no sorting attribute
            // it is just "".
            string defaultOrderByValue = sortingAttribute == null ? "\"\"" : "\"{" + sortingAttribute.GetParent().Name + "}.[" + sortingAttribute.Name + "]\"";
            string searchInputPrompt = GetSearchInputPrompt(webFlow, relevantTextAttributes);

            WebScreen screen = GetScreenFromTemplateWithBasicInitialization(webFlow, screenName, entity, layout, null, aggregatorPresenter, template, entities, entityPrettyName, entityPrettyNameAllowingInvalidChars, true);

            // Add search bar variable
            SessionVariable sessionVariableSearchText = new SessionVariable(webFlow.Parent, keywordFilterSessionVariableName);
            sessionVariableSearchText.Type = BasicTypes.GetTextType(webFlow.OwnerESpace);
            // The name is read back from the created variable, so the placeholder and the search
            // condition use whatever name the variable ended up with, not the requested one.
            keywordFilterSessionVariableName = sessionVariableSearchText.Name;
            aggregatorPresenter.StartStarsAnimation(sessionVariableSearchText);
            // The animation and registration are done for the session variable here, and again for
            // the screen further down.
            aggregatorPresenter.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, SessionVariable.Kind.Instance);

            // Set properties                     
            aggregatorPresenter.ReplaceText(screen, "R_ScreenTitle_R", menuCaption);
            aggregatorPresenter.ReplaceText(screen, "R_EntityPrettyNamePluralAllowingInvalidChars_R", entityPrettyNamePluralAllowingInvalidChars);
            aggregatorPresenter.ReplaceText(screen, "R_EntityPrettyNamePluralLowerCaseAllowingInvalidChars_R", entityPrettyNamePluralLowerCaseAllowingInvalidChars);
            aggregatorPresenter.ReplaceText(screen, "R_KeywordFilterSessionVariable_R", keywordFilterSessionVariableName);
            // Only non-mobile templates get the default order-by placeholder replaced; the export
            // to Excel below follows the same rule.
            if (!theme.Mobile)
            {
                aggregatorPresenter.ReplaceText(screen, "R_DefaultOrderBy_R", defaultOrderByValue);
            }
            aggregatorPresenter.ReplaceText(screen, "R_SearchInputPrompt_R", searchInputPrompt);

            // Set List properties
            DataSet dataSet = screen.GetAllChildrenOfType<DataSet>().Single();

            // The iterator returned here is the widget that GetSearchCondition resolves each
            // attribute expression against.
            ICompositeWidget iterator = CreateEntityList(theme, screen, dropTargetPresenter, intelliWarpProvider, relevantAttributes);

            // Set search bar
            string searchCondition = GetSearchCondition(theme, aggregatorPresenter, iterator, dataSet, relevantTextAttributes, sessionVariableSearchText);
            // All relevant text attributes end up in one OR-joined condition, added as a single
            // filter.
            dataSet.Table.AddFilter(searchCondition);

            aggregatorPresenter.StartStarsAnimation(screen);
            aggregatorPresenter.RegisterIntelliwarpOperation(LegacyIntelliWarpOperationType.Create, WebScreen.Kind.Instance);
            if (!theme.Mobile)
            {
                intelliWarpProvider.AddExportToExcel(screen, screen, entityPrettyNamePlural, entityPrettyNamePluralAllowingInvalidChars);
            }
            // Layout placeholders are filled only after the content, search and export widgets are
            // in place.
            screen.FillLayoutPlaceholders();

            IInputParameter foundEntityId;
            // The edit screen is looked up under the name GetEditScreenName derives from the
            // entity's pretty name.
            WebScreen existingEditScreen = TryGetExistingEditScreen(menu, screen, entity, entityPrettyNamePlural, GetEditScreenName(entityPrettyName), out foundEntityId);
            // Linking happens only when an edit screen was found and has no links yet, so one that
            // is already wired is left untouched.
            if(existingEditScreen != null && existingEditScreen.Links.Count == 0)
            {
                // creatingLink is false here, so LinkToNewScreen runs before the add action is
                // created.
                LinkListScreenToDetailsScreen(theme, entity, screen, false, entity.GetSelfAndAllExtendedEntities(), aggregatorPresenter, existingEditScreen, entityPrettyName, entityPrettyNameAllowingInvalidChars, intelliWarpProvider);
                LinkDetailScreenToListScreen(existingEditScreen, screen, entity);
                FillActiveMenuEntry(entity.GetPrettyNamePlural(), entity.GetPrettyNamePluralAllowingInvalidChars(), menu, aggregatorPresenter, existingEditScreen, screen);
            }

            return screen;
        }

        /// <summary>
        /// Returns the widget that iterates the records. For non-mobile themes this is the
        /// template's single TableRecords, with one dropped column per relevant attribute. For
        /// mobile themes it is the single ListRecords, filled with a clone of the theme's
        /// "ListItem" template.
        /// </summary>
        private static ICompositeWidget CreateEntityList(AbstractTheme theme, WebScreen screen, IPresenter dropTargetPresenter, ILegacyIntelliWarp iwprovider, AbstractEntityAttribute[] relevantAttributes)
        {
            IBaseAggregatorPresenter aggregatorPresenter = dropTargetPresenter.Aggregator;

            if (!theme.Mobile)
            {
                TableRecords list = screen.GetAllChildrenOfType<TableRecords>().Single();
                // The drops run inside IgnoreIntelliWarpOperationsIn with the aggregator, so each
                // attribute drop is not handled as a separate IntelliWarp operation.
                UndoManager.IgnoreIntelliWarpOperationsIn(aggregatorPresenter, () =>
                {
                    foreach (AbstractEntityAttribute attr in relevantAttributes)
                    {
                        DropEntityAttribute(dropTargetPresenter, attr, list);
                    }
                });
                return list;
            }

            ListRecords listRec = screen.GetAllChildrenOfType<ListRecords>().Single();

            AbstractWidget listItemTemplate = iwprovider.GetTemplateScreen("ListItem", theme).GetDirectChildrenOfType<AbstractWidget>().First();
            AbstractWidget listItem = aggregatorPresenter.CloneFromTemplate(listItemTemplate, listRec);

            // The title wrapper is the one Container styled "ListItemTitle"; zero or several such
            // containers make Single throw. The second wrapper is the sibling that
            // TryGetSiblingWidget returns for it.
            Container listItemFirstAttWrapper = listItem.GetAllChildrenOfType<Container>().Where(c => c.Style == "ListItemTitle").Single();
            AbstractWidget listItemSecondAttWrapper = listItemFirstAttWrapper.TryGetSiblingWidget(false);

            listItem.MustBeSet();
            listItemFirstAttWrapper.MustBeSet();
            listItemSecondAttWrapper.MustBeSet();

            UndoManager.IgnoreIntelliWarpOperationsIn(aggregatorPresenter, () =>
            {
                // Mobile items show at most two attributes. For [Name, Email, Phone], Name goes
                // into the title wrapper, Email into the second wrapper, and Phone is not shown.
                AbstractEntityAttribute primaryAttribute = relevantAttributes.Length > 0 ? relevantAttributes[0] : null;
                AbstractEntityAttribute secondaryAttribute = relevantAttributes.Length > 1 ? relevantAttributes[1] : null;

                if (primaryAttribute != null)
                {
                    DropEntityAttribute(dropTargetPresenter, primaryAttribute, listItemFirstAttWrapper);
                }
                else
                {
                    // A wrapper with no attribute to show is deleted, so an empty attribute array
                    // removes both wrappers.
                    listItemFirstAttWrapper.Delete();
                }

                if (secondaryAttribute != null)
                {
                    DropEntityAttribute(dropTargetPresenter, secondaryAttribute, listItemSecondAttWrapper);
                }
                else
                {
                    listItemSecondAttWrapper.Delete();
                }
            });

            return listRec;
        }

        /// <summary>
        /// With creatingLink false, a link to the new detail screen is added first. The add action
        /// is created only when the entity exposes create and change actions. Unused navigation
        /// links on the list screen are removed at the end.
        /// </summary>
        private static void LinkListScreenToDetailsScreen(AbstractTheme theme, AbstractEntity entity, AbstractWebInteractiveContentNode listScreen, bool creatingLink, IEnumerable<AbstractEntity> entities, IBaseAggregatorPresenter aggregator, WebScreen detailScreen, string entityPrettyName, string entityPrettyNameAllowingInvalidChars, ILegacyIntelliWarp iwprovider)
        {
            if (!creatingLink)
            {
                LinkToNewScreen(listScreen, entity, entities, entityPrettyName, detailScreen, theme.Mobile, aggregator);
            }

            if (ExposesCreateAndChangeActions(entity))
            {
                // The caption comes from formatting the theme's "LinkToNewFromList" template
                // string with the entity's pretty name; the action text comes from "ActionAdd".
                AbstractSubmitWidgetOnClickEvent newEntityLink = AddPageMainAction(listScreen, StringUtils.F(iwprovider.GetTemplateString("LinkToNewFromList", theme), entityPrettyNameAllowingInvalidChars), iwprovider.GetTemplateString("ActionAdd", theme), detailScreen);
                if (newEntityLink != null)
                {
                    // The add action passes the entity's null identifier to the detail screen's
                    // identifier argument.
                    SetNullIdentifierIfIdArgumentExists(newEntityLink.Arguments, entity);
                }
            }

            RemoveUnusedWebFlowLinks(listScreen);
        }


        /// <summary>
        /// Points the detail screen's navigation back at the list screen. The WebDestination is
        /// retargeted only when it has no destination or points at the detail screen itself.
        /// </summary>
        private static void LinkDetailScreenToListScreen(WebScreen detailScreen, AbstractWebInteractiveContentNode listScreen, AbstractEntity entity)
        {
            // TO LIST SCREEN
            WebDestination navToList = detailScreen.GetAllChildrenOfType<WebDestination>().FirstIfSingleOrDefault();

            if (navToList != null)
            {
                if (navToList.Destination == null || navToList.Destination == detailScreen)
                {
                    WebDestination.DestinationPropertyDescriptor.SetValue(navToList, listScreen);
                    // After retargeting, the first argument that has no matching parameter is
                    // deleted.
                    RemoveUnusedLinkArgument(navToList.Arguments);
                }
            }

            // Only click events with no destination or a self-destination count, so buttons
            // already aimed elsewhere stay as they are.
            AbstractSubmitWidgetOnClickEvent navToList2 = detailScreen.GetAllChildrenOfType<AbstractSubmitWidgetOnClickEvent>().Where(click => click.Destination == null
               || click.Destination == detailScreen).FirstIfSingleOrDefault();

            if (navToList2 != null)
            {
                AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor.SetValue(navToList2, listScreen);
                RemoveUnusedLinkArgument(navToList2.Arguments);
            }
        }

        /// <summary>
        /// Makes the detail screen navigate to itself and passes the entity's null identifier in
        /// any identifier argument. Unlike the list variant, the button filter here matches only
        /// events with no destination.
        /// </summary>
        private static void LinkDetailScreenToDetailScreen(WebScreen detailScreen, AbstractEntity entity)
        {
            // TO SCREEN destination
            WebDestination destination = detailScreen.GetAllChildrenOfType<WebDestination>().FirstIfSingleOrDefault();

            if (destination != null)
            {
                WebDestination.DestinationPropertyDescriptor.SetValue(destination, detailScreen);
                SetNullIdentifierIfIdArgumentExists(destination.Arguments, entity);
            }

            // TO SCREEN button
            AbstractSubmitWidgetOnClickEvent destination2 = detailScreen.GetAllChildrenOfType<AbstractSubmitWidgetOnClickEvent>().Where(click => click.Destination == null)
               .FirstIfSingleOrDefault();

            if (destination2 != null)
            {
                AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor.SetValue(destination2, detailScreen);
                SetNullIdentifierIfIdArgumentExists(destination2.Arguments, entity);
            }
        }

        /// <summary>
        /// Only the first argument whose type equals the entity's identifier type is set; other
        /// arguments are left as they are.
        /// </summary>
        private static void SetNullIdentifierIfIdArgumentExists(ISSCollection<Argument> arguments, AbstractEntity entity)
        {
            Argument argument = arguments.FirstOrDefault(arg => arg.Type == entity.IdentifierType);
            if (argument != null)
            {
                argument.SetValue(entity.GetNullIdentifier());
            }
        }

        /// <summary>
        /// At most one argument is deleted per call: the first one with no parameter.
        /// </summary>
        private static void RemoveUnusedLinkArgument(ISSCollection<Argument> arguments)
        {
            Argument argument = arguments.FirstOrDefault(arg => arg.Parameter == null);
            if (argument != null)
            {
                argument.Delete();
            }
        }
        /// <summary>
        /// Links with Unused status are copied with ToList before deletion, so deleting them does
        /// not change the collection being enumerated.
        /// </summary>
        public static void RemoveUnusedWebFlowLinks(AbstractContentNode node)
        {
            node.Links.OfType<Model.Links.Navigation>().Where(link => link.Status == NavigationLinkStatus.Unused).ToList().Apply((unusedLink) =>
            {
                unusedLink.Delete();
            });
        }

        /// <summary>
        /// When the widget's root expression is a function call, the single argument referring to
        /// attr is used; no match or several matches make Single throw. The text is cut after its
        /// last dot, so "Orders.List.Current.Order.Total" gives "Orders.List.Current.Order.". The
        /// text must contain a dot.
        /// </summary>
        private static string GetPrefix(InlineExpression expressionWidget, AbstractAttribute attr)
        {
            ExpressionElement expressionElement = expressionWidget.Value.RootExpressionElement;
            var callFunction = expressionElement as CallFunction;
            if (callFunction != null)
            {
                expressionElement = callFunction.Arguments.Select(arg => arg.ArgumentExpressionElement).Single(arg => arg.TryGetAttribute() == attr);
            }
            string expressionText = AbstractExpression.GetExpressionElementText(expressionWidget.Value.Scope, expressionElement);
            return expressionText.Substring(0, expressionText.LastIndexOf('.')) + ".";
        }

        public static string GetSearchInputPrompt(AbstractObject themeContext, AbstractEntityAttribute[] relevantTextAttributes)
        {
            ILegacyIntelliWarp intelliWarpProvider = themeContext.GetIntelliWarpProvider();

            // All labels but the last are joined with ", " after the prefix template string. For
            // labels Name, Email and Phone this gives the prefix, then "Name, Email"; " Or " and
            // "Phone" follow below.
            string searchInputPrompt = intelliWarpProvider.GetTemplateString("InputPrompt_Prefix", null) + " " + relevantTextAttributes.Take(relevantTextAttributes.Length - 1).Select(attr => attr.Label).StrCat(", ");
            // With a single attribute, Take(0) contributes nothing and the connecting word is
            // skipped, so the prompt is the prefix, a space and the one label.
            if (!relevantTextAttributes.IsSingle())
            {
                searchInputPrompt += " " + intelliWarpProvider.GetTemplateString("Or", null) + " ";
            }
            // Last() throws on an empty array, so callers must pass at least one text attribute.
            searchInputPrompt += relevantTextAttributes.Last().Label;
            return searchInputPrompt;
        }

        /// <summary>
        /// Builds one OR-joined condition that matches the session keyword anywhere in each
        /// attribute. An empty attribute array yields an empty string.
        /// </summary>
        public static string GetSearchCondition(AbstractTheme theme, IBaseAggregatorPresenter aggregator, ICompositeWidget iteratorWidget, AbstractDataSet dataSet, AbstractEntityAttribute[] relevantTextAttributes, SessionVariable searchKeywordVariable)
        {
            string searchCondition = string.Empty;
            foreach (AbstractEntityAttribute attr in relevantTextAttributes)
            {
                if (!searchCondition.IsEmpty())
                {
                    // The separator is added before every clause except the first, so the result
                    // never starts or ends with " or".
                    searchCondition += " or\n";
                }

                // The attribute expression is obtained relative to the iterator widget, its owner
                // and its data set. The owner is cast to AbstractContentNode to pass its kind.
                string attrExpression = LegacyWidgetDropHandler.GetAttrExpressionAndEnsureDataSourceExists(theme, iteratorWidget.Owner, iteratorWidget, iteratorWidget.TryGetDataSet(), ((AbstractContentNode)(object)iteratorWidget.Owner).AbstractContentNodeKind, aggregator, attr, false, true, false);
                if (attr.IsIdentifierAttribute)
                {
                    // Identifier attributes are wrapped in IdentifierToText so the like comparison
                    // works on text.
                    attrExpression = "IdentifierToText(" + attrExpression + ")";
                }

                // For variable MyList_SearchKeyword a clause reads: expr like "%" +
                // Session.MyList_SearchKeyword + "%".
                searchCondition += attrExpression + " like \"%\" + Session." + searchKeywordVariable.Name + " + \"%\"";
            }
            return searchCondition;
        }

        /// <summary>
        /// Does nothing without a menu. Otherwise it replaces the menu placeholders in the given
        /// screen and fills that screen's menu with menuName. A menu item is created only when a
        /// destination is given.
        /// </summary>
        private static void FillActiveMenuEntry(string menuName, string menuCaption, Menu menu, IBaseAggregatorPresenter aggregator, WebScreen screen, AbstractWebInteractiveContentNode destination)
        {
            if (menu != null) // create menu item and replace placeholders
            {
                aggregator.ReplaceText(screen, "R_MenuName_R", menuName);
                aggregator.ReplaceText(screen, "R_MenuEntityName_R", menu.MenuEntity.Name);
                if (destination != null)
                {
                    // The destination is cast to WebScreen, so any other node type passed as
                    // destination throws here.
                    menu.CreateIntelliWarpMenuItem(aggregator, menuName, menuCaption, (WebScreen)destination);
                }
                menu.FillMenu(screen, menuName, null);
            }
        }
    }
}
