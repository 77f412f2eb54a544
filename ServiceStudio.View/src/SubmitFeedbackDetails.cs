namespace ServiceStudio.View;

using System.Collections.Generic;
using System.Threading.Tasks;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;

/// <summary>
/// Submitter feedback base class
/// </summary>
public class SubmitFeedbackDetails {
	/// <summary>
	/// Gets the type of the feedback being submitted.
	/// </summary>
	public FeedbackType Type;

	/// <summary>
	/// Gets whether the user is the personal edition
	/// </summary>
	public bool IsPersonalEdition;

	/// <summary>
	/// Gets whether the user is in the free edition
	/// </summary>
	public bool? IsFreeEdition;

	/// <summary>
	/// Gets the Service Studio version
	/// </summary>
	public string Version;

	/// <summary>
	/// Gets the feedback description
	/// </summary>
	public string Description;

	/// <summary>
	/// Gets the feedback error description
	/// </summary>
	public string ErrorDescription;

	/// <summary>
	/// Gets the feedback comment
	/// </summary>
	public string Comment;

	/// <summary>
	/// Gets the email address
	/// </summary>
	public string Email;

	/// <summary>
	/// Gets a description for the first attachment
	/// </summary>
	public string Attach1Description;

	/// <summary>
	/// Gets a description for the second attachment
	/// </summary>
	public string Attach2Description;

	/// <summary>
	/// Gets whether to attach the clipboard content
	/// </summary>
	public bool AttachClipboard;

	/// <summary>
	/// Gets whether this is an error or critical error report
	/// </summary>
	public bool IsError { get { return Type.IsOneOf(FeedbackType.Error, FeedbackType.CriticalError); } }

	/// <summary>
	/// Gets the main top level presenter 
	/// </summary>
	public IBaseTopLevelPresenter MainTopLevelPresenter;

	/// <summary>
	/// Gets the screen of which a screenshot will be taken
	/// </summary>
	public IEnumerable<IBaseTopLevelPresenter> AffectedTopLevelPresenters;

	/// <summary>
	/// Runs on a separate thread and calculates the byte array of the bitmap image of each 
	/// affected screen that needs to be shared with the feedback.
	/// </summary>
	public Task<IEnumerable<Pair<string, byte[]>>> GetScreenshotsTask;

	/// <summary>
	/// The clipboard content at the moment of the Submit feedback window is triggered
	/// </summary>
	public byte[] ClipboardContent;

	/// <summary>
	/// Gets whether this is an issue report
	/// </summary>
	public bool IsIssueReport { get { return Type == FeedbackType.IssueReport; } }

	/// <summary>
	/// Crash and issue report description
	/// </summary>
	public string IssueDescription;

	/// <summary>
	/// Gets the crash and issue report dump of the failing thread 
	/// and the remaining ones (on non-critical ones)
	/// </summary>
	public string IssueFullErrorDump;

	/// <summary>
	/// Gets the crash and issue report dump of the failing thread 
	/// </summary>
	public string IssueErrorDump;

	/// <summary>
	/// Gets the ID of related telemetry event
	/// </summary>
	public System.Guid? RelatedEvent;
}
