using System;

using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Presenter interface for a download eSpaces interactor 
    /// </summary>
    public interface IDownloadPresenter : IDisposable, IBasePresenter
    {
        /// <summary>
        /// SelectedESpacesInfo changes when this is raised.
        /// </summary>
        event Action SelectionChanged;
        event Action SelectionConfirmed;
        /// <summary>
        /// Raised when the module list fails to load.
        /// </summary>
        event Action ErrorOccurredWhileLoading;
        ModuleInfo[] SelectedESpacesInfo { get; }
    }
}
