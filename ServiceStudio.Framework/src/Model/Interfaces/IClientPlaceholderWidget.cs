/*
 * Combines IObject, IArgumentParameter and IPlaceholderWidget without adding any members.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IClientPlaceholderWidget : IObject, IArgumentParameter, IPlaceholderWidget
    {
    }
}
