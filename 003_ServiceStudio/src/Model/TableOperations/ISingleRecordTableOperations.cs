namespace ServiceStudio.Model.TableOperations
{
    public interface ISingleRecordTableOperations : ITableOperations
    {
        /// <summary>
        /// Rebuilds the layout of a table with a single record and then normalizes the table.
        /// </summary>
        void RebuildTableLayoutAndNormalizeTable();
    }
}
