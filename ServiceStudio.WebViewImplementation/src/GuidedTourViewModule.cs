/*
 * Defines the guided tour module that the view and adapter forward to. It names the script file,
 * module and native object, lists seven events and two property values, and sends step loads to
 * the script through ExecutionEngine. CreateNativeObject hands the script a Properties object
 * whose methods raise this module's events, so the tour's buttons and links reach subscribed
 * handlers, and the request for built-in images is answered by one of them.
 */
using ReactViewControl;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
	/// <summary>
	/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
	/// </summary>
	public interface IGuidedTourViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IGuidedTourViewModule
	{
	}

	public class GuidedTourViewModule: ViewModuleContainer, IGuidedTourViewModuleReact
	{
		#region Events declarations

		public virtual IGuidedTourView View => GetViewAdapter("");

		private IGuidedTourView view;

		/// <summary>
		/// Caches the first adapter it builds; later calls ignore their viewName and return that
		/// one.
		/// </summary>
		internal IGuidedTourView GetViewAdapter(string viewName) => view ?? (view = new GuidedTourViewAdapter(this, viewName));

		public event GuidedTourViewGetAvailableBuiltInImagesPathsEventHandler GetAvailableBuiltInImagesPaths;
		public event GuidedTourViewNextButtonClickedEventHandler NextButtonClicked;
		public event GuidedTourViewPreviousButtonClickedEventHandler PreviousButtonClicked;
		public event GuidedTourViewCloseButtonClickedEventHandler CloseButtonClicked;
		public event GuidedTourViewLinkWithUrlClickedEventHandler LinkWithUrlClicked;
		public event GuidedTourViewLinkWithHelpIdClickedEventHandler LinkWithHelpIdClicked;
		public event GuidedTourViewLinkWithActionClickedEventHandler LinkWithActionClicked;

		#endregion
		#region Properties

		/// <summary>
		/// Plain auto-properties; a new value reaches the script only when PropertiesValues is read
		/// again.
		/// </summary>
		public bool IsPreviousButtonVisible { get; set; }

		public double TotalSteps { get; set; }

		#endregion
		#region Methods

		public void LoadStepView(string stepViewName, double stepNumber, string[] substepViewNames, double substepNumber, bool disableManualAdvance)
		{
			// The arguments are handed to the engine in the same order as the parameters, after
			// the script method name.
			ExecutionEngine.ExecuteMethod(this, "loadStepView", stepViewName, stepNumber, substepViewNames, substepNumber, disableManualAdvance);
		}

		#endregion

		#region ViewModule implementation

		protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/GuidedTour.view.js";

		protected override string NativeObjectName => "GuidedTour";

		protected override string ModuleName => "GuidedTour.view";

		protected override object CreateNativeObject() => new Properties(this);

		/// <summary>
		/// Each name is the camel case form of an IProperties method, in the interface's order.
		/// </summary>
		protected override string[] Events => new[]
		{
			"getAvailableBuiltInImagesPaths", 
			"nextButtonClicked", 
			"previousButtonClicked", 
			"closeButtonClicked", 
			"linkWithUrlClicked", 
			"linkWithHelpIdClicked", 
			"linkWithActionClicked", 
		};

		/// <summary>
		/// Built anew on each read, so it holds the values current at that time.
		/// </summary>
		protected override KeyValuePair<string, object>[] PropertiesValues => new []
		{
			new KeyValuePair<string, object>("isPreviousButtonVisible", IsPreviousButtonVisible), 
			new KeyValuePair<string, object>("totalSteps", TotalSteps), 
		};

		#endregion

		#region Events handlers proxy implementation

		#nullable disable

		internal interface IProperties
		{
			BuiltInImage[] GetAvailableBuiltInImagesPaths();

			void NextButtonClicked();

			void PreviousButtonClicked();

			void CloseButtonClicked();

			void LinkWithUrlClicked(string url);

			void LinkWithHelpIdClicked(double helpID, bool openInBrowser);

			void LinkWithActionClicked(LinkActionOption action);
		}

		private class Properties : IProperties
		{
			protected GuidedTourViewModule Owner { get; }

			public Properties(GuidedTourViewModule owner)
			{
				Owner = owner;
			}

			/// <summary>
			/// With several handlers the last one's array is returned; with none the script gets
			/// null.
			/// </summary>
			public BuiltInImage[] GetAvailableBuiltInImagesPaths() => Owner.GetAvailableBuiltInImagesPaths?.Invoke() ?? null;

			/// <summary>
			/// With no subscriber the click is dropped.
			/// </summary>
			public void NextButtonClicked() => Owner.NextButtonClicked?.Invoke();

			public void PreviousButtonClicked() => Owner.PreviousButtonClicked?.Invoke();

			public void CloseButtonClicked() => Owner.CloseButtonClicked?.Invoke();

			public void LinkWithUrlClicked(string url) => Owner.LinkWithUrlClicked?.Invoke(url);

			/// <summary>
			/// The help ID arrives as a double, and both arguments reach handlers unchanged.
			/// </summary>
			public void LinkWithHelpIdClicked(double helpID, bool openInBrowser) => Owner.LinkWithHelpIdClicked?.Invoke(helpID, openInBrowser);

			public void LinkWithActionClicked(LinkActionOption action) => Owner.LinkWithActionClicked?.Invoke(action);
		}

		#nullable restore

		#endregion
	}
}
