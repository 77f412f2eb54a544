using BridaNia.GuidedTour.Framework;

namespace ServiceStudio.GuidedTourFramework;

/// <summary>
/// BridaNia.GuidedTour.Framework.GuidedTourStepTarget for Service Studio pane elements to be used by GuidedTour steps.
/// Used as a convenience class to avoid passing Strings around.
/// </summary>
public class GuidedTourPointerTargets
{
    /// <summary>
    /// GuidedTourStepTarget to identify the application dashboard page's "New App" button.
    /// </summary>
    public static readonly GuidedTourStepTarget NewApplicationButton = new GuidedTourStepTarget { ElementName = "NewApplicationButton", ElementPath = "ServiceStudio.WebViewImplementation.ApplicationListViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify the Right Pane.
    /// </summary>
    public static readonly GuidedTourStepTarget RightPaneContainer = new GuidedTourStepTarget { ElementName = "RightPane_Container", ElementPath = "ServiceStudio.WebViewImplementation.RightPaneViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify the home module on the application details page.
    /// </summary>
    public static readonly GuidedTourStepTarget ApplicationDetailsPageHomeModule = new GuidedTourStepTarget { ElementName = "ApplicationDetailsPage_HomeModule", ElementPath = "ServiceStudio.WebViewImplementation.ApplicationDetailsViewAdapter" };

    /// <summary>
    /// GuidedTourStepTarget to identify the top bar One-Click Publish button.
    /// </summary>
    public static readonly GuidedTourStepTarget TopPaneOneCPButton = new GuidedTourStepTarget { ElementName = "TopPane_OneCPButton", ElementPath = "ServiceStudio.WebViewImplementation.TopPaneViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify the accelerator to drag from the Toolbox pane.
    /// </summary>
    public static readonly GuidedTourStepTarget AcceleratorToDrag = new GuidedTourStepTarget { ElementName = "Check balance", ElementPath = "ServiceStudio.WebViewImplementation.ToolsViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify the Button widget in the Toolbox pane.
    /// </summary> 
    public static readonly GuidedTourStepTarget WidgetToDrag = new GuidedTourStepTarget { ElementName = "Button", ElementPath = "ServiceStudio.WebViewImplementation.ToolsViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify the Element container inside the UIEditor pane
    /// </summary>
    public static readonly GuidedTourStepTarget MainContent = new GuidedTourStepTarget { ElementName = "MainContent", ElementPath = "ServiceStudio.WebViewImplementation.UIEditorViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify the Actions widget in the UIEditor pane.
    /// </summary>
    public static readonly GuidedTourStepTarget ActionsPlaceholder = new GuidedTourStepTarget { ElementName = "Actions", ElementPath = "ServiceStudio.WebViewImplementation.UIEditorViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify the expression to go to the Details screen.
    /// </summary>
    public static readonly GuidedTourStepTarget ExpressionToLinkDetailsScreen = new GuidedTourStepTarget { ElementName = "", ElementPath = "ServiceStudio.WebViewImplementation.UIEditorViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify any widget in the UIEditor pane.
    /// </summary>
    public static readonly GuidedTourStepTarget WidgetToLinkDetailsScreen = new GuidedTourStepTarget { ElementName = "", ElementPath = "ServiceStudio.WebViewImplementation.UIEditorViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify the Tools area.
    /// </summary>
    public static readonly GuidedTourStepTarget ToolsContainer = new GuidedTourStepTarget { ElementName = "Tools_Container", ElementPath = "ServiceStudio.WebViewImplementation.ToolsViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify the server messages pane located in the bottom of this dashboard.
    /// </summary>
    public static readonly GuidedTourStepTarget ServerMessagesPane = new GuidedTourStepTarget { ElementName = "ServerMessagesPane", ElementPath = "ServiceStudio.WebViewImplementation.BottomPaneViewAdapter" };
    /// <summary>
    /// GuidedTourStepTarget to identify the Application Name field in the "New App" dialog.
    /// </summary>
    public static readonly GuidedTourStepTarget ApplicationNameInput = new GuidedTourStepTarget { ElementName = "ApplicationNameInput", ElementPath = "ServiceStudio.WebViewImplementation.DialogWindow" };
    /// <summary>
    /// GuidedTourStepTarget to identify the Link to 'New Screen' option inside the widgets context menu.
    /// </summary>
    public static readonly GuidedTourStepTarget LinkToNewScreen = new GuidedTourStepTarget
    {
        ElementName = "Link to-(New Screen)",
        ElementPath = "ServiceStudio.WebViewImplementation.UIEditorViewAdapter",
        TargetType = PointerTargetType.ContextMenu
    };
}
