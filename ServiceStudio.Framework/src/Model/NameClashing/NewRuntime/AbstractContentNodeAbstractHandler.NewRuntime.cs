
/*
 * Self-typed handler base in the NewRuntime namespace: each derived handler names itself as
 * ConcreteType, with a parameterless constructor.
 */
namespace ServiceStudio.Model.NameClashing.NewRuntime
{
    public abstract class AbstractContentNodeAbstractHandler<ConcreteType> : AutoRegistryNameClashHandler<ConcreteType>
        where ConcreteType : AbstractContentNodeAbstractHandler<ConcreteType>, new()
    {
        protected AbstractContentNodeAbstractHandler() : base()
        {
        }
    }
}
