using System;

namespace ServiceStudio.Common.Observability
{
	/// <summary>
	/// Elapsed time is expected to exclude paused intervals.
	/// </summary>
	public interface IMetricsStopWatch
	{
		#region ProcessOperations
		// Start watch
		void Start();

		// Pause watch
		void Pause();

		// Resume watch
		void Resume();

		// Stop watch
		void Stop();
		#endregion

		#region AccessData

		// Get Elapsed time
		TimeSpan GetElapsedTime();

		#endregion
	}
}
