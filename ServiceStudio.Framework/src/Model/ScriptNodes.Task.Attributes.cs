using System;

namespace ServiceStudio.Model
{
    // Annotations that ScriptNodes.Task (ScriptNodes.Task.cs) puts on its Title and AutoAdvance properties; declared nowhere
    // else. They only carry the values written at the use site.

    /// <summary>The property takes part when two descriptors' values are compared.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class PropertyDescriptorComparableAttribute : Attribute
    {
    }

    /// <summary>Position of the property among the properties validated for its object (lower first).</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class PropertyDescriptorValidationOrderAttribute : Attribute
    {
        public PropertyDescriptorValidationOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }

    /// <summary>The property has a property descriptor of its own.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class PropertyDescriptorAttribute : Attribute
    {
    }

    /// <summary>Changes of the property are reported to trace observers.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class TraceObserverAttribute : Attribute
    {
    }

    /// <summary>The property's descriptor is nested in the descriptor of its owner.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class PropertyDescriptorNestedAttribute : Attribute
    {
    }

    /// <summary>Label shown for the property.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class LabelResourceAttribute : Attribute
    {
        public LabelResourceAttribute(string label)
        {
            Label = label;
        }

        public string Label { get; }
    }

    /// <summary>Description shown for the property.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DescriptionResourceAttribute : Attribute
    {
        public DescriptionResourceAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }
}
