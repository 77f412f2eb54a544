using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.VisualTree;

namespace ServiceStudio.WebViewImplementation;

internal static class ViewImplementationsExtensions
{
    public static string GetPluginName(this ServiceStudio.PluginAPI.View.IViewHost viewHost)
    {
        return viewHost.GetType().Assembly.GetName().Name!;
    }
    
    /// <summary>
    /// Native menus are disabled while this control's own context menu is open or while any modal
    /// dialog is open above its top-level view or dialog window.
    /// </summary>
    public static bool ShouldDisableNativeMenus(this Control control)
    {
        if (control.ContextMenu?.IsOpen == true)
            return true;

        // A top-level view ancestor takes precedence; the dialog window lookup is used only when
        // none is found, and may pass null to the check.
        var topLevelView = control.FindAncestorOfType<ServiceStudio.View.ITopLevelView>();
        if (topLevelView is not null)
            return DialogWindow.HasAnyModalDialogOpened(topLevelView);

        var dialogWindow = control.FindAncestorOfType<DialogWindow>();
        return DialogWindow.HasAnyModalDialogOpened(dialogWindow);
    }

    /// <summary>
    /// A dialog counts as resizable as soon as either minimum dimension is positive, e.g. MinWidth
    /// 300 with MinHeight 0 is resizable.
    /// </summary>
    public static bool IsResizable(this WebViewImplementation.Framework.IDialogConfiguration dialogConfiguration)
    {
        // Techincally we should consider the tooltips condition (MinWidth and MinHeight greater than 0)
        // but not returning true ignoring the condition maintains the same C# baheviour
        return dialogConfiguration.MinWidth > 0 || dialogConfiguration.MinHeight > 0;
    }

    /// <summary>
    /// Minimums set on the view replace the dialog configuration's minimums one axis at a time; an
    /// unset value keeps the configuration's value.
    /// </summary>
    public static bool IsResizable(this WebViewImplementation.Framework.IDialogConfiguration dialogConfiguration,
        WebViewImplementation.Framework.IViewWithCustomDimensions viewWithCustomDimensions)
    {
        var minWidth = dialogConfiguration.MinWidth;
        var minHeight = dialogConfiguration.MinHeight;

        if (viewWithCustomDimensions.MinWidth is not null)
            minWidth = viewWithCustomDimensions.MinWidth.Value;

        if (viewWithCustomDimensions.MinHeight is not null)
            minHeight = viewWithCustomDimensions.MinHeight.Value;

        // Techincally we should consider the tooltips condition (MinWidth and MinHeight greater than 0)
        // but not returning true ignoring the condition maintains the same C# baheviour
        return minWidth > 0 || minHeight > 0;
    }

    public static bool IsResizable(this ServiceStudio.PluginAPI.View.ViewHost viewHost)
    {
        // Techincally we should consider the tooltips condition (MinWidth and MinHeight greater than 0)
        // but not returning true ignoring the condition maintains the same C# baheviour
        return viewHost.MinWidth > 0 || viewHost.MinHeight > 0;
    }
}
