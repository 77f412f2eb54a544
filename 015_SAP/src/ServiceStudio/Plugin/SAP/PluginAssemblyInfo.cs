using ServiceStudio.PluginAPI;

// The descriptor that PluginProvider.RegisterImplementation sets as the OwnerPlugin of this plugin's objects.
[assembly: Plugin(typeof(ServiceStudio.Plugin.SAP.SapPluginDescriptor))]

// 013 (the SAP connection wizard) reads the settings keys of the SAP client descriptor.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ServiceStudio.Plugin.SAP.UI")]
