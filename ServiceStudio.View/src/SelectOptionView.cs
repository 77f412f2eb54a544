/*
 * Option selector: the view pulls options details and reports a click by option index passed as a
 * double.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate SelectOptionsDetails SelectOptionViewGetOptionsEventHandler();

    public delegate void SelectOptionViewOptionClickedEventHandler(double selectedOptionIndex);
}
