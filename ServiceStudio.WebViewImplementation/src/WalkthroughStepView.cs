/*
 * A hosted web view for one step of a walkthrough. Each event and property passes straight through
 * to its WalkthroughStepViewModule, which stores the values and shares them with the script side.
 * View wraps the control in a WalkthroughStepViewAdapter, so callers work with
 * IWalkthroughStepView and not with the control type.
 */
using System.Reactive.Subjects;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    public class WalkthroughStepView : ExtendedReactView, IWalkthroughStepViewModule
    {
        private IWalkthroughStepView view = null;
        public IWalkthroughStepView View
        {
            get
            {
                // Built on the first read and reused on every read after that.
                return this.view ?? (this.view = new WalkthroughStepViewAdapter(this));
            }
        }

        /// <summary>
        /// The module handed to the base here is the object that MainModule later casts back.
        /// </summary>
        public WalkthroughStepView() : base(new WalkthroughStepViewModule()) { }

        /// <summary>
        /// Hides the base MainModule with a typed view of it. The cast relies on the constructor
        /// having supplied a WalkthroughStepViewModule.
        /// </summary>
        protected new WalkthroughStepViewModule MainModule
        {
            get { return (WalkthroughStepViewModule)base.MainModule; }
        }

        public event WalkthroughStepViewNextStepButtonClickedEventHandler NextStepButtonClicked
        {
            // The handler is attached to the module's own event, so it can be removed through this
            // control or through the adapter.
            add { this.MainModule.NextStepButtonClicked += value; }
            remove { this.MainModule.NextStepButtonClicked -= value; }
        }

        public event WalkthroughStepViewCloseButtonClickedEventHandler CloseButtonClicked
        {
            add { this.MainModule.CloseButtonClicked += value; }
            remove { this.MainModule.CloseButtonClicked -= value; }
        }

        public event WalkthroughStepViewUrlTextClickedEventHandler UrlTextClicked
        {
            add { this.MainModule.UrlTextClicked += value; }
            remove { this.MainModule.UrlTextClicked -= value; }
        }

        public string Description
        {
            get { return this.MainModule.Description; }
            set { this.MainModule.Description = value; }
        }

        public double TotalSteps
        {
            // Values are stored on the module as given, with no range check: CurrentStep = 7 with
            // TotalSteps = 5 passes through unchanged.
            get { return this.MainModule.TotalSteps; }
            set { this.MainModule.TotalSteps = value; }
        }

        public double CurrentStep
        {
            get { return this.MainModule.CurrentStep; }
            set { this.MainModule.CurrentStep = value; }
        }

        public DialogPointerPosition PointTo
        {
            get { return this.MainModule.PointTo; }
            set { this.MainModule.PointTo = value; }
        }

        public UrlInfo UrlInfo
        {
            get { return this.MainModule.UrlInfo; }
            set { this.MainModule.UrlInfo = value; }
        }

        public IconInfo[] IconsInfo
        {
            get { return this.MainModule.IconsInfo; }
            set { this.MainModule.IconsInfo = value; }
        }
    }
}
