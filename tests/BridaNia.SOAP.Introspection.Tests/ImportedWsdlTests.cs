/*
 * Loads a WSDL with its imported schema and checks the parsed model that ImportedWSDL exposes:
 * services, ports, port types, messages, bindings and schemas. The WSDL comes either from
 * in-memory strings keyed by absolute URI or from a file on disk. Most in-memory tests go through
 * ImportFromMemory, which resolves the schema location against WsdlUri so the dictionary key
 * matches the location the importer computes. Variants of the document are made by string
 * replacement on the shared Wsdl text, so these tests depend on exact fragments of Directory.wsdl
 * such as "<wsdl:types>" and "</xs:schema>". The last test passes the same documents through the
 * service-model importer to get contracts, endpoints and a generated proxy.
 */
using BridaNia.SOAP.Introspection;
using BridaNia.SOAP.Introspection.WebServices;
using ServiceModel = BridaNia.SOAP.Introspection.ServiceModel;

namespace BridaNia.SOAP.Introspection.Tests;

/// <summary>
/// Introspects Data/Directory.wsdl (two operations, a complex type in the schema it imports, SOAP 1.1,
/// SOAP 1.2 and HTTP GET bindings) the ways ServiceStudio.Framework's web references and ServiceStudio.Plugin.SOAP's SOAP plugin do.
/// </summary>
public class ImportedWsdlTests
{
    /// <summary>
    /// The fixture folder is found next to the test assembly, so the data files must be in the
    /// output directory. A missing file makes this static initializer throw, which fails every test
    /// in the class.
    /// </summary>
    private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "Data");
    private static readonly string Wsdl = File.ReadAllText(Path.Combine(DataFolder, "Directory.wsdl"));
    private static readonly string PeopleSchema = File.ReadAllText(Path.Combine(DataFolder, "People.xsd"));
    /// <summary>
    /// This is the base URI the in-memory imports act as if the WSDL came from, and relative
    /// locations resolve against it.
    /// </summary>
    private static readonly Uri WsdlUri = new Uri("http://localhost:8080/directory?wsdl");

    /// <summary>
    /// Imports wsdl with no imported WSDL documents and one external schema. It returns null and
    /// sets errorMessage when the document is rejected, as ImportReportsInvalidDocuments shows.
    /// </summary>
    private static ImportedWSDL ImportFromMemory(string wsdl, out string errorMessage)
    {
        var externalSchemas = new Dictionary<Uri, string> { { new Uri(WsdlUri, "People.xsd"), PeopleSchema } };
        return ImportedWSDL.Import(WsdlUri, wsdl, new Dictionary<Uri, string>(), externalSchemas, out errorMessage);
    }

    [Fact]
    public void ImportShowsServiceOperationsMessagesAndTypes()
    {
        ImportedWSDL imported = ImportFromMemory(Wsdl, out string errorMessage);

        Assert.Null(errorMessage);
        ServiceDescription description = imported.ServiceDescription;
        Service service = Assert.Single(description.Services);
        Assert.Equal("DirectoryService", service.Name);
        // The ports are compared as an ordered sequence, so they must come back in this order and
        // not just as a set.
        Assert.Equal(new[] { "DirectorySoap", "DirectorySoap12", "DirectoryHttpGet" }, service.Ports.Select(p => p.Name));
        Assert.Equal("DirectorySoap12", service.Ports.ElementAt(1).Binding.Name);

        PortType portType = Assert.Single(description.PortTypes);
        Assert.Equal(new[] { "FindPerson", "CountPeople" }, portType.Operations.Select(o => o.Name));
        Operation findPerson = portType.Operations.First();
        Assert.Equal("Finds a person by name.", findPerson.Documentation);
        Assert.Equal("FindPersonRequest", findPerson.Messages.Input.Message.Name);
        Assert.Equal("FindPersonReply", findPerson.Messages.Output.Message.Name);

        // Messages is indexed by message name. CountPeopleReply has a single part that refers to a
        // qualified element rather than a type.
        MessagePart part = Assert.Single(description.Messages["CountPeopleReply"].Parts);
        Assert.Equal(new System.Xml.XmlQualifiedName("CountPeopleResponse", "urn:example:directory"), part.Element);

        Binding soap = description.Bindings.Single(b => b.Name == "DirectorySoap");
        Assert.True(soap.HasSoapBinding);
        Assert.Equal("Document", soap.Style);
        Assert.Equal("DirectoryPort", soap.Type.Name);
        Assert.True(description.Bindings.Single(b => b.Name == "DirectoryHttpGet").HasHttpBinding);

        // The inline schema, with its prefixes resolved, and the complex type of the schema it imports.
        System.Xml.Schema.XmlSchema inline = Assert.Single(description.Types.Schemas.Cast<System.Xml.Schema.XmlSchema>());
        Assert.Equal("urn:example:directory", inline.TargetNamespace);
        Assert.Contains("FindPerson", inline.Items.OfType<System.Xml.Schema.XmlSchemaElement>().Select(e => e.Name));
        // This returns the absolute key resolved in ImportFromMemory, not the relative
        // schemaLocation written in the document.
        Assert.Equal(new[] { "http://localhost:8080/People.xsd" }, imported.GetExternaSchemasAbsoluteUri());
        Assert.Contains("complexType name=\"Person\"", imported.GetExternalSchemasAsString().Values.Single());
    }

    [Fact]
    public void ArrayTypesTakeTheNamespaceThatTheSchemaOrTypesDeclareForTheirPrefix()
    {
        // The types element declares tns as urn:example:list and the schema element declares d as
        // urn:example:directory. The Names type then uses one prefix from each level.
        string wsdl = Wsdl.Replace("<wsdl:types>", "<wsdl:types xmlns:tns=\"urn:example:list\">")
            .Replace("elementFormDefault=\"qualified\">", "elementFormDefault=\"qualified\" xmlns:d=\"urn:example:directory\">")
            .Replace("</xs:schema>", "<xs:complexType name=\"Names\"><xs:attribute name=\"a\" wsdl:arrayType=\"d:FindPerson[]\"/>"
                + "<xs:attribute name=\"b\" wsdl:arrayType=\"tns:Person[]\"/></xs:complexType></xs:schema>");

        ImportedWSDL imported = ImportFromMemory(wsdl, out string errorMessage);

        Assert.Null(errorMessage);
        var inline = imported.ServiceDescription.Types.Schemas.Cast<System.Xml.Schema.XmlSchema>().Single();
        var names = inline.Items.OfType<System.Xml.Schema.XmlSchemaComplexType>().Single(t => t.Name == "Names");
        // Each wsdl:arrayType attribute is kept as its attribute's only unhandled attribute, with
        // the prefix replaced by its namespace URI. For example, d:FindPerson[] becomes
        // urn:example:directory:FindPerson[], and tns is found on the enclosing types element.
        Assert.Equal(new[] { "urn:example:directory:FindPerson[]", "urn:example:list:Person[]" },
            names.Attributes.Cast<System.Xml.Schema.XmlSchemaAttribute>().Select(a => a.UnhandledAttributes.Single().Value));
    }

    [Fact]
    public void ImportFromAFileFollowsTheSchemaImportAndListsTheFiles()
    {
        // Importing by file URI reads the document from disk, follows its schemaLocation relative
        // to the file, and reports the files it read through WsdlFiles.
        ImportedWSDL imported = ImportedWSDL.Import(new Uri(Path.Combine(DataFolder, "Directory.wsdl")), out string errorMessage, out bool communicationError, out WsdlFiles files);

        Assert.Null(errorMessage);
        Assert.False(communicationError);
        Assert.Equal("DirectoryService", imported.ServiceDescription.Services.Single().Name);
        // WsdlString holds the text exactly as read, so it equals the fixture loaded by
        // File.ReadAllText.
        Assert.Equal(Wsdl, imported.WsdlString);
        Assert.Equal(new[] { PeopleSchema }, files.ExternalSchemas);
        // The external schema is keyed by its file URI, resolved against the WSDL file's own
        // location.
        Assert.Equal(new Uri(Path.Combine(DataFolder, "People.xsd")), imported.ExternalSchemas.Keys.Single());
    }

    [Fact]
    public void ImportFollowsEachImportedWsdlOnceEvenWhenTheyImportEachOther()
    {
        // Builds a definitions element whose only content is an import of location. Used below,
        // b.wsdl imports c.wsdl and c.wsdl imports b.wsdl, which forms a cycle.
        static string Importing(string ns, string location) =>
            $"<wsdl:definitions targetNamespace=\"urn:example:{ns}\" xmlns:wsdl=\"http://schemas.xmlsoap.org/wsdl/\"><wsdl:import namespace=\"urn:example:other\" location=\"{location}\"/></wsdl:definitions>";
        Uri b = new Uri(WsdlUri, "b.wsdl"), c = new Uri(WsdlUri, "c.wsdl");
        var imports = new Dictionary<Uri, string> { { b, Importing("b", "c.wsdl") }, { c, Importing("c", "b.wsdl") } };
        var externalSchemas = new Dictionary<Uri, string> { { new Uri(WsdlUri, "People.xsd"), PeopleSchema } };
        // The main document imports b.wsdl, which enters the cycle.
        string wsdl = Wsdl.Replace("<wsdl:types>", "<wsdl:import namespace=\"urn:example:b\" location=\"b.wsdl\"/>\n  <wsdl:types>");

        ImportedWSDL imported = ImportedWSDL.Import(WsdlUri, wsdl, imports, externalSchemas, out string errorMessage);

        Assert.Null(errorMessage);
        Assert.Equal("DirectoryService", imported.ServiceDescription.Services.Single().Name);
        // Each imported document appears once, in the order b then c. Following the cycle back to
        // b adds no second entry.
        Assert.Equal(new[] { b, c }, imported.Imports.Keys);
    }

    [Fact]
    public void ImportReportsInvalidDocuments()
    {
        // An unclosed definitions element fails XML parsing, and the parser's message is passed on
        // after the "Invalid WSDL file: " prefix.
        Assert.Null(ImportFromMemory("<wsdl:definitions xmlns:wsdl=\"http://schemas.xmlsoap.org/wsdl/\">", out string malformed));
        Assert.StartsWith("Invalid WSDL file: There is an error in XML document", malformed);

        // Well-formed XML that is not WSDL is rejected too, and the message quotes the document's
        // text.
        Assert.Null(ImportFromMemory("<html><body>Not found</body></html>", out string notWsdl));
        Assert.StartsWith("Invalid WSDL file: ", notWsdl);
        Assert.Contains("<html>", notWsdl);

        // A document fetched from the network may not pull in files of this machine.
        Assert.Null(ImportFromMemory(Wsdl.Replace("schemaLocation=\"People.xsd\"", "schemaLocation=\"file:///etc/passwd\""), out string localReference));
        // The message names both the referring document's URI and the rejected location.
        Assert.Equal("Invalid WSDL file: The document at http://localhost:8080/directory?wsdl cannot refer to the local resource file:///etc/passwd.", localReference);

        // A file that cannot be read gives an error message and a null WsdlFiles. The
        // communication flag is discarded here.
        ImportedWSDL.Import(new Uri(Path.Combine(DataFolder, "Missing.wsdl")), out string missingFile, out _, out WsdlFiles noFiles);
        Assert.NotNull(missingFile);
        Assert.Null(noFiles);
    }

    [Fact]
    public void ImporterGivesContractsSoapEndpointsAndACompilingProxy()
    {
        // Builds one metadata string from the WSDL, the single schema and an empty third list.
        // Import then parses it together with the raw WSDL.
        string metadata = ServiceModel.WsdlImporter.GetMetadataSetString(Wsdl, new[] { PeopleSchema }, Array.Empty<string>());
        ServiceModel.WsdlImporter importer = ServiceModel.WsdlImporter.Import(metadata, Wsdl);

        ServiceDescription description = Assert.Single(importer.WsdlDocuments);
        PortType portType = description.PortTypes.Single();

        ServiceModel.ContractDescription contract = importer.ImportContract(portType);
        Assert.Equal("DirectoryPort", contract.Name);
        Assert.Equal(new[] { "FindPerson", "CountPeople" }, contract.Operations.Select(o => o.Name));
        ServiceModel.OperationDescription countPeople = contract.Operations.Last();
        Assert.Equal(new[] { ServiceModel.MessageDirection.Input, ServiceModel.MessageDirection.Output }, countPeople.Messages.Select(m => m.Direction));
        Assert.Single(countPeople.Messages.First().Body.Parts);
        Assert.NotNull(countPeople.Messages.Last().Body.ReturnValue);

        var endpoints = importer.ImportEndpoints(portType).ToList();
        // Only the two SOAP bindings become endpoints. The HTTP GET binding of the same port type
        // gives none.
        Assert.Equal(new[] { "DirectorySoap", "DirectorySoap12" }, endpoints.Select(e => e.Name));
        Assert.Same(ServiceModel.MessageVersion.Soap11, endpoints[0].Binding.MessageVersion);
        Assert.Same(ServiceModel.MessageVersion.Soap12, endpoints[1].Binding.MessageVersion);
        // The endpoints hold the very contract instance that ImportContract returned.
        Assert.Same(contract, endpoints[0].Contract);
        // The SOAP 1.2 endpoint takes its listen URI from its own port address, not from the WSDL
        // location.
        Assert.Equal(new Uri("http://localhost:8080/directory12"), endpoints[1].ListenUri);
        // Warnings are allowed, and only non-warning errors fail the test.
        Assert.DoesNotContain(importer.Errors, e => !e.IsWarning);

        // The proxy code generated for the contract compiles against the fork's assembly.
        importer.CreateAndCompileProxyCode(portType, metadata);
    }
}
