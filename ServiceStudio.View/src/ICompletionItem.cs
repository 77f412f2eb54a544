namespace ServiceStudio.View {

	/// <summary>
	/// Represents an item of a completion list.
	/// </summary>
	public interface ICompletionItem {

		/// <summary>
		/// Caption is the inserted text and Meta is the side label shown with it.
		/// </summary>
		string Caption { get; set; }

		string Meta { get; set; }
	}
}
