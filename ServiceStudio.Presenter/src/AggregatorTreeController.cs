using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.View;

/// <summary>
/// The Tree Aggregator presenter.
/// </summary>
internal class AggregatorTreeController : ITreeNavigator, IDisposable
{
    // -----------------------------------------------------
    //  Private Members

    /// <summary>
    /// The trees inside the tree aggregator.
    /// </summary>
    private readonly IList<TreeInfo> trees;

    /// <summary>
    /// The tab id of the selected tree.
    /// </summary>
    private string selectedTreeId;

    /// <summary>
    /// The identifier of the eSpace tree of the active tree.
    /// </summary>
    private string selectedESpaceId;

    /// <summary>
    /// The parent aggregator presenter.
    /// </summary>
    private readonly IAggregatorPresenter aggregatorPresenter;

    /// <summary>
    /// Stores the current version of each tree identifier
    /// Key -> Tree identifier
    /// Value -> Version used to compose the exclusive key of the tree
    /// </summary>
    private readonly Dictionary<string, long> espaceTreesVersion = new Dictionary<string, long>();

    /// <summary>
    /// Stores the tree identifier that owns a given composed key
    /// Key -> Composed key of the tree
    /// Value -> Tree identifier owner of the specified key
    /// </summary>
    private readonly Dictionary<string, string> espaceTreeEntries = new Dictionary<string, string>();

    /// <summary>
    /// Weak mapping between each tree view and the tree it represents.
    /// </summary>
    private readonly ConditionalWeakTable<ITreeView, string> treeViewIds = new();

    /// <summary>
    /// The overall collection of eSpace trees.
    /// </summary>
    private readonly Dictionary<string, IESpaceTreePresenter> eSpaceTreeCollection = new Dictionary<string, IESpaceTreePresenter>();

    /// <summary>
    /// The tree aggregator.
    /// </summary>
    private readonly ITreeAggregatorPresenter treeAggregatorPresenter;

    // -----------------------------------------------------
    //  Events

    /// <summary>
    /// Called when the user changes the selection of a tree editor.
    /// </summary>
    public event Action<ITreeEditorPresenter> TreeEditorSelectionChanged;

    /// <summary>
    /// Called when a tree is selected for work.
    /// </summary>
    public event Action<string> SelectedTreeIdChanged;

    // -----------------------------------------------------
    //  Constructor

    /// <summary>
    /// Constructor of the AggregatorTreeController class.
    /// </summary>
    /// <param name="aggregatorPresenter">The parent aggregator presenter.</param>
    /// <param name="view">The tree aggregator view.</param>
    internal AggregatorTreeController(
        IAggregatorPresenter aggregatorPresenter,
        ITreeAggregatorView view)
    {
        this.aggregatorPresenter = aggregatorPresenter;

        // get the ordered tree tab names
        var espaces = EspaceTreeTabHelper.GetOrderedTabNames();
        // ActiveESpace may be null when no eSpace is open; every per-tab lookup below is guarded
        // by this flag instead of dereferencing it again.
        var atLeastOneESpaceActive = (this.aggregatorPresenter.ActiveESpace != null);

        this.trees = new List<TreeInfo>();
        var keyNumList = 0;
        foreach (var espaceId in espaces)
        {
            // Numbering starts at 1, so the first tab gets shortcut number 1 and the tooltip
            // matches the key that selects that tab.
            keyNumList++;

            // In case that have no eSpace open, we must hide the items in the tabs of the tree aggregator.
            this.trees.Add(new TreeInfo
            {
                Id = espaceId,
                DisplayName = espaceId == StringResources.LookupString(20703)
                    ? StringResources.LookupString(20693)
                    : espaceId,
                Tooltip = espaceId + StringResources.LookupString(20716) + GetShortcutDescription(keyNumList) +
                          StringResources.LookupString(20705),
                IsHidden = (atLeastOneESpaceActive
                    ? !EspaceTreeTabHelper.IsTabEnabled(
                        espaceId,
                        this.aggregatorPresenter.ActiveESpace)
                    : true),
                Icon = (atLeastOneESpaceActive
                    ? EspaceTreeTabHelper.GetTabIcon(espaceId, this.aggregatorPresenter.ActiveESpace.ESpaceType, true)
                    : Icon.Empty)
            });
        }

        // map the standard eSpace trees by adding them to the default tree aggregator view
        this.treeAggregatorPresenter =
            PresenterFactory.Current.CreateTreeAggregatorPresenter(StringResources.LookupString(20711), this.aggregatorPresenter, view, this.trees);

        // set the primary tree presenters
        this.AddESpaceTreeItems(espaces);
    }

