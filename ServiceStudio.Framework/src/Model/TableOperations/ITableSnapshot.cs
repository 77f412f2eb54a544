using System.Collections.Generic;

namespace ServiceStudio.Model.TableOperations
{
    using static WebWidgets;

    public interface ITableSnapshot
    {
        /// <summary>
        /// True when the snapshot holds no content.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// The widget that now stands where the given cell stood when the snapshot was taken.
        /// </summary>
        AbstractCell GetPresentVersion(AbstractCell cellWhenSnapshotWasTaken);
        IEnumerable<AbstractCell> GetPresentVersion(IEnumerable<AbstractCell> cellsWhenSnapshotWasTaken);

        /// <summary>
        /// The present widgets of all the cells in the snapshot.
        /// </summary>
        IEnumerable<AbstractCell> GetPresentVersion();
    }
}
