/*
 * Base for table commands limited to single-record tables: it fixes SingleRecordSupport to
 * OnlySingleRecords and seals that choice against subclasses.
 */
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Commands.ContentEditor
{
    public abstract class SingleRecordTableCommand<ConcreteCommandType> : TableCommand<ConcreteCommandType>
        where ConcreteCommandType : SingleRecordTableCommand<ConcreteCommandType>, new()
    {
        protected sealed override SingleRecordSupport SingleRecordSupport => SingleRecordSupport.OnlySingleRecords;
    }
}
