/*
 * A one-module editor whose presenter roles (aggregator, top-level presenter, drop target) all
 * resolve to the editor itself, whose command target is the module, and whose opened-module list
 * holds only that module. The remaining members are inert. Event accessors drop their handlers,
 * view and state calls do nothing, and lookups return null, false or empty values. The login
 * dialog and the server provider both report that no session exists. Each instance gets a
 * process-wide unique id, which also serves as its telemetry location.
 */
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.BuiltInBehaviors.Tests;

/// <summary>
/// The test's editor of one module: it stands where the IDE's module tab (ServiceStudio.Presenter AggregatorPresenter) stands, which can't
/// be built here (its panes read ServiceStudio.Presenter's hidden string table). Commands run in its presenter context and the undo
/// manager finds the module's edits through its OpenedESpaces. It has no panes or views, shows every kind of element
/// (as the module tree does) and its server connection has not logged in.
/// </summary>
internal sealed class Editor : IBaseAggregatorPresenter
{
    /// <summary>
    /// Shared by every editor in the process and only changed through Interlocked, so editors built
    /// on parallel test threads still get distinct ids.
    /// </summary>
    private static int count;

    public Editor(ESpace eSpace)
    {
        ActiveESpace = eSpace;
        // Interlocked.Increment returns the new value, so the first editor is "Editor1" and the
        // second is "Editor2".
        Id = "Editor" + Interlocked.Increment(ref count);
    }

    public string Id { get; }
    public ESpace ActiveESpace { get; }
    /// <summary>
    /// A new one-element array on each read, so callers that enumerate opened modules always see
    /// exactly this module.
    /// </summary>
    public IEnumerable<ESpace> OpenedESpaces => new[] { ActiveESpace };
    public ESpace OwnerESpace => ActiveESpace;
    /// <summary>
    /// A fresh context on each call, with the editor filling both constructor arguments.
    /// </summary>
    public PresenterContext GetPresenterContext() => new PresenterContext(this, this);
    public IBaseAggregatorPresenter Aggregator => this;
    public IBaseTopLevelPresenter TopLevelPresenter => this;
    /// <summary>
    /// Commands are aimed at the module object itself rather than at any selected element.
    /// </summary>
    public ICommandTarget CommandTarget => ActiveESpace;

    public IEditorPresenter ActiveEditor => null;
    public IEditorPresenter SelectedEditor => null;
    public string DeveloperId => null;
    /// <summary>
    /// The empty accessors keep no handler, so subscribing never holds a reference and the event is
    /// never raised.
    /// </summary>
    public event Action<ESpace> ESpaceLoaded { add { } remove { } }
    public void ReplaceText(AbstractObject obj, string textToFind, string textToReplace) { }
    public void StartStarsAnimation(AbstractObject obj) { }
    public IPresenterState GetPresenterState() => null;
    public void RestorePresenterState(IPresenterState state) { }
    public void SetProblemInScaffolding(string scaffoldingErrorMessage) { }
    public void ShowVerifyMessages() { }
    public BridaNia.Model.IModelServices ModelServices => null;
    /// <summary>
    /// Every kind is accepted, so no element is filtered out of what the editor shows.
    /// </summary>
    public bool CanDisplayKind(AbstractObjectKind kind) => true;
    public bool CanDisplayProperties => false;
    public bool ReadOnlyMode => false;
    public MergeContext MergeContext => MergeContext.None;
    public IPresenter ParentPresenter => null;
    public IEnumerable<IPresenter> ChildPresenters => Array.Empty<IPresenter>();
    public event Action<bool> Activated { add { } remove { } }
    public IEnumerable<InteractionItem> GetSpecialInteractionItems(InteractionType interactionType) => Array.Empty<InteractionItem>();
    public DragDrop.IDropTarget DefaultDropTarget => this;
    public void OnAfterNewObjectChild(CommandResult cmdResult) { }
    /// <summary>
    /// Only the module object counts as a root, compared with ==.
    /// </summary>
    public bool IsRoot(AbstractObject obj) => obj == ActiveESpace;
    public void Dispose() { }
    public void Activate() { }
    public bool RefreshView() => false;
    public bool ForceRefreshView() => false;
    public string LocationNameForTelemetry => Id;
    /// <summary>
    /// Reports that no login took place without showing anything; together with IsUnattended this
    /// keeps any login path non-interactive.
    /// </summary>
    public bool ShowLoginDialog() => false;
    public bool IsUnattended => true;
    /// <summary>
    /// Each editor owns one offline provider, created with it and kept for its lifetime.
    /// </summary>
    public IServerCommunicationsProvider ServerCommunicationsProvider { get; } = new OfflineServer();
    /// <summary>
    /// Runs the action at once on the caller's thread and disables nothing around it.
    /// </summary>
    public void DisableCommandCompleteIn(Action action) => action();
    public void ShowIdentityError(IdentityServiceException e) { }
    /// <summary>
    /// A new, empty parameter set on each call, so no caller sees another's additions.
    /// </summary>
    public TelemetryParameters GetCustomTelemetry() => new TelemetryParameters();

    /// <summary>The editor's server connection before any login: no server, so no licensing, properties or features.</summary>
    private sealed class OfflineServer : IServerCommunicationsProvider
    {
        public IExtendedLoginInfo LoginInfo => null;
        public bool IsLoggedIn => false;
        public string Protocol => null;
        public ServerLicensingInfo? ServerLicensingInfo => null;
        public ServerApplicationsInfo ServerApplicationsInfo => null;
        public DatabaseProviderKey DatabaseProviderKey => null;
        public IEnumerable<Pair<string, ObjectKey>> GetUserProviders(ObjectKey eSpaceKey) => Enumerable.Empty<Pair<string, ObjectKey>>();
        /// <summary>
        /// A new empty dictionary per read, so a caller's changes never reach the next reader.
        /// </summary>
        public IDictionary<string, string> ServerProperties => new Dictionary<string, string>();
        public bool SupportsWebReferencesWithEnums => false;
        public bool? SupportsConvertToAdvancedQuery => null;
        public bool SearchInOtherModules => false;
        public bool IsSandboxMode => false;
        /// <summary>
        /// Settable and initially null, and kept per provider instance, so a value written by a
        /// command is read back unchanged.
        /// </summary>
        public string ApplicationServerKind { get; set; }
        public string ApplicationServerVersion { get; set; }
        public ServerModelFeaturesInfo ServerModelFeaturesInfo => null;
        public IDictionary<ObjectKey, DatabaseProviderKey> GetExternalEntitiesDatabaseProviders(ObjectKey eSpaceKey) => new Dictionary<ObjectKey, DatabaseProviderKey>();
        public IEnumerable<ObjectKey> GetMobilePlugins(ObjectKey espaceKey, ObjectKey appKey) => Enumerable.Empty<ObjectKey>();
    }
}
