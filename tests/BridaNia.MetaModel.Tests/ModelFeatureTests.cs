/*
 * Checks feature statuses, ModelFeature text serialization and identity, and
 * BaseModelFeaturesManager. The manager indexes usages both by feature and by the object's
 * compound key. A test subclass makes the protected Add and Remove callable. The manager tests
 * show that equal keys find the same usages, that removing the usages empties every index, and
 * that handed-out usage sequences survive a later Add.
 */
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.ModelFeatures;

namespace BridaNia.MetaModel.Tests;

public class ModelFeatureTests
{
    /// <summary>
    /// Record equality compares all three members, so two usages that differ only in PropertyName
    /// are separate entries.
    /// </summary>
    private sealed record Usage(ModelFeature Feature, string PropertyName, ICompoundKey ObjectCompoundKey) : IModelFeatureUsage;

    private sealed class Manager : BaseModelFeaturesManager<Usage>
    {
        public void Use(Usage usage) => Add(usage);
        public void Drop(Usage usage) => Remove(usage);
    }

    [Fact]
    public void StatusesRiseInStability()
    {
        // Listed from least to most stable; the loop checks each adjacent pair in both directions.
        var ordered = new[] { ModelFeatureStatus.Undefined, ModelFeatureStatus.Removed, ModelFeatureStatus.InDevelopment, ModelFeatureStatus.EarlyAccess, ModelFeatureStatus.Preview, ModelFeatureStatus.Stable };
        for (int i = 1; i < ordered.Length; i++)
        {
            Assert.True(ordered[i].IsMoreStableThan(ordered[i - 1]));
            Assert.False(ordered[i - 1].IsMoreStableThan(ordered[i]));
        }
        // IsMoreStableThan is strict: a status is not more stable than itself.
        Assert.False(ModelFeatureStatus.Stable.IsMoreStableThan(ModelFeatureStatus.Stable));
    }

    [Fact]
    public void FeatureRoundTripKeepsIdNameAndCompilerFlagOnly()
    {
        var feature = new ModelFeature("F1", "Feature one", false, ModelFeatureStatus.Stable, isExcludedFromCompiler: true);
        // The caller supplies the joining function, and Parse below gets the matching split.
        var text = feature.SerializeToString(items => string.Join("|", items));

        // The parsed feature keeps its name and compiler flag, but its status comes back
        // Undefined.
        var parsed = ModelFeature.Parse(text, true, s => s.Split('|'));

        Assert.Equal(feature, parsed);
        Assert.Equal("Feature one", parsed.Name);
        Assert.True(parsed.IsExcludedFromCompiler);
        Assert.True(parsed.PredatesContinuousDelivery);
        Assert.Equal(ModelFeatureStatus.Undefined, parsed.Status);
        // Identity is the Id alone.
        Assert.True(feature == new ModelFeature("F1", "Other", true, ModelFeatureStatus.Removed, false));
    }

    [Fact]
    public void ManagerIndexesUsagesByFeatureAndByObject()
    {
        var feature = new ModelFeature("F1", "Feature one", false, ModelFeatureStatus.Stable, false);
        var key = CompoundKey.Parse("/EntityAttribute." + BridaNia.ObjectKeys.ObjectKey.Parse("36a767f4-bc86-46dd-973e-59775831498f"));
        var first = new Usage(feature, "Name", key);
        // The second key is parsed again from text: a different instance with an equal value.
        var second = new Usage(feature, "Label", CompoundKey.Parse(key.SerializeToString()));
        var manager = new Manager();

        manager.Use(first);
        manager.Use(second);
        Assert.Equal(2, manager.GetUsages(feature).Count());
        // Looked up with an equal key, not the same instance.
        Assert.Equal(2, manager.GetModelFeaturesUsages(CompoundKey.Parse(key.SerializeToString())).Count());

        // After both removals, the per-feature index, the per-object index and the full list are
        // all empty.
        manager.Drop(first);
        manager.Drop(second);
        Assert.Empty(manager.GetUsages(feature));
        Assert.Empty(manager.GetModelFeaturesUsages((CompoundKey)key));
        Assert.Empty(manager.GetAllModelFeaturesUsages());
    }

    [Fact]
    public void UsagesHandedOutStayWholeWhileTheFeatureGainsAUsage()
    {
        var feature = new ModelFeature("F1", "Feature one", false, ModelFeatureStatus.Stable, false);
        var key = CompoundKey.Parse("/EntityAttribute." + BridaNia.ObjectKeys.ObjectKey.Parse("36a767f4-bc86-46dd-973e-59775831498f"));
        var manager = new Manager();
        manager.Use(new Usage(feature, "Name", key));

        // Use runs inside the foreach over GetUsages; the loop must neither throw nor see the
        // added usage, which would make it add again.
        foreach (var usage in manager.GetUsages(feature))
        {
            manager.Use(usage with { PropertyName = "Label" });
        }

        Assert.Equal(2, manager.GetUsages(feature).Count());
        Assert.Equal(2, manager.AllUsages.Count());
    }
}
