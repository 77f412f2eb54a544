using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.CommandsManagement;
using ServiceStudio.Properties;
using ServiceStudio.Documentation.Tutorials;
using ServiceStudio.Model;
using ServiceStudio.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.ExternalLibraries.SdK;
using ServiceStudio.MessageBox;
using ServiceStudio.Localization;
using ServiceStudio.ConversionWizard.Widgets;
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
