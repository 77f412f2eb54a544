using System;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Names the serialized member that a storage field holds and whether it may be written in its simple form
    /// (Model/Input.cs).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = false)]
    public sealed class SerializationClassMemberAttribute : Attribute
    {
        public SerializationClassMemberAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public bool MayBeSimple { get; set; }
    }
}
