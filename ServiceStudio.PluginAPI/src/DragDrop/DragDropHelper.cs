using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.PluginAPI.DragDrop
{
    /// <summary>
    /// Class that defines methods to help the creation of more complex drag and drop behaviors for a <see cref="ICustomWidget"/>
    /// when using the <see cref="WidgetIntegratedDragDrop{Widget}"/> editor and also generic tools applicable to everywhere.
    /// </summary>
    public static class DragDropHelper
    {
        /// <summary>
        /// Obtains the <see cref="IObjectWithWidgets"/> that is allowing the content drop.
        /// If reacting to drop inside a widget with children, returns the widget itself.
        /// If reacting to drop relative to a widget, returns its parent widget.
        /// </summary>
        /// <param name="dropParameters">The drop parameters retrieved from the <see cref="UIDropParameters{T}"/>.</param>
        /// <returns>IObjectWithWidgets allowing the drop.</returns>
        public static IObjectWithWidgets GetRealDropTarget(IUIDropParameters dropParameters) =>
            dropParameters.Position == DropRelativePosition.Over
                ? dropParameters.OriginalDropTargetWidget as IWidgetWithChildren
                : (IObjectWithWidgets)dropParameters.OriginalDropTargetWidget.GetParent();

        /// <summary>
        /// Obtains the index of the his parent where the content should be dropped. The result depends on if the drop is relative or inside of a container.
        /// If inside a container, this method returns 0.
        /// If after the drop target, returns the drop target's index + 1.
        /// If before the drop target, returns the drop target's index.
        /// </summary>
        /// <param name="dropParameters">The drop parameters retrieved from the <see cref="UIDropParameters{T}"/>.</param>
        /// <returns>Index of the drop.</returns>
        public static int GetDropIndexInParent(IUIDropParameters dropParameters) =>
            dropParameters.OriginalDropTargetWidget is null || dropParameters.Position == DropRelativePosition.Over
                ? 0
                : dropParameters.OriginalDropTargetWidget.GetIndexInParent() + (dropParameters.Position == DropRelativePosition.After ? 1 : 0);

        /// <summary>
        /// Creates a new instance of <see cref="UIDropParameters{T}"/> that receives the same property values from the parent instance,
        /// except for the objects to drop that were newly created. The objects are for example UI flows and colors, that will
        /// be created in the given content node were the widget is being dropped.
        /// </summary>
        /// <param name="dropParameters">The parent drop parameters.</param>
        /// <param name="newObjects">The new objects created in the content node to drop.</param>
        /// <returns>New drop parameters with the new objects created.</returns>
        public static UIDropParameters<T> CloneWithOverridingObjectsToDrop<T, S>(this UIDropParameters<S> dropParameters, IEnumerable<T> newObjects) =>
            new UIDropParameters<T>(dropParameters.ContentNode, dropParameters.WidgetHandlingDrop, newObjects, dropParameters.OriginalDropTargetWidget, dropParameters.Position, dropParameters.Context);


        /// <summary>
        /// Creates a new instance of <see cref="UIDropParameters{T}" /> that receives the same property values from the parent instance,
        /// except for the widget handling the drop, which will be over the given widget.
        /// </summary>
        /// <param name="dropParameters">The parent drop parameters.</param>
        /// <param name="overridingWidgetHandlingDrop">The widget from where the drop will be handled.</param>
        /// <returns>New drop parameters over the given widget.</returns>
        public static UIDropParameters<T> CloneWithOverridingTargets<T>(this UIDropParameters<T> dropParameters, ICustomWidget overridingWidgetHandlingDrop) =>
            new UIDropParameters<T>(dropParameters.ContentNode, overridingWidgetHandlingDrop, dropParameters.ObjectsToDrop, overridingWidgetHandlingDrop, DropRelativePosition.Over, dropParameters.Context);


        /// <summary>
        /// Creates a new instance of <see cref="UIDropParameters{T}"/> that receives the same property values from the parent instance, except for:
        /// - The widget to handle the drop, which will be <paramref name="overringWidgetHandlingDrop"/>.
        /// - The drop target, which will be <paramref name="overridingOriginalDropTarget"/>.
        /// </summary>
        /// <param name="dropParameters">The parent drop parameters.</param>
        /// <param name="overringWidgetHandlingDrop">The widget from where the drop will be handled.</param>
        /// <param name="overridingOriginalDropTarget">The widget where the drop was made and to use to deduce where to drop the object.</param>
        /// <returns>New drop parameters over the given widget and where the drop was made.</returns>
        public static UIDropParameters<T> CloneWithOverridingTargets<T>(this UIDropParameters<T> dropParameters, ICustomWidget overringWidgetHandlingDrop, IWidget overridingOriginalDropTarget)
        => new UIDropParameters<T>(dropParameters.ContentNode, overringWidgetHandlingDrop, dropParameters.ObjectsToDrop, overridingOriginalDropTarget, DropRelativePosition.Over, dropParameters.Context);

        /// <summary>
        /// Obtains the parent <see cref="IScreenDataElement"/> that is a list.
        /// If the provided element is a list itself, the provided element will be returned.
        /// </summary>
        /// <param name="screenDataElement">Which screen data element to check for its parent that is a list.</param>
        /// <returns>A parent or itself of type list, or null if none found.</returns>
        public static IScreenDataElement GetParentList(IScreenDataElement screenDataElement)
        {
            // Walks upward through Parent from the element itself, so an element that is already a
            // list returns itself; reaching the root without finding a RecordList yields null.
            while (screenDataElement != null) {
                // An element whose Type is null is not a list and the walk continues to its parent
                // rather than stopping.
                if (screenDataElement.Type?.TypeKind == TypeKind.List) { return screenDataElement;}
                screenDataElement = screenDataElement.Parent;
            }
            return null;
        }

        /// <summary>
        /// Determines whether <paramref name="screenDataElement" /> can display a drop feedback depending if the expression to drop corresponds to a list.
        /// </summary>
        /// <param name="screenDataElement">The current screen data element the user is over when dragging.</param>
        /// <param name="defaultDropFeedback">The default drop feedback to return it in the second arg.</param>
        /// <param name="source">The expression to drop.</param>
        /// <returns>The drop feedback to show when over the screen data element, or Null if not.</returns>
        public static DropFeedback CanHandleDropForList(IScreenDataElement screenDataElement, IExpression source, DropFeedback defaultDropFeedback)
        {
            // The && binds tighter than ||: the drop is refused when the type is missing, or when
            // the type is a structure that is not appropriate to display. A structure that is
            // appropriate to display falls through.
            if (screenDataElement.Type == null || screenDataElement.Type.TypeKind == TypeKind.Object && !screenDataElement.IsAppropriateToBeDisplayed()) {
                return null;
            }

            // The nearest list at or above the element decides the match, so a field inside a list
            // row is compared against the list type, not its own type.
            var list = GetParentList(screenDataElement);
            
            // The source only vetoes the drop when it is non-null, valid and typed; a null,
            // invalid or untyped source is accepted against any list. Outside any list the drop is
            // always refused.
            if (list == null || source != null && source.IsValid && source.Type != null && !source.Type.Equals(list.Type))
            {
                return null;
            }

            // The caller's feedback instance is returned as is, so callers share that same object
            // rather than getting a copy.
            return defaultDropFeedback;
        }
    }
}