    /// <summary>
    /// Gets the tree aggregator presenter.
    /// </summary>
    public ITreeAggregatorPresenter TreeAggregator => this.treeAggregatorPresenter;

    /// <summary>
    /// Gets the active tree with the selected eSpace if any.
    /// </summary>
    public IESpaceTreePresenter SelectedTreePresenter => this.eSpaceTreeCollection[this.selectedESpaceId];

    /// <summary>
    /// Gets the eSpace tree presenter collection.
    /// </summary>
    public IEnumerable<IESpaceTreePresenter> TreePresenters => this.eSpaceTreeCollection.Values;

    /// <summary>
    /// Instructs the tree to create the tree for given semantic tree name. Any previous tree with the same name is removed first.
    /// </summary>
    /// <param name="espaceId">The identifier under which the tree is added to the aggregator.</param>
    /// <param name="treeInfo">The <see cref="TreeInfo"/> associated with the semantic tree.</param>
    /// <returns>The tree view just created for the given semantic tree.</returns>
    public ITreeView CreateTreeView(
        string espaceId,
        TreeInfo treeInfo)
    {
        // Create an eSpace tree
        ITreeView view = null;
        var treeId = treeInfo.Id;
        // Before a tree is created for the first time, this yields the treeId followed by version
        // 0, which is non-empty, so RemoveTree is always called with the current key.
        var extensionTreeId = GetExclusiveKey(treeId);

        // Cleanup if needed
        if (!extensionTreeId.IsNullOrEmpty())
        {
            this.treeAggregatorPresenter.RemoveTree(extensionTreeId);
        }

        // Create the new exclusive key, i.e. tree identifier
        extensionTreeId = GetComposedKey(treeId);

        // Create a view only if it is supposed to be visible
        if (!treeInfo.IsDisabled)
        {
            // This will spawn a new tree view to the tree aggregator view.
            // The newly created view will be the one we keep here for events/manipulation
            view = this.treeAggregatorPresenter.CreateTreeView(extensionTreeId);
            // The weak table holds the view without keeping it alive; TryRegisterTreeView relies
            // on this entry to confirm that a view owns the current key.
            this.treeViewIds.Add(view, extensionTreeId);
        }

        // The caller's TreeInfo is changed in place to carry the versioned key, not the plain tree
        // id it came in with.
        treeInfo.Id = extensionTreeId;

        // Finish the setup on the tree aggregator presenter
        this.treeAggregatorPresenter.AddTree(espaceId, treeInfo);
        this.treeAggregatorPresenter.RefreshTrees();
        return view;
    }

    /// <summary>
    /// Removes the semantic tree with the given name from the current tree view. Can no longer manipulate the
    /// semantic tree once it is removed.
    /// </summary>
    /// <param name="espaceId">The name of the tree to remove.</param>
    /// <param name="view">The eSpace's tree view.</param>
    /// <returns>Whether the semantic tree was successfully removed.</returns>
    public bool TryRegisterTreeView(
        string espaceId,
        ITreeView view)
    {
        // Without a view there is nothing to remove
        if (view == null)
        {
            return false;
        }

        // The standard trees are never removed
        var found = this.trees.Any(treeInfo => treeInfo.Id == espaceId);
        // Standard tabs built in the constructor are never removed by this method.
        if (found)
        {
            return false;
        }

        // Remove tree from tree aggregator presenter
        string key = GetExclusiveKey(espaceId);
        // A view whose stored key is from an older version no longer matches the current exclusive
        // key and is rejected, so a stale view cannot remove its replacement.
        if (key.IsNullOrEmpty() ||
            !this.treeViewIds.TryGetValue(view, out var viewKey) ||
            viewKey != key)
        {
            return false;
        }

        this.treeViewIds.Remove(view);
        this.treeAggregatorPresenter.RemoveTree(key);
        this.treeAggregatorPresenter.RefreshTrees();
        return true;
    }

