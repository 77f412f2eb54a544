using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// The setter the model generator writes for a property.
    /// </summary>
    public enum SetterKind
    {
        None,
        Public,
        Private,
        /// <summary>
        /// A private setter that goes through the property's Set method.
        /// </summary>
        PrivateIndirect
    }

    /// <summary>
    /// How a property of a widget is written and read in the model's text syntax and what the generator writes for
    /// it (Model/ReferenceComboBox.cs).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, Inherited = false)]
    public sealed class PropertySyntaxAttribute : Attribute
    {
        public string Name { get; set; }
        public string[] Aliases { get; set; }
        public string Description { get; set; }
        public object DefaultValue { get; set; }
        public bool ConvertEmptyStringToNull { get; set; }
        public bool GenerateDescriptor { get; set; }
        public bool GenerateGetter { get; set; } = true;
        public SetterKind GenerateSetter { get; set; }
    }

    /// <summary>
    /// How a widget class is written in the model's text syntax (Model/ReferenceComboBox.cs): whether it takes a
    /// selector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModelObjectSyntaxAttribute : Attribute
    {
        public bool HasSelector { get; set; }
    }
}
