/*
 * Exposes a CSAT second-step feedback module through the ICSATAutomaticFeedbackSecondStepView
 * interface. It does this by forwarding every event subscription and property access to Component,
 * which the ViewAdapter base supplies. The adapter keeps no state of its own, so a value read back
 * is whatever the module holds at that moment.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    class CSATAutomaticFeedbackSecondStepViewAdapter : ViewAdapter<ICSATAutomaticFeedbackSecondStepViewModuleReact>, ICSATAutomaticFeedbackSecondStepView
    {
        public CSATAutomaticFeedbackSecondStepViewAdapter(CSATAutomaticFeedbackSecondStepView view) : base(view)
        { }

        public CSATAutomaticFeedbackSecondStepViewAdapter(ICSATAutomaticFeedbackSecondStepViewModuleReact module, string? viewName = null) : base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself, because it already implements the view interface callers ask
        /// for.
        /// </summary>
        public ICSATAutomaticFeedbackSecondStepView View => this;

        public event CSATAutomaticFeedbackSecondStepViewInfoChangedEventHandler InfoChanged
        {
            add => Component.InfoChanged += value;
            remove => Component.InfoChanged -= value;
        }

        public event CSATAutomaticFeedbackSecondStepViewGetInitialCSATInfoEventHandler GetInitialCSATInfo
        {
            add => Component.GetInitialCSATInfo += value;
            remove => Component.GetInitialCSATInfo -= value;
        }

        public CSATScoreValue Score
        {
            get => Component.Score;
            set => Component.Score = value;
        }

        public string InputPlaceholder
        {
            get => Component.InputPlaceholder;
            set => Component.InputPlaceholder = value;
        }

        public CSATAutomaticFeedbackSecondStepDisplayOptions DisplayOptions
        {
            get => Component.DisplayOptions;
            set => Component.DisplayOptions = value;
        }

        /// <summary>
        /// The explicit IWebView implementation reports the ViewName kept by the base class.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
