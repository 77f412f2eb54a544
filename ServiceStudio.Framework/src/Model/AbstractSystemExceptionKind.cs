/*
 * Marks system exception kinds as storing no text resources and names them for documentation, and
 * gives each concrete kind type a static Instance.
 */
namespace ServiceStudio.Model
{
    public abstract class AbstractSystemExceptionKind : AbstractExceptionKind
    {
        public override bool StoresTextResources => false;
        public override string DocName => "SystemException";
    }

    public abstract class AbstractSystemExceptionKind<ConcreteKindType> : AbstractSystemExceptionKind where ConcreteKindType : AbstractSystemExceptionKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractSystemExceptionKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
