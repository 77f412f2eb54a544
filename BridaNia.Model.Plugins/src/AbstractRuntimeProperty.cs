/*
 * Immutable runtime property with a name, a TypeKind, a read-only flag and an optional
 * AbstractProperty it depends on. The short constructor makes it writable with no dependency.
 */
using System;

namespace BridaNia.Model.Plugins
{
    public abstract class AbstractRuntimeProperty
    {
        public readonly string Name;
        public readonly TypeKind Type;
        public readonly AbstractProperty DependsOnProperty;
        public readonly bool IsReadOnly;

        public AbstractRuntimeProperty(string name, TypeKind type) : this(name, false, type, null) { }

        public AbstractRuntimeProperty(string name, bool isReadOnly, TypeKind type, AbstractProperty dependsOnProperty)
        {
            this.Name = name;
            this.Type = type;
            this.IsReadOnly = isReadOnly;
            this.DependsOnProperty = dependsOnProperty;
        }
    }
}
