using System;
using System.Windows;

namespace ServiceStudio.WPFExtensions
{
    public interface IDragSourceMediator
    {
        /// <summary>
        /// Type of data this mediator can drag.
        /// </summary>
        Type SupportedFormat { get; }
        object GetDragSource(DependencyObject bottomMostVisual, Func<IInputElement, Point> pointProvider);

        Window TopWindow { get; }

        bool HasDragStartDelay { get; }

        bool AllowDrag { get; }

        bool DragSourceIsStillValid(object dragSource);

        /// <summary>
        /// Determines whether a drag operation should generate a DetachWindow event, instead of a Drop event.
        /// </summary>
        /// <param name="dragSource">The item being dragged</param>
        bool IsDetachWindowDrag(object dragSource);

        void DetachWindow(object dragSource, double x, double y);
    }
}
