using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NREvents;
using static ServiceStudio.Model.NRWebWidgets;

namespace ServiceStudio.DragDrop.NewRuntime;

/// <summary>
/// Builds infinite scrolling around a list widget that a drop created in a module that is not
/// reactive: its "OnScrollEnding" event gets the standard infinite scroll handler.
/// </summary>
public static class ScaffoldToInfiniteList
{
    /// <summary>
    /// A test-only drop, or a drop that created no widget with an "OnScrollEnding" event, is left
    /// as it is.
    /// </summary>
    public static bool TryDoInfiniteList(DropResult result, DropParameters dropParameters)
    {
        if (result == null || dropParameters.TestOnly)
        {
            return false;
        }

        var list = result.NewOrUpdatedObjects.OfType<CustomWidget>().FirstOrDefault(w => w.EventHandlers.Any(e => e.Name == "OnScrollEnding"));
        if (list == null)
        {
            return false;
        }

        var onScrollEnding = list.EventHandlers.First(e => e.Name == "OnScrollEnding");

        // The event kind gives the standard implementation of an empty handler: it builds the
        // infinite scroll UI on the list and the flow that loads more records.
        var customImplementation = onScrollEnding.AbstractObjectKind.GetCustomImplementationForEmptyProperty(onScrollEnding, null, dropParameters.DropTargetPresenter);
        if (customImplementation == null)
        {
            return false;
        }

        var newClientAction = customImplementation.Value.Constructor();
        onScrollEnding.SetPropertyValue(AbstractClientSideEvent.DestinationPropertyDescriptor.Name, newClientAction);
        // Runs after the destination is set so the handler's arguments match the new action's
        // signature.
        onScrollEnding.SyncCustomEventArgumentsIfNeeded();
        return true;
    }
}
