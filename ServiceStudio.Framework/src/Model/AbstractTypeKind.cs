/*
 * Sets defaults for type kinds: they sit in the Data tab, are neither basic nor weakly typed, have
 * no boxing structure name, store no text resources and generate no scripting metadata. Each
 * concrete kind type also gets a static Instance.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractTypeKind : AbstractObjectKind
    {
        public override string ESpaceTreeTab => "Data";
        public virtual string BoxingStructureName => null;
        public virtual bool IsBasicType => false;
        public virtual bool IsWeaklyTyped => false;
        public override bool StoresTextResources => false;
        public override bool GenerateScriptingMetadata => false;
    }

    public abstract class AbstractTypeKind<ConcreteKindType> : AbstractTypeKind where ConcreteKindType : AbstractTypeKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;
        
        static AbstractTypeKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
