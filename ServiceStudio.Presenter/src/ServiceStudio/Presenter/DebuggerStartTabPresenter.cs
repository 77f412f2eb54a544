/*
 * Runs the debugger start tab with two select-item presenters: one picks the entry module and the
 * other picks the debugger target, which is a browser adapter factory. The entry list starts from
 * DebuggerManager's local list for the active eSpace. When logged in, entries fetched from the
 * server are added. Each selection is pushed back to DebuggerManager, and the target choice is
 * saved in Settings through DebuggerTarget. The view reads state through callback events. After a
 * login, the first status query that allows debugging reloads both combos and starts a server
 * refresh of the entries on a background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Commands;
using ServiceStudio.View;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Presenter
{
    public class DebuggerStartTabPresenter : AbstractPresenter, IDebuggerStartTabPresenter
    {
        private readonly IDebuggerStartTabView _view;
        /// <summary>
        /// The selected target GUID as a string; once set, the getter returns it in preference to
        /// the setting.
        /// </summary>
        private string _debuggerTarget;
        /// <summary>
        /// The backing list for the entry combo; it is replaced on each rebuild, and
        /// FindEntryESpace maps combo keys back through it.
        /// </summary>
        private List<EntryESpace> _entryESpaces = new List<EntryESpace>();
        private static readonly Icon ICON = "appTile_120".ToIcon();
        private static readonly Icon ICON_BACK = "back_24x24".ToIcon();
        private static readonly Icon ICON_REF_RESOURCES = "ReferenceResources_24x24".ToIcon();
        private const int ADVISED_MIN_TEXT_PRESENTED = 3;
        private const int MIN_SEARCH_TEXT_MIGHT_APPEAR = 3;

        private readonly ISelectItemPresenter _comboEntryESpace;

        /// <summary>
        /// The view reads this through GetErrorMessage; SetErrorMessage edits its fields and
        /// ClearErrorMessage replaces it.
        /// </summary>
        internal DebuggerErrorMessage DebuggerErrorMessage;

        private readonly ISelectItemPresenter _comboRuntimeTarget;
        private bool _espaceTypeIsNewRuntime;
        private const string LEARN_MORE_ABOUT_DEBUG_MESSAGE = "Learn more about debugging";

        /// <summary>
        /// The canStartDebugging result of the previous GetDebuggerStartTabInfo call, so that call
        /// can tell when debugging has just become possible.
        /// </summary>
        private bool _isStartDebuggingDisabled;
        /// <summary>
        /// Set by LoginInfoChanged and cleared once GetDebuggerStartTabInfo has done the reload
        /// that follows a login.
        /// </summary>
        private bool _isLoggingIn;
        private bool _isStartingDebugger;

        private const string TELEMETRY_EVENT_CATEGORY_NAME = "Debugger Pane";

        /// <summary>
        /// Left lazily ordered by SetSupportedTargets; the items built from it are materialised
        /// there.
        /// </summary>
        private IEnumerable<BrowserAdapterFactory> _availableFactories = Enumerable.Empty<BrowserAdapterFactory>();

        /// <summary>
        /// The view must also implement IDebuggerStartTabViewModule and IWebView, because the
        /// constructor casts it to both.
        /// </summary>
        public DebuggerStartTabPresenter(string id, IPresenter parentPresenter, IDebuggerStartTabView view) : base(id, parentPresenter as AbstractPresenter, MergeContext.None, view)
        {
            _view = view;

            Aggregator.ActiveESpaceChanged += OnActiveESpaceChanged;
            ((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider.LoginChanged += LoginInfoChanged;

            _comboEntryESpace = PresenterFactory.Current.CreateSelectItemPresenter(GetProfilingEntryModule(), _view.SelectEntryModuleView.View, EntryModuleTexts.NOTE_TEXT, ADVISED_MIN_TEXT_PRESENTED, InputSize.Short, true, EntryModuleTexts.SELECT_ENTRY_MODULE_DIALOG_TITLE);

            // No server fetch happens here, only the local list; First() requires that list to be
            // non-empty.
            var entries = UpdateAndGetEntryESpacesAsViewObjects(false, true);
            _comboEntryESpace.SetItems(entries, entries.First());


            // Handlers are attached only after the first SetItems, so that initial call reaches
            // none of them.
            _comboEntryESpace.ItemsListRequested += LoadModuleComboboxWithEntryESpaces;
            _comboEntryESpace.SelectedItemChanged += OnSelectedModuleChanged;

            // No items are set here; the target list is filled when the combo asks for it or when
            // the active eSpace changes.
            _comboRuntimeTarget = PresenterFactory.Current.CreateSelectItemPresenter(GetRuntimeTargetDescription(), _view.SelectTargetView.View, string.Empty, MIN_SEARCH_TEXT_MIGHT_APPEAR, InputSize.Short, false, EntryModuleTexts.SELECT_ENTRY_MODULE_DIALOG_TITLE);
            _comboRuntimeTarget.ItemsListRequested += LoadTargetComboboxWithActiveESpace;
            _comboRuntimeTarget.SelectedItemChanged += OnSelectedTargetChanged;

            _view.DebuggerDocLinkClicked += OpenDocsUrl;
            _view.StartDebuggerClicked += StartDebugger;
            // These are pull callbacks: the view calls them to read the current state, and the
            // presenter returns it.
            _view.GetErrorMessage += GetErrorMessage;
            _view.GetIsStartDebuggerDisabled += GetIsStartDebuggerDisabled;
            _view.GetDebuggerStartTabInfo += GetDebuggerStartTabInfo;

            ((IDebuggerStartTabViewModule)view).OpenInBrowserChecked = Settings.Instance.OpenInBrowser;
            ((IDebuggerStartTabViewModule)view).OpenInBrowserCheckedChanged += this.OnOpenInBrowserCheckedChanged;
            ((IWebView)view).ViewFocused += ViewFocused;
            ((IWebView)view).Load();
        }

        /// <summary>
        /// OpenDocsUrl passes this to ShowHelpTopic.
        /// </summary>
        public override int HelpId => 30134;

        /// <summary>
        /// Reading this has a side effect: it first repairs the saved setting, then returns the
        /// cached value, the saved value, or Guid.Empty.
        /// </summary>
        [DoNotObfuscate]
        public Guid DebuggerTarget
        {
            get
            {
                var selectedTarget = Settings.Instance.SelectedTargetForClientSideDebugger;

                // If the saved GUID string matches no registered factory, it is reset to the first
                // factory, or to null when there is none. For example, a stale "X" with factories
                // [A, B] becomes A's GUID.
                if (selectedTarget == null || PluginProvider.BrowserAdapterFactories.All(x => x.GetGuid().ToString() != selectedTarget))
                {
                    var firstAvailableBrowserAdapter = PluginProvider.BrowserAdapterFactories.FirstOrDefault();
                    Settings.Instance.SelectedTargetForClientSideDebugger = firstAvailableBrowserAdapter?.GetGuid().ToString();
                }

                // The cached value wins even when the saved setting was just reset above.
                if (_debuggerTarget != null)
                    return new Guid(_debuggerTarget);

                _debuggerTarget = Settings.Instance.SelectedTargetForClientSideDebugger;
                if (Settings.Instance.SelectedTargetForClientSideDebugger != null)
                    return new Guid(Settings.Instance.SelectedTargetForClientSideDebugger);

                // This is reached only when no factory is registered.
                return Guid.Empty;
            }
            // The cache and the saved setting are written together, both in Guid.ToString() form,
            // so the string comparisons above match.
            set => _debuggerTarget = Settings.Instance.SelectedTargetForClientSideDebugger = value.ToString();
        }

        public void SetErrorMessage(string errorDetails, string errorDescription)
        {
            DebuggerErrorMessage.errorDetails = errorDetails;

            DebuggerErrorMessage.errorDescription = errorDescription;
            // The view refreshes by reading the updated message back through GetErrorMessage.
            _view.RefreshErrorMessage();
        }

        public void ClearErrorMessage()
        {
            DebuggerErrorMessage = new DebuggerErrorMessage();
            _view.ClearErrorMessage();
        }

        public bool EspaceTypeIsNewRuntime
        {
            get => _espaceTypeIsNewRuntime;
            // The flag is pushed to the view on every set, even when the value is unchanged.
            set
            {
                _espaceTypeIsNewRuntime = value;
                _view.SetEspaceTypeIsNewRuntime(_espaceTypeIsNewRuntime);
            }
        }

        /// <summary>
        /// Rebuilds the entry combo, either from the given entries or from the local and server
        /// lists. It then selects the active eSpace's entry and propagates the selection only if
        /// the key changed.
        /// </summary>
        public void RefreshEntryESpacesCombobox(IEnumerable<EntryESpace> entryESpacesToRefresh = null)
        {
            try
            {
                if (Aggregator.ActiveESpace is null)
                    return;

                // A false result from Login aborts the refresh and leaves the combo as it was.
                if (!ServerOperations.Login((ITopLevelPresenter)Aggregator, null, null, null, default(Icon)))
                    return;

                // The previous key is captured before the list is replaced, so a change of
                // selection can be detected afterwards.
                var previousKey = _comboEntryESpace.SelectedItem.key;

                IEnumerable<Item> entries = null;
                if (entryESpacesToRefresh != null)
                {
                    _entryESpaces = entryESpacesToRefresh.ToList();
                    entries = _entryESpaces.Select(espace => espace.AsViewItem());
                }
                else
                {
                    // Includes server entries, with isVerySlowOperation set to false.
                    entries = UpdateAndGetEntryESpacesAsViewObjects(true, false);
                }

                // The active eSpace is checked again, because it can change while the server list
                // is being fetched.
                if (Aggregator?.ActiveESpace is null) return;

                var activeEntry = DebuggerManager.GetEntryESpace(Aggregator, _entryESpaces).AsViewItem();
                _comboEntryESpace.SetItems(entries, activeEntry);

                // The change goes through the Item overload, which also refreshes the Start button
                // state.
                if (previousKey != activeEntry.key)
                {
                    OnSelectedModuleChanged(activeEntry);
                }
            }
            catch (CommunicationException e)
            {
                Runtime.Instance.ShowPlatformServerMessage(Aggregator, e.ToMessageDefinition(((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider.LoginInfo.HostInfo), null);
            }
        }

        public void RefreshTargetCombobox(IEspace activeESpace)
        {

            // SetSupportedTargets ignores an empty result, so the previous target items stay in
            // place when no factory applies.
            SetSupportedTargets(PluginProvider.BrowserAdapterFactories.Where(f => f.AppliesTo(activeESpace.ESpaceType)));
        }

        /// <summary>
        /// Rebuilds _entryESpaces and returns a lazy projection of that list into combo items.
        /// </summary>
        protected IEnumerable<Item> UpdateAndGetEntryESpacesAsViewObjects(bool fetchExternalEntries = true, bool isVerySlowOperation = true)
        {
            UpdateEntryESpaces(fetchExternalEntries, isVerySlowOperation);
            return _entryESpaces.Select(espace => espace.AsViewItem());
        }

        private void UpdateEntryESpaces(bool fetchExternalEntries = true, bool isVerySlowOperation = true)
        {
            // The local entries come first; server entries are appended after them.
            _entryESpaces = DebuggerManager.CreateEntryESpaceList(Aggregator.ActiveESpace);

            if (fetchExternalEntries)
            {
                var externalEntryESpaces = GetExternalEntryESpaces(isVerySlowOperation);
                // A null result, meaning not logged in or a communication failure, leaves only the
                // local entries.
                if (externalEntryESpaces != null)
                {
                    _entryESpaces.AddRange(externalEntryESpaces);
                }
            }
        }

        private IEnumerable<EntryESpace> GetExternalEntryESpaces(bool isVerySlowOperation = true)
        {
            // Returns null without contacting the server when not logged in.
            if (!((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider.IsLoggedIn)
                return null;

            try
            {
                return DebuggerManager.GetEntryESpaces(Aggregator, isVerySlowOperation, out bool asyncCall);
            }
            catch (CommunicationException e)
            {
                // After the error is shown the method falls through and returns null, so callers
                // keep the local list.
                Runtime.Instance.ShowPlatformServerMessage(Aggregator, e.ToMessageDefinition(((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider.LoginInfo.HostInfo), null);
            }
            return null;
        }

        private bool GetIsStartDebuggerDisabled()
        {
            // A selected item with a null key disables Start.
            return _comboEntryESpace.SelectedItem.key == null;
        }

        private void OnActiveESpaceChanged()
        {
            if (Aggregator.ActiveESpace is null)
                return;

            var activeEspace = Aggregator.ActiveESpace;

            DebuggerManager.UpdateDebuggerStatus(Aggregator);
            // The setter also pushes the flag to the view.
            EspaceTypeIsNewRuntime = Aggregator.ActiveESpace.ESpaceType.IsNewRuntime();
            if (EspaceTypeIsNewRuntime)
                SetSupportedTargets(PluginProvider.BrowserAdapterFactories.Where(f => f.AppliesTo(Aggregator.ActiveESpace.ESpaceType.ToString().ParseEnum<BridaNia.Model.Plugins.SegmentationKind>())));
            // This filters by the eSpace type itself; because SetSupportedTargets ignores empty
            // sets, the items that remain come from the last call that matched any factory.
            RefreshTargetCombobox(activeEspace);

            // A full rebuild, including server entries, using the slow-operation default.
            var entries = UpdateAndGetEntryESpacesAsViewObjects();
            var defaultItem = entries.First();
            _comboEntryESpace.SetItems(entries, defaultItem);
            // The first entry is selected and explicitly pushed to DebuggerManager, and the Start
            // button is refreshed.
            OnSelectedModuleChanged(defaultItem);
        }

        public void SetSupportedTargets(IEnumerable<BrowserAdapterFactory> factories)
        {
            // A null or empty set changes neither the items nor the target.
            if (factories == null)
                return;

            if (!factories.Any())
            {
                return;
            }

            // As we're removing selection, we're resetting the settings. This will automatically
            // restore the available selection to the first one.
            if (!factories.Select(af => af.GetGuid()).Contains(DebuggerTarget))
            {
                // The first factory is taken in the given order, before sorting. For example,
                // given [B "Zeta", A "Alpha"] and a target of C, the target becomes B, and below
                // the items are Alpha then Zeta with Zeta selected.
                DebuggerTarget = factories.First().GetGuid();
            }

            _availableFactories = factories.OrderBy(f => f.Description);
            var factoryItems = _availableFactories.Select(f => new Item { key = f.GetGuid().ToString(), name = f.Description }).ToArray();

            // Single needs exactly one item whose key equals the target, so duplicate factory
            // GUIDs would throw here.
            _comboRuntimeTarget.SetItems(factoryItems, factoryItems.Single(i => i.key == DebuggerTarget.ToString()));
        }

        /// <summary>
        /// Detaches the combo, aggregator and login handlers so those sources no longer call into
        /// this presenter after disposal.
        /// </summary>
        public override void Dispose()
        {
            _comboEntryESpace.ItemsListRequested -= LoadModuleComboboxWithEntryESpaces;
            _comboEntryESpace.SelectedItemChanged -= OnSelectedModuleChanged;

            _comboRuntimeTarget.ItemsListRequested -= LoadTargetComboboxWithActiveESpace;
            _comboRuntimeTarget.SelectedItemChanged -= OnSelectedTargetChanged;

            Aggregator.ActiveESpaceChanged -= OnActiveESpaceChanged;
            ((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider.LoginChanged -= LoginInfoChanged;

            base.Dispose();
        }

        private DebuggerErrorMessage GetErrorMessage()
        {
            return DebuggerErrorMessage;
        }

        protected override void InnerRefreshView()
        {
            base.InnerRefreshView();
            // The view then pulls fresh status through GetDebuggerStartTabInfo.
            _view.RefreshDebuggerStartTabInfo();
        }

        private void LoginInfoChanged(ServerCommunicationsProvider obj)
        {
            // Only flags the reload; GetDebuggerStartTabInfo performs it the next time status
            // allows debugging.
            _isLoggingIn = true;
            DebuggerManager.UpdateDebuggerStatus(Aggregator);
        }

        private DebuggerStartTabInfo GetDebuggerStartTabInfo()
        {
            var (canStartDebugging, cannotStartDebuggingReason) = DebuggerManager.GetDebuggerStatus(Aggregator);

            // The reload runs once, on a false-to-true change of canStartDebugging while a login
            // is pending. If debugging is still blocked, _isLoggingIn stays set for a later call.
            if (!_isStartDebuggingDisabled && canStartDebugging)
            {
                if (_isLoggingIn)
                {
                    if (Aggregator.ActiveESpace != null)
                    {
                        VerifyAndUpdateActiveESpaceEntryModuleExists();
                    }
                    _isLoggingIn = false;
                }
            }
            _isStartDebuggingDisabled = canStartDebugging;

            return new DebuggerStartTabInfo { canStartDebugging = canStartDebugging, cannotStartDebuggingReason = cannotStartDebuggingReason };
        }

        private void VerifyAndUpdateActiveESpaceEntryModuleExists()
        {
            ((IWebView)_comboRuntimeTarget.View).Load();
            ((IWebView)_comboEntryESpace.View).Load();
            // Selects the active eSpace's own entry immediately, before the server list arrives.
            _comboEntryESpace.SelectedItem = DebuggerManager.CreateEntryESpace(Aggregator.ActiveESpace).AsViewItem();
            var activeEspace = Aggregator.ActiveESpace;
            // The Item overload pushes the entry to DebuggerManager and refreshes the Start
            // button.
            OnSelectedModuleChanged(DebuggerManager.CreateEntryESpace(Aggregator.ActiveESpace).AsViewItem());
            RefreshTargetCombobox(activeEspace);

            // The full server-backed entry refresh runs on the task runner without cancellation
            // and replaces the provisional list.
            TaskRunnerProvider.Instance.Run(ReloadEntryESpacesCombobox, CancellationToken.None);
        }

        private void ViewFocused()
        {
            Aggregator.HandleChildEditorActivation(null, false);
        }

        private void OnOpenInBrowserCheckedChanged(bool isChecked)
        {
            // The checkbox state is saved at once to the user settings.
            Settings.Instance.OpenInBrowser = isChecked;
        }

        private void LoadModuleComboboxWithEntryESpaces()
        {
            // A list request triggers a full refresh, including the Login call and the server
            // fetch.
            RefreshEntryESpacesCombobox();
        }

        private void LoadTargetComboboxWithActiveESpace()
        {
            RefreshTargetCombobox(Aggregator.ActiveESpace);
        }

        private string GetProfilingEntryModule()
        {
            // The label of the entry combo, passed when it is created.
            return "Entry Module";
        }

        private string GetRuntimeTargetDescription()
        {
            return "Debugger Target";
        }

        private void StartDebugger()
        {
            // Prevent double clicking on the start now event
            if (_isStartingDebugger) return;
            try
            {
                _isStartingDebugger = true;
                AutoRegistryType<DebuggerCommands.StartDebugger>.Instance.Execute(ParentPresenter.Aggregator, ParentPresenter.Aggregator);
            }
            finally
            {
                // Cleared in finally so a failed start does not block later clicks.
                _isStartingDebugger = false;
            }
        }

        private void OnSelectedTargetChanged(Item item)
        {
            // The key is a GUID string built in SetSupportedTargets, so parsing it succeeds; the
            // setter persists the choice.
            DebuggerTarget = new Guid(item.key);
        }

        private void OnSelectedModuleChanged(EntryESpace entry)
        {
            // Passing refreshDebuggerPane: true makes DebuggerManager refresh the debugger pane.
            DebuggerManager.SetEntryESpace(Aggregator, entry, refreshDebuggerPane: true);
        }

        private void OpenDocsUrl()
        {
            HelpCommands.ShowHelpTopic((ITopLevelPresenter)Aggregator, HelpId, LEARN_MORE_ABOUT_DEBUG_MESSAGE);
        }

        private void OnSelectedModuleChanged(Item selectedItem)
        {
            // Gives null when no entry has the key, and that null is passed on as it is.
            var foundEntry = FindEntryESpace(selectedItem.key);
            OnSelectedModuleChanged(foundEntry);
            // Update "Start debugger button" disable status on selected module change
            _view.RefreshIsStartDebuggerDisabled();
        }

        private EntryESpace FindEntryESpace(string key)
        {
            // Keys are compared as strings; a null item key matches the first entry whose Key is
            // null.
            return _entryESpaces.FirstOrDefault(e => e.Key?.ToString() == key);
        }

        /// <summary>
        /// This method will load the entry module combobox with the applications in
        /// the server
        /// </summary>
        private void ReloadEntryESpacesCombobox()
        {
            // Takes no parameters so it can be passed to TaskRunnerProvider.Run as a method group,
            // which the optional parameter of RefreshEntryESpacesCombobox would prevent.
            RefreshEntryESpacesCombobox();
        }
    }
}
