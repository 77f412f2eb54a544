/*
 * Static record names must be unique among records of the same type under their parent.
 */
namespace ServiceStudio.Model.NameClashing {
    public sealed class StaticRecordHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler<StaticRecordHandler, StaticRecord> {
    }
}
