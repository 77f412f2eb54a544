/*
 * Carries a property's name, read-only flag and type kind as a plain mutable value struct, set all
 * at once by its constructor.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Scope
{
    struct ConstantRuntimePropertyDescriptor
    {
        public string Name;
        public bool IsReadOnly;
        public TypeKind TypeKind;

        public ConstantRuntimePropertyDescriptor(string name, bool isReadOnly, TypeKind typeKind)
        {
            Name = name;
            IsReadOnly = isReadOnly;
            TypeKind = typeKind;
        }
    }
}
