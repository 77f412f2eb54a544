using System.Diagnostics;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;

namespace ServiceStudio.DragDrop
{
    #region Public

    /// <summary>
    /// Immutable except IntelliWarpErrorMessage; each With or For method returns a copy with one
    /// value changed.
    /// </summary>
    public class DropParameters
    {
        public DropParameters(IDraggableObject objectBeingDragged, IPresenter dropTargetPresenter, AllowedDropTypes allowedDropTypes, bool testOnly, IDropLocationExtraInfo extraInfo, bool allowToMergeText, IDropTarget originalDropTarget, bool isInsideMultipleSelectionDrag)
        {
            this.ObjectBeingDragged = objectBeingDragged;
            this.DropTargetPresenter = dropTargetPresenter;
            this.AllowedDropTypes = allowedDropTypes;
            this.TestOnly = testOnly;
            this.ExtraInfo = extraInfo;
            this.AllowToMergeText = allowToMergeText;
            this.OriginalDropTarget = originalDropTarget;
            this.IsInsideMultipleSelectionDrag = isInsideMultipleSelectionDrag;
        }

        /// <summary>
        /// Text merging is allowed by default, with no extra info and no multiple selection.
        /// </summary>
        public DropParameters(IDraggableObject objectBeingDragged, IPresenter dropTargetPresenter, AllowedDropTypes allowedDropTypes, bool testOnly = false, IDropTarget originalDropTarget = null)
            : this(objectBeingDragged, dropTargetPresenter, allowedDropTypes, testOnly, null, true, originalDropTarget, false)
        {
        }

        [DebuggerNonUserCode]
        public DropParameters ForDifferentObject(IDraggableObject objectBeingDragged)
        {
            // Keeps the current multiple-selection flag; the overload below is for replacing it.
            return this.ForDifferentObject(objectBeingDragged, this.IsInsideMultipleSelectionDrag);
        }

        [DebuggerNonUserCode]
        public DropParameters ForDifferentObject(IDraggableObject objectBeingDragged, bool isInsideMultipleSelectionDrag)
        {
            // The IntelliWarp message is not copied, so a message set on the copy is never seen
            // through the original.
            return new DropParameters(objectBeingDragged, this.DropTargetPresenter, this.AllowedDropTypes, this.TestOnly, this.ExtraInfo, this.AllowToMergeText, this.OriginalDropTarget, isInsideMultipleSelectionDrag);
        }

        [DebuggerNonUserCode]
        public DropParameters ForTestOnly()
        {
            // Returns the same instance when it is already a test, so no copy is made.
            if (this.TestOnly)
            {
                return this;
            }
            // Like every copy here, this one starts with no IntelliWarp message.
            return new DropParameters(this.ObjectBeingDragged, this.DropTargetPresenter, this.AllowedDropTypes, true, this.ExtraInfo, this.AllowToMergeText, this.OriginalDropTarget, this.IsInsideMultipleSelectionDrag);
        }

        [DebuggerNonUserCode]
        public DropParameters WithOriginalDropTarget(IDropTarget originalDropTarget)
        {
            return new DropParameters(this.ObjectBeingDragged, this.DropTargetPresenter, this.AllowedDropTypes, this.TestOnly, this.ExtraInfo, this.AllowToMergeText, originalDropTarget, this.IsInsideMultipleSelectionDrag);
        }

        [DebuggerNonUserCode]
        public DropParameters AllowingToMergeTextIf(bool allowToMergeText)
        {
            return new DropParameters(this.ObjectBeingDragged, this.DropTargetPresenter, this.AllowedDropTypes, this.TestOnly, this.ExtraInfo, allowToMergeText, this.OriginalDropTarget, this.IsInsideMultipleSelectionDrag);
        }

        public readonly IDraggableObject ObjectBeingDragged;
        public readonly IPresenter DropTargetPresenter;
        public readonly AllowedDropTypes AllowedDropTypes;
        public readonly bool TestOnly;
        public readonly IDropLocationExtraInfo ExtraInfo;

        /// <summary>
        /// Defines if the drop targeted at find-and-replace widgets can merge a text drag into their own search/replace operations.
        /// For instance, if we are dropping a highlighted filter text expression in the search field, we only want to set its text to the search field,
        /// instead of merging into the whole widget and replacing all find-and-replace filters.
        ///
        /// This is useful when the targeted widget (search or environment overview) have filters that target both a specific aspect and a generic targeting.
        /// For instance in the environment overview, filter by name is a search targeting to filter by name, whereas free text filter has no
        /// specific targeting, and does a broad search of all searchable fields.
        ///
        /// This has a global implication in the entire item.
        /// </summary>
        public readonly bool AllowToMergeText;

        /// <summary>
        /// Figures out if we are in a multiple selection drag but still generating feedback for the targeted drop type.
        /// For instance this is important when moving multi selection expressions inside an empty parentheses / squared brackets, where we want to check
        /// if we are allowed to merge inside the empty text of the parentheses / squared brackets.
        /// </summary>
        public readonly bool IsInsideMultipleSelectionDrag;

        /// <summary>
        /// This is the original drop target under the cursor at the drag start (in mouse down).
        /// Drag start properties like ObjectBeingDragged are only available on the drop target rather than on the drag presenter,
        /// so for the cases we would like to take special decisions especially in case of presenters (target of type IPresenter), we might want to know the IDropTarget.
        /// </summary>
        public readonly IDropTarget OriginalDropTarget;

        /// <summary>
        /// In some drags cause changes in Intelliwarp to BodyIn, the drop is modified in runtime.
        /// In those cases we want to provide a visual indication that the drop location is different than the one expected.
        /// As such we're setting this property in a few places to be signalled later on.
        /// </summary>
        public string IntelliWarpErrorMessage;
    }

    #endregion // Public
}
