using ServiceStudio.PluginAPI;

// The descriptor that PluginProvider.RegisterImplementation sets as the OwnerPlugin of this plugin's objects.
[assembly: Plugin(typeof(ServiceStudio.Plugin.REST.RestClientPluginDescriptor))]

// ServiceStudio.Plugin.REST.UI (the REST editors) reaches the descriptors, their UI context and the multipart parts of this assembly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ServiceStudio.Plugin.REST.UI")]
