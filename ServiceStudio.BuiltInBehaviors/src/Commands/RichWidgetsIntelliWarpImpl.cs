/*
 * Declares RichWidgetsIntelliWarpImpl as an internal class with no members, fields or base type,
 * so it holds no state and does nothing on its own.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Properties;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Common;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Commands
{
    class RichWidgetsIntelliWarpImpl
    {
    }
}
