/*
 * Standalone empty interface; its only effect is to tag implementing types.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithCustomRebind
    {
    }
}
