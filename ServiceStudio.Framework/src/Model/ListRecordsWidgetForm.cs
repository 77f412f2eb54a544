using BridaNia.ObjectKeys;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Model;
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
