/*
 * Gives each concrete web reference external data kind type a static Instance, created once by its
 * parameterless constructor when that closed type is first initialized.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractWebReferenceExternalDataKind<ConcreteKindType> : AbstractWebReferenceExternalDataKind where ConcreteKindType : AbstractWebReferenceExternalDataKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractWebReferenceExternalDataKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
