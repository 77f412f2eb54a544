/*
 * Gives each concrete static record kind type a static Instance, made once through its
 * parameterless constructor when that type is first initialized.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractStaticRecordKind<ConcreteKindType> : AbstractStaticRecordKind where ConcreteKindType : AbstractStaticRecordKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractStaticRecordKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
