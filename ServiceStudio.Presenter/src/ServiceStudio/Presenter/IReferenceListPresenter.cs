/*
 * List presenter over IReferenceWrapper items. It has refresh and loading events, per-item delete
 * and refresh button queries, decoration processing under a cancellation token, and Forge entry
 * insertion from a filter.
 */
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.View;
using System;

namespace ServiceStudio.Presenter
{
    public interface IReferenceListPresenter : IListPresenter<IReferenceWrapper>
    {
        event Action Refresh;
        event Action<int, int> LoadingProgress;
        event Action LoadingFinished;

        /// <summary>
        /// This takes the concrete ReferenceWrapper, while the button queries below take the
        /// interface.
        /// </summary>
        void OnRefreshButtonClick(ReferenceWrapper item);
        bool ShowDeleteButton(IReferenceWrapper item);
        bool ShowRefreshButton(IReferenceWrapper item);
        void ShowReferences();

        void ProcessDecorations(System.Threading.CancellationToken token);

        void InsertForgeEntry(string referenceListFilter);

        void SetLoadingInformation(LoadingInformation loadingInformation);
    }
}
