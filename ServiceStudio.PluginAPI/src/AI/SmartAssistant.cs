using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.AI
{
    /// <summary>
    /// Non-generic base that lets the host call the wrapper method without knowing the concrete
    /// type.
    /// </summary>
    public abstract class SmartAssistant : IDiscoverable
    {
        /// <summary>
        /// This method is called when a user invokes a context menu over an action that supports
        /// entities by clicking on the entity related commands in the context menu.
        /// </summary>
        /// <param name="context">The context where the user has chosen a context menu to focus help with.</param>
        /// <param name="entity">The entity in context.</param>
        /// <param name="entityAction">The entity action that was selected in the context menu.</param>
        /// <returns>A new context to execute the same action but now targeted at the entity action.</returns>
        public abstract IModelObject GetSingleEntityActionWrapper(IModelObject context, IStructureType entity, string entityAction);
    }

    /// <summary>
    /// Registration happens in the static constructor, once per concrete type, and only after that
    /// type is first touched.
    /// </summary>
    public abstract class SmartAssistant<TConcreteType> : SmartAssistant
          where TConcreteType : SmartAssistant<TConcreteType>, new()
    {
        static SmartAssistant()
        {
            // new() lets the static constructor build the registered instance with no arguments.
            PluginProvider.RegisterSmartAssistant(new TConcreteType());
        }
    }
}
