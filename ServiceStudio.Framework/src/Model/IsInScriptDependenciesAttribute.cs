using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Marks a model class whose instances count among the script dependencies of the screen or block they are in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class IsInScriptDependenciesAttribute : Attribute
    {
    }
}
