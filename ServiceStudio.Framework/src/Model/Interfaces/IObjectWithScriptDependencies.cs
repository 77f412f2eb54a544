namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Element that groups script dependencies under a name and may refuse new ones.
    /// </summary>
    public interface IObjectWithScriptDependencies : IObject
    {
        System.Collections.Generic.IEnumerable<AbstractScriptDependency> ScriptDependencies { get; }
        string ScriptDependenciesGroupName { get; }
        bool CanHaveNewDependencies { get; }
        /// <summary>
        /// Adds a new, empty script dependency to this element and returns it.
        /// </summary>
        AbstractScriptDependency AddNewDependency();
    }
}
