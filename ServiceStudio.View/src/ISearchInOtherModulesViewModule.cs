/*
 * Declares the module for searching in other modules. The view fetches public elements, kinds, and
 * the text and kind filters through events. It reports open, add-dependency, cancel and feedback
 * clicks and logs the number of results. The host sets the feedback and data grid feature flags
 * and refreshes the public elements.
 */
namespace ServiceStudio.View;

public interface ISearchInOtherModulesViewModule
{
    ISearchInOtherModulesView View { get; }

    event SearchInOtherModulesViewGetPublicElementsEventHandler GetPublicElements;
    event SearchInOtherModulesViewGetKindsEventHandler GetKinds;
    event SearchInOtherModulesViewGetTextFilterEventHandler GetTextFilter;
    event SearchInOtherModulesViewGetKindFilterEventHandler GetKindFilter;
    event SearchInOtherModulesViewOpenClickEventHandler OpenClick;
    event SearchInOtherModulesViewAddDependencyClickEventHandler AddDependencyClick;
    event SearchInOtherModulesViewCancelClickEventHandler CancelClick;
    event SearchInOtherModulesViewGiveUsFeedbackClickEventHandler GiveUsFeedbackClick;
    event SearchInOtherModulesViewLogNumberOfResultsEventHandler LogNumberOfResults;

    bool IsFeedbackDisabled { get; set; }

    bool IsRenderDataGridFeatureEnabled { get; set; }

    void RefreshPublicElements();
}
