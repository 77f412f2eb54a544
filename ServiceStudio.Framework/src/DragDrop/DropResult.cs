using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.DragDrop
{
    using System;

    #region Public

    // Result from a drag & drop.
    // It can have multiple kinds of results (ex.: when dropping a Refactor in an ActionPanel, you may want to update both that object and its target).
    // Still, this is supposed to be a compound result; all partial results should be of the same type.
    // For instance, if you want to drop in an ActionPanel and I want to undo a refactor there, we don't want to undo an expression assignment too, or something similar.
    // If you need that, just create another type of DropHandler that handles the compound case.
    //
    /// <param name="byPassCommandExecutionOrder">
    /// Bypasses internal cleaning logic on Logic Diagram. It won't try to assign object id to any new created data structure during the undo/redo cycle.
    /// It is usefull whenever you already have the source Ids and won't produce any new Ids that might cause problems in the logic element once a command gets executed.
    /// (Example: on a structured literal graph, source objects have their ids loaded, equal to the real ids. So whenever a command is undone/executed it will reset the ids to its load value.)
    /// On cases that source objects don't have their ids loaded, don't use this property. Internal logic will correctly handle them, assuring that the new object ids are genereated only once.
    /// </param>
    public sealed partial class DropResult
    {
        /// <summary>
        /// Single-object variant that also sets whether the usual command execution logic is
        /// bypassed.
        /// </summary>
        public DropResult(DropFeedback dropFeedback, AbstractObjectKind newOrUpdatedObjectKind, AbstractObject newOrUpdatedObject, bool allowReorder, TextSelection textSelection, PropertyDescriptor propertyToSelect, bool byPassCommandExecutionOrder)
            : this(dropFeedback, newOrUpdatedObjectKind.ToEnumerable(), newOrUpdatedObject.ToEnumerable(), allowReorder, textSelection, propertyToSelect)
        {
            // Only this constructor sets the flag; every other one leaves it false.
            this.BypassCommandExecutionLogic = byPassCommandExecutionOrder;
        }

        public DropResult(DropFeedback dropFeedback, AbstractObjectKind newOrUpdatedObjectKind, AbstractObject newOrUpdatedObject, bool allowReorder, TextSelection textSelection = null, PropertyDescriptor propertyToSelect = null)
            : this(dropFeedback, newOrUpdatedObjectKind.ToEnumerable(), newOrUpdatedObject.ToEnumerable(), allowReorder, textSelection, propertyToSelect)
        {
        }

        /// <summary>
        /// With no separate list, the new or updated objects are also the ones selected.
        /// </summary>
        public DropResult(DropFeedback dropFeedback, IEnumerable<AbstractObjectKind> newOrUpdatedObjectKinds, IEnumerable<AbstractObject> newOrUpdatedObjects, bool allowReorder = false, TextSelection textSelection = null, PropertyDescriptor propertyToSelect = null)
            : this(dropFeedback, newOrUpdatedObjectKinds, newOrUpdatedObjects, allowReorder, textSelection, propertyToSelect, newOrUpdatedObjects)
        {
        }

        /// <summary>
        /// A drop that only gives feedback: no object is created or updated.
        /// </summary>
        public DropResult(DropFeedback dropFeedback)
            : this(dropFeedback, Enumerable.Empty<AbstractObjectKind>(), Enumerable.Empty<AbstractObject>())
        {
        }

        public DropResult(DropFeedback dropFeedback, IEnumerable<AbstractObjectKind> newOrUpdatedObjectKinds, IEnumerable<AbstractObject> newOrUpdatedObjects, bool allowReorder, TextSelection textSelection, PropertyDescriptor propertyToSelect, IEnumerable<AbstractObject> objectsToSelect)
        {
            this.Feedback = dropFeedback;
            // Copied to arrays so that lazy queries from handlers run once, here, and cannot
            // change later.
            this.NewOrUpdatedObjectKinds = newOrUpdatedObjectKinds.ToArray();
            this.NewOrUpdatedObjects = newOrUpdatedObjects.ToArray();
            this.ObjectsToSelect = objectsToSelect.ToArray();
            this.AllowReorder = allowReorder;
            this.TextSelection = textSelection;
            this.PropertyToSelect = propertyToSelect;
            // Only these drop types may allow reordering; for Open, LinkUpdate and the rest,
            // AllowReorder must be false or this asserts.
            if (!this.Feedback.DropType.IsOneOf(DropType.LinkCreate, DropType.Copy, DropType.Create, DropType.Move, DropType.Replace, DropType.Any))
            {
                this.AllowReorder.MustBeFalse();
            }
        }

        public readonly DropFeedback Feedback;
        public readonly IEnumerable<AbstractObjectKind> NewOrUpdatedObjectKinds;
        public readonly IEnumerable<AbstractObject> NewOrUpdatedObjects;
        public readonly IEnumerable<AbstractObject> ObjectsToSelect;
        public readonly bool AllowReorder;
        public readonly TextSelection TextSelection;
        public readonly PropertyDescriptor PropertyToSelect;
        public readonly bool BypassCommandExecutionLogic;
    }

    #endregion // Public
}
