/*
 * Disposable list of application or module entries that can be cleared, refreshed silently or from
 * the server, and scrolled to the top. An event reports changes to single entries.
 */
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    public interface IServerPageListPresenter : IBasePresenter, System.IDisposable
    {
        IEnumerable<ApplicationOrModuleListEntry> GetItems();
        void Clear();
        void RefreshList(bool silent, bool fetchFromServer);
        void ScrollToHome();

        event System.Action<ApplicationOrModuleListEntry> ApplicationListEntryChanged;

        IView View { get; }
    }
}
