/*
 * Creates, edits, deletes and publishes applications, and creates and moves the modules inside
 * them, on behalf of the IDE's server page. The command classes near the top only check whether
 * they may run and pick the module kind. Their work goes through NewApplicationModule, which names
 * the module and hands off to CreateApplicationModule for a blank module or CloneApplicationModule
 * for one copied from a template. Every server call goes through ServerCommunicationsProvider.
 * CommunicationException is turned into a platform message instead of being thrown. Long calls run
 * inside DoVerySlowOperation. Protected-module settings decide whether service applications can be
 * touched at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using C5;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Model;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.View;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using Image = ServiceStudio.Model.Image;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter.Commands
{
    public static class ApplicationCommands
    {
        /// <summary>
        /// True for the applications the platform ships as services (system applications), which
        /// the user may only change when protected modules are allowed.
        /// </summary>
        internal static bool IsService(this ObjectKey applicationKey)
        {
            return BridaNia.RuntimeCommon.Constants.IsSystemApplication(applicationKey);
        }

        /// <summary>
        /// Name of the flow that SelectMainFlowAsObjectInEdition opens by default in a module that
        /// has no front-office template.
        /// </summary>
        const string MainFlow = "MainFlow";
        const string FetchingApplicationsMessage = "Fetching applications...";
        const string ApplicationElementName = "application";
        const string SearchApplicationPlaceholder = "Search application name";
        const string ApplicationsElementName = "applications";
        const string MoveActionLabel = "Move";
        const string SelectModuleInstructions = "Select the module to add the dependency";
        const string SearchModulePlaceholder = "Search module's name";
        const string ModulesElementName = "modules";
        const string OpenActionLabel = "Open";
        const string CreatingApplicationModuleMessage = "Creating Application Module...";
        const string CreatingApplicationMessage = "Creating Application";

        /// <summary>
        /// Kinds whose new modules may open on their MainFlow. SelectMainFlowAsObjectInEdition
        /// leaves the object in edition alone for any other kind.
        /// </summary>
        private static readonly SegmentationKind[] KindsWithMainFlow = new SegmentationKind[] { SegmentationKind.SimpleTablet, SegmentationKind.Core, SegmentationKind.ReactiveWeb };

        #region New Application Module

        /// <summary>
        /// Generic base for the "new module" commands; each concrete command passes itself as the
        /// type argument. Subclasses override IsBlankModule, AllowSpecialCases and GetNewESpaceKind
        /// to choose between cloning a template and creating a blank module, and which kind the
        /// module gets.
        /// </summary>
        [Command(InteractionType.App,
        Icon = "ServiceStudio.Presenter/Images/New.ico", BypassCommandExecutionLogic = true)]
        public abstract class NewApplicationModuleCommand<ConcreteCommandType> : AutoRegistryCommand<ConcreteCommandType, IAggregatorPresenter, AnyRuntimeApplier>
            where ConcreteCommandType : NewApplicationModuleCommand<ConcreteCommandType>, new()
        {
            /// <summary>
            /// False makes NewApplicationModule clone the template or front-office module; true
            /// makes it build an empty module.
            /// </summary>
            protected virtual bool IsBlankModule
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// When true, InnerCanExecute returns true under unit tests with protected modules
            /// allowed, even with no active application.
            /// </summary>
            protected virtual bool AllowSpecialCases
            {
                get { return false; }
            }

            /// <summary>
            /// Puts the active application's name into the menu label when there is one, so "Sales"
            /// gives "New Sales _Module". With no server page, no application info or an empty
            /// name, the label is "New Module".
            /// </summary>
            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                var currentServerPagePresenter = GetActiveServerPagePresenter(target);
                if (currentServerPagePresenter != null &&
                    currentServerPagePresenter.ActiveApplicationInfo != null &&
                    !currentServerPagePresenter.ActiveApplicationInfo.Name.IsEmpty()
                    )
                    return "New " + currentServerPagePresenter.ActiveApplicationInfo.Name + " _Module";

                return "New Module";
            }

            /// <summary>
            /// Outside the test shortcut, needs a server page with an active application that has a
            /// key. A service application also needs protected modules allowed for that key.
            /// </summary>
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                //Only on tests scenarios a null target can be provided
                if (AllowSpecialCases && ServiceStudio.Runtime.Instance.RunningUnitTests &&
                    UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(null))
                    return true;

                var currentServerPagePresenter = GetActiveServerPagePresenter(target);
                return currentServerPagePresenter != null &&
                    currentServerPagePresenter.ActiveApplicationInfo?.Key != null &&
                    (!currentServerPagePresenter.ActiveApplicationInfo.Key.IsService() || UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(currentServerPagePresenter.ActiveApplicationInfo.Key));
            }

            /// <summary>
            /// The kind is chosen first so subclasses can force Service or Library whatever the
            /// active application's kind is.
            /// </summary>
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                var ESpaceKind = GetNewESpaceKind(target);
                return NewApplicationModule(target, IsBlankModule, ESpaceKind);
            }

            /// <summary>
            /// Default kind is the active application's own kind. This reads ApplicationKind.Value,
            /// so it relies on the kind being set.
            /// </summary>
            protected virtual SegmentationKind GetNewESpaceKind(IAggregatorPresenter target)
            {
                return GetActiveServerPagePresenter(target).ActiveApplicationInfo.ApplicationKind.Value;
            }
        }

        /// <summary>
        /// Plain "new module": not blank, so the module is cloned from the template or front-office
        /// module and takes the application's kind.
        /// </summary>
        [Command(InteractionType.App,
       Icon = "ServiceStudio.Presenter/Images/New.ico", BypassCommandExecutionLogic = true, IsRecordable = false)]
        public class NewModule : NewApplicationModuleCommand<NewModule>
        {
        }
        /// <summary>
        /// Blank module of the application's kind. Also allows the unit-test shortcut in
        /// InnerCanExecute.
        /// </summary>
        public class NewBlankModule : NewApplicationModuleCommand<NewBlankModule>
        {
            protected override bool IsBlankModule
            {
                get
                {
                    return true;
                }
            }

            protected override bool AllowSpecialCases
            {
                get { return true; }
            }
        }

        /// <summary>
        /// Blank module whose kind is always Service, whatever kind the active application has.
        /// </summary>
        public class NewServiceBlankModule : NewApplicationModuleCommand<NewServiceBlankModule>
        {
            protected override bool IsBlankModule
            {
                get
                {
                    return true;
                }
            }

            protected override bool AllowSpecialCases
            {
                get { return true; }
            }

            protected override SegmentationKind GetNewESpaceKind(IAggregatorPresenter target)
            {
                return SegmentationKind.Service;
            }
        }

        /// <summary>
        /// Blank Library module, which adds feature checks to the base conditions.
        /// </summary>
        public class NewLibraryModule : NewApplicationModuleCommand<NewLibraryModule>
        {
            protected override bool IsBlankModule
            {
                get
                {
                    return true;
                }
            }

            protected override bool AllowSpecialCases
            {
                get { return true; }
            }

            /// <summary>
            /// Runs the base check, then needs the library-module and cross-device features to be
            /// available. The active application must also have a kind that IsNewRuntime accepts,
            /// so applications with no kind are refused.
            /// </summary>
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                var currentServerPagePresenter = GetActiveServerPagePresenter(target);
                return base.InnerCanExecute(target) &&
                    ModelFeatures.ModelFeatures.LibraryModules.CanBeUsedInServerAndServiceStudio(target) &&
                    ModelFeatures.ModelFeatures.CrossDeviceKind.CanBeUsedInServiceStudio(target) &&
                    currentServerPagePresenter != null && currentServerPagePresenter.ActiveApplicationInfo != null &&
                    currentServerPagePresenter.ActiveApplicationInfo.ApplicationKind.HasValue &&
                    currentServerPagePresenter.ActiveApplicationInfo.ApplicationKind.Value.IsNewRuntime();
            }

            protected override SegmentationKind GetNewESpaceKind(IAggregatorPresenter target)
            {
                return SegmentationKind.Library;
            }
        }

        #endregion New Application Module

        #region New Application

        /// <summary>
        /// Opens the application creation wizard; only offered while the server page shows no
        /// active application.
        /// </summary>
        [Command(InteractionType.App, "_Application", "ServiceStudio.Presenter/Images/New.ico"
            , ParentDisplayName = "_New"
            , ParentIcon = "ServiceStudio.Presenter/Images/New.ico",
            ShortcutKey = ShortcutKey.ControlShiftA,
            BypassCommandExecutionLogic = true)]
        public sealed class NewApplication : AutoRegistryCommand<NewApplication, IAggregatorPresenter>
        {

            /// <summary>
            /// Under unit tests with protected modules allowed, skips the lookup so a null target
            /// is accepted. Otherwise the server page must exist and ActiveApplicationInfo must be
            /// null.
            /// </summary>
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                //Only on tests scenarios a null target can be provided
                if (ServiceStudio.Runtime.Instance.RunningUnitTests &&
                    UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(null))
                    return true;

                var currentServerPagePresenter = target.GetOwnerAggregatorWindow().ServerPagePresenter;
                return currentServerPagePresenter != null && currentServerPagePresenter.ActiveApplicationInfo == null;
            }

            /// <summary>
            /// The wizard does the creation itself, so the command returns no result to select.
            /// </summary>
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                target.GetOwnerAggregatorWindow().ServerPagePresenter.ShowApplicationCreationWizard();
                return null;
            }

        }

        #endregion New Application

        /// <summary>
        /// Runs a server call and gives back its result. On CommunicationException it shows the
        /// platform server message and returns default(T), which is false for the bool calls in
        /// this class, so callers cannot tell a refusal from a connection error.
        /// </summary>
        private static T ExecuteActionAndreturnIfSuccessful<T>(ITopLevelPresenter topLevelPresenter, Func<T> action)
        {
            try
            {
                return action();
            }
            catch (CommunicationException x)
            {
                Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter,
                    x.ToMessageDefinition(topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo));
                return default(T);
            }
        }

        /// <summary>
        /// Like ExecuteActionAndreturnIfSuccessful, but on CommunicationException it shows the
        /// message and also returns the same MessageDefinition. A failed call therefore gives a
        /// non-null result, and a null result means success.
        /// </summary>
        private static MessageDefinition executeMethodAndReturnMessage(ITopLevelPresenter topLevelPresenter, Func<ServerCommunicationsProvider, MessageDefinition> method)
        {
            try
            {
                return method(topLevelPresenter.ServerCommunicationsProvider);
            }
            catch (CommunicationException x)
            {
                Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter,
                    x.ToMessageDefinition(topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo));
                return x.ToMessageDefinition(topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo);
            }
        }

        /// <summary>
        /// Requires a login before calling the server. The server call reports success by returning
        /// true, which is mapped to null. Failure is mapped to the message it put out.
        /// </summary>
        private static MessageDefinition CreateOrUpdateApplication(ITopLevelPresenter topLevelPresenter, bool isEdition, ServerCommunications.API.ApplicationInfo applicationInfo)
        {
            topLevelPresenter.ServerCommunicationsProvider.MustBeLoggedIn();

            return executeMethodAndReturnMessage(topLevelPresenter, serverCommunicationsProvider =>
                serverCommunicationsProvider.ApplicationManagementService.CreateOrUpdateApplication(applicationInfo, out BridaNia.Communication.IMessage msg) ? null : msg.MessageDefinition);
        }

        /// <summary>
        /// Maps the plugin editor's application info to the server API shape. When AppKey does not
        /// parse to a key, a fresh key is made. IsNewApp is true exactly when AppKey is null or
        /// empty. The module list always starts empty.
        /// </summary>
        public static ServiceStudio.ServerCommunications.API.ApplicationInfo ConvertToAPIApplicationInfo(ServiceStudio.PluginAPI.Editors.ApplicationInfo appInfo)
        {
            return new ServiceStudio.ServerCommunications.API.ApplicationInfo()
            {
                Key = ObjectKey.Parse(appInfo.AppKey) ?? ObjectKey.NewKey(),
                TemplateKey = ObjectKey.Parse(appInfo.TemplateKey),
                ApplicationKind = appInfo.ApplicationKind.AsSegmentationKind(),
                Name = appInfo.Name,
                Description = appInfo.Description,
                PrimaryColor = appInfo.PrimaryColor,
                Icon = appInfo.Icon,
                Modules = new List<ServerCommunications.API.ModuleInfo>(),
                IsNewApp = appInfo.AppKey.IsNullOrEmpty()
            };
        }

        /// <summary>
        /// Builds the server info from loose fields with a freshly generated key, then uses the
        /// overload below.
        /// </summary>
        public static MessageDefinition CreateApplicationFromDetails(ITopLevelPresenter aggregator, SegmentationKind kind, out ObjectKey appKey, string applicationName, string applicationDescription, byte[] icon, string color, ObjectKey templateKey)
        {
            ServerCommunications.API.ApplicationInfo appInfo = new ServerCommunications.API.ApplicationInfo()
            {
                Key = ObjectKey.NewKey(),
                Name = applicationName,
                Description = applicationDescription,
                Icon = icon,
                PrimaryColor = color,
                TemplateKey = templateKey,
                ApplicationKind = kind
            };
            return CreateApplicationFromDetails(aggregator, appInfo, out appKey);
        }

        /// <summary>
        /// appKey stays null unless the server call succeeds. Then it is the key that was generated
        /// for appInfo, and creation is tracked in telemetry. The returned message is null on
        /// success and the error message otherwise.
        /// </summary>
        public static MessageDefinition CreateApplicationFromDetails(ITopLevelPresenter aggregator, ServerCommunications.API.ApplicationInfo appInfo, out ObjectKey appKey)
        {
            appKey = null;

            MessageDefinition msg = Runtime.Instance.DoVerySlowOperation(aggregator, PresenterStrings.ServerPage_CreateApplication,
                () => CreateOrUpdateApplication(aggregator, false, appInfo), VerySlowOperationId.CreateApp);

            if (msg == null)
            {
                // success creating app
                appKey = appInfo.Key;
                ApplicationTelemetry.TrackApplicationCreated(appInfo);
            }

            return msg;
        }

        /// <summary>
        /// The front-office and back-office flags come only from whether the passed info holds
        /// those module keys. Editing a service application without protected-module permission
        /// throws instead of calling the server.
        /// </summary>
        public static MessageDefinition EditApplication(ITopLevelPresenter topLevelPresenter, ServerCommunications.API.ApplicationInfo applicationInfo, out bool hasFrontOffice, out bool hasBackOffice)
        {
            hasFrontOffice = applicationInfo.FrontOfficeESpaceKey != null;
            hasBackOffice = applicationInfo.BackOfficeESpaceKey != null;

            if (applicationInfo.Key.IsService() && !UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(applicationInfo.Key))
                throw new InvalidOperationException("Editing services is not supported");

            return CreateOrUpdateApplication(topLevelPresenter, true, applicationInfo);
        }

        /// <summary>
        /// Deletes in two server passes. The first pass, with challengeForPending true, only asks
        /// which modules would be removed along with their dependencies and which would be kept.
        /// The user is asked to confirm only when some modules stay behind. The second pass deletes
        /// for real. Returns false on any failure or a cancel.
        /// </summary>
        public static bool DeleteApplication(ITopLevelPresenter topLevelPresenter, ObjectKey appKey, string appName)
        {
            topLevelPresenter.ServerCommunicationsProvider.MustBeLoggedIn();

            IEnumerable<string> modulesToDeleteAlongMyDependencies, modulesToKeepButMyDependencies;
            // A failed first pass has already shown its message inside the private overload.
            if (!DeleteApplication(topLevelPresenter, appKey, appName, true, out modulesToDeleteAlongMyDependencies, out modulesToKeepButMyDependencies))
            {
                return false;
            }

            MessageDefinition question = null;

            // No question is asked when no module would be kept; the deletion then goes ahead
            // without confirmation.
            if (!modulesToKeepButMyDependencies.IsEmpty())
            {
                if (modulesToDeleteAlongMyDependencies.IsEmpty())
                {
                    question = MessageDefinition.GetMessage(PresenterMessageId.ServerPage_DeleteAppWithModulesQuestion, appName);
                }
                else
                {
                    // The third argument depends on how many dependent modules go too. With one it
                    // is empty. With two it wraps the second name in looked-up text. With four it
                    // reads " and another 3 other modules", since the first name is already the
                    // second argument.
                    question = MessageDefinition.GetMessage(
                        PresenterMessageId.ServerPage_DeleteAppWithModulesAndDepsQuestion,
                        appName,
                        modulesToDeleteAlongMyDependencies.First(),
                        modulesToDeleteAlongMyDependencies.Count() == 1 ? "" :
                        modulesToDeleteAlongMyDependencies.Count() == 2 ?
                        StringResources.LookupString(236663) + modulesToDeleteAlongMyDependencies.Second() + StringResources.LookupString(236680) :
                        " and another " + (modulesToDeleteAlongMyDependencies.Count() - 1).ToString() + " other modules");
                }
            }

            // The module list is added only when a question exists and more than one module is
            // to be deleted.
            if (question != null && modulesToDeleteAlongMyDependencies.Count() > 1)
            {
                // Example: deleting "Sales" that takes "A" and "B" appends "- A" and "- B" on
                // separate lines under the heading.
                question.ExtraInfo += "\n\nModules (including dependencies) that will also be deleted:\n" +
                    modulesToDeleteAlongMyDependencies.Select(x => "- " + x).StrCat("\n");
            }

            // Only Cancel stops the deletion; any other answer continues to the real delete.
            if (question != null && ServiceStudio.Runtime.Instance.ShowMessage(topLevelPresenter, question) == ShowMessageResult.Cancel)
            {
                return false;
            }

            // The out lists are replaced by the second pass's lists, and those are what telemetry
            // records.
            bool deleted = DeleteApplication(topLevelPresenter, appKey, appName, false, out modulesToDeleteAlongMyDependencies, out modulesToKeepButMyDependencies);
            if (deleted)
            {
                ApplicationTelemetry.TrackApplicationDeleted(appKey, appName, modulesToDeleteAlongMyDependencies, modulesToKeepButMyDependencies);
            }

            return deleted;
        }

        /// <summary>
        /// A service application without protected-module permission is refused at once with empty
        /// lists. The caller then returns false without showing anything.
        /// </summary>
        private static bool DeleteApplication(ITopLevelPresenter topLevelPresenter, ObjectKey appKey, string appName, bool challengeForPending, out IEnumerable<string> modulesToDeleteAlongMyDependencies, out IEnumerable<string> modulesToKeepButMyDependencies)
        {
            if (appKey.IsService() && !UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(appKey))
            {
                modulesToDeleteAlongMyDependencies = modulesToKeepButMyDependencies = new string[0];
                return false;
            }

            bool failed = false;
            IEnumerable<string> innerModulesToDeleteAlongMyDependencies = null, innerModulesToKeepButMyDependencies = null;
            // The progress text differs between the checking pass and the deleting pass; both wrap
            // the application name in looked-up strings.
            string operationMessage = challengeForPending
                ? StringResources.LookupString(236787) + appName + StringResources.LookupString(237327)
                : StringResources.LookupString(236768) + appName + StringResources.LookupString(236797);

            // The lambda cannot assign out parameters, so it writes to the locals and failed,
            // which are copied out after the slow operation returns.
            RuntimeImplementation.DoVerySlowOperation(topLevelPresenter, operationMessage, () =>
            {
                try
                {
                    IEnumerable<BridaNia.Communication.IMessage> eSpacesWithIsAreDependentReferencedESpaces;
                    if (!topLevelPresenter.ServerCommunicationsProvider.DeleteApplication(appKey, challengeForPending,
                        out eSpacesWithIsAreDependentReferencedESpaces, out innerModulesToDeleteAlongMyDependencies,
                        out innerModulesToKeepButMyDependencies))
                    {
                        // When the server refuses, only the first error-type message from the
                        // returned list is shown.
                        BridaNia.Communication.IMessage msg = eSpacesWithIsAreDependentReferencedESpaces.FirstOrDefault(mAux => mAux.Type == BridaNia.RuntimeCommon.MessageType.Error);
                        Runtime.Instance.ShowMessage(topLevelPresenter, msg.MessageDefinition);
                        failed = true;
                    }
                }
                catch (CommunicationException x)
                {
                    Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter,
                        x.ToMessageDefinition(topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo));
                    failed = true;
                }
            }, VerySlowOperationId.DeleteApp);

            // If the server call threw, the inner lists are still null, so callers get null lists
            // along with a false result.
            modulesToDeleteAlongMyDependencies = innerModulesToDeleteAlongMyDependencies;
            modulesToKeepButMyDependencies = innerModulesToKeepButMyDependencies;

            return !failed;
        }

        /// <summary>
        /// Lists the applications a module may move to, sorted by name. The current application and
        /// the Others application are always left out. System and service applications are left out
        /// unless protected modules are allowed for that key.
        /// </summary>
        internal static IOrderedEnumerable<ServerCommunications.API.ApplicationInfo> GetFilteredApplications(ITopLevelPresenter topLevelPresenter, ObjectKey currentAppKey, ModuleKind moduleKind, SegmentationKind eSpaceKind)
        {
            // Kind filter. A Library module can only go to applications whose kind is set and
            // IsNewRuntime. A LibraryModule entry or a Service module can go anywhere. Any other
            // module needs an application of exactly its own kind, so applications with no kind
            // are excluded.
            Func<ServerCommunications.API.ApplicationInfo, bool> lastFilter = x =>
            {
                var eSpaceIsLibrary = eSpaceKind.IsLibrary();
                if (eSpaceIsLibrary)
                {
                    if (!x.ApplicationKind.HasValue)
                        return false;
                    return x.ApplicationKind.Value.IsNewRuntime();
                }

                if (moduleKind == ModuleKind.LibraryModule || eSpaceKind == SegmentationKind.Service)
                    return true;

                return eSpaceKind == x.ApplicationKind;
            };

            return topLevelPresenter.ServerCommunicationsProvider.ApplicationManagementService.ListApplications().Where(x => x.Key != currentAppKey && x.Key != Constants.OthersApplicationKey && (UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(x.Key) || (!Constants.IsSystemApplication(x.Key) && !x.Key.IsService()))).Where(lastFilter).OrderBy(x => x.Name);
        }

        /// <summary>
        /// Lets the user pick a target application, warns when the move empties a normal
        /// application, then performs it. destinationApplication stays null when the picker is
        /// cancelled or the warning is declined.
        /// </summary>
        public static bool MoveModuleToApplication(ITopLevelPresenter topLevelPresenter, string currentAppName, ObjectKey currentAppKey, string moduleName, ObjectKey moduleKey, ModuleKind moduleKind, SegmentationKind eSpaceKind, bool isLastNonPendingModuleInApplication, out BridaNia.Communication.IMessage msg, out ServerCommunications.API.ApplicationInfo destinationApplication, out bool lastModuleMoved)
        {
            msg = null;
            lastModuleMoved = false;
            destinationApplication = null;
            ServerCommunications.API.ApplicationInfo chosenApplication = null;

            if (ShowTargetApplicationDialog(topLevelPresenter, currentAppKey, moduleName, moduleKind, eSpaceKind,
                selectedApplication => chosenApplication = selectedApplication))
            {
                // Pending modules do not count toward emptying the source, so moving one never
                // shows the warning.
                bool isPendingModule = GetActiveServerPagePresenter(topLevelPresenter).IsPendingModule(currentAppKey, moduleKey);
                lastModuleMoved = isPendingModule == false && isLastNonPendingModuleInApplication;
                // The warning is skipped for service applications and for the Others application,
                // even when the last module leaves them.
                if (lastModuleMoved && !currentAppKey.IsService() && currentAppKey != Constants.OthersApplicationKey)
                {
                    if (Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.Apps_ForeverAloneGoesAway, currentAppName) != ShowMessageResult.Ok)
                    {
                        return false;
                    }
                }

                destinationApplication = chosenApplication;
                return ApplyModuleMove(topLevelPresenter, currentAppName, currentAppKey, moduleKey, destinationApplication.Name, destinationApplication.Key, moduleKind, out msg);
            }

            return false;
        }

        /// <summary>
        /// Fetches the filtered applications under a progress dialog and shows them in a searchable
        /// picker. selectApplication is called only when the user picks an entry, and then the
        /// method returns true.
        /// </summary>
        public static bool ShowTargetApplicationDialog(ITopLevelPresenter topLevelPresenter, ObjectKey currentAppKey, string moduleName, ModuleKind moduleKind, SegmentationKind eSpaceKind, Action<ServiceStudio.ServerCommunications.API.ApplicationInfo> selectApplication)
        {
            var resultApplications = Runtime.Instance.DoVerySlowOperation(topLevelPresenter, PresenterStrings.ServerPage_ListingAvailableApps, () =>
            {
                return GetFilteredApplications(topLevelPresenter, currentAppKey, moduleKind, eSpaceKind);
            }, VerySlowOperationId.ServerPage_ListAvailableApps);

            string title = PresenterStrings.ServerPage_MoveModuleToAppDialogTitle;
            // The subtitle uses the module's kind label only for end-user kinds, as built in
            // MoveModuleToAppDialogInstructions.
            string subtitle = MoveModuleToAppDialogInstructions(moduleName, eSpaceKind.IsEndUser(), eSpaceKind.DisplayName().ToLabel());
            var elements = PickerElementExtensions.ToApplicationPickerElements(resultApplications, x => GetApplicationLabel(x.Name));

            var result = ItemsPickerProvider.PickElement(topLevelPresenter, title, subtitle, elements, null, PresenterStrings.ServerPage_MoveModuleToAppDialogSearchPlaceholder, TreeType.NoImage,
                false, false, false, null, null, PresenterStrings.ServerPage_MultiKindApplications, 0,
                x => StringResources.LookupString(235848));

            if (result != null)
            {
                selectApplication((ServerCommunications.API.ApplicationInfo)result.Value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the given entries in a picker. On a pick, destinationModule is the chosen entry
        /// and the result is true. On cancel it is null and the result is false.
        /// </summary>
        public static bool OpenAddRemovePicker(ITopLevelPresenter topLevelPresenter, System.Collections.Generic.IList<ApplicationOrModuleListEntry> modules, out ApplicationOrModuleListEntry destinationModule)
        {
            string title = PresenterStrings.AddRemoveModulesPicker_TopTitle;
            var elements = PickerElementExtensions.ToApplicationOrModulePickerElements(modules, x => GetModuleLabel(x.Name));
            var result = ItemsPickerProvider.PickElement(topLevelPresenter, title, PresenterStrings.AddRemoveModulesPicker_Instructions, elements, null,
                PresenterStrings.AddRemoveModulesPicker_SearchPlaceholder, TreeType.NoImage, false, false, false, null, null, PresenterStrings.AddRemoveModulesPicker_MultiNameDescription, 0,
                x => StringResources.LookupString(235843));

            if (result != null)
            {
                destinationModule = (ApplicationOrModuleListEntry)result.Value;
                return true;
            }

            destinationModule = null;
            return false;
        }

        /// <summary>
        /// Moves a module and then refreshes every open editor. A pending module is moved only in
        /// the server page's local state. A null source key counts as moved without a server call.
        /// Otherwise the server move must succeed.
        /// </summary>
        [DoNotObfuscate]
        internal static bool ApplyModuleMove(ITopLevelPresenter topLevelPresenter, string fromAppName, ObjectKey fromAppKey, ObjectKey moduleKey, string toAppName, ObjectKey toAppKey, ModuleKind moduleKind, out BridaNia.Communication.IMessage msg)
        {
            msg = null;
            IServerPagePresenter currentPresenter = GetActiveServerPagePresenter(topLevelPresenter);
            bool moved = false;

            if (currentPresenter.IsPendingModule(fromAppKey, moduleKey))
            {
                currentPresenter.MovePendingModule(fromAppKey, toAppKey, toAppName, moduleKey);
                moved = true;
            }
            else if (fromAppKey == null || MoveModuleBetweenApps(topLevelPresenter, fromAppKey, toAppKey, moduleKey, moduleKind, out msg))
            {
                moved = true;
            }

            if (!moved)
            {
                return false;
            }

            // Any open editor showing the moved module gets the new owner application name and key
            // for publishing. Every aggregator releases its resources, not only the one that shows
            // the module.
            foreach (IAggregatorPresenter aggregator in RuntimeImplementation.Instance.Aggregators)
            {
                if (aggregator.ActiveESpace?.Key == moduleKey)
                {
                    ((IBaseTopLevelPresenterWithPublishSupport)aggregator).PublishInfoProvider.OwnerApplicationName = toAppName;
                    ((IBaseTopLevelPresenterWithPublishSupport)aggregator).PublishInfoProvider.OwnerApplicationKey = toAppKey;
                }
                aggregator.ReleaseResources();
            }

            return true;
        }

        /// <summary>
        /// Refuses a protected service source application without a message. A pending module is
        /// only dropped from local pending state and no server call is made. Otherwise the server
        /// move runs, and a communication error becomes false after its message is shown.
        /// </summary>
        public static bool MoveModuleBetweenApps(ITopLevelPresenter topLevelPresenter, ObjectKey fromAppKey,
            ObjectKey toAppKey, ObjectKey moduleKey, ModuleKind moduleKind, out BridaNia.Communication.IMessage msg)
        {
            if (fromAppKey.IsService() && !UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(fromAppKey))
            {
                msg = null;
                return false;
            }

            IServerPagePresenter currentPresenter = GetActiveServerPagePresenter(topLevelPresenter);

            if (currentPresenter.IsPendingModule(fromAppKey, moduleKey))
            {
                currentPresenter.RemovePendingModule(fromAppKey, moduleKey);
                msg = null;
                return true;
            }

            BridaNia.Communication.IMessage theMsg = null;
            bool result = ExecuteActionAndreturnIfSuccessful(topLevelPresenter, () => topLevelPresenter.ServerCommunicationsProvider.MoveModuleBetweenApps(fromAppKey, toAppKey,
                moduleKind, moduleKey, out theMsg));
            // theMsg is copied after the call because the lambda cannot assign the out parameter.
            // It stays null if the call threw.
            msg = theMsg;

            return result;
        }

        /// <summary>
        /// Builds the module through ESpaceLoader, which may swap in a different aggregator through
        /// the ref parameter. Everything after the load, the owner application and the telemetry,
        /// applies to that possibly new aggregator, which is also returned through
        /// moduleAggregator.
        /// </summary>
        private static ESpace CreateNewModuleESpace(IAggregatorPresenter aggregator, ServerCommunications.API.ApplicationInfo appInfo, string moduleName, bool isBlankModule, SegmentationKind eSpaceKind, out IAggregatorPresenter moduleAggregator)
        {
            string applicationDescription = appInfo.Description;
            ESpace eSpace;

            // Blank modules use the application's icon. Cloned modules are based on the
            // application's front-office module and keep its primary color and description.
            if (isBlankModule)
            {
                eSpace = ESpaceLoader.OpenNewESpaceFromCallback(ref aggregator,
                    () => CreateApplicationModule(aggregator, appInfo.Key, appInfo.Name, appInfo.IsIsolated, appInfo.TemplateKey, moduleName, eSpaceKind, true, appInfo.Icon, ""),
                    !UserSettings.Settings.Instance.AllowMultipleESpaces);
            }
            else
            {
                eSpace = ESpaceLoader.OpenNewESpaceFromCallback(ref aggregator,
                    () => CloneApplicationModule(aggregator, appInfo.Key, appInfo.Name, appInfo.FrontOfficeESpaceKey, appInfo.TemplateKey, moduleName, appInfo.PrimaryColor, eSpaceKind, appInfo.Icon, applicationDescription),
                    !UserSettings.Settings.Instance.AllowMultipleESpaces);
            }

            ((IBaseTopLevelPresenterWithPublishSupport)aggregator).PublishInfoProvider.OwnerApplicationName = appInfo.Name;
            ((IBaseTopLevelPresenterWithPublishSupport)aggregator).PublishInfoProvider.OwnerApplicationKey = appInfo.Key;

            // System event with the new module's name and kind and the application's name and
            // kind. ApplicationTelemetry below records the same creation separately.
            Telemetry.SSTelemetry.SystemEvent.Create(StringResources.LookupString(237531), null, new ITelemetryParameters[]
            {
                new TelemetryParameters()
                {
                    { StringResources.LookupString(237532), eSpace.Name },
                    { StringResources.LookupString(237527), eSpace.ESpaceType },
                    { StringResources.LookupString(237548), appInfo.Name },
                    { StringResources.LookupString(237540), appInfo.ApplicationKind }
                }
            });

            ApplicationTelemetry.TrackModuleCreated(appInfo.Name, appInfo.Key, appInfo.FrontOfficeESpaceKey, appInfo.ApplicationKind, eSpace.Name, eSpace.Key, eSpace.ESpaceType);

            moduleAggregator = aggregator;
            return eSpace;
        }

        /// <summary>
        /// Gives the module with moduleKey to one of two callbacks. An eSpace already loaded in
        /// memory is preferred. Otherwise the key is looked up as a reference of eSpace, and the
        /// references manager is disposed afterwards. A null key or an unknown reference calls
        /// neither callback.
        /// </summary>
        private static void ResolveESpaceOrReference(IAggregatorPresenter aggregator, ESpace eSpace, ObjectKey moduleKey, Action<ESpace> withLoadedESpace, Action<Reference> withReference)
        {
            if (moduleKey == null)
                return;

            var selectedESpace = ESpaceInstances.LoadedESpaces.FirstOrDefault(espc => espc.Key == moduleKey);
            if (selectedESpace != null)
            {
                withLoadedESpace(selectedESpace);
                return;
            }

            using (var referencesManager = new ReferencesManager(aggregator, eSpace))
            {
                var reference = referencesManager.LoadReferenceByKey(moduleKey);
                if (reference != null)
                {
                    withReference(reference);
                }
            }
        }

        /// <summary>
        /// Only a public, top-level referenceable handler is copied; the target gets a reference to
        /// it rather than a copy.
        /// </summary>
        private static void CopyGlobalErrorHandler(ESpace sourceESpace, ESpace targetESpace)
        {
            IExceptionHandler errorHandler = sourceESpace.GlobalErrorHandler;
            var referenceableHandler = errorHandler as ITopLevelReferenceableElement;
            if (referenceableHandler != null && referenceableHandler.Public)
            {
                var referenceHandler = ModelExtensions.AddAsReferenceToAnotherESpace<ReferenceFlowExceptionHandlingFlow>((IObject)errorHandler, targetESpace);
                targetESpace.GlobalErrorHandler = (IExceptionHandler)referenceHandler;
            }
        }

        /// <summary>
        /// The handler candidates are the non-null exception handlers on the reference's web flows.
        /// When the helper yields null, the target's handler is left unchanged.
        /// </summary>
        private static void CopyReferenceGlobalErrorHandler(Reference reference, ESpace targetESpace)
        {
            var exceptionHandler = reference.ReferenceWebFlows
                .Select(flow => flow.FlowExceptionHandler)
                .Where(handler => handler != null)
                .FirstIfSingleOrDefault();
            if (exceptionHandler != null)
            {
                var referenceHandler = ModelExtensions.AddAsReferenceToAnotherESpace<ReferenceFlowExceptionHandlingFlow>((IObject)exceptionHandler, targetESpace);
                targetESpace.GlobalErrorHandler = (IExceptionHandler)referenceHandler;
            }
        }

        /// <summary>
        /// A theme that is not public or fails its signature check is not copied. Before adding the
        /// theme reference, the target's entities, themes and web flows are deleted, so the cloned
        /// template's own copies give way to the source's.
        /// </summary>
        private static void CopyDefaultTheme(ESpace sourceESpace, ESpace targetESpace)
        {
            ITheme theme = sourceESpace.EffectiveDefaultTheme;
            var referenceableTheme = theme as ITopLevelReferenceableElement;
            if (referenceableTheme == null || !referenceableTheme.Public || !((BridaNia.Model.IObjectSignature)referenceableTheme).IsValid)
                return;

            RemoveEntitiesThemesAndFlows(targetESpace);
            targetESpace.EffectiveDefaultTheme = ModelExtensions.AddAsReferenceToAnotherESpace<ITheme>((IObject)theme, targetESpace);
            UpgradeMenuEntityReferences(targetESpace.EffectiveDefaultTheme.MenuWebBlock, sourceESpace, targetESpace);
        }

        /// <summary>
        /// Copies only when the reference exposes exactly one theme; zero or several leave the
        /// target unchanged.
        /// </summary>
        private static void CopyReferenceDefaultTheme(Reference reference, ESpace targetESpace)
        {
            var referenceThemes = reference.EffectiveReferenceThemes;
            if (referenceThemes.Count() != 1)
                return;

            IReferenceTheme referenceTheme = referenceThemes.First();
            RemoveEntitiesThemesAndFlows(targetESpace);
            targetESpace.EffectiveDefaultTheme = ModelExtensions.AddAsReferenceToAnotherESpace<IReferenceTheme>((IObject)referenceTheme, targetESpace) as ITheme;
            UpgradeMenuEntityReferences(targetESpace.EffectiveDefaultTheme.MenuWebBlock, reference, targetESpace);
        }

        /// <summary>
        /// The menu block's parameters can point to static entities through hidden references. Each
        /// one found is made visible again from the source so the menu keeps working in the new
        /// module. A null menu block does nothing.
        /// </summary>
        private static void UpgradeMenuEntityReferences(IWebBlock menuWebBlock, AbstractObject source, ESpace targetESpace)
        {
            if (menuWebBlock == null)
                return;

            // Collects the distinct hidden static reference entities used as identifier types by
            // the menu block's parameters.
            var hiddenStaticEntities = menuWebBlock.Parameters
                .Select(parameter => ((IObjectWithTypeProperty)parameter).Type)
                .OfType<EntityIdentifierType>()
                .Select(identifierType => identifierType.Parent)
                .OfType<ReferenceEntity>()
                .Where(referenceEntity => referenceEntity.IsStaticEntity && referenceEntity.Hidden)
                .Distinct()
                .ToArray();

            foreach (var referenceEntity in hiddenStaticEntities)
            {
                // From an eSpace source, the hidden reference is upgraded in place, but only when
                // the source has a public entity with the same original key.
                var sourceESpace = source as ESpace;
                if (sourceESpace != null)
                {
                    var entity = sourceESpace.Entities.FirstOrDefault(e => e.Key == referenceEntity.OriginalKey);
                    if (entity != null && entity.Public)
                    {
                        ModelExtensions.UpgradeHiddenReference(referenceEntity, entity, false);
                    }
                    continue;
                }

                var sourceReference = source as Reference;
                if (sourceReference == null)
                    continue;

                // From a reference source, the hidden reference is deleted and the public
                // reference entity with the same original key is added in its place. Entities
                // missing or still hidden in the source are left as they are.
                var publicReferenceEntity = sourceReference.ReferenceEntities.FirstOrDefault(e => e.OriginalKey == referenceEntity.OriginalKey);
                if (publicReferenceEntity == null || publicReferenceEntity.Hidden)
                    continue;

                referenceEntity.Delete();
                ModelExtensions.AddAsReferenceToAnotherESpace<ReferenceEntity>((IObject)publicReferenceEntity, targetESpace);
            }
        }

        /// <summary>
        /// Each collection is copied to an array first because deleting an element changes the live
        /// collection being walked.
        /// </summary>
        private static void RemoveEntitiesThemesAndFlows(ESpace eSpace)
        {
            eSpace.Entities.ToArray().Apply(entity => entity.Delete());
            eSpace.Themes.ToArray().Apply(theme => theme.Delete());
            eSpace.WebFlows.ToArray().Apply(flow => flow.Delete());
        }

        /// <summary>
        /// Creates a blank module for the server version in use. handleNewModule false skips
        /// registering it with the server page and setting the owner name. CloneApplicationModule
        /// uses that when it only needs the blank module as a stream to clone from.
        /// </summary>
        [DoNotObfuscate]
        internal static ESpace CreateApplicationModule(IAggregatorPresenter aggregator, ObjectKey appKey, string appName, bool isIsolated, ObjectKey templateKey, string moduleName, SegmentationKind eSpaceKind, bool handleNewModule = true, byte[] icon = null, string color = "")
        {
            IServerPagePresenter currentPresenter = GetActiveServerPagePresenter(aggregator);
            PlatformServerVersion targetPlatformVersion = aggregator.Aggregator.ServerCommunicationsProvider.GetTargetPlatformVersion();

            ESpace eSpace = CreateBlankModuleESpace(aggregator, appKey, isIsolated, templateKey, moduleName, eSpaceKind, targetPlatformVersion, icon, color);

            if (handleNewModule)
            {
                currentPresenter.HandleNewApplicationModule(appKey, appName, eSpace);

                ((IBaseTopLevelPresenterWithPublishSupport)aggregator).PublishInfoProvider.OwnerApplicationName = appName;
            }

            return eSpace;
        }

        /// <summary>
        /// The user provider eSpace comes from the template, or the default provider pair when the
        /// template gives none. When the target is BridaNia11, the icon is set inside the creation
        /// callback and the app key is passed. Other versions get a null app key and no icon. The
        /// color is always passed on.
        /// </summary>
        [DoNotObfuscate]
        private static ESpace CreateBlankModuleESpace(IAggregatorPresenter aggregator, ObjectKey appKey, bool isIsolated, ObjectKey templateKey, string moduleName, SegmentationKind eSpaceKind, PlatformServerVersion targetPlatformVersion = default(PlatformServerVersion), byte[] icon = null, string color = "")
        {

            Pair<string, ObjectKey> feApp;
            SetAppTemplate(aggregator, templateKey, out feApp);

            return ESpace.Create(moduleName, new UpgradeInfoProvider(aggregator.Aggregator.ServerCommunicationsProvider.Concrete(), null), eSpaceKind, false, (eSpc) =>
            {
                if (feApp != null)
                {
                    eSpc.UserProviderESpaceName = feApp.First;
                    eSpc.UserProviderESpaceKey = feApp.Second;
                }
                eSpc.IsInIsolated = isIsolated;

                // The app key and the icon are passed only when the target server is BridaNia
                // 11.
                if (targetPlatformVersion == PlatformServerVersion.BridaNia11)
                {
                    ChangeESpaceIcon(aggregator.GetPresenterContext(), eSpc, icon);
                }
            }, targetPlatformVersion, targetPlatformVersion == PlatformServerVersion.BridaNia11 ? appKey : null, color);
        }

        /// <summary>
        /// Keeps an object in edition that is already a web flow. Otherwise, for Core, ReactiveWeb
        /// and SimpleTablet, opens the flow named MainFlow. If there is no such flow, the current
        /// object in edition is kept.
        /// </summary>
        private static void SelectMainFlowAsObjectInEdition(ESpace eSpace, SegmentationKind eSpaceKind)
        {
            var objectInEdition = eSpace.ObjectInEdition;
            IWebFlow objectInEditionWebFlow = objectInEdition as IWebFlow;
            if (objectInEditionWebFlow != null)
                return;
            if (!KindsWithMainFlow.Contains(eSpaceKind))
                return;
            switch (eSpaceKind)
            {
                case SegmentationKind.Core:
                    // Core looks in WebFlows; ReactiveWeb and SimpleTablet look in NRWebFlows.
                    if (eSpace.WebFlows.Count > 0)
                        eSpace.ObjectInEdition = eSpace.WebFlows.FirstOrDefault(x => x.Name == MainFlow) ?? objectInEdition;
                    break;
                case SegmentationKind.ReactiveWeb:
                case SegmentationKind.SimpleTablet:
                    if (eSpace.NRWebFlows.Count > 0)
                        eSpace.ObjectInEdition = eSpace.NRWebFlows.FirstOrDefault(x => x.Name == MainFlow) ?? objectInEdition;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clones a template into a new module and registers it with the server page. Some kinds,
        /// or a missing template, fall back to CreateApplicationModule and return that module
        /// directly, so the cloning steps below are skipped. The stream is disposed in the finally
        /// block on every path.
        /// </summary>
        [DoNotObfuscate]
        internal static ESpace CloneApplicationModule(IAggregatorPresenter aggregator, ObjectKey appKey, string appName, ObjectKey frontOfficeESpaceKey, ObjectKey templateKey, string moduleName, string primaryColor, SegmentationKind eSpaceKind, byte[] icon = null, string description = "")
        {
            MemoryStream stm = null;
            try
            {
                if (ServiceStudio.Runtime.Instance.Recorder.IsActive)
                    ServiceStudio.Runtime.Instance.Recorder.RecordNewApplicationModule(appKey, appName, frontOfficeESpaceKey, templateKey, moduleName, eSpaceKind);

                IServerPagePresenter currentPresenter = GetActiveServerPagePresenter(aggregator);

                ServiceStudio.ServerCommunications.API.ApplicationInfo appInfo = currentPresenter.ActiveApplicationInfo;
                ESpace eSpace = null;

                // Read from the server page's active application, not from frontOfficeESpaceKey.
                // It decides whether the clone copies front-office elements or just picks its
                // MainFlow.
                bool hasNoFrontOffice = appInfo.FrontOfficeESpaceKey == null;
                switch (eSpaceKind)
                {
                    case SegmentationKind.Core:
                    case SegmentationKind.Service:
                        // For Core and Service the template comes from the local files or the
                        // server. If none is found, a throw-away blank module is saved to a stream
                        // so the same cloning path can follow; handleNewModule is false so it is
                        // not registered twice.
                        stm = GetTemplateStream(aggregator, templateKey);
                        if (stm == null)
                        {
                            stm = CreateApplicationModule(aggregator, appKey, appName, appInfo.IsIsolated, templateKey, moduleName, eSpaceKind, false, null, "").SaveToMemoryStream(false);
                        }
                        break;
                    case SegmentationKind.ReactiveWeb:
                    case SegmentationKind.SimpleTablet:
                    case SegmentationKind.SimpleMobile:
                    case SegmentationKind.Library:
                    case SegmentationKind.LowCode:
                        // For these kinds the template is fetched only when the active application
                        // has a template key. Any exception while fetching, or no key at all,
                        // returns a registered blank module instead of a clone.
                        if (appInfo.TemplateKey != null)
                        {
                            try
                            {
                                stm = new MemoryStream(aggregator.ServerCommunicationsProvider.TemplatesService.GetESpaceForApplicationTemplate(templateKey));
                                break;
                            }
                            catch (Exception)
                            {
                                return CreateApplicationModule(aggregator, appKey, appName, appInfo.IsIsolated, templateKey, moduleName, eSpaceKind, true, null, "");
                            }
                        }

                        return CreateApplicationModule(aggregator, appKey, appName, appInfo.IsIsolated, templateKey, moduleName, eSpaceKind, true, null, "");
                    default:
                        throw new InvalidOperationException("Cannot create modules of kind " + eSpaceKind);
                }

                var upgradeInfoProvider = new UpgradeInfoProvider(aggregator.Aggregator.ServerCommunicationsProvider.Concrete(), null);
                // The callback turns the template copy into the new module. It renames it, sets
                // the description and clears the image before any of the other steps.
                eSpace = ESpace.Clone(stm, null, upgradeInfoProvider, null, false, delegate (ESpace eSpc)
                {
                    eSpc.SetName(moduleName);
                    eSpc.Description = description;
                    eSpc.Image = null;

                    // With a front office, deletable template content is removed, then splash
                    // screen and global error handler are cleared. Roles, theme and error handler
                    // come from the front-office module, and a new flow is opened. Without one,
                    // the template is kept and its MainFlow opened.
                    if (!hasNoFrontOffice)
                    {
                        RemoveDeletableElements(eSpc);
                        RemoveSplashScreenProperty(aggregator, eSpc);
                        CopyTemplateModuleElements(aggregator, eSpc, frontOfficeESpaceKey);
                        ObjectInEditionHandler(eSpc, aggregator);
                    }
                    else
                    {
                        SelectMainFlowAsObjectInEdition(eSpc, eSpaceKind);
                    }

                    PresenterContext context = aggregator.GetPresenterContext();
                    // The color is applied as a creation, so it is written only when the theme's
                    // stylesheet is empty, as ChangeESpacePrimaryColor explains.
                    ChangeESpacePrimaryColor(context, eSpc, primaryColor, true);

                    if (hasNoFrontOffice)
                    {
                        // The icon is only applied to modules without a front office; modules that
                        // copy from it keep the theme it brings.
                        ChangeESpaceIcon(context, eSpc, icon);
                    }

                    eSpc.RemoveInvalidAnonymousTypes(false);
                }, DefaultObjectToSelectAfterCreateOrClone(aggregator), false, appInfo.IsIsolated);

                currentPresenter.HandleNewApplicationModule(appKey, appName, eSpace);

                ((IBaseTopLevelPresenterWithPublishSupport)aggregator).PublishInfoProvider.OwnerApplicationName = appName;

                return eSpace;
            }
            finally
            {
                if (stm != null) stm.Dispose();
            }
        }

        /// <summary>
        /// Loads template bytes. A null key or the style guide key reads the local style guide
        /// file, and the service default key reads the local services template. Other keys need a
        /// login and are downloaded. Returns null when the server has nothing.
        /// </summary>
        private static MemoryStream GetTemplateStream(IAggregatorPresenter aggregator, ObjectKey templateKey)
        {
            bool loadFileFromDevice = templateKey == null;

            if (loadFileFromDevice)
                return new MemoryStream(File.ReadAllBytes(ServiceStudio.Runtime.Instance.StyleGuideESpacePath));

            if (templateKey == Constants.StyleGuideESpaceKey)
                return new MemoryStream(File.ReadAllBytes(ServiceStudio.Runtime.Instance.StyleGuideESpacePath));

            if (templateKey == Constants.ServiceDefaultTemplateESpaceKey)
                return new MemoryStream(File.ReadAllBytes(ServiceStudio.Runtime.Instance.ServicesTemplateEspacePath));

            aggregator.ServerCommunicationsProvider.MustBeLoggedIn();
            var serihalized = aggregator.ServerCommunicationsProvider.TemplatesService.GetESpaceForApplicationTemplate(templateKey);

            if (serihalized != null)
            {
                return new MemoryStream(serihalized);
            }
            else if (templateKey == Constants.Template_LeftMenu)
            {
                // if it's the LeftMenu consider it's the TopMenu instead
                serihalized = aggregator.ServerCommunicationsProvider.TemplatesService.GetESpaceForApplicationTemplate(Constants.Template_TopMenu);
            }

            if (serihalized != null)
            {
                return new MemoryStream(serihalized);
            }

            return null;
        }

        /// <summary>
        /// Default user-provider pair used when no template supplies one.
        /// </summary>
        private static Pair<string, ObjectKey> GetESpaceAndOwnerApplicationInfo()
        {
            return Pair.Create("CoreWebApplicationProvider", Constants.UsersESpaceKey);
        }

        /// <summary>
        /// Always starts from the default pair. A null key, the style guide key or the service
        /// default key keep it. For any other key the server's template info replaces it, but only
        /// when both its name and key are present.
        /// </summary>
        private static void SetAppTemplate(IAggregatorPresenter aggregator, ObjectKey templateKey, out Pair<string, ObjectKey> getFoTemplates)
        {
            getFoTemplates = GetESpaceAndOwnerApplicationInfo();

            if (templateKey != null)
            {
                if (templateKey == Constants.StyleGuideESpaceKey || templateKey == Constants.ServiceDefaultTemplateESpaceKey)
                {
                    return;
                }

                // Template lookup failure never stops module creation. Communication errors are
                // ignored silently, other exceptions are logged, and in both cases the default
                // pair stays.
                try
                {
                    aggregator.ServerCommunicationsProvider.MustBeLoggedIn();
                    var templateESpaceAndApp = aggregator.ServerCommunicationsProvider.TemplatesService.GetApplicationTemplateInfo(templateKey);
                    if (templateESpaceAndApp != null && !templateESpaceAndApp.First.IsEmpty() && templateESpaceAndApp.Second != null)
                    {
                        getFoTemplates = templateESpaceAndApp;
                    }
                }
                catch (CommunicationException)
                {
                }
                catch (Exception x)
                {
                    aggregator.GetGeneralLogger().LogException(x);
                }
            }
        }

        /// <summary>
        /// Deletes every direct child the user could delete, except reference-element parents, web
        /// references and custom clients. Children are copied to an array before deletion so the
        /// live collection is not changed while filtered.
        /// </summary>
        private static void RemoveDeletableElements(ESpace eSpace)
        {
            eSpace.DirectChildren.Where(abstractObject =>
            {
                if (abstractObject.CanBeUserDeleted)
                {
                    if (abstractObject is ITopLevelReferenceElementParent)
                        return false;
                    if (abstractObject is WebReference)
                        return false;
                    return !(abstractObject is CustomClient);
                }
                return false;
            })
            .ToArray()
            .Apply(abstractObject => abstractObject.Delete());
        }

        /// <summary>
        /// Service modules are skipped. For others, splash screen and global error handler are
        /// cleared through the property commands, each change with its own new Guid.
        /// </summary>
        private static void RemoveSplashScreenProperty(IAggregatorPresenter aggregator, ESpace eSpace)
        {
            if (!eSpace.IsServiceEspace)
            {
                PropertiesCommands.ChangeProperty(eSpace, ESpace.SplashScreenPropertyDescriptor, null,
                        Guid.NewGuid(), aggregator);
                PropertiesCommands.ChangeProperty(eSpace, ESpace.GlobalErrorHandlerPropertyDescriptor, null,
                Guid.NewGuid(), aggregator);
            }
        }

        /// <summary>
        /// Service modules receive nothing. Otherwise the front-office module is used as a loaded
        /// eSpace or as a reference, whichever ResolveESpaceOrReference finds.
        /// </summary>
        private static void CopyTemplateModuleElements(IAggregatorPresenter aggregator, ESpace eSpace, ObjectKey moduleKey)
        {
            if (eSpace.IsServiceEspace)
                return;

            ResolveESpaceOrReference(aggregator, eSpace, moduleKey,
                sourceESpace => CopyRolesToEspace(sourceESpace, eSpace),
                reference => CopyReferenceRoles(reference, eSpace));
        }

        /// <summary>
        /// The error handler is copied only when the target's owner eSpace is not new runtime. All
        /// roles in the target are deleted, then each public source role is added as a reference.
        /// The theme is copied last.
        /// </summary>
        private static void CopyRolesToEspace(ESpace sourceESpace, ESpace targetESpace)
        {
            if (!targetESpace.OwnerESpace.IsNewRuntime)
            {
                CopyGlobalErrorHandler(sourceESpace, targetESpace);
            }

            targetESpace.Roles.ToArray().Apply(role => role.Delete());
            sourceESpace.Roles.Where(role => role.Public)
                .Apply(role => ModelExtensions.AddAsReferenceToAnotherESpace<ReferenceRole>((IObject)role, targetESpace));
            CopyDefaultTheme(sourceESpace, targetESpace);
        }

        /// <summary>
        /// Same order as CopyRolesToEspace, but every role the reference exposes is added, with no
        /// Public check.
        /// </summary>
        private static void CopyReferenceRoles(Reference reference, ESpace targetESpace)
        {
            if (!targetESpace.OwnerESpace.IsNewRuntime)
            {
                CopyReferenceGlobalErrorHandler(reference, targetESpace);
            }

            targetESpace.Roles.ToArray().Apply(role => role.Delete());
            SSCollectionsExtensions.Apply(reference.ReferenceRoles,
                referenceRole => ModelExtensions.AddAsReferenceToAnotherESpace<ReferenceRole>((IObject)referenceRole, targetESpace));
            CopyReferenceDefaultTheme(reference, targetESpace);
        }

        /// <summary>
        /// Gives a front-office clone a fresh starting point. Core gets a "New Flow" web flow with
        /// standard nodes plus an entity diagram named after the module, so "Sales" gets "Sales
        /// Diagram". ReactiveWeb and SimpleTablet get the reactive flow, Service selects the module
        /// itself, and any other kind sets null.
        /// </summary>
        private static void ObjectInEditionHandler(ESpace newESpace, IAggregatorPresenter aggregator)
        {
            AbstractObject objectInEditionInTemplate = null;
            switch (newESpace.ESpaceType)
            {
                case SegmentationKind.Core:
                    var flow = new WebFlow(newESpace, "New Flow");
                    flow.CreateStandardNodes();
                    objectInEditionInTemplate = flow;
                    new EntityDiagram(newESpace, newESpace.Name + " Diagram");
                    break;
                case SegmentationKind.ReactiveWeb:
                case SegmentationKind.SimpleTablet:
                    var NRFlow = new ServiceStudio.Model.NRFlows.WebFlow(newESpace, "New Flow");
                    NRFlow.CreateStandardNodes();
                    objectInEditionInTemplate = NRFlow;
                    break;
                case SegmentationKind.Service:
                    objectInEditionInTemplate = newESpace;
                    break;
            }
            newESpace.ObjectInEdition = objectInEditionInTemplate;

            // Presenter state from the template is cleared after the new object in edition is set.
            newESpace.ClearPresenterState();
        }

        /// <summary>
        /// Returns null when neither key applies, including when the server page is missing.
        /// </summary>
        private static ObjectKey DefaultObjectToSelectAfterCreateOrClone(ITopLevelPresenter presenter)
        {
            IServerPagePresenter serverPagePresenter = presenter.GetOwnerAggregatorWindow().ServerPagePresenter;

            ObjectKey scriptTestAppKey = serverPagePresenter?.ScriptTestApplicationKey;

            // The script test app key takes priority. Otherwise the active app key is used, and
            // only on BridaNia 11 servers.
            if (scriptTestAppKey != null) return serverPagePresenter.ScriptTestApplicationKey;

            if (presenter.ServerCommunicationsProvider.GetTargetPlatformVersion() == PlatformServerVersion.BridaNia11)
            {
                return serverPagePresenter?.ActiveApplicationInfo?.Key;
            }

            return null;
        }

        /// <summary>
        /// Installs an application package from a file through the server page. If not logged in,
        /// one login attempt is made. If it fails, the user is told and a second attempt is made.
        /// Publishing stops when that one also leaves the user logged out.
        /// </summary>
        public static void PublishApplication(ITopLevelPresenter aggregator, string path, ApplicationInstallationSource installationSource)
        {
            bool isLoggedIn = aggregator.ServerCommunicationsProvider.IsLoggedIn;
            if (!isLoggedIn)
            {
                if (ServerOperations.Login(aggregator) == false)
                {
                    Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.CannotPublishApplicationNotConnected);

                    // tries again to see if the user is logged in
                    ServerOperations.Login(aggregator);
                    if (!aggregator.ServerCommunicationsProvider.IsLoggedIn)
                    {
                        return;
                    }
                }
            }

            IAggregatorWindow aggregatorWindow = aggregator.GetOwnerAggregatorWindow();
            IServerPagePresenter serverPage = aggregatorWindow.ServerPagePresenter;
            // The window switches to the server page before installing; both catch blocks switch
            // it back to the calling presenter on failure.
            aggregatorWindow.SelectedTopLevelPresenter = serverPage;

            byte[] oapBytes = File.ReadAllBytes(path);

            try
            {
                serverPage.InstallApplication(oapBytes, installationSource, true);
            }
            catch (CommunicationException ex)
            {
                // return back the presenter
                aggregatorWindow.SelectedTopLevelPresenter = aggregator;
                // normal handling of CommunicationException errors
                Runtime.Instance.ShowPlatformServerMessage(aggregator, ex.ToMessageDefinition(aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo));
            }
            catch
            {
                // return back the presenter
                aggregatorWindow.SelectedTopLevelPresenter = aggregator;
                // Failures other than communication errors are rethrown after the presenter is
                // restored.
                throw;
            }
        }

        /// <summary>
        /// Looks for the image named ApplicationIcon128 in the module's own images first, then
        /// among the images of its references; null when neither has one.
        /// </summary>
        private static AbstractImage GetEspaceFirstImage(ESpace eSpace)
        {
            Image image = eSpace.Images.FirstOrDefault(x => x.Name == "ApplicationIcon128");
            if (image != null)
            {
                return image;
            }

            // Check for reference icon instead
            return eSpace.References.SelectMany(x => x.ReferenceImages).FirstOrDefault(x => x.Name == "ApplicationIcon128");
        }

        /// <summary>
        /// Runs as one named command. A null or empty icon changes nothing. Otherwise the module
        /// image is set. When the ApplicationIcon128 image is in use elsewhere in the module, it is
        /// deleted and recreated under its old file name with the new bytes.
        /// </summary>
        private static void ChangeESpaceIcon(PresenterContext context, ESpace targetESpace, byte[] icon)
        {
            Command.Execute(context, StringResources.LookupString(237103), delegate
            {
                if (icon == null || icon.Length == 0)
                    return;

                targetESpace.Image = icon;

                var image = GetEspaceFirstImage(targetESpace);
                if (image == null || !image.HasReferers)
                    return;

                var oldFilename = image.OriginalFilename;
                image.Delete();

                Image.Create(targetESpace, icon, oldFilename);
            });
        }

        /// <summary>
        /// Applies the application's color to the module's default theme as one named command. A
        /// missing or read-only theme is left alone. The theme is always renamed after the module
        /// before the color is checked, so a null color still renames it.
        /// </summary>
        public static void ChangeESpacePrimaryColor(PresenterContext context, ESpace targetESpace, string color, bool isEspaceCreation)
        {
            Command.Execute(context, StringResources.LookupString(237107), delegate
            {
                var espaceTheme = targetESpace.EffectiveDefaultTheme;
                if (espaceTheme == null || espaceTheme.IsReadOnly())
                    return;

                espaceTheme.SetName(targetESpace.Name);

                if (color == null)
                    return;

                color = color.ToLower(); //Due to this "bug" (B-52409), sometimes the passed color is with capital letters, so it's required to convert it to lowercase

                ModelFeature themeEditor = ModelFeatures.ModelFeatures.ThemeEditor;
                bool styleSheetIsEmpty = StringUtils.IsEmpty(espaceTheme.StyleSheet.EffectiveValue);
                bool canBeUsedInServiceStudioAndHasBuiltInBaseTheme = ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(themeEditor, targetESpace) && ThemeUtils.HasBuiltInBaseTheme(espaceTheme);
                bool themeEditorIsInEdition = ModelFeatures.ModelFeatures.GetUsages(themeEditor, targetESpace).Any();

                // On creation, the color goes into the theme values only when the stylesheet is
                // empty and the theme editor feature applies to a built-in base theme. Later edits
                // need just the second condition. Example: creating from a template whose
                // stylesheet has text takes the SetMainColor path instead.
                bool shouldApplyNewColorProperty = (isEspaceCreation && styleSheetIsEmpty && canBeUsedInServiceStudioAndHasBuiltInBaseTheme) || (!isEspaceCreation && canBeUsedInServiceStudioAndHasBuiltInBaseTheme);

                Telemetry.SSTelemetry.SystemEvent.Generic(TelemetryConstants.PRIMARY_COLOR_CHANGED, parameters: new TelemetryParameters()
                {
                    { TelemetryConstants.COLOR_CHANGED, shouldApplyNewColorProperty},
                    { TelemetryConstants.IS_CREATION, isEspaceCreation},
                    { TelemetryConstants.IS_STYLESHEET_EMPTY, styleSheetIsEmpty},
                    { TelemetryConstants.IS_COMPONENT_VALID, canBeUsedInServiceStudioAndHasBuiltInBaseTheme},
                    { TelemetryConstants.IS_THEME_EDITOR_INUSE, themeEditorIsInEdition}
                });

                if (shouldApplyNewColorProperty)
                {
                    // The one color fills the base, secondary and primary values.
                    var styleDefinition = new StyleSheetGenerator.StyleDefinition() { BaseColor = color, SecondaryColor = color };
                    var themeValues = (IObjectWithThemeValues)espaceTheme;
                    themeValues.AddOrUpdateThemeValue(ThemeProperty.BaseColor, styleDefinition.BaseColor);
                    themeValues.AddOrUpdateThemeValue(ThemeProperty.SecondaryColor, styleDefinition.SecondaryColor);
                    themeValues.AddOrUpdateThemeValue(ThemeProperty.PrimaryColor, color);

                    if (isEspaceCreation)
                    {
                        // Only on creation are the header and menu color values deleted, and the
                        // color mode value is set.
                        var propertyNames = new string[] { ThemeProperty.HeaderColor.ToString(), ThemeProperty.MenuColor.ToString() };
                        themeValues.ThemeStyleValues.Where(value => value.PropertyName.IsOneOf(propertyNames)).ToList().ForEach(value => value.Delete());
                        themeValues.AddOrUpdateThemeValue(ThemeProperty.ColorMode, StringResources.LookupString(235538));
                    }

                    bool inheritsDefaultTheme = ThemeUtils.InheritsDefaultTheme(espaceTheme);
                    StyleSheetGenerator.ApplyThemeStyleSheet(espaceTheme, styleDefinition, targetESpace.ESpaceType, inheritsDefaultTheme);
                }
                else
                {
                    SetMainColor(espaceTheme, color);
                }
            });
        }

        /// <summary>
        /// Rewrites the stylesheet text instead of the theme values. Each span from "#ThemeDefaults
        /// {" to the nearest following "}", newlines included, is replaced by the color followed by
        /// a looked-up string. An empty stylesheet is left as it is.
        /// </summary>
        private static void SetMainColor(ITheme targetESpaceTheme, string color)
        {
            if (!StringUtils.IsEmpty(targetESpaceTheme.StyleSheet.EffectiveValue))
            {
                var regex = new Regex(@"(#ThemeDefaults \{)[\w\W]*?(\})", RegexOptions.Compiled | RegexOptions.CultureInvariant);
                targetESpaceTheme.StyleSheet.EffectiveValue = regex.Replace(targetESpaceTheme.StyleSheet.EffectiveValue, color + StringResources.LookupString(237156));
            }
        }

        /// <summary>
        /// The server page of the window that owns the presenter; several callers use it without a
        /// null check.
        /// </summary>
        public static IServerPagePresenter GetActiveServerPagePresenter(ITopLevelPresenter topLevelPresenter)
        {
            return topLevelPresenter.GetOwnerAggregatorWindow().ServerPagePresenter;
        }

        /// <summary>
        /// Runs the whole new-module command inside one slow operation. An existing application is
        /// first saved to the server, and failure shows the message and ends with no result. Then a
        /// module name is chosen and the module is built. The new module is returned for selection.
        /// </summary>
        private static CommandResult NewApplicationModule(IAggregatorPresenter target, bool isBlankModule, SegmentationKind eSpaceKind)
        {
            IServerPagePresenter serverPage = GetActiveServerPagePresenter(target);
            ServerCommunications.API.ApplicationInfo appInfo = serverPage.ActiveApplicationInfo;
            bool unsuportedModelFeaturesExceptionOccurred = false;

            CommandResult result = Runtime.Instance.DoVerySlowOperation(target, Resources.Strings.ChangingApplication, () =>
            {
                if (!appInfo.IsNewApp)
                {
                    var message = CreateOrUpdateApplication(target, true, appInfo);
                    if (message != null)
                    {
                        Runtime.Instance.ShowMessage(target, message);
                        return null;
                    }
                }

                string name;
                bool setPendingFrontOffice;

                // appInfo doesn't have any modules
                if (appInfo.Modules.Where(x => x.Kind == ModuleKind.NormalModule).IsEmpty())
                {
                    name = appInfo.Name;
                    setPendingFrontOffice = !isBlankModule && eSpaceKind.IsEndUser();
                }
                else
                {
                    // module already exists, let's change it's name
                    var baseName = StringUtils.WithoutInvalidChars(appInfo.Name + " Module");
                    name = baseName;
                    setPendingFrontOffice = false;
                    int i = 1;
                    // Suffixes start at 2 and are matched ignoring case. Example: with "Sales
                    // Module" and "sales module2" present, the loop tries "Sales Module2", then
                    // settles on "Sales Module3".
                    while (appInfo.Modules.Any((ServerCommunications.API.ModuleInfo x) => x.Kind == ModuleKind.NormalModule && x.Name.EqualsIgnoreCase(name)))
                    {
                        i++;
                        name = baseName + i.ToString();
                    }
                }

                // A non-empty name already entered on the server page replaces the generated one.
                if (serverPage.NewModuleName != string.Empty)
                {
                    name = serverPage.NewModuleName;
                }

                ESpace newESpace = null;
                IAggregatorPresenter aggregator = null;

                try
                {
                    newESpace = CreateNewModuleESpace(target, appInfo, name, isBlankModule, eSpaceKind, out aggregator);
                }
                catch (BridaNia.MetaModel.ModelFeatures.UnsupportedModelFeaturesException)
                {
                    // Records the failure and returns no result; the message is shown after the
                    // slow operation has closed.
                    unsuportedModelFeaturesExceptionOccurred = true;
                    return null;
                }

                ((IBaseTopLevelPresenterWithPublishSupport)target).PublishInfoProvider.OwnerApplicationName = serverPage.ActiveApplicationInfo.Name;

                // Only the first cloned end-user module of an application becomes its pending
                // front-office module.
                if (setPendingFrontOffice)
                {
                    serverPage.SetPendingFrontOfficeEspace(appInfo.Key, appInfo.Name, newESpace);
                }

                // Sent to the aggregator the module opened in, which may differ from target.
                GoToESpaceTelemetrySender.SendGoToESpaceTelemetry(aggregator, newESpace);

                return CommandResult.Select(newESpace);
            }, VerySlowOperationId.Command_NewApplicationModule);

            if (unsuportedModelFeaturesExceptionOccurred)
            {
                Runtime.Instance.ShowMessage(target, PresenterMessageId.OpenErrorUnsupportedModelFeaturesCreateModule);
            }

            return result;
        }

        /// <summary>
        /// For end-user kinds the kind label goes before a looked-up suffix; other kinds use a
        /// fixed looked-up text. The module name sits between two looked-up fragments.
        /// </summary>
        private static string MoveModuleToAppDialogInstructions(string moduleName, bool isEndUser, string kindLabel)
        {
            string kindDescription = isEndUser ? kindLabel + StringResources.LookupString(237246) : StringResources.LookupString(237257);
            return StringResources.LookupString(237253) + moduleName + StringResources.LookupString(237279) + kindDescription;
        }

        /// <summary>
        /// Picker label: a fixed prefix, the application name and a closing quote.
        /// </summary>
        private static string GetApplicationLabel(string applicationName)
        {
            return PresenterStrings.ServerPage_DeleteAppQuestionName + applicationName + "'";
        }

        /// <summary>
        /// Module picker label with the same form: prefix, module name, closing quote.
        /// </summary>
        private static string GetModuleLabel(string moduleName)
        {
            return PresenterStrings.AddRemoveModulesPicker_NameQuestion + moduleName + "'";
        }
    }
}
