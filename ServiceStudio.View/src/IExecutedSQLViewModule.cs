/*
 * Declares the contract for a view of executed SQL. A single query event, GetExecutedSQLInfo,
 * pairs with the UpdateExecutedSQLInfo command.
 */
namespace ServiceStudio.View
{
    public interface IExecutedSQLViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IExecutedSQLView View { get; }
        
        event ExecutedSQLViewGetExecutedSQLInfoEventHandler GetExecutedSQLInfo;

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void UpdateExecutedSQLInfo();
    }
}
