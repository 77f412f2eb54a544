/*
 * Extends the shared recursive walk to OpenAPI 3.0 documents, which add components, servers,
 * request bodies and media types. Each of these gets its own virtual ProcessObject hook, which
 * defaults to DefaultProcessObject, and a public Visit that processes the object before its
 * children. The ExtraVisit overrides are sealed, so a subclass can change what is done with each
 * object but not the order of traversal. Request bodies, response content and header content all
 * pass through Visit(MediaTypeObject), which hands each schema to the base TypeSchema walk.
 */
using static ServiceStudio.Plugin.REST.Parser.SwaggerParser30;
using static ServiceStudio.Plugin.REST.Parser.SwaggerParser30.SwaggerSchema30;

namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// A recursive visitor for the OpenAPI 3.0.* specification.
    /// </summary>
    abstract class AbstractSwaggerSchema30RecursiveVisitor : AbstractSwaggerSchemaRecursiveVisitor<
        SwaggerSchema30, Operation30, Parameter30, Response30,
        Header30>
    {
        /// <summary>
        /// Overriding one of these four hooks changes the handling of that object kind only. Any
        /// hook that is not overridden falls through to DefaultProcessObject, like the base hooks.
        /// </summary>
        protected virtual void ProcessObject(ComponentsObject components) => DefaultProcessObject(components);

        protected virtual void ProcessObject(ServerObject server) => DefaultProcessObject(server);

        protected virtual void ProcessObject(RequestBody requestBody) => DefaultProcessObject(requestBody);

        protected virtual void ProcessObject(MediaTypeObject mediaType) => DefaultProcessObject(mediaType);

        /// <summary>
        /// After the root and its Info, this walks the components first, then every path item, then
        /// the servers. Null sections are skipped, so a document with no components still has its
        /// paths walked.
        /// </summary>
        protected sealed override void ExtraVisit(SwaggerSchema30 schema)
        {
            if (schema.Components != null)
            {
                Visit(schema.Components);
            }

            if (schema.Paths != null)
            {
                foreach (var elem in schema.Paths.Values)
                {
                    Visit(elem);
                }
            }

            if (schema.Servers != null)
            {
                foreach (var server in schema.Servers)
                {
                    Visit(server);
                }
            }
        }


        /// <summary>
        /// The base Visit(O) has already walked the parameters and responses at this point, so the
        /// request body is visited last.
        /// </summary>
        protected sealed override void ExtraVisit(Operation30 operation)
        {
            if (operation.RequestBody != null)
            {
                Visit(operation.RequestBody);
            }
        }


        /// <summary>
        /// Left empty because the base Visit(P) already walks parameter.Schema, and 3.0 parameters
        /// add nothing to the walk here.
        /// </summary>
        protected sealed override void ExtraVisit(Parameter30 parameter)
        {
        }


        /// <summary>
        /// Each media type under the response content is visited after the base Visit(R) has walked
        /// the response headers.
        /// </summary>
        protected sealed override void ExtraVisit(Response30 response)
        {
            if (response.Content != null)
            {
                foreach (var mediaType in response.Content.Values)
                {
                    Visit(mediaType);
                }
            }
        }


        /// <summary>
        /// A 3.0 header may carry content media types, a schema, or both, and the content is walked
        /// before the schema.
        /// </summary>
        protected sealed override void ExtraVisit(Header30 header)
        {
            if (header.Content != null)
            {
                foreach (var content in header.Content.Values)
                {
                    Visit(content);
                }
            }

            if (header.Schema != null)
            {
                Visit(header.Schema);
            }
        }


        /// <summary>
        /// Visits a new ComponentsObject.
        /// </summary>
        /// <param name="components">The components object.</param>
        public void Visit(ComponentsObject components)
        {
            // The components object is processed before its maps. The maps are then walked in a
            // fixed order: headers, parameters, request bodies, responses and schemas.
            ProcessObject(components);

            if (components.Headers != null)
            {
                foreach (var elem in components.Headers.Values)
                {
                    Visit(elem);
                }
            }

            if (components.Parameters != null)
            {
                foreach (var elem in components.Parameters.Values)
                {
                    Visit(elem);
                }
            }

            if (components.RequestBodies != null)
            {
                foreach (var elem in components.RequestBodies.Values)
                {
                    Visit(elem);
                }
            }

            if (components.Responses != null)
            {
                foreach (var elem in components.Responses.Values)
                {
                    Visit(elem);
                }
            }

            if (components.Schemas != null)
            {
                foreach (var elem in components.Schemas.Values)
                {
                    Visit(elem);
                }
            }
        }


        /// <summary>
        /// Visits a ServerObject.
        /// </summary>
        /// <param name="server">The server object.</param>
        public void Visit(ServerObject server)
        {
            ProcessObject(server);
        }

        /// <summary>
        /// Visits a RequestBody.
        /// </summary>
        /// <param name="requestBody">The request body.</param>
        public void Visit(RequestBody requestBody)
        {
            // The body is processed before its media types, so a ProcessObject override sees it
            // ahead of any schema nested under it.
            ProcessObject(requestBody);

            if (requestBody.Content != null)
            {
                foreach (var mediaType in requestBody.Content.Values)
                {
                    Visit(mediaType);
                }
            }
        }


        /// <summary>
        /// Visits a MediaTypeObject.
        /// </summary>
        /// <param name="mediaType">The media type.</param>
        public void Visit(MediaTypeObject mediaType)
        {
            // The media type's schema goes through the base Visit(TypeSchema), which recurses into
            // allOf, items and properties.
            ProcessObject(mediaType);

            if (mediaType.Schema != null)
            {
                Visit(mediaType.Schema);
            }
        }
    }
}
