using ServiceStudio.Model;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// UpdateExpectedRecords is meant to be called when CanUpdateExpectedRecords is true.
    /// The selections are null when nothing is selected in the expected records grid.
    /// </summary>
    public interface IDataAssertEditorCommandTarget : ICommandTarget
    {
        bool CanUpdateExpectedRecords { get; }
        void UpdateExpectedRecords();
        TestNodes.DataAssert DataAssert { get; }
        ExpectedRecord SelectedExpectedRecord { get; }
        ExpectedRecordAttributeValue SelectedExpectedRecordAttributeValue { get; }
    }
}
