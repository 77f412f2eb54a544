/*
 * Models one REST method: its identity, URL path, HTTP verb, request and response formats and
 * samples, and ordered lists of inputs and outputs. RequestBody and ResponseBody pick the first
 * body input and the first body-placed output. CreateMultipartPayload builds a sample
 * multipart/form-data body. It pairs each schema part with an input through MatchInputPart, asks
 * the given parser for a sample value and content type, and frames the parts with a boundary made
 * from a new GUID.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Plugin.REST.Commands;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.ModelDefinition.Types;
using ServiceStudio.Plugin.REST.Parser;

namespace ServiceStudio.Plugin.REST.ModelDefinition
{
    public class MethodDefinition
    {
        public readonly string Id;
        public readonly string Name;
        public readonly string Description;
        public readonly string UrlPath;
        public readonly HTTPMethod HTTPMethod;

        public RequestFormat RequestFormat { get; set; }

        public ResponseFormat ResponseFormat { get; set; }

        public string FormURLEncodedRequestSample { get; set; }

        public string OtherRequestSample { get; set; }

        public string ResponseSample { get; set; }

        public IEnumerable<InputDefinition> Inputs => inputs;

        /// <summary>
        /// Null when no input is in Body; FormData inputs are not considered here.
        /// </summary>
        public InputDefinition RequestBody => Inputs.FirstOrDefault(i => i.Location == InputLocation.Body);

        public IEnumerable<OutputDefinition> Outputs => outputs;

        public OutputDefinition ResponseBody => Outputs.FirstOrDefault(o => o.OutputPlacement == OutputPlacement.BodyPlacement);
        private readonly List<InputDefinition> inputs = new List<InputDefinition>();
        private readonly List<OutputDefinition> outputs = new List<OutputDefinition>();

        public MethodDefinition(string id, string name, string description, string urlPath, HTTPMethod httpMethod)
        {
            Id = id;
            Name = name;
            Description = description;
            UrlPath = urlPath;
            HTTPMethod = httpMethod;
        }

        /// <summary>
        /// Id and Description stay null with this constructor.
        /// </summary>
        public MethodDefinition(string name, string urlPath, HTTPMethod httpMethod)
        {
            Name = name;
            HTTPMethod = httpMethod;
            UrlPath = urlPath;
        }

        public void AddInput(InputDefinition inputDefinition)
        {
            // An input with the same name and location as an existing one is ignored, while the
            // same name in another location is still added.
            if (!inputs.Any(input => input.Name == inputDefinition.Name && input.Location == inputDefinition.Location))
            {
                inputs.Add(inputDefinition);
            }
        }

        public void AddOutput(OutputDefinition outputDefinition)
        {
            outputs.Add(outputDefinition);
        }

        private static string GetBoundaryDelimitator(string boundary, bool terminator = false)
        {
            // Example: boundary "b" gives "--b" followed by a newline, or "--b--" followed by a
            // newline when it is the terminator; the newline is Environment.NewLine, so it depends
            // on the platform.
            return "--" + boundary + (terminator ? "--" : "") + Environment.NewLine;
        }

        private static string GetBoundaryAndHeaders(string boundary, string name, string contentType)
        {
            // With a content type, the headers end with a Content-Type line, and the newline the
            // caller adds then leaves the blank line that separates the headers from the value.
            return $"{GetBoundaryDelimitator(boundary)}Content-Disposition: form-data; name=\"{name}\"{Environment.NewLine}{(!string.IsNullOrEmpty(contentType) ? "Content-Type: " + contentType + Environment.NewLine : Environment.NewLine)}";
        }

        /// <returns>body sample for multipart methods</returns>
        internal string CreateMultipartPayload<T>(Dictionary<string, AbstractSwaggerSchema.TypeSchema> parts, AbstractSwaggerParser<T> parser) where T : AbstractSwaggerSchema
        {
            // A new GUID on each call makes the boundary differ from one sample to the next.
            var boundary = Guid.NewGuid().ToString();
            var sample = new StringBuilder();
            foreach (var part in parts)
            {
                // Throws when the part cannot be matched to one input; see MatchInputPart.
                var inputDefinition = MatchInputPart(part);
                var name = inputDefinition.Name;
                string value = string.Empty;
                var contentType = inputDefinition.ContentType;

                if (inputDefinition.Type is ListTypeDefinition listTypeDefinition)
                {
                    //its an array of files if its element type is binary
                    //this is the case for embedded files that unfortunately are described as an array of binary data instead of just a binary data file
                    var isEmbeddedFile = ((listTypeDefinition.ElementType.UnderlyingSimpleType == SimpleType.BinaryData)) ? true : false;
                    // For an embedded file the part name is wrapped in braces, so "file" becomes
                    // "{file}".
                    name = isEmbeddedFile ? "{" + name + "}" : name;

                    // An embedded file takes its sample from the schema's item type rather than
                    // from the array itself.
                    var valueSchema = isEmbeddedFile ? part.Value.Items : part.Value;
                    // Only samples whose element type is a structure go through TryFormatJSON.
                    value = listTypeDefinition.ElementType is StructureDefinition ? parser.TryFormatJSON(parser.GetTypeSample(valueSchema, false)) : parser.GetTypeSample(valueSchema, false);

                    // The content type comes from the element type and replaces whatever was set
                    // on the input.
                    contentType = parser.GetContentTypeFromTypeDefinition(listTypeDefinition.ElementType);
                }
                else
                {
                    // Other inputs are JSON-formatted when their content type is application/json,
                    // ignoring case and surrounding spaces, or when their type is a structure.
                    value = contentType.Trim().ToLower() == "application/json" || inputDefinition.Type is StructureDefinition ? parser.TryFormatJSON(parser.GetTypeSample(part.Value, false)) : parser.GetTypeSample(part.Value, false);
                }
                sample.Append(GetBoundaryAndHeaders(boundary, name, contentType) + Environment.NewLine);
                sample.Append(value + Environment.NewLine);
            }

            // An empty parts dictionary yields a body made only of this closing delimiter.
            sample.Append(GetBoundaryDelimitator(boundary, true));
            return sample.ToString();
        }

        private InputDefinition MatchInputPart(KeyValuePair<string, AbstractSwaggerSchema.TypeSchema> part)
        {
            // SingleOrDefault throws if more than one body or form-data input has the part's name.
            var inputDefinition = Inputs.SingleOrDefault(m => m.Name == part.Key && (m.Location == InputLocation.Body || m.Location == InputLocation.FormData));
            //fallback for apis where the name of the input doesnt match the property name
            //fallback solution is not the ideal solution. we only support 1 single file input
            if (inputDefinition == null)
            {
                // Single throws unless exactly one body or form-data input exists, so this
                // fallback only works for methods with a single such input.
                inputDefinition = Inputs.Single(m => m.Location == InputLocation.Body || m.Location == InputLocation.FormData);
            }

            return inputDefinition;
        }

        public override string ToString()
        {
            return "MethodDefinition: " + Name;
        }
    }
}
