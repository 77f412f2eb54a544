/*
 * A referable-by-name attribute exposing three types. AttributeName defaults to the object's Name
 * through a default interface member.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IDataSourceAttribute : IReferedByName
    {
        AbstractType Type { get; }
        AbstractType TypeForScope { get; }
        AbstractType AttributeType { get; }
        string AttributeName => AsAbstractObject.Name;
    }
}
