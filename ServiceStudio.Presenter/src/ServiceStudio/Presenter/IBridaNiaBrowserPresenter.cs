/*
 * Declares a top-level presenter that also acts as a context, supports publishing and supplies
 * custom telemetry. It adds operations that take a category, a package, an application key or a
 * search term, and some of them also take an OpenForgeFrom source value.
 */
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Presenter
{
    public interface IBridaNiaBrowserPresenter : ITopLevelPresenter, IContext, IBaseTopLevelPresenterWithPublishSupport, ICustomTelemetryProvider
    {
        void FilterForCategory(OpenForgeFrom source, string category, SegmentationKind applicationKind);
        void OpenUpdatingApp(string applicationKey);
        void OpenSampleAppsPageInForge();
        /// <summary>
        /// Like FilterForCategory, this takes an OpenForgeFrom value alongside its main argument.
        /// </summary>
        void SearchForPackage(string searchTerm, OpenForgeFrom source);
        void OpenPackageInForgeForInstallation(string packageKey, string revision);
        void NotifyLoginChanged();
    }
}
