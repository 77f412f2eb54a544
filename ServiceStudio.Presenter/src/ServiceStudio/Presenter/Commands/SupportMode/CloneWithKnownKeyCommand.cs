using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter.Commands.SupportMode
{
    /// <summary>
    /// Creates a copy of the current eSpace with a key given by the user.
    /// </summary>
    [Command(InteractionType.SupportMenu)]
    public sealed class CloneWithKnownKeyCommand : SupportModeCommandEspace<CloneWithKnownKeyCommand, IAggregatorPresenter>
    {
        private const string PromptMessage = "Clone current module with known Key";
        private const string CaptionMessage = "New Key";
        private const string Module = "module";
        private const string CloneCurrent = "Clone current";
        private const string WithKnownKey = "with known Key";

        protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
        { return "Clone Current Wi_th Known Key"; }

        /// <summary>
        /// Asks the user for a key and clones the current eSpace with it.
        /// If the key is not valid, shows a message to the user.
        /// </summary>
        protected override CommandResult InnerExecute(IAggregatorPresenter target)
        {
            // Neither the prompt nor the validation check runs any validation, so the key is
            // checked only after input.
            string cloneKeyInput = AbstractPromptInputProvider.Instance.PromptInput(
                title: "New Key",
                prompt: "Clone current module with known Key",
                defaultValue: null,
                topLevelPresenter: target.Aggregator());

            // This runs at most once: an empty input or a cancelled prompt ends the command with
            // no clone.
            while (cloneKeyInput.IsEmpty())
                return null;

            // A null parse result means the text is not a valid key; the user is shown the text
            // they typed.
            ObjectKey newKey = ObjectKey.Parse(cloneKeyInput);
            if (newKey != null)
            {
                target.CloneESpace(target.OwnerESpace, newKey);
            }
            else
            {
                ServiceStudio.Runtime.Instance.ShowMessage(target, MessageDefinition.GetMessage(PresenterMessageId.InvalidObjectKey, cloneKeyInput));
            }
            return null;
        }
    }
}
