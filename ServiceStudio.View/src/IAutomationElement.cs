namespace ServiceStudio.View {
	/// <summary>
	/// Represents an identifiable element.
	/// </summary>
	public interface IAutomationElement {

		/// <summary>
		/// Unique id.
		/// </summary>
		string Id { get; }
	}
}
