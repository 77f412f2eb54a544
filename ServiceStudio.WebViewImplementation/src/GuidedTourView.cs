/*
 * Puts the guided tour module inside a React view and exposes its events, two properties and one
 * method. Every member forwards to MainModule, so the seven event accessors store handlers on that
 * module and the property setters change the module's stored values. Step changes reach the script
 * only through LoadStepView, which the module passes to ExecutionEngine with all five arguments.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	public class GuidedTourView : ExtendedReactView, IGuidedTourViewModule
	{
		public IGuidedTourView View => view ?? (view = new GuidedTourViewAdapter(this));
		private IGuidedTourView view;

		public GuidedTourView() : base(new GuidedTourViewModule()) {}

		/// <summary>
		/// The cast matches the module type the constructor passes to the base.
		/// </summary>
		protected new GuidedTourViewModule MainModule => (GuidedTourViewModule) base.MainModule;

		public event GuidedTourViewGetAvailableBuiltInImagesPathsEventHandler GetAvailableBuiltInImagesPaths
		{
			add => MainModule.GetAvailableBuiltInImagesPaths += value;
			remove => MainModule.GetAvailableBuiltInImagesPaths -= value;
		}

		public event GuidedTourViewNextButtonClickedEventHandler NextButtonClicked
		{
			add => MainModule.NextButtonClicked += value;
			remove => MainModule.NextButtonClicked -= value;
		}

		public event GuidedTourViewPreviousButtonClickedEventHandler PreviousButtonClicked
		{
			add => MainModule.PreviousButtonClicked += value;
			remove => MainModule.PreviousButtonClicked -= value;
		}

		public event GuidedTourViewCloseButtonClickedEventHandler CloseButtonClicked
		{
			add => MainModule.CloseButtonClicked += value;
			remove => MainModule.CloseButtonClicked -= value;
		}

		public event GuidedTourViewLinkWithUrlClickedEventHandler LinkWithUrlClicked
		{
			add => MainModule.LinkWithUrlClicked += value;
			remove => MainModule.LinkWithUrlClicked -= value;
		}

		public event GuidedTourViewLinkWithHelpIdClickedEventHandler LinkWithHelpIdClicked
		{
			add => MainModule.LinkWithHelpIdClicked += value;
			remove => MainModule.LinkWithHelpIdClicked -= value;
		}

		public event GuidedTourViewLinkWithActionClickedEventHandler LinkWithActionClicked
		{
			add => MainModule.LinkWithActionClicked += value;
			remove => MainModule.LinkWithActionClicked -= value;
		}

		public bool IsPreviousButtonVisible { get => MainModule.IsPreviousButtonVisible; set => MainModule.IsPreviousButtonVisible = value; }

		/// <summary>
		/// Stored on the module as a double and reported to the script under the name totalSteps.
		/// </summary>
		public double TotalSteps { get => MainModule.TotalSteps; set => MainModule.TotalSteps = value; }

		/// <summary>
		/// Step and substep numbers are doubles; the substep view names go through as one array.
		/// </summary>
		public void LoadStepView(string stepViewName, double stepNumber, string[] substepViewNames, double substepNumber, bool disableManualAdvance) => MainModule.LoadStepView(stepViewName, stepNumber, substepViewNames, substepNumber, disableManualAdvance);
	}
}
