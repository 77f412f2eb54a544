using ServiceStudio.PluginAPI;

// The descriptor that PluginProvider.RegisterImplementation sets as the OwnerPlugin of this plugin's objects.
[assembly: Plugin(typeof(ServiceStudio.Plugin.SOAP.SOAPPluginDescriptor))]
