/*
 * Private helpers for the application details presenter, all reading the shared ApplicationInfo.
 * One helper cleans the displayed name of sample-based applications. Others map server list
 * entries to the view's module and dependency records, and match modules against the application's
 * front-office and back-office keys. The last starts a guided tour for applications recorded as
 * sample-based in user settings.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ApplicationDependency = ServiceStudio.View.ApplicationDependency;

namespace ServiceStudio.Presenter;

internal partial class ServerPagePresenter : IServerPagePresenter, ITopLevelPresenter, IContext, IBaseTopLevelPresenterWithPublishSupport, IBaseTopLevelPresenter, ICommandTarget, IBasePresenter, ICustomTelemetryProvider, IDisposable, ITelemetryInteractionProvider
{
    internal partial class ApplicationDetailsPresenter : IApplicationDetailsPresenter, IServerPageListPresenter, IBasePresenter, IDisposable
    {
        #region IApplicationDetailsPresenter Members

        /// <summary>
        /// Null or empty names come back unchanged. The name is only rewritten when the
        /// sample-app-template feature flag is on and the application is sample-based. Every match
        /// of a resource-defined pattern is removed. If the remainder equals one resource string, a
        /// different resource string replaces it; otherwise the stripped name is returned.
        /// </summary>
        private string SanitizeApplicationName(string applicationName) {
            if (!string.IsNullOrEmpty(applicationName)) {
                if (FeaturesProvider.Values.PGE_ScreenTemplatesUseSampleAppTemplates && IsSampleBasedApplication) {
                    var regex = new Regex(StringResources.LookupString(94734));
                    applicationName = regex.Replace(applicationName, string.Empty);
                    if (applicationName.Equals(StringResources.LookupString(94749))) {
                        return StringResources.LookupString(94760);
                    }
                }
            }
            return applicationName;
        }

        private string GetApplicationKey() {
            // Returns null instead of throwing when ApplicationInfo is not set.
            return ApplicationInfo?.Key.ToString();
        }

        private ApplicationModule ToApplicationModule(ApplicationOrModuleListEntry module) {
            // Copies the entry field by field and maps each action through MapActionType. Actions
            // must not be null, because Select throws on a null source.
            return new ApplicationModule()
                             {
                                 key = module.Key.ToString(), 
                                 name = module.Name, 
                                 description = module.Description,
                                 isHome = module.IsHome,
                                 isPublished = module.IsPublished,
                                 status = module.Status,
                                 extraInfo = module.ExtraInfo,
                                 state = module.State,
                                 stateMessage = module.StateMessages,
                                 type = module.Type,
                                 isReadOnly = module.IsReadOnly,
                                 actions = module.Actions.Select(MapActionType).ToArray()
                             };
        }

        private ApplicationDependency ToApplicationDependency(
            ApplicationOrModuleListEntry dependency) {
            // The view receives the key as a string. The icon byte checksum is passed as
            // iconGeneration.
            return new ApplicationDependency()
                         {
                             appKey = dependency.Key.ToString(), 
                             name = dependency.Name, description = dependency.Description,
                             icon = dependency.Icon.ConvertToViewIcon((object)dependency.ApplicationInfo ?? dependency, this.applicationDetailsView),
                             kind = GetApplicationKind(dependency), 
                             iconGeneration = dependency.Icon.ByteChecksum,
                             hasIcon = dependency.Icon != Icon.Empty
                         };
        }

        private bool IsFrontOfficeModule(ModuleInfo m) {
            return m.Key == ApplicationInfo.FrontOfficeESpaceKey;
        }

        private bool IsBackOfficeModule(ModuleInfo m) {
            return m.Key == ApplicationInfo.BackOfficeESpaceKey;
        }

        private bool MatchesFrontOfficeKey(ModuleInfo espace) {
            // Performs the same comparison as IsFrontOfficeModule.
            return espace.Key == ApplicationInfo.FrontOfficeESpaceKey;
        }

        private void StartSampleAppWalkthrough() {
            // Settings store keys as GUID strings, so the key is converted with AsGuid before the
            // lookup. Applications not in that list get no tour.
            if (Settings.Instance.SampleBasedApplicationsAppKeys.Contains(this.ApplicationInfo.Key.AsGuid.ToString())) {
                GuidedTourControllerWrapper.Instance.StartGuidedTour(topLevelPresenter, default(GuidedTourType), null);
                // The seen flag is set after the tour starts, not after it finishes.
                Settings.Instance.HasSeenSampleAppWalkthrough = true;
            }
        }

        #endregion
    }
}
