using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.Framework.Merge.Metrics;
using ServiceStudio.Framework.Tests;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Tests;

/// <summary>
/// The merge metrics of modules made in memory through the model API. They are kept only when the runtime runs for real,
/// so the test runs outside the host's unit-test mode, in the host's collection.
/// </summary>
[Collection(nameof(Host))]
public class MergeMetricsContextTests
{
    public MergeMetricsContextTests() => Host.Start();

    [Fact]
    public void AMergeWithABaseIsThreeWayAndOneWithoutIsTwoWay()
    {
        ESpace NewModule(string name) => (ESpace)Host.Get<IESpaceServices>().CreateESpace(SegmentationKind.WebResponsive, name, null, false, null);
        var (local, foreign, baseESpace) = (NewModule("Local"), NewModule("Foreign"), NewModule("Base"));
        IMergeMetricsContext threeWay = new MergeMetricsContext(), twoWay = new MergeMetricsContext();

        Runtime.Instance.RunningUnitTests = false;
        try
        {
            threeWay.StartMerge(local, foreign, baseESpace);
            twoWay.StartMerge(local, foreign, null);
        }
        finally
        {
            Runtime.Instance.RunningUnitTests = true;
        }

        Assert.Equal((MergeType.ThreeWay, MergeType.TwoWay), (threeWay.MergeType, twoWay.MergeType));
    }
}