    /// <summary>
    ///     Gets or sets the active tree.
    /// </summary>
    public string SelectedTreeId
    {
        get => this.selectedTreeId;
        set
        {
            if (value == this.selectedTreeId)
            {
                return;
            }

            // get the active tree
            var activeTreeId = this.trees.FirstOrDefault(ti => ti.Id == value).Id;
            var isStandardTree = !activeTreeId.IsNullOrEmpty();

            // Update the current tree
            if (!isStandardTree)
            {
                // Non-standard trees are displayed under their versioned key, but selectedTreeId
                // keeps the plain id.
                activeTreeId = GetExclusiveKey(value);
            }

            // State changes only when the aggregator really displays the tree, so a failed display
            // leaves the previous selection in place.
            if (this.treeAggregatorPresenter.DisplayTree(activeTreeId))
            {
                if (isStandardTree)
                {
                    // selectedESpaceId follows only standard trees, which keeps
                    // SelectedTreePresenter's dictionary lookup valid.
                    this.selectedESpaceId = value;
                }

                this.selectedTreeId = value;
            }
        }
    }

    // updates the active tabs according to the tree
    public void UpdateTabs()
    {
        for (var i = 0; i < this.trees.Count; i++)
        {
            var treeInfo = this.trees[i];
            // With no active eSpace, the visibility and icon flags are left as they were, but each
            // tree is still pushed to the presenter.
            if (aggregatorPresenter.ActiveESpace != null)
            {
                treeInfo.IsHidden =
                    !EspaceTreeTabHelper.IsTabEnabled(treeInfo.Id, aggregatorPresenter.ActiveESpace);
                treeInfo.Icon = EspaceTreeTabHelper.GetTabIcon(treeInfo.Id,
                    aggregatorPresenter.ActiveESpace.ESpaceType, true);
            }

            treeAggregatorPresenter.UpdateTree(treeInfo);
        }

        treeAggregatorPresenter.RefreshTrees();
    }

    /// <summary>
    /// Subscribes to user selection changes of any new tree editor presenter.
    /// </summary>
    /// <param name="activeEditor">The newly active editor presenter.</param>
    public void OnTreeEditorChanged(ITreeEditorPresenter activeEditor)
    {
        ((IPresenterWithSelection)activeEditor).SelectionChangedByUser +=
            () => { this.TreeEditorSelectionChanged?.Invoke(activeEditor); };
    }

    /// <summary>
    /// Implements IDisposable.Dispose method
    /// </summary>
    public void Dispose()
    {
        // Unsubscribes before disposing so the presenter cannot call back into this controller
        // during or after teardown.
        this.treeAggregatorPresenter.SelectedTreeChanged -= this.OnSelectedTreeChanged;
        (this.treeAggregatorPresenter as IDisposable)?.Dispose();
    }

    // ITreeNavigator: the navigator's names of the members above.
    ITreeAggregatorPresenter ITreeNavigator.AggregatorPresenter => this.TreeAggregator;

    event Action<ITreeEditorPresenter> ITreeNavigator.EditorActivated
    {
        add => this.TreeEditorSelectionChanged += value;
        remove => this.TreeEditorSelectionChanged -= value;
    }

    event Action<string> ITreeNavigator.StatusMessageChanged
    {
        add => this.SelectedTreeIdChanged += value;
        remove => this.SelectedTreeIdChanged -= value;
    }

    IESpaceTreePresenter ITreeNavigator.SpaceTreePresenter => this.SelectedTreePresenter;

    IEnumerable<IESpaceTreePresenter> ITreeNavigator.SpaceTreePresenters => this.TreePresenters;

    string ITreeNavigator.SelectedPath
    {
        get => this.SelectedTreeId;
        set => this.SelectedTreeId = value;
    }

