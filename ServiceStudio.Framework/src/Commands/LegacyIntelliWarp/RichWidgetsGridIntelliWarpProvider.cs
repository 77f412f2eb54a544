/*
 * A legacy rich-widgets provider variant that takes its screen templates from the web flow named
 * Templates_Grid and adds no export-to-Excel content.
 */
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Commands.LegacyIntelliWarp
{
    class RichWidgetsGridIntelliWarpProvider : LegacyIntelliWarpProviderRichWidgets
    {
        public RichWidgetsGridIntelliWarpProvider(ESpace eSpace)
            : base(eSpace)
        {
        }

        public override WebFlow GetTemplatesFlow()
        {
            // First throws if the templates eSpace has no flow with this exact name.
            return GetTemplatesESpace().WebFlows.First(flow => flow.Name == "Templates_Grid");
        }

        /// <summary>
        /// The body is empty, so this variant adds no export widget to a screen.
        /// </summary>
        public override void AddExportToExcel(AbstractWebInteractiveContentNode screen, AbstractObject root, string entityPrettyNamePlural, string entityPrettyNamePluralAllowingInvalidChars)
        {
        }
    }
}
