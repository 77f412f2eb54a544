using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Waiting is the running state; Error, Cancelled and Done are all terminal.
	/// </summary>
	public enum FindConsumersState {
		Waiting,
		Error,
		Cancelled,
		Done,
		// chosen: the tree holds no value for this
		Preparing
	}
}
