/*
 * Supports the server page's application list. It builds Forge update entries for listed apps,
 * maps list entries and recent items into view items, loads landing-page applications and personal
 * areas, and decides whether an app may be shown. The closure classes carry a presenter reference
 * plus fields that a callback fills while ServerCommunicationsProvider.RetryOnCommunicationError
 * runs it. Their Load methods must therefore finish before the captured fields are read, and a
 * failed load surfaces as a thrown exception rather than empty data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ApplicationItem = ServiceStudio.View.ApplicationItem;
using ApplicationInfo = ServiceStudio.ServerCommunications.API.ApplicationInfo;

namespace ServiceStudio.Presenter {
    internal partial class ServerPagePresenter {
        internal sealed partial class ApplicationListPresenter : IServerPageListPresenter
        {
            #region [IServerPageListPresenter] Methods

            /// <summary>
            /// Only items with a ForgeBaseVersion other than -1 are sent to the provider. Each
            /// returned update is matched back to its list entry by key, and updates whose key
            /// matches no entry are dropped.
            /// </summary>
            private async Task<ForgeUpdatesState> CheckForgeUpdatesAsync(){
                var items = GetItems().Where(item => item.ForgeBaseVersion != -1);
                var (forgeResult, communicationError) = await forgeUpdatesProvider.GetUpdatesAsync(topLevelPresenter, items.Select(app => new ForgeApplicationsUpdateProvider.ForgeAppUpdateInfo(app.Key, default)));
                // ToDictionary throws if two filtered items share a key, so keys are expected to
                // be unique in the list.
                var itemMap = items.ToDictionary(item => item.Key, item => item);
                var result = new ForgeUpdatesState { hadCommunicationError = communicationError };
                if (forgeResult != null) {
                    var updatesList = new List<AppForgeUpdateItem>();
                    foreach (var info in forgeResult) {
                        // The cast to IDictionary makes the GetValueOrDefault extension available,
                        // giving null instead of throwing for keys the provider returned but the
                        // list lacks.
                        var app = ((IDictionary<ObjectKey, ApplicationOrModuleListEntry>)itemMap).GetValueOrDefault(info.Key);
                        if (app != null) {
                            // An app-level update fills both the item fields and the application
                            // fields from the same entry, so key equals applicationKey and name
                            // equals applicationName.
                            updatesList.Add(new AppForgeUpdateItem
                            {
                                key = app.Key.DatabaseValue(),
                                name = app.Name,
                                applicationKey = app.Key.DatabaseValue(),
                                applicationName = app.Name,
                                kind = PresenterExtensions.GetEntryItemKind(app),
                                applicationIcon = app.Icon.ImageFile,
                                hasIcon = app.Icon != Icon.Empty,
                                generation = (double)app.Generation,
                                version = versionFormatter.FormatVersion(info.ForgeVersion),
                                isInstalling = app.IsInstalling
                            });
                        }
                    }
                    // When the provider returns no result, updatesList keeps its default value,
                    // while hadCommunicationError is still reported.
                    result.updatesList = updatesList.ToArray();
                }
                return result;
            }

            #endregion


            internal sealed partial class ApplicationItemMapper
            {
                /// <summary>
                /// Returns 0 both when there is no recent-items list and when no recent item has
                /// this application key. A missing match is detected by comparing the result with
                /// RecentItemInfo.Empty, and ticks are returned as a double for the view.
                /// </summary>
                internal double GetLastOpenedTicks(string applicationKey){
                  if (RecentItems == null)
                    return 0d;
                  var app = RecentItems.FirstOrDefault(item => item.ApplicationKey == applicationKey);
                  return app.Equals(RecentItemInfo.Empty) ? 0d : app.LastOpenedDate.Ticks;
                }

                internal ApplicationItem ToApplicationItem(ApplicationOrModuleListEntry appListEntry)
                {
                    var icon = PresenterExtensions.ConvertToViewIcon(appListEntry.Icon, appListEntry.ApplicationInfo, (IWebView)Owner.view);
                    // The string form of the key is what recent items store, so it is reused for
                    // the last-opened lookup below.
                    var appKey = appListEntry.Key.ToString();

                    // isApplication is true only when the key is not among the owner's current
                    // items. The progress fraction becomes a truncated percentage, for example
                    // 0.374 gives 37. fromForge is false for a ForgeBaseVersion of -1 or 0.
                    ApplicationItem appItem = new ApplicationItem {
                        name = appListEntry.Name,
                        icon = icon,
                        hasIcon = appListEntry.Icon != Icon.Empty,
                        kind = PresenterExtensions.GetEntryItemKind(appListEntry),
                        isVisible = appListEntry.IsVisible,
                        isReadOnly = SegmentationHelper.IsProtected(appListEntry.Key, appListEntry.SegmentationKind),
                        isApplication = !Owner.EnumerateCurrentItems().Select(app => app.Key).Contains(appListEntry.Key),
                        installationProgress = (int) (appListEntry.InstallationProgress * 100.0),
                        generation = appListEntry.Generation.ToString(),
                        isInstalling = appListEntry.IsInstalling,
                        appKey = appListEntry.Key.ToString(),
                        tooltip = Owner.BuildEntryDescription(appListEntry),
                        fromForge = !appListEntry.ForgeBaseVersion.IsOneOf(-1m, 0m),
                        lastOpened = GetLastOpenedTicks(appKey)
                        };

                    return appItem;
                }
            }

            /// <summary>
            /// EntriesByKey must be assigned before either method is called. It maps application
            /// keys, as strings, to their list entries.
            /// </summary>
            internal sealed class ModuleItemMapper
            {
                public Dictionary<string, ApplicationOrModuleListEntry> EntriesByKey;

                /// <summary>
                /// Lets callers skip recent items whose application is no longer listed before
                /// calling ToModuleItem.
                /// </summary>
                internal bool HasEntry(RecentItemInfo recentItem)
                {
                    return EntriesByKey.ContainsKey(recentItem.ApplicationKey);
                }

                internal ModuleItem ToModuleItem(RecentItemInfo recentItem)
                {
                    // Yields null for an unknown key, and the initializer below then dereferences
                    // it, so ToModuleItem requires HasEntry to be true for the same item.
                    var applicationEntry = ((IDictionary<string, ApplicationOrModuleListEntry>)EntriesByKey).GetValueOrDefault(recentItem.ApplicationKey);

                    // Module name and key come from the recent item, and everything about the
                    // owning application comes from its list entry.
                    var moduleItem = new ModuleItem
                        {
                            name = recentItem.ESpace,
                            key = recentItem.ESpaceKey,
                            applicationKey = recentItem.ApplicationKey,
                            applicationName = applicationEntry.Name,
                            applicationIcon = applicationEntry.Icon.ImageFile,
                            applicationIsIsolated = applicationEntry.IsIsolated,
                            hasIcon = applicationEntry.Icon != Icon.Empty,
                            generation = (double)applicationEntry.Generation,
                            kind = PresenterExtensions.GetEntryItemKind(applicationEntry)
                        };

                    return moduleItem;
                }
            }

            internal sealed class PersonalAreaClosure
            {
                public ApplicationListPresenter Presenter;
                public IEnumerable<PersonalAreaInfo> PersonalAreas;

                internal void LoadPersonalAreas()
                {
                    // RetryOnCommunicationError returns the final error instead of throwing it, so
                    // it is rethrown here. PersonalAreas is only assigned when
                    // CapturePersonalAreas completes.
                    var communicationError = ServerCommunicationsProvider.RetryOnCommunicationError(Presenter.topLevelPresenter.ServerCommunicationsProvider, CapturePersonalAreas);
                    if (communicationError != null)
                        throw communicationError;
                }

                internal void CapturePersonalAreas(ServerCommunicationsProvider sc)
                {
                    PersonalAreas = sc.GetPTAs();
                }
            }

            internal sealed class ApplicationsClosure
            {
                public ApplicationListPresenter Presenter;
                public IEnumerable<ApplicationInfo> ApplicationInfos;
                public IEnumerable<ApplicationOrModuleListEntry> Entries;

                internal void LoadLandingPage()
                {
                    Exception communicationError = ServerCommunicationsProvider.RetryOnCommunicationError(Presenter.topLevelPresenter.ServerCommunicationsProvider, FetchLandingApplications);
                    if (communicationError != null)
                        throw communicationError;
                }

                internal void FetchLandingApplications(ServerCommunicationsProvider sc)
                {
                    // This checks the presenter's provider, not the one passed in. When logged out
                    // it returns early and leaves ApplicationInfos as it was.
                    if(!Presenter.topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn)
                        return;

                    var appMngmt = sc.ApplicationManagementService;

                    ApplicationInfos = appMngmt.LandingPageListApplications();

                    // Installed keys are stored per login in the runtime's KnownAppInstallations.
                    // Assigning through the indexer replaces any earlier entry for the same login.
                    var installedAppKeys = appMngmt.InstalledApplicationKeys;

                    // The store is skipped when no keys are available, the login info is not an
                    // ILoginInfoBase, no runtime exists, or unit tests are running.
                    if (installedAppKeys != null && sc.LoginInfo is ILoginInfoBase loginInfo && Runtime.Instance != null && !Runtime.Instance.RunningUnitTests) {
                        Runtime.Instance.KnownAppInstallations[loginInfo] = installedAppKeys;
                    }
                }

                internal ApplicationOrModuleListEntry ToListEntry(ApplicationInfo info)
                {
                    return Presenter.CreateListEntry(info);
                }

                /// <summary>
                /// Scans every item in Entries for a matching key, so Entries must be set first.
                /// The result is true when no match exists, which filters out entries already
                /// listed.
                /// </summary>
                internal bool IsNotInEntries(ApplicationOrModuleListEntry entry)
                {
                    return !Entries.Any(curApp => entry.Key == curApp.Key);
                }
            }

            internal sealed class EntryClosure
            {
                public ApplicationOrModuleListEntry Entry;
                public ApplicationListPresenter Presenter;

                internal void OpenIfInstalled()
                {
                    // Entries that are still installing or not installed are ignored, so only a
                    // completed install opens the application.
                    if (!Entry.IsInstalling && Entry.IsInstalled) {
                        Presenter.pagePresenter.ShowApplication(Entry.Key, Entry.Name);
                    }
                }
            }
        }

        private class ApplicationVisibility
        {
            /// <summary>
            /// The order of the checks decides the result. A per-key allowance for protected items
            /// wins even over a system application. Any other system application is hidden, even
            /// with ShowAllApplications. The remaining apps are shown when ShowAllApplications is
            /// on, and otherwise only when not protected.
            /// </summary>
            public static bool IsApplicationVisible(ObjectKey appKey)
            {
                if (Settings.Instance.AllowProtectedESpacesAndExtensions(appKey))
                {
                    return true;
                }

                if (Constants.IsSystemApplication(appKey))
                {
                    return false;
                }

                if (Settings.Instance.ShowAllApplications)
                {
                    return true;
                }

                // A null segmentation kind is passed because only the key is known here.
                return !SegmentationHelper.IsProtected(appKey, null);
            }
        }

        internal partial class ApplicationInstaller : IDisposable
        {
            private readonly ServerPagePresenter presenter;
            private readonly ForgeSampleAppsProvider sampleAppsProvider;
        }
    }
}
