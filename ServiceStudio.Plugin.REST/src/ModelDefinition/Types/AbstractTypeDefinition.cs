using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.REST.ModelDefinition.Types
{
    /// <summary>
    /// Base of every type node. Name and Description may be empty; simple types always pass "".
    /// </summary>
    public abstract class AbstractTypeDefinition
    {
        public readonly string Name;
        public readonly string Description;

        public AbstractTypeDefinition(string name, string description)
        {
            Name = name;
            Description = description;
        }
        /// <summary>
        /// What the underlying SimpleType is for this type.
        /// </summary>
        /// <remarks>
        /// This value might be different than the type of the type! For example, a EnumDefinition's
        /// type can be Text but the base underlying type is Integer
        /// </remarks>
        public abstract SimpleType? UnderlyingSimpleType { get; }
    }

    public class EnumDefinition : AbstractTypeDefinition
    {
        public readonly SimpleTypeDefinition BaseType;
        public readonly object[] Enums;

        public EnumDefinition(string name, string description, SimpleTypeDefinition type, object[] enums) : base(name, description)
        {
            BaseType = type;
            Enums = enums;
        }

        /// <summary>
        /// Throws if the enum was built with a null base type.
        /// </summary>
        public override SimpleType? UnderlyingSimpleType => BaseType.UnderlyingSimpleType;
    }
}
