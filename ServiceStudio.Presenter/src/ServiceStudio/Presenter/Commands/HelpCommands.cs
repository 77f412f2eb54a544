/*
 * Gathers the IDE's help, verify-message, feedback, update and tutorial commands, plus the static
 * helpers they share for opening help, search and support pages. A help request comes in through
 * ShowHelpTopicOrUrl or one of the two ShowHelpTopic overloads. A string that parses as an
 * absolute URI is opened directly, and a numeric string is sent on to the integer overload. The
 * integer overload first offers the guided-assistance dialog and opens the knowledge-base article
 * only when that dialog is not offered or reports false. The static constructor builds the URL
 * templates once, and the nested command classes read them or call the helpers when the command
 * framework runs them; every InnerExecute here returns null.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using ServiceStudio.View;
using System;
using System.Runtime.InteropServices;
using TelemetryParameters = ServiceStudio.Telemetry.Data.TelemetryParameters;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Static holder for the shared help helpers and the nested AutoRegistryCommand classes; none
    /// of its members keep per-call state beyond the read-only URL templates.
    /// </summary>
    public static class HelpCommands
    {
        /// <summary>
        /// Topic id passed by the Help command to the integer ShowHelpTopic overload, so guided
        /// assistance can still intercept it.
        /// </summary>
        internal const int HelpTopicId = 30175;
        /// <summary>
        /// Article id used by ShowReleaseNotes, which goes straight to the knowledge-base article.
        /// </summary>
        internal const int ReleaseNotesId = 30674;

        /// <summary>
        /// Complete URL with no placeholder, opened as is by OpenAskBridaNiaInBrowser.
        /// </summary>
        private static readonly string BridaNiaXShowHelpUrl;
        /// <summary>
        /// Template whose {0} is filled by SearchCommunity with the escaped last search term.
        /// </summary>
        private static readonly string BridaNiaSearchUrl;
        /// <summary>
        /// Template handed to StringUtils.F by OpenUpgradeNowInBrowser together with the computed
        /// purchase values.
        /// </summary>
        private static readonly string BridaNiaContentSearchUrl;

        static HelpCommands()
        {
            // The start page address gets a trailing "?" here, so each template below only appends
            // its own query parameters after it.
            string bridaNiaStartPageUrl = CallHomeCommunications.BridaNiaStartPageUrl + "?";
            // Each template goes through AppendPlatformInfoToUrl once, at type initialization, so
            // callers only have to format and open it.
            BridaNiaXShowHelpUrl = CallHomeCommunications.AppendPlatformInfoToUrl(bridaNiaStartPageUrl + "referrer=ssHelpMenu", null);
            BridaNiaContentSearchUrl = CallHomeCommunications.AppendPlatformInfoToUrl(bridaNiaStartPageUrl + "&referrer=ssSearchCommunity&searchText={0}", null);
            BridaNiaSearchUrl = CallHomeCommunications.AppendPlatformInfoToUrl(bridaNiaStartPageUrl + "&q={0}", null);
        }

        /// <summary>
        /// Accepts either an absolute URL or a numeric help id in string form, for example "42",
        /// which is not an absolute URI, parses to 42 and goes to the integer overload. The whole
        /// body runs inside the Safe.Action given to ExecuteWithSilentErrorHandling, so the
        /// exception for an unrecognised format is raised inside that wrapper and does not reach
        /// the caller of this method directly.
        /// </summary>
        public static void ShowHelpTopic(ITopLevelPresenter topLevelPresenter, string helpUrl, string source)
        {
            ExecutionExtensions.ExecuteWithSilentErrorHandling(
                Safe.Action(() =>
                {
                    // The URI test comes before the integer parse, so a full URL is never treated
                    // as an id.
                    if (Uri.TryCreate(helpUrl, UriKind.Absolute, out Uri uri))
                    {
                        // The raw URL string is the telemetry value on this path; the id path logs
                        // its own value inside ShowBridaNiaKnowledgeBaseArticle.
                        SSTelemetry.Command.Help(source, helpUrl);
                        Runtime.Instance.Open(topLevelPresenter, uri);
                    }
                    else if (int.TryParse(helpUrl, out int helpId))
                    {
                        ShowHelpTopic(topLevelPresenter, helpId, source);
                    }
                    else
                    {
                        // AddExtraInfo attaches the calling source to the exception so the failing
                        // entry point can be traced.
                        throw new Exception("Unknown format for help URL: " + helpUrl)
                              .AddExtraInfo("Presenter.Commands.HandleWarning: ", source);
                    }
                })
            );
        }

        /// <summary>
        /// Integer path: the guided-assistance provider decides per help id whether to offer its
        /// dialog first.
        /// </summary>
        public static void ShowHelpTopic(ITopLevelPresenter topLevelPresenter, int helpId, string source)
        {
            bool shouldShowGuidedAssistance = topLevelPresenter.GuidedAssistanceProvider.ShouldShowGuidedAssistance(helpId);
            // Because of the short-circuit, ShowGetHelpDialog runs only when the provider asked
            // for it; a true result means the dialog handled the request and no article is opened.
            if (shouldShowGuidedAssistance && ShowGetHelpDialog(topLevelPresenter, helpId, source))
            {
                return;
            }
            // Reached when assistance is not wanted for this id or the dialog returned false.
            ShowBridaNiaKnowledgeBaseArticle(topLevelPresenter, helpId, source);
        }

        /// <summary>
        /// A non-null URL wins over the id. For example, URL "12" with id 5 opens through the
        /// string path with "12". An id of 0 counts as "no id", and with a null URL the method
        /// returns false without opening anything. An empty string is not null, so it takes the
        /// string path.
        /// </summary>
        internal static bool ShowHelpTopicOrUrl(ITopLevelPresenter topLevelPresenterArg, string helpUrlArg, int helpIdArg, string source)
        {
            if (helpUrlArg != null)
            {
                ShowHelpTopic(topLevelPresenterArg, helpUrlArg, source);
                return true;
            }

            if (helpIdArg != 0)
            {
                ShowHelpTopic(topLevelPresenterArg, helpIdArg, source);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the prebuilt help-menu start page URL in the browser through the runtime.
        /// </summary>
        public static void OpenAskBridaNiaInBrowser(IAggregatorPresenter target)
        {
            Runtime.Instance.Open(target, new Uri(BridaNiaXShowHelpUrl));
        }

        /// <summary>
        /// Rounds the requested amount for the purchase page. When useApplicationObjects is true,
        /// SUs is passed unchanged. Otherwise it is rounded up to a multiple of 5000: 12001 /
        /// 5000.0 = 2.4002, whose ceiling is 3, giving 15000, while an exact 10000 stays 10000.
        /// </summary>
        public static void OpenUpgradeNowInBrowser(ITopLevelPresenter target, int SUs, bool useApplicationObjects)
        {
            int minimumSUsToBuy = 0;

            if (useApplicationObjects)
            {
                minimumSUsToBuy = SUs;
            }
            else
            {
                minimumSUsToBuy = Convert.ToInt32(Math.Ceiling(SUs / 5000.0)) * 5000;
            }

            // The flag stays false both when licensing info is null and when SandboxMode is false;
            // the property pattern covers the null case.
            bool onlinePlatform = false;
            ServerLicensingInfo? licensingInfo = target.ServerCommunicationsProvider.ServerLicensingInfo;
            if (licensingInfo is { SandboxMode: true })
            {
                onlinePlatform = true;
            }

            // The login user name is the third value formatted into the content-search template.
            string username =  target.ServerCommunicationsProvider.LoginInfo.UserName;
            Runtime.Instance.Open(target, new Uri(StringUtils.F(BridaNiaContentSearchUrl, minimumSUsToBuy, onlinePlatform, username)));
        }

        /// <summary>
        /// The clipboard text is Message, a newline, then Detail, and one more line with ExtraInfo
        /// only when that is not empty.
        /// </summary>
        public static void CopyToClipboard(MessageDefinition msg)
        {
            string message = msg.Message + Environment.NewLine + msg.Detail;

            if (!msg.ExtraInfo.IsEmpty())
            {
                message += Environment.NewLine + msg.ExtraInfo;
            }

            Runtime.Instance.CopyToClipboard(null, message, null);
        }

        public static void OpenSupportCaseInBrowser(ITopLevelPresenter target)
        {
            // IsPersonalEdition mirrors the server connection's sandbox flag, and the IDE version
            // and the target presenter go along with the support-type details.
            SubmitFeedbackDetails feedbackDetails = new SubmitFeedbackDetails
            {
                Type = FeedbackType.Support,
                IsPersonalEdition = target.ServerCommunicationsProvider.IsSandboxMode,
                Version = SystemInformation.GetIDEVersion(),
                MainTopLevelPresenter = target
            };

            // The case is opened with the e-mail of the presenter's login and the support-type
            // feedback details, without a comment.
            string email = FeedbackSubmissionProvider.Instance.GetReportIssueEmail(target);
            ((SubmitFeedbackService)FeedbackSubmissionProvider.Instance).OpenSupportCase(target, feedbackDetails, email, string.Empty, false);
        }

        /// <summary>
        /// Builds a HelpTopic entry-point context: the id becomes a decimal string as HelpRef and
        /// the source goes in as the "Source" telemetry parameter. The provider's boolean result is
        /// what ShowHelpTopic uses to decide whether to fall back to the article.
        /// </summary>
        private static bool ShowGetHelpDialog(ITopLevelPresenter topLevelPresenter, int helpTopic, string source)
        {
            IGuidedAssistanceProvider guidedAssistanceProvider = topLevelPresenter.GuidedAssistanceProvider;
            GuidedAssistanceEntryPointContext guidedAssistanceEntryPointContext = new GuidedAssistanceEntryPointContext
            {
                EntryPoint = GuidedAssistanceEntryPointType.HelpTopic,
                HelpRef = helpTopic.ToString(),
                AdditionalInfo = new TelemetryParameters { { "Source", source } }
            };

            return guidedAssistanceProvider.ShowGetHelpDialog(guidedAssistanceEntryPointContext);
        }

        /// <summary>
        /// Logs telemetry with the id as text, then opens the URL that Documentation.GetHelpUrl
        /// maps the id to; unlike ShowHelpTopic, this skips the guided-assistance step.
        /// </summary>
        private static void ShowBridaNiaKnowledgeBaseArticle(ITopLevelPresenter topLevelPresenter, int helpId, string source)
        {
            SSTelemetry.Command.Help(source, helpId.ToString());
            Uri helpUri = new Uri(Documentation.GetHelpUrl(helpId));
            Runtime.Instance.Open(topLevelPresenter, helpUri);
        }

        /// <summary>
        /// Main-menu help command bound to the documentation shortcut and its alternative key from
        /// the shortcut mappings.
        /// </summary>
        [Command(InteractionType.Menu, "_Get help", "ServiceStudio.Presenter/Images/HelpMenuGrey.ico", IsReadOnly = true, ShortcutDescription = "Open documentation", ShortcutGroup = ShortcutGroup.File, ShortcutPosition = 18)]
        public sealed class Help : AutoRegistryCommand<Help, ITopLevelPresenter>
        {
            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                // Uses the integer overload, so this command may show the guided-assistance dialog
                // instead of the documentation page.
                HelpCommands.ShowHelpTopic(target, HelpCommands.HelpTopicId, "Main Menu");
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.OpenDocumentationShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.OpenDocumentationAlternativeShortcutKey;
            }

            /// <summary>
            /// Returns the base ShortcutDescription only when the target is a top-level presenter
            /// whose guided assistance is unavailable; in every other case, including a target of
            /// another type, it returns "Get help".
            /// </summary>
            public override string GetShortcutDescription(IBaseTopLevelPresenter target)
            {
                if (target is ITopLevelPresenter topLevelPresenter && !topLevelPresenter.GuidedAssistanceProvider.IsAvailable())
                {
                    return base.ShortcutDescription;
                }

                return "Get help";
            }
        }
        
        /// <summary>
        /// ShortcutPosition evaluates to 11 within the Edit group.
        /// </summary>
        [Command(InteractionType.Menu, "_Keyboard Shortcuts", ShortcutDescription = "Open list of shortcuts", IsReadOnly = true, ShortcutGroup = ShortcutGroup.Edit, ShortcutPosition = 10 + 1)] 
        public sealed class Shortcuts : AutoRegistryCommand<Shortcuts, ITopLevelPresenter>
        {
            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                ShortcutsProvider.ShowShortcutKeysDialog(target);
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                // F7 is passed as the first key to ShortcutWithCustomMapping, with
                // ShortcutKey.None as the second argument.
                return mappings.ShortcutWithCustomMapping(ShortcutKey.F7, ShortcutKey.None);
            }
        }

        /// <summary>
        /// Context-menu help for custom verify messages that carry their own help reference.
        /// </summary>
        [Command(InteractionType.ContextMenu, "_Help", "ServiceStudio.Presenter/Images/HelpMenuGrey.ico", IsReadOnly = true)]
        public sealed class HelpFromCustomVerifyMessage : AutoRegistryCommand<HelpFromCustomVerifyMessage, CustomVerifyMessage>
        {
            protected override bool InnerAppliesTo(CustomVerifyMessage target)
            {
                // Offered only when HelpUrl is set, so the string ShowHelpTopic overload is never
                // given null from here.
                return target.HelpUrl != null;
            }

            protected override CommandResult InnerExecute(CustomVerifyMessage target, IPresenter targetPresenter)
            {
                // The aggregator of the invoking presenter is cast directly to ITopLevelPresenter,
                // so this path relies on that aggregator being a top-level presenter.
                HelpCommands.ShowHelpTopic((ITopLevelPresenter)targetPresenter.Aggregator(), target.HelpUrl, "verify message");
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.OpenDocumentationShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.OpenDocumentationAlternativeShortcutKey;
            }
        }

        [Command(InteractionType.ContextMenu, "_Copy Message", "ServiceStudio.Common/Images/Copy.ico", ShortcutKey = ShortcutKey.Ctrl_C, IsReadOnly = true)]
        public sealed class CopyVerifyMessageToClipboard : AutoRegistryCommand<CopyVerifyMessageToClipboard, VerifyMessage>
        {
            protected override bool InnerAppliesTo(VerifyMessage target)
            {
                // The HiddenWarnings summary entry is excluded; every other verify message can be
                // copied.
                return target.MessageId != VerifyMessageId.HiddenWarnings;
            }

            protected override CommandResult InnerExecute(VerifyMessage target)
            {
                HelpCommands.CopyToClipboard(target.MessageDefinition);
                return null;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.CopyAlternativeShortcutKey;
            }
        }

        [Command(InteractionType.ContextMenu, ShortcutDescription = "Hide/show warning in TrueChange tab", ShortcutGroup = ShortcutGroup.Edit, ShortcutPosition = 3)]
        public sealed class HideWarning : AutoRegistryCommand<HideWarning, VerifyMessage>
        {
            protected override bool InnerAppliesTo(VerifyMessage target)
            {
                // Only plain warnings qualify; ModelFeatureVerifyMessage instances are excluded
                // even when their type is Warning.
                return target.Type == MessageType.Warning && !(target is ModelFeatureVerifyMessage);
            }

            protected override string GetDisplayName(VerifyMessage target, IPresenter targetPresenter)
            {
                // The label follows the current flag, so a visible warning offers "_Hide Warning"
                // and a hidden one offers "Show Warning".
                return !target.IsHidden ? "_Hide Warning" : "Show Warning";
            }

            protected override CommandResult InnerExecute(VerifyMessage target, IPresenter targetPresenter)
            {
                // Flips the hidden flag first; when the command comes from the verify messages
                // pane, the pane is then told which message changed, while from any other
                // presenter only the flag changes.
                target.IsHidden = !target.IsHidden;
                if (targetPresenter is IVerifyMessagesPanePresenter verifyMessagesPresenter)
                {
                    verifyMessagesPresenter.MessageBeingHiddenOrDisplayed = target;
                }
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.TrueChangeTabShortcutKey;
            }
        }

        [Command(InteractionType.ContextMenu, ShortcutKey = ShortcutKey.Shift_Ctrl_W, AlternativeShortcutKey = ShortcutKey.W, IsReadOnly = true)]
        public sealed class ShowHiddenWarnings : AutoRegistryCommand<ShowHiddenWarnings, VerifyMessage>
        {
            protected override bool InnerAppliesTo(VerifyMessage target)
            {
                // Applies only to the summary entry that stands for the hidden warnings.
                return target.MessageId == VerifyMessageId.HiddenWarnings;
            }

            protected override string GetDisplayName(VerifyMessage target, IPresenter targetPresenter)
            {
                // The label is read from the pane's current state for the owning eSpace instance,
                // and the direct cast means the invoking presenter must be the verify messages
                // pane.
                return ((IVerifyMessagesPanePresenter)targetPresenter).ShowHiddenWarnings(target.ObjectIdentifier.OwnerESpaceInstanceId) ? "_Hide Hidden Warnings" : "Show _Hidden Warnings";
            }

            protected override CommandResult InnerExecute(VerifyMessage target, IPresenter targetPresenter)
            {
                ((IVerifyMessagesPanePresenter)targetPresenter).ToggleShowHiddenWarnings(target.ObjectIdentifier.OwnerESpaceInstanceId);
                return null;
            }
        }

        [Command(InteractionType.Menu, IsReadOnly = true)]
        public sealed class CSATGiveUsFeedback : AutoRegistryCommand<CSATGiveUsFeedback, ITopLevelPresenter>
        {
            public override bool AppliesTo(InteractionType interactionType)
            {
                // The settings flag is checked before the base test, so disabled feedback hides
                // the command for every interaction type.
                return !Settings.Instance.IsFeedbackDisabled && base.AppliesTo(interactionType);
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                SingletonBase.Instance.ShowFeedbackDialog(target, CSATSource.Generic);
                return null;
            }

            protected override string GetDisplayName(ITopLevelPresenter target, IPresenter targetPresenter)
            {
                return "Give Us Feedback";
            }

            protected override Icon GetIcon(ITopLevelPresenter target, IPresenter targetPresenter)
            {
                return "ServiceStudio.Presenter/Images/Feedback_16.ico".ToIcon();
            }
        }

        [Command(InteractionType.Menu, "Open a Support Case...", IsReadOnly = true)]
        public sealed class OpenSupportCase : AutoRegistryCommand<OpenSupportCase, ITopLevelPresenter>
        {
            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                HelpCommands.OpenSupportCaseInBrowser(target);
                return null;
            }
        }

        [Command(InteractionType.Menu, "What's New", Icon = "ServiceStudio.Presenter/Images/WhatsNew.ico", IsReadOnly = true)]
        public sealed class WhatsNew : AutoRegistryCommand<WhatsNew, ITopLevelPresenter>
        {
            /// <summary>
            /// Enabled only while the What's New presenter reports features to show.
            /// </summary>
            protected override bool InnerCanExecute(ITopLevelPresenter target)
            {
                return WhatsNewPresenter.Instance.HasFeatures;
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                WhatsNewPresenter.Instance.ShowWhatsNewDialog(target, "Main Menu");
                // The main toolbar is refreshed after the dialog so toolbar items, such as
                // WhatsNewBar whose icon depends on WhatsNewPresenter state, are rebuilt.
                target.RefreshMainToolBar();
                return null;
            }
        }

        [Command(InteractionType.Menu, "Show release notes", IsReadOnly = true)]
        public sealed class ShowReleaseNotes : AutoRegistryCommand<ShowReleaseNotes, ITopLevelPresenter>
        {
            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                // Calls the article helper directly, so the release notes never go through the
                // guided-assistance dialog.
                HelpCommands.ShowBridaNiaKnowledgeBaseArticle(target, HelpCommands.ReleaseNotesId, "Main Menu");
                return null;
            }
        }

        [Command(InteractionType.HelpMenu, "What's New", Icon = "ServiceStudio.Presenter/Images/WhatsNew.ico", IsReadOnly = true)]
        public class WhatsNewBar : AutoRegistryCommand<WhatsNewBar, ITopLevelPresenter>
        {
            protected override string GetDisplayName(ITopLevelPresenter target, IPresenter targetPresenter)
            {
                return "Show '_What's New' Bar";
            }

            protected override bool InnerAppliesTo(ITopLevelPresenter target)
            {
                // Offered only for top-level presenters whose IsFixed is true.
                return target.IsFixed;
            }
            protected override Icon GetIcon(ITopLevelPresenter target, IPresenter targetPresenter)
            {
                // The indicator image is used while features exist and the seen state is not
                // cached; otherwise the plain status-bar icon is shown.
                if (WhatsNewPresenter.Instance.HasFeatures && !WhatsNewPresenter.Instance.IsSeenStateCached)
                {
                    return "ServiceStudio.Presenter/Images/WhatsNewIndicator.png".ToIcon();
                }

                return "ServiceStudio.Presenter/Images/WhatsNew_StatusBar.ico".ToIcon();
            }

            protected override bool InnerCanExecute(ITopLevelPresenter target)
            {
                return WhatsNewPresenter.Instance.HasFeatures;
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                // Passes "StatusBar" as the source, unlike the menu command's "Main Menu", then
                // refreshes the toolbar the same way.
                WhatsNewPresenter.Instance.ShowWhatsNewDialog(target, "StatusBar");
                target.RefreshMainToolBar();
                return null;
            }
        }

        [Command(InteractionType.Menu, "_About", IsReadOnly = true)]
        public sealed class About : AutoRegistryCommand<About, ITopLevelPresenter>
        {
            protected override bool InnerAppliesTo(ITopLevelPresenter target)
            {
                // Shown only when the process runs on Windows.
                return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            }
            
            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                AboutProvider.ShowAbout();
                return null;
            }
        }

        [Command(InteractionType.Menu, "_Check for Updates...", IsReadOnly = true)]
        public sealed class CheckForNewVersionMenu : AutoRegistryCommand<CheckForNewVersionMenu, ITopLevelPresenter>
        {
            protected override bool InnerAppliesTo(ITopLevelPresenter target)
            {
                // Hidden for an unsupported version and whenever automatic updates are on, because
                // this manual check only exists for the other case.
                return !Runtime.Instance.IsUnsupportedVersion &&
                       !Settings.Instance.Global.AutoUpdateEnabled;
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                (Version versionToUpdate, Uri serviceStudioInstaller, bool somethingWrong) = CheckForServiceStudioUpdates(((CommunicationsProvider)target.ServerCommunicationsProvider).RestService);
                // Three outcomes in priority order: a failed check offers the downloads page, a
                // null version reports that the IDE is up to date, and otherwise the new-version
                // dialog gets the version and installer URI.
                if (somethingWrong)
                    ShowCannotConnectToServerOptions(target);
                else if (versionToUpdate == null)
                    Runtime.Instance.ShowMessage(target, PresenterMessageId.VersionUpToDate);
                else
                    NewVersionDialogHelper.ShowNewVersionDialog(target, versionToUpdate, serviceStudioInstaller, true);
                
                return null;
            }

            private void ShowCannotConnectToServerOptions(ITopLevelPresenter topLevelPresenter)
            {
                // Only an Ok answer to the server-error message opens the "/downloads" page under
                // the base URL; any other answer does nothing more.
                ShowMessageResult res = Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ServerError);
                if (res == ShowMessageResult.Ok)
                    Runtime.Instance.Open(topLevelPresenter, new Uri(CallHomeCommunications.BridaNiaBaseUrl + "/downloads"));
            }
            
            /// <summary>
            /// Returns (version, installer URI, failure flag). Any exception from creating the
            /// checker or from GetResult is caught and turned into (null, null, true).
            /// </summary>
            private static (Version, Uri, bool) CheckForServiceStudioUpdates(BridaNia.Communication.Rest.IRestService restServiceCommunications)
            {
                bool somethingWrong = false;
                Uri serviceStudioInstaller = null;
                Version versionToUpdate = null;
                try
                {
                    UpdateChecker updateChecker = new UpdateChecker(restServiceCommunications);
                    UpdateInfo updateInfo = updateChecker.GetResult();
                    // Only when the running version compares lower is the newer version returned
                    // with its download URI; otherwise the tuple keeps null values and false,
                    // which InnerExecute reads as up to date.
                    if (Versioning.Version < updateInfo?.AvailableVersion)
                        return (updateInfo.AvailableVersion, updateInfo.DownloadUri, somethingWrong);
                }
                catch
                {
                    somethingWrong = true;
                }

                return (versionToUpdate, serviceStudioInstaller, somethingWrong);
            }
        }

        [Command(InteractionType.Menu | InteractionType.Toolbar, "Build an App in 5 min tutorial")]
        public class ShowGuidedTour : AutoRegistryCommand<ShowGuidedTour, ITopLevelPresenter>
        {
            protected override bool InnerCanExecute(ITopLevelPresenter target)
            {
                // Disabled while any guided tour is running, so a second tour cannot be started
                // over the first.
                return !GuidedTourControllerWrapper.Instance.IsGuidedTourRunning();
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                // When this feature flag is on, the user must log in first and a failed login ends
                // the command silently; otherwise the server page is brought forward and the
                // Tutorial tour starts directly.
                bool IsFTEnabled = FeaturesProvider.Values.PGE_SAUCE_Tutorial;
                if (IsFTEnabled)
                {
                    bool loggedIn = ServerOperations.Login(target, null);
                    if (loggedIn)
                        GuidedTourControllerWrapper.TryStartAnyGuidedTour(target);
                }
                else
                {
                    SelectServerPageAndApplicationsTabIfNeeded(target);
                    GuidedTourControllerWrapper.Instance.StartGuidedTour(target, GuidedTourType.Tutorial, null);
                }

                return null;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, ITopLevelPresenter target, IPresenter targetPresenter, InteractionType interactionType)
            {
                // Menu items keep their default look, while on the toolbar the item shows text and
                // icon and is right-aligned.
                switch (interactionType)
                {
                    case InteractionType.Menu:
                        break;
                    case InteractionType.Toolbar:
                        interactionItem.AlwaysShowBothTextAndIcon = true;
                        interactionItem.IsRightAligned = true;
                        break;
                }
            }

            private void SelectServerPageAndApplicationsTabIfNeeded(ITopLevelPresenter target)
            {
                IAggregatorWindow window = target.GetOwnerAggregatorWindow();
                IServerPagePresenter serverPage = window.ServerPagePresenter;
                // The Applications view is requested every time, and the window selection is
                // changed only when the server page is not already selected.
                serverPage.ShowApplications();
                if (window.SelectedTopLevelPresenter != serverPage)
                    window.SelectedTopLevelPresenter = serverPage;
            }
        }

        public sealed class ExpandToolbar : AutoRegistryCommand<ExpandToolbar, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // A null tools presenter makes the command do nothing.
                target.ToolsPresenter?.ExpandAndSearch();
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.SearchInTheToolboxShortcutKey;
            }
        }
        
        [Command(InteractionType.None, "More Results in the Community", "ServiceStudio.Presenter/Images/Find.ico", IsReadOnly = true)]
        public sealed class SearchCommunity : AutoRegistryCommand<SearchCommunity, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // The last search term is logged as an "OpenSearch" event and then escaped with
                // Uri.EscapeDataString before it fills the template, so "list sort" becomes
                // "list%20sort".
                string searchTerm = target.SearchService2.LastSearchTerm;
                string telemetrySearchTerm = searchTerm;
                SSTelemetry.SystemEvent.Search("IDE SEARCH", "OpenSearch", telemetrySearchTerm, "");
                Runtime.Instance.Open(target,  new Uri(StringUtils.F(HelpCommands.BridaNiaSearchUrl, Uri.EscapeDataString(telemetrySearchTerm))));
                return null;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IAggregatorPresenter target, IPresenter targetPresenter, InteractionType interactionType)
            {
                interactionItem.AlwaysShowBothTextAndIcon = true;
            }
        }

        [Command(InteractionType.Menu, "Start 30-day trial")]
        public class StartStandardEditionTrial : AutoRegistryCommand<StartStandardEditionTrial, ITopLevelPresenter>
        {
            protected override bool InnerAppliesTo(ITopLevelPresenter topLevelPresenter)
            {
                // Shown only while the standard edition trial feature flag is on.
                return FeaturesProvider.Values.PGE_SS_StandardEditionTrial;
            }

            protected override bool InnerCanExecute(ITopLevelPresenter topLevelPresenter)
            {
                var (_, serverPage) = GetAggregatorWindowAndServerPagePresenter(topLevelPresenter);
                // A missing trial service counts as not eligible, so the command is disabled
                // rather than failing.
                return serverPage.StandardEditionTrialService?.IsLoggedEnvironmentTrialEligible ?? false;
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter topLevelPresenter)
            {
                // The server page is selected before the trial starts, and the selection is
                // assigned only when it differs.
                var (window, serverPage) = GetAggregatorWindowAndServerPagePresenter(topLevelPresenter);

                if (window.SelectedTopLevelPresenter != serverPage)
                    window.SelectedTopLevelPresenter = serverPage;

                serverPage.StandardEditionTrialService.StartTrial();
                return null;
            }

            /// <summary>
            /// Resolves the owning aggregator window and its server page, which both CanExecute and
            /// Execute need.
            /// </summary>
            private (IAggregatorWindow, IServerPagePresenter) GetAggregatorWindowAndServerPagePresenter(ITopLevelPresenter target)
            {
                IAggregatorWindow window = target.GetOwnerAggregatorWindow();
                IServerPagePresenter serverPage = window.ServerPagePresenter;

                return (window, serverPage);
            }
        }

        [Command(InteractionType.Menu, "Book a meeting with an expert...", "ServiceStudio.Presenter/Images/Calendar.png", IsReadOnly = true)]
        public sealed class BookMeeting : AutoRegistryCommand<BookMeeting, ITopLevelPresenter>
        {
            protected override bool InnerAppliesTo(ITopLevelPresenter target)
            {
                // Visibility is decided by a freshly created book-meeting provider, and
                // InnerExecute creates another one for the booking itself.
                return CanBookMeeting(target);
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                ProvidersFactory.Default.CreateBookMeetingProvider(target).BookMeeting();
                return null;
            }

            private static bool CanBookMeeting(ITopLevelPresenter target)
            {
                // A null target returns false before any provider is created.
                return target is not null 
                       && ProvidersFactory.Default.CreateBookMeetingProvider(target).CanBookAMeeting();
            }
        }
    }
}
