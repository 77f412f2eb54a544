/*
 * Holds the result of parsing a Swagger or OpenAPI document: endpoints, external references,
 * methods, an error status and a creation callback. It also derives validity and the API name from
 * the parser.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Plugin.REST.Parser;
using ServiceStudio.PluginAPI;
using BridaNia.Model;
using Newtonsoft.Json.Linq;

namespace ServiceStudio.Plugin.REST
{
    class SwaggerInfo : ISwaggerInfo
    {
        internal SwaggerInfo(AbstractSwaggerParser parser)
        {
            Parser = parser;
        }

        public IEnumerable<IEndpoint> Endpoints{ get; internal set; }

        public IEnumerable<string> ExternalReferences{ get; internal set; }

        public IEnumerable<RESTMethod> Methods { get; set; }

        public Func<IWorkspace, IESpace, ISwaggerInfo, IKey, string, RefreshRest, IRestClient, Tuple<IRestClient, IEnumerable<Warning>>> Create { get; internal set; }

        public string ErrorStatus { get; internal set; }

        /// <summary>
        /// With no parser the info is invalid. The &amp;&amp; short-circuits, so IsVersionValid
        /// runs only after IsValid succeeds.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if(Parser == null) return false;

                return 
                    Parser.IsValid() && 
                    Parser.IsVersionValid();
            }
        }

        /// <summary>
        /// Invalid info, or a parser that is neither SwaggerParser20 nor SwaggerParser30, yields an
        /// empty string. Otherwise the definition's Info.Title is returned.
        /// </summary>
        public string ApiName {
            get {

                if(!IsValid) return string.Empty;

                if(Parser is SwaggerParser20) return ((SwaggerParser20)Parser).SwaggerDefinition.Info.Title;
                if(Parser is SwaggerParser30) return ((SwaggerParser30)Parser).SwaggerDefinition.Info.Title;  
                
                return string.Empty;
            }
        }

        /// <summary>
        /// Get-only, so the parser is fixed by the constructor and may be null.
        /// </summary>
        public AbstractSwaggerParser Parser {
            get;
        }        
    }
}
