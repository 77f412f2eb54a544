/*
 * Shows a module's references in a list view, wrapping each ReferenceInfo from the
 * ReferencesManager and adding a ForgeLinkWrapper entry last when the server reports support for
 * it. Loading happens in two passes: ShowReferences adds the items with decorations suppressed for
 * a fast first render. ProcessDecorations then walks a snapshot of the items, decorating and
 * refreshing each one while raising progress events. Decorations are read from a per-reference
 * cache unless the reference was refreshed, and newly computed values are written back into the
 * manager's cache. Interaction buttons are found by item key and by their index in the item's
 * list.
 */
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.PluginAPI;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Communication.Identity.Login;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter;

public sealed class ReferenceListPresenter : AbstractListEditorPresenter<IReferenceWrapper>, IReferenceListPresenter
{
    /// <summary>
    /// The platform module that web service references and the Service Center reference show.
    /// </summary>
    private static class ServiceCenter
    {
        /// <summary>
        /// Shown as the name of the Service Center reference and as the detail text of every web
        /// service reference.
        /// </summary>
        public const string ServiceCenterESpaceName = "ServiceCenter";
    }

    /// <summary>
    /// Supplies the reference list, the decoration cache, application information and telemetry
    /// counters, and is passed to every wrapper created here.
    /// </summary>
    private readonly ReferencesManager referencesManager;

    /// <summary>
    /// Visibility predicate from the owner; IsVisible requires both this and the base visibility to
    /// pass.
    /// </summary>
    private readonly Func<ListItem<IReferenceWrapper>, bool> filter;

    /// <summary>
    /// When true, selecting a reference that is not yet loaded refreshes its item after the base
    /// selection handling runs.
    /// </summary>
    private readonly bool refreshItemsOnSelect;

    /// <summary>
    /// Holds the default value until SetLoadingInformation is called; while its state is Nothing,
    /// OnGetItems returns an empty array.
    /// </summary>
    private LoadingInformation loadingInformation;

    private TextSelection textSelection;

    /// <summary>
    /// Set by ShowReferences for an undecorated first render and cleared by ProcessDecorations.
    /// </summary>
    private bool skipDecorations;

    /// <summary>
    /// Raised with (done, total) during ProcessDecorations without a null check, so a handler must
    /// be attached before decorations run.
    /// </summary>
    public event Action<int, int> LoadingProgress;

    /// <summary>
    /// Raised only when ProcessDecorations finishes without cancellation; also invoked without a
    /// null check.
    /// </summary>
    public event Action LoadingFinished;

    public event Action Refresh;

