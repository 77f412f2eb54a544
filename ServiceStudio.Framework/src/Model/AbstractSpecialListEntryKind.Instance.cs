/*
 * Gives each concrete special list entry kind type one static Instance, created by its
 * parameterless constructor when that closed generic type is first initialized.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractSpecialListEntryKind<ConcreteKindType> : AbstractSpecialListEntryKind where ConcreteKindType : AbstractSpecialListEntryKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractSpecialListEntryKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
