using System;

namespace BridaNia.Model.Checker {
    /// <summary>
    /// Marks a model property as one of its class's collections for the model checker
    /// (ServiceStudio.Framework Model/ScriptFlows.Tutorial.Implementation.cs). Nothing reads it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public sealed class ModelCollectionAttribute : Attribute {
    }
}
