/*
 * Module contract for the cross-platform about view: its view, settable product version and build
 * id strings, and a licenses-click event.
 */
using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	public interface IAboutCrossPlatformViewModule {

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <value>The view.</value>
		IAboutCrossPlatformView View { get; }

		event AboutCrossPlatformViewLicensesClickEventHandler LicensesClick;
		string ProductVersion { get; set; }
		string ProductBuildId { get; set; }
	}
}