    public ReferenceListPresenter(IPresenter parentPresenter, IListView view, ReferencesManager referencesManager, Func<ListItem<IReferenceWrapper>, bool> filter, bool refreshItemsOnSelect, bool withLoadedRefs)
        : base("ReferenceListPresenter", parentPresenter, MergeContext.None, view)
    {
        this.referencesManager = referencesManager;
        this.filter = filter;
        this.refreshItemsOnSelect = refreshItemsOnSelect;
        // Items are added one at a time in name order, and the Forge entry goes last, which
        // InsertForgeEntry relies on. This path skips CreateWrapper, so the Service Center
        // reference keeps its stored name.
        if (withLoadedRefs)
        {
            foreach (ReferenceInfo item in from r in referencesManager.GetReferencesList()
                                           orderby r.Name
                                           select r)
            {
                AddItems((new ReferenceWrapper(item, referencesManager)).ToEnumerable());
            }
            // A null anywhere in the chain counts as not supported.
            if (((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider?.ApplicationManagementService?.IsForgeSupported ?? false)
            {
                AddItems((new ForgeLinkWrapper()).ToEnumerable());
            }
        }
        SetupView();
    }

    public override TextSelection TextSelection
    {
        get
        {
            return textSelection;
        }
        set
        {
            textSelection = value;
        }
    }

    protected override ListViewItem[] OnGetItems()
    {
        if (loadingInformation.state == LoadingState.Nothing)
        {
            return new ListViewItem[0];
        }
        return base.OnGetItems();
    }

    protected override ViewInteractionItem[] GetViewInteractionItems(IList<InteractionItem> interactionItems)
    {
        // The Select is lazy, so num increments only while ToArray enumerates once, giving ids 0,
        // 1, 2… that match the index InvokeInteractionItem passes to ElementAtOrDefault.
        int num = 0;
        var source = interactionItems.Select(delegate (InteractionItem x)
        {
            ViewInteractionItem viewInteractionItem = default(ViewInteractionItem);
            viewInteractionItem.id = num++;
            viewInteractionItem.icon = x.Icon.ConvertToViewIcon();
            viewInteractionItem.isEnabled = x.IsEnabled;
            viewInteractionItem.telemetryInfo = new TelemetryInfoLegacy
            {
                label = x.TelemetryLabel
            };
            // An explicit tooltip override wins; otherwise the item text is used with accelerator
            // markers removed.
            viewInteractionItem.tooltip = ((x.ToolTipOverride != null) ? x.ToolTipOverride : x.Text.WithoutAccelerators());
            return viewInteractionItem;
        });
        return source.ToArray();
    }

    public override InteractionType ContextMenuInteractionType => InteractionType.ReferenceListContextMenu;

    protected override bool SelectionChangedEventDebounced => true;

    private bool SkipDecorations
    {
        get
        {
            return skipDecorations;
        }
        set
        {
            skipDecorations = value;
        }
    }

    protected override TelemetryInfoLegacy TelemetryData
    {
        get
        {
            TelemetryInfoLegacy result = default(TelemetryInfoLegacy);
            result.area = "Model Tree";
            result.type = "Reference";
            return result;
        }
    }

    public void ShowReferences()
    {
        SkipDecorations = true;
        // Descending on the key test puts the Service Center reference first, then names ascend;
        // for example B, ServiceCenter, A becomes ServiceCenter, A, B.
        IEnumerable<ReferenceInfo> enumerable = (from r in referencesManager.GetReferencesList()
                                                 orderby r.Key == BridaNia.RuntimeCommon.Constants.ServiceCenterESpaceKey descending, r.Name
                                                 select r).ToList();
        IEnumerable<IReferenceWrapper> enumerable2 = CreateWrappers(enumerable);
        if (((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider?.ApplicationManagementService?.IsForgeSupported ?? false)
        {
            enumerable2 = enumerable2.Append((IReferenceWrapper)new ForgeLinkWrapper());
        }
        AddItems(enumerable2);
        // SkipDecorations is still true here, so each item gets generation -1, is not bold and has
        // no decoration until ProcessDecorations runs.
        RefreshSelection();
        InnerRefreshView();
    }

    public void ProcessDecorations(CancellationToken token)
    {
        SkipDecorations = false;
        // The snapshot fixes both the iteration and the progress total, even if Items changes
        // during the loop.
        ListItem<IReferenceWrapper>[] array = Items.ToArray();
        int num = 0;
        LoadingProgress(0, array.Length);
        ListItem<IReferenceWrapper>[] array2 = array;
        int num2 = 0;
        ListItem<IReferenceWrapper> listItem;
        while (num2 < array2.Length)
        {
            listItem = array2[num2];
            // On cancellation the method returns at once: items done so far stay refreshed, but
            // InnerRefreshView and LoadingFinished are not called.
            if (token.IsCancellationRequested)
            {
                return;
            }
            // The returned decoration is discarded here; the call may update the manager's
            // decoration cache, and RefreshItem then updates the item.
            Decorate(listItem.Object);
            LoadingProgress(++num, array.Length);
            RefreshItem(listItem);
            num2++;
        }
        InnerRefreshView();
        LoadingFinished();
    }

    public bool ShowDeleteButton(IReferenceWrapper item)
    {
        // GetItem may yield null, which the helper treats as no button.
        return CanShowDeleteButton(GetItem(item));
    }

    public void OnRefreshButtonClick(ReferenceWrapper item)
    {
        // The item is selected first so Refresh handlers act on it; IsRefreshed then makes the
        // next Decorate recompute instead of using the cache.
        GetItem(item).IsSelected = true;
        Refresh?.Invoke();
        item.IsRefreshed = true;
    }

    public void SetLoadingInformation(LoadingInformation loadingInformation)
    {
        this.loadingInformation = loadingInformation;
        RefreshLoadingInformation();
    }

    public void InsertForgeEntry(string filter)
    {
        // Acts only when the last item is the Forge entry, as both loading paths place it;
        // otherwise nothing changes.
        if (Items.Any() && Items.Last().Object is ForgeLinkWrapper)
        {
            Items.Last().IsVisible = true;
            Items.Last().DisplayName = ForgeLinkWrapper.GetSearchText(filter);
        }
    }

    public bool ShouldDoSearchInForge()
    {
        IEnumerable<ListItem<IReferenceWrapper>> source = Items.Where((ListItem<IReferenceWrapper> x) => x.IsVisible);
        // True only when the Forge entry is the single visible item, for example when the filter
        // matches no reference.
        return source.Count() == 1 && source.Last().Object is ForgeLinkWrapper;
    }

    public bool ShowRefreshButton(IReferenceWrapper item)
    {
        return CanShowRefreshButton(GetItem(item));
    }

    protected override InteractionType NodeActionsInteractionType => InteractionType.ReferenceListButton;

    protected override void RefreshItem(ListItem<IReferenceWrapper> item)
    {
        base.RefreshItem(item);
        if (item.Object.Kind == ReferenceKind.WebService)
        {
            item.Detail = ServiceCenter.ServiceCenterESpaceName;
        }
        item.IsLink = item.Object.IsLink;
    }

    protected override string GetDisplayName(IReferenceWrapper reference)
    {
        return reference.Name;
    }

    protected override Icon GetIcon(IReferenceWrapper reference)
    {
        return Icon.Empty;
    }

    protected override long GetGeneration(IReferenceWrapper reference)
    {
        // Returns -1 while decorations are skipped, 0 for a null or unloaded reference, and
        // otherwise the matched model object's view generation.
        if (SkipDecorations)
        {
            return -1L;
        }
        if (reference != null && reference.IsLoaded)
        {
            return ReferenceUtils.GetObject(reference.GetMatch()).ViewGeneration;
        }
        return 0L;
    }

    protected override ListItemDecoration ConvertToViewDecoration(ListItem<IReferenceWrapper> item)
    {
        if (item.Object is ForgeLinkWrapper)
        {
            return ListItemDecoration.Faded;
        }
        // The decoration is read through the AbstractViewObject base of the list item.
        Decoration decoration = ((AbstractViewObject)item).Decoration;
        switch (decoration)
        {
            case Decoration.Error:
                return ListItemDecoration.Error;
            case Decoration.Warning:
                return ListItemDecoration.Warning;
            case Decoration.Information:
                return ListItemDecoration.Information;
            // Other values, such as MissingReference, map to no decoration.
            default:
                return ListItemDecoration.None;
        }
    }

    protected override LoadingInformation OnGetLoadingInformation()
    {
        return loadingInformation;
    }

    protected override void OnItemInteractionItemClick(string itemKey, double interactionItemId)
    {
        // If no single item is selected, or the clicked button belongs to a different item, that
        // item is selected first so the action runs with it selected.
        if (SelectedItems.FirstIfSingleOrDefault() == null || GetListItemKey(SelectedItems.FirstIfSingleOrDefault()) != itemKey)
        {
            ListItem<IReferenceWrapper> item = GetItemByKey(itemKey);
            SetSelection(new ListItem<IReferenceWrapper>[1] { item });
        }
        InvokeInteractionItem(itemKey, interactionItemId);
    }

    private void InvokeInteractionItem(string itemKey, double interactionItemId)
    {
        // An id outside the item's interaction list yields null, and nothing is invoked.
        int element = Convert.ToInt32(interactionItemId);
        InteractionItem interactionItem = GetItemByKey(itemKey).InteractionItems.ElementAtOrDefault(element);
        interactionItem?.Action?.Invoke();
    }

    protected override bool ItemIsValid(IReferenceWrapper reference)
    {
        return true;
    }

    protected override bool IsMultipleSelectionEnabled => false;

    protected override bool IsBold(IReferenceWrapper reference)
    {
        if (SkipDecorations)
        {
            return false;
        }
        // Bold only for a loaded reference whose match is checked, and then only if its object is
        // user-visible.
        if (reference.IsLoaded && ReferenceUtils.IsChecked(reference.GetMatch()))
        {
            return reference.GetMatch().AnyObject.IsUserVisible;
        }
        return false;
    }

    protected override string GetToolTip(IReferenceWrapper reference)
    {
        return reference.Description;
    }

    protected override Decoration Decorate(IReferenceWrapper reference)
    {
        if (SkipDecorations)
        {
            return Decoration.None;
        }
        // Start time for the duration recorded in telemetry below.
        DateTime utcNow = DateTime.UtcNow;
        Decoration decoration;
        bool flag = reference.TryGetDecorationCache(out decoration);
        // Recomputes when the user refreshed the reference, or when it is loaded and has no cache
        // entry; otherwise the cached value is returned.
        if (reference.IsRefreshed || (!flag && reference.IsLoaded))
        {
            decoration = ReferenceUtils.Decorate((ITopLevelPresenter)Aggregator, reference.GetMatch(), referencesManager.ApplicationInformation);
            Reference reference2 = (Reference)reference.GetMatch().LocalObject;
            Reference reference3 = (Reference)reference.GetMatch().ForeignObject;
            // The manager's cache is updated only when both local and foreign objects exist, keyed
            // by the local owner eSpace key and the reference key.
            if (reference2 != null && reference3 != null)
            {
                referencesManager.DecorationCache.UpdateDecorationCache(((AbstractObject)reference2).OwnerESpace.Key, reference.ReferenceKey, AddRemoveReferences.DecorationCache.ReferenceDecorationCache.CreateFromReference(reference3, reference2, decoration, referencesManager.ApplicationInformation.GetModuleDatabaseName(reference.ReferenceKey)));
            }
        }
        IExtendedLoginInfo loginInfo = ((ITopLevelPresenter)Aggregator).ServerCommunicationsProvider.LoginInfo;
        // Records elapsed milliseconds and whether a cache entry existed, per host; LoginInfo is
        // read without a null check.
        referencesManager.AddTelemetryCounts(((ILoginInfoBase)loginInfo).HostInfo.HostName, (int)(DateTime.UtcNow - utcNow).TotalMilliseconds, flag);
        return decoration;
    }

    protected override void OnSelectionChanged()
    {
        ListItem<IReferenceWrapper> firstIfSingleOrDefault = SelectedItems.FirstIfSingleOrDefault();
        // Captured before base handling, which may load the reference; true only for a single
        // unloaded selection with refreshItemsOnSelect set.
        bool flag = firstIfSingleOrDefault?.Object.IsLoaded == false && refreshItemsOnSelect;
        base.OnSelectionChanged();
        if (firstIfSingleOrDefault != null && firstIfSingleOrDefault.Object is ForgeLinkWrapper)
        {
            return;
        }
        if (flag)
        {
            // The base selection handling is expected to have loaded the reference by now.
            DebugExtensions.MustBeTrue(firstIfSingleOrDefault.Object.IsLoaded);
            RefreshItem(firstIfSingleOrDefault);
        }
    }

    protected override bool IsVisible(ListItem<IReferenceWrapper> listItem)
    {
        return base.IsVisible(listItem) && filter(listItem);
    }

    private IEnumerable<IReferenceWrapper> CreateWrappers(IEnumerable<ReferenceInfo> references)
    {
        return references.Select(CreateWrapper);
    }

    private static bool CanShowDeleteButton(ListItem<IReferenceWrapper> item)
    {
        // The delete button is shown only for bold items whose decoration is Information.
        return item?.IsBold == true && ((AbstractViewObject)item).Decoration == Decoration.Information;
    }

    private static bool CanShowRefreshButton(ListItem<IReferenceWrapper> item)
    {
        if (item?.IsBold == true)
        {
            Decoration decoration = ((AbstractViewObject)item).Decoration;
            // The refresh button is shown for bold items with any decoration except None and
            // MissingReference.
            return decoration != Decoration.None && decoration != Decoration.MissingReference;
        }
        return false;
    }

    private ReferenceWrapper CreateWrapper(ReferenceInfo referenceInfo)
    {
        if (referenceInfo.Key == BridaNia.RuntimeCommon.Constants.ServiceCenterESpaceKey)
        {
            // This changes the passed ReferenceInfo itself, so the caller's object also carries
            // the new name.
            referenceInfo.Name = ServiceCenter.ServiceCenterESpaceName;
        }
        return new ReferenceWrapper(referenceInfo, referencesManager);
    }
}
