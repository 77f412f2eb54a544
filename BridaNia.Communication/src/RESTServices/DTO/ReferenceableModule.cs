/*
 * Holds one module as returned by a REST service and read with Json.NET. ModuleSignature comes
 * from the dotted path _embedded.moduleSignature, which needs a path-aware converter such as
 * NestedJsonPathConverter.
 */
using Newtonsoft.Json;
using BridaNia.MetaModel.Enumerations;
using System;

namespace BridaNia.Communication.RESTServices.DTO
{
    public class ReferenceableModule
    {
        public string Key { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public Guid SignatureHash { get; set; }

        public string ApplicationKey { get; set; }

        public SegmentationKind RuntimeKind { get; set; }

        public string JQueryVersion { get; set; }

        public string ExtensibilityConfiguration { get; set; }

        public string Kind { get; set; }

        /// <summary>
        /// A null signature is left out when this object is written to JSON.
        /// </summary>
        [JsonProperty(PropertyName = "_embedded.moduleSignature", NullValueHandling = NullValueHandling.Ignore)]
        public ModuleSignature ModuleSignature { get; set; }
    }
}
