/*
 * Pane presenter for one server operation identified by ServerOperationId. It collects messages,
 * step messages and buttons, pauses and resumes progress, can recycle messages and steps, and
 * attaches test interaction items. It ends the operation with a success flag and optional actions.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.TestFlows;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IServerMessagesPanePresenter : IPresenter
    {
        event System.Action Closed;

        int ServerOperationId { get; }
        IEnumerable<MessageDefinition> Messages { get; }
        ServerProcess ServerProcess { get; }
        IView View { get; }
        bool UseMessageRecycling { get; set; }

        void SetServerProcess();
        void PauseProgress();
        void ResumeProgress();
        /// <summary>
        /// actions is a params array, so callers can pass zero or more caption, Icon and callback
        /// triplets.
        /// </summary>
        void EndServerOperation(bool success, params Triplet<string, Icon, System.Action>[] actions);
        void Close();
        /// <summary>
        /// considerForProgress defaults to false here, while AddStepMessage requires the caller to
        /// pass it.
        /// </summary>
        void AddMessage(MessageDefinition msgDef, bool considerForProgress = false);
        void RemoveLastMessage();
        bool ContainsButton(string caption);
        void AddButton(string caption, Icon icon, System.Action action);
        void AddButtonWithOptions(string caption, Icon icon, string optionsLabel, IEnumerable<Pair<string, object>> options, object selected, System.Action<object> onOptionChanged, System.Action<object> onButtonClick);
        /// <summary>
        /// Step messages take the same progress flag as AddMessage but without a default.
        /// </summary>
        void AddStepMessage(MessageDefinition msg, bool considerForProgress);
        void RecycleNumberOfSteps(int numOfSteps);
        void SetTestInteractionItems(AbstractTestCase testCase, params InteractionItem[] testInteractionItems);
        void EnsureIsOpen();
    }
}
