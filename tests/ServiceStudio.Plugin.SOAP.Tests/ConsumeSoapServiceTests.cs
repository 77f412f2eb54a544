using BridaNia.Model;
using ServiceStudio.Plugin.SOAP;
using ServiceStudio.Plugin.SOAP.Parser;
using ServiceStudio.Plugin.Tests;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.SOAP.Tests;

/// <summary>
/// Consuming a SOAP web service as the plugin's wizard does once the user has chosen a WSDL file: the
/// WSDL is read, its binding chosen and imported, a SOAP client is created in the module and filled from it.
/// </summary>
public class ConsumeSoapServiceTests
{
    private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "Data");

    public ConsumeSoapServiceTests() => Host.Start("ServiceStudio.Plugin.SOAP");

    [Fact]
    public void WsdlWithTwoOperationsBecomesAClientWithTheirActionsAndStructure()
    {
        var eSpace = Host.NewModule("People");
        var imported = new ImportedWSDL(null, new Uri(Path.Combine(DataFolder, "Directory.wsdl")), null);
        Assert.False(imported.HasErrors);
        // The WSDL has three bindings, so the wizard's binding step picks the service and port before the import.
        var service = imported.GetServices().Single();
        imported.SetContract(service, service.Ports.Single(p => p.Name == "DirectorySoap"));

        var client = (ICustomClient)eSpace.CreateIntegration<ISOAPClient>();
        SOAPClientEditor.ImportFromWSDLDefinition(client, imported);

        Assert.Equal(new[] { "CountPeople", "FindPerson" }, client.Actions.Select(a => a.Name).OrderBy(n => n));
        Assert.Contains(client.Structures, s => s.Name == "Person");
    }

    [Fact]
    public void FileThatIsNoWsdlIsReportedAsAnError()
    {
        var notWsdl = Path.Combine(Path.GetTempPath(), "not-a-wsdl.wsdl");
        File.WriteAllText(notWsdl, "<html><body>not a service</body></html>");

        var imported = new ImportedWSDL(null, new Uri(notWsdl), null);

        Assert.True(imported.HasErrors);
    }

    [Fact]
    public void ElementWithAnUnreadableFacetIsReportedAsAnErrorOfThatElement()
    {
        var wsdl = Path.Combine(DataFolder, "BadFacet.wsdl"); // beside People.xsd, which it imports
        File.WriteAllText(wsdl, File.ReadAllText(Path.Combine(DataFolder, "Directory.wsdl")).Replace(
            "<xs:element name=\"name\" type=\"xs:string\"/>",
            "<xs:element name=\"name\"><xs:simpleType><xs:restriction base=\"xs:string\"><xs:maxLength value=\"many\"/></xs:restriction></xs:simpleType></xs:element>"));
        var imported = new ImportedWSDL(null, new Uri(wsdl), null);
        var service = imported.GetServices().Single();
        imported.SetContract(service, service.Ports.Single(p => p.Name == "DirectorySoap"));

        var client = (ICustomClient)Host.NewModule("Facets").CreateIntegration<ISOAPClient>();

        // The headless runtime's execution provider lets the crash report (SendToSauron) through, so the
        // import's error arrives as the report's exception.
        var error = Assert.Throws<ExceptionWithAttachments>(() => SOAPClientEditor.ImportFromWSDLDefinition(client, imported));
        Assert.Contains("Error while creating attribute 'name'", error.Message);
    }
}
