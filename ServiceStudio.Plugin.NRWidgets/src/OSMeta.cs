using System;

// The designer metadata that the widget interfaces of this plugin carry (OSMeta.Designer, OSMeta.Builder,
// OSMeta.ContainerConstraint): plain attributes that hold what they are given, for whoever reads the
// interfaces' metadata.
namespace OSMeta
{
    /// <summary>
    /// Names the designer entry of a widget interface or member, with its icon and defaults.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true)]
    public sealed class DesignerAttribute : Attribute
    {
        public DesignerAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string IconName { get; set; }
        public Type GetIconImage { get; set; }
        public Type GetPropertyImage { get; set; }
        public string GetPropertyImageName { get; set; }
        public bool IsDefaultProperty { get; set; }
        public bool IsFrequentUsedEvent { get; set; }
        public bool SmartWidget { get; set; } = true;
        public string AdvisedProperty { get; set; }
        public string DefaultValue { get; set; }
        public Type TypeConverter { get; set; }
    }

    /// <summary>
    /// Names the type that builds instances of the widget interface it is put on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class BuilderAttribute : Attribute
    {
        public BuilderAttribute(Type builderType)
        {
            BuilderType = builderType;
        }

        public Type BuilderType { get; }
    }

    /// <summary>
    /// Lists the widget types that may be placed inside the widget it is put on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class ContainerConstraintAttribute : Attribute
    {
        public ContainerConstraintAttribute(params Type[] allowedTypes)
        {
            AllowedTypes = allowedTypes;
        }

        public Type[] AllowedTypes { get; }
    }
}
