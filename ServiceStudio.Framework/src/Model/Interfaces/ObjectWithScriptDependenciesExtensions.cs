/*
 * Looks up an object's own script dependencies that point to a given script and reports duplicates
 * among them. ValidateDuplicates walks ScriptDependencies and, for each dependency not yet seen
 * that has a non-null target, calls FindScriptWithoutRecursion to get every dependency on the same
 * script. It sends one VerifyMessage for each extra dependency.
 */
using ServiceStudio.Verify;
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class ObjectWithScriptDependenciesExtensions
    {

        /// <summary>
        /// Gets the existing ScriptDependency objects to the provided script. This recursion is limited to this IObjectWithScriptDependencies, not sub-objects.
        /// Use property Dependency.AllReferringObjects(true).OfType<ScriptDependency>() to apply recursion as deep as needed.
        /// </summary>
        public static IEnumerable<AbstractScriptDependency> FindScriptWithoutRecursion(this IObjectWithScriptDependencies objectWithScriptDependencies, AbstractScript script)
        {
            foreach (var scriptDependency in objectWithScriptDependencies.ScriptDependencies)
            {
                if (scriptDependency.Dependency == script)
                {
                    yield return scriptDependency;
                }
            }
        }

        /// <summary>
        /// Validate that there are no duplicate script dependencies.
        /// </summary>
        public static void ValidateDuplicates(this IObjectWithScriptDependencies objectWithScriptDependencies, System.Action<VerifyMessage> addMessage)
        {
            // Holds the dependencies already reported or already used as the first of a group, so
            // each group of duplicates is reported once rather than once per member.
            HashSet<AbstractScriptDependency> processed = new HashSet<AbstractScriptDependency>();

            foreach (AbstractScriptDependency dep in objectWithScriptDependencies.ScriptDependencies)
            {
                if (dep.Dependency != null && processed.Add(dep))
                {
                    foreach (AbstractScriptDependency duplicateDep in objectWithScriptDependencies.FindScriptWithoutRecursion(dep.Dependency))
                    {
                        if (duplicateDep != dep)
                        {
                            // The message is attached to the duplicate, not to the first
                            // dependency. For example, three dependencies A, B and C on one script
                            // give messages on B and C; adding B and C to processed keeps them
                            // from starting the same report again.
                            var currentMessage = new VerifyMessage(duplicateDep, AbstractScriptDependency.DependencyPropertyDescriptor, VerifyMessageId.InvalidDuplicatedScript,
                                objectWithScriptDependencies.AsAbstractObject.DisplayName, dep.Dependency.DisplayName);
                            addMessage(currentMessage);

                            processed.Add(duplicateDep);
                        }
                    }
                }
            }
        }

    }
}
