/*
 * Backs the application details view. It reads an application's dependencies from the server,
 * creates new modules, moves modules between applications and deletes them, with each move or
 * delete asking for confirmation, sending telemetry and updating the cached module list under
 * applicationLockKey. It also applies progressive web app settings on the server off the calling
 * thread. UpdateApplicationDetails sets pwaStatus to Checking, then to Error, or to Loaded or
 * Error once the server operation ends, and notifies the view after each change. The status, the
 * load flag and isHomePublished are fields shared by the view callbacks, the background task and
 * the template checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BridaNia.Communication;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.AI;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.Exceptions;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using CommunicationException = BridaNia.Communication.Identity.Exceptions.CommunicationException;

namespace ServiceStudio.Presenter
{

    partial class ServerPagePresenter
    {
        internal partial class ApplicationDetailsPresenter : IApplicationDetailsPresenter, IDisposable
        {
            /// <summary>
            /// The state of the application's progressive web app settings shown in the details view,
            /// whether the app is a progressive web app, and whether the mobile settings project was
            /// loaded for validation.
            /// </summary>
            private PwaStatus pwaStatus;
            private bool isPwaEnabled;
            /// <summary>
            /// Reset to false when the application has no modules; its value is what
            /// UpdateApplicationDetails hands to the background validation.
            /// </summary>
            private bool _isLoadFromIFFProjectDone;

            /// <summary>
            /// Builds the dependency list from the server's details for this application, keyed by
            /// each dependency's Key string, or returns null when the service returns null.
            /// </summary>
            private IDictionary<string, ApplicationOrModuleListEntry> BuildDependencyEntries(ApplicationInfo applicationInfo)
            {
                var mandatoryDependencies = ServerCommunicationsHub.ApplicationManagementService.GetApplicationDependenciesDetails(applicationInfo.Key);
                if (mandatoryDependencies == null)
                    return null;

                Dictionary<string, ApplicationOrModuleListEntry> xmlDependenciesList = new Dictionary<string, ApplicationOrModuleListEntry>();
                // Dictionary.Add throws if two dependencies share the same Key string.
                mandatoryDependencies.Apply(aod => xmlDependenciesList.Add(aod.Key.ToString(),
                    new ApplicationOrModuleListEntry(aod.Key, aod.ApplicationKind, aod.Name, aod.Description,
                        aod.Icon.IsEmpty() ? Icon.Empty : new Icon(aod.Icon, "ModuleBackend24".ToIcon()),
                        ApplicationVisibility.IsApplicationVisible(aod.Key), aod.ForgeBaseVersion)
                    {
                        // These are object initializer assignments, so they run after the
                        // constructor and overwrite anything it set for these two properties.
                        IsIsolated = aod.IsIsolated,
                        ApplicationInfo = aod.ToApplicationInfo()
                    }));
                return xmlDependenciesList;
            }

            /// <summary>
            /// Returns false with both flags false for non-mobile eSpaces. For mobile ones it
            /// reports whether any web flow directly holds a public screen or public block, and
            /// whether any valid system component reference exists, returning true if either holds.
            /// Example: a mobile module with no public screens but one valid system reference gives
            /// publicScreens false, hasReferences true and returns true.
            /// </summary>
            internal static bool GetMobileEspaceFlags(ESpace eSpace, out bool publicScreens, out bool hasReferences)
            {
                // Out parameters must be set on every path, so publicScreens is set before the
                // early return; hasReferences is set separately in each branch.
                publicScreens = false;

                if (!eSpace.IsMobileEspace)
                {
                    hasReferences = false;
                    return false;
                }

                foreach (var flow in eSpace.NRWebFlows)
                {
                    foreach (var screen in flow.DirectChildren.OfType<WebScreen>())
                    {
                        if (screen.Public)
                        {
                            publicScreens = true;
                            // The break leaves only the screen loop. The block loop and later
                            // flows still run, but publicScreens can't go back to false.
                            break;
                        }
                    }
                    foreach (var block in flow.DirectChildren.OfType<WebBlock>())
                    {
                        if (block.Public)
                        {
                            publicScreens = true;
                            break;
                        }
                    }
                }

                // Counts only valid references to a platform system component (the platform API module is one).
                hasReferences = !eSpace.References.Where(r => !r.HasDeserializationErrors && r.IsSystemComponentReference).IsEmpty();

                return publicScreens || hasReferences;
            }

            private static bool ModuleNameExists(ApplicationInfo application, string moduleName)
            {
                // Matches when some module's Key, rendered as a string, equals moduleName; string
                // == is ordinal and case-sensitive.
                return application.Modules.Exists(m => m.Key.ToString() == moduleName);
            }

            /// <summary>
            /// Returns false when the fixed name is already taken or the type is unknown. The four
            /// mobile-style types return CreateMobileApp's result. The library, blank, service and
            /// abstract types return true once their command or extension launch has run.
            /// </summary>
            private bool CreateNewModule(string newModuleName, NewModuleType newModuleType)
            {
                ApplicationInfo applicationInfo = ApplicationInfo;
                // The raw name is stored before fixing. The AbstractModule branch builds its
                // command line from this stored raw name, not from fixedModuleName.
                serverPagePresenter.NewModuleName = newModuleName;

                string fixedModuleName = StringUtils.FixName(serverPagePresenter.NewModuleName, false);
                if (ModuleNameExists(applicationInfo, fixedModuleName))
                {
                    Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ServerPage_ModuleAlreadyExists, fixedModuleName);
                    return false;
                }

                // The commands receive this presenter as both arguments, and the using block
                // disposes it on every return path, including the early return from
                // CreateMobileApp.
                using (MockAggregatorPresenter mockPresenter = new MockAggregatorPresenter(null, topLevelPresenter.ServerCommunicationsProvider, false, topLevelPresenter.GetOwnerAggregatorWindow(), (ITopLevelPresenter)topLevelPresenter, true))
                {
                    switch (newModuleType)
                    {
                        case NewModuleType.PublicModule:
                        case NewModuleType.PrivateModule:
                        case NewModuleType.IntegrationsModule:
                        case NewModuleType.FlowsModule:
                            return ApplicationCreationFlow.CreateMobileApp(serverPagePresenter, mockPresenter, applicationInfo.ApplicationKind);
                        case NewModuleType.Library:
                            ApplicationCommands.NewLibraryModule.Instance.Execute(mockPresenter, mockPresenter);
                            break;
                        case NewModuleType.Blank:
                            ApplicationCommands.NewBlankModule.Instance.Execute(mockPresenter, mockPresenter);
                            break;
                        case NewModuleType.NewServiceBlankModule:
                            ApplicationCommands.NewServiceBlankModule.Instance.Execute(mockPresenter, mockPresenter);
                            break;
                        case NewModuleType.AbstractModule:
                            Runtime.Instance.OpenExtension(mockPresenter, ServerCommunicationsHub.LoginInfo, "IntegrationStudio " + applicationInfo.Key + " /newtestplatform " + serverPagePresenter.NewModuleName, BridaNiaInstallation.GetIntegrationStudioPath());
                            break;
                        default:
                            return false;
                    }

                    return true;
                }
            }

            /// <summary>
            /// Example: an application whose name fixes to "Sales" with two modules gives "Sales3",
            /// and with no modules gives "Sales". A name that fixes to empty gives "Module", or
            /// "Module3" with two modules.
            /// </summary>
            private string GenerateDefaultModuleName()
            {
                string newModuleName = StringUtils.FixName(ApplicationInfo.Name, false);

                if (newModuleName == String.Empty)
                {
                    newModuleName = "Module";
                }
                int count = ApplicationInfo.Modules.Count();
                if (count > 0)
                {
                    newModuleName += (count + 1).ToString();
                }

                return newModuleName;
            }

            /// <summary>
            /// True if the owning application is a system application, or if the module key is a
            /// protected eSpace or a protected extension.
            /// </summary>
            private bool IsModuleProtected(ModuleInfo moduleInfo)
            {
                return BridaNia.RuntimeCommon.Constants.IsSystemApplication(moduleInfo.ApplicationKey) || BridaNia.RuntimeCommon.Constants.IsProtectedESpace(moduleInfo.Key) || BridaNia.RuntimeCommon.Constants.IsProtectedExtension(moduleInfo.Key);
            }

            /// <summary>
            /// Picks the message with the largest Type value in enum order and maps Info, Warning
            /// or Error to the matching state. A null or empty message list, or any other type
            /// value, leaves the module Valid.
            /// </summary>
            private ModuleState GetModuleState(ModuleInfo moduleInfo)
            {
                ModuleState newModuleState = ModuleState.Valid;
                if (!moduleInfo.Messages.IsNullOrEmpty())
                {
                    switch (moduleInfo.Messages.OrderByDescending(message => message.Type).First().Type)
                    {
                        case MessageType.Info:
                            newModuleState = ModuleState.Info;
                            break;
                        case MessageType.Warning:
                            newModuleState = ModuleState.Warning;
                            break;
                        case MessageType.Error:
                            newModuleState = ModuleState.Error;
                            break;
                    }
                }

                return newModuleState;
            }

            /// <summary>
            /// Only eSpace and extension entries convert. Any other kind throws
            /// InvalidOperationException, which MoveModule does not catch.
            /// </summary>
            private ModuleKind ToModuleKind(ApplicationOrModuleListEntry.Kind itemKind)
            {
                switch (itemKind)
                {
                    case ApplicationOrModuleListEntry.Kind.eSpace:
                        return ModuleKind.Espace;
                    case ApplicationOrModuleListEntry.Kind.Extension:
                        return ModuleKind.Extension;
                    default:
                        throw new InvalidOperationException($"Error trying to convert {itemKind.ToString()} to ModuleKind type");
                }
            }

            /// <summary>
            /// Leaves out modules whose ApplicationKey equals the entry's Key, protected modules
            /// and platform-dependent extensions, and returns true when nothing is left.
            /// </summary>
            private bool HasNoModules(ApplicationOrModuleListEntry moduleToMove)
            {
                return ApplicationInfo.Modules.Where(module => module.ApplicationKey != moduleToMove.Key && !IsModuleProtected(module) && !BridaNia.RuntimeCommon.Constants.IsPlatformDependentExtension(module.Key)).IsEmpty();
            }

            /// <summary>
            /// isAppEmpty is always set. For an owner that isn't special (a null key, a special
            /// application or the Others application) and would be left empty, the user is asked,
            /// and only a Yes returns true. All other cases return true without asking.
            /// </summary>
            private bool ValidateEntryRemoval(ApplicationOrModuleListEntry moduleToMove, out bool isAppEmpty)
            {
                bool isSpecialOwner = moduleToMove.OwnerApplicationKey == null
                    || SegmentationHelper.IsSpecialApplication(moduleToMove.OwnerApplicationKey, null)
                    || moduleToMove.OwnerApplicationKey == BridaNia.RuntimeCommon.Constants.OthersApplicationKey;
                isAppEmpty = HasNoModules(moduleToMove);
                if (!isSpecialOwner && isAppEmpty)
                {
                    return Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.Apps_ForeverAloneGoesAway,
                        moduleToMove.OwnerApplicationName) == ShowMessageResult.Yes;
                }
                return true;
            }

            private void MoveModule(ApplicationOrModuleListEntry moduleToMove)
            {
                // Reading SegmentationKind.Value needs a non-null kind; a null nullable throws
                // InvalidOperationException here. On success it sends telemetry, stores a
                // recent-module entry for the destination application, updates the view, then
                // calls RefreshAfterChange. On failure it shows the server's message if there is
                // one.
                if (ApplicationCommands.MoveModuleToApplication(topLevelPresenter, moduleToMove.OwnerApplicationName, moduleToMove.OwnerApplicationKey, moduleToMove.Name,
                    moduleToMove.Key, ToModuleKind(moduleToMove.ItemKind), (moduleToMove.SegmentationKind.Value), HasNoModules(moduleToMove), out IMessage moduleCommitErrorMessage, out ApplicationInfo dstApp, out var appDeleted))
                {
                    const string SystemEventName = "Module:Move";

                    var parameters = new TelemetryParameters();
                    parameters.Add("eSpaceName", moduleToMove.Name);
                    parameters.Add("eSpaceType", moduleToMove.SegmentationKind);
                    parameters.Add("SourceApplication", moduleToMove.OwnerApplicationName);
                    parameters.Add("DestinationApplicationType", ApplicationInfo.ApplicationKind);
                    parameters.Add("DestinationApplication", dstApp.Name);
                    parameters.Add("DestinationRole", dstApp.ApplicationKind);
                    SSTelemetry.SystemEvent.Change(SystemEventName, parameters: parameters);

                    Settings.Instance.StoreRecentModule(new RecentItemInfo
                    {
                        HostInfo = topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo,
                        ESpace = moduleToMove.Name,
                        ESpaceKey = moduleToMove.Key.ToString(),
                        ApplicationKey = dstApp.Key.ToString(),
                        ApplicationName = dstApp.Name,
                        ApplicationIsIsolated = moduleToMove.OwnerApplicationIsIsolated,
                        LastOpenedDate = DateTime.UtcNow
                    });

                    if (appDeleted)
                    {
                        serverPagePresenter.ShowApplications();
                    }
                    else
                    {
                        // The entry is flagged invalid and removed from the cached list while
                        // holding applicationLockKey, so the removal doesn't interleave with other
                        // code that takes the same lock. After that the refresh thread is woken in
                        // ForceSilent mode.
                        moduleToMove.IsValid = false;
                        logger.LockWithTrace(nameof(applicationLockKey), applicationLockKey, () => ApplicationInfo.Modules.RemoveAll(module => module.Key == moduleToMove.Key));
                        serverPagePresenter.WakeRefreshThread(RefreshMode.ForceSilent);
                    }
                    RefreshAfterChange(moduleToMove, dstApp);
                }
                else if (moduleCommitErrorMessage != null)
                {
                    Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter, moduleCommitErrorMessage.MessageDefinition, null);
                }
            }

            /// <summary>
            /// There are two confirmations: the delete prompt, then ValidateEntryRemoval's
            /// empty-application prompt. Declining either returns false without contacting the
            /// server.
            /// </summary>
            private bool DeleteModule(ApplicationOrModuleListEntry moduleToDelete, ModuleKind moduleKind)
            {
                if (Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ServerPage_DeleteModule, moduleToDelete.Name) == ShowMessageResult.Yes)
                {
                    if (ValidateEntryRemoval(moduleToDelete, out var isAppEmpty))
                    {
                        IMessage statusMessage = null;

                        // The lambda writes statusMessage through the captured local, so the
                        // message is readable after the slow operation returns false.
                        if (Runtime.Instance.DoVerySlowOperation(topLevelPresenter, "Deleting application module", () => ServerOperations.DeleteModule(ServerCommunicationsHub, moduleToDelete.Key, moduleKind, out statusMessage), VerySlowOperationId.DeleteModule))
                        {

                            // Example: deleting the last ordinary module of a normal application,
                            // with both prompts confirmed, shows the application list and makes
                            // the method return false.
                            if (isAppEmpty)
                            {
                                serverPagePresenter.ShowApplications();
                            }
                            else
                            {
                                moduleToDelete.IsValid = false;
                                logger.LockWithTrace(nameof(applicationLockKey), applicationLockKey, () => { ApplicationInfo.Modules.RemoveAll(module => module.Key == moduleToDelete.Key); });
                                serverPagePresenter.WakeRefreshThread(RefreshMode.ForceSilent);
                            }

                            {   // Logging
                                const string SystemEventName = "Module:Delete";

                                var parameters = new TelemetryParameters();
                                parameters.Add("eSpaceName", moduleToDelete.Name);
                                parameters.Add("ModuleKind", moduleKind.ToString());
                                parameters.Add("eSpaceType", moduleToDelete.SegmentationKind?.ToString());
                                // The null-conditional operators let telemetry still be sent when
                                // ApplicationInfo or its kind is null.
                                parameters.Add("DestinationApplication", ApplicationInfo?.Name);
                                parameters.Add("DestinationRole", ApplicationInfo?.ApplicationKind?.ToString());
                                SSTelemetry.SystemEvent.Delete(SystemEventName, parameters: parameters);
                            }

                            ApplicationTelemetry.TrackModuleDeleted(ApplicationInfo, moduleToDelete);

                        }
                        else if (statusMessage != null)
                        {
                            Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter, statusMessage.MessageDefinition, null);
                        }
                        // Reached whether or not the server delete succeeded; true means the
                        // application still holds modules.
                        return !isAppEmpty;
                    }
                }

                return false;
            }

            /// <summary>
            /// Acts only on modules with a mobile segmentation kind, and only when the
            /// MobilePublicNRScreens feature can be used. It downloads and loads the module,
            /// disposes it afterwards, and reopens the module under the new application's name when
            /// GetMobileEspaceFlags returns true.
            /// </summary>
            internal void RefreshAfterChange(ApplicationOrModuleListEntry movedModule, ApplicationInfo newApplicationInfo)
            {
                if (movedModule.SegmentationKind != null)
                {
                    if (BridaNia.MetaModel.Enumerations.SegmentationUtil.IsMobile(movedModule.SegmentationKind.Value))
                    {
                        if (ModelFeaturesExtensions.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.MobilePublicNRScreens, serverPagePresenter))
                        {
                            using (ESpace eSpace = ServerOperations.DownloadAndLoadESpace(serverPagePresenter, "", 0, movedModule.Key, movedModule.Name, null, true, false, null, true, null, default, false, false, null))
                            {
                                if (GetMobileEspaceFlags(eSpace, out var publicScreens, out var hasReferences))
                                {
                                    // The conversion flags of the reopened module (SpecialOpen: NewModuleType.Convert, the public
                                    // screens and references found here) belong to another design; see ServerPagePresenter.OtherDesign.cs.
                                    serverPagePresenter.OpenESpace(movedModule.Key, movedModule.Name, movedModule.Key, newApplicationInfo.Name, movedModule.IsIsolated, null, false);
                                }
                            }
                        }
                    }
                }
            }

            private Task<bool> RunInBackgroundAsync(bool isApplicationMigrated)
            {
                // The task's result is ApplySettings' boolean, so the awaiting caller sees true
                // only when the server reported Finished.
                return TaskRunnerProvider.Instance.Run(() => ApplySettings());
            }

            /// <summary>
            /// Polls GetApplySettingsStatus through WaitFor (200 ms and 20 s arguments) until the
            /// status is no longer Running, then queries once more and returns that fresh response.
            /// The caller treats any status other than Finished as a failure.
            /// </summary>
            private ApplySettingsStatusServerResponse WaitForApplySettingsStatus(StartApplySettingsServerResponse startTaskResult)
            {
                PluginAPI.Extensions.WaitFor(() => ServerCommunicationsHub.ServerCommonService.GetApplySettingsStatus(startTaskResult.OperationId).Status != "Running", TimeSpan.FromMilliseconds(200), TimeSpan.FromSeconds(20));
                return ServerCommunicationsHub.ServerCommonService.GetApplySettingsStatus(startTaskResult.OperationId);
            }

            /// <summary>
            /// Starts the server apply operation for the application key's database value. A
            /// non-empty REST error message, or a final status other than Finished, shows PWA_Error
            /// and returns false. A CommunicationException shows PWA_ConnectionError instead. Other
            /// exceptions propagate.
            /// </summary>
            private bool ApplySettings()
            {
                try
                {
                    var response = ServerCommunicationsHub.ServerCommonService.StartApplySettings(ApplicationInfo.Key.DatabaseValue());
                    // The || short-circuits, so when the start response already carries an error
                    // message, no polling happens.
                    if (response.REST_Error?.ErrorMessage is not (null or "") || WaitForApplySettingsStatus(response).Status != "Finished")
                    {
                        ShowPwaError("", response.REST_Error?.ErrorMessage, PresenterMessageId.PWA_Error);
                        return false;
                    }
                    return true;
                }
                catch (CommunicationException ex)
                {
                    ShowPwaError("", ex.ToString(), PresenterMessageId.PWA_ConnectionError);
                    return false;
                }
            }

            /// <summary>
            /// Shows the message first, then sends a PWA:Error telemetry event with the
            /// application's name and GUID key and the two strings, with null replaced by an empty
            /// string.
            /// </summary>
            private void ShowPwaError(string operation, string serverMessage, PresenterMessageId messageID)
            {
                Runtime.Instance.ShowMessage(topLevelPresenter, messageID);

                const string SystemEventName = "PWA:Error";
                var parameters = new TelemetryParameters();
                parameters.Add("AppName", ApplicationInfo.Name);
                parameters.Add("AppKey", ApplicationInfo.Key.AsGuid);
                parameters.Add("ServerMessage", operation ?? string.Empty);
                parameters.Add("ServerOperationId", serverMessage ?? string.Empty);
                SSTelemetry.SystemEvent.Change(SystemEventName, parameters: parameters);
            }

            private void UpdateApplicationDetails(ApplicationInfo applicationInfo)
            {
                // Runs on the task started below, so its writes to pwaStatus and isHomePublished
                // and its view notification happen off the calling thread.
                async Task WaitForValidationResults(bool isApplicationMigrated)
                {
                    var isValidSettingsChanged = await RunInBackgroundAsync(isApplicationMigrated);
                    // The view here has no validation-succeeded callback, so both outcomes set
                    // the status: Loaded when the settings were applied, Error otherwise.
                    pwaStatus = isValidSettingsChanged ? PwaStatus.Loaded : PwaStatus.Error;

                    // With isHomePublished false, IsTemplateUpdatable returns true for any
                    // application that has a template.
                    isHomePublished = false;
                    applicationDetailsView.ApplicationDetailsChanged();
                }

                // Checking is shown before the module check, so the view always sees an
                // intermediate state before Error or Loaded.
                pwaStatus = PwaStatus.Checking;
                applicationDetailsView.ApplicationDetailsChanged();

                if (!HasModules(applicationInfo))
                {
                    _isLoadFromIFFProjectDone = false;
                    pwaStatus = PwaStatus.Error;
                    applicationDetailsView.ApplicationDetailsChanged();
                    return;
                }

                // Validation runs off the calling thread. WaitForValidationResults updates
                // pwaStatus and the view when ApplySettings returns.
                TaskRunnerProvider.Instance.Run(async () => await WaitForValidationResults(_isLoadFromIFFProjectDone));
            }

            /// <summary>
            /// Both conditions are needed: the PWAMobile feature must be usable in the server and
            /// in Service Studio, and the application kind must be Mobile.
            /// </summary>
            internal bool IsPwaApplication()
            {
                return ModelFeaturesExtensions.CanBeUsedInServerAndServiceStudio(ModelFeatures.ModelFeatures.PWAMobile, topLevelPresenter)
                    && ApplicationInfo.ApplicationKind == SegmentationKind.Mobile;
            }

            /// <summary>
            /// Without a template this is false. With a template it is true unless the home is
            /// published, in which case CanUseMobileScreens decides.
            /// </summary>
            private bool IsTemplateUpdatable()
            {
                var hasTemplate = ApplicationInfo.TemplateKey != null;
                if (hasTemplate)
                {
                    if (isHomePublished)
                    {
                        return CanUseMobileScreens();
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Login is checked before the call. Communication and not-logged-in failures return
            /// null, while any other exception propagates.
            /// </summary>
            private string GetTemplateLabel()
            {
                try
                {
                    ServerCommunicationsHub.MustBeLoggedIn();

                    return ServerCommunicationsHub.TemplatesService.GetApplicationTemplateLabel(ApplicationInfo.TemplateKey);
                }
                catch (Exception e) when (e is CommunicationException or NotLoggedInException)
                {
                    return null;
                }
            }
        }
    }
}
