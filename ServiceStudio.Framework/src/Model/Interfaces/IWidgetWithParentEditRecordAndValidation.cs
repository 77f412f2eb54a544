/*
 * Empty standalone interface with no base and nothing to implement.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetWithParentEditRecordAndValidation
    {
    }
}
