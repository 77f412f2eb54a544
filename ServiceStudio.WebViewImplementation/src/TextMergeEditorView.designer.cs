#pragma warning disable 1591

namespace ServiceStudio.WebViewImplementation
{
	public class TextMergeEditorView : ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, ServiceStudio.View.ITextMergeEditorViewModule
	{
		private ServiceStudio.View.ITextMergeEditorView view;

		public ServiceStudio.View.ITextMergeEditorView View
		{
			get { return view ?? (view = new TextMergeEditorViewAdapter(this)); }
		}

		public TextMergeEditorView()
			: base(new TextMergeEditorViewModule())
		{
		}

		protected new TextMergeEditorViewModule MainModule
		{
			get { return (TextMergeEditorViewModule)base.MainModule; }
		}

		public event ServiceStudio.View.TextMergeEditorViewGetTextMergeDataEventHandler GetTextMergeData
		{
			add { MainModule.GetTextMergeData += value; }
			remove { MainModule.GetTextMergeData -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewGetVisualizationModesEventHandler GetVisualizationModes
		{
			add { MainModule.GetVisualizationModes += value; }
			remove { MainModule.GetVisualizationModes -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewGetSelectedVisualizationModeEventHandler GetSelectedVisualizationMode
		{
			add { MainModule.GetSelectedVisualizationMode += value; }
			remove { MainModule.GetSelectedVisualizationMode -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewGetLayoutEventHandler GetLayout
		{
			add { MainModule.GetLayout += value; }
			remove { MainModule.GetLayout -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewGetDecorationsEventHandler GetDecorations
		{
			add { MainModule.GetDecorations += value; }
			remove { MainModule.GetDecorations -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewSelectedVisualizationModeChangedEventHandler SelectedVisualizationModeChanged
		{
			add { MainModule.SelectedVisualizationModeChanged += value; }
			remove { MainModule.SelectedVisualizationModeChanged -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewMergedTextChangedEventHandler MergedTextChanged
		{
			add { MainModule.MergedTextChanged += value; }
			remove { MainModule.MergedTextChanged -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewEditorActivatedEventHandler EditorActivated
		{
			add { MainModule.EditorActivated += value; }
			remove { MainModule.EditorActivated -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewToggleDisplayAllDifferencesEventHandler ToggleDisplayAllDifferences
		{
			add { MainModule.ToggleDisplayAllDifferences += value; }
			remove { MainModule.ToggleDisplayAllDifferences -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewTextSelectionChangedOnEditorEventHandler TextSelectionChangedOnEditor
		{
			add { MainModule.TextSelectionChangedOnEditor += value; }
			remove { MainModule.TextSelectionChangedOnEditor -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewResolveConflictWithToggleActionEventHandler ResolveConflictWithToggleAction
		{
			add { MainModule.ResolveConflictWithToggleAction += value; }
			remove { MainModule.ResolveConflictWithToggleAction -= value; }
		}

		public event ServiceStudio.View.TextMergeEditorViewResolveConflictWithImportActionEventHandler ResolveConflictWithImportAction
		{
			add { MainModule.ResolveConflictWithImportAction += value; }
			remove { MainModule.ResolveConflictWithImportAction -= value; }
		}

		public void RefreshVisualizationModes()
		{
			MainModule.RefreshVisualizationModes();
		}

		public void RefreshDecorations()
		{
			MainModule.RefreshDecorations();
		}

		public void RefreshLayout()
		{
			MainModule.RefreshLayout();
		}

		public void SelectLineOnEditor(double lineNumber, bool isLeftEditor)
		{
			MainModule.SelectLineOnEditor(lineNumber, isLeftEditor);
		}

		public void EditMergedText(string text, double startLine, double endLine)
		{
			MainModule.EditMergedText(text, startLine, endLine);
		}
	}
}
#pragma warning restore 1591


#pragma warning disable 1591

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ITextMergeEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ITextMergeEditorViewModule
    {
    }

    public class TextMergeEditorViewModule : ReactViewControl.ViewModuleContainer, ServiceStudio.WebViewImplementation.ITextMergeEditorViewModuleReact
    {
        private ServiceStudio.View.ITextMergeEditorView view;

        public virtual ServiceStudio.View.ITextMergeEditorView View
        {
            get { return GetViewAdapter(""); }
        }

        internal ServiceStudio.View.ITextMergeEditorView GetViewAdapter(string viewName)
        {
            return view ?? (view = new TextMergeEditorViewAdapter(this, viewName));
        }

        public event ServiceStudio.View.TextMergeEditorViewGetTextMergeDataEventHandler GetTextMergeData;

        public event ServiceStudio.View.TextMergeEditorViewGetVisualizationModesEventHandler GetVisualizationModes;

        public event ServiceStudio.View.TextMergeEditorViewGetSelectedVisualizationModeEventHandler GetSelectedVisualizationMode;

        public event ServiceStudio.View.TextMergeEditorViewGetLayoutEventHandler GetLayout;

        public event ServiceStudio.View.TextMergeEditorViewGetDecorationsEventHandler GetDecorations;

        public event ServiceStudio.View.TextMergeEditorViewSelectedVisualizationModeChangedEventHandler SelectedVisualizationModeChanged;

        public event ServiceStudio.View.TextMergeEditorViewMergedTextChangedEventHandler MergedTextChanged;

        public event ServiceStudio.View.TextMergeEditorViewEditorActivatedEventHandler EditorActivated;

        public event ServiceStudio.View.TextMergeEditorViewToggleDisplayAllDifferencesEventHandler ToggleDisplayAllDifferences;

        public event ServiceStudio.View.TextMergeEditorViewTextSelectionChangedOnEditorEventHandler TextSelectionChangedOnEditor;

        public event ServiceStudio.View.TextMergeEditorViewResolveConflictWithToggleActionEventHandler ResolveConflictWithToggleAction;

        public event ServiceStudio.View.TextMergeEditorViewResolveConflictWithImportActionEventHandler ResolveConflictWithImportAction;

        public void RefreshVisualizationModes()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshVisualizationModes", new object[] {});
        }

        public void RefreshDecorations()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshDecorations", new object[] {});
        }

        public void RefreshLayout()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshLayout", new object[] {});
        }

        public void SelectLineOnEditor(double lineNumber, bool isLeftEditor)
        {
            ExecutionEngine.ExecuteMethod(this, "selectLineOnEditor", new object[] {lineNumber, isLeftEditor});
        }

        public void EditMergedText(string text, double startLine, double endLine)
        {
            ExecutionEngine.ExecuteMethod(this, "editMergedText", new object[] {text, startLine, endLine});
        }
        
        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/TextMergeEditor.view.js"; }
        }
        
        protected override string NativeObjectName
        {
            get { return "TextMergeEditor"; }
        }
        
        protected override string ModuleName
        {
            get { return "TextMergeEditor.view"; }
        }
        
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            get
            {
                return new string[] {"getTextMergeData", "getVisualizationModes", "getSelectedVisualizationMode", "getLayout", "getDecorations", "selectedVisualizationModeChanged", "mergedTextChanged", "editorActivated", "toggleDisplayAllDifferences", "textSelectionChangedOnEditor", "resolveConflictWithToggleAction", "resolveConflictWithImportAction"};
            }
        }

        private class Properties : ServiceStudio.WebViewImplementation.TextMergeEditorViewModule.IProperties
        {
            protected ServiceStudio.WebViewImplementation.TextMergeEditorViewModule Owner { get; }
            
            public Properties(ServiceStudio.WebViewImplementation.TextMergeEditorViewModule owner)
            {
                Owner = owner;
            }

            public ServiceStudio.View.TextMergeData GetTextMergeData()
            {
                return Owner.GetTextMergeData?.Invoke() ?? default(ServiceStudio.View.TextMergeData);
            }

            public ServiceStudio.View.VisualizationMode[] GetVisualizationModes()
            {
                return Owner.GetVisualizationModes?.Invoke();
            }

            public ServiceStudio.View.MergeVersion GetSelectedVisualizationMode()
            {
                return Owner.GetSelectedVisualizationMode?.Invoke() ?? default(ServiceStudio.View.MergeVersion);
            }

            public ServiceStudio.View.Layout GetLayout()
            {
                return Owner.GetLayout?.Invoke() ?? default(ServiceStudio.View.Layout);
            }

            public ServiceStudio.View.DiffDecoration[] GetDecorations()
            {
                return Owner.GetDecorations?.Invoke();
            }

            public void SelectedVisualizationModeChanged(ServiceStudio.View.MergeVersion visualizationModeId)
            {
                Owner.SelectedVisualizationModeChanged?.Invoke(visualizationModeId);
            }

            public void MergedTextChanged(string text)
            {
                Owner.MergedTextChanged?.Invoke(text);
            }

            public void EditorActivated(bool isLeftEditor)
            {
                Owner.EditorActivated?.Invoke(isLeftEditor);
            }

            public void ToggleDisplayAllDifferences()
            {
                Owner.ToggleDisplayAllDifferences?.Invoke();
            }

            public void TextSelectionChangedOnEditor(bool isLeftEditor, double leftDiffRangeStart, double leftDiffRangeLength, double rightDiffRangeStart, double rightDiffRangeLength)
            {
                Owner.TextSelectionChangedOnEditor?.Invoke(isLeftEditor, leftDiffRangeStart, leftDiffRangeLength, rightDiffRangeStart, rightDiffRangeLength);
            }

            public void ResolveConflictWithToggleAction(ServiceStudio.View.DiffDecoration decoration)
            {
                Owner.ResolveConflictWithToggleAction?.Invoke(decoration);
            }

            public void ResolveConflictWithImportAction(ServiceStudio.View.DiffDecoration decoration)
            {
                Owner.ResolveConflictWithImportAction?.Invoke(decoration);
            }
        }

        internal interface IProperties
        {
            ServiceStudio.View.TextMergeData GetTextMergeData();
            ServiceStudio.View.VisualizationMode[] GetVisualizationModes();
            ServiceStudio.View.MergeVersion GetSelectedVisualizationMode();
            ServiceStudio.View.Layout GetLayout();
            ServiceStudio.View.DiffDecoration[] GetDecorations();
            void SelectedVisualizationModeChanged(ServiceStudio.View.MergeVersion visualizationModeId);
            void MergedTextChanged(string text);
            void EditorActivated(bool isLeftEditor);
            void ToggleDisplayAllDifferences();
            void TextSelectionChangedOnEditor(bool isLeftEditor, double leftDiffRangeStart, double leftDiffRangeLength, double rightDiffRangeStart, double rightDiffRangeLength);
            void ResolveConflictWithToggleAction(ServiceStudio.View.DiffDecoration decoration);
            void ResolveConflictWithImportAction(ServiceStudio.View.DiffDecoration decoration);
        }
    }
}
#pragma warning restore 1591
