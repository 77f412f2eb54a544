/*
 * Presents a help-cards dialog module, or the control that wraps it, as IHelpCardsDialogView. Each
 * event subscription and each property read or write goes straight to the component, and the
 * adapter keeps no state of its own, so every value read comes from the component.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class HelpCardsDialogViewAdapter : ViewAdapter<IHelpCardsDialogViewModuleReact>, IHelpCardsDialogView
    {
        public HelpCardsDialogViewAdapter(HelpCardsDialogView view) : base(view)
        {
        }

        /// <summary>
        /// Used by the module's GetViewAdapter, which passes the view name it was given.
        /// </summary>
        public HelpCardsDialogViewAdapter(IHelpCardsDialogViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public IHelpCardsDialogView View => this;

        public event ServiceStudio.View.HelpCardsDialogViewCloseButtonClickedEventHandler CloseButtonClicked
        {
            add => Component.CloseButtonClicked += value;
            remove => Component.CloseButtonClicked -= value;
        }

        public event ServiceStudio.View.HelpCardsDialogViewHelpOptionSelectedEventHandler HelpOptionSelected
        {
            add => Component.HelpOptionSelected += value;
            remove => Component.HelpOptionSelected -= value;
        }

        public event ServiceStudio.View.HelpCardsDialogViewHelpOptionWithActionClickedEventHandler HelpOptionWithActionClicked
        {
            add => Component.HelpOptionWithActionClicked += value;
            remove => Component.HelpOptionWithActionClicked -= value;
        }

        public ServiceStudio.View.HelpOptionsProperty[] HelpOptionData
        {
            get => Component.HelpOptionData;
            set => Component.HelpOptionData = value;
        }

        public ServiceStudio.View.HelpCardsDialogSetup HelpDialogSetup
        {
            get => Component.HelpDialogSetup;
            set => Component.HelpDialogSetup = value;
        }

         /// <summary>
         /// Explicit IWebView member that returns the base adapter's ViewName.
         /// </summary>
         string ServiceStudio.View.IWebView.ViewName => this.ViewName;
    }
}
