using System;

namespace ServiceStudio.ComponentModel {

    /// <summary>
    /// A property category of a model class's property grid: its name, caption and whether it starts expanded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class PropertyCategoryDefinitionAttribute : Attribute {

        public PropertyCategoryDefinitionAttribute(string name, string caption, bool defaultExpanded) {
            Name = name;
            Caption = caption;
            DefaultExpanded = defaultExpanded;
        }

        public string Name { get; }

        public string Caption { get; }

        public bool DefaultExpanded { get; }
    }

    /// <summary>
    /// A model type that may be pasted into the class that carries the attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class PasteSupportedTypesAttribute : Attribute {

        public PasteSupportedTypesAttribute(Type supportedType) {
            SupportedType = supportedType;
        }

        public Type SupportedType { get; }
    }
}
