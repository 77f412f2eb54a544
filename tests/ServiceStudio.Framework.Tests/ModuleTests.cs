using System.Reflection;
using BridaNia.Model;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Framework.Tests;

public class ModuleTests
{
    static ModuleTests()
    {
        var init = typeof(ServiceStudio.Runtime).Assembly
            .GetType("ServiceStudio.Model.API.V1.ModelAPIRuntimeImplementation", true)!
            .GetMethod("Init", BindingFlags.Public | BindingFlags.Static)!;
        init.Invoke(null, new object[] { new Configuration() });
    }

    private static IESpaceServices ESpaces => ServicesProvider.Instance.GetService<IESpaceServices>();

    [Fact]
    public void Smoke()
    {
        var eSpace = ESpaces.CreateESpace(SegmentationKind.Traditional, "Shop", null, false, null);
        var entity = eSpace.CreateServerEntity("Order");
        entity.CreateAttribute("Total");
        var bytes = eSpace.Save(false);
        var loaded = ESpaces.LoadESpace(bytes, null, null, null);
        Assert.Equal("Shop", loaded.Name);
    }
}
