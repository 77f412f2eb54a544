/*
 * Hosts the data set smart assistant as a React view control whose main module is a
 * DataSetSmartAssistantViewModule. Every event, property and method here forwards to that module.
 * Handlers attached here are stored on the module's events and raised by the module's Properties
 * object. Values set here are the ones the module reports in PropertiesValues. View lazily wraps
 * this control in a DataSetSmartAssistantViewAdapter for code that works against
 * IDataSetSmartAssistantView.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class DataSetSmartAssistantView : ExtendedReactView, IDataSetSmartAssistantViewModule
    {
        /// <summary>
        /// Cached adapter for View. It is a separate field from the one in the module, so this View
        /// and the module's View return different adapter instances.
        /// </summary>
        IDataSetSmartAssistantView view;

        public IDataSetSmartAssistantView View
        {
            // The adapter is created on the first read, and every later read returns that same
            // instance.
            get { return view ?? (view = new DataSetSmartAssistantViewAdapter(this)); }
        }

        public DataSetSmartAssistantView() : base(new DataSetSmartAssistantViewModule())
        {
        }

        /// <summary>
        /// Hides the base MainModule with the concrete type. The cast throws InvalidCastException
        /// if base.MainModule is of any other type.
        /// </summary>
        protected new DataSetSmartAssistantViewModule MainModule
        {
            get { return (DataSetSmartAssistantViewModule)base.MainModule; }
        }

        /// <summary>
        /// Each accessor adds or removes the handler on the module's event, so both act on one
        /// delegate list. A handler added here can also be removed through the module.
        /// </summary>
        public event DataSetSmartAssistantViewGetSmartAssistantConfigEventHandler GetSmartAssistantConfig
        {
            add { MainModule.GetSmartAssistantConfig += value; }
            remove { MainModule.GetSmartAssistantConfig -= value; }
        }
    
        public event DataSetSmartAssistantViewGetSuggestionsEventHandler GetSuggestions
        {
            add { MainModule.GetSuggestions += value; }
            remove { MainModule.GetSuggestions -= value; }
        }
    
        public event DataSetSmartAssistantViewOnOpenMoreExamplesEventHandler OnOpenMoreExamples
        {
            add { MainModule.OnOpenMoreExamples += value; }
            remove { MainModule.OnOpenMoreExamples -= value; }
        }
    
        public event DataSetSmartAssistantViewOnSentenceChangedEventHandler OnSentenceChanged
        {
            add { MainModule.OnSentenceChanged += value; }
            remove { MainModule.OnSentenceChanged -= value; }
        }
    
        public event DataSetSmartAssistantViewCreateDataSetFromSentenceButtonClickedEventHandler CreateDataSetFromSentenceButtonClicked
        {
            add { MainModule.CreateDataSetFromSentenceButtonClicked += value; }
            remove { MainModule.CreateDataSetFromSentenceButtonClicked -= value; }
        }
    
        public event DataSetSmartAssistantViewSuggestionsMenuOpenedEventHandler SuggestionsMenuOpened
        {
            add { MainModule.SuggestionsMenuOpened += value; }
            remove { MainModule.SuggestionsMenuOpened -= value; }
        }
    
        public event DataSetSmartAssistantViewSuggestionSelectedEventHandler SuggestionSelected
        {
            add { MainModule.SuggestionSelected += value; }
            remove { MainModule.SuggestionSelected -= value; }
        }
    
        public event DataSetSmartAssistantViewPanelCollapsedOrExpandedEventHandler PanelCollapsedOrExpanded
        {
            add { MainModule.PanelCollapsedOrExpanded += value; }
            remove { MainModule.PanelCollapsedOrExpanded -= value; }
        }
    
        /// <summary>
        /// Settable values are stored in the module's auto-properties. Setting one here calls
        /// nothing on the script side by itself.
        /// </summary>
        public string DataSetKey
        {
            get { return MainModule.DataSetKey; }
            set { MainModule.DataSetKey = value; }
        }

        public bool IsDataSetInitiallyEmpty
        {
            get { return MainModule.IsDataSetInitiallyEmpty; }
            set { MainModule.IsDataSetInitiallyEmpty = value; }
        }

        /// <summary>
        /// SetIsCreatingDataSet below does not assign this property. It only hands the flag to the
        /// script through the module, so this getter keeps returning whatever was last set here.
        /// </summary>
        public bool IsCreatingDataSet
        {
            get { return MainModule.IsCreatingDataSet; }
            set { MainModule.IsCreatingDataSet = value; }
        }

        public bool AutoFocus
        {
            get { return MainModule.AutoFocus; }
            set { MainModule.AutoFocus = value; }
        }
    
        /// <summary>
        /// Unlike the properties, these methods do not store a value. They call into the script
        /// through the module's ExecutionEngine.ExecuteMethod call.
        /// </summary>
        public void SetIsDataSetEmpty(bool isEmpty)
        {
            MainModule.SetIsDataSetEmpty(isEmpty);
        }
    
        public void SetIsCreatingDataSet(bool isCreatingDataSet)
        {
            MainModule.SetIsCreatingDataSet(isCreatingDataSet);
        }
    
        /// <summary>
        /// The sentence is passed on unchanged, null included.
        /// </summary>
        public void SetNLSentence(string sentence)
        {
            MainModule.SetNLSentence(sentence);
        }
    
        public void RefreshSuggestions()
        {
            MainModule.RefreshSuggestions();
        }
    }
}
