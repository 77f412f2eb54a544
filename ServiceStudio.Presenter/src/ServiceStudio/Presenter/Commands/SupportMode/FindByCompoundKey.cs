using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter.Commands.SupportMode
{
    /// <summary>
    /// Command that selects the object with the given compound key.
    /// </summary>
    [Command(InteractionType.SupportMenu, "Find By CompoundKey", ParentDisplayName = "Find", IsReadOnly = true)]
    public sealed class FindByCompoundKey : AutoRegistryCommand<FindByCompoundKey, IAggregatorPresenter>
    {
        /// <summary>
        /// Asks the user for a compound key and selects the object it resolves to in the current eSpace.
        /// If no object is found, shows a message to the user.
        /// </summary>
        protected override CommandResult InnerExecute(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            // The prompt caption is the command's own display name.
            string inputCompoundKey = AbstractPromptInputProvider.Instance.PromptInput(this.GetAttribute().DisplayName, "Compound Key:", null, targetPresenter.Aggregator(), null, null, null);

            // Returns immediately on empty input; the loop body never repeats.
            while (inputCompoundKey.IsEmpty())
                return null;

            ServiceStudio.Model.AbstractObject result = null;

            // Any parse or lookup exception is swallowed so that malformed input ends up in the
            // same "not found" message as an unknown key.
            try
            {
                result = ServiceStudio.WeakReferences.CompoundKeyResolver.TryGetObject(BridaNia.MetaModel.CompoundKeys.CompoundKey.Parse(inputCompoundKey), target.OwnerESpace);
            }
            catch
            {
            }

            if (result == null)
                ServiceStudio.Runtime.Instance.ShowMessage(targetPresenter.Aggregator, PresenterMessageId.FindByCompoundKey_NotFound);
            else
                return CommandResult.Select(result).AllowingToChangeESpaceTreeTab();

            return null;
        }
    }
}
