/*
 * Adds events to the method-choosing view: one pulls the available RestMethod array from a
 * subscriber, finish reports the chosen methods and cancel passes nothing. MethodState also has
 * three values, with None as the zero default.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    public partial interface IChooseMethods
    {
        event ChooseMethodsFinishButtonClickedEventHandler FinishButtonClicked;
        event ChooseMethodsCancelButtonClickedEventHandler CancelButtonClicked;
        event ChooseMethodsGetMethodsEventHandler GetMethods;
    }

    public delegate RestMethod[] ChooseMethodsGetMethodsEventHandler();

    public delegate void ChooseMethodsFinishButtonClickedEventHandler(RestMethod[] methods);

    public delegate void ChooseMethodsCancelButtonClickedEventHandler();

    public enum MethodState
    {
        None,
        Added,
        Removed
    }
}
