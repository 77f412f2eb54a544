using System;

namespace BridaNia.Model.Checker {
    /// <summary>
    /// Marks a model class for the model checker with its name and software unit class
    /// (ServiceStudio.Framework Model/WebWidgets.Gpt.cs); the optional flag is the third argument the generator writes on
    /// some classes (ReferencePlaceholder). Nothing reads it at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModelClassAttribute : Attribute {
        public ModelClassAttribute(string name, object softwareUnitClass, bool flag = false) {
            Name = name;
            SoftwareUnitClass = softwareUnitClass;
            Flag = flag;
        }

        public string Name { get; }
        public object SoftwareUnitClass { get; }
        public bool Flag { get; }
    }
}
