/*
 * Declares the callback signatures for a references view. Getters return dimensions, details-pane
 * info and the list mode. Void notifications carry new dimensions, a filter string or a new mode,
 * and parameterless ones signal clicks, focus, blur and banner events.
 */
#region

using System.Runtime.CompilerServices;

#endregion

namespace ServiceStudio.View
{
    public delegate void AddRemoveReferencesViewDimensionsChangedEventHandler(AddRemoveReferencesDimensions dimensions);
    public delegate DetailsPaneInfo AddRemoveReferencesViewGetDetailsPaneInfoEventHandler();
    /// <summary>
    /// If several handlers are attached, invoking a delegate that returns a value yields only the
    /// last handler's result.
    /// </summary>
    public delegate AddRemoveReferencesDimensions AddRemoveReferencesViewGetDimensionsEventHandler();
    public delegate ReferenceListViewMode AddRemoveReferencesViewGetReferenceListModeEventHandler();
    public delegate void AddRemoveReferencesViewGiveUsFeedbackButtonClickedEventHandler();
    public delegate void AddRemoveReferencesViewListSearchValueChangedEventHandler(string filter);
    public delegate void AddRemoveReferencesViewMissingEntitiesBannerClosedManuallyEventHandler();
    public delegate void AddRemoveReferencesViewMissingEntitiesBannerLinkClickedEventHandler();
    public delegate void AddRemoveReferencesViewReferenceListModeChangedEventHandler(ReferenceListViewMode newMode);
    public delegate void AddRemoveReferencesViewReferenceListSearchBluredEventHandler();
    public delegate void AddRemoveReferencesViewReferenceListSearchFocusedEventHandler();
}
