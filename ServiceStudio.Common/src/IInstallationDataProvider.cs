/*
 * Supplies an installer identifier string through a single call.
 */
namespace ServiceStudio.Common {
	public interface IInstallationDataProvider {
		string GetInstallerId();
	}
}
