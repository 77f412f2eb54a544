using System;

namespace ServiceStudio.DataStructures
{
    /// <summary>
    /// The kind of merge a model class (and its scope cache and entries) allows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class AllowedMergeAttribute : Attribute
    {
        public enum MergeOptions
        {
            /// <summary>Merged as part of its owner (inside the module), not on its own.</summary>
            InternalMerge
        }

        public AllowedMergeAttribute(MergeOptions options)
        {
            Options = options;
        }

        public MergeOptions Options { get; }
    }
}
