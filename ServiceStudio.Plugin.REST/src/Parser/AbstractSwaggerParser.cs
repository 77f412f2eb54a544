using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// Each format-specific reader derives from this base. The shared collections (type arrays,
    /// OneOf items, circular dependencies, warnings) are created once per instance, so readers add
    /// to them while parsing and callers read them afterwards. A fresh parser is needed for each
    /// import, or results from an earlier document carry over.
    /// </summary>
    public abstract class AbstractSwaggerParser
    {
        /// <summary>
        /// Gets/Sets the Uri to the swagger definition file.
        /// </summary>
        public Uri SwaggerDefinitionURI { get; set; }

        /// <summary>
        /// Gets/Sets the Uris to all the external references in the swagger definition file. Used for Multipart upload.
        /// </summary>
        public IEnumerable<Uri> ExternalRefURIs { get; protected set; }

        /// <summary>
        /// Gets/Sets the external swaggers paths.
        /// </summary>
        public HashSet<Pair<Uri, string>> ExternalSwaggerFiles { get; set; } = [];

        /// <summary>
        /// Gets/Sets the contents of the imported swagger.
        /// </summary>
        public string ImportedSwagger { get; set; }

        /// <summary>
        /// Gets/Sets if the parser supports multipart bodies at specification level.
        /// </summary>
        public bool MultipartIsSupported { get; set; }

        /// <summary>
        /// Gets/Sets if the parser supports enumerations.
        /// </summary>
        public bool EnumsAreSupported { get; set; } = true;

        /// <summary>
        /// Gets the items that use the type array attribute instead of a single type.
        /// </summary>
        public HashSet<string> ItemsWithTypeArrays { get; } = [];

        /// <summary>
        /// Gets the items that use the unsupported OneOf attribute.
        /// </summary>
        public HashSet<string> ItemsWithOneOf { get; } = [];

        /// <summary>
        /// Gets the type SDT with circular dependency.
        /// </summary>
        public HashSet<BaseJsonObject> CircularDependencies { get; } = [];

        /// <summary>
        /// Gets/Sets the OAuth2 Client (Application) Credentials Token URL.
        /// </summary>
        public string TokenUrl { get; set; }

        /// <summary>
        /// Gets/Sets the OAuth2 Client (Application) Credentials scopes.
        /// </summary>
        public string Scopes { get; set; }

        /// <summary>
        /// An object containing Swagger spec warnings
        /// </summary>
        public Warnings Warnings { get; } = Warnings.Empty();
        /// <summary>
        /// Gets if the swagger definition file is local.
        /// </summary>
        public bool IsLocalFile
        {
            // Only the file scheme is checked. Any other scheme, such as http or https, makes the
            // definition non-local.
            get 
            {
                // A null SwaggerDefinitionURI counts as local, so a definition loaded from
                // in-memory content with no location is treated like a file and not fetched over
                // the network.
                return SwaggerDefinitionURI == null || SwaggerDefinitionURI.Scheme == Uri.UriSchemeFile;
            }
        }

        /// <summary>
        /// Gets the version name of the swagger definition file.
        /// </summary>
        public abstract string VersionName
        {
            // Each reader supplies the name its specification uses for the version, which callers
            // can show alongside VersionNumber.
            get;
        }

        /// <summary>
        /// Gets the version number of the swagger definition file.
        /// </summary>
        public abstract string VersionNumber
        {
            // The version is kept as a string, so comparisons against expected versions are
            // textual and belong to each reader's IsVersionValid.
            get;
        }

        /// <summary>
        /// Gets the Base Uri defined in the swagger definition file.
        /// </summary>
        /// <returns>The parsed base URI, if it exists.</returns>
        public abstract Uri GetBaseUri();

        /// <summary>
        /// Gets the location of any unparsed attribute found on the swagger definition file.
        /// </summary>
        /// <returns>An IEnumerable of collected UnparsedAttributeInfo</returns>
        public abstract IEnumerable<UnparsedAttributeInfo> GetUnparsedAttributesInfo();

        /// <summary>
        /// Checks if a Swagger definition file is valid.
        /// </summary>
        /// <returns>True if swagger definition file is valid, false if not.</returns>
        public abstract bool IsValid();

        /// <summary>
        /// Checks if the version of a Swagger definition file is valid.
        /// </summary>
        /// <returns>True if the version is valid, false if not.</returns>
        public abstract bool IsVersionValid();

        /// <summary>
        /// Checks if the security definition exists.
        /// </summary>
        /// <param name="securityKey">The security key name.</param>
        /// <param name="securityDef">The output security definition.</param>
        /// <returns>True if the security definition exists, otherwise false.</returns>
        public abstract bool SecurityDefinitionExists(string securityKey, out BaseJsonObject securityDef);

        /// <summary>
        /// Checks if it has the OAuth2 Client (Application) Credentials Definition.
        /// </summary>
        /// <returns>True if it has the credentials, otherwise, false.</returns>
        public abstract bool IsOAuth2ClientCredentialsDefinition(string securityKey, BaseJsonObject securityDef, out string tokenUrl, out string scopes);
    }
}
