/*
 * Captures telemetry for a single REST method added to a client. OnEvent builds the event from the
 * action: the constructor copies the method's values and its parent client's values as strings,
 * then SetParametersDefinition fills the input and output parameter lists. ToTelemetryParameters
 * flattens everything into named parameters under the fixed event name. Inputs and Outputs are
 * only filled through OnEvent, so an instance made with the constructor alone reports them as
 * null.
 */
using Newtonsoft.Json;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Telemetry;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.REST.Telemetry
{
    internal sealed class AddRESTSingleMethodResultEvent
    {
        public const string EventName = "AddRESTSingleMethodResult";

        public string ClientKey { get; private set; }
        public string MethodKey { get; private set; }
        public string Url { get; private set; }
        public string HttpMethod { get; private set; }
        public string RequestFormat { get; private set; }
        public string ResponseFormat { get; private set; }
        public string RequestSample { get; private set; }
        public string ResponseSample { get; private set; }
        public string AuthenticationType { get; private set; }
        public List<ParameterInformation>? Inputs { get; private set; }
        public List<ParameterInformation>? Outputs { get; private set; }

        public AddRESTSingleMethodResultEvent(IRestAction action)
        {
            // The action's parent must be an IRestClient. Any other parent throws
            // InvalidCastException here, and Telemetry.SendAddRESTSingleMethodResult catches and
            // logs it.
            var client = (IRestClient)action.Parent;

            ClientKey = client.ObjectKey.SerializeToString(true);
            MethodKey = action.ObjectKey.SerializeToString(true);
            // This is plain string concatenation, with no separator added or removed, so the full
            // address is only as well-formed as the base URL and the path already are.
            Url = client.BaseURL + action.URLPath;
            HttpMethod = action.HTTPMethod.ToString();
            RequestFormat = action.RequestFormat.ToString();
            ResponseFormat = action.ResponseFormat.ToString();
            RequestSample = action.SampleRequest;
            ResponseSample = action.SampleResponse;
            AuthenticationType = client.AuthenticationType.ToString();
        }

        public TelemetryParameters ToTelemetryParameters()
            => new TelemetryParameters
            {
                { "eventName", EventName },
                { nameof(ClientKey), ClientKey},
                { nameof(MethodKey), MethodKey },
                { nameof(Url), Url },
                { nameof(HttpMethod), HttpMethod },
                { nameof(RequestFormat), RequestFormat },
                { nameof(ResponseFormat), ResponseFormat },
                { nameof(RequestSample), RequestSample},
                { nameof(ResponseSample), ResponseSample},
                { nameof(AuthenticationType), AuthenticationType },
                { nameof(Inputs), Inputs },
                { nameof(Outputs), Outputs }
            };

        /// <summary>
        /// Parameters are mapped the same way as in ImportSwaggerResultEvent.SetMethodsInformation.
        /// Inputs carry a content type and an input placement; outputs carry only an output
        /// placement, so their ContentType stays null.
        /// </summary>
        private void SetParametersDefinition(IRestAction action)
        {
            Inputs = new List<ParameterInformation>(action.InputParameters.Select(input => new ParameterInformation(input.Name, input, input.ContentType, input.InputPlacement.ToString())));
            Outputs = new List<ParameterInformation>(action.OutputParameters.Select(output => new ParameterInformation(output.Name, output, output.OutputPlacement.ToString())));
        }

        public static AddRESTSingleMethodResultEvent OnEvent(IRestAction action)
        {
            var eventObject = new AddRESTSingleMethodResultEvent(action);
            eventObject.SetParametersDefinition(action);
            return eventObject;
        }
    }
}
