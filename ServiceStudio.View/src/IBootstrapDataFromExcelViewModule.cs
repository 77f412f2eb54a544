using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of a Bootstrap data from excel module.
	/// </summary>
	public interface IBootstrapDataFromExcelViewModule {

		/// <summary>
		/// Gets the associated Bootstrap data from excel view.
		/// </summary>
		/// <value>The Bootstrap data from excel view.</value>
		IBootstrapDataFromExcelView View { get; }

		/// <summary>
		/// Raised once when the view is built, to fetch the initial import data.
		/// </summary>
		event BootstrapDataFromExcelViewGetInitialBootstrapDataInfoEventHandler GetInitialBootstrapDataInfo;
	}
}
