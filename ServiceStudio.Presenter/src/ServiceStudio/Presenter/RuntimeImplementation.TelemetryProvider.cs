/*
 * Supplies the runtime's telemetry configuration from user settings, the applied theme and runtime
 * state, reading them again on each property access.
 */
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System.Runtime.InteropServices;

namespace ServiceStudio.Presenter
{
	public partial class RuntimeImplementation : Runtime
	{
		public partial class TelemetryProvider : ITelemetryProvider
		{
			/// <summary>
			/// Telemetry is off during unit test runs or when the user has disabled communications.
			/// </summary>
			public bool IsTelemetryEnabled => !Instance.RunningUnitTests && !Settings.Instance.DisabledCommunications;
			/// <summary>
			/// Requires Instance to be a RuntimeImplementation, or the cast throws.
			/// </summary>
			public bool DebugModeDenied => ((RuntimeImplementation)Instance).debugModeDenied;
			public string EndpointUrlOverride => null;

			public int? TelemetryMessagesBufferSize => null;

			/// <summary>
			/// A new object is built on every read, so it reflects the current settings.
			/// </summary>
			public ServiceStudio.Telemetry.UserSettings UserSettings => new()
			{
				AppliedTheme = ViewImplementationProvider.Instance.AppliedTheme.ToString(),
				RequestedTheme = Settings.Instance.ThemeColor.ToString(),
				AutoUpdateEnable = Settings.Instance.Global.AutoUpdateEnabled
			};

			public int MaxRetriesAllowed => 5;
			public int ExponentialBackoffSeedForRetrying => 500;

			private static bool IsWindowsServer()
			{
				// The platform check comes first, so the Win32 call runs only on Windows.
				return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && ServiceStudio.Common.Win32.IsRunningOnServerMachine();
			}
		}
	}
}
