using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.Model.Types;
using System;
using System.Collections.Generic;
using ServiceStudio.Plugin.REST.Parser;

namespace ServiceStudio.Plugin.REST
{
    /// <summary>
    /// Entry point the IDE resolves to build REST clients from OpenAPI/Swagger text and to inspect
    /// a parsed definition before building.
    /// </summary>
    public interface IRestPluginService : IPluginService
    {
        /// <summary>
        /// Creates a REST client from the given Swagger JSON definition.
        /// </summary>
        /// <param name="eSpace">The eSpace associated to the service</param>
        /// <param name="swaggerJson">The JSON representing the Swagger definition</param>
        /// <returns>The created REST client</returns>
        IRestClient CreateRestClientFromSwagger(IESpace eSpace, string swaggerJson, IKey key = null);
        
        /// <summary>
        /// Creates a REST client from the given Swagger JSON definition.
        /// </summary>
        /// <param name="eSpace">The eSpace associated to the service</param>
        /// <param name="swaggerJson">The JSON representing the Swagger definition</param>
        /// <param name="swaggerUri">Source URI of the Swagger definition; null if swagger was uploaded from a local file</param>
        /// <param name="dependencies">A list of dependent files referenced by the main file</param>
        /// <returns>The created REST client</returns>
        IRestClient CreateRestClientFromSwagger(IESpace eSpace, string swaggerJson, Uri swaggerUri = null, Dictionary<Uri, string> dependencies = null, IKey key = null);

        /// <summary>
        /// Provides the parsed Swagger model.
        /// </summary>
        /// <param name="eSpace">The eSpace associated to the service</param>
        /// <param name="swaggerJson">The JSON representing the Swagger definition</param>
        /// <param name="swaggerUri">Source URI of the Swagger definition; null if swagger was uploaded from a local file</param>
        /// <returns>The parsed Swagger model</returns>
        ISwaggerInfo GetSwaggerInfo(IESpace eSpace, string swaggerJson, Uri swaggerUri = null);
    }

    /// <summary>
    /// Stores the addresses most recently used to fetch a definition, so a dialog can offer them
    /// again.
    /// </summary>
    public interface IRestSettings
    {
        IList<string> GetRecentUrls();

        void AddRecentUrl(Uri uri);
    }

    public interface IRestStaticEntity : IStaticEntity
    {
        IEnumerable<IRestStaticEntityAttribute> Attributes { get; }

        IRestStaticEntityAttribute CreateAttribute(string name = null, IKey key = null);
    }

    /// <summary>
    /// Callback flow bound to one request or response hook; its signatures depend on CallbackType.
    /// </summary>
    public interface IRestCallbackActionFlow :
        IPluginCallback,
        ICustomActionFlow
    {
        CallbackType CallbackType { get; set; }
        IEnumerable<IRestCallbackActionFlowInputSignature> InputParameters { get; }
        IEnumerable<IRestCallbackActionFlowOutputSignature> OutputParameters { get; }
    }

    /// <summary>
    /// Internal model type joining the callback signature with a full structure; the new Attributes
    /// hides the base member so callers get the callback attribute type.
    /// </summary>
    internal interface IRestCallbackStructure :
        IRestCallbackStructureSignature,
        IStructure,
        ICustomStructure
    {
        new IEnumerable<IRestCallbackStructureAttributeSignature> Attributes { get; }
    }

    /// <summary>
    /// Public view of a callback structure, usable as a data source without exposing the full
    /// structure.
    /// </summary>
    public interface IRestCallbackStructureSignature :
        IStructureSignature,
        IDataSource
    {
        new IEnumerable<IRestCallbackStructureAttributeSignature> Attributes { get; }
    }

    /// <summary>
    /// Internal model type for multipart bodies; the new Attributes narrows the base member to
    /// multipart attributes.
    /// </summary>
    internal interface IRestMultipartStructure :
        IRestMultipartStructureSignature,
        IStructure
    {
        new IEnumerable<IRestMultipartStructureAttributeSignature> Attributes { get; }
    }

    public interface IRestMultipartStructureSignature :
        IStructureSignature,
        IDataSource
    {
        new IEnumerable<IRestMultipartStructureAttributeSignature> Attributes { get; }
    }

    /// <summary>
    /// Structure generated for REST payloads, whose attributes carry a default-value sending rule.
    /// </summary>
    public interface IRestStructure : IStructure
    {
        IEnumerable<IRestStructureAttribute> Attributes { get; }
        IRestStructureAttribute CreateAttribute(string name = null, IKey key = null);
    }

