/*
 * Handler signature for a change in the EULA read state, passing acceptance.
 */
namespace ServiceStudio.View {
	public delegate void EulaViewIsLicenseReadChangedEventHandler(bool isAccepted);
}
