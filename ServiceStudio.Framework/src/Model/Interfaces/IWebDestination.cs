/*
 * Extends IDestination without adding members, only narrowing the type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IWebDestination : IDestination
    {
    }
}
