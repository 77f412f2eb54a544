/*
 * Empty interface without a base type; implementers only gain the tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithJsModule
    {
    }
}
