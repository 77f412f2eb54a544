using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Values are set explicitly, so reordering members keeps their numbers but adding one needs a
	/// new number.
	/// </summary>
	public enum EntityType {
		Local = 0,
		Static = 1,
		Database = 2,
		// chosen: the tree holds no value for this
		Default = 3
	}
}
