using System;

namespace ServiceStudio.Properties
{
    /// <summary>
    /// Marks an enum value whose label is shown to the user, in the user's language.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Enum)]
    public sealed class LocalizableForUserAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the resource string that holds a value's label: Key in the resources of ResourcesType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Enum)]
    public sealed class ResourcesKeyAttribute : Attribute
    {
        public ResourcesKeyAttribute(string key, Type resourcesType)
        {
            Key = key;
            ResourcesType = resourcesType;
        }

        public string Key { get; }

        public Type ResourcesType { get; }
    }
}
