/*
 * Helpers shared by the guided-tour validations. One recognizes accelerator-created widgets by
 * name and metadata. Another finds the most recently modified screen in the mobile flow named
 * "MainFlow". A third selects a model object through a read-only command, with errors swallowed.
 */
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using System.Linq;
using IWidget = BridaNia.Model.UI.IWidget;

namespace ServiceStudio.GuidedTourFramework.Validations;

internal class ValidationUtils
{
    private const string MainFlowName = "MainFlow";

    /// <summary>
    /// Names are compared ignoring case, and the object must also be an IWidget. It then passes
    /// only if its metadata has an entry named "WasAccelerator" whose boolean value is true.
    /// </summary>
    public static bool IsAccelerator(AbstractObject obj, string containerName)
    {
        if (obj.Name?.ToLower() == containerName.ToLower() && obj is IWidget widget)
        {
            // That metadata entry is cast to IBooleanMetadata to read its value.
            return widget.Metadata.Any(m => m.Name == "WasAccelerator" && ((IBooleanMetadata)m).Value);
        }

        return false;
    }
    
    /// <summary>
    /// Returns null when the eSpace has no flow named exactly "MainFlow", or when that flow has no
    /// mobile screens.
    /// </summary>
    public static IMobileScreen GetLastModifiedScreenInMainFlow(IESpace eSpace)
    {
        var mainFlow = eSpace.MobileFlows.FirstOrDefault(flow => flow.Name == MainFlowName);

        if (mainFlow == null)
        {
            return default;
        }
     
        // Orders by LastModifiedDate, newest first, so the first element is the most recently
        // modified screen.
        var sortedChildrenScreens = from x in ((IObjectSignature) mainFlow).Children.OfType<IMobileScreen>() orderby x.LastModifiedDate descending  select x;
        return sortedChildrenScreens.FirstOrDefault();
    }

    /// <summary>
    /// Selects the object by running a read-only "Select object" command on the aggregator for the
    /// object's eSpace. Any exception is handled silently and tagged with the context string.
    /// </summary>
    public static void SafeSelect(ICustomObject customObject, string context = "ValidationUtils.SafeSelect")
    {
        Safe.Action(() =>
        {
            Command.ExecuteReadOnly(
                    Runtime.Instance.GetAggregator((ESpace)((IObjectSignature)customObject)?.GetESpace()).GetPresenterContext(),
                    "Select object",
                    () => CommandResult.Select(customObject.AsAbstractObject())
            );
        }).ExecuteWithSilentErrorHandling(context);
    }
}
