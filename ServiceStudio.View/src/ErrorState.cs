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
		Error = 2,
		// chosen: the tree holds no value for this
		Information = 3,
		NoErrorOrWarning = 4,
		OutOfCapacity = 6,
		RunOutOfCapacity = 7
	}
}
