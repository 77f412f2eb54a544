/*
 * Acts as a lazily created singleton update provider: it passes downloads to UpdatesService and
 * answers version queries with the caller's own version, revision raised by one.
 */
using System;
using SoldaVik.Security;

namespace SoldaVik.UpdatesService
{
	internal class UpdatesWithNewUpdaterService : IUpdatesServiceCommunicationsProvider
	{
		private static readonly Version DefaultVersion = new Version(0, 0, 0, 0);
		/// <summary>
		/// The instance is built on first Instance access, and Lazy's default mode makes that
		/// creation thread-safe.
		/// </summary>
		private static readonly Lazy<IUpdatesServiceCommunicationsProvider> instance = new Lazy<IUpdatesServiceCommunicationsProvider>(() => new UpdatesWithNewUpdaterService());
		public static IUpdatesServiceCommunicationsProvider Instance
		{
			get { return instance.Value; }
		}

		public void DownloadUpdate(UpdatesServiceParameters parameters, TimeSpan timeout, string url, string destination)
		{
			UpdatesService.Instance.DownloadUpdate(parameters, timeout, url, destination);
		}

		public LatestVersionInfo GetLatestVersion(UpdatesServiceParameters parameters, Func<CertificateValidationArgs, bool> validateCertificate, string baseAddressOverride = null)
		{
			// This throws on a null or malformed string. "1.2" leaves Build at -1, so the
			// four-part constructor below throws.
			var currentVersion = new Version(parameters.Version);
			if (currentVersion != DefaultVersion)
			{
				UpdatesService.Instance.GetLatestVersion(parameters, validateCertificate, baseAddressOverride);
			}
			return new LatestVersionInfo(new Version(currentVersion.Major, currentVersion.Minor, currentVersion.Build, currentVersion.Revision + 1), null, true, null);
		}
	}
}
