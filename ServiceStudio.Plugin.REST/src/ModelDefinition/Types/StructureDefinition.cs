/*
 * Defines a named structure type made of attributes kept in insertion order and exposed as an
 * enumerable; AddAttribute appends without checking for duplicates, and the type has no underlying
 * simple type.
 */
using System.Collections.Generic;

namespace ServiceStudio.Plugin.REST.ModelDefinition.Types
{
    public class StructureDefinition : AbstractTypeDefinition
    {

        private readonly List<AttributeDefinition> attributes = new List<AttributeDefinition>();
        public IEnumerable<AttributeDefinition> Attributes => attributes;

        public StructureDefinition(string name, string description) : base(name, description) { }

        public void AddAttribute(AttributeDefinition attributeDefinition)
        {
            attributes.Add(attributeDefinition);
        }

        public override SimpleType? UnderlyingSimpleType => null;

        public override string ToString()
        {
            return "StructureDefinition: " + Name;
        }
    }
}
