/*
 * A legacy rich-widgets provider variant that takes templates from the web flow named Templates
 * and wires an export-to-Excel widget into a generated screen. AddExportToExcel finds the screen
 * action named after the entity's plural. It clones a template widget into the screen's actions
 * placeholder or, failing that, into a table's records-actions container. It then puts the entity
 * name into the clone's text and points the clone's submit event at that action. If the action or
 * the records-actions container is missing, nothing is added.
 */
using System;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.WebWidgetEvents;
using ServiceStudio.ExpressionParser;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands.LegacyIntelliWarp
{
    class RichWidgetsNoGridIntelliWarpProvider : LegacyIntelliWarpProviderRichWidgets
    {
        public RichWidgetsNoGridIntelliWarpProvider(ESpace eSpace)
            : base(eSpace)
        {
        }

        public override WebFlow GetTemplatesFlow()
        {
            return GetTemplatesESpace().WebFlows.First(flow => flow.Name == "Templates");
        }

        public override void AddExportToExcel(AbstractWebInteractiveContentNode screen, AbstractObject root, string entityPrettyNamePlural, string entityPrettyNamePluralAllowingInvalidChars)
        {
            eSpace.MustBe(screen.OwnerESpace);

            var aggregator = Runtime.Instance.GetAggregator(eSpace);

            var actionsPlaceholder = screen.GetActionsPlaceholder();
            var intelliWarpProvider = ((AbstractObject)screen).GetIntelliWarpProvider();

            // The name is built as Export plus the plural plus ToExcel; for example, Customers
            // gives ExportCustomersToExcel. SingleOrDefault throws if two actions share that name.
            WebScreenAction exportAction = screen.ScreenActions.SingleOrDefault(screenAction => screenAction.Name == "Export" + entityPrettyNamePlural + "ToExcel");
            if (exportAction == null)
            {
                return;
            }

            AbstractWebWidget widgetClone;
            if (actionsPlaceholder != null)
            {
                var template = intelliWarpProvider.GetTemplateBlock(LegacyIntelliWarpContentSnippets.ExportToExcelForActionsPlaceholder);

                widgetClone = aggregator.CloneFromTemplate(template.Widgets.Single(), actionsPlaceholder);
            }
            else
            {
                // for tables only
                var recordsActionsContainer = root.GetAllChildrenOfType<Container>().SingleOrDefault(cnt => cnt.Style == "TableRecords_Actions");

                if (recordsActionsContainer == null)
                {
                    return;
                }

                // A " | " text separates the new link from existing widgets; an empty container
                // gets no separator.
                if (!recordsActionsContainer.ChildWidgets.IsEmpty())
                {
                    new Text(recordsActionsContainer, null) { Value = " | " };
                }

                var template = intelliWarpProvider.GetTemplateBlock(LegacyIntelliWarpContentSnippets.ExportToExcelInInlineActions);

                widgetClone = aggregator.CloneFromTemplate(template.Widgets.Single(), recordsActionsContainer);
            }

            aggregator.ReplaceText(widgetClone, "R_EntityPrettyNamePluralAllowingInvalidChars_R", entityPrettyNamePluralAllowingInvalidChars);
            // The cloned template must hold exactly one submit on-click event, or Single throws.
            widgetClone.GetAllChildrenOfType<AbstractSubmitWidgetOnClickEvent>().Single().Destination = exportAction;
        }
    }
}
