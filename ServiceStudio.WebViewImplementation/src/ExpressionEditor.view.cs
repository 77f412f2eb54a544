/*
 * Builds the host side of the expression editor's script module. It sends LikeButtonVisible as the
 * initial "likeButtonVisible" property and lists six event names the script may raise. The
 * Properties object turns those events into calls on the module's handlers. Three of them,
 * GetDescription, GetStatus and GetDimensions, return values to the script. TabChanged,
 * OperatorButtonClick and ExpressionEditorDimensionsChanged only pass data in. RefreshDescription
 * and RefreshStatus call the script methods of the same names in camel case. The languageInput and
 * scopeTree child views are fetched by name, and a cached adapter gives the IExpressionEditorView
 * form.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.View;

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IExpressionEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IExpressionEditorViewModule
    {
    }

    public class ExpressionEditorViewModule : ViewModuleContainer, IExpressionEditorViewModuleReact
    {
        /// <summary>
        /// Adapter cache. The first GetViewAdapter call decides its view name.
        /// </summary>
        private IExpressionEditorView view;

        /// <summary>
        /// Passes an empty view name, or returns the adapter already cached.
        /// </summary>
        public virtual IExpressionEditorView View => GetViewAdapter(string.Empty);

        internal IExpressionEditorView GetViewAdapter(string viewName)
        {
            return this.view ??
                (this.view = new ExpressionEditorViewAdapter(this, viewName));
        }
        /// <summary>
        /// Raised by Properties with the new tab id that the script sends.
        /// </summary>
        public event ExpressionEditorViewTabChangedEventHandler TabChanged;
        public event ExpressionEditorViewGetDescriptionEventHandler GetDescription;
        public event ExpressionEditorViewGetStatusEventHandler GetStatus;
        public event ExpressionEditorViewOperatorButtonClickEventHandler OperatorButtonClick;
        /// <summary>
        /// Answered by the host when the script asks for the splitter dimensions.
        /// ExpressionEditorDimensionsChanged carries the same type back when they change.
        /// </summary>
        public event ExpressionEditorViewGetDimensionsEventHandler GetDimensions;
        public event ExpressionEditorViewExpressionEditorDimensionsChangedEventHandler ExpressionEditorDimensionsChanged;

        /// <summary>
        /// Sent to the script as "likeButtonVisible" whenever PropertiesValues is read.
        /// </summary>
        public bool LikeButtonVisible { get; set; }

        public void RefreshDescription()
        {
            // No arguments are passed. The name must match a script method.
            ExecutionEngine.ExecuteMethod(this, "refreshDescription");
        }

        public void RefreshStatus()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshStatus");
        }

        /// <summary>
        /// Each read looks up the child view named "languageInput". ScopeTree does the same with
        /// "scopeTree".
        /// </summary>
        public ILanguageInputViewModule LanguageInput => GetOrAddChildView<LanguageInputViewModule>("languageInput");

        public ITreeViewModule ScopeTree => GetOrAddChildView<TreeViewModule>("scopeTree");

        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/ExpressionEditor.view.js"; }
        }

        protected override string NativeObjectName
        {
            get { return "ExpressionEditorView"; }
        }

        protected override string ModuleName
        {
            get { return "ExpressionEditor.view"; }
        }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            // The six names, in order, are the camel-case forms of the IProperties methods.
            get { return new string[] {@"tabChanged",@"getDescription",@"getStatus",@"operatorButtonClick",@"getDimensions",@"expressionEditorDimensionsChanged"}; }
        }

        protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
        {
            // A new array is built on each read, holding the current LikeButtonVisible.
            get { return new System.Collections.Generic.KeyValuePair<string, object>[] {new System.Collections.Generic.KeyValuePair<string, object>("likeButtonVisible", this.LikeButtonVisible)}; }
        }

        /// <summary>
        /// Calls the script can make into the host. Three of them return values.
        /// </summary>
        internal interface IProperties
        {
            void TabChanged(string newTabId);

            string GetDescription();

            ExpressionStatus GetStatus();

            void OperatorButtonClick(string value);

            ExpressionEditorSplittersDimensions GetDimensions();

            void ExpressionEditorDimensionsChanged(ExpressionEditorSplittersDimensions heights);

        }

        private class Properties : IProperties
        {
            protected ExpressionEditorViewModule Owner { get; }

            public Properties(ExpressionEditorViewModule owner)
            {
                this.Owner = owner;
            }

            public void TabChanged(string newTabId)
            {
                this.Owner.TabChanged?.Invoke(newTabId);
            }

            public string GetDescription()
            {
                // With no handler, or a handler that returns null, the script receives null
                // because default(string) is null.
                return this.Owner.GetDescription?.Invoke() ?? default(string);
            }

            public ExpressionStatus GetStatus()
            {
                // With no handler this returns the default ExpressionStatus. With several
                // handlers, the last handler's result wins.
                return this.Owner.GetStatus?.Invoke() ?? default(ExpressionStatus);
            }

            public void OperatorButtonClick(string value)
            {
                this.Owner.OperatorButtonClick?.Invoke(value);
            }

            public ExpressionEditorSplittersDimensions GetDimensions()
            {
                // Same pattern: the script receives the default
                // ExpressionEditorSplittersDimensions when nothing answers.
                return this.Owner.GetDimensions?.Invoke() ?? default(ExpressionEditorSplittersDimensions);
            }

            public void ExpressionEditorDimensionsChanged(ExpressionEditorSplittersDimensions heights)
            {
                // The parameter is named heights but holds the full
                // ExpressionEditorSplittersDimensions value, which is passed on unchanged.
                this.Owner.ExpressionEditorDimensionsChanged?.Invoke(heights);
            }
        }
    }
}
