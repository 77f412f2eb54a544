/*
 * Declares what a drag-and-drop target provides: it turns dragged text or file lists into one
 * supported type, finds the target under the pointer, reports the allowed effects with a preview
 * and template, and performs the drop.
 */
using System;
using System.Windows;

namespace ServiceStudio.WPFExtensions
{
    public interface IDropTargetMediator
    {
        Type SupportedFormat { get; }

        object ConvertTextToSupportedFormat(string text);
        object ConvertFileDropToSupportedFormat(string[] files);
        /// <summary>
        /// The pointer position comes from a callback that takes an input element, so the point can
        /// be measured relative to any element.
        /// </summary>
        object GetDropTarget(object objectBeingDragged, DragDropKeyStates keyStates, DependencyObject bottomMostVisual, Func<IInputElement, Point> pointProvider);
        DragDropEffects DragOver(object objectBeingDragged, object dropTarget, DragDropKeyStates keyStates, out object preview, out DataTemplate template);
        void DragDrop(object objectBeingDragged, object dropTarget, DragDropKeyStates keyStates);

        void Highlight(object dropTarget);

        void DragEnter();
        void DragLeave();

        Window TopWindow { get; }

        bool AllowDrop { get; }
        bool ReplaceCursor { get; }
        bool UsePreviewEvents { get; }
    }
}
