/*
 * Turns off scripting metadata for tutorial widget kinds, and gives each concrete tutorial widget
 * kind type its own static Instance, created on first use.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractTutorialWidgetKind : AbstractNonReferenceWidgetKind
    {
        public override bool GenerateScriptingMetadata => false;
    }

    public abstract class AbstractTutorialWidgetKind<ConcreteKindType> : AbstractTutorialWidgetKind where ConcreteKindType : AbstractTutorialWidgetKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractTutorialWidgetKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
