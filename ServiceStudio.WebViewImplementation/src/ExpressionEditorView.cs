/*
 * A view control built over a new ExpressionEditorViewModule. Every event subscription, the
 * LikeButtonVisible property, both refresh calls and the two child views are forwarded to that
 * module. Handlers attached here therefore live on the module, and the module's Properties object
 * invokes them when the script raises the events. An adapter over this whole view is created on
 * first use and then reused as IExpressionEditorView.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.WebViewImplementation.Framework;
    public class ExpressionEditorView : ExtendedReactView, IExpressionEditorViewModule
    {

        private IExpressionEditorView view;

        /// <summary>
        /// Created once and then reused, wrapping this view rather than the module.
        /// </summary>
        public IExpressionEditorView View =>
                    this.view  ?? (view = new ExpressionEditorViewAdapter(this));

        /// <summary>
        /// The module is created here and handed to the base, which then returns it as MainModule.
        /// </summary>
        public ExpressionEditorView() : base(new ExpressionEditorViewModule())
        {
        }

        /// <summary>
        /// The cast holds because the constructor is the only place that supplies the module.
        /// </summary>
        protected new ExpressionEditorViewModule MainModule => (ExpressionEditorViewModule)base.MainModule;

        /// <summary>
        /// Adding or removing a handler here changes the module's event directly.
        /// </summary>
        public event ExpressionEditorViewTabChangedEventHandler TabChanged
        {
            add => MainModule.TabChanged += value;
            remove => MainModule.TabChanged -= value;
        }

        public event ExpressionEditorViewGetDescriptionEventHandler GetDescription
        {
            add => MainModule.GetDescription += value;
            remove => MainModule.GetDescription -= value;
        }

        public event ExpressionEditorViewGetStatusEventHandler GetStatus
        {
            add => MainModule.GetStatus += value;
            remove => MainModule.GetStatus -= value;
        }

        public event ExpressionEditorViewOperatorButtonClickEventHandler OperatorButtonClick
        {
            add => MainModule.OperatorButtonClick += value;
            remove => MainModule.OperatorButtonClick -= value;
        }

        public event ExpressionEditorViewGetDimensionsEventHandler GetDimensions
        {
            add => MainModule.GetDimensions += value;
            remove => MainModule.GetDimensions -= value;
        }

        public event ExpressionEditorViewExpressionEditorDimensionsChangedEventHandler ExpressionEditorDimensionsChanged
        {
            add => MainModule.ExpressionEditorDimensionsChanged += value;
            remove => MainModule.ExpressionEditorDimensionsChanged -= value;
        }

        public bool LikeButtonVisible
        {
            get => this.MainModule.LikeButtonVisible;
            // Stored on the module, which reads it when building the "likeButtonVisible" initial
            // property.
            set => this.MainModule.LikeButtonVisible = value;
        }

        public void RefreshDescription()
        {
            // Forwards to the module, which calls the script method "refreshDescription".
            this.MainModule.RefreshDescription();
        }

        public void RefreshStatus()
        {
            this.MainModule.RefreshStatus();
        }

        /// <summary>
        /// Each read goes back to the module, which looks up the child view by name.
        /// </summary>
        public ILanguageInputViewModule LanguageInput => MainModule.LanguageInput;

        public ITreeViewModule ScopeTree => MainModule.ScopeTree;
    }
}
