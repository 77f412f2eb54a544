using ServiceStudio.PluginAPI.Services;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Framework.Expressions;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.UIProviders
{

    /// <summary>
    /// This class is loaded once the plugin project, the framework.dll, is loaded.
    /// </summary>
    /// <remarks>
    /// <para>At least one class using the <see cref="AutoRegistryType{T}"/> needs to be in the plugin project.</para>
    /// </remarks>
    sealed class RegisterPluginProviders : AutoRegistryType<RegisterPluginProviders>
    {
        /// <summary>
        /// Runs when the plugin assembly is loaded. Each registration binds the interface to this
        /// instance, and the last two use shared singletons rather than new objects.
        /// </summary>
        public RegisterPluginProviders()
        {
            // register plugin implementations
            ServicesRegistry.RegisterService<IRichWidgetsProvider>(new RichWidgetsProvider());

            ServicesRegistry.RegisterService<IGridHelperProvider>(new GridHelperProvider());
            
            ServicesRegistry.RegisterService<IModelExtensionsProvider>(new ModelExtensionsProvider());
            ServicesRegistry.RegisterService<IWidgetFactory>(WidgetFactory.Instance);
            ServicesRegistry.RegisterService<IExpressionsBuilder>(ExpressionsBuilder.Instance);
            ServicesRegistry.RegisterService<ISuggestionProvider>(new SuggestionsProvider());
        }
    }

}
