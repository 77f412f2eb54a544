/*
 * Declares the contract for a disposable top-level presenter that lists server applications,
 * creates applications and modules, installs packages, tracks pending modules and opens modules
 * for editing. It adds these members to those of ITopLevelPresenter. The interface holds no state
 * or code of its own, so any call order or side effect comes from the implementing class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BridaNia.Model.Concurrency;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.Observability;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Verify;
using ServiceStudio.View;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Presenter.SeverPagePresenter.StandardEditionTrial;

namespace ServiceStudio.Presenter
{
    public interface IServerPagePresenter : ITopLevelPresenter, IDisposable
    {
        ApplicationInfo ActiveApplicationInfo { get; }
        bool IsDisposed { get; }
        /// <summary>
        /// Looks an entry up by application key. The entry type it returns is the same one the
        /// first OpenESpace overload accepts.
        /// </summary>
        ApplicationOrModuleListEntry GetCachedApplication(ObjectKey appKey);
        bool IsServerProcessActive { get; }
        string NewModuleName { get; set; }
        ObjectKey ScriptTestApplicationKey { get; set; }
        /// <summary>
        /// GetServerListPresenter returns the same IServerPageListPresenter type as this property.
        /// </summary>
        IServerPageListPresenter ServerListPresenter { get; }
        IStandardEditionTrialService StandardEditionTrialService { get; }
        string ServerName { get; }
        string ServerAddress { get; }
        string LastAppListSearch { get; set; }
        PackageOrchestrator PackageOrchestrator { get; }
        
        void ShowApplicationCreationWizard();

        /// <summary>
        /// The icon comes in as raw bytes, next to the name, segmentation kind, colour and template
        /// key. Nothing is returned, so the outcome shows only through the presenter's state or
        /// view.
        /// </summary>
        void CreateApplication(string applicationName, SegmentationKind kind, string applicationColor, byte[] appIcon, ObjectKey appTemplateKey);

        void CreateApplicationModule(ApplicationInfo applicationInfo);

        /// <summary>
        /// Returns an ApplicationInfo, the same type as ActiveApplicationInfo and as the argument
        /// of CreateApplicationModule. The informUser flag travels with the key and name.
        /// </summary>
        ApplicationInfo GetApplicationInfoFromServer(ObjectKey appKey, string appName, bool informUser);
        IEnumerable<ApplicationOrModuleListEntry> GetInstallingApplications();
        IPendingApplicationInfo GetPendingApplicationInfo(ObjectKey appKey);
        IServerPageListPresenter GetServerListPresenter();
        /// <summary>
        /// Both InstallApplication overloads return a bool. This one takes a packaged solution as
        /// bytes, with showDialog true unless the caller passes false. The other takes a key, a
        /// name, an icon and a package structure, with headAppKey, cacheName and onInstallFinished
        /// all defaulting to null.
        /// </summary>
        bool InstallApplication(byte[] solutionBinary, ApplicationInstallationSource installationSource, bool showDialog = true);
        bool InstallApplication(ObjectKey appKey, string appName, byte[] icon, PackageStructure packageStructure, ApplicationInstallationSource installationSource, ObjectKey headAppKey = null, string cacheName = null, Action<ApplicationInfo> onInstallFinished = null);
        /// <summary>
        /// Unlike the other installers, this one returns a Task and identifies the application by a
        /// string key rather than an ObjectKey. SetForgeLastUpdate also takes a string key.
        /// </summary>
        Task InstallSampleAppFromForge(string appKey, string appName, string livePreviewUrl = null);
        /// <summary>
        /// IsPendingModule, MovePendingModule and RemovePendingModule all identify a module by an
        /// application key plus a module key. MovePendingModule also needs the target application's
        /// name.
        /// </summary>
        bool IsPendingModule(ObjectKey appKey, ObjectKey moduleKey);
        void MovePendingModule(ObjectKey originalAppKey, ObjectKey targetAppKey, string targetAppName, ObjectKey moduleKey);
        void HandleNewApplicationModule(ObjectKey appKey, string appName, ESpace eSpace);

        IAggregatorPresenter OpenESpace(ApplicationOrModuleListEntry module, string ownerApplicationName);
        /// <summary>
        /// This overload gives the module and its owner as separate keys and names, with an
        /// isolation flag. targetPTA defaults to null and isHomeModule defaults to false.
        /// </summary>
        IAggregatorPresenter OpenESpace(ObjectKey moduleKey, string moduleName, ObjectKey ownerApplicationKey, string ownerApplicationName, bool isIsolated, string targetPTA = null, bool isHomeModule = false);
        void RemovePendingModule(ObjectKey appKey, ObjectKey moduleKey);
        void SetPendingFrontOfficeEspace(ObjectKey appKey, string appName, ESpace eSpace);
        void ShowApplication(ObjectKey appKey, string appName);
        void ShowApplications();
        void ClearApplications();
        void ShowMobileApplicationWithNativeTab(ObjectKey appKey, string appName);
        void ShowApplicationModules(ObjectKey appKey, string appName, bool isNew, bool showNativeTab = false);
        void SetForgeLastUpdate(string appKey, DateTime date);
        void HandleCommunicationError(Action action);
        void WakeRefreshThread(RefreshMode mode);
        void RefreshView();
    }
}
