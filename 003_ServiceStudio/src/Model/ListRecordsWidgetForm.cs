using System.Windows.Forms;
using BridaNia.ExternalLibraries.SdK;
using BridaNia.ObjectKeys;
using ServiceStudio.Common;
using ServiceStudio.Documentation.Tutorials;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Localization;
using ServiceStudio.MessageBox;
using ServiceStudio.CommandsManagement;
using ServiceStudio.Properties;
using ServiceStudio.Model;
using ServiceStudio.Model.Enumerations;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.PluginAPI.Model.UI;


namespace ServiceStudio.Model{
public static partial class WebWidgets {

public sealed partial class ListRecords : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IListRecordsWidget , ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget {

    
    
    public sealed partial class Kind : AbstractTopLevelWidgetKind<ListRecords.Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind {
    }

}

}
}
