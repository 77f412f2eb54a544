namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// Common check run before a parsed definition is used.
    /// </summary>
    public interface IDefinition
    {
        /// <summary>
        /// Returns a value indicating whether the swagger definition contains a valid spec format.
        /// </summary>
        /// <returns>False if the Spec version is invalid</returns>
        bool IsVersionValid();
    }

    /// <summary>
    /// Generic over operation, parameter, response and header types so each spec version can supply
    /// its own classes while sharing the Info and Paths shape.
    /// </summary>
    internal interface ISwaggerSchema<O, P, R, H> : IDefinition
        where O : AbstractSwaggerSchema.AbstractOperation<P, R, H>
        where P : AbstractSwaggerSchema.AbstractParameter
        where R : AbstractSwaggerSchema.AbstractResponse<H>
        where H : AbstractSwaggerSchema.IHeader
    {
        /// <summary>
        /// Swagger info object.
        /// </summary>
        AbstractSwaggerSchema.InfoObject Info { get; }

        /// <summary>
        /// The available paths and operations for the API.
        /// </summary>
        AbstractSwaggerSchema.PathsObject<O, P, R, H> Paths { get; set; }
    }
}
