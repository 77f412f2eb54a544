using BridaNia.Model.UI.Web.Widgets;
using System.Xml.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Expressions;
using BridaNia.Model.UI;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;


namespace ServiceStudio.Model{
public static partial class WebWidgets {

public sealed partial class ListBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, Interfaces.ISubmittableWidget, Interfaces.IWidgetWithDataSource, Interfaces.WebWidgetInterfaces.IListBox, PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor {

    
    public sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<ListBox.Kind> {
    }

    private partial class ListBoxScopeEntry : AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry {
    }

}

}
}
