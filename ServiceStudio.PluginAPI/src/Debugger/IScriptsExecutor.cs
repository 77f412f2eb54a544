namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// Runs script in the attached browser. Both methods need a live browser connection, and
    /// Evaluate converts the script result to T.
    /// </summary>
    public interface IScriptsExecutor
    {
        /// <summary>
        /// Execute a script within the currently attached browser.
        /// </summary>
        /// <param name="script">Script to execute inside the browser.</param>
        public void Execute(string script);

        /// <summary>
        /// Execute a script within the currently attached browser and 
        /// get the return value.
        /// </summary>
        /// <typeparam name="T">Expected type to return.</typeparam>
        /// <param name="script">Script to execute inside the browser.</param>
        /// <returns></returns>
        public T Evaluate<T>(string script);
    }
}
