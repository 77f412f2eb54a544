/*
 * Builds a small module package in memory and round-trips it through bytes. The package holds a
 * header, the module fragment and one entities fragment. NewModule is the shared builder: it fills
 * the header, writes the module XML, then writes one named fragment with an attribute and a child.
 * ReadFragment opens a fragment reader and turns its content into an XElement. The tests cover a
 * full load, a second save, inputs that must be refused, and a licensed module that opens only
 * with its product key. Each load passes null for the product key unless the test is about
 * licensing.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using OmlPackage = BridaNia.Model.Implementation.Oml.Oml;

namespace BridaNia.Model.Implementation.Tests;

/// <summary>
/// Module files (.oml) written and read through Oml as the IDE does: the "OML" mark, the header,
/// then the fragments (Fast Infoset XML) in a zip, encrypted with the product key of a licensed
/// module.
/// </summary>
public class OmlFileTests
{
    /// <summary>
    /// Fixed keys, so the same values appear in the header and in the ESpace element and can be
    /// compared after loading.
    /// </summary>
    private static readonly ObjectKey ModuleKey = ObjectKey.Parse("36a767f4-bc86-46dd-973e-59775831498f");
    private static readonly ObjectKey EntityKey = ObjectKey.Parse("f1f0a05a-2e31-4d2c-9b0e-0a1b2c3d4e5f");

    private static readonly XElement ModuleXml =
        new XElement("ESpace", new XAttribute("Name", "Shop"), new XAttribute("Key", ModuleKey.ToString()),
            new XElement("Entities", new XAttribute("loaded", "true")),
            new XElement("Description", "Orders & customers <main>"));

    private static readonly XElement EntityXml =
        new XElement("Entity", new XAttribute("Name", "Order"), new XAttribute("Key", EntityKey.ToString()),
            new XElement("Attributes",
                new XElement("Attribute", new XAttribute("Name", "Id"), new XAttribute("Type", "Integer")),
                new XElement("Attribute", new XAttribute("Name", "Total"), new XAttribute("Type", "Decimal"))));

    /// <summary>
    /// Fragment name built from a prefix, '#' and the entity key text; the first test expects it
    /// listed right after "AbstractESpace".
    /// </summary>
    private static string EntitiesFragment => "Entities#" + EntityKey;

    private static OmlPackage NewModule()
    {
        var oml = new OmlPackage();
        // Header fields are set before any fragment is written. The version is compared after
        // loading, and the other fields are fixed so the header is the same on every run.
        oml.Header.Key = ModuleKey;
        oml.Header.Name = "Shop";
        oml.Header.Description = "Sales";
        oml.Header.Valid = true;
        oml.Header.LastModifiedUTC = new System.DateTime(2026, 12, 13, 10, 0, 0, System.DateTimeKind.Utc);
        oml.Header.Version = new System.Version(11, 0, 0, 1);
        oml.Header.LastUpgradeVersion = BridaNia.MetaModel.LastUpgradeVersion.Value;
        // Each writer is closed by its using block before the next fragment writer is opened and
        // before GetBytes is called.
        using (var writer = oml.GetESpaceXmlWriter())
        {
            writer.AddElement(ModuleXml);
        }
        using (var writer = oml.GetFragmentXmlWriter(EntitiesFragment))
        {
            // The attribute goes on the fragment's root element, where ReadFragment later finds it
            // as Count = "1".
            writer.AddAttribute("Count", "1");
            writer.AddElement(EntityXml);
        }
        return oml;
    }

    private static XElement ReadFragment(OmlPackage oml, string name)
    {
        using (var reader = oml.GetFragmentXmlReader(name))
        {
            return reader.ToXElement();
        }
    }

    [Fact]
    public void ModuleWrittenThenReadKeepsHeaderAndFragments()
    {
        byte[] bytes = NewModule().GetBytes();

        // IsValidOml and GetOmlHeader work on the raw bytes, with no full package load.
        Assert.True(OmlPackage.IsValidOml(bytes));
        Assert.Equal("Shop", OmlPackage.GetOmlHeader(bytes).Name);

        using var loaded = new OmlPackage(bytes, (string)null, null);
        Assert.Equal(ModuleKey, loaded.Header.Key);
        Assert.Equal("Shop", loaded.Header.Name);
        Assert.Equal("Sales", loaded.Header.Description);
        Assert.Equal(new System.Version(11, 0, 0, 1), loaded.Header.Version);
        // The content of the ESpace writer is listed under the name "AbstractESpace", ahead of the
        // entities fragment, and these are the only two names.
        Assert.Equal(new[] { "AbstractESpace", EntitiesFragment }, loaded.DumpFragmentsNames().ToArray());

        var module = ReadFragment(loaded, "AbstractESpace");
        Assert.True(OmlPackage.IsFragment(module));
        // The fragment root wraps what was written. Its single child must match ModuleXml exactly,
        // including the "&" and "<main>" text in Description.
        Assert.True(XNode.DeepEquals(ModuleXml, module.Elements().Single()));

        var entities = ReadFragment(loaded, EntitiesFragment);
        Assert.Equal("1", (string)entities.Attribute("Count"));
        Assert.True(XNode.DeepEquals(EntityXml, entities.Elements().Single()));
    }

    [Fact]
    public void SavingAgainGivesTheSamePackage()
    {
        byte[] bytes = NewModule().GetBytes();
        using var loaded = new OmlPackage(bytes, (string)null, null);

        // Saves a package that was itself loaded from bytes, then loads it again.
        using var reloaded = new OmlPackage(loaded.GetBytes(), (string)null, null);
        Assert.True(XNode.DeepEquals(EntityXml, ReadFragment(reloaded, EntitiesFragment).Elements().Single()));
        // The signature survives a second save unchanged.
        Assert.Equal(loaded.Header.Signature, reloaded.Header.Signature);
    }

    [Fact]
    public void ForeignOrCorruptedFilesAreRefused()
    {
        // Not a module at all: neither the "OML" mark nor a compressed old-format module.
        Assert.Throws<InvalidDataException>(() => new OmlPackage(Encoding.UTF8.GetBytes("just some text"), (string)null, null));

        // A module cut short: the header reads, the fragments do not.
        byte[] bytes = NewModule().GetBytes();
        // Dropping the last 40 bytes leaves the header readable but breaks the fragment data, and
        // the load fails with InvalidDataException.
        Assert.Throws<InvalidDataException>(() => new OmlPackage(bytes.Take(bytes.Length - 40).ToArray(), (string)null, null));

        // A header edited after saving (same length, other name): the signature no longer matches.
        byte[] edited = (byte[])bytes.Clone();
        // The header holds the name between '|' characters. At "|Shop|", at+2 is the 'h', so the
        // name becomes "Saop" and the length is unchanged.
        int at = IndexOf(edited, Encoding.UTF8.GetBytes("|Shop|"));
        edited[at + 2] = (byte)'a';
        // Only the signature check can catch this edit, because the bytes still parse.
        Assert.Throws<InvalidOmlSignature>(() => new OmlPackage(edited, (string)null, null));
    }

    [Fact]
    public void LicensedModuleNeedsItsProductKey()
    {
        var oml = NewModule();
        // Makes the package licensed, so GetBytes encrypts the fragments with "the-product-key".
        oml.SetProductData("product-1", "Shop Product", "the-product-key", false);
        byte[] bytes = oml.GetBytes();

        Assert.Equal("product-1", OmlPackage.GetOmlHeader(bytes).ProductId);
        // With no key or a wrong key, the fragments cannot be read, while the header with
        // ProductId stays readable.
        Assert.Throws<InvalidDataException>(() => new OmlPackage(bytes, (string)null, null));
        Assert.Throws<InvalidDataException>(() => new OmlPackage(bytes, "another-key", null));

        using var loaded = new OmlPackage(bytes, "the-product-key", null);
        // After a load with the right key, the key is kept in the package's product key cache.
        Assert.Equal("the-product-key", loaded.GetProductKeyCache());
        Assert.True(XNode.DeepEquals(EntityXml, ReadFragment(loaded, EntitiesFragment).Elements().Single()));
    }

    /// <summary>
    /// Plain linear search that returns the first match. It throws rather than returning -1, so the
    /// edit in the test can never land at a wrong index.
    /// </summary>
    private static int IndexOf(byte[] data, byte[] pattern)
    {
        // The bound keeps each span inside the array; for 10 bytes of data and a 6-byte pattern, i
        // runs from 0 to 4.
        for (int i = 0; i + pattern.Length <= data.Length; i++)
        {
            if (data.AsSpan(i, pattern.Length).SequenceEqual(pattern))
            {
                return i;
            }
        }
        throw new InvalidDataException("pattern not found");
    }
}
