/*
 * Loads a WSDL document, either fetched from a URI or given as text with its dependencies supplied
 * in dictionaries, and follows its WSDL imports and schema imports and includes recursively. It
 * keeps each fetched WSDL text in imports and each parsed schema in externalSchemas. Every WSDL
 * text goes through FilterWSDL before MetadataSet.ReadFrom, and every external schema found is
 * added to the top-level WsdlImporter. The public Import methods build the instance inside a
 * helper that turns exceptions into an error message and a null result. The URI overload returns a
 * wrapper whose properties read the wrapped instance, and ServiceDescription converts the imported
 * documents on first read.
 */
namespace BridaNia.SOAP.Introspection
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.ServiceModel.Description;
    using Microsoft.Xml;
    using BridaNia.SOAP.Introspection.WebServices;
    using BridaNia.FrameworkExtensions;
    using BridaNia.RuntimeCommon;

    using ServiceDescription = BridaNia.SOAP.Introspection.WebServices.ServiceDescription;

    public class ImportedWSDL
    {
        #region Private Fields

        /// <summary>
        /// Set only on wrappers; when it is non-null, Inner returns it and every public property
        /// reads that instance's fields.
        /// </summary>
        private readonly ImportedWSDL wrappedImportedWSDL;
        private readonly MetadataSet metadataSet;
        private readonly WsdlImporter importer;
        private readonly string wsdlString;
        /// <summary>
        /// Filled on the first read of ServiceDescription; it stays null, and conversion is tried
        /// again, while the converter yields nothing.
        /// </summary>
        private ServiceDescription serviceDescription;

        /// <summary>
        /// Resolves a URI to document text during dependency import. This default returns null for
        /// every URI and is what wrappers keep; the main constructor replaces it before any import
        /// runs.
        /// </summary>
        private Func<Uri, String> getWebRequestFunc = delegate { return null; };
        /// <summary>
        /// Fetched WSDL import texts keyed by resolved URI; adding a key before recursing is what
        /// stops repeated and cyclic imports.
        /// </summary>
        private readonly Dictionary<Uri, String> imports = new Dictionary<Uri, String>();
        /// <summary>
        /// Parsed external schemas keyed by resolved URI; an existing key makes later references
        /// reuse the schema object instead of fetching it again.
        /// </summary>
        private readonly Dictionary<Uri, Microsoft.Xml.Schema.XmlSchema> externalSchemas = new Dictionary<Uri, Microsoft.Xml.Schema.XmlSchema>();

        #endregion

        #region Public Properties

        public MetadataSet MetadataSet { get { return this.Inner.metadataSet; } }

        public WsdlImporter Importer { get { return this.Inner.importer; } }

        public ServiceDescription ServiceDescription
        {
            get
            {
                // Lifted comparison: with no importer or no WSDL documents it is false and null is
                // returned.
                if (this.Inner.importer?.WsdlDocuments.Count > 0)
                {
                    // The first description from the converter is cached on the inner instance, so
                    // a wrapper and the instance it wraps share one conversion; the raw WSDL
                    // string is passed along with the documents.
                    return this.Inner.serviceDescription ??= new Converter().Convert(this.Inner.importer.WsdlDocuments, this.Inner.wsdlString).FirstOrDefault();
                }
                return null;
            }
        }

        public String WsdlString { get { return this.Inner.wsdlString; } }

        public Dictionary<Uri, String> Imports { get { return this.Inner.imports; } }

        // A wrapper reads everything from the instance it wraps.
        private ImportedWSDL Inner { get { return this.wrappedImportedWSDL ?? this; } }

        public Dictionary<Uri, Microsoft.Xml.Schema.XmlSchema> ExternalSchemas { get { return this.Inner.externalSchemas; } }

        /// <summary>
        /// Lists the resolved URIs of the parsed external schemas in the dictionary's enumeration
        /// order; the list is empty when no schema import or include had a location.
        /// </summary>
        public List<String> GetExternaSchemasAbsoluteUri()
        {
            List<String> result = new List<string>();

            foreach (KeyValuePair<Uri, Microsoft.Xml.Schema.XmlSchema> item in this.ExternalSchemas)
            {
                result.Add(item.Key.AbsoluteUri);
            }

            return result;
        }

        public Dictionary<Uri, String> GetExternalSchemasAsString()
        {
            // Text is produced by writing each parsed schema object back out, not by returning the
            // fetched text, so the result follows the schema model rather than the exact original
            // markup.
            return this.ExternalSchemas
                .ToDictionary(item => item.Key, item =>
                {
                    using (StringWriter stringWriter = StringUtils.CreateUtf8StringWriter())
                    {
                        item.Value.Write(stringWriter);
                        return stringWriter.ToString();
                    }
                });
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A wrapper keeps only the inner instance; its own metadata set, importer and WSDL string
        /// stay null, and its properties read the inner instance's.
        /// </summary>
        private ImportedWSDL(ImportedWSDL wrappedImportedWSDL)
        {
            if (!SOAPIntrospectionIsImplemented) throw new InvalidOperationException("SOAP introspection is currently not supported for the running version of the .Net framework: Condition is false");
            this.wrappedImportedWSDL = wrappedImportedWSDL;
        }

        private ImportedWSDL(Uri uri, string wsdlString, Func<Uri, String> getWebRequestFunc, WsdlFiles innerFileInfo)
        {
            // Must be set before ImportDependencies runs, because every dependency fetch goes
            // through it.
            this.getWebRequestFunc = getWebRequestFunc;
            this.wsdlString = wsdlString;
            // Documentation elements are filtered out before the metadata reader sees the text;
            // wsdlString keeps the unfiltered string.
            this.metadataSet = MetadataSet.ReadFrom(FilterWSDL(wsdlString));
            // The importer must exist before the loop, because schema dependency import adds
            // external schemas to this.importer.XmlSchemas.
            this.importer = new WsdlImporter(this.metadataSet);
            foreach (System.Web.Services.Description.ServiceDescription serviceDescription in importer.WsdlDocuments)
            {
                // Relative imports of each top-level document resolve against the URI it was
                // loaded from.
                this.ImportDependencies(uri, serviceDescription, innerFileInfo);
            }
        }

        #endregion

        /// <summary>
        /// Returns a reader over the WSDL with some documentation elements removed. XML parse
        /// errors become InvalidOperationException, which Import reports with the Invalid WSDL file
        /// prefix and the parser's message on the next line.
        /// </summary>
        private static XmlReader FilterWSDL(string wsdlString)
        {
            try
            {
                // Don't go for a scan of the original wsdl if the word documentation isn't found
                if (StringUtils.ContainsIgnoreCase(wsdlString, "documentation"))
                {
                    // The text is parsed into a DOM only here; without the keyword it goes to the
                    // reader untouched.
                    XmlDocument wsdlDoc = new XmlDocument();
                    wsdlDoc.Load(new StringReader(wsdlString));
                    FilterWSDL(wsdlDoc.DocumentElement);
                    // The filtered tree, serialised again, replaces the input text.
                    wsdlString = wsdlDoc.OuterXml;
                }

                return XmlReader.Create(new StringReader(wsdlString));
            }
            catch (XmlException e)
            {
                throw new InvalidOperationException("There is an error in XML document.", e);
            }
        }

        // Remove documentation elements
        private static void FilterWSDL(XmlElement element)
        {
            // Both names are matched case-insensitively. Example: a documentation element inside a
            // message element is removed, while one inside operation or definitions is kept.
            if (StringUtils.EqualsIgnoreCase(element.LocalName, "documentation") &&
                !element.ParentNode.LocalName.ToLower().IsOneOf("service", "definitions", "operation", "part", "annotation"))
            {
                element.ParentNode.RemoveChild(element);
            }

            // ToList snapshots the children, so a child that removes itself from this parent does
            // not disturb the walk; the children of a removed element are still visited.
            element.ChildNodes.OfType<XmlElement>().ToList().Apply(child => FilterWSDL(child));
        }

        #region SOAPIntrospectionIsImplemented

        /// <summary>
        /// Fixed at true, so the check in the wrapper constructor passes.
        /// </summary>
        public static bool SOAPIntrospectionIsImplemented => true;

        #endregion

        #region Public Methods

        /// <summary>
        /// Fetches the WSDL from the URI and builds the instance. communicationError reports
        /// whether the failure was a WebException, and fileInfo returns the WsdlFiles record filled
        /// during import.
        /// </summary>
        public static ImportedWSDL ImportWsdl(Uri uri, out string errorMessage, out bool communicationError, out WsdlFiles fileInfo)
        {
            // Captured by the lambda and set right after the main fetch, so fileInfo can be
            // non-null even when building the instance then fails and the result is null.
            WsdlFiles innerFileInfo = null;
            bool commError = false;
            ImportedWSDL result = Import(
                () =>
                {
                    try
                    {
                        // Every request made for this import, dependency fetches included, gets
                        // the same fresh connection group name, which keeps its connections apart
                        // from those of other imports.
                        string uniqueIdForConnectionPooling = Guid.NewGuid().ToString();
                        Func<Uri, String> getWebRequestFunc = url => CommunicationUtils.ReadData(url, null, null, request => { request.ConnectionGroupName = uniqueIdForConnectionPooling; }, null);

                        string wsdlString = getWebRequestFunc(uri);
                        innerFileInfo = new WsdlFiles(wsdlString);

                        return new ImportedWSDL(uri, wsdlString, getWebRequestFunc, innerFileInfo);

                    }
                    catch (Exception exception)
                    {
                        // Rethrown so the Import helper still builds errorMessage; WebException
                        // derives from InvalidOperationException, so its message gets no Invalid
                        // WSDL prefix.
                        if (exception is WebException) commError = true;
                        throw;
                    }
                }, out errorMessage);

            communicationError = commError;
            fileInfo = innerFileInfo;

            return result;
        }

        /// <summary>
        /// Same as ImportWsdl, but returns a wrapper around the imported instance and a new
        /// WsdlFiles built from the returned one; each is null when its source is null.
        /// </summary>
        public static ImportedWSDL Import(Uri uri, out string errorMessage, out bool communicationError, out WsdlFiles fileInfo)
        {
            ImportedWSDL result = ImportWsdl(uri, out errorMessage, out communicationError, out WsdlFiles wsdlFileInfo);

            fileInfo = (wsdlFileInfo == null) ? null : new WsdlFiles(wsdlFileInfo);
            return result == null ? null : new ImportedWSDL(result);
        }

        public static ImportedWSDL Import(Uri uri, string wsdlString, Dictionary<Uri, String> imports, Dictionary<Uri, String> externalSchemas, out string errorMessage)
        {
            // The lookup checks imports first, then externalSchemas, and returns null for a URI in
            // neither. A null WSDL import is skipped, but a null schema makes StringReader throw
            // ArgumentNullException, which is reported through errorMessage. No WsdlFiles record
            // is kept on this path.
            Func<Uri, String> getWebRequestFunc = delegate(Uri url)
            {
                string webRequestResult;
                return (imports.TryGetValue(url, out webRequestResult) ?
                       webRequestResult : externalSchemas.GetValueOrDefault(url, null));
            };

            return Import(
                () => new ImportedWSDL(uri, wsdlString, getWebRequestFunc, null), out errorMessage);
        }

        /// <summary>
        /// Runs the builder. On success it returns the instance, or null with errorMessage still
        /// null when no service description results; on any exception it returns null with a
        /// message.
        /// </summary>
        private static ImportedWSDL Import(Func<ImportedWSDL> import, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                var result = import();
                return result.ServiceDescription == null ? null : result;
            }
            catch (InvalidOperationException exception)
            {
                errorMessage = (exception is WebException ? "" : "Invalid WSDL file: ") + exception.Message;

                Exception ex = exception;

                // Appends inner messages one per line, stopping at an exception with no inner one
                // or whose inner message equals its own. Example: an XmlException wrapped by
                // FilterWSDL gives Invalid WSDL file: There is an error in XML document., followed
                // by the parser's message.
                while (ex.InnerException != null &&
                       ex.InnerException.Message != ex.Message)
                {
                    ex = ex.InnerException;

                    errorMessage += Environment.NewLine + ex.Message;
                }

                return null;
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Walks the imports of one WSDL document, fetching each new location, parsing it and
        /// recursing with the import's own URI as base, then handles the document's inline schemas
        /// against wsdlUri.
        /// </summary>
        private void ImportDependencies(Uri wsdlUri, System.Web.Services.Description.ServiceDescription serviceDescription, WsdlFiles innerFileInfo)
        {
            var isExternalFileInfoSet = innerFileInfo != null;
            foreach (System.Web.Services.Description.Import importItem in serviceDescription.Imports)
            {
                if (!string.IsNullOrEmpty(importItem.Location))
                {
                    // Relative locations resolve against the importing document's URI; an absolute
                    // location is used as it is.
                    Uri importUri = new Uri(wsdlUri, importItem.Location);
                    EnsureReachableFrom(wsdlUri, importUri);

                    // The key check skips URIs already in the imports dictionary, so shared imports
                    // are fetched once and import cycles end.
                    if (!this.imports.ContainsKey(importUri))
                    {
                        var wsdlOutput = getWebRequestFunc(importUri);
                        // A null fetch result skips the import and leaves no dictionary entry, so
                        // a later reference to the same URI tries again.
                        if (wsdlOutput != null)
                        {
                            if (isExternalFileInfoSet) {
                                innerFileInfo.Imports.Add(wsdlOutput);
                            }
                            // Recorded before recursing, so a cycle back to this URI is cut off by
                            // the key check.
                            this.imports.Add(importUri, wsdlOutput);

                            // This importer only parses the imported text so its documents can be
                            // walked by the recursion.
                            WsdlImporter importer = new WsdlImporter(MetadataSet.ReadFrom(FilterWSDL(wsdlOutput)));
                            foreach (System.Web.Services.Description.ServiceDescription importedServiceDescription in importer.WsdlDocuments)
                            {
                                this.ImportDependencies(importUri, importedServiceDescription, innerFileInfo);
                            }
                        }
                    }
                }
            }

            // Inline schemas resolve their locations against the WSDL's own URI.
            foreach (Microsoft.Xml.Schema.XmlSchema schema in serviceDescription.Types.Schemas)
            {
                this.ImportDependencies(wsdlUri, schema, innerFileInfo);
            }
        }

        /// <summary>
        /// Resolves each located import or include of a schema and parses it once per URI. Whether
        /// new or reused, the parsed schema is linked to the include object and added to the
        /// top-level importer's schema set.
        /// </summary>
        private void ImportDependencies(Uri wsdlUri, Microsoft.Xml.Schema.XmlSchema wsdlSchema, WsdlFiles innerFileInfo)
        {
            foreach (Microsoft.Xml.Schema.XmlSchemaExternal schemaExternal in wsdlSchema.Includes.OfType<Microsoft.Xml.Schema.XmlSchemaExternal>())
            {
                if (string.IsNullOrEmpty(schemaExternal.SchemaLocation)) continue;
                // Other external kinds, such as redefine, are skipped.
                if (!(schemaExternal is Microsoft.Xml.Schema.XmlSchemaImport || schemaExternal is Microsoft.Xml.Schema.XmlSchemaInclude)) continue;

                Uri schemaUri = new Uri(wsdlUri, schemaExternal.SchemaLocation);
                EnsureReachableFrom(wsdlUri, schemaUri);

                // A hit in externalSchemas reuses the parsed object, so each URI is fetched at
                // most once.
                Microsoft.Xml.Schema.XmlSchema externalSchema = externalSchemas.TryGetValue(schemaUri, out externalSchema) ? externalSchema : null;
                if (externalSchema == null)
                {
                    var xmlSchemaImport = getWebRequestFunc(schemaUri);
                    // The raw text goes into the file record before parsing, so it is recorded
                    // even if parsing then throws.
                    if (innerFileInfo != null) {
                        innerFileInfo.ExternalSchemas.Add(xmlSchemaImport);
                    }

                    externalSchema = Microsoft.Xml.Schema.XmlSchema.Read(new StringReader(xmlSchemaImport), null);
                    this.importer.XmlSchemas.Add(externalSchema);
                    schemaExternal.Schema = externalSchema;
                    // Stored before recursing, so a schema that includes itself, directly or
                    // through others, reaches the reuse branch instead of looping.
                    this.externalSchemas.Add(schemaUri, externalSchema);

                    // Nested locations resolve against this schema's own URI.
                    this.ImportDependencies(schemaUri, externalSchema, innerFileInfo);
                }
                else
                {
                    // Each referencing include object still gets its own link to the shared parsed
                    // schema.
                    this.importer.XmlSchemas.Add(externalSchema);
                    schemaExternal.Schema = externalSchema;
                }
            }
        }

        // A document that was not loaded from the local file system may only refer to non-local resources
        private static void EnsureReachableFrom(Uri baseUri, Uri targetUri)
        {
            // Only a file target from a non-file base is refused; a file base may refer to
            // anything, and non-file targets are always allowed. Example: a document fetched over
            // http that imports a file: URI throws, and the message ends up in errorMessage.
            if (targetUri.IsFile && !baseUri.IsFile)
            {
                throw new InvalidOperationException($"The document at {baseUri} cannot refer to the local resource {targetUri}.");
            }
        }

        public CodeDom.CodeNamespace Import()
        {
            return null;
        }
    }
}
