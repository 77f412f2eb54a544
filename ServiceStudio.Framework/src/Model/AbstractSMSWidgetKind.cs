/*
 * Gives SMS widget kinds a shared base that turns off scripting metadata, and a generic layer that
 * holds one ready-made instance per concrete kind type.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractSMSWidgetKind : AbstractNonReferenceWidgetKind
    {
        public override bool GenerateScriptingMetadata => false;
    }

    public abstract class AbstractSMSWidgetKind<ConcreteKindType> : AbstractSMSWidgetKind where ConcreteKindType : AbstractSMSWidgetKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractSMSWidgetKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
