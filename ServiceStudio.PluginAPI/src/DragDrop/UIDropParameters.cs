using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.DragDrop
{
    /// <summary>
    /// Holds the drop target to call OnDrop in the UI canvas.
    /// </summary>
    public class UIDropParameters<ObjectsToDropType> : IUIDropParameters
    {
        /// <summary>
        /// Contructor for UIDropParameters.
        /// </summary>
        /// <param name="dropTargetContentNode">The content node where the widget is being dropped.</param>
        /// <param name="dropTargetWidget">The custom widget between responsible to handle the drop.</param>
        /// <param name="objectsToDrop">The generic type of objects that are being dropped.</param>
        /// <param name="originalDropTarget">Original widget where the drop is going to occur. Can be a widget with children that is receiving the widget whose drop was initialized.</param>
        public UIDropParameters(IContentNode dropTargetContentNode, ICustomWidget dropTargetWidget, IEnumerable<ObjectsToDropType> objectsToDrop, IWidget originalDropTarget, DropRelativePosition position, IContext context,
            IWebFlow initialDropTargetFlow = null)
        {
            // Every value is stored without validation; GetDropIndexInParent tolerates a null
            // original drop target, but GetRealDropTarget dereferences it for relative positions.
            ContentNode = dropTargetContentNode;
            WidgetHandlingDrop = dropTargetWidget;
            // The sequence is held by reference and never materialized, so a lazy enumerable is
            // re-evaluated on each enumeration, including by clones that pass ObjectsToDrop
            // through.
            ObjectsToDrop = objectsToDrop;
            OriginalDropTargetWidget = originalDropTarget;
            Position = position;
            Context = context;
            // The DragDropHelper clone methods call this constructor without the optional flow
            // argument, so clones always have a null InitialDropTargetFlow even when the source
            // had one.
            InitialDropTargetFlow = initialDropTargetFlow;
        }

        /// <summary>
        /// The content node where the widget is being dropped.
        /// </summary>
        public IContentNode ContentNode { get; private set; }

        /// <summary>
        /// The custom widget between responsible to handle the drop.
        /// </summary>
        public ICustomWidget WidgetHandlingDrop { get; private set; }

        /// <summary>
        /// The widget that serves as a boundary for dropping the new widget. Can be the original drop target or the parent container (in case of a relative drop).
        /// </summary>
        public IWidget OriginalDropTargetWidget { get; private set; }

        /// <summary>
        /// The object to drop.
        /// </summary>
        public IEnumerable<ObjectsToDropType> ObjectsToDrop { get; private set; }

        /// <summary>
        /// Position where the drop is happening (Over when the drop occurs in the center of a given widget, or before/after when near the left/right extremities).
        /// </summary>
        public DropRelativePosition Position { get; private set; }

        /// <summary>
        /// The context where the dop is happening, layout, block, form, or flow.
        /// </summary>
        public IContext Context { get; private set; }

        /// <summary>
        /// The initial web flow where the drop started.
        /// </summary>
        public IWebFlow InitialDropTargetFlow { get; private set; }
    }
}
