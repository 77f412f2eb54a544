using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// How a persisted property is cloned and copied (Model/WebWidgets.AbstractReferenceFields.cs).
    /// </summary>
    [Flags]
    public enum PropertyFlags
    {
        None = 0,
        Cloned = 1,
        PropertyCollectionForReferenceModel = 2,
        Custom = 4
    }

    /// <summary>
    /// Which changes of a persisted collection count as modifications.
    /// </summary>
    public enum PropertyValueModificationTracking
    {
        All,
        /// <summary>
        /// Members for which the filter member (named in the attribute) is true are not tracked.
        /// </summary>
        IgnoreFilterMembers
    }

    /// <summary>
    /// Declares a storage field as a persisted property of the model object, with its flags and, optionally, how its
    /// modifications are tracked and the member that filters them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = false)]
    public sealed class PersistPropertyAttribute : Attribute
    {
        public PersistPropertyAttribute()
        {
        }

        public PersistPropertyAttribute(PropertyValueModificationTracking modificationTracking, string filterMember)
        {
            ModificationTracking = modificationTracking;
            FilterMember = filterMember;
        }

        public PropertyFlags Flags { get; set; }
        public PropertyValueModificationTracking ModificationTracking { get; }
        public string FilterMember { get; }
    }
}
