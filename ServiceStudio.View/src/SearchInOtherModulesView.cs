/*
 * Cross-module search dialog: the view pulls the text and kind filters, the kinds and the public
 * elements, then reports open or add-dependency clicks with the chosen element, cancel, feedback
 * clicks and a result count for logging.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate string SearchInOtherModulesViewGetTextFilterEventHandler();

    public delegate string SearchInOtherModulesViewGetKindFilterEventHandler();

    public delegate KindProperties[] SearchInOtherModulesViewGetKindsEventHandler();

    public delegate ElementProperties[] SearchInOtherModulesViewGetPublicElementsEventHandler();

    public delegate void SearchInOtherModulesViewOpenClickEventHandler(ElementProperties args);

    public delegate void SearchInOtherModulesViewAddDependencyClickEventHandler(ElementProperties args);

    public delegate void SearchInOtherModulesViewCancelClickEventHandler();

    public delegate void SearchInOtherModulesViewGiveUsFeedbackClickEventHandler();
    
    /// <summary>
    /// The result count is passed as a double.
    /// </summary>
    public delegate void SearchInOtherModulesViewLogNumberOfResultsEventHandler(double args);

}
