using ServiceStudio.Model;
using ServiceStudio.Model.Actions;
using ServiceStudio.Model.Editions;
using ServiceStudio.Model.Expressions;
using ServiceStudio.Model.Expressions.Library;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Nodes;
using ServiceStudio.Model.Types;
using ServiceStudio.Model.Widgets;
using ServiceStudio.PluginAPI.Model.WebWidgets;
using ServiceStudio.Properties;
using BridaNia.ServiceStudio.ShortcutKeys;
using Service_Studio_BuiltInBehaviors.Properties;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Flows;
using ServiceStudio.Model.Variables;
using ServiceStudio.Model.Widgets.RichWidgetParsing;
using ServiceStudio.Common;
using ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Contains no members.
    /// </summary>
    class RichWidgetsIntelliWarpImpl
    {
    }
}
