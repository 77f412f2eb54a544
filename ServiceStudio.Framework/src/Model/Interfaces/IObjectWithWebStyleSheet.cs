/*
 * An IObject exposing a read-only StyleSheet property of type AbstractStyleSheet.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithWebStyleSheet : IObject
    {
        AbstractStyleSheet StyleSheet { get; }
    }
}
