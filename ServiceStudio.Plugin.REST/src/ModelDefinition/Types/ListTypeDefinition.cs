namespace ServiceStudio.Plugin.REST.ModelDefinition.Types
{
    /// <summary>
    /// ElementType is settable and may still be null after the two-argument constructor; callers
    /// that read ElementType.UnderlyingSimpleType would throw then.
    /// </summary>
    public class ListTypeDefinition : AbstractTypeDefinition
    {
        public AbstractTypeDefinition ElementType { get; set; }

        public ListTypeDefinition(string name, string description, AbstractTypeDefinition type) : this(name, description)
        {
            ElementType = type;
        }

        public ListTypeDefinition(string name, string description) : base(name, description) { }

        // remarks: This value might be different than the type of the type! For example, a EnumDefinition's type can be Text but the base underlying type is Integer
        public override SimpleType? UnderlyingSimpleType => null;
    }
}
