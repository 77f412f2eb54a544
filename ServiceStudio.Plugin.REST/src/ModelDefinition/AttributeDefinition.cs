/*
 * Immutable description of one attribute in a model definition. It holds the name, description,
 * type, mandatory flag and default value, all set once by the constructor into readonly fields.
 */
using ServiceStudio.Plugin.REST.ModelDefinition.Types;
using System;

namespace ServiceStudio.Plugin.REST.ModelDefinition {
    public class AttributeDefinition {
        public readonly string Name;
        public readonly string Description;
        public readonly AbstractTypeDefinition Type;
        public readonly bool IsMandatory;
        public readonly string DefaultValue;

        public AttributeDefinition(string name, string description, bool isMandatory, AbstractTypeDefinition type, string defaultValue) {
            Name = name;
            Description = description;
            IsMandatory = isMandatory;
            Type = type;
            DefaultValue = defaultValue;
        }
    }
}
