/*
 * Right pane element key enum and pane height callbacks: the view pulls PanesHeight and pushes the
 * changed PanesHeight back.
 */
namespace ServiceStudio.View
{
    public enum RightPaneElementKeys
    {
        RightPane_Container
    }

    // Handlers ------------------------------------------------------------------------------------

    public delegate PanesHeight RightPaneViewGetPanesHeightEventHandler();

    public delegate void RightPaneViewPanesHeightChangedEventHandler(PanesHeight panesHeight);
}
