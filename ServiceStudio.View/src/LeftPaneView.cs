/*
 * Left pane state enum; the view pulls the state and reports collapse toggles.
 */
namespace ServiceStudio.View
{
    // Enums ---------------------------------------------------------------------------------------

    public enum LeftPaneState
    {
        Hidden,
        Collapsed,
        Expanded
    }

    // Handlers ------------------------------------------------------------------------------------

    public delegate LeftPaneState LeftPaneViewGetLeftPaneStateEventHandler();

    /// <summary>
    /// Carries no value; the handler works out the new state from its own.
    /// </summary>
    public delegate void LeftPaneViewLeftPaneCollapsedToggledEventHandler();
}
