/*
 * Preferences presenter with a bool-carrying Confirmed event and a RollbackChanges operation.
 */
namespace ServiceStudio.Presenter
{
    public interface IPreferencesPresenter : IBasePresenter
    {
        event System.Action<bool> Confirmed;
        void RollbackChanges();
    }
}
