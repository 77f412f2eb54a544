/*
 * Tests plugin loading end to end. LoadPlugins has PluginProvider.LoadAssemblies load plugin
 * assemblies through the default load context, and each load error goes to errors.Add. Discover
 * then runs the static constructors of every discoverable type and of its base types, and that is
 * where descriptors and commands register with PluginProvider. Registration is process-wide state,
 * so the descriptor and command lookups succeed only after Discover has run on the loaded
 * assembly. The duplicate-GUID test registers two descriptor classes through their type
 * initializers and checks that the second is refused while the first keeps the GUID.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Tests;

/// <summary>
/// Plugin loading as the host does it (ServiceStudio.Framework Runtime: PluginProvider.LoadAssemblies with the default
/// load context, then TypeLoader running the static constructors of the IDiscoverable types), on
/// the sample plugin that the build puts in Plugins/ServiceStudio beside ServiceStudio.PluginAPI.dll.
/// </summary>
public class PluginLoadingTests
{
    private static readonly Guid SampleClientGuid = new Guid("{0F4D8E2A-6B7C-4D3E-8F90-1A2B3C4D5E6F}");

    private static Assembly[] LoadPlugins(List<Exception> errors) =>
        PluginProvider.LoadAssemblies(name => AssemblyLoadContext.Default.LoadFromAssemblyName(name), errors.Add);

    // What ServiceStudio.Framework's TypeLoader.DiscoverTypesInAssembly(asm, PluginProvider.DiscoverableType) does.
    private static void Discover(Assembly assembly)
    {
        // Only types assignable to PluginProvider.DiscoverableType are visited, and every other
        // type in the assembly is skipped.
        foreach (var type in assembly.GetTypes().Where(t => PluginProvider.DiscoverableType.IsAssignableFrom(t)))
        {
            // Walks up the base types to object so the static constructor of a generic descriptor
            // base runs as well. RunClassConstructor runs each type's initializer at most once, so
            // a base shared by several plugin types adds no work after the first.
            for (var t = type; t != null; t = t.BaseType)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            }
        }
    }

    [Fact]
    public void OnlyFilesNamedPluginInThePluginFolderAreLoaded()
    {
        var errors = new List<Exception>();
        var loaded = LoadPlugins(errors);

        Assert.Empty(errors);
        // Assert.Single fails if anything other than exactly one assembly qualified.
        // Sample.Library.dll sits in the same folder, as the next lines show, yet it is not among
        // the loaded plugins.
        var plugin = Assert.Single(loaded);
        Assert.Equal("ServiceStudio.Plugin.Sample", plugin.GetName().Name);
        Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(plugin.Location), "Sample.Library.dll")));
    }

    [Fact]
    public void DiscoveredPluginRegistersItsDescriptorCommandAndOwner()
    {
        var plugin = Assert.Single(LoadPlugins(new List<Exception>()));
        Discover(plugin);

        var descriptor = PluginProvider.GetImplementation(SampleClientGuid);
        Assert.NotNull(descriptor);
        Assert.Equal(CustomObjectType.CustomClient, descriptor.GetObjectType());
        Assert.Equal("Sample Client", descriptor.GetDisplayName());
        Assert.Equal("Sample", descriptor.OwnerPlugin.GetName());
        Assert.NotNull(PluginProvider.GetCommand("ServiceStudio.Plugin.Sample.RefreshSampleCommand"));

        // The library the plugin uses is not beside the host: the resolve hook finds it by its
        // simple name in the plugin folder.
        Assert.Equal("Sample", ((ITopLevelIntegrationDescriptor)descriptor).GetParentFolder());
        // Single fails if no assembly of that name is loaded or if more than one is.
        var library = AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "Sample.Library");
        Assert.Equal(Path.GetDirectoryName(plugin.Location), Path.GetDirectoryName(library.Location));
    }

    [Fact]
    public void ADescriptorWhoseGuidIsTakenIsRefused()
    {
        // Reading Instance runs FirstDescriptor's type initializer, which registers it first. The
        // order matters because whichever class registers second is refused.
        Assert.NotNull(FirstDescriptor.Instance);

        // SecondDescriptor's static constructor registers the same GUID. The ArgumentException it
        // throws reaches the caller wrapped in a TypeInitializationException, so GetBaseException
        // is used to unwrap it.
        var error = Assert.Throws<TypeInitializationException>(() => SecondDescriptor.Instance);
        Assert.IsType<ArgumentException>(error.GetBaseException());
        // The refused registration leaves the first descriptor in place under the shared GUID.
        Assert.Same(FirstDescriptor.Instance, PluginProvider.GetImplementation(new Guid(DuplicateGuid)));
    }

    private const string DuplicateGuid = "{9C2B7A10-4E3D-4F21-A0B1-C2D3E4F5A6B7}";

    [CustomObject(DuplicateGuid)]
    private sealed class FirstDescriptor : CustomStructureDescriptor<FirstDescriptor, ParentDescriptor> { }

    [CustomObject(DuplicateGuid)]
    private sealed class SecondDescriptor : CustomStructureDescriptor<SecondDescriptor, ParentDescriptor> { }

    [CustomObject("{1D2E3F40-5A6B-4C7D-8E9F-A0B1C2D3E4F5}")]
    private sealed class ParentDescriptor : CustomClientDescriptor<ParentDescriptor> { }
}
