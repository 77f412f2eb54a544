/*
 * Creates scaffold screens without a dialog. The chooser ignores the template list and returns a
 * fixed List and Detail pair: mobile keys for Mobile and PhoneGap eSpaces, and reactive keys for
 * any other kind. The command refuses to run while any template load is still tracked as pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Plugins.Templates.Common;
using ServiceStudio.Plugins.Templates.Common.Model;

namespace ServiceStudio.Plugin.ScreenTemplates.Commands;

[CustomCommand(DisplayName = "CreateScaffoldScreenFromTemplateCommand")]
class CreateScaffoldScreenFromTemplate : AbstractCreateUIFlowNodeFromTemplate<IScreen,
    CreateScaffoldScreenFromTemplate>
{
    public CreateScaffoldScreenFromTemplate() : base(ScreenTemplatesManager.Instance)
    {
    }

    protected override Func<TemplatesBundle, IEnumerable<ScreenTemplate>> InnerGetTemplates()
    {
        return bundle => bundle.ScreenTemplates;
    }

    protected override CustomCommandResult InnerExecute(IUIFlow target, CustomCommandArgs args)
    {
        // Throws as soon as the pending-task map has any entry; it does not wait the way the
        // dialog's replay path does.
        if (AbstractTemplatesManager.PendingLoadingTasks.Any())
        {
            throw new LoadingTemplatesException("Failed to load templates");
        }

        return InnerExecute(target,
            args,
            templates =>
            {
                var espaceKind = target.GetESpace().Kind;
                // Example: a PhoneGap eSpace falls through to the mobile case and yields the
                // mobile list and detail keys, named "List" and "Detail".
                switch (espaceKind)
                {
                    case SegmentationKind.Mobile:
                    case SegmentationKind.PhoneGap:
                        return new List<TemplateChoice>
                        {
                            new(ScreenTemplatesHelper.SimpleListKeyForMobile, "List"),
                            new(ScreenTemplatesHelper.SimpleDetailKeyForMobile, "Detail")
                        };
                    default:
                        return new List<TemplateChoice>
                        {
                            new(ScreenTemplatesHelper.SimpleListKeyForReactive, "List"),
                            new(ScreenTemplatesHelper.SimpleDetailKeyForReactive, "Detail")
                        };
                }
            });
    }
}
