using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Commands.SupportMode
{
    /// <summary>
    /// Command that selects the object with the given key in the current eSpace.
    /// </summary>
    [Command(InteractionType.SupportMenu, "Find By ObjectKey", ParentDisplayName = "Find", IsReadOnly = true)]
    public sealed class FindByObjectKey : SupportModeCommand<FindByObjectKey, IAggregatorPresenter>
    {
        /// <summary>
        /// Asks the user for a key, parses it and selects the object with that key.
        /// If no object is found, shows a message to the user.
        /// </summary>
        protected override CommandResult InnerExecute(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            string inputKey = AbstractPromptInputProvider.Instance.PromptInput(this.GetAttribute().DisplayName, "Object key:", null, targetPresenter.Aggregator());

            // Empty input ends the command without a search or message.
            while (inputKey.IsEmpty())
                return null;

            // If parsing fails, the lookup below matches only objects whose key equals that parse
            // result, and otherwise reports "not found".
            ObjectKey objKey = ObjectKey.Parse(inputKey);
            // Searches the eSpace itself and then its descendants, and takes the first object
            // whose key matches.
            AbstractObject foundObject = target.OwnerESpace.SelfOrFirstChildOrDefault(abs => abs.Key == objKey);
            if (foundObject == null)
                ServiceStudio.Runtime.Instance.ShowMessage(targetPresenter.Aggregator, PresenterMessageId.FindByKey_NotFound);
            else
                return CommandResult.Select(foundObject).AllowingToChangeESpaceTreeTab();

            return null;
        }
    }
}
