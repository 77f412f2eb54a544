using System.Xml.Serialization;
using BridaNia.Model.Expressions;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;


namespace ServiceStudio.Model{
public static partial class WebWidgets {

public sealed partial class ListRecords : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IListRecordsWidget , ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget {

    
    
    public sealed partial class Kind : AbstractTopLevelWidgetKind<ListRecords.Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind {
    }

}

}
}
