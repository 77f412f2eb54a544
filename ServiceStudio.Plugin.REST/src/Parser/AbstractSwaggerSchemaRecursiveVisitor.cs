namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// A recursive visitor that visits all openapi/swagger elements recursively.
    /// </summary>
    /// <typeparam name="S">Type of the schema, varies from version 20 to version 30.</typeparam>
    /// <typeparam name="O">Type of the operation, varies from version 20 to version 30.</typeparam>
    /// <typeparam name="P">Type of the parameter, varies from version 20 to version 30.</typeparam>
    /// <typeparam name="R">Type of the response, varies from version 20 to version 30.</typeparam>
    /// <typeparam name="H">Type of the header, varies from version 20 to version 30.</typeparam>
    public abstract class AbstractSwaggerSchemaRecursiveVisitor<S, O, P, R, H> 
        where S : AbstractSwaggerSchema
        where O : AbstractSwaggerSchema.AbstractOperation<P, R, H>
        where P : AbstractSwaggerSchema.AbstractParameter
        where R : AbstractSwaggerSchema.AbstractResponse<H>
        where H : BaseJsonObject, AbstractSwaggerSchema.IHeader
    {
        /// <summary>
        /// The default implementation for the processing of an object.
        /// </summary>
        /// <param name="jsonObject">The object to process.</param>
        protected abstract void DefaultProcessObject(BaseJsonObject jsonObject);

        /// <summary>
        /// The extra operation of the visitation that may differ from version 2.0 to version 3.0.
        /// </summary>
        /// <param name="schema">The schema to visit.</param>
        protected abstract void ExtraVisit(S schema);

        /// <summary>
        /// The extra operation of the operation visitation.
        /// </summary>
        /// <param name="operation">The operation to visit.</param>
        protected abstract void ExtraVisit(O operation);

        /// <summary>
        /// The extra operation of the parameter visitation.
        /// </summary>
        /// <param name="parameter">The parameter to visit.</param>
        protected abstract void ExtraVisit(P parameter);

        /// <summary>
        /// The extra operation of the response visitation.
        /// </summary>
        /// <param name="response">The response to visit.</param>
        protected abstract void ExtraVisit(R response);

        /// <summary>
        /// The extra operation of the header visitation.
        /// </summary>
        /// <param name="header">The header to visit.</param>
        protected abstract void ExtraVisit(H header);

        /// <summary>
        /// A function for processing a schema before visiting it's inner fields.
        /// </summary>
        /// <param name="schema">The schema to process.</param>
        protected virtual void ProcessObject(S schema) => DefaultProcessObject(schema);

        /// <summary>
        /// A function for processing the info object before visiting it's fields.
        /// </summary>
        /// <param name="info">The info object.</param>
        protected virtual void ProcessObject(AbstractSwaggerSchema.InfoObject info) => DefaultProcessObject(info);

        /// <summary>
        /// A function for processing type json objects before visiting it's inner fields.
        /// </summary>
        /// <param name="typeObj">The object to process.</param>
        protected virtual void ProcessObject(AbstractSwaggerSchema.TypeJsonObject typeObj) => DefaultProcessObject(typeObj);

        /// <summary>
        /// A function for processing operations type json objects before visiting it's inner fields.
        /// </summary>
        /// <param name="operation">The operation object.</param>
        protected virtual void ProcessObject(O operation) => DefaultProcessObject(operation);

        /// <summary>
        /// Process the parameter object of the openapi specification.
        /// </summary>
        /// <param name="parameter">The object to process.</param>
        protected virtual void ProcessObject(P parameter) => DefaultProcessObject(parameter);

        /// <summary>
        /// Process the response object of the openapi specification.
        /// </summary>
        /// <param name="response">The object to process.</param>
        protected virtual void ProcessObject(R response) => DefaultProcessObject(response);

        /// <summary>
        /// Process the header object of the openapi specification.
        /// </summary>
        /// <param name="header">The object to process.</param>
        protected virtual void ProcessObject(H header) => DefaultProcessObject(header);

        /// <summary>
        /// Process the path item of the openapi specification.
        /// </summary>
        /// <param name="pathItem">The path item</param>
        protected virtual void ProcessObject(AbstractSwaggerSchema.PathItem<O, P, R, H> pathItem) => DefaultProcessObject(pathItem);

        /// <summary>
        /// Visits the schema and all it's nested elements (inner schemas,
        /// types and so), recursively.
        /// Processing order and which types are aggregated are dependent on the version of the schema (swagger 2.0 or open api 3.0)
        /// </summary>
        /// <param name="schema">The schema to visit.</param>
        public void Visit(S schema)
        {
            // The root is processed before its children; ExtraVisit then walks the version
            // specific collections.
            ProcessObject(schema);

            // Info is created by the initializer, so this is null only if deserialization replaced
            // it with null.
            if (schema.Info != null)
            {
                Visit(schema.Info);
            }

            ExtraVisit(schema);
        }

        /// <summary>
        /// Visits a info object.
        /// </summary>
        /// <param name="info">The info object.</param>
        public void Visit(AbstractSwaggerSchema.InfoObject info)
        {
            ProcessObject(info);
        }

        /// <summary>
        /// Visits a Type Schema.
        /// </summary>
        /// <param name="schema">The schema to visit.</param>
        public void Visit(AbstractSwaggerSchema.TypeSchema schema)
        {
            // Walks allOf, items and properties. oneOf is not descended into, so its members'
            // attributes are not collected. Recursion depth is bounded only by the check in the
            // processing step.
            ProcessObject(schema);

            if (schema.AllOf != null)
            {
                foreach (var elem in schema.AllOf)
                {
                    Visit(elem);
                }
            }

            if (schema.Items != null)
            {
                Visit(schema.Items);
            }

            if (schema.Properties != null)
            {
                foreach (var elem in schema.Properties.Values)
                {
                    Visit(elem);
                }
            }
        }

        /// <summary>
        /// Visits an operation.
        /// </summary>
        /// <param name="operation">The operation to visit.</param>
        public void Visit(O operation)
        {
            // Parameters and responses are visited before ExtraVisit, so version specific children
            // come last.
            ProcessObject(operation);

            if (operation.Parameters != null)
            {
                foreach (var elem in operation.Parameters)
                {
                    Visit(elem);
                }
            }

            if (operation.Responses != null)
            {
                foreach (var elem in operation.Responses.Values)
                {
                    Visit(elem);
                }
            }

            ExtraVisit(operation);
        }

        /// <summary>
        /// Visits a parameter.
        /// </summary>
        /// <param name="parameter">The parameter to visit.</param>
        public void Visit(P parameter)
        {
            ProcessObject(parameter);

            if (parameter.Schema != null)
            {
                Visit(parameter.Schema);
            }

            ExtraVisit(parameter);
        }

        /// <summary>
        /// Visits a response.
        /// </summary>
        /// <param name="response">The response to visit.</param>
        public void Visit(R response)
        {
            // Headers are visited before the version specific content or schema.
            ProcessObject(response);

            if (response.Headers != null)
            {
                foreach (var elem in response.Headers.Values)
                {
                    Visit(elem);
                }
            }

            ExtraVisit(response);
        }

        /// <summary>
        /// Visits a header.
        /// </summary>
        /// <param name="header">The header to visit.</param>
        public void Visit(H header)
        {
            ProcessObject(header);

            ExtraVisit(header);
        }

        /// <summary>
        /// Visits a path item.
        /// </summary>
        /// <param name="pathItem">The path item to visit.</param>
        public void Visit(AbstractSwaggerSchema.PathItem<O, P, R, H> pathItem)
        {
            // Operations are visited in a fixed order: delete, get, patch, post, put, then path
            // level parameters.
            ProcessObject(pathItem);

            if (pathItem.Delete != null)
            {
                Visit(pathItem.Delete);
            }

            if (pathItem.Get != null)
            {
                Visit(pathItem.Get);
            }

            if (pathItem.Patch != null)
            {
                Visit(pathItem.Patch);
            }

            if (pathItem.Post != null)
            {
                Visit(pathItem.Post);
            }

            if (pathItem.Put != null)
            {
                Visit(pathItem.Put);
            }

            if (pathItem.Parameters != null)
            {
                foreach (var elem in pathItem.Parameters)
                {
                    Visit(elem);
                }
            }
        }
    }
}
