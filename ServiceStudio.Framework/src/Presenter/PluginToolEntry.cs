/*
 * Adapts a plugin tool entry to the draggable-kind interface. Name, description and flags are read
 * through from the entry, creation delegates to the entry's Instantiate, and placement rules come
 * from one fixed top-level widget kind rather than from the entry.
 */
using BridaNia.Model;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.NRWebWidgets.CustomWidget;
using ServiceStudio.PluginAPI.ToolEntries;

namespace ServiceStudio.Presenter
{
    public class PluginToolEntry : IDraggableKind
    {
        private readonly IToolEntry toolEntry;

        public PluginToolEntry(IToolEntry toolEntry)
        {
            this.toolEntry = toolEntry;
        }

        public string DisplayName => toolEntry.Name;
        public string Description => toolEntry.Description;
        /// <summary>
        /// The explicit interface members forward to the public methods of the same name.
        /// </summary>
        AbstractObjectKind IDraggableKind.AsAbstractObjectKind => AsAbstractObjectKind();
        InteractionItemOrder IDraggableKind.Order => Order();

        public bool ShouldSkipDragDropRetry => toolEntry.ShouldSkipDragDropRetry;
        public bool IsSuggestion => toolEntry.IsSuggestion;

        public AbstractObjectKind AsAbstractObjectKind()
        {
            return AbstractTopLevelWidgetKind<Kind>.Instance;
        }

        public InteractionItemOrder Order()
        {
            // Always returns the default order, group 0 and position 0.
            return default(InteractionItemOrder);
        }

        public AbstractObject CreateInstanceInParent(AbstractObject parent)
        {
            // The parent is cast to IObject and the result back to AbstractObject; a failed cast
            // throws InvalidCastException.
            return (AbstractObject)toolEntry.Instantiate((IObject)parent);
        }

        public Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
        {
            // A null entry, null icon data or zero-length icon data all yield Icon.Empty.
            if (!(toolEntry?.Icon?.Length > 0))
                return Icon.Empty;

            return new Icon(toolEntry.Icon, Icon.Empty);
        }

        public bool IsAllowedIn(AbstractObject parent)
        {
            // The decision depends only on the fixed widget kind, never on the tool entry.
            return AsAbstractObjectKind().IsAllowedIn(parent);
        }

        public bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            return AsAbstractObjectKind().IsAllowedInKind(parentKind);
        }
    }
}
