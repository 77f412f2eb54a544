/*
 * Standalone empty interface with no members for implementers to supply.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithServerSideController
    {
    }
}
