/*
 * Drives GetDefaultValue across type kinds, using fake model objects and the invariant culture.
 * Basic kinds map to literal text or to an empty string when the value cannot be used. An entity
 * default is resolved through the static records of the entity found as the parent of the
 * attribute's type, matched on the identifier value.
 */
using System.Globalization;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.IntegrationPlugins.Utils.Tests;

/// <summary>
/// The default value of an imported parameter or attribute (a WSDL or OpenAPI default) turned into
/// the expression text the model stores, as the SOAP and REST importers call it.
/// </summary>
public class DefaultValuesUtilsTests
{
    /// <summary>
    /// The host's data types are model objects too: the entity of an entity type is its parent.
    /// </summary>
    public interface ITypeObject : IType, IModelObject
    {
    }

    /// <summary>
    /// A fake with no configured members, shared by the cases that do not involve entities.
    /// </summary>
    private static readonly ICustomObjectWithType NoAttribute = Fake.Of<ICustomObjectWithType>();

    public DefaultValuesUtilsTests()
    {
        // Runs before each test, since a new instance is created per test. It sets the culture on
        // the current thread so that "12.5" and the dates parse and print the same on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [Theory]
    [InlineData(TypeKind.Text, "abc", "\"abc\"")]
    [InlineData(TypeKind.Phone, "555 1234", "\"555 1234\"")]
    [InlineData(TypeKind.Boolean, "TRUE", "True")]
    [InlineData(TypeKind.Boolean, "0", "False")]
    [InlineData(TypeKind.Decimal, "12.5", "12.5")]
    [InlineData(TypeKind.LongInteger, "42", "42")]
    [InlineData(TypeKind.Date, "2021-03-05", "#2021-3-5#")]
    [InlineData(TypeKind.DateTime, "2021-03-05T07:08:09", "#2021-3-5 7:8:9#")]
    [InlineData(TypeKind.DateTime, "2021-03-05T07:08:09+01:00", "#2021-3-5 6:8:9#")]
    [InlineData(TypeKind.Time, "07:08:09", "#7:8:9#")]
    [InlineData(TypeKind.Date, "not a date", "")]
    [InlineData(TypeKind.Email, "a@b.c", "")]
    [InlineData(TypeKind.Text, "", "")]
    public void BasicValuesBecomeExpressionText(TypeKind kind, string value, string expected)
    {
        Assert.Equal(expected, DefaultValuesUtils.GetDefaultValue(value, kind, NoAttribute));
    }

    [Fact]
    public void ABooleanOtherThanTrueFalseOneOrZeroIsRefused()
    {
        // Unlike an unparsable date, an unknown boolean text throws FormatException instead of
        // yielding an empty string.
        Assert.Throws<FormatException>(() => DefaultValuesUtils.GetDefaultValue("yes", TypeKind.Boolean, NoAttribute));
    }

    [Theory]
    [InlineData(TypeKind.LongInteger, "2", "2", "Entities.Color.Green")]
    [InlineData(TypeKind.Text, "\"G\"", "G", "Entities.Color.Green")]
    [InlineData(TypeKind.Text, "\"G\"", "X", "")]
    public void AnEntityDefaultNamesTheStaticRecordWithThatIdentifier(TypeKind identifierKind, string storedGreenId, string value, string expected)
    {
        // The entity's identifier attribute, whose type kind changes with each case.
        var id = Fake.Of<ICustomEntityAttribute>(("Type", Fake.Of<IType>(("TypeKind", identifierKind))));
        // Builds a static record whose only attribute value is for the identifier, stored as
        // expression text.
        IStaticRecord Record(string name, string idValue) => Fake.Of<IStaticRecord>(("Name", name),
            ("AttributeValues", new[] { Fake.Of<IStaticRecordAttributeValue>(("Attribute", id), ("Value", idValue)) }));
        var entity = Fake.Of<ICustomEntity>(("Name", "Color"), ("Identifier", id),
            ("StaticRecords", new[] { Record("Red", identifierKind == TypeKind.LongInteger ? "1" : "\"R\""), Record("Green", storedGreenId) }));
        // The attribute's type returns the entity from GetParent, which the ITypeObject interface
        // makes possible.
        var attribute = Fake.Of<ICustomObjectWithType>(("Type", Fake.Of<ITypeObject>(("GetParent", entity))));

        // The quoted text id "\"G\"" matches the value G and gives Entities.Color.Green; the value
        // X matches no record and gives an empty string.
        Assert.Equal(expected, DefaultValuesUtils.GetDefaultValue(value, TypeKind.Entity, attribute));
    }
}
