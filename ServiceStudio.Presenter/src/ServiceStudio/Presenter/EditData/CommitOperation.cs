/*
 * Commit scopes: everything, bulk insert, bulk delete, bulk update, or binary data updates.
 */
namespace ServiceStudio.Presenter.EditData
{
    public enum CommitOperation
    {
        ALL,
        INSERT_BULK,
        DELETE_BULK,
        UPDATE_BULK,
        UPDATE_BINARY_DATA
    }
}
