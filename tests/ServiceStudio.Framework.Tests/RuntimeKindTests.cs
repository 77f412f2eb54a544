/*
 * Builds one web-responsive module and one cross-device module and checks that each creates the
 * elements meant for its own runtime. An element meant for the other runtime throws
 * InvalidOperationException instead. A second test asks the records-table kind whether its
 * header-row and data-row kinds may sit inside it.
 */
using BridaNia.Model;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Framework.Tests;

/// <summary>
/// An element kind's RuntimeKind against the runtime of the module it is added to (AbstractObjectKind.IsAllowedIn).
/// </summary>
public class RuntimeKindTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the host is started before every test runs.
    /// </summary>
    public RuntimeKindTests() => Host.Start();

    private static IESpace NewModule(SegmentationKind kind, string name) =>
        Host.Get<IESpaceServices>().CreateESpace(kind, name, null, false, null);

    [Fact]
    public void ModuleElementsAreAddedInTheirRuntimesAndRefusedInOthers()
    {
        var web = NewModule(SegmentationKind.WebResponsive, "Legacy");
        var reactive = NewModule(SegmentationKind.CrossDevice, "Portal");

        Assert.NotNull(web.CreateWebTheme("LegacyTheme"));
        Assert.NotNull(reactive.CreateMobileTheme("PortalTheme"));
        Assert.NotNull(web.CreateTimer("Nightly"));
        Assert.NotNull(reactive.CreateTimer("Hourly"));
        Assert.NotNull(web.CreateOnBeginWebRequest());
        Assert.NotNull(reactive.CreateOnApplicationReady());
        Assert.NotNull(reactive.CreateImage(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, "logo.png", BridaNia.Model.UI.ImageFormat.PNG, 1, 1, "Logo"));

        // Only the refusal wording is matched, so the test fails if the call throws
        // InvalidOperationException for some other reason.
        var refused = Assert.Throws<InvalidOperationException>(() => reactive.CreateOnBeginWebRequest());
        Assert.Contains("can't be children of", refused.Message);
        Assert.Throws<InvalidOperationException>(() => web.CreateOnApplicationReady());
    }

    [Fact]
    public void ARecordsTableTakesItsHeaderAndDataRows()
    {
        // The kinds are compared through their singleton Instance values, so no module or widget
        // is built for this check.
        var recordsTable = ServiceStudio.Model.WebWidgets.AbstractTableKind<ServiceStudio.Model.WebWidgets.TableRecords.Kind>.Instance;

        Assert.True(ServiceStudio.Model.WebWidgets.AbstractTableRecordsRowKind<ServiceStudio.Model.WebWidgets.TableRecordsHeaderRow.Kind>.Instance.IsAllowedInKind(recordsTable));
        Assert.True(ServiceStudio.Model.WebWidgets.AbstractTableRecordsRowKind<ServiceStudio.Model.WebWidgets.TableRecordsDataRow.Kind>.Instance.IsAllowedInKind(recordsTable));
    }
}
