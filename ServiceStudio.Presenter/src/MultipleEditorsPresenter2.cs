/*
 * Hosts canvas editors for a parent presenter and records back/forward navigation between them.
 * Adding an editor selects it and closes every other one, so normally one stays open. Each
 * selection change passes the previous editor to AddOrUpdateMostRecent, which stores a snapshot in
 * a bounded back queue and clears the forward queue. UndoOrRedo moves snapshots between the two
 * queues and reopens the target through a read-only command, with inHistoryMode set so that step
 * is not recorded. The breadcrumb toolbar, history menus and key shortcuts all read the same two
 * queues and the selected editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.View;
using ServiceStudio.WeakReferences;

internal class MultipleEditorsPresenter2 : AbstractPresenter, IPendingStateProvider, IMultipleEditorsPresenter, IEditorPresenterHost
{
    private const string BackBreadcrumb = "Back";
    private const string ForwardBreadcrumb = "Forward";
    private const string MultipleEditors = "MultipleEditors";

    /// <summary>
    /// Capacity of each history queue; AddOrUpdateMostRecent drops the oldest back entry once this
    /// many are held.
    /// </summary>
    private const int HistorySize = 10;

    public IMultipleEditorsView MultipleEditorsView => (IMultipleEditorsView)View;

    /// <summary>
    /// Set only while UndoOrRedo runs; AddOrUpdateMostRecent then records nothing and leaves the
    /// forward queue alone.
    /// </summary>
    private bool inHistoryMode;
    /// <summary>
    /// Snapshot of the editor being shown while stepping through history. UndoOrRedo pushes it onto
    /// the opposite queue before popping the next one. Any recorded selection change resets it to
    /// null.
    /// </summary>
    private EditorPresenterSnapshot currentEntry;

    private BreadcrumbState breadcrumbState;

    private readonly HashSet<Pair<AbstractCanvasEditorPresenter, IEditorView>> openEditors =
        new HashSet<Pair<AbstractCanvasEditorPresenter, IEditorView>>();

    /// <summary>
    /// Back history. Push and Pop work on the newest end and Dequeue removes the oldest, so Last()
    /// is the most recent entry.
    /// </summary>
    private readonly C5.CircularQueue<EditorPresenterSnapshot> UndoOperations =
        new C5.CircularQueue<EditorPresenterSnapshot>(HistorySize);

    /// <summary>
    /// Forward history, filled only by going back and cleared whenever a new selection is recorded.
    /// </summary>
    private readonly C5.CircularQueue<EditorPresenterSnapshot> RedoOperations =
        new C5.CircularQueue<EditorPresenterSnapshot>(HistorySize);

    private readonly IToolbarPresenter toolbarPresenter;

    /// <summary>
    /// Backing field. CloseChildPresenter and CreatePendingState read it directly, skipping the
    /// Aggregator check in the SelectedEditor getter.
    /// </summary>
    private AbstractCanvasEditorPresenter _selectedEditor;

    /// <summary>
    /// These four delegates back the explicit IMultipleEditorsPresenter events further down.
    /// </summary>
    private Action SelectedEditorChanged;
    private Action<bool> SelectedEditorActivated;
    private Action SelectionChangedByUser;
    private Action CommandTargetChanged;

    private BreadcrumbItem[] breadcrumbItems;

    public MultipleEditorsPresenter2(string id, AbstractPresenter parentPresenter,
        IMultipleEditorsView multipleEditorsView) : base(id, parentPresenter, MergeContext.None,
        multipleEditorsView)
    {
        // The toolbar presenter draws into the view's breadcrumb toolbar; UpdateESpaceToolbarItems
        // fills it.
        toolbarPresenter = PresenterFactory.Current.CreateToolbarPresenter(
            multipleEditorsView.BreadcrumbToolbar.View, ToolbarSize.Small, ToolbarType.Default, ToolbarSubMenuPosition.Right);

        breadcrumbItems = Array.Empty<BreadcrumbItem>();
        // The view pulls the active index and the items through these callbacks, and sends clicks
        // back with a numeric position.
        multipleEditorsView.GetActiveBreadcrumbItemIndex += GetActiveBreadcrumbItemIndex;
        multipleEditorsView.GetBreadcrumbItems += GetBreadcrumbItems;
        multipleEditorsView.BreadcrumbItemClicked += NavigateOnBreadcrumb;

        // BreadcrumbState calls UpdateBreadcrumbItems with new texts, and OpenItemInDetails when
        // an item is chosen.
        breadcrumbState = new BreadcrumbState(UpdateBreadcrumbItems, OpenItemInDetails);

        MultipleEditorsView.Load();
    }

    /// <summary>
    /// Runs refresh with SelectedEditorChanged swapped for a local flag, so subscribers get one
    /// notification afterwards however many selections happen inside. For example, AddEditor
    /// selects the new editor and each close reselects, yet subscribers hear once. If refresh
    /// throws, the handler is still restored but no notification is sent.
    /// </summary>
    private void RefreshItemsAndSelection(Action refresh)
    {
        bool selectionChanged = false;
        Action previous = SelectedEditorChanged;
        SelectedEditorChanged = () => selectionChanged = true;
        try
        {
            refresh();
        }
        finally
        {
            SelectedEditorChanged = previous;
        }

        if (selectionChanged)
        {
            OnSelectedEditorChanged();
        }
    }

    /// <summary>
    /// Ids run from 0 in enumeration order, so ["A", "B", "C"] becomes ids 0, 1, 2. ToArray
    /// enumerates once, which keeps the captured counter consistent.
    /// </summary>
    private void UpdateBreadcrumbItems(IEnumerable<string> items)
    {
        int index = 0;
        breadcrumbItems = items
            .Select(text => new BreadcrumbItem { id = index++, title = text }).ToArray();
        MultipleEditorsView.Refresh();
    }

    private AbstractCanvasEditorPresenter SelectedEditor
    {
        // Returns null once the presenter has no Aggregator, so history and toolbar code then
        // behave as if no editor were selected.
        get => Aggregator != null ? _selectedEditor : null;
        set
        {
            var previousSelectedEditor = _selectedEditor;
            _selectedEditor = value;
            // Logs only when the reference actually changes; setting the same editor again is
            // silent.
            if (previousSelectedEditor != _selectedEditor)
            {
                TopLevelPresenter.GetGeneralLogger().LogOperation(StringResources.LookupString(54144), _selectedEditor?.Id, null);
            }
        }
    }

    /// <summary>
    /// Null obj gives an empty icon and empty text. Without prop, the result is the object's icon
    /// and full path. With prop, the property icon wins unless it is empty. The text is the
    /// property display name alone when the path is empty, otherwise path, a looked-up resource
    /// string, then the name.
    /// </summary>
    public static Pair<Icon, string> GetIconAndDisplayPath(AbstractObject obj, PropertyDescriptor prop, bool shortenName)
    {
        if (obj is null)
        {
            return Pair.Create(Icon.Empty, "");
        }

        string fullPath = obj.FullPath(shortenName, false);
        if (prop is null)
        {
            return Pair.Create(obj.Icon, fullPath);
        }

        Icon icon = !prop.Icon.IsEmpty() ? prop.Icon : obj.Icon;
        return Pair.Create(icon, StringUtils.IsEmpty(fullPath) ?
            prop.GetDisplayName(obj) : fullPath + StringResources.LookupString(54160) + prop.GetDisplayName(obj));
    }

    protected override void InnerRefreshView()
    {
        var closedEditors = new List<Pair<AbstractCanvasEditorPresenter, IEditorView>>();
        // Stale editors go into a separate list first, because CloseEditor removes from
        // openEditors and the set can't change while it is being enumerated.
        foreach (var editor in openEditors)
        {
            if (!editor.First.ObjectInEdition.IsLoaded)
            {
                closedEditors.Add(editor);
            }
        }

        RefreshItemsAndSelection(() =>
        {
            foreach (var editor in closedEditors)
            {
                CloseEditor(editor);
            }

            // With nothing closed, only breadcrumbs refresh. Otherwise OnSelectionChanged(null,
            // null) records no entry, but it clears the forward queue and rebuilds the toolbar.
            if (closedEditors.IsEmpty())
            {
                UpdateBreadcrumbs();
                return;
            }

            OnSelectionChanged(null, null);
        });
        closedEditors.Clear();

        RefreshChildPresenters();
    }

    protected override void CloseChildPresenter(string childPresenterId)
    {
        // Assumes the child being closed is the selected editor and the only one open; Single
        // throws on zero or several pairs.
        DebugExtensions.MustBeSet(_selectedEditor);
        DebugExtensions.MustBeEqualTo(childPresenterId, _selectedEditor.Id);
        CloseEditor(openEditors.Single());
        OnSelectionChanged(null, null);
    }

    private void CloseEditor(AbstractCanvasEditorPresenter editor)
    {
        // Single throws if editor is not open.
        CloseEditor(openEditors.Single(pair => pair.First == editor));
        OnSelectionChanged(null, null);
    }

    private void CloseEditor(Pair<AbstractCanvasEditorPresenter, IEditorView> pair)
    {
        // The replacement is chosen before removal, excluding the closing pair; when none remains,
        // the view gets a null view and the selection becomes null.
        var newSelectedPair = openEditors.LastOrDefault(other => !other.Equals(pair));
        // Handlers are detached before disposal, so the disposed presenter no longer raises events
        // into this host.
        pair.First.Activated -= OnEditorActivated;

        var presenter = pair.First as AbstractEditorWithSelectionPresenter;
        if (presenter is not null)
        {
            presenter.SelectionChangedByUser -= OnSelectedEditorChangedByUser;
            presenter.CommandTargetChanged -= OnCommandTargetChanged;
        }

        pair.Second.Dispose();
        pair.First.Dispose();

        HandleSelectEditor(newSelectedPair?.First, newSelectedPair?.Second);
        // Removal comes after the replacement is selected; the assertion checks that the pair was
        // present.
        DebugExtensions.AndCheckResult(openEditors.Remove(pair));
    }

    private void AddAndSelectEditor(Pair<AbstractCanvasEditorPresenter, IEditorView> pair)
    {
        // A second editor for the same object and property is a precondition violation;
        // SelectEditor below relies on that to find exactly this pair.
        bool isAlreadyOpen = IsInEdition(pair.First.ObjectInEdition, pair.First.PropertyInEdition);
        DebugExtensions.MustBeFalse(isAlreadyOpen);

        pair.First.Activated += OnEditorActivated;
        var presenter = pair.First as AbstractEditorWithSelectionPresenter;
        if (presenter is not null)
        {
            presenter.SelectionChangedByUser += OnSelectedEditorChangedByUser;
            presenter.CommandTargetChanged += OnCommandTargetChanged;
        }
        DebugExtensions.AndCheckResult(openEditors.Add(pair));

        SelectEditor(pair.First.ObjectInEdition, pair.First.PropertyInEdition);
    }

    private void SelectEditor(AbstractObject obj, PropertyDescriptor prop)
    {
        // First throws if no open editor edits obj and prop.
        var pair = openEditors.First(p => p.First.IsInEdition(obj, prop));

        AbstractCanvasEditorPresenter oldSelection = SelectedEditor;
        // The old state is captured before switching, so the history entry reflects where the user
        // was in the previous editor.
        IPresenterState oldState = oldSelection?.CaptureState();
        HandleSelectEditor(pair.First, pair.Second);

        if (oldSelection != SelectedEditor)
        {
            OnSelectionChanged(oldSelection, oldState);
        }
    }

    private void HandleSelectEditor(AbstractCanvasEditorPresenter editor, IEditorView view)
    {
        // The editor view must also be an IWebView, or this cast throws.
        var webView = (IWebView)view;

        MultipleEditorsView.AddEditorView(webView);

        SelectedEditor = editor;
        // Raised on every call, even when the same editor is selected again.
        OnSelectedEditorChanged();
    }

    private bool IsInEdition(AbstractObject obj, PropertyDescriptor prop) => openEditors.Any(
        pair => pair.First.IsInEdition(obj, prop));

    /// <summary>
    /// These relay methods forward editor events to subscribers of the interface events; the
    /// delegates are null when nobody subscribed.
    /// </summary>
    private void OnSelectedEditorChanged()
    {
        SelectedEditorChanged?.Invoke();
    }

    private void OnSelectedEditorChangedByUser()
    {
        SelectionChangedByUser?.Invoke();
    }

    private void OnCommandTargetChanged()
    {
        CommandTargetChanged?.Invoke();
    }

    private void OnEditorActivated(bool flag)
    {
        SelectedEditorActivated?.Invoke(flag);
    }

    protected override AbstractPresenter RecreateChildPresenter(string childPresenterId) =>
        EditorRegistry.CreateEditorPresenter(childPresenterId, this, MergeContext);

    protected override AbstractPresenter.State GetCurrentState(AbstractPresenter activeEditor) => new State(this, activeEditor);

    /// <summary>
    /// Unrelated state types return null without calling the base. A stored editor id is translated
    /// through the Aggregator, and that child must exist before its editor is reselected.
    /// </summary>
    protected override AbstractPresenter RestoreState(IPresenterState state)
    {
        if (state is not IMultipleEditorsPresenterState multipleEditorsState)
        {
            return null;
        }

        if (multipleEditorsState.SelectedEditorPresenterId is not null)
        {
            var inEditPresenter = (AbstractEditorPresenter)GetChildPresenter(
                Aggregator.TranslatePresenterId(multipleEditorsState.SelectedEditorPresenterId))
                .AndCheckNotNull();

            if (inEditPresenter is not null)
            {
                SelectEditor(inEditPresenter.ObjectInEdition, inEditPresenter.PropertyInEdition);
            }
        }

        return base.RestoreState(state);
    }

    protected override bool InnerShouldStoreState => true;

    public override ICommandTarget CommandTarget => Aggregator;

    public override int RefreshPriority => 0;

    private void OnSelectionChanged(AbstractCanvasEditorPresenter previousEditor, IPresenterState previousState)
    {
        AddOrUpdateMostRecent(previousEditor, previousState);
        UpdateESpaceToolbarItems();
    }

    /// <summary>
    /// Records previousEditor only if its object is still loaded and differs from the newest back
    /// entry. That duplicate case returns early, so it leaves the forward queue untouched too. At
    /// full capacity (10) the oldest entry is dequeued before pushing.
    /// </summary>
    private void AddOrUpdateMostRecent(AbstractCanvasEditorPresenter previousEditor, IPresenterState previousState)
    {
        if (inHistoryMode)
        {
            return;
        }

        currentEntry = null;
        if (previousEditor != null && previousEditor.ObjectInEdition.IsLoaded)
        {
            var entry = new EditorPresenterSnapshot(previousEditor);
            if (!UndoOperations.IsEmpty && entry.ObjectId.Equals(UndoOperations.Last().ObjectId))
            {
                return;
            }

            if (UndoOperations.Count == HistorySize)
            {
                UndoOperations.Dequeue();
            }

            UndoOperations.Push(entry);
        }

        RedoOperations.Clear();
    }

    /// <summary>
    /// An entry is navigable when its object still resolves and is not the one currently in
    /// edition. Ids are compared by reference, not with Equals. With no editor open, any resolvable
    /// entry counts.
    /// </summary>
    private bool CanNavigateTo(EditorPresenterSnapshot entry)
    {
        AbstractObject obj = entry.ObjectId.TryGetAbstractObject();
        if (obj == null)
        {
            return false;
        }

        if (SelectedEditor?.ObjectInEdition == null)
        {
            return true;
        }

        return !ReferenceEquals(SelectedEditor.ObjectInEdition.Id, entry.ObjectId);
    }

    /// <summary>
    /// Unlike CanGoBack further down, this counts only entries CanNavigateTo accepts.
    /// </summary>
    public bool HasBackEntries => UndoOperations.Any(CanNavigateTo);

    private bool HasForwardEntries => RedoOperations.Any(CanNavigateTo);

    private void GoBack(int steps)
    {
        UndoOrRedo(steps, SelectedEditor, UndoOperations, RedoOperations);
    }

    private void GoForwardOneStep()
    {
        GoForward(1);
    }

    private void GoForward(int steps)
    {
        UndoOrRedo(steps, SelectedEditor, RedoOperations, UndoOperations);
    }

    /// <summary>
    /// Moves entries from removeQueue to addQueue until steps navigable entries have been popped;
    /// skipped entries still move. Trace with steps 2, back queue [A, B, C] (C newest) and current
    /// X: X moves forward, C is popped, then C moves forward, B is popped and opened. The forward
    /// queue ends as [X, C]. Pop throws on an empty queue, so callers check for navigable entries
    /// first.
    /// </summary>
    private void UndoOrRedo(int steps, AbstractCanvasEditorPresenter selectedEditor, C5.CircularQueue<EditorPresenterSnapshot> removeQueue, C5.CircularQueue<EditorPresenterSnapshot> addQueue)
    {
        int skipCount = steps;

        // The view being left becomes the first entry pushed; refreshing an existing snapshot
        // keeps its state up to date.
        if (currentEntry == null)
        {
            if (selectedEditor != null)
            {
                currentEntry = new EditorPresenterSnapshot(selectedEditor);
            }
        }
        else if (selectedEditor != null)
        {
            currentEntry.Refresh(selectedEditor);
        }

        DebugExtensions.MustBeFalse(inHistoryMode);
        inHistoryMode = true;

        try
        {
            while (--skipCount >= 0)
            {
                if (currentEntry != null)
                {
                    addQueue.Push(currentEntry);
                }

                currentEntry = removeQueue.Pop();

                // An entry that can't be opened doesn't use up a step; the loop pops one more.
                if (!CanNavigateTo(currentEntry))
                {
                    skipCount++;
                }

                if (skipCount == 0)
                {
                    AbstractObject openedObject = currentEntry.ObjectId.GetAbstractObject();
                    // An empty PropertyName means the entry opened the object itself, not one of
                    // its properties.
                    PropertyDescriptor prop = StringUtils.IsEmpty(currentEntry.PropertyName) ? null : openedObject.GetPropertyByName(currentEntry.PropertyName);
                    ((ITopLevelPresenter)Aggregator).DelayGlobalRefreshesIn(() =>
                        Aggregator.PropertiesPresenter.DelayRefreshesIn(() => OpenHistoryEntry(openedObject, prop, removeQueue, skipCount)));
                }
            }
        }
        finally
        {
            inHistoryMode = false;
        }
    }

    /// <summary>
    /// The command label picks its direction text by comparing source with UndoOperations. After
    /// the open, the entry's saved state, tree tab and activation are applied to whichever editor
    /// is then selected.
    /// </summary>
    private void OpenHistoryEntry(AbstractObject openedObject, PropertyDescriptor prop, C5.CircularQueue<EditorPresenterSnapshot> source, int skipCount)
    {
        Command.ExecuteReadOnly(((IPresenter)Aggregator).GetPresenterContext(),
            StringResources.LookupString(53810) +
            (source == UndoOperations ? StringResources.LookupString(53838) : StringResources.LookupString(53814)) +
            StringResources.LookupString(53825) + skipCount.ToString() + StringResources.LookupString(53830),
            () => CommandResult.Open(openedObject, prop).AllowingToChangeESpaceTreeTab());

        SelectedEditor.ApplyState(currentEntry.State);
        AggregatorPresenterExtensions.SetESpaceTreeTabActive(Aggregator, currentEntry.IsAggregatorValid, false);
        SelectedEditor.Activate();
    }

    private void OpenItemInDetails(AbstractObject obj)
    {
        NavigationCommands.NavigateTo(Aggregator, obj);
    }

    internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
    {
        // Back and forward keys are consumed even when there is no history, so they never reach
        // the base handler.
        if (key.IsOneOf(ShortcutKey.GoBack, ShortcutKeysMappings.Current.GoBackShortcutKey))
        {
            if (HasBackEntries)
            {
                GoBack(1);
            }
            return true;
        }
        else if (key.IsOneOf(ShortcutKey.GoForward, ShortcutKeysMappings.Current.GoForwardShortcutKey))
        {
            if (HasForwardEntries)
            {
                GoForwardOneStep();
            }
            return true;
        }

        return base.InnerOnKeyPressed(key, checkParent);
    }

    private void NavigateOnBreadcrumb(double position)
    {
        // The view reports a double; it is truncated to the breadcrumb index.
        breadcrumbState.NavigateTo((int)position);
    }

    private void UpdateBreadcrumbs()
    {
        // An unloaded tail needs a full toolbar rebuild, which also feeds the current object to
        // breadcrumbState.
        if (breadcrumbState.HasUnloadedTail())
        {
            UpdateESpaceToolbarItems();
        }

        breadcrumbState.RefreshGenerations();
    }

    private void UpdateESpaceToolbarItems()
    {
        AbstractCanvasEditorPresenter editor = SelectedEditor;
        AbstractObject obj = editor?.ObjectInEdition;
        // Passes null when no editor is open, so the breadcrumbs follow the empty selection.
        breadcrumbState.Update(obj);

        IToolbarPresenterItem[] items = this.ApplicableInteractions(Aggregator, InteractionType.MainToolBar, false).InOrder()
            .ToToolbarPresenterItems(null, StringResources.LookupString(54166));
        toolbarPresenter.SetItems(items);
    }

    /// <summary>
    /// Lazy, so entries are filtered when the menu is enumerated. With no navigable entries, one
    /// disabled placeholder is produced. Otherwise it lists newest first and skips repeated
    /// objects, but historyPos counts every navigable entry, so position equals the steps
    /// UndoOrRedo must pop. For valid entries [A, B, A] oldest first, the menu shows A at 1 and B
    /// at 2; A's older copy is skipped.
    /// </summary>
    private IEnumerable<InteractionItem> GetInteractionItems(IEnumerable<EditorPresenterSnapshot> entries, InteractionItemOrder order, string title, Icon icon, ShortcutKey shortcut, Action<int> action)
    {
        var validEntries = entries.Where(CanNavigateTo).ToList();
        if (validEntries.IsEmpty())
        {
            yield return new InteractionItem(InteractionType.Menu, title)
            {
                IsEnabled = false,
                Order = order,
                ParentItemText = title + StringResources.LookupString(53828),
                ParentItemIcon = icon,
                ParentItemShortcutKey = shortcut,
                ParentItemIsComboBox = true,
                IsDefaultInsideParent = true,
                AllowsRepeatedInvocation = true
            };
            yield break;
        }

        var uniqueObjects = new HashSet<AbstractObjectIdentifier>();
        string firstItem = null;
        int index = validEntries.Count - 1;
        int historyPos = 1;
        while (index >= 0)
        {
            EditorPresenterSnapshot entry = validEntries[index];
            if (uniqueObjects.Add(entry.ObjectId))
            {
                Pair<Icon, string> historyIconAndDescription = entry.GetIconAndLabel();
                int position = historyPos;

                string itemText = title + StringResources.LookupString(53848) +
                    historyIconAndDescription.Second.Replace(StringResources.LookupString(53843), StringResources.LookupString(53841));
                // The newest item's text becomes the parent combo text for every item in the
                // group.
                if (firstItem == null)
                {
                    firstItem = itemText;
                }

                yield return new InteractionItem(InteractionType.Menu, title)
                {
                    Text = itemText,
                    Icon = historyIconAndDescription.First,
                    Action = () => action(position),
                    Order = order,
                    ShortcutKey = historyPos == 1 ? shortcut : ShortcutKey.None,
                    ParentItemText = firstItem,
                    ParentItemIcon = icon,
                    ParentItemShortcutKey = shortcut,
                    ParentItemIsComboBox = true,
                    IsDefaultInsideParent = position == 1,
                    AllowsRepeatedInvocation = true
                };
            }
            --index;
            ++historyPos;
        }
    }

    private IEnumerable<InteractionItem> GetHistoryEntries()
    {
        // Passing an empty sequence when nothing is navigable yields the disabled placeholder
        // instead of a list.
        IEnumerable<InteractionItem> backItems = GetInteractionItems(
            HasBackEntries ? UndoOperations : Enumerable.Empty<EditorPresenterSnapshot>(),
            CommandsOrder.GoBack, StringResources.LookupString(54182), StringResources.LookupString(54201).ToIcon(),
            ShortcutKeysMappings.Current.GoBackShortcutKey, OnBackEntryChosen);

        IEnumerable<InteractionItem> forwardItems = GetInteractionItems(
            HasForwardEntries ? RedoOperations : Enumerable.Empty<EditorPresenterSnapshot>(),
            CommandsOrder.GoForward, StringResources.LookupString(54231), StringResources.LookupString(54255).ToIcon(),
            ShortcutKeysMappings.Current.GoForwardShortcutKey, OnForwardEntryChosen);

        return backItems.Concat(forwardItems);
    }

    DiagnosticsInfo IPendingStateProvider.CreatePendingState()
    {
        // Reads the field directly, so the editor type is reported even without an Aggregator.
        return new DiagnosticsInfo
        {
            Name = StringResources.LookupString(53786),
            Properties = new Dictionary<string, string>
            {
                { StringResources.LookupString(53793), _selectedEditor?.GetType().Name }
            }
        };
    }

    IEnumerable<AbstractCanvasEditorPresenter> IMultipleEditorsPresenter.Editors => from pair in openEditors
                                                                                    select pair.First;

    AbstractCanvasEditorPresenter IMultipleEditorsPresenter.SelectedEditor => SelectedEditor;

    /// <summary>
    /// True for any stored entry, including ones CanNavigateTo would reject.
    /// </summary>
    bool IMultipleEditorsPresenter.CanGoBack => !UndoOperations.IsEmpty;

    event Action IMultipleEditorsPresenter.SelectedEditorChanged
    {
        add { SelectedEditorChanged += value; }
        remove { SelectedEditorChanged -= value; }
    }

    event Action IMultipleEditorsPresenter.SelectedEditorSelectionChangedByUser
    {
        add => SelectionChangedByUser += value;
        remove => SelectionChangedByUser -= value;
    }

    event Action<bool> IMultipleEditorsPresenter.SelectedEditorActivated
    {
        add => SelectedEditorActivated += value;
        remove => SelectedEditorActivated -= value;
    }

    event Action IMultipleEditorsPresenter.SelectedEditorCommandTargetChanged
    {
        add => CommandTargetChanged += value;
        remove => CommandTargetChanged -= value;
    }

    void IMultipleEditorsPresenter.AddEditor(Pair<AbstractCanvasEditorPresenter, IEditorView> pair)
    {
        // Each close reselects another remaining editor. The last close leaves only the new pair
        // as a candidate, so it ends selected, and subscribers see one change.
        RefreshItemsAndSelection(() =>
        {
            AddAndSelectEditor(pair);
            while (!openEditors.Where(other => !other.Equals(pair)).IsEmpty())
            {
                CloseEditor(openEditors.Where(other => !other.Equals(pair)).First());
            }
        });
    }

    bool IEditorPresenterHost.CanCloseEditor(IEditorPresenter editor) => openEditors.Any(pair => pair.First == editor);

    void IEditorPresenterHost.CloseEditor(IEditorPresenter editor) => CloseEditor((AbstractCanvasEditorPresenter)editor);

    void IMultipleEditorsPresenter.CloseEditor(AbstractCanvasEditorPresenter editor, bool refreshESpaceTreeBold) =>
        CloseEditor(editor);

    void IMultipleEditorsPresenter.GoBack()
    {
        if (HasBackEntries)
        {
            GoBack(1);
        }
    }

    bool IMultipleEditorsPresenter.HasEditorFor(AbstractObject obj, PropertyDescriptor prop) =>
        IsInEdition(obj, prop);

    void IMultipleEditorsPresenter.Reload()
    {
        // The state, including the selected editor's id, is captured before closing so
        // RestoreState can find and reselect that editor.
        var state = GetCurrentState(SelectedEditor);
        CloseEditor(SelectedEditor);
        RestoreState(state);
    }

    void IMultipleEditorsPresenter.SelectEditor(AbstractObject obj, PropertyDescriptor prop) =>
        SelectEditor(obj, prop);

    T IMultipleEditorsPresenter.CreateEditorView<T>() => MultipleEditorsView.CreateEditorView<T>();

    IEnumerable<InteractionItem> IMultipleEditorsPresenter.GetNavigationEntries() => GetHistoryEntries();

    void IMultipleEditorsPresenter.ClearState()
    {
        // Drops history in both directions and the current snapshot, then rebuilds the toolbar and
        // breadcrumbs.
        RedoOperations.Clear();
        UndoOperations.Clear();
        currentEntry = null;
        UpdateESpaceToolbarItems();
    }

    /// <summary>
    /// The view treats the start of the breadcrumb tail as the active item.
    /// </summary>
    private double GetActiveBreadcrumbItemIndex() => breadcrumbState.TailStart;

    private BreadcrumbItem[] GetBreadcrumbItems() => breadcrumbItems;

    private void OnBackEntryChosen(int steps)
    {
        GoBack(steps);
    }

    private void OnForwardEntryChosen(int steps)
    {
        GoForward(steps);
    }

    /// <summary>
    /// Serialized presenter state with the selected editor's id, which RestoreState translates back
    /// into a child presenter. The id is null when no editor was selected; the parameterless
    /// constructor is used for JSON deserialization.
    /// </summary>
    [Serializable]
    public class State : AbstractPresenter.State, IMultipleEditorsPresenterState
    {
        [JsonProperty]
        public string SelectedEditorPresenterId { get; private set; }

        [JsonConstructor]
        internal State()
        {
        }

        public State(MultipleEditorsPresenter2 presenter, AbstractPresenter activeEditor) : base(presenter, activeEditor)
        {
            SelectedEditorPresenterId = presenter.SelectedEditor?.Id;
        }
    }
}
