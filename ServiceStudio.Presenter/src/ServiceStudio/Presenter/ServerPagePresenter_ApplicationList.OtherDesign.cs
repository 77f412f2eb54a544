// Left out of the build (see the Compile Remove line in ServiceStudio.Presenter.csproj): members of another
// design moved here from ServerPagePresenter_ApplicationList.cs; nothing built calls them and they need names declared nowhere.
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
        internal sealed partial class ApplicationListPresenter {
        // from ServerPagePresenter_ApplicationList.cs
            #region [Private] Methods

            IEnumerable<ApplicationOrModuleListEntry> IntrisicEntries() {
                // This is a lazy iterator. The entry keyed Key_New, whose default action calls
                // ShowCreationWizard, is yielded first on every enumeration and uses one string
                // for both the action label and the text.
                var newApplicationEntry = new ApplicationOrModuleListEntry(FixedKeys.Key_New, null, StringResources.LookupString(94010), StringResources.LookupString(94026), ModelExtensions.ToIcon(StringResources.LookupString(94033)), true, -1);
                newApplicationEntry.DefaultAction = new InteractionItem(StringResources.LookupString(94087)){Text=StringResources.LookupString(94087), Action = ShowCreationWizard};
                yield return newApplicationEntry;

                // Install Application
                if(topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn){
                    // The install entry appears only while the server connection is logged in. The
                    // check runs when the list is enumerated, so the list reflects the login state
                    // at that moment.
                    var installApplicationEntry = new ApplicationOrModuleListEntry(FixedKeys.Key_InstallApplication, null, StringResources.LookupString(94107), StringResources.LookupString(94120), ModelExtensions.ToIcon(StringResources.LookupString(94146)), true, -1);
                    installApplicationEntry.DefaultAction = new InteractionItem(StringResources.LookupString(94196)){Text=StringResources.LookupString(94196), Action = SearchForgePackages};
                    yield return installApplicationEntry;
                }

                // Tutorial
                if(FeaturesProvider.Values.TutorialBigButtonApplicationList && isTutorialInstalled){
                    // The tutorial entry needs both the feature flag and an installed tutorial,
                    // and it uses one string for its name, description and action text. When
                    // logged in with no tutorial installed, the list holds two entries.
                    var icon = ModelExtensions.ToIcon(StringResources.LookupString(93708));
                    var applicationEntry = new ApplicationOrModuleListEntry(FixedKeys.FirstTutorialNewRuntime, null, StringResources.LookupString(93771),
                        StringResources.LookupString(93771),
                        icon, true, -1);
                    applicationEntry.DefaultAction = new InteractionItem(StringResources.LookupString(93771)){Text=StringResources.LookupString(93771), Action = StartTour};
                    yield return applicationEntry;
                }
            }

            /// <summary>
            /// This is also lazy: the body, including the visibility refresh, runs only when the
            /// result is first enumerated, not when WithEntryActions is called.
            /// </summary>
            IEnumerable<ApplicationOrModuleListEntry> WithEntryActions(IEnumerable<ApplicationOrModuleListEntry> entries) {
                // Visibility is refreshed on every entry before any entry is configured and
                // yielded.
                entries.Apply(RefreshVisibility);
                foreach (var entry in entries) {
                    // Each entry gets its actions just before it is yielded, so a caller that
                    // stops early leaves the later entries unconfigured.
                    ConfigureEntryActions(entry);
                    yield return entry;
                }
            }

            #endregion
// ---- end of moved members ----
        }
    }
}
