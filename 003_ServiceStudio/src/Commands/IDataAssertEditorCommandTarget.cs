namespace ServiceStudio.Commands
{
    /// <summary>
    /// UpdateExpectedRecords is meant to be called when CanUpdateExpectedRecords is true.
    /// </summary>
    public interface IDataAssertEditorCommandTarget : ICommandTarget
    {
        bool CanUpdateExpectedRecords { get; }
        void UpdateExpectedRecords();
    }
}
