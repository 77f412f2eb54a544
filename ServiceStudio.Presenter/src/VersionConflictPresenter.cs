/*
 * Supplies a version conflict view with the upload user, upload date, application name and a
 * message type, handing them over when the view asks through its GetVersionConflictInfo event. The
 * values are fixed at construction.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;
using ServiceStudio.View;

internal sealed class VersionConflictPresenter : VersionConflictBase, IBasePresenter
{
    private readonly string lastUploadedDateTimeStr;
    private readonly string username;
    private readonly string appName;
    private readonly VersionConflictMessageType messageType;
    private readonly string id;

    public VersionConflictPresenter(string dialogId, string userLabel, string uploadedDate, string applicationName, IVersionConflictView view, bool isConflict = true, bool hasMergeUndo = false)
    {
        id = dialogId;
        username = userLabel;
        lastUploadedDateTimeStr = uploadedDate;
        appName = applicationName;
        messageType = GetDialogMessageType(isConflict, hasMergeUndo);

        // The handler is attached before Load so it is in place if the view requests info while
        // loading.
        view.GetVersionConflictInfo += GetVersionConflictInfo;
        view.Load();
    }

    public string Id => id;

    private VersionConflictInfo GetVersionConflictInfo()
    {
        return new VersionConflictInfo()
        {
            userLabel = username,
            uploadedDate = lastUploadedDateTimeStr,
            appName = appName,
            messageType = messageType
        };
    }

    /// <summary>
    /// Maps the two flags to four message types, e.g. a conflict with no merge undo gives
    /// ConflictsAndUnpublishMerge, and no conflict with a merge undo gives
    /// OverwrittenUnpublishMerge.
    /// </summary>
    private static VersionConflictMessageType GetDialogMessageType(bool isConflict,  bool hasMergeUndo)
    {
        if(isConflict)
        {
            if(!hasMergeUndo)
                return VersionConflictMessageType.ConflictsAndUnpublishMerge;

            return VersionConflictMessageType.UnpublishMergeNothing;
        }
        else
        {
            if (!hasMergeUndo)
                return VersionConflictMessageType.Overwritten;

            return VersionConflictMessageType.OverwrittenUnpublishMerge;
        }
    }
}
