using ServiceStudio.Model;
using ServiceStudio.Model.Actions;
using ServiceStudio.Model.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Nodes;
using ServiceStudio.Properties;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Flows;
using ServiceStudio.Model.Variables;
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
