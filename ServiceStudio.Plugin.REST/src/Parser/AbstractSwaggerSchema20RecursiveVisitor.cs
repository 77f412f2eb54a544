/*
 * Adds the 2.0-specific part of the recursive walk. The base visitor processes each object and
 * walks the parts both versions share, then calls these ExtraVisit hooks to go into children that
 * only 2.0 objects carry. Subclasses still have to supply DefaultProcessObject, which receives
 * every visited object whose ProcessObject overload is not overridden.
 */
namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// A recursive visitor for the 2.0 version of the OpenAPI/Swagger specification.
    /// </summary>
    abstract class AbstractSwaggerSchema20RecursiveVisitor : AbstractSwaggerSchemaRecursiveVisitor<
        SwaggerSchema20, SwaggerSchema20.Operation20, SwaggerSchema20.Parameter20, SwaggerSchema20.Response20,
        SwaggerSchema20.Header20>
    {
        /// <summary>
        /// Runs after the base Visit(S) has processed the root and its Info. It then walks
        /// definitions, shared parameters, paths and responses in that order, and skips any null
        /// map.
        /// </summary>
        protected override void ExtraVisit(SwaggerSchema20 schema)
        {
            if (schema.Definitions != null)
            {
                foreach (var elem in schema.Definitions.Values)
                {
                    Visit(elem);
                }
            }

            if (schema.Parameters != null)
            {
                foreach (var elem in schema.Parameters.Values)
                {
                    Visit(elem);
                }
            }

            if (schema.Paths != null)
            {
                foreach (var elem in schema.Paths.Values)
                {
                    Visit(elem);
                }
            }

            if (schema.Responses != null)
            {
                foreach (var elem in schema.Responses.Values)
                {
                    Visit(elem);
                }
            }
        }

        /// <summary>
        /// Nothing extra is needed here, because the base Visit(O) already walks the operation's
        /// parameters and responses.
        /// </summary>
        protected override void ExtraVisit(SwaggerSchema20.Operation20 operation)
        {
            return;
        }

        /// <summary>
        /// The base Visit(P) already visits parameter.Schema; only the 2.0 items schema is left.
        /// </summary>
        protected override void ExtraVisit(SwaggerSchema20.Parameter20 parameter)
        {
            if (parameter.Items != null)
            {
                Visit(parameter.Items);
            }
        }

        /// <summary>
        /// The base Visit(R) already covers the response headers, so a 2.0 response's body schema
        /// is reached only here, after those headers.
        /// </summary>
        protected override void ExtraVisit(SwaggerSchema20.Response20 response)
        {
            if (response.Schema != null)
            {
                Visit(response.Schema);
            }
        }

        /// <summary>
        /// Goes into the header's items schema, if it has one, after the base Visit(H) has
        /// processed the header itself.
        /// </summary>
        protected override void ExtraVisit(SwaggerSchema20.Header20 header) {

            if (header.Items != null) {
                Visit(header.Items);
            }
        }
    }
}
