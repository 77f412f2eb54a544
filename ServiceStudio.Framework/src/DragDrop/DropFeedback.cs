/*
 * Describes what a drop would do: a DropType plus one or more icon-and-text feedback elements,
 * with an optional override drop target and relative location that stay null unless given. Every
 * constructor chains into the four-argument sequence form, which stores its values as given apart
 * from checking the element sequence.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.DragDrop
{
    #region Public

    // All kinds of results from an ongoing drag.
    public sealed class DropFeedback
    {
        public DropFeedback(DropType dropType, Icon icon, string caption)
            : this(dropType, icon, caption, null, null)
        {
        }

        /// <summary>
        /// Wraps the single icon and caption in one DropFeedbackElement, so the rest of the class
        /// only deals with element sequences.
        /// </summary>
        public DropFeedback(DropType dropType, Icon icon, string caption, IDropTarget dropTargetOverride, DropTargetRelativeLocation dropTargetRelativeLocationOverride)
            : this(dropType, new DropFeedbackElement(icon, caption).ToEnumerable(), dropTargetOverride, dropTargetRelativeLocationOverride)
        {
        }

        public DropFeedback(DropType dropType, IEnumerable<DropFeedbackElement> elements)
            : this(dropType, elements, null, null)
        {
        }

        public DropFeedback(DropType dropType, IEnumerable<DropFeedbackElement> elements, IDropTarget dropTargetOverride, DropTargetRelativeLocation dropTargetRelativeLocationOverride)
        {
            this.DropType = dropType;
            // The elements pass through AndCheckNotEmpty before being stored, so a feedback is
            // expected to carry at least one element.
            this.Elements = elements.AndCheckNotEmpty();
            this.DropTargetOverride = dropTargetOverride;
            this.DropTargetRelativeLocationOverride = dropTargetRelativeLocationOverride;
        }

        public DropType DropType { get; }

        public IEnumerable<DropFeedbackElement> Elements { get; }

        public IDropTarget DropTargetOverride { get; }

        public DropTargetRelativeLocation DropTargetRelativeLocationOverride { get; }
    }

    #endregion // Public
}
