using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Editors
{
    /// <summary>
    /// Base class to implement an editor.
    /// </summary>
    /// <typeparam name="TReturnType">The type of the structure with the data to be returned.</typeparam>
    /// <typeparam name="TContext">The context of the editor.</typeparam>
    public abstract class Editor<TReturnType, TContext> : Editor where TContext : class
    {
        /// <summary>
        /// Opens a dialog and executes the given command on the second call.
        /// The second call is made when the user closes the dialog.
        /// </summary>
        /// <param name="workspace">The workspace for the command.</param>
        /// <param name="args">The structure with the data to return.</param>
        /// <param name="onClose">Executed when the user closes the dialog</param>
        /// <param name="shouldClose">if it is not null, used as delegate to check if the dialog should close or not after selecting an option</param>
        /// <param name="context">(Optional) The specific context to be used.</param>
        /// <returns>The command result.</returns>
        public abstract TReturnType ShowDialog(IWorkspace workspace, TReturnType args, System.Func<TReturnType, string> onClose, System.Func<TReturnType, bool> shouldClose = null, TContext context = null);

        /// <summary>
        /// Closes the editor dialog.
        /// </summary>
        public abstract void CloseDialog();

        /// <summary>
        /// The type of the structure to returned.
        /// </summary>
        public override System.Type ReturnType => typeof(TReturnType);
    }

    /// <summary>
    /// Base class to implement an editor.
    /// </summary>
    /// <typeparam name="ConcreteType">The type of the derived class.</typeparam>
    /// <typeparam name="TReturnType">The type of the structure with the data to be returned.</typeparam>
    /// <typeparam name="TContext">The context of the editor.</typeparam>
    public abstract class Editor<ConcreteType, TReturnType, TContext> : Editor<TReturnType, TContext> where ConcreteType : Editor<ConcreteType, TReturnType, TContext>, new() where TContext : class
    {
        /// <summary>
        /// The static constructor runs once per closed generic type, the first time that concrete
        /// editor type is touched, so registration happens lazily rather than at plugin load.
        /// </summary>
        static Editor()
        {
            // A fresh instance is built via the new() constraint and registered under TReturnType
            // and TContext; if two editors share those type arguments, which one wins depends on
            // PluginProvider.
            PluginProvider.RegisterEditor<TReturnType, TContext>(new ConcreteType());
        }
    }
}
