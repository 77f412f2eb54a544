/*
 * Contract for a command. It checks applicability by interaction type and by target with
 * presenter, and has a CanExecute check. Execute and a recorder variant both return a
 * CommandResult. It also supplies display names, icons and shortcut keys for its interaction item.
 * It extends the shortcut attributes with overloads that also take the target and presenter.
 */
namespace ServiceStudio.Commands {
    using BridaNia.ServiceStudio.ShortcutKeys;
    using ServiceStudio.Model;
    using ServiceStudio.Presenter;
    using System;

    public interface ICommand : ICommandShortcutAttributes
    {
        bool AppliesTo(InteractionType interactionType);
        /// <summary>
        /// Unlike the overload above, which checks only the interaction type, this one checks the
        /// concrete target and presenter.
        /// </summary>
        bool AppliesTo(ICommandTarget target, IPresenter targetPresenter);
        bool CanExecute(ICommandTarget target, IPresenter targetPresenter);
        CommandResult Execute(ICommandTarget target, IPresenter targetPresenter);
        CommandResult RecorderExecute(ICommandTarget target, IPresenter targetPresenter, String additionalInfo = null);
        void CustomizeInteractionItem(InteractionItem interactionItem, ICommandTarget target, IPresenter targetPresenter, InteractionType interactionType);
        String GetDisplayName(ICommandTarget target, IPresenter targetPresenter);
        String GetParentDisplayName(ICommandTarget target, IPresenter targetPresenter);
        /// <summary>
        /// Order is settable, unlike every other property here.
        /// </summary>
        InteractionItemOrder Order { get; set; }
        Icon GetIcon(ICommandTarget target, IPresenter targetPresenter);
        Icon GetParentIcon(ICommandTarget target, IPresenter targetPresenter);
        /// <summary>
        /// Adds target and presenter to the inherited GetShortcutKey(mappings), so the key can
        /// depend on context.
        /// </summary>
        ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings);
        ShortcutKey GetAlternativeShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings);
        Boolean GetOnlyShowIconInToolbar(ICommandTarget target, IPresenter targetPresenter);
        Boolean IsVisible { get; }
        Boolean IsReadOnly { get; }
        Boolean IsCustomCommand { get; }
        Boolean IsAvailableInMerge { get; }
        Boolean MayApplyToReadOnlyPresenters { get; }
        BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature { get; }
    }
}
