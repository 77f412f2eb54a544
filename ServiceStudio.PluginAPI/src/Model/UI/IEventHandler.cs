namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// The handler of one widget event, with the arguments passed to its target.
    /// </summary>
    public interface IEventHandler : IModelObject
    {
        /// <summary>
        /// The name of the event this handler answers.
        /// </summary>
        string Name { get; }

        IEventHandlerTarget Target { get; set; }

        IExpression GetArgument(string name);

        void SetArgument(string name, string value);
    }
}
