using ServiceStudio.Undo;
using System.Collections;
using System.Collections.Generic;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Diagnostics.CodeAnalysis;

using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Extension method to get dependencies for script objects
    /// </summary>
    public static partial class ObjectWithScriptDependenciesExtensions
    {
        /// <summary>
        /// Returns the script dependencies for a given script
        /// </summary>
        /// <param name="objectWithScriptDependencies">Parent Node</param>
        /// <param name="script">Script to get the dependencies</param>
        /// <returns>Script dependencies whose dependency is the given script</returns>
        public static IEnumerable<AbstractScriptDependency> GetScriptDependencies(this IObjectWithScriptDependencies objectWithScriptDependencies, IObject script)
        {
            // The sequence is lazy, so ScriptDependencies is read only when the caller enumerates
            // it.
            foreach (AbstractScriptDependency scriptDependency in objectWithScriptDependencies.ScriptDependencies)
            {
                // This is a reference comparison, so only dependencies that point to this exact
                // script instance match. It yields nothing when none match.
                if (scriptDependency.Dependency == script)
                {
                    yield return scriptDependency;
                }
            }
        }
    }

}
