/*
 * Server messages pane presenter that keeps every message it is given in an in-memory list, in the
 * order received, and exposes them through Messages. Close raises the Closed event. The progress
 * and end-of-operation calls return without doing anything, and the recycling flag is only stored.
 * Since there is no view, a test or caller can drive a server operation and then read back what
 * was reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.TestFlows;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Commands
{
    public class MockServerMessagesPanePresenter : IServerMessagesPanePresenter, IPresenter, IBasePresenter
    {
        public int ServerOperationId => throw new NotImplementedException();
        /// <summary>
        /// Both AddMessage and AddStepMessage append to this list. Messages hands out the same list
        /// rather than a copy, so a caller already enumerating it sees later additions. Duplicates
        /// are kept, and the list is never cleared in this class.
        /// </summary>
        IList<MessageDefinition> _messages = new List<MessageDefinition>();
        public IEnumerable<MessageDefinition> Messages => _messages;

        public ServerProcess ServerProcess => throw new NotImplementedException();

        public IView View => throw new NotImplementedException();

        /// <summary>
        /// This flag is only stored and returned. No method here reads it, and RecycleNumberOfSteps
        /// does not consult it.
        /// </summary>
        bool useMessageRecycling = false;
        public bool UseMessageRecycling { get => useMessageRecycling; set => useMessageRecycling = value; }

        public bool CanDisplayProperties => throw new NotImplementedException();

        public bool ReadOnlyMode => throw new NotImplementedException();

        public MergeContext MergeContext => throw new NotImplementedException();

        public IBaseAggregatorPresenter Aggregator => throw new NotImplementedException();

        public IBaseTopLevelPresenter TopLevelPresenter => throw new NotImplementedException();

        public IPresenter ParentPresenter => throw new NotImplementedException();

        public IEnumerable<IPresenter> ChildPresenters => Enumerable.Empty<IPresenter>();

        public ICommandTarget CommandTarget => throw new NotImplementedException();

        public IDropTarget DefaultDropTarget => throw new NotImplementedException();

        public string Id => throw new NotImplementedException();

        public string LocationNameForTelemetry => "MockServerMessagesPanePresenter";

        /// <summary>
        /// Only Close raises this event, once per call.
        /// </summary>
        public event Action Closed;

        /// <summary>
        /// Handlers are accepted and dropped, so Activate, which is empty, never notifies anyone.
        /// </summary>
        public event Action<bool> Activated
        {
            add { }
            remove { }
        }

        public void Activate() {}

        public void AddButton(string caption, Icon icon, Action action)
        {
            throw new NotImplementedException();
        }

        public void AddButtonWithOptions(string caption, Icon icon, string optionsLabel, IEnumerable<Pair<string, object>> options, object selected, Action<object> onOptionChanged, Action<object> onButtonClick)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// considerForProgress is ignored; each call appends msgDef even if it was already added,
        /// so the list length equals the number of calls.
        /// </summary>
        public void AddMessage(MessageDefinition msgDef, bool considerForProgress = false)
        {
            _messages.Add(msgDef);
        }

        /// <summary>
        /// Step messages go into the same list as plain messages with nothing to tell them apart,
        /// and considerForProgress is ignored here too.
        /// </summary>
        public void AddStepMessage(MessageDefinition msg, bool considerForProgress)
        {
            _messages.Add(msg);
        }

        public void RecycleNumberOfSteps(int numOfSteps)
        {
            throw new NotImplementedException();
        }

        public bool CanDisplayKind(AbstractObjectKind kind)
        {
            throw new NotImplementedException();
        }

        public void Close()
        {
            // The null-conditional call makes Close do nothing when no handler is subscribed. Each
            // call raises the event again, so two Close calls notify subscribers twice.
            Closed?.Invoke();
        }

        public bool ContainsButton(string caption)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The success flag and the actions are ignored, and the recorded messages stay in place
        /// after the operation ends.
        /// </summary>
        public void EndServerOperation(bool success, params Triplet<string, Icon, Action>[] actions) {
        }

        public void EnsureIsOpen()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<InteractionItem> GetSpecialInteractionItems(InteractionType interactionType)
        {
            throw new NotImplementedException();
        }

        public bool IsRoot(AbstractObject obj)
        {
            throw new NotImplementedException();
        }

        public void OnAfterNewObjectChild(CommandResult cmdResult)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// There is no progress state, so pausing and resuming have no effect on Messages.
        /// </summary>
        public void PauseProgress() {
        }

        public void RemoveLastMessage()
        {
            throw new NotImplementedException();
        }

        public void ResumeProgress() {
        }

        public void SetServerProcess()
        {
            throw new NotImplementedException();
        }

        public void SetTestInteractionItems(AbstractTestCase testCase, params InteractionItem[] testInteractionItems)
        {
            throw new NotImplementedException();
        }

        public PresenterContext GetPresenterContext()
        {
            throw new NotImplementedException();
        }
        public virtual void Dispose() {}
        /// <summary>
        /// Both refresh methods report success without touching any state.
        /// </summary>
        public bool RefreshView() { return true; }
        public bool ForceRefreshView() { return true; }
    }
}
