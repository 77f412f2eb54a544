using System;

namespace ServiceStudio.Model
{
    [Flags]
    public enum NullabilityReferencesUsage
    {
        None = 0,
        CanProduceNull = 1,
        ReadOnly = 2
    }

    /// <summary>
    /// Says of a member that returns references whether it may return null and whether what it returns is read-only
    /// (Model/WebBlock.ChildCollections.cs).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false)]
    public sealed class ReferencesNullabilityAttribute : Attribute
    {
        public ReferencesNullabilityAttribute(NullabilityReferencesUsage usage)
        {
            Usage = usage;
        }

        public NullabilityReferencesUsage Usage { get; }
    }
}
