using System;

namespace ServiceStudio.View {

	/// <summary>
	/// Represents the abstraction of the running application.
	/// </summary>
	public interface IApplication {

		/// <summary>
		/// Occurs when the application is requested to shut down.
		/// </summary>
		event Action ShutdownRequested;

		/// <summary>
		/// Occurs when the about information is requested.
		/// </summary>
		event Action AboutRequested;

		/// <summary>
		/// Occurs when the preferences are requested.
		/// </summary>
		event Action PreferencesRequested;
	}
}
