
namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Static Record objects
    /// </summary>
    public sealed class MetaStaticRecordHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler<MetaStaticRecordHandler, MetaStaticRecord> {}
}
