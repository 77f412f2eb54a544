/*
 * Exposes a settable ConcreteInputParameter of type IInputParameter and a read-only ConcreteObject
 * of type AbstractObject.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ISyntheticObject
    {
        IInputParameter ConcreteInputParameter { get; set; }
        AbstractObject ConcreteObject { get; }
    }
}
