/*
 * Shortcut metadata for a command: its group, description and position, keys resolved from
 * mappings, and a description that can depend on the top-level presenter.
 */
namespace ServiceStudio.Commands {
    using BridaNia.ServiceStudio.ShortcutKeys;
    using ServiceStudio.Presenter;

    public interface ICommandShortcutAttributes
    {
        ShortcutGroup ShortcutGroup { get; }
        string ShortcutDescription { get; }
        int ShortcutPosition { get; }
        ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings);
        ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings);
        string GetShortcutDescription(IBaseTopLevelPresenter targetPresenter);
    }
}
