namespace ServiceStudio.View {

	/// <summary>
	/// Grid of a layout element (if it exists)
	/// </summary>
	public enum GridLayoutType {

		/// <summary>
		/// Fixed width grid
		/// </summary>
		Fixed,

		/// <summary>
		/// Grid with fluid width
		/// </summary>
		Fluid,

		/// <summary>
		/// Grid is not defined.
		/// </summary>
		None
	}
}
