using System;

namespace BridaNia.Internal.Db
{
    /// <summary>
    /// Tags a generated metadata field with the id of its metamodel database object
    /// (Nodes.AdvancedQuery).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectIDAttribute : Attribute
    {
        public ObjectIDAttribute(ushort id)
        {
            Id = id;
        }

        public ushort Id { get; }
    }
}