    void ITreeNavigator.Refresh() => this.UpdateTabs();

    // returns the parent tree information
    internal IEnumerable<TreeInfo> TreeInfos => this.trees;

    // returns the current exclusive key of the given tree
    private string GetExclusiveKey(string treeId)
    {
        // An unknown id is registered at version 0 as a side effect of this lookup.
        var version = this.espaceTreesVersion.GetOrAdd(treeId, () => 0L);
        return treeId + version.ToString();
    }

    // creates a new exclusive key for the given tree, replacing the previous one
    private string GetComposedKey(string treeId)
    {
        var version = this.espaceTreesVersion.GetOrAdd(treeId, () => 0L);
        var previousKey = treeId + version.ToString();
        // Drops the reverse entry for the old key so that OnSelectedTreeChanged cannot map a stale
        // key.
        this.espaceTreeEntries.Remove(previousKey);

        version = version + 1;
        this.espaceTreesVersion[treeId] = version;

        this.espaceTreeEntries.Add(treeId + version.ToString(), treeId);
        return treeId + version.ToString();
    }

    // creates the standard eSpace trees and selects the second one
    private void AddESpaceTreeItems(IEnumerable<string> espaces)
    {
        foreach (var espaceId in espaces)
        {
            AddESpaceTree(espaceId);
        }

        // Needs at least two tab names; Second() on a shorter sequence has no element to return.
        this.selectedTreeId = espaces.Second();
        this.selectedESpaceId = this.selectedTreeId;
        this.treeAggregatorPresenter.DisplayTree(espaces.Second());
        // Subscribing after the initial DisplayTree means the startup selection does not raise
        // SelectedTreeIdChanged.
        this.treeAggregatorPresenter.SelectedTreeChanged += this.OnSelectedTreeChanged;
    }

    // called when the tree aggregator changes the displayed tree
    private void OnSelectedTreeChanged(string treeId)
    {
        if (this.trees.Any(treeInfo => treeInfo.Id == treeId))
        {
            this.selectedESpaceId = treeId;
            this.selectedTreeId = treeId;
        }
        else if (this.espaceTreeEntries.ContainsKey(treeId))
        {
            // A versioned key is translated back to its plain tree id; selectedESpaceId stays on
            // the last standard tree.
            this.selectedTreeId = this.espaceTreeEntries[treeId];
        }

        // Raised even when the id matched neither case, carrying the previous selection.
        this.SelectedTreeIdChanged?.Invoke(this.selectedTreeId);
    }

    // creates the tree view and presenter of a standard eSpace tree
    private void AddESpaceTree(string espaceId)
    {
        var view = this.treeAggregatorPresenter.CreateTreeView(espaceId);
        var presenter = PresenterFactory.Current.CreateESpaceTreePresenter(
            StringResources.LookupString(21263) + espaceId,
            (IPresenter)this.treeAggregatorPresenter,
            MergeContext.None,
            view,
            espaceId,
            null,
            IsObjectInSelectedEditor);
        this.eSpaceTreeCollection.Add(espaceId, presenter);
        OnTreeEditorChanged(presenter);
    }

    // returns the platform description of the shortcut that selects the tab with the given number
    private string GetShortcutDescription(int number)
    {
        // Builds an enum member name from a resource prefix plus the tab number; Enum.Parse throws
        // if no member has that name, for example when there are more tabs than numbered
        // shortcuts.
        var shortcutKey = (ShortcutKey)Enum.Parse(typeof(ShortcutKey), StringResources.LookupString(21266) + number.ToString());
        return ShortcutKeyExtensions.GetDescription(ShortcutKeysMappings.Current.MapShortcutToPlatform(shortcutKey), null);
    }

    // checks whether the given object is the one in edition in the selected editor
    private bool IsObjectInSelectedEditor(AbstractObject obj)
    {
        // Reference equality is used, so only the exact instance in edition counts, and the
        // null-conditional call covers the case where no editor is selected.
        return ReferenceEquals(this.aggregatorPresenter.MultipleEditorsPresenter.SelectedEditor?.ObjectInEdition, obj);
    }
}
