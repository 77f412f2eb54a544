/*
 * Filters by interaction type, then yields the commands that apply to a target and presenter pair.
 */
namespace ServiceStudio.Commands {
    using ServiceStudio.Presenter;
    using System.Collections.Generic;

    public interface ICommandProvider
    {
        bool AppliesTo(InteractionType interactionType);
        IEnumerable<ICommand> GetApplicableCommands(ICommandTarget target, IPresenter targetPresenter);
    }
}
