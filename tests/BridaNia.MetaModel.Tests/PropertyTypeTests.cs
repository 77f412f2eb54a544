/*
 * Checks the type name that each PropertyType gives the generator, where the flag picks a
 * different name for some types. It also checks that IsSubTypeOf works in one direction only.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;

namespace BridaNia.MetaModel.Tests;

public class PropertyTypeTests
{
    [Fact]
    public void DefinitionTypesMapToTheGeneratorsTypeNames()
    {
        Assert.Equal("bool", PropertyType.Bool.GetTypeName(false));
        Assert.Equal("CompilationContext.Language.stringType()", PropertyType.DescriptionLong.GetTypeName(true));
        Assert.Equal("int?", PropertyType.NullableInteger.GetTypeName(false));
        Assert.Equal("DateTime", PropertyType.Time.GetTypeName(true));
        // With the flag set, Widget gives back the supplied name inside quotes.
        Assert.Equal("\"IMyObject\"", PropertyType.Widget.GetTypeName(true, "IMyObject"));
        Assert.Equal("AbstractExpression", PropertyType.Data.GetTypeName(false));
        Assert.Equal("AbstractSQLExpression", PropertyType.SqlExpression.GetTypeName(false));
        Assert.Equal("AbstractLightweightExpression", PropertyType.RuntimeType.GetTypeName(false));
        // Structure has no type name of its own and throws.
        Assert.Throws<System.InvalidOperationException>(() => PropertyType.Structure.GetTypeName(false));
    }

    [Fact]
    public void OverridesKeepTheirBaseKind()
    {
        // Action counts as a kind of Bool, but Bool does not count as a kind of Action.
        Assert.True(PropertyType.Action.IsSubTypeOf(PropertyType.Bool));
        Assert.True(PropertyType.SiteProperty.IsSubTypeOf(PropertyType.Data));
        Assert.False(PropertyType.Bool.IsSubTypeOf(PropertyType.Action));
        // A feature definition without a status keeps the default, which the generator reads as Unknown.
        Assert.Equal(ModelFeatureStatus.Unknown, default(ModelFeatureStatus));
    }
}
