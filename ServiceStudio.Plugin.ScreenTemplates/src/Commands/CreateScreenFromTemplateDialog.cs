/*
 * Screen variant of the template dialog command. It lists a bundle's screen templates and offers
 * the include-in-menu option only when the eSpace has a menu links container.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Plugins.Templates.Common;
using ServiceStudio.Plugins.Templates.Common.Model;

namespace ServiceStudio.Plugin.ScreenTemplates.Commands;

[CustomCommand(DisplayName = "CreateNewScreenFromTemplateCommand")]
class CreateScreenFromTemplateDialog : AbstractCreateUIFlowNodeFromTemplateDialog<IScreen, CreateScreenFromTemplateDialog>
{
    public CreateScreenFromTemplateDialog() : base(ScreenTemplatesManager.Instance)
    {
    }

    protected override Func<TemplatesBundle, IEnumerable<ScreenTemplate>> InnerGetTemplates()
    {
        return bundle => bundle.ScreenTemplates;
    }

    /// <summary>
    /// A null container from the helper sets the dialog's CanIncludeScreenInMenu to false.
    /// </summary>
    protected override bool CanIncludeScreenInMenu(IESpace eSpace)
    {
        return ScreenTemplatesHelper.GetMenuLinksContainer(eSpace) != null;
    }
}
