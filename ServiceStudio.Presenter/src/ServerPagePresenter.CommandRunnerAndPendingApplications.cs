/*
 * Holds three helpers of the server page presenter: a flow that picks which new-module command to
 * run for a chosen segmentation, a bounded back/forward navigation history for the server page,
 * and a registry of modules not yet uploaded, grouped by the application they will belong to. The
 * creation flow builds a temporary aggregator presenter and runs the chosen command against it,
 * with front-office creation gated by the server's mobile app license. The history keeps one
 * current entry between two stacks; recording a navigation pushes onto the back stack, and toolbar
 * items built from both stacks move entries across them. The registry subscribes to global module
 * upload and unload events when constructed and must be disposed to unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Communication.Identity.Login;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using static ServiceStudio.Presenter.Commands.ApplicationCommands;
using ServiceStudio.ServerCommunications;

namespace ServiceStudio.Presenter;

internal partial class ServerPagePresenter : ServiceStudio.Presenter.IServerPagePresenter, ServiceStudio.Presenter.ITopLevelPresenter, ServiceStudio.PluginAPI.Model.IContext, ServiceStudio.ServerCommunications.IBaseTopLevelPresenterWithPublishSupport, ServiceStudio.Presenter.IBaseTopLevelPresenter, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Presenter.IBasePresenter, ServiceStudio.Common.Observability.ICustomTelemetryProvider, System.IDisposable, ITelemetryInteractionProvider
{
    /// <summary>
    /// Static helpers that route a segmentation choice to the library command or to the
    /// license-checked module command.
    /// </summary>
    internal static class ApplicationCreationFlow
    {
        /// <summary>
        /// Returns true only when a creation command was run at once; the aggregator lives only for
        /// the duration of this call.
        /// </summary>
        internal static bool ExecuteForSegmentation(ITopLevelPresenter presenter, SegmentationKind? segmentation)
        {
            using (var aggregator = new MockAggregatorPresenter(null, presenter.ServerCommunicationsProvider, false, presenter.GetOwnerAggregatorWindow(), presenter, true))
            {
                // No segmentation chosen means nothing to create.
                if (!segmentation.HasValue)
                {
                    return false;
                }
                switch (segmentation.GetValueOrDefault())
                {
                    // These four segmentations all go through the license check in
                    // CreateMobileApp; Library skips it.
                    case SegmentationKind.Functional:
                    case SegmentationKind.Backoffice:
                    case SegmentationKind.Frontoffice:
                    case SegmentationKind.User:
                        return CreateMobileApp(presenter, aggregator, segmentation);
                    case SegmentationKind.Library:
                        AutoRegistryType<NewLibraryModule>.Instance.Execute((ICommandTarget)aggregator, (IPresenter)aggregator);
                        return true;
                }
                // Any other segmentation value creates nothing.
                return false;
            }
        }

        /// <summary>
        /// Only Frontoffice is gated by the license value: the other segmentations run the command
        /// whenever license info is available. Example: Backoffice with Trial runs at once and
        /// returns true; Frontoffice with Trial shows a prompt and returns false; Frontoffice with
        /// any value other than Allowed or Trial shows the not-allowed message.
        /// </summary>
        internal static bool CreateMobileApp(ITopLevelPresenter presenter, IAggregatorPresenter aggregator, SegmentationKind? segmentation)
        {
            MobileAppLicenseSetting license;
            // Without a login or licensing info the method returns false and shows no message.
            if (!TryGetMobileAppLicense(presenter.ServerCommunicationsProvider, out license))
            {
                return false;
            }
            if (license == MobileAppLicenseSetting.Allowed || segmentation.GetValueOrDefault() != SegmentationKind.Frontoffice)
            {
                AutoRegistryType<NewModule>.Instance.Execute((ICommandTarget)aggregator, (IPresenter)aggregator);
                return true;
            }
            // The user's answer arrives later through the callback, so the method returns false
            // even if the command eventually runs.
            if (license == MobileAppLicenseSetting.Trial)
            {
                MobileAppLicenseMessageProvider.Display(presenter, confirmed =>
                {
                    if (confirmed)
                    {
                        AutoRegistryType<NewModule>.Instance.Execute((ICommandTarget)aggregator, (IPresenter)aggregator);
                    }
                });
                return false;
            }
            // Reached for a Frontoffice request whose license is neither Allowed nor Trial.
            ServiceStudio.Runtime.Instance.ShowMessage((IBaseTopLevelPresenter)aggregator, (MessageId)PresenterMessageId.ServerPage_MobileAppCreationNotAllowed);
            return false;
        }

        /// <summary>
        /// Succeeds only when logged in and the server has reported licensing info; otherwise the
        /// out value is NotAllowed.
        /// </summary>
        private static bool TryGetMobileAppLicense(IServerCommunicationsProvider provider, out MobileAppLicenseSetting license)
        {
            if (provider.IsLoggedIn)
            {
                ServerLicensingInfo? licensingInfo = provider.ServerLicensingInfo;
                if (licensingInfo.HasValue)
                {
                    license = licensingInfo.Value.MobileAppLicense;
                    return true;
                }
            }
            license = MobileAppLicenseSetting.NotAllowed;
            return false;
        }
    }

    /// <summary>
    /// Back/forward history for the server page; the current entry sits in neither stack, so the
    /// history is back stack, then current, then forward stack.
    /// </summary>
    private class DialogCommandRunner
    {
        /// <summary>
        /// Upper bound on entries kept in the back stack when recording navigations.
        /// </summary>
        private const int MaxHistoryLength = 10;
        private const string BackText = "Back";
        private const string ForwardText = "Forward";
        private readonly ServerPagePresenter owner;
        /// <summary>
        /// Null until the first RecordNavigation.
        /// </summary>
        private HistoryEntry current;
        /// <summary>
        /// Used as a stack: Push and Pop work on the newest end, while Dequeue drops the oldest end
        /// when the bound is reached.
        /// </summary>
        private readonly C5.CircularQueue<HistoryEntry> backStack = new C5.CircularQueue<HistoryEntry>(MaxHistoryLength);
        private readonly C5.CircularQueue<HistoryEntry> forwardStack = new C5.CircularQueue<HistoryEntry>(MaxHistoryLength);

        public DialogCommandRunner(ServerPagePresenter owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Pushes the old current onto the back stack and makes the new entry current. Example:
        /// back [A, B], current C, recording D gives back [A, B, C], current D and an empty forward
        /// stack.
        /// </summary>
        public void RecordNavigation(ObjectKey objectKey, string text, Func<bool> action)
        {
            var entry = new HistoryEntry(objectKey, text, action);
            if (current != null)
            {
                // Repeat navigations are ignored: same key (only when both keys are non-null) or,
                // independently, the same text as the current entry.
                if (entry.ObjectKey != null && current.ObjectKey != null && entry.ObjectKey.Equals(current.ObjectKey))
                {
                    return;
                }
                if (entry.Text == current.Text)
                {
                    return;
                }
                // Keeps the back stack at MaxHistoryLength by discarding the oldest entry first.
                if (backStack.Count == MaxHistoryLength)
                {
                    backStack.Dequeue();
                }
                backStack.Push(current);
            }
            current = entry;
            // A new navigation discards the forward branch.
            forwardStack.Clear();
        }

        /// <summary>
        /// Back items come first, then forward items; an empty side still yields one disabled item
        /// so its combo box stays visible.
        /// </summary>
        public IEnumerable<InteractionItem> GetInteractionItems()
        {
            IEnumerable<HistoryEntry> backEntries = CanGoBack ? backStack : Enumerable.Empty<HistoryEntry>();
            IEnumerable<InteractionItem> backItems = BuildNavigationItems(backEntries, CommandsOrder.GoBack, StringResources.LookupString(91592), StringResources.LookupString(91587).ToIcon(), ShortcutKeysMappings.Current.GoBackShortcutKey, GoBackFromMenu);
            IEnumerable<HistoryEntry> forwardEntries = CanGoForward ? forwardStack : Enumerable.Empty<HistoryEntry>();
            return backItems.Concat(BuildNavigationItems(forwardEntries, CommandsOrder.GoForward, StringResources.LookupString(91641), StringResources.LookupString(91633).ToIcon(), ShortcutKeysMappings.Current.GoForwardShortcutKey, GoForwardFromMenu));
        }

        private bool CanGoBack
        {
            get
            {
                return !CollectionsExtensions.IsEmpty((IEnumerable<HistoryEntry>)backStack);
            }
        }

        private bool CanGoForward
        {
            get
            {
                return !CollectionsExtensions.IsEmpty((IEnumerable<HistoryEntry>)forwardStack);
            }
        }

        private void GoBackSteps(int steps)
        {
            MoveBetweenStacks(steps, backStack, forwardStack);
        }

        private void GoForwardSteps(int steps)
        {
            MoveBetweenStacks(steps, forwardStack, backStack);
        }

        /// <summary>
        /// Moves `steps` entries from source to target through the current slot, running only the
        /// final entry's Action. Example: back [A, B, C], current D, two steps back: D then C go
        /// forward, B becomes current and its action runs; if it returns false, B goes back to the
        /// back stack and C is restored as current, leaving forward [D]. Callers shown never pass
        /// more steps than the source holds.
        /// </summary>
        private void MoveBetweenStacks(int steps, C5.CircularQueue<HistoryEntry> source, C5.CircularQueue<HistoryEntry> target)
        {
            while (--steps >= 0)
            {
                bool hadCurrent = current != null;
                if (hadCurrent)
                {
                    target.Push(current);
                }
                current = source.Pop();
                // Intermediate entries are passed over without running their actions.
                if (steps != 0)
                {
                    continue;
                }
                if (!current.Action())
                {
                    source.Push(current);
                    // Only the last step is undone; with no previous current the page is left
                    // without a current entry.
                    current = hadCurrent && !CollectionsExtensions.IsEmpty((IEnumerable<HistoryEntry>)target) ? target.Pop() : null;
                }
            }
        }

        /// <summary>
        /// Lists entries newest first, where `steps` is the distance from the current entry, so
        /// each item navigates exactly that far.
        /// </summary>
        private IEnumerable<InteractionItem> BuildNavigationItems(IEnumerable<HistoryEntry> sourceEntries, InteractionItemOrder order, string text, Icon icon, ShortcutKey shortcutKey, Action<int> navigate)
        {
            List<HistoryEntry> entries = sourceEntries.ToList();
            // The disabled placeholder is the only item when there is no history on this side.
            if (entries.IsEmpty())
            {
                yield return new InteractionItem(InteractionType.ServerToolBar, text)
                {
                    IsEnabled = false,
                    Order = order,
                    ParentItemText = text,
                    ParentItemIcon = icon,
                    ParentItemShortcutKey = shortcutKey,
                    ParentItemIsComboBox = true,
                    IsDefaultInsideParent = true
                };
            }
            // Entries whose key was already listed are skipped, but `steps` still advances so
            // later items keep the right distance. Example: back stack [A, B, A] gives items A (1
            // step) and B (2 steps); the older A is hidden.
            var seenKeys = new HashSet<ObjectKey>();
            int steps = 1;
            for (int i = entries.Count - 1; i >= 0; i--, steps++)
            {
                HistoryEntry entry = entries[i];
                if (!seenKeys.Add(entry.ObjectKey))
                {
                    continue;
                }
                // Copied per item because `steps` is shared across iterations and a captured
                // reference would see its final value.
                int index = steps;
                string itemText = text + StringResources.LookupString(91180) + entry.Text;
                yield return new InteractionItem(InteractionType.ServerToolBar, text)
                {
                    Text = itemText,
                    Action = () => navigate(index),
                    Order = order,
                    ParentItemText = text,
                    ParentItemIcon = icon,
                    ParentItemShortcutKey = shortcutKey,
                    ParentItemIsComboBox = true,
                    IsDefaultInsideParent = index == 1,
                    IsEnabled = true
                };
            }
        }

        /// <summary>
        /// Back and forward keys are reported as handled even when there is nothing to navigate to;
        /// refresh forces the owner's refresh thread; other keys return false for the caller to
        /// handle.
        /// </summary>
        public bool HandleShortcut(ShortcutKey shortcutKey)
        {
            switch (shortcutKey)
            {
                case ShortcutKey.BrowserBackKey:
                case ShortcutKey.LeftArrowKey:
                    if (CanGoBack)
                    {
                        GoBackSteps(1);
                    }
                    return true;
                case ShortcutKey.BrowserForwardKey:
                case ShortcutKey.RightArrowKey:
                    if (CanGoForward)
                    {
                        GoForwardSteps(1);
                    }
                    return true;
                case ShortcutKey.RefreshKey:
                    owner.WakeRefreshThread(RefreshMode.Force);
                    return true;
                default:
                    return false;
            }
        }

        private void GoBackFromMenu(int steps)
        {
            GoBackSteps(steps);
        }

        private void GoForwardFromMenu(int steps)
        {
            GoForwardSteps(steps);
        }

        /// <summary>
        /// Immutable history record; Action returns whether the navigation succeeded, which
        /// MoveBetweenStacks uses to roll back a failed move.
        /// </summary>
        internal class HistoryEntry
        {
            private readonly ObjectKey objectKey;
            private readonly string text;
            private readonly Func<bool> action;

            public ObjectKey ObjectKey
            {
                get
                {
                    return objectKey;
                }
            }

            public string Text
            {
                get
                {
                    return text;
                }
            }

            public Func<bool> Action
            {
                get
                {
                    return action;
                }
            }

            public HistoryEntry(ObjectKey objectKey, string text, Func<bool> action)
            {
                this.objectKey = objectKey;
                this.text = text;
                this.action = action;
            }
        }
    }

    /// <summary>
    /// An application not yet saved to the server, collecting its pending modules, its front-office
    /// and back-office modules and its theme keys.
    /// </summary>
    private class PendingApplication : IPendingApplicationInfo
    {
        private readonly ObjectKey appKey;
        private readonly string appName;
        private ESpace pendingFrontOfficeEspace;
        private ESpace pendingBackOfficeEspace;
        private GlobalObjectKey pendingWebThemeGlobalKey;
        private GlobalObjectKey pendingMobileThemeGlobalKey;
        private readonly List<ESpace> pendingESpaces = new List<ESpace>();

        public PendingApplication(ObjectKey appKey, string appName)
        {
            this.appKey = appKey;
            this.appName = appName;
        }

        public ObjectKey AppKey
        {
            get
            {
                return appKey;
            }
        }

        public string AppName
        {
            get
            {
                return appName;
            }
        }

        public IEnumerable<ESpace> PendingESpaces
        {
            get
            {
                return pendingESpaces;
            }
        }

        public ESpace PendingFrontOfficeEspace
        {
            get
            {
                return pendingFrontOfficeEspace;
            }
            set
            {
                pendingFrontOfficeEspace = value;
            }
        }

        public ESpace PendingBackOfficeEspace
        {
            get
            {
                return pendingBackOfficeEspace;
            }
            set
            {
                pendingBackOfficeEspace = value;
            }
        }

        public GlobalObjectKey PendingWebThemeGlobalKey
        {
            get
            {
                return pendingWebThemeGlobalKey;
            }
            set
            {
                pendingWebThemeGlobalKey = value;
            }
        }

        public GlobalObjectKey PendingMobileThemeGlobalKey
        {
            get
            {
                return pendingMobileThemeGlobalKey;
            }
            set
            {
                pendingMobileThemeGlobalKey = value;
            }
        }

        public void AddPendingESpace(ESpace eSpace)
        {
            pendingESpaces.Add(eSpace);
        }

        /// <summary>
        /// Clears every slot that refers to the module: the module slots by reference identity, the
        /// theme keys by ownership.
        /// </summary>
        public void RemovePendingESpace(ESpace eSpace)
        {
            pendingESpaces.Remove(eSpace);
            if (ReferenceEquals(PendingFrontOfficeEspace, eSpace))
            {
                PendingFrontOfficeEspace = null;
            }
            if (ReferenceEquals(PendingBackOfficeEspace, eSpace))
            {
                PendingBackOfficeEspace = null;
            }
            if (PendingWebThemeGlobalKey.BelongsTo(eSpace))
            {
                PendingWebThemeGlobalKey = null;
            }
            if (PendingMobileThemeGlobalKey.BelongsTo(eSpace))
            {
                PendingMobileThemeGlobalKey = null;
            }
        }

        /// <summary>
        /// Theme keys are not considered, so an application holding only theme keys counts as
        /// empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return pendingESpaces.IsEmpty() && PendingFrontOfficeEspace is null && PendingBackOfficeEspace is null;
            }
        }
    }

    private partial class PendingApplicationRegistry : IDisposable
    {
        /// <summary>
        /// Keeps the presenter so uploads can save the application and read the current login's
        /// host info.
        /// </summary>
        private ServerPagePresenter presenter;
        /// <summary>
        /// Keyed by application key; an entry is removed once its application becomes empty.
        /// </summary>
        private Dictionary<ObjectKey, PendingApplication> pendingApplications = new Dictionary<ObjectKey, PendingApplication>();

        /// <summary>
        /// The static events hold this registry and its presenter until Dispose unsubscribes.
        /// </summary>
        public PendingApplicationRegistry(ServerPagePresenter presenter)
        {
            this.presenter = presenter;
            ESpaceInstances.ESpaceUnload += HandleSpaceUnload;
            ESpaceInstances.ESpaceUpload += HandleSpaceUpload;
        }

        public void Dispose()
        {
            ESpaceInstances.ESpaceUnload -= HandleSpaceUnload;
            ESpaceInstances.ESpaceUpload -= HandleSpaceUpload;
        }

        /// <summary>
        /// The first call for a key fixes the application name; later calls with the same key keep
        /// it. The key is also stamped on the module so the upload handler can record it.
        /// </summary>
        public void AddPendingSpace(ObjectKey appKey, string appName, ESpace eSpace)
        {
            GetOrCreateApplication(appKey, appName).AddPendingESpace(eSpace);
            eSpace.PendingApplicationKey = appKey;
        }

        /// <summary>
        /// A null key returns null instead of reaching the dictionary lookup.
        /// </summary>
        public PendingApplication FindPendingApplication(ObjectKey appKey)
        {
            PendingApplication application = null;
            if (appKey != null)
            {
                pendingApplications.TryGetValue(appKey, out application);
            }
            return application;
        }

        /// <summary>
        /// Carries the module being searched for into the predicate passed to FirstOrDefault.
        /// </summary>
        private sealed class EspaceContainsMatcher
        {
            public ESpace Espace;

            internal bool ContainsEspace(PendingApplication application) => application.PendingESpaces.Contains(Espace);
        }

        /// <summary>
        /// Linear scan that matches only through PendingESpaces, so a module set only as front
        /// office is not found here.
        /// </summary>
        private PendingApplication FindApplicationForSpace(ESpace eSpace)
        {
            var matcher = new EspaceContainsMatcher();
            matcher.Espace = eSpace;
            return pendingApplications.Values.FirstOrDefault(matcher.ContainsEspace);
        }

        /// <summary>
        /// The name is used only when the entry is created.
        /// </summary>
        private PendingApplication GetOrCreateApplication(ObjectKey appKey, string appName)
        {
            PendingApplication application;
            if (!pendingApplications.TryGetValue(appKey, out application))
            {
                application = new PendingApplication(appKey, appName);
                pendingApplications.Add(appKey, application);
            }
            return application;
        }

        /// <summary>
        /// Ignores modules that belong to no pending application. When the uploaded module fills
        /// one of the application's front-office, back-office or theme slots, the application is
        /// saved to the server first.
        /// </summary>
        private void HandleSpaceUpload(ESpace eSpace)
        {
            PendingApplication application = FindApplicationForSpace(eSpace);
            if (application == null)
            {
                return;
            }
            if (ReferenceEquals(application.PendingFrontOfficeEspace, eSpace) || ReferenceEquals(application.PendingBackOfficeEspace, eSpace) || application.PendingWebThemeGlobalKey.BelongsTo(eSpace) || application.PendingMobileThemeGlobalKey.BelongsTo(eSpace))
            {
                presenter.SaveApplicationToServer(application.AppKey, application.AppName);
            }
            // Runs before the removal below because that removal clears the module's
            // PendingApplicationKey, which this record stores.
            ServiceStudio.UserSettings.Settings.Instance.StoreRecentModule(new RecentItemInfo()
            {
                HostInfo = ((ILoginInfoBase)presenter.Concrete().ServerCommunicationsProvider.LoginInfo).HostInfo,
                ESpace = eSpace.Name,
                ESpaceKey = eSpace.Key.ToString(),
                ApplicationKey = eSpace.PendingApplicationKey?.ToString(),
                ApplicationIsIsolated = eSpace.IsInIsolated,
                Path = eSpace.LastSavePath,
                LastOpenedDate = DateTime.UtcNow
            });
            RemoveSpaceFromApplication(application, eSpace);
        }

        /// <summary>
        /// Drops the application entry once nothing pending remains and detaches the module from
        /// it.
        /// </summary>
        private void RemoveSpaceFromApplication(PendingApplication application, ESpace eSpace)
        {
            application.RemovePendingESpace(eSpace);
            if (application.IsEmpty)
            {
                pendingApplications.Remove(application.AppKey);
            }
            eSpace.PendingApplicationKey = null;
        }

        private void UnregisterSpace(ESpace eSpace)
        {
            PendingApplication application = FindApplicationForSpace(eSpace);
            if (application != null)
            {
                RemoveSpaceFromApplication(application, eSpace);
            }
        }

        /// <summary>
        /// An unloaded module is dropped from its pending application without saving anything.
        /// </summary>
        private void HandleSpaceUnload(ESpace eSpace)
        {
            UnregisterSpace(eSpace);
        }

        /// <summary>
        /// Does not add the module to PendingESpaces, so the upload and unload handlers find this
        /// application only if the module was also added with AddPendingSpace.
        /// </summary>
        public void SetFrontOfficeSpace(ObjectKey appKey, string appName, ESpace eSpace)
        {
            GetOrCreateApplication(appKey, appName).PendingFrontOfficeEspace = eSpace;
        }
    }
}
