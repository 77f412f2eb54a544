/*
 * Round-trip tests for the model's file formats: each test builds an extension, application or
 * solution through services from the shared ServicesProvider, saves it to bytes and loads those
 * bytes back, then compares names, keys, types and content. The static constructor must have run
 * before any of this, since Get and NewKey read the provider it initializes. FillExtension
 * supplies one extension whose structure, entity, action and resource are all checked after
 * reloading. Deflate builds compressed XML by hand, so that foreign, old or bare documents can be
 * fed to the loaders and to GetFileType.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using BridaNia.Model.Applications;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Ext = BridaNia.Model.Extensions;
using Kind = BridaNia.Model.Enumerations.SegmentationKind;
using OmlPackage = BridaNia.Model.Implementation.Oml.Oml;

namespace BridaNia.Model.Implementation.Applications.Tests;

/// <summary>
/// Extension (.xif), application (.oap) and solution (.osp) files written and read through the model API's
/// services, registered as the headless model API registers them (assemblies loaded by name, then
/// ServicesProvider.StandaloneInitialize).
/// </summary>
public class ModuleFilesTests
{
    /// <summary>
    /// Runs once, before the first use of the class, so every test finds the services already
    /// registered.
    /// </summary>
    static ModuleFilesTests()
    {
        Assembly.Load("BridaNia.Model.Implementation.Keys");
        Assembly.Load("BridaNia.Model.Implementation.Extensions");
        Assembly.Load("BridaNia.Model.Implementation.Applications");
        ServicesProvider.Instance.StandaloneInitialize(null);
    }

    /// <summary>
    /// Each call asks the same ServicesProvider instance, so all tests share the registrations made
    /// by the static constructor.
    /// </summary>
    private static T Get<T>() where T : class => ServicesProvider.Instance.GetService<T>();

    /// <summary>
    /// Each call gives a fresh key, which lets the tests tell modules apart by key after a reload,
    /// as the solution test does for its two extensions.
    /// </summary>
    private static IKey NewKey() => Get<IKeyServices>().NewKey();


    /// <summary>An extension with a structure, an entity, an action and a resource.</summary>
    private static Ext.IExtension FillExtension(Ext.IExtension ext)
    {
        ext.Description = "Card payments";
        var card = ext.CreateStructure("Card", null);
        var number = card.CreateAttribute("Number", null);
        // Length and IsMandatory are read back together with the names in one tuple after the
        // reload.
        number.Length = 16;
        number.IsMandatory = true;
        var charge = ext.CreateEntity("Charge", null);
        // After the reload the attribute's type must be the loaded extension's own CurrencyType
        // instance (Assert.Same), not a copy.
        charge.CreateAttribute("Amount", null).DataType = ext.CurrencyType;
        var pay = ext.CreateAction("Pay", null);
        var input = pay.CreateInputParameter("Card", null);
        input.DataType = card;
        input.IsMandatory = true;
        // The list type wraps the entity. After loading, its ElementType must be the very entity
        // the loaded extension holds.
        pay.CreateOutputParameter("Charges", null).DataType = ext.GetOrCreateListType(charge);
        // No deploy action is given here. The reload test expects Binaries for this resource.
        ext.CreateResource("Payments.dll", new byte[] { 1, 2, 3 }, null);
        return ext;
    }

    /// <summary>
    /// The inner using block must close the deflater before ToArray, or its last compressed block
    /// is never written; ToArray still works on the MemoryStream after that.
    /// </summary>
    private static byte[] Deflate(string xml)
    {
        using var ms = new MemoryStream();
        using (var deflater = new DeflaterOutputStream(ms))
        {
            var bytes = Encoding.UTF8.GetBytes(xml);
            deflater.Write(bytes, 0, bytes.Length);
        }
        return ms.ToArray();
    }

    [Fact]
    public void ExtensionWrittenThenReadKeepsItsContent()
    {
        var services = Get<IExtensionServices>();
        var key = NewKey();
        var ext = FillExtension(services.CreateExtension("Payments", "ACT-1", key));

        // The activation code can be read from the saved bytes without loading the whole
        // extension.
        byte[] xif = ext.Save(false);
        Assert.Equal("ACT-1", services.GetActivationCode(xif));

        var loaded = services.LoadExtension(xif);
        // The key comes back as an equal value, not the same object, so Equal is used here rather
        // than Same.
        Assert.Equal(key, loaded.Key);
        Assert.Equal("Payments", loaded.Name);
        Assert.Equal("Card payments", loaded.Description);
        Assert.Equal("ACT-1", loaded.ActivationCode);

        var card = loaded.Structures.Single();
        var number = card.Attributes.Single();
        Assert.Equal(("Card", "Number", 16, true), (card.Name, number.Name, number.Length, number.IsMandatory));
        // The attribute was given no data type, yet after the reload it holds the extension's
        // TextType.
        Assert.Same(loaded.TextType, number.DataType);
        var charge = loaded.Entities.Single();
        Assert.Same(loaded.CurrencyType, charge.Attributes.Single().DataType);

        var pay = loaded.Actions.Single();
        // The action keeps its ObjectKey through save and load.
        Assert.Equal(ext.Actions.Single().ObjectKey, pay.ObjectKey);
        // Parameters keep the order they were created in: the input comes first and the output
        // last.
        var input = Assert.IsAssignableFrom<Ext.IInputParameter>(pay.Parameters.First());
        Assert.True(input.IsMandatory);
        Assert.Same(card, input.DataType);
        var output = Assert.IsAssignableFrom<Ext.IOutputParameter>(pay.Parameters.Last());
        Assert.Same(charge, Assert.IsAssignableFrom<Ext.IListType>(output.DataType).ElementType);

        var resource = loaded.Resources.Single();
        Assert.Equal(("Payments.dll", Ext.DeployAction.Binaries), (resource.Filename, resource.DeployAction));
        Assert.Equal(new byte[] { 1, 2, 3 }, resource.Content);
    }

    [Fact]
    public void EntityWrittenThenReadKeepsItsIdentifierAttribute()
    {
        var services = Get<IExtensionServices>();
        var ext = services.CreateExtension("Payments", "ACT-6", NewKey());
        var charge = ext.CreateEntity("Charge", null);
        charge.CreateAttribute("Amount", null);
        // The identifier is the second attribute, not the first, so the check below shows that the
        // reference itself is kept and not simply taken as the first attribute.
        charge.IdentifierAttribute = charge.CreateAttribute("Id", null);

        var loaded = services.LoadExtension(ext.Save(false)).Entities.Single();
        Assert.Equal("Id", loaded.IdentifierAttribute?.Name);
        Assert.Equal(charge.IdentifierAttribute.ObjectKey, loaded.IdentifierAttribute.ObjectKey);
        // The identifier must be one of the loaded attributes, not a separate object with the same
        // key.
        Assert.Same(loaded.Attributes.Last(), loaded.IdentifierAttribute);
    }

    [Fact]
    public void ExtensionFileThatIsForeignOldOrCorruptIsRefused()
    {
        // The three inputs fail at different stages: decompression succeeds but the root is wrong;
        // the root is right but its version is too old; and the bytes do not decompress at all.
        // Only the first two pin an exception type.
        var services = Get<IExtensionServices>();
        // Another document: no Extension root.
        Assert.Throws<InvalidOperationException>(() => services.LoadExtension(Deflate("<ESpace Name=\"Shop\" />")));
        // An extension from before 5.0.
        Assert.Throws<BridaNia.MetaModel.UnsupportedOlderVersion>(() =>
            services.LoadExtension(Deflate("<Extension Name=\"Old\" Version=\"4.2.0.0\" Key=\"" + NewKey().SerializeToString(false) + "\" />")));
        // Bytes that are no compressed XML at all.
        Assert.ThrowsAny<Exception>(() => services.LoadExtension(Encoding.UTF8.GetBytes("not an extension")));
    }

    [Fact]
    public void ApplicationWrittenThenReadKeepsItsModules()
    {
        var apps = Get<IApplicationServices>();
        var appKey = NewKey();
        var extKey = NewKey();
        // Arguments, as the assertions below map them: kind, name, description, activation code
        // and key.
        var app = apps.CreateApplication(Kind.WebResponsive, "Billing", "Invoices", "ACT-2", appKey);
        // The extension is created inside the application, so after loading it is the
        // application's only module.
        FillExtension(app.CreateExtension("Payments", "ACT-2", extKey));

        var loaded = apps.LoadApplication(app.Save(), null, null);
        Assert.Equal(("Billing", "Invoices", "ACT-2", Kind.WebResponsive), (loaded.Name, loaded.Description, loaded.ActivationCode, loaded.Kind));
        Assert.Equal(appKey, loaded.ApplicationKey);

        var module = loaded.Modules.Single();
        Assert.Equal((ModuleKind.Extension, "Payments"), (module.Kind, module.Name));
        // The module reports the extension's key without being loaded. Load then yields the
        // extension with its content.
        Assert.Equal(extKey, module.Key);
        var extension = Assert.IsAssignableFrom<Ext.IExtension>(module.Load());
        Assert.Equal("Pay", extension.Actions.Single().Name);
    }

    [Fact]
    public void SolutionWrittenThenReadKeepsItsApplicationsAndModules()
    {
        var apps = Get<IApplicationServices>();
        var solution = apps.CreateSolution("Suite", "v1", "All of it", "ACT-3", NewKey(), false);
        var app = apps.CreateApplication(Kind.WebResponsive, "Billing", "Invoices", "ACT-3", NewKey());
        var appExtKey = NewKey();
        app.CreateExtension("Payments", "ACT-3", appExtKey);
        solution.Add(app);
        var looseKey = NewKey();
        // This extension is added straight to the solution, not through an application.
        solution.Add(Get<IExtensionServices>().CreateExtension("Ledger", "ACT-3", looseKey));

        var loaded = apps.LoadSolution(solution.Save(), null, null);
        Assert.Equal(("Suite", "ACT-3", false), (loaded.Name, loaded.ActivationCode, loaded.IsApplicationPack));
        Assert.Equal("Billing", loaded.Applications.Single().Name);
        // The solution's modules include both the extension inside the application and the loose
        // one. Both sides are sorted, so their order is not part of the check.
        Assert.Equal(new[] { appExtKey, looseKey }.OrderBy(k => k), loaded.Modules.Select(m => m.Key).OrderBy(k => k));
        // Single also shows that the loose extension's key appears exactly once among the modules.
        Assert.Equal("Ledger", loaded.Modules.Single(m => m.Key.Equals(looseKey)).Name);
    }

    [Fact]
    public void PackageOfTheOtherKindIsRefused()
    {
        var apps = Get<IApplicationServices>();
        byte[] oap = apps.CreateApplication(Kind.WebResponsive, "Billing", null, "ACT-4", NewKey()).Save();
        byte[] osp = apps.CreateSolution("Suite", null, null, "ACT-4", NewKey(), false).Save();

        // Each loader refuses the other's package with an InvalidOperationException, and the exact
        // message is part of the check.
        Assert.Equal("File or binary doesn't contain a solution", Assert.Throws<InvalidOperationException>(() => apps.LoadSolution(oap, null, null)).Message);
        Assert.Equal("File or binary doesn't contain an application", Assert.Throws<InvalidOperationException>(() => apps.LoadApplication(osp, null, null)).Message);
    }

    [Fact]
    public void FileTypesAreToldApart()
    {
        var apps = Get<IApplicationServices>();
        byte[] xif = FillExtension(Get<IExtensionServices>().CreateExtension("Payments", "ACT-5", NewKey())).Save(false);
        byte[] oap = apps.CreateApplication(Kind.WebResponsive, "Billing", null, "ACT-5", NewKey()).Save();
        byte[] osp = apps.CreateSolution("Suite", null, null, "ACT-5", NewKey(), false).Save();
        // A module package needs only a key, a name, versions and an ESpace root to be recognized
        // as a module file below.
        var oml = new OmlPackage();
        oml.Header.Key = BridaNia.ObjectKeys.ObjectKey.NewKey();
        oml.Header.Name = "Shop";
        oml.Header.Version = new Version(11, 0, 0, 1);
        oml.Header.LastUpgradeVersion = BridaNia.MetaModel.LastUpgradeVersion.Value;
        // The using block closes the writer before oml.GetBytes is read in the assertions.
        using (var writer = oml.GetESpaceXmlWriter())
        {
            writer.AddElement(new XElement("ESpace", new XAttribute("Name", "Shop")));
        }

        Assert.Equal(FileType.ExtensionArtifact, xif.GetFileType());
        Assert.Equal(FileType.BridaNiaApplicationFile, oap.GetFileType());
        Assert.Equal(FileType.BridaNiaSolutionFile, osp.GetFileType());
        Assert.Equal(FileType.BridaNiaModuleFile, oml.GetBytes().GetFileType());
        // GetFileType gives Unknown rather than throwing for plain text, for empty input and for
        // deflated ESpace XML that is not packaged as a module.
        Assert.Equal(FileType.Unknown, Encoding.UTF8.GetBytes("not a module").GetFileType());
        Assert.Equal(FileType.Unknown, Deflate("<ESpace />").GetFileType());
        Assert.Equal(FileType.Unknown, Array.Empty<byte>().GetFileType());
    }
}
