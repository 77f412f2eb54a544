/*
 * Declares the model contracts of an exposed REST API: the service with its settings and methods,
 * the inputs and outputs of those methods, the authentication and request/response callback flows,
 * and the parameter and structure attribute types these flows use. Each interface joins a base
 * model interface with a plugin custom-object interface, so one object meets both contracts. The
 * two flow interfaces declare the same five parameter factories.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.Plugin.RESTService.Enumerations;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.RESTService
{
    /// <summary>
    /// An exposed REST API: the service model object with its URL, security and documentation
    /// settings and its methods.
    /// </summary>
    public interface IRestService : BridaNia.Model.Logic.Integrations.IService, ICustomService
    {
        string BaseURL { get; set; }
        string URL { get; set; }
        HttpSecurity HttpSecurity { get; set; }
        Authentication Authentication { get; set; }
        InternalAccess InternalAccess { get; set; }
        ShowDocumentation ShowDocumentation { get; set; }
        CrossSiteRequests CrossSiteRequests { get; set; }
        DefaultValueBehavior DefaultValueBehavior { get; set; }
        Interoperability Interoperability { get; set; }
        /// <summary>
        /// The new modifier hides the Actions of the base interfaces, so a caller holding an
        /// IRestService gets the methods typed as IRestServiceAction.
        /// </summary>
        new IEnumerable<IRestServiceAction> Actions { get; }
        /// <summary>
        /// Both name and key may be left out; what an omitted value becomes is up to the
        /// implementing class.
        /// </summary>
        IRestServiceAction CreateAction(string name = null, IKey key = null);
    }

    public interface IRestServiceActionInput : IInputParameter, ICustomActionInput
    {
        /// <summary>
        /// The new modifier hides any Name of the base interfaces, and through this type Name is
        /// get-only.
        /// </summary>
        new string Name { get; }
        ReceiveIn ReceiveIn { get; set; }
        string ReceiveAs { get; set; }
        IsSensitive IsSensitive { get; set; }
    }

    public interface IRestServiceActionOutput : IOutputParameter, ICustomActionOutput
    {
        new string Name { get; }
        SendIn SendIn { get; set; }
        string SendAs { get; set; }
        IsSensitive IsSensitive { get; set; }
    }

    /// <summary>
    /// The OnAuthentication flow of an exposed API.
    /// </summary>
    public interface IRestServiceAuthenticationFlow : IPluginCallback, IAction, ICustomActionFlow
    {
        AuthenticationCallbackType AuthenticationCallbackType { get; set; }
        /// <summary>
        /// A flow can create a parameter of every kind declared here, not only authentication-flow
        /// inputs.
        /// </summary>
        IRestServiceActionInput CreateRestServiceActionInput(string name = null, IKey key = null);
        IRestServiceAuthenticationFlowInput CreateRestServiceAuthenticationFlowInput(string name = null, IKey key = null);
        IRestServiceCallbackActionFlowInput CreateRestServiceCallbackActionFlowInput(string name = null, IKey key = null);
        IRestServiceActionOutput CreateRestServiceActionOutput(string name = null, IKey key = null);
        IRestServiceCallbackActionFlowOutput CreateRestServiceCallbackActionFlowOutput(string name = null, IKey key = null);
    }

    /// <summary>
    /// This interface and the other empty ones below add no members; they only give each parameter
    /// or attribute kind its own type for the factories and callers to use.
    /// </summary>
    public interface IRestServiceAuthenticationFlowInput : IInputParameter, ICustomActionInput
    {
    }

    /// <summary>
    /// The OnRequest/OnResponse callback flows of an exposed API.
    /// </summary>
    public interface IRestServiceCallbackActionFlow : IPluginCallback, IAction, ICustomActionFlow
    {
        CallbackType CallbackType { get; set; }
        /// <summary>
        /// These are the same five factories as on IRestServiceAuthenticationFlow.
        /// </summary>
        IRestServiceActionInput CreateRestServiceActionInput(string name = null, IKey key = null);
        IRestServiceAuthenticationFlowInput CreateRestServiceAuthenticationFlowInput(string name = null, IKey key = null);
        IRestServiceCallbackActionFlowInput CreateRestServiceCallbackActionFlowInput(string name = null, IKey key = null);
        IRestServiceActionOutput CreateRestServiceActionOutput(string name = null, IKey key = null);
        IRestServiceCallbackActionFlowOutput CreateRestServiceCallbackActionFlowOutput(string name = null, IKey key = null);
    }

    public interface IRestServiceCallbackActionFlowInput : IInputParameter, ICustomActionInput
    {
    }

    public interface IRestServiceCallbackActionFlowOutput : IOutputParameter, ICustomActionOutput
    {
    }

    public interface IRestServiceCallbackStructureAttributeSignature : IStructureAttributeSignature
    {
    }

    /// <summary>
    /// This adds the full attribute contracts on top of the signature type, so code that needs only
    /// the signature can take the narrower IRestServiceCallbackStructureAttributeSignature.
    /// </summary>
    public interface IRestServiceCallbackStructureAttribute : IRestServiceCallbackStructureAttributeSignature, IStructureAttribute, ICustomStructureAttribute
    {
    }
}
