/*
 * Empty standalone interface; it has no base interface and declares no members.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IGlobalExecuteActionClientSideTarget
    {
    }
}
