/*
 * Represents one member of an anonymous structure, whose data type is restricted to named record
 * types such as entities and structures. Its constructor sets DataType through the base setter, so
 * ValidateType runs and an unsupported type throws InvalidOperationException before the attribute
 * is used.
 */
using System;
using System.Xml.Linq;
using BridaNia.Model.Extensions;

namespace BridaNia.Model.Implementation.Extensions.ModelAPI.V1 {
    internal class AnonymousStructureAttribute : Attribute {

        public AnonymousStructureAttribute(AnonymousStructure parent, string name, IKey key, IType type) : base(parent, name, key) {
            DataType = type;
        }

        protected override Type ValidateType(IType type) {
            if (!(type is NamedRecordType)) {
                throw new System.InvalidOperationException($"{type} is not a valid type for an anonymous structure attribute. Only Entities and Structures can be used.");
            }
            return (Type) type;
        }

        public override string ToString() => $"AnonymousStructureAttribute {Name}";

        protected override string TagName => throw new NotImplementedException();

        public override ExtensionCollectionIndex CollectionIndex => ExtensionCollectionIndex.EntitiesAttributes;
    }
}
