using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Properties;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI.Web.Widgets;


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
