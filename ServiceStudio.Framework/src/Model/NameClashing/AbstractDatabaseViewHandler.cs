/*
 * Collects the names a database view must not take. These are the names of the non-anonymous
 * record types in its eSpace, and the names of the eSpace's own database views and its referenced
 * database views. The view itself is excluded from both sets.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractDatabaseViewHandler : AutoRegistryNameClashHandler<AbstractDatabaseViewHandler, AbstractDatabaseView, AbstractObject>
    {
		public override IEnumerable<string> GetNamesToNameClash(AbstractDatabaseView clashAgainst, AbstractObject parent)
        {
            ESpace esp = clashAgainst.OwnerESpace;

            // The view is also a record type here, so it is filtered out by reference together
            // with anonymous types. The query is lazy and runs only when the caller enumerates it.
            IEnumerable<string> recordTypes = esp.GetAllChildrenOfType<IRecordType>().
              Where(o => !(o is IAnonymousType) && o != clashAgainst).
              Select(o => o.AsAbstractObject.Name);

			// The eSpace's own views come first, then each reference's views. Concat keeps any
			// duplicate names.
			IEnumerable<AbstractDatabaseView> databaseViews =
                esp.DatabaseViews.Cast<AbstractDatabaseView>().Concat(
                    esp.References.SelectMany(r => r.ReferenceDatabaseViews).Cast<AbstractDatabaseView>());

			IEnumerable<string> views = databaseViews.
                Where(v => v != clashAgainst).
                Select(v => v.Name);

            return recordTypes.Concat(views);
        }
    }
}
