namespace BridaNia.Model.Implementation.Enumerations {
	/// <summary>
	/// Declaration order sets values: No is 0, so default is No.
	/// </summary>
	public enum Interoperability {
		No,
		Yes,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		Enabled = 2,
		ExtensionPoint = 3,
	}
}
