/*
 * Exposes a guided-tour view module through the IGuidedTourView contract by passing each event
 * subscription and property access straight to the underlying component. It can also host native
 * step views. AddStepView gives a step view and its substep views unique names, attaches each one
 * to the component as a named child view, and then asks the component to show the step under those
 * names. Each hosted view's layout updates become a delayed OnViewReady notification until that
 * view leaves the visual tree.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Layout;
using ReactViewControl;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class GuidedTourViewAdapter : ViewAdapter<IGuidedTourViewModuleReact>, IGuidedTourView
    {
        /// <summary>
        /// Supplies the numeric suffix for generated step names. It only ever increases, so each
        /// AddStepView call gets a fresh name, such as "stepView-0" and then "stepView-1", even
        /// while earlier steps are still attached.
        /// </summary>
        private long counter = 0;

        public GuidedTourViewAdapter(GuidedTourView view) : base(view)
        {
        }

        /// <summary>
        /// Wraps a module directly rather than a control. The optional viewName is handed to the
        /// base adapter.
        /// </summary>
        public GuidedTourViewAdapter(IGuidedTourViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public IGuidedTourView View => this;

        public event GuidedTourViewGetAvailableBuiltInImagesPathsEventHandler GetAvailableBuiltInImagesPaths
        {
            add => Component.GetAvailableBuiltInImagesPaths += value;
            remove => Component.GetAvailableBuiltInImagesPaths -= value;
        }

        public event GuidedTourViewNextButtonClickedEventHandler NextButtonClicked
        {
            add => Component.NextButtonClicked += value;
            remove => Component.NextButtonClicked -= value;
        }

        public event GuidedTourViewPreviousButtonClickedEventHandler PreviousButtonClicked
        {
            add => Component.PreviousButtonClicked += value;
            remove => Component.PreviousButtonClicked -= value;
        }

        public event GuidedTourViewCloseButtonClickedEventHandler CloseButtonClicked
        {
            add => Component.CloseButtonClicked += value;
            remove => Component.CloseButtonClicked -= value;
        }

        public event GuidedTourViewLinkWithUrlClickedEventHandler LinkWithUrlClicked
        {
            add => Component.LinkWithUrlClicked += value;
            remove => Component.LinkWithUrlClicked -= value;
        }

        public event GuidedTourViewLinkWithHelpIdClickedEventHandler LinkWithHelpIdClicked
        {
            add => Component.LinkWithHelpIdClicked += value;
            remove => Component.LinkWithHelpIdClicked -= value;
        }

        public event GuidedTourViewLinkWithActionClickedEventHandler LinkWithActionClicked
        {
            add => Component.LinkWithActionClicked += value;
            remove => Component.LinkWithActionClicked -= value;
        }
        
        public bool IsPreviousButtonVisible
        {
            get => Component.IsPreviousButtonVisible;
            set => Component.IsPreviousButtonVisible = value;
        }
        
        public double TotalSteps
        {
            get => Component.TotalSteps;
            set => Component.TotalSteps = value;
        }
        
        /// <summary>
        /// Unlike AddStepView, this attaches no child views. The names are passed to the component
        /// exactly as given.
        /// </summary>
        public void LoadStepView(string stepViewName, double stepNumber, string[] substepViewNames, double substepNumber, bool disableManualAdvance)
        {
            Component.LoadStepView(stepViewName, stepNumber, substepViewNames, substepNumber, disableManualAdvance);
        }

        /// <summary>
        /// Raised by OnLayoutUpdated once for every layout update of any hosted step or substep
        /// view, so a subscriber can receive it many times for a single step.
        /// </summary>
        public event Action OnViewReady;

        /// <summary>
        /// Example: with counter at 3 and two substeps, the step is named "stepView-3" and the
        /// substeps "stepView-3-substepView-0" and "stepView-3-substepView-1", and counter becomes
        /// 4. The counter also advances when stepView is null; the component still receives the
        /// name, but no child view is attached under it. A null substepViews produces an empty name
        /// array.
        /// </summary>
        public void AddStepView(IViewHost stepView, int stepNumber, System.Collections.Generic.IEnumerable<IViewHost> substepViews, int substepNumber, bool disableManualAdvance)
        {
            string stepViewName = "stepView-" + counter++;
            if (stepView != null)
            {
                SetupView(stepView, stepViewName);
            }

            var substepViewNames = new System.Collections.Generic.List<string>();
            if (substepViews != null)
            {
                // Copying to a list gives indexed access, so each substep name carries its
                // position and the names keep the same order as the views.
                var substepViewsList = System.Linq.Enumerable.ToList(substepViews);
                for (int i = 0; i < substepViewsList.Count; i++)
                {
                    var substepView = substepViewsList[i];
                    string substepViewName = stepViewName + "-substepView-" + i;
                    substepViewNames.Add(substepViewName);
                    SetupView(substepView, substepViewName);
                }
            }

            // The int step and substep numbers widen to double for the component call.
            Component.LoadStepView(stepViewName, stepNumber, substepViewNames.ToArray(), substepNumber, disableManualAdvance);
        }

        /// <summary>
        /// Wraps the view in a proxy module and registers it under its name before calling Load. It
        /// then hooks the host's LayoutUpdated to OnLayoutUpdated. The DetachedFromVisualTree
        /// handler removes that hook, so a detached view stops raising OnViewReady.
        /// </summary>
        private void SetupView(IViewHost stepView, string childViewName)
        {
            var viewModule = new ViewModuleProxy(stepView);
            Component.AddChildView(viewModule, childViewName);
            viewModule.Load();
            viewModule.Host.LayoutUpdated += OnLayoutUpdated;
            viewModule.Host.DetachedFromVisualTree += (sender, args) => viewModule.Host.LayoutUpdated -= OnLayoutUpdated;
        }

        private void OnLayoutUpdated(object sender, EventArgs args)
        {
            // OnViewReady fires from a continuation after a 10 ms delay, not inside the layout
            // pass. When there are no subscribers, the null-conditional call does nothing.
            Task.Delay(10).ContinueWith(t => OnViewReady?.Invoke());
        }

         /// <summary>
         /// Explicit implementation so the IWebView contract reports the base adapter's ViewName.
         /// </summary>
         string ServiceStudio.View.IWebView.ViewName => this.ViewName;
    }
}
