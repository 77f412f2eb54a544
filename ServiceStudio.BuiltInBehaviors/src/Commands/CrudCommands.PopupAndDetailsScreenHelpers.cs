using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Commands
{
    public static partial class CrudCommands
    {
        private static WebScreen GetInitializedPopupScreenFromTemplate(AbstractTheme theme, bool forPopupEdit, Presenter.IBaseAggregatorPresenter aggregator, WebFlow webFlow, string screenName, AbstractEntity entity, AbstractEntityAttribute foreignAttr, Model.Interfaces.IWebBlock layout, IEnumerable<AbstractEntity> entities, LegacyIntelliWarp.ILegacyIntelliWarp iwprovider, string entityPrettyName, string entityPrettyNameAllowingInvalidChars)
        {
            // Walks the entities from last to first, so the label of the last entity that has one
            // decides whether the editor shows a label. It stays null for info balloons.
            var hasLabel = forPopupEdit ? (entities.Reverse().Select(ent => new { ent, attr = ent.GetLabelOrFirstSmallTextAttribute() }).Where(a => a.attr != null).Select(a => a.attr).FirstOrDefault()) : null;

            var templatename = forPopupEdit ? "Popup_Editor" : "Popup_InfoBalloon";

            // Template name suffixes stack in a fixed order, for example
            // "Popup_Editor_FromDetail_NoLabel". A template must exist for every combination the
            // two flags can produce.
            if ((foreignAttr != null && forPopupEdit)) {
                templatename += "_FromDetail";
            }

            if ((forPopupEdit && hasLabel == null)) {
                templatename += "_NoLabel";
            }

            WebScreen template = iwprovider.GetTemplateScreen(templatename, theme);

            string foreignAttrName = foreignAttr == null ? null : foreignAttr.Name;
            // The foreign attribute's type must be an entity identifier. Its parent is the master
            // entity whose id is passed alongside the detail id.
            AbstractEntity masterEntity = foreignAttr == null ? null : ((EntityIdentifierType)foreignAttr.Type).Parent;
            string masterEntityName = masterEntity == null ? null : masterEntity.Name;
            string masterEntityPrettyName = masterEntity == null ? null : masterEntity.GetPrettyName();
            string nullIdentifier = forPopupEdit ? entity.GetNullIdentifier() : null;

            // Get copy of template screen renamed, require for inline editing
            WebScreen screen = GetScreenFromTemplateWithBasicInitialization(webFlow, screenName, entity, layout, hasLabel, aggregator, template, entities, entityPrettyName, entityPrettyNameAllowingInvalidChars, false);

            if (forPopupEdit)
            {
                //We need to replace R_EntityNullIdentifier_R because the Template Screen does not know what will be the identifier of the Entity that we are going to display

                aggregator.ReplaceText(screen, "R_EntityNullIdentifier_R", nullIdentifier);
                if (foreignAttr != null) {
                    aggregator.ReplaceText(screen, "R_ForeignAttrName_R", foreignAttrName);
                    aggregator.ReplaceText(screen, "R_MasterEntityName_R", masterEntityName);
                    aggregator.ReplaceText(screen, "R_MasterEntityPrettyName_R", masterEntityPrettyName);
                }
            }

            if (foreignAttr != null && forPopupEdit)
            {
                //If this screen is a popup edit screen called from a Detail screen setup the SerializableType of the second InputParameter (foreign key) as the Entity
                var detailIdParam = screen.InputParameters.Single(param => param.DisplayName == entity.GetPrettyName() + "Id");
                detailIdParam.Type = entity.IdentifierType;
                var masterDetailIdParam = screen.InputParameters.Single(param => param.DisplayName == masterEntity.GetPrettyName() + "Id");
                masterDetailIdParam.Type = masterEntity.IdentifierType;
            }
            else
            {
                //If this screen is just a popup edit screen setup the SerializableType of the second InputParameter (foreign key) as the Entity
                var param = screen.InputParameters.Single();
                param.Type = entity.IdentifierType;
            }

            return screen;
        }

        private static void LinkToPopupScreen(AbstractTheme theme, bool forInfoBalloon, AbstractEntity entity, string entityPrettyName, AbstractWebInteractiveContentNode linkedFrom, AbstractEntityAttribute foreignAttr, Model.Interfaces.IInputParameter foreignIdParam, Presenter.IPresenter presenter, Model.Interfaces.INonReferenceSubmitWidget submitWidget, string id, AbstractEntityAttribute[] relevantAttributes, Model.Interfaces.IWebBlock layout)
        {
            // A foreign id parameter and a foreign attribute must be given together or both
            // omitted.
            DebugExtensions.MustBeEqualTo(foreignIdParam == null, foreignAttr == null);

            AbstractEntity masterEntity = foreignAttr == null ? null : ((EntityIdentifierType)foreignAttr.Type).Parent;

            // Detail editors get a prefix from the foreign attribute's label. For example, label
            // "customer" with entity "Order" gives "Customer_Order_PopupEditor". Info balloons
            // ignore the foreign attribute.
            string popupScreenName = (foreignAttr == null || forInfoBalloon) ? entityPrettyName + (forInfoBalloon ? "_PopupInfoBalloon" : "_PopupEditor") : foreignAttr.Label.ToPascalCase() + "_" + entityPrettyName + "_PopupEditor";

            IEnumerable<WebScreen> allScreensInModel = entity.OwnerESpace.WebFlows.SelectMany(flow => flow.NodesShownInESpaceTree.OfType<WebScreen>());

            // An existing screen is reused only when it is the single screen with that name and
            // parameter shape. Any ambiguity yields null, and a new screen is created.
            WebScreen popupScreen =
                (foreignAttr == null || forInfoBalloon) ?
                allScreensInModel.Where(screen => screen.Name == popupScreenName)
                                 .Select(screen => new { screen, singleMandatoryParam = screen.InputParameters.FirstIfSingleOrDefault() })
                                 .Where(a => a.singleMandatoryParam != null)
                                 .Where(a => a.singleMandatoryParam.Type == entity.IdentifierType)
                                 .Select(a => a.screen)
                                 .FirstIfSingleOrDefault()
                :
                allScreensInModel.Where(screen => screen.Name == popupScreenName)
                                 .Select(screen => new { screen, singleMandatoryParam = screen.InputParameters.Where(param => param.IsMandatory).FirstIfSingleOrDefault() })
                                 .Where(a => a.singleMandatoryParam != null)
                                 .Where(a => a.singleMandatoryParam.Type == masterEntity.IdentifierType)
                                 .Select(a => new { a, nonMandatoryParam = a.screen.InputParameters.FirstIfSingleOrDefault(param => param.IsMandatory == false && param.Type == entity.IdentifierType) })
                                 // JIRA 4440: Related to invalid hotLists and references, since the model validations were hollowed out the possibility of having an empty third argument was enaabled
                                 .Where(a => a.nonMandatoryParam != null)
                                 .Select(a => a.a.screen)
                                 .FirstIfSingleOrDefault();

            if (popupScreen == null)
            {
                // if there is no screen, we should directly create one
                popupScreen = CreatePopupScreen(theme, !forInfoBalloon, presenter, (WebFlow)linkedFrom.Parent, popupScreenName, entity, foreignAttr, linkedFrom, false, relevantAttributes, layout);

                // Only call this after the background screens have been set
                AutomaticallyPlaceNewDetailsScreen(popupScreen, linkedFrom);
            }

            // The destination is set before the arguments are filled, because the argument list
            // comes from the destination screen's parameters.
            submitWidget.GetOnClickEvent().DestinationProperty.AsPropertyDescriptor.SetValue(submitWidget.GetOnClickEvent(), popupScreen);

            if ((foreignAttr == null || forInfoBalloon))
            {
                // Nothing else needs to be done, opening the popup from an external screen
                var argument = submitWidget.GetOnClickEvent().Arguments.Single(arg => arg.Parameter != null);
                argument.SetValue(id);
            }
            else
            {
                // set the parameters for the detail
                var arguments = submitWidget.GetOnClickEvent().Arguments;
                // Only the detail id argument is matched by exact name. The master argument is
                // matched by prefix and must differ from it, so the two stay apart even when both
                // entities share an identifier type.
                var detailArg = arguments.First(arg => arg.Parameter != null && arg.Parameter.Type == entity.IdentifierType && arg.Parameter.Name == entity.GetPrettyName() + "Id");
                detailArg.SetValue(id);

                // set the parameters for the master
                var masterArg = arguments.Single(arg => arg.Parameter != null && arg.Parameter.Type == masterEntity.IdentifierType && arg != detailArg && arg.Parameter.Name.StartsWith(masterEntity.GetPrettyName() + "Id"));
                // The master argument receives the name of the caller's foreign id parameter, so
                // the popup gets the master id the calling screen already holds.
                masterArg.SetValue(foreignIdParam.Name);
            }
        }

        internal static void AutomaticallyPlaceNewDetailsScreen(WebScreen newScreen, AbstractWebInteractiveContentNode linkedFrom)
        {
            // The new screen starts at the source node's position, so the arrange step moves it
            // out from there.
            newScreen.X = linkedFrom.X;
            newScreen.Y = linkedFrom.Y;

            FlowArrange.ArrangeNodesInFlowAroundSource(linkedFrom, newScreen.ToEnumerable());
        }

        private static void SetDetailScreenAsReadOnly(WebScreen screen, Container buttonsContainer)
        {
            // Deletes the buttons and the Save action first, so nothing left on the screen can
            // submit.
            buttonsContainer.Delete();
            screen.ScreenActions.Single(action => action.Name == "Save").Delete();
            var ifs = screen.GetAllChildrenOfType<AbstractWidget>().OfType<ServiceStudio.Model.WebWidgets.If>().ToArray();
            ifs.Apply(ifWidget =>
            {
                // Editable widgets sit in each If's true branch and display widgets in its false
                // branch. Removing the true branch and unwrapping the false branch leaves only the
                // read-only view.
                var widgetsInTrueBranch = ifWidget.TrueBranch.GetChildWidgets().ToArray();
                // An empty false branch gives null, and then there is nothing to unwrap.
                var binaryOperatorOutsideExpressionWidget = ifWidget.FalseBranch.GetChildWidgets().FirstOrDefault();
                for (int i = 0; i < widgetsInTrueBranch.Length; i++)
                {
                    widgetsInTrueBranch[i].Delete();
                }
                if (binaryOperatorOutsideExpressionWidget != null)
                {
                    binaryOperatorOutsideExpressionWidget.RemoveEnclosingWidget();
                }
            });
        }

        internal static string GetEditScreenName(string entityPrettyName)
        {
            return string.Format("{0}Detail", entityPrettyName);
        }

        /// <summary>
        /// Returns a reference to the list screen based on the menu or if there's no menu return a list screen that has the same name as the entity
        /// If nothing is found, returns null
        /// </summary>
        /// <returns></returns>
        private static WebScreen TryGetListScreen(Menu menu, WebFlow webFlow, string entityPrettyNamePlural)
        {
            string listScreenName = entityPrettyNamePlural;

            WebScreen listScreen = menu != null ? menu.GetMenuDestination(entityPrettyNamePlural) as WebScreen : null;

            if (listScreen == null)
            {
                // Stripping trailing digits lets a renamed copy such as "Orders2" still match
                // "Orders". The lookup yields null when two or more screens qualify, so an
                // ambiguous match creates nothing to pick from.
                listScreen = webFlow.GetDirectChildrenOfType<WebScreen>().FirstIfSingleOrDefault(
                    screen => screen.Name.WithoutTrailingDigits() == listScreenName &&
                    screen.InputParameters.Where(param => param.IsMandatory).IsEmpty());
            }

            return listScreen;
        }

        /// <summary>
        /// Searches for a menu destination or a WebScreen that is part of the flow and with a given name. 
        /// </summary>
        /// <param name="webFlow">WebFlow to check.</param>
        /// <param name="menu">Menu containing the menu destinations.</param>
        /// <param name="menuName">Name of the menu that serves as nav bar.</param>
        /// <param name="listScreenName">Name of the list screen associated with entity.</param>
        /// <returns>The WebScreen or null if one does not exist.</returns>
        internal static WebScreen TryGetExistingListScreen(WebFlow webFlow, Menu menu, string menuName, string listScreenName)
        {
            IWebDestinationWithUrl destDar = menu == null ? null : menu.GetMenuDestination(menuName);

            // A menu entry that references a screen in another module is resolved to this module's
            // copy through its global key. If that lookup fails, the result is null and the flow
            // is not searched.
            if (destDar is ReferenceWebScreen referenceMenuDest && referenceMenuDest.OwnerESpace != webFlow.OwnerESpace)
            {
                destDar = GlobalCompoundKey.Create(referenceMenuDest).TryGetObject(webFlow.OwnerESpace) as IWebDestinationWithUrl;
            }
            else if (!(destDar is WebScreen) && webFlow != null)
            {
                // Falls back to the flow's own screens when the menu gives no screen. A name
                // matches by prefix once trailing digits are
                // stripped, and a screen with mandatory inputs cannot be opened from a menu, so it
                // is skipped. Among several matches the one with the fewest links wins.
                destDar = webFlow.GetDirectChildrenOfType<WebScreen>().Where(screen => screen.Name.WithoutTrailingDigits().StartsWith(listScreenName) && screen.InputParameters.Where(param => param.IsMandatory).IsEmpty()).OrderBy(screen => screen.Links.Count).FirstOrDefault();
            }

            return destDar as WebScreen;
        }
    }
}
