namespace ServiceStudio.View {

	/// <summary>
	/// Possible errors states
	/// </summary>
	public enum ErrorState {

		/// <summary>
		/// No errors are found.
		/// </summary>
		Ok = 0,

		/// <summary>
		/// Warnings were detected.
		/// </summary>
		Warning = 1,

		/// <summary>
		/// One or more errors were found.
		/// </summary>
		Error = 2
	}
}
