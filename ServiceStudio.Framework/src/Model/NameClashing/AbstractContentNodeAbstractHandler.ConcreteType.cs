
/*
 * Self-typed base for name-clash handlers: ConcreteType is the derived handler itself and needs a
 * parameterless constructor.
 */
namespace ServiceStudio.Model.NameClashing;

public abstract class AbstractContentNodeAbstractHandler<
    ConcreteType
> : AutoRegistryNameClashHandler<ConcreteType>
where ConcreteType : AbstractContentNodeAbstractHandler<ConcreteType>, new()
{
    protected AbstractContentNodeAbstractHandler() : base()
    {
    }
    
}
