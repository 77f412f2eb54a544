/*
 * Editor view shown as its own window. It can be displayed (both display members are marked
 * obsolete), closed with a result, with success or with none, restored or force-closed, and it
 * raises Closing and Closed events.
 */
using System;
using ServiceStudio.Common;

namespace ServiceStudio.View
{
    public interface IStandaloneEditorView : IEditorView
    {
        [Obsolete("Do not use this method.")]
        void Display(Action callback = null);

        [Obsolete("Do not use this method.")]
        bool DisplayModal(bool isTrueModal = false, ExecutionBehavior behavior = null);

        event Action Closed;

        event Action<ClosingEventArgs> Closing;

        void CloseWithSuccess();
        void Close(bool result);

        void Close();

        void Restore();
        void ForceClose();
    }
}
