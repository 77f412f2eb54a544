using System;
using System.Collections.Generic;
using ServiceStudio.Plugin.REST.Parser;
using BridaNia.Model;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.REST
{
    /// <summary>
    /// Represents all information needed to create a REST client based on the Swagger default structure.
    /// </summary>
    public interface ISwaggerInfo
    {
        /// <summary>
        /// Endpoints of the Service.
        /// </summary>
        IEnumerable<IEndpoint> Endpoints { get; }

        /// <summary>
        /// The HTTP methods supported by the API.
        /// </summary>
        IEnumerable<RESTMethod> Methods { get; set;  }

        /// <summary>
        /// A function to construct the REST client from the swagger structure.
        /// </summary>
        Func<IWorkspace, IESpace, ISwaggerInfo, IKey, string, RefreshRest, IRestClient, Tuple<IRestClient, IEnumerable<Warning>>> Create { get; }

        /// <summary>
        /// True if the parsing was succesful; false otherwise.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Error message when parsing was unsuccessful.
        /// </summary>
        string ErrorStatus { get; }

        /// <summary>
        /// Describes the API name, which should most likely be auto generated from the Swagger structure.
        /// </summary>
        string ApiName { get; }

        /// <summary>
        /// The parser class used to generate the Swagger info structure.
        /// </summary>
        AbstractSwaggerParser Parser { get; }

        /// <summary>
        /// Content of the external $ref URIs in the schema.
        /// </summary>
        IEnumerable<string> ExternalReferences { get; }
    }
}
