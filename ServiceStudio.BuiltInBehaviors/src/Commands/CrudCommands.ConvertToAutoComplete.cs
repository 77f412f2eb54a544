/*
 * Builds screens from a template screen and converts a combo box into an auto-complete web block
 * instance. The screen helper clones the template into the flow and points its lone layout block
 * instance at the given layout. It then replaces placeholder text with entity names, picks a
 * default ordering attribute and initializes the screen's single data set. The command is offered
 * only when the combo box's owner is an interactive content node and a first TryCreateAutoComplete
 * call, made with true and no block instance, succeeds. Executing it makes sure the auto-complete
 * block and its identifier action exist in the screen's eSpace, inserts an instance after the
 * combo box, then calls TryCreateAutoComplete again with that instance and selects the input it
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNiaObjectKeys = BridaNia.ObjectKeys.ObjectKey;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.WebWidgetEvents;
using ServiceStudio.Presenter;
using static ServiceStudio.Model.Links;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Commands
{
    public static partial class CrudCommands
    {
        private static WebScreen GetScreenFromTemplateWithBasicInitialization(
            WebFlow webFlow,
            string screenName,
            AbstractEntity entity,
            IWebBlock layout,
            AbstractEntityAttribute labelAttribute,
            IBaseAggregatorPresenter aggregator,
            WebScreen templateScreen,
            IEnumerable<AbstractEntity> entities,
            string entityPrettyName,
            string entityPrettyNameAllowingInvalidChars,
            bool forList
        )
        {
            var screen = aggregator.CloneFromTemplateAndFixWidths(templateScreen, webFlow);
            screen.SetName(screenName);

            // Single and the cast throw unless the cloned template has exactly one top-level
            // widget and that widget is a block instance.
            var baseLayoutInstance = (WebBlockInstance) screen.Widgets.Single();
            baseLayoutInstance.SourceWebBlock = (IServerWebBlock) layout;

            var entityPrettyNameLowerCAsingInvalidChars = entityPrettyNameAllowingInvalidChars.ToLower();

            var entityPrettyNamePlural = entity.GetPrettyNamePlural();
            var entityPrettyNamePluralAllowingInvalidChars = entity.GetPrettyNamePluralAllowingInvalidChars();

            var entityPrettyNameFirstCharUpperCasePrettyNameLower = entityPrettyNamePlural.ToLower();

            aggregator.ReplaceText(screen, "R_EntityName_R", entity.Name);
            aggregator.ReplaceText(screen, "R_EntityPrettyName_R", entityPrettyName);
            aggregator.ReplaceText(screen, "R_EntityPrettyNamePlural_R", entityPrettyNamePlural);
            aggregator.ReplaceText(screen, "R_EntityPrettyNamePluralLowerCase_R", entityPrettyNameFirstCharUpperCasePrettyNameLower);
            aggregator.ReplaceText(screen, "R_EntityPrettyNameAllowingInvalidChars_R", entityPrettyNameAllowingInvalidChars);
            aggregator.ReplaceText(screen, "R_EntityPrettyNameAllowingInvalidCharsLowerCase_R", entityPrettyNameLowerCAsingInvalidChars);
            // When the entity has no identifier, the R_IdAttributeName_R placeholder stays in the
            // screen text unchanged.
            if (entity.GetIdentifier() != null) aggregator.ReplaceText(screen, "R_IdAttributeName_R", entity.GetIdentifier().Name);
            if (labelAttribute != null)
            {
                aggregator.ReplaceText(screen, "R_LabelEntityName_R", labelAttribute.GetParent().Name);
                aggregator.ReplaceText(screen, "R_LabelAttrName_R", labelAttribute.Name);
            }
            // Reverse makes the last entity win. Each entity offers its order-by attribute, or
            // else its label or first small text attribute. The first non-null one is taken.
            // Example: for entities [A, B], where B offers nothing and A orders by X, the order is
            // checked as B then A, so the result is A's X.
            var orderByAttr = entities
                .Reverse()
                .Select(ent => new { ent, attr = ent.GetOrderBy() ?? ent.GetLabelOrFirstSmallTextAttribute() })
                .Where(a => a.attr != null)
                .Select(a => a.attr)
                .FirstOrDefault();

            // On non-mobile themes the ordering is written into the template as an expression such
            // as "{Entity}.[Attr]", or as an empty string literal when none was found. The
            // variable is then cleared, so the data set initialization gets null. Only mobile
            // themes pass the attribute on to it.
            if (!webFlow.GetThemeBeingUsed().Mobile) {
                var themeExpression = orderByAttr == null ? "\"\"" : $@"""{{{orderByAttr.GetParent().Name}}}.[{orderByAttr.Name}]""";
                aggregator.ReplaceText(screen, "R_DefaultOrderBy_R", themeExpression);
                orderByAttr = null;
            }

            // Throws unless the template holds exactly one data set.
            var dataSet = screen.GetAllChildrenOfType<DataSet>().Single();
            Properties.CreateDataSetCommands.BasicDataSetInitialization(dataSet, entities, orderByAttr, forList);

            ScreenFlowCommands.OnAfterCreatingFirstWebScreen(screen, webFlow);

            return screen;
        }

        [Command(InteractionType.UIEditorContextMenu, "Convert to Auto Complete")]
        public class ConvertToAutoComplete : AutoRegistryCommand<CrudCommands.ConvertToAutoComplete, ComboBox>
        {
            protected override bool InnerAppliesTo(ComboBox target, IPresenter targetPresenter)
            {
                // A combo box whose owner is not an interactive content node makes the command not
                // apply, before TryCreateAutoComplete is called.
                var owner = target.Owner as AbstractWebInteractiveContentNode;
                string suffix = null;
                return owner != null && TryCreateAutoComplete(owner.GetThemeBeingUsed().ToLegacyTheme(), owner, true, target, null, null, targetPresenter.Aggregator, null, out _, ref suffix);
            }

            protected override Icon GetIcon(ComboBox target, IPresenter targetPresenter) =>
                "ServiceStudio.BuiltInBehaviors/Images/AutoComplete.png".ToIcon().WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico");

            protected override CommandResult InnerExecute(ComboBox target, IPresenter targetPresenter)
            {
                var owner = (AbstractWebInteractiveContentNode) target.Owner;

                var iwprovider = target.GetIntelliWarpProvider();
                // The out values give the widget id of the block's input and the identifier
                // action, both needed by the later TryCreateAutoComplete call.
                var autoCompleteWebBlock = iwprovider.GetAutoComplete(out var autoCompleteInputWidgetId, out var getIdentifier);

                if (autoCompleteWebBlock == null)
                {
                    // create the auto-complete web block and the reference action from the templates espace
                    autoCompleteWebBlock = iwprovider.GetTemplatesESpace().GetIntelliWarpProvider().GetAutoComplete(out autoCompleteInputWidgetId, out getIdentifier).AndCheckNotNull();

                    // clone to the screen espace if they do not exist
                    if (GlobalCompoundKey.Create(autoCompleteWebBlock).TryGetObject(target.OwnerESpace) == null) autoCompleteWebBlock.CloneToAnotherESpace(target.OwnerESpace);
                    // Each object is looked up by its global key in the screen eSpace and cloned
                    // only if absent, so an existing copy is never duplicated.
                    if (GlobalCompoundKey.Create(getIdentifier).TryGetObject(target.OwnerESpace) == null) getIdentifier.CloneToAnotherESpace(target.OwnerESpace);

                    // go back to the screen espace to retrieve the newly created action
                    autoCompleteWebBlock = target.GetIntelliWarpProvider().GetAutoComplete(out autoCompleteInputWidgetId, out getIdentifier).AndCheckNotNull();
                }

                // create the web block instance
                var webBlockInstance = new WebBlockInstance((IParent<AbstractTopLevelWidget>) target.GetParent(), null);
                // The instance is created under the combo box's parent so that it can be placed as
                // its sibling.
                webBlockInstance.SourceWebBlock = autoCompleteWebBlock;

                // The auto-complete ends up directly after the original combo box in the widget
                // order.
                webBlockInstance.MoveAfterSibling(target);

                string suffix = null;
                // This call passes false and the real block instance, and its out input becomes
                // the widget that is selected.
                TryCreateAutoComplete(owner.GetThemeBeingUsed().ToLegacyTheme(), owner, false, target, autoCompleteInputWidgetId, getIdentifier, targetPresenter.Aggregator, webBlockInstance,
                                                 out var input, ref suffix).AndCheckResult();

                return CommandResult.SelectNew(input);
            }
        }
    }
}
