/*
 * Keeps a single shared installation dialog and its presenter behind a feature flag, so installer
 * code can report progress without holding view objects. ShowDialog creates the dialog, view and
 * presenter and stores them. The Update, Add and Close calls forward to them through
 * null-conditional calls wrapped in silent error handling. On close, the presenter's progress is
 * logged and the caller's callback runs. The stored presenter and dialog are kept after closing,
 * and a new ShowDialog replaces them.
 */
using ServiceStudio.CrashAPI;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Presenter
{
    public class InstallationProvider
    {
        private const string PresenterName = "InstallationPresenter";
        private ISampleInstallationPresenter installationPresenter;
        private IDialogPresenter installationDialog;
        private bool isDialogClosed;
        private static InstallationProvider instance;

        public bool IsDialogClosed
        {
            get => isDialogClosed;
            private set => isDialogClosed = value;
        }

        /// <summary>
        /// Created lazily on first access; every caller shares this instance and its stored
        /// presenter.
        /// </summary>
        public static InstallationProvider Instance =>
            instance ??= new InstallationProvider();

        /// <summary>
        /// Returns false and does nothing when the feature flag is off, so callers can fall back to
        /// other UI.
        /// </summary>
        public bool ShowDialog(ITopLevelPresenter target, string applicationName, string documentationURL, string videoURL, string livePreviewUrl, Action onDialogClosed, Action onViewLoaded = null)
        {
            if (FeaturesProvider.Values.PGE_InstallationDialog)
            {
                IsDialogClosed = false;

                (IDialogPresenter dialogPresenter, IDialogView dialogView, IInstallationView installationView) = target.CreateDialog<IInstallationView>(StringResources.LookupString(58001), string.Empty);
                dialogView.Type = DialogType.Installation;
                installationPresenter = PresenterFactory.Current.CreateInstallationPresenter(applicationName, documentationURL, videoURL, livePreviewUrl, installationView);
                installationDialog = dialogPresenter;

                // Handlers are attached before Load and DisplayModal, so a ViewLoaded or Closed
                // raised during those calls reaches its callback.
                dialogPresenter.Closed += () => OnDialogClosed(applicationName, onDialogClosed);
                installationView.ViewLoaded += () => onViewLoaded?.Invoke();
                installationView.Load();
                dialogPresenter.DisplayModal();
                return true;
            }

            return false;
        }

        private void OnDialogClosed(string applicationName, Action onDialogClosed)
        {
            // The value logged is the presenter's percentage progress at the moment the dialog
            // closed, for example 40 when closed mid-install.
            double time = installationPresenter.Progress;

            LogDialogClosed(applicationName, time);

            // Set before the caller's callback runs, so that callback already sees IsDialogClosed
            // as true.
            IsDialogClosed = true;

            onDialogClosed?.Invoke();
        }

        public void UpdateProgress(string appKey, SampleAppInstallationProgressStage progressStage, double value)
        {
            if (FeaturesProvider.Values.PGE_InstallationDialog)
            {
                // Before any ShowDialog the presenter is null and the call does nothing.
                // Exceptions are swallowed and reported as non-important UI errors.
                Safe.Action(() => installationPresenter?.ReportInstallProgress(appKey, progressStage, value)).ExecuteWithSilentErrorHandling(StringResources.LookupString(58043), ExceptionType.NonImportantUIException);
            }
        }

        public void CloseDialog()
        {
            if (FeaturesProvider.Values.PGE_InstallationDialog)
            {
                Safe.Action(() => installationDialog?.Close()).ExecuteWithSilentErrorHandling(StringResources.LookupString(58073), ExceptionType.NonImportantUIException);
            }
        }

        public void AddAppInstallationProgressInfo(IEnumerable<AppInstallationProgressInfo> appsInstallationProgressInfo)
        {
            if (FeaturesProvider.Values.PGE_InstallationDialog)
            {
                Safe.Action(() => installationPresenter?.ReportProgressInfos(appsInstallationProgressInfo)).ExecuteWithSilentErrorHandling(StringResources.LookupString(58106), ExceptionType.NonImportantUIException);
            }
        }

        /// <summary>
        /// This method and the two after it have no flag check or null check. They need ShowDialog
        /// to have created a presenter first, or they throw NullReferenceException.
        /// </summary>
        public void FinishInstall()
        {
            installationPresenter.OnInstallCompleted();
        }

        public void SetupHandlers(Action onOpenInBrowser, Action onCustomizeApp)
        {
            installationPresenter.ShowInstallPrompt(onOpenInBrowser, onCustomizeApp);
        }

        public bool IsInstallingApp(string appKey)
        {
            return installationPresenter.IsSampleInstalled(appKey);
        }

        private void LogDialogClosed(string applicationName, double time)
        {
            string name = StringResources.LookupString(56597);

            TelemetryParameters parameters = new TelemetryParameters
            {
                { StringResources.LookupString(56610), applicationName },
                { StringResources.LookupString(56626), time }
            };

            SSTelemetry.Statistics.Generic(name, parameters, StringResources.LookupString(56647));
        }
    }
}
