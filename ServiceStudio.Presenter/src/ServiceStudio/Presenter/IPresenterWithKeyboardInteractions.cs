/*
 * Presenter that is handed a ShortcutKey and answers with a bool.
 */
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter
{
    public interface IPresenterWithKeyboardInteractions : IPresenter
    {
        bool OnKeyPressed(ShortcutKey key);
    }
}
