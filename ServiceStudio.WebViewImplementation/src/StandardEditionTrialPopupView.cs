/*
 * Wraps StandardEditionTrialPopupViewModule as a standalone React view. It forwards the
 * LinkClicked event, the InitialTrialDaysRemaining value and Refresh calls to the module, so all
 * state lives on the module.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class StandardEditionTrialPopupView : ExtendedReactView, IStandardEditionTrialPopupViewModule
    {

        private IStandardEditionTrialPopupView view;
        public IStandardEditionTrialPopupView View
        {
            get
            {
                return view ?? (view = new StandardEditionTrialPopupViewAdapter(this));
            }
        }

        public StandardEditionTrialPopupView() : base(new StandardEditionTrialPopupViewModule()) { }

        protected new StandardEditionTrialPopupViewModule MainModule { get { return (StandardEditionTrialPopupViewModule) base.MainModule; } }

        public event StandardEditionTrialPopupViewLinkClickedEventHandler LinkClicked
        {
            add => MainModule.LinkClicked += value;
            remove => MainModule.LinkClicked -= value;
        }
        /// <summary>
        /// Stored on the module and read into its PropertiesValues. Refresh is the call that sends
        /// a new count by method name.
        /// </summary>
        public double InitialTrialDaysRemaining
        {
            get => MainModule.InitialTrialDaysRemaining;
            set => MainModule.InitialTrialDaysRemaining = value;
        }
        /// <summary>
        /// The count is a double, so fractional days pass through unrounded.
        /// </summary>
        public void Refresh(double trialDaysRemaining)
        {
            MainModule.Refresh(trialDaysRemaining);
        }
    }

}
