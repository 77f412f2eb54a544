using System.Reflection;
using System.Runtime.CompilerServices;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.Framework.Tests;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Tests;

/// <summary>
/// The data set editor's error state: the scan over a data set's objects, on a module made through the model API.
/// </summary>
[Collection(nameof(Host))]
public class DataSetEditorPresenterTests
{
    public DataSetEditorPresenterTests() => Host.Start();

    [Fact]
    public void TheErrorScanStopsAtAnError()
    {
        var eSpace = Host.Get<IESpaceServices>().CreateESpace(SegmentationKind.WebResponsive, "Shop", null, false, null);
        // An entity with no attribute is in error, so a later warning must not be reached.
        var customer = (AbstractObject)eSpace.CreateServerEntity("Customer");
        var filterType = typeof(DataSetEditorPresenter).GetNestedType("ErrorStateFilter", BindingFlags.NonPublic)!;
        var filter = Activator.CreateInstance(filterType)!;
        filterType.GetField("allowedTypes")!.SetValue(filter, new[] { typeof(AbstractObject) });
        filterType.GetField("presenter")!.SetValue(filter, RuntimeHelpers.GetUninitializedObject(typeof(DataSetEditorPresenter)));

        Assert.False((bool)filterType.GetMethod("ApplyErrorState", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(filter, new object[] { customer })!);
    }
}
