/*
 * Holds the walkthrough step state on the .NET side and links it to the script module
 * WalkthroughStep.view. PropertiesValues sends the six values under lower-camel-case names, and
 * Events lists the three event names. CreateNativeObject gives the script side a Properties
 * object, registered as WalkthroughStepView, whose methods raise this module's events. A click in
 * the page therefore reaches handlers attached here, through the view control or through the
 * adapter.
 */
using System.Collections.Generic;
using ServiceStudio.View;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IWalkthroughStepViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IWalkthroughStepViewModule
    {
    }

    public class WalkthroughStepViewModule : ViewModuleContainer, IWalkthroughStepViewModuleReact, IWalkthroughStepViewModule
    {
        /// <summary>
        /// Adapter cache, filled by the first GetViewAdapter call.
        /// </summary>
        private IWalkthroughStepView view;

        public virtual IWalkthroughStepView View
        {
            get { return this.GetViewAdapter(""); }
        }

        /// <summary>
        /// The name counts only on the first call. If View runs first, the adapter is named "", and
        /// a later GetViewAdapter("x") still returns that same adapter.
        /// </summary>
        internal IWalkthroughStepView GetViewAdapter(string viewName)
        {
            return this.view ?? (this.view = new WalkthroughStepViewAdapter(this, viewName));
        }

        public event WalkthroughStepViewNextStepButtonClickedEventHandler NextStepButtonClicked;
        public event WalkthroughStepViewCloseButtonClickedEventHandler CloseButtonClicked;
        public event WalkthroughStepViewUrlTextClickedEventHandler UrlTextClicked;

        /// <summary>
        /// Plain stored values; PropertiesValues reads their current state each time it is
        /// evaluated.
        /// </summary>
        public string Description { get; set; }
        public double TotalSteps { get; set; }
        public double CurrentStep { get; set; }
        public DialogPointerPosition PointTo { get; set; }
        public UrlInfo UrlInfo { get; set; }
        public IconInfo[] IconsInfo { get; set; }

        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/WalkthroughStep.view.js"; }
        }

        protected override string NativeObjectName
        {
            get { return "WalkthroughStepView"; }
        }

        protected override string ModuleName
        {
            get { return "WalkthroughStep.view"; }
        }

        protected override object CreateNativeObject()
        {
            return new WalkthroughStepViewModule.Properties(this);
        }

        protected override string[] Events
        {
            // A new array on each read. Each name is the matching Properties method name with a
            // lower-case first letter.
            get { return new string[] { "nextStepButtonClicked", "closeButtonClicked", "urlTextClicked" }; }
        }

        protected override KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                // Unset reference values are sent as null: a new module yields ("description",
                // null), together with 0 for both step counts.
                return new KeyValuePair<string, object>[]
                {
                    new KeyValuePair<string, object>("description", this.Description),
                    new KeyValuePair<string, object>("totalSteps", this.TotalSteps),
                    new KeyValuePair<string, object>("currentStep", this.CurrentStep),
                    new KeyValuePair<string, object>("pointTo", this.PointTo),
                    new KeyValuePair<string, object>("urlInfo", this.UrlInfo),
                    new KeyValuePair<string, object>("iconsInfo", this.IconsInfo),
                };
            }
        }

        /// <summary>
        /// The calls the script side can make into .NET, one for each name in Events.
        /// </summary>
        internal interface IProperties
        {
            void NextStepButtonClicked();

            void CloseButtonClicked();

            void UrlTextClicked();
        }

        /// <summary>
        /// Each method raises its event with ?.Invoke, so a click that has no subscriber is ignored
        /// and does not throw.
        /// </summary>
        private class Properties : IProperties
        {
            protected WalkthroughStepViewModule Owner { get; }

            public Properties(WalkthroughStepViewModule owner)
            {
                this.Owner = owner;
            }

            public void NextStepButtonClicked()
            {
                this.Owner.NextStepButtonClicked?.Invoke();
            }

            public void CloseButtonClicked()
            {
                this.Owner.CloseButtonClicked?.Invoke();
            }

            public void UrlTextClicked()
            {
                this.Owner.UrlTextClicked?.Invoke();
            }
        }
    }
}
