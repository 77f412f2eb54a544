/*
 * Supplies screen templates through one shared instance created in the static constructor. Only
 * bundles containing screen templates are loaded. Screens are created or instantiated directly in
 * the given target flow, with no theme-size check like the one the email manager makes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.Enumerations;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Plugins.Templates.Common;
using ServiceStudio.Plugins.Templates.Common.Model;

namespace ServiceStudio.Plugin.ScreenTemplates
{
    class ScreenTemplatesManager : UIFlowNodeTemplatesManager<IScreen>
    {
        static ScreenTemplatesManager()
        {
            Instance = new ScreenTemplatesManager(new TemplatesService());
        }

        protected ScreenTemplatesManager(TemplatesService service) : base(service, Assembly.GetCallingAssembly()?.GetName()?.Name) { }

        internal static ScreenTemplatesManager Instance { get; }

        protected internal override string NodeName => "Screen";

        protected override bool CanLoadTemplateModule(TemplatesBundle templateBundle) =>
            templateBundle.ScreenTemplates.Any();

        protected internal override IScreen CreateNode(IUIFlow targetFlow, string name) => targetFlow.CreateScreen(name);

        protected override IEnumerable<IScreen> InnerInstantiateTemplateNodes(IUIFlow targetFlow, IEnumerable<IScreen> templateNodes)
        {
            // All template screens are passed to the flow in one call rather than one at a time.
            return targetFlow.Instantiate(templateNodes);
        }
    }
}