    /// <summary>
    /// Attribute that also decides whether an unchanged default value is sent in the request.
    /// </summary>
    public interface IRestStructureAttribute
        : IStructureAttribute
    {
        DefaultValueBehavior DefaultValueBehavior { get; set; }
    }
    /// <summary>
    /// A consumed REST API: the client model object with its connection and authentication
    /// settings, its methods, structures, static entities and request/response callbacks.
    /// </summary>
    public interface IRestClient : IClient, IIntegration, ICustomClient
    {
        string SwaggerDefinitionURL { get; set; }
        string BaseURL { get; set; }
        AuthenticationType AuthenticationType { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        string ClientID { get; set; }
        string ClientSecret { get; set; }
        string AccessTokenURL { get; set; }
        string Scopes { get; set; }
        ClientAuthentication ClientAuthentication { get; set; }
        DateFormat DateFormat { get; set; }
        Interoperability Interoperability { get; set; }
        new IEnumerable<IRestAction> Actions { get; }
        IRestAction CreateAction(string name = null, IKey key = null);
        IRestStructure CreateStructure(string name = null, IKey key = null);
        new IEnumerable<IRestStaticEntity> StaticEntities { get; }
        IRestStaticEntity CreateStaticEntity(string name = null, IKey key = null);
        new IEnumerable<IRestCallbackActionFlow> Callbacks { get; }
        new string Name { get; }
        new IEnumerable<IStructure> Structures { get; }
        IRestCallbackActionFlow OnBeforeRequestCallback { get; set; }
        IRestCallbackActionFlow OnAfterResponseCallback { get; set; }
        IRestCallbackActionFlow CreateOnBeforeRequestCallback();
        IRestCallbackActionFlow CreateOnBeforeRequestAdvancedCallback();
        IRestCallbackActionFlow CreateOnAfterResponseCallback();
        IRestCallbackActionFlow CreateOnAfterResponseAdvancedCallback();
    }

    /// <summary>
    /// One method of a consumed REST API.
    /// </summary>
    public interface IRestAction : IConsumedAction, ICustomAction
    {
        string URLPath { get; set; }
        HTTPMethod HTTPMethod { get; set; }
        RequestFormat RequestFormat { get; set; }
        ResponseFormat ResponseFormat { get; set; }
        int? TimeoutinSeconds { get; set; }
        string SampleRequest { get; set; }
        string SampleResponse { get; set; }
        string DateFormats { get; set; }
        new IEnumerable<IRestActionInput> InputParameters { get; }
        new IRestActionInput CreateInputParameter(string name = null, IKey key = null);
        new IEnumerable<IRestActionOutput> OutputParameters { get; }
        new IRestActionOutput CreateOutputParameter(string name = null, IKey key = null);
    }

    public interface IRestActionInput : BridaNia.Model.IInputParameter, ICustomActionInput
    {
        new string Name { get; }
        InputPlacement InputPlacement { get; set; }
        string OriginalName { get; set; }
        string ContentType { get; set; }
        DefaultValueBehavior DefaultValueBehavior { get; set; }
        IsSensitive IsSensitive { get; set; }
    }

    public interface IRestActionOutput : BridaNia.Model.IOutputParameter, ICustomActionOutput
    {
        new string Name { get; }
        OutputPlacement OutputPlacement { get; set; }
        string OriginalName { get; set; }
        IsSensitive IsSensitive { get; set; }
    }

    public interface IRestCallbackActionFlowInputSignature : IInputParameterSignature
    {
    }

    public interface IRestCallbackActionFlowInput : IRestCallbackActionFlowInputSignature, BridaNia.Model.IInputParameter, ICustomActionInput
    {
    }

    public interface IRestCallbackActionFlowOutputSignature : IOutputParameterSignature
    {
    }

    public interface IRestCallbackActionFlowOutput : IRestCallbackActionFlowOutputSignature, BridaNia.Model.IOutputParameter, ICustomActionOutput
    {
    }

    public interface IRestCallbackStructureAttributeSignature : IStructureAttributeSignature
    {
    }

    public interface IRestCallbackStructureAttribute : IRestCallbackStructureAttributeSignature, IStructureAttribute, ICustomStructureAttribute
    {
    }

    public interface IRestMultipartStructureAttributeSignature : IStructureAttributeSignature
    {
    }

    public interface IRestMultipartStructureAttribute : IRestMultipartStructureAttributeSignature, IStructureAttribute, ICustomStructureAttribute
    {
    }

    public interface IRestStaticEntityAttribute : IEntityAttribute, ICustomEntityAttribute
    {
    }
}
