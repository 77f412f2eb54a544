/*
 * Runs application-level commands for the presenter: download an application as a zip, edit its
 * details in a plugin editor dialog, open it in a browser, delete it and save it. An edit goes
 * from the dialog callback into the public SaveApplication, which builds server info from the
 * edited fields. The private SaveApplication then sends that info to the server under a lock and
 * raises ApplicationUpdated only on success. After that it records the rename and calls
 * CheckHomeModuleChanges, which may open the front-office module, ask the user a question, apply
 * the new theme color and publish. SavingStateChanged brackets every server save with true and
 * then false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ApplicationInfo = ServiceStudio.ServerCommunications.API.ApplicationInfo;
using PluginAppInfo = ServiceStudio.PluginAPI.Editors.ApplicationInfo;
using SegmentationKind = BridaNia.MetaModel.Enumerations.SegmentationKind;

namespace ServiceStudio.Presenter.ApplicationOperations
{
    public class ApplicationOperations : IApplicationOperations
    {
        private ITopLevelPresenter _topLevelPresenter;
        /// <summary>
        /// Invoked by CheckHomeModuleChanges to open the front-office module when no aggregator has
        /// it open.
        /// </summary>
        private IApplicationOperations.OpenESpaceAction _openESpaceAction;

        /// <summary>
        /// Progress text shown while EditApplicationInfoOnServer waits for the server.
        /// </summary>
        private const string ResourceForSave = "Saving Application...";

        private const string ResourceForSaveUndo = "Save Application";
        /// <summary>
        /// Filled with the application name to give the download's progress text.
        /// </summary>
        private const string DownloadResourceFormat = "Downloading '{0}'...";

        /// <summary>
        /// Raised with true just before a server save and with false after it, even when the save
        /// throws.
        /// </summary>
        public event Action<Boolean> SavingStateChanged;

        /// <summary>
        /// Raised with the edited info, and only after the server accepted it.
        /// </summary>
        public event Action<ApplicationInfo> ApplicationUpdated;

        public ApplicationOperations(ITopLevelPresenter topLevelPresenter, IApplicationOperations.OpenESpaceAction openESpace)
        {
            _topLevelPresenter = topLevelPresenter;
            _openESpaceAction = openESpace;
        }

        public void DownloadApplication(ApplicationInfo appInfo)
        {
            ServerCommunicationsProvider scp = _topLevelPresenter.ServerCommunicationsProvider;
            // The target path is asked for before the login check; a null result skips the whole
            // download.
            string zipname = Runtime.Instance.ShowSaveFileDialog(_topLevelPresenter, PresenterStrings.ApplicationOperations_DownloadApplicationFromWeb_Caption, Runtime.LastUsedFolder.Applications, appInfo.Name, Runtime.FileDialogFilter.ZipFile);
            scp.MustBeLoggedIn();

            if (zipname != null)
            {
                // These locals are written by OnOperation while the slow operation runs and are
                // read after it returns. They keep null and false if the download call throws.
                byte[] zipdata = null;
                bool succ = false;
                BridaNia.Communication.IMessage msg = null;

                void OnOperation(System.Threading.CancellationToken ct, Action<string> reportProgress)
                {
                    try
                    {
                        var result = scp.DownloadService.DownloadApplication(appInfo.Key);

                        msg = result.Message;
                        succ = result.Success;
                        zipdata = result.Data;
                    }
                    catch (BridaNia.Communication.Identity.Exceptions.CommunicationException communicationException)
                    {
                        // A communication failure is shown as a server message here. succ stays
                        // false, so a true response then leads to the error branch with a null
                        // msg.
                        Runtime.Instance.ShowPlatformServerMessage(
                            _topLevelPresenter,
                            communicationException.ToMessageDefinition(scp.LoginInfo.HostInfo)
                        );
                    }
                }

                // The file is written only when this returns true and the server reported success.
                var response = RuntimeImplementation.DoVerySlowOperation(
                    _topLevelPresenter,
                    new VerySlowOperation(
                        VerySlowOperationId.DownloadApplicationFromWeb,
                        String.Format(DownloadResourceFormat, appInfo.Name),
                        OnOperation,
                        true, null, null, null, null, null, false, false),
                    null
                );

                if (response)
                {
                    if (succ)
                    {
                        Runtime.Instance
                            .WriteBinary(_topLevelPresenter,
                                PresenterStrings.ApplicationOperations_DownloadApplicationFromWeb_Caption, zipname,
                                zipdata, true);
                    }
                    else
                    {
                        // msg may be null when the download threw, so only its Message is passed,
                        // null-safely.
                        Runtime.Instance.ShowMessage(
                            _topLevelPresenter,
                            PresenterMessageId.DownloadApplicationFromWeb_Error,
                            msg?.Message
                        );
                    }
                }
            }
        }

        /// <summary>
        /// A null editor from GetEditor makes this a no-op. The dialog's save callback returns the
        /// string from SaveApplication, which is null on success and the server's error detail
        /// otherwise.
        /// </summary>
        public void EditApplication(ApplicationInfo applicationInfo, bool isPwaEnabled = false)
        {
            var appInfoEditor = PluginProvider.GetEditor<PluginAppInfo, ApplicationInfoEditorContext>();

            appInfoEditor?.ShowDialog(
                Runtime.Instance.GetPluginWorkspace(_topLevelPresenter),
                GetPluginAppInfo(applicationInfo),
                newPluginAppInfo => SaveApplication(newPluginAppInfo, applicationInfo, isPwaEnabled)
            );
        }

        /// <summary>
        /// The phone size is used when the front-office module's default theme is mobile or the
        /// application kind is TwoExperiences. Otherwise the desktop size is used.
        /// </summary>
        public void OpenInBrowser(ApplicationInfo applicationInfo)
        {
            var isMobile = AppHasFirstModuleAsMobileInterface(applicationInfo);
            var esapceName = GetESpaceName(applicationInfo);
            OpenInBrowserUtils.Execute(
                esapceName,
                null,
                _topLevelPresenter,
                true,
                false,
                null,
                null,
                isMobile || applicationInfo.ApplicationKind == SegmentationKind.TwoExperiences ? MultiDeviceSize.PhoneSize : MultiDeviceSize.DesktopSize,
                applicationInfo.Key);
        }

        public bool DeleteApplication(ApplicationInfo applicationInfo)
        {
            // Delegates to ApplicationCommands and passes its result straight back.
            return ApplicationCommands.DeleteApplication(_topLevelPresenter, applicationInfo.Key, applicationInfo.Name);
        }

        public string SaveApplication(PluginAppInfo newPluginAppInfo, ApplicationInfo currentAppInfo, bool isPwaEnabled)
        {
            // Starts from a clone, so every field the editor does not expose keeps its current
            // value. Only name, description, color and icon are taken from the dialog.
            var newServerAppInfo = currentAppInfo.Clone();
            newServerAppInfo.Name = newPluginAppInfo.Name;
            newServerAppInfo.Description = newPluginAppInfo.Description;
            newServerAppInfo.PrimaryColor = newPluginAppInfo.PrimaryColor;
            newServerAppInfo.Icon = newPluginAppInfo.Icon;
            return SaveApplication(newServerAppInfo, currentAppInfo, isPwaEnabled);
        }

        public void CheckHomeModuleChanges(ApplicationInfo newAppInfo, ApplicationInfo currentAppInfo, bool isPwaEnabled)
        {
            // Either change triggers the flow. Example: with PWA enabled and only the icon
            // changed, metadataChanged is true and the ChangePWAMetadata prompt is shown. With PWA
            // disabled and only the color changed, the ChangeThemeColor prompt is used instead.
            var metadataChanged = IsPWAMetadataChanged(newAppInfo, currentAppInfo, isPwaEnabled);
            var primaryColorChanged = IsAppColorUpdated(newAppInfo, currentAppInfo);
            if (metadataChanged || primaryColorChanged)
            {
                var ownerAggregator = _topLevelPresenter.GetOwnerAggregatorWindow()
                    .GetAggregatorForESpace(newAppInfo.FrontOfficeESpaceKey);

                ESpace eSpace = null;
                if (ownerAggregator != null)
                    eSpace = ownerAggregator.ActiveESpace;

                // When no aggregator has the module open, or it has no active eSpace, the module
                // is opened on a long-running task. Wait blocks until the open action returns, and
                // then the aggregator is looked up again.
                if (eSpace == null)
                {
                    System.Threading.Tasks.Task.Factory.StartNew(
                        () => _openESpaceAction(newAppInfo.FrontOfficeESpaceKey, newAppInfo.FrontOfficeESpaceName, newAppInfo.Key, newAppInfo.Name, newAppInfo.IsIsolated, null, false), 
                        System.Threading.Tasks.TaskCreationOptions.LongRunning).Wait();

                    ownerAggregator = _topLevelPresenter.GetOwnerAggregatorWindow().GetAggregatorForESpace(newAppInfo.FrontOfficeESpaceKey);
                }

                // Defaults to No, so when no aggregator is found nothing is published and
                // telemetry records false.
                var showMessageResult = ShowMessageResult.No;
                if (ownerAggregator != null)
                {
                    eSpace = ownerAggregator.ActiveESpace;
                    // The aggregator is selected before the prompt, so the question appears in the
                    // module it concerns.
                    _topLevelPresenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter = ownerAggregator;
                    
                    PresenterMessageId messageID = metadataChanged ? PresenterMessageId.ServerPage_ChangePWAMetadata : PresenterMessageId.ServerPage_ChangeThemeColor;
                    showMessageResult = Runtime.Instance.ShowMessage(ownerAggregator, messageID);
                }
                
                // eSpace is only ever taken from ownerAggregator.ActiveESpace, so inside this
                // block ownerAggregator is non-null.
                if (eSpace != null)
                {
                    // The color is applied whatever the user answered, but it is skipped when the
                    // effective default theme is an ITopLevelReferenceElement. Publishing happens
                    // only on Yes.
                    if (primaryColorChanged && !(eSpace.EffectiveDefaultTheme is ITopLevelReferenceElement))
                    {
                        ApplicationCommands.ChangeESpacePrimaryColor(ownerAggregator.GetPresenterContext(), eSpace, newAppInfo.PrimaryColor, false);
                    }
                    if (showMessageResult == ShowMessageResult.Yes)
                        Publish.Instance.Execute(ownerAggregator, ownerAggregator);
                }

                // Telemetry is sent whenever either change was detected, even if no module could
                // be found or opened.
                var eventKey = "SSApp.Open";
                var telemetryParameters = new TelemetryParameters
                {
                    { "Application Name", newAppInfo.Name },
                    { "Application ID", newAppInfo.Key.AsGuid },
                    { "Dialog", metadataChanged ? "ChangePWAMetadata" : "ChangeThemeColor"},
                    { "Publish Action", showMessageResult == ShowMessageResult.Yes }
                };
                SSTelemetry.SystemEvent.Open(eventKey, telemetryParameters);
            }
        }

        /// <summary>
        /// Check if the PWA metadata has changed after the edition of the application compared to the current application
        /// </summary>
        /// <param name="isPwaEnabled">This is relevant but different from the e-space configuration because this is the "choice" for pwa configuration, if its checked or not.</param>
        public static bool IsPWAMetadataChanged(ApplicationInfo newAppInfo, ApplicationInfo currentAppInfo, bool isPwaEnabled)
        {
            // Always false when PWA is off. Colors are trimmed before comparing, so " #FF0000"
            // equals "#FF0000", and two null colors compare equal.
            return isPwaEnabled && (currentAppInfo.PrimaryColor?.Trim() != newAppInfo.PrimaryColor?.Trim() ||
                   currentAppInfo.Name != newAppInfo.Name ||
                   currentAppInfo.Description != newAppInfo.Description ||
                   currentAppInfo.Icon != newAppInfo.Icon);
        }
        
        /// <summary>
        /// Check if the PrimaryColor was changed after the edition of the application compared the current application, and the application has a front office module.
        /// </summary>
        public static bool IsAppColorUpdated(ApplicationInfo newAppInfo, ApplicationInfo currentAppInfo)
        {
            // Also requires the current info to have a front-office module key, because there is
            // no module to recolor otherwise.
            return currentAppInfo.PrimaryColor?.Trim() != newAppInfo.PrimaryColor?.Trim() && currentAppInfo.FrontOfficeESpaceKey != null;
        }
        
        private static string GetESpaceName(ApplicationInfo pef)
        {
            // Falls back to the back-office module name when there is no front-office module name.
            if (!StringUtils.IsEmpty(pef.FrontOfficeESpaceName))
                return pef.FrontOfficeESpaceName;
            return pef.BackOfficeESpaceName;
        }

        private static bool AppHasFirstModuleAsMobileInterface(ApplicationInfo peg) 
        {
            // Returns false when there are no modules or no front-office name. Otherwise the flag
            // comes from the module whose key equals FrontOfficeESpaceKey.
            if (peg.Modules.IsEmpty() || StringUtils.IsEmpty(peg.FrontOfficeESpaceName))
            {
                return false;
            }
            return peg.Modules.First(m => m.Key == peg.FrontOfficeESpaceKey).DefaultThemeIsMobile;
        }

        private static PluginAppInfo GetPluginAppInfo(ApplicationInfo peh)
        {
            // Converts between the two enums by member name. Any kind with no same-named plugin
            // member becomes OneExperience.
            if (!Enum.TryParse(peh.ApplicationKind.ToString(), out BridaNia.Model.Plugins.SegmentationKind applicationKind))
            {
                applicationKind = BridaNia.Model.Plugins.SegmentationKind.OneExperience;
            }

            return new PluginAppInfo
            {
                TemplateKey = peh.TemplateKey?.ToString(),
                AppKey = peh.Key?.DatabaseValue(),
                ApplicationKind = applicationKind,
                Name = peh.Name,
                Description = peh.Description,
                PrimaryColor = peh.PrimaryColor,
                Icon = peh.Icon
            };
        }

        /// <summary>
        /// Returns a concurrency error (can be null if operation did succeed). 
        /// </summary>
        private String SaveApplication(ApplicationInfo pei, ApplicationInfo pej, bool pek)
        {
            // The lock serializes the server call and the ApplicationUpdated notification across
            // concurrent saves on this instance. Recording and the home-module check run outside
            // it.
            lock (this)
            {
                MessageDefinition def = EditApplicationInfoOnServer(pei);
                // A non-null definition means the server refused the change. Its Detail is
                // returned, and no event, recording or home-module check follows.
                if (def is not null)
                {
                    return def.Detail;
                }

                ApplicationUpdated?.Invoke(pei);
            }

            if (Runtime.Instance.Recorder.IsActive) {
                Runtime.Instance.Recorder.RecordRenameApplication(pei.Key, pei.Name, pei.Description);
            }

            CheckHomeModuleChanges(pei, pej, pek);
            return null;
        }

        private MessageDefinition EditApplicationInfoOnServer(ApplicationInfo pel)
        {
            try {
                SavingStateChanged?.Invoke(true);
                // The two out flags from EditApplication are discarded; only the returned message
                // definition is used.
                return Runtime.Instance.DoVerySlowOperation<MessageDefinition>(_topLevelPresenter, ResourceForSave, () => ApplicationCommands.EditApplication(_topLevelPresenter, pel, out bool _, out bool _), VerySlowOperationId.EditApplication);
            } finally {
                // Runs in finally, so listeners always leave the saving state, even when the
                // operation throws.
                SavingStateChanged?.Invoke(false);
            }
        }
    }
}
