/*
 * Adds events to the endpoint-choosing view: two pull the API name and the Endpoint list from a
 * subscriber, and finish reports the chosen endpoint.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    public partial interface IChooseEndpoint
    {
        event ChooseEndpointFinishButtonClickedEventHandler FinishButtonClicked;
        event ChooseEndpointGetApiNameEventHandler GetApiName;
        event ChooseEndpointGetEndpointsEventHandler GetEndpoints;
    }

    public delegate Endpoint[] ChooseEndpointGetEndpointsEventHandler();
    public delegate string ChooseEndpointGetApiNameEventHandler();

    /// <summary>
    /// Finish passes the selected endpoint as a plain string, not as an Endpoint object.
    /// </summary>
    public delegate void ChooseEndpointFinishButtonClickedEventHandler(string selectedEndpoint);
}
