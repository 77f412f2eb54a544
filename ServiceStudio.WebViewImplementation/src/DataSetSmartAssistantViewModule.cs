/*
 * Implements the .NET side of the data set smart assistant module, whose script is named in
 * MainJsSource. Calls from .NET to the script go through ExecutionEngine.ExecuteMethod with a
 * camelCase method name. The Properties object returned by CreateNativeObject offers methods that
 * raise this module's events. Events lists the callback names in camelCase, and PropertiesValues
 * reports the four stored settings by name. GetViewAdapter lazily builds one adapter so .NET code
 * can treat the module as IDataSetSmartAssistantView.
 */
using ReactViewControl;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IDataSetSmartAssistantViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IDataSetSmartAssistantViewModule
    {
    }

    public class DataSetSmartAssistantViewModule : ViewModuleContainer, IDataSetSmartAssistantViewModuleReact
    {
        /// <summary>
        /// Adapter cache shared by View and GetViewAdapter.
        /// </summary>
        IDataSetSmartAssistantView view;

        public virtual IDataSetSmartAssistantView View
        {
            get { return GetViewAdapter(""); }
        }

        /// <summary>
        /// Builds the adapter on the first call and returns it on every later one, so viewName only
        /// counts the first time. For example, GetViewAdapter("a") followed by GetViewAdapter("b")
        /// returns the adapter built with "a" both times, and reading View first fixes the name to
        /// the empty string.
        /// </summary>
        internal IDataSetSmartAssistantView GetViewAdapter(string viewName)
        {
            return view ?? (view = new DataSetSmartAssistantViewAdapter(this, viewName));
        }
    
        /// <summary>
        /// Field-like events that Properties reads and invokes. Handlers added through the control
        /// or an adapter are stored here.
        /// </summary>
        public event DataSetSmartAssistantViewGetSmartAssistantConfigEventHandler GetSmartAssistantConfig;
    
        public event DataSetSmartAssistantViewGetSuggestionsEventHandler GetSuggestions;
    
        public event DataSetSmartAssistantViewOnOpenMoreExamplesEventHandler OnOpenMoreExamples;
    
        public event DataSetSmartAssistantViewOnSentenceChangedEventHandler OnSentenceChanged;
    
        public event DataSetSmartAssistantViewCreateDataSetFromSentenceButtonClickedEventHandler CreateDataSetFromSentenceButtonClicked;
    
        public event DataSetSmartAssistantViewSuggestionsMenuOpenedEventHandler SuggestionsMenuOpened;
    
        public event DataSetSmartAssistantViewSuggestionSelectedEventHandler SuggestionSelected;
    
        public event DataSetSmartAssistantViewPanelCollapsedOrExpandedEventHandler PanelCollapsedOrExpanded;
    
        /// <summary>
        /// Plain auto-properties: setting one stores the value and calls nothing else. DataSetKey
        /// is null until it is set, and the flags start false.
        /// </summary>
        public string DataSetKey { get; set; }

        public bool IsDataSetInitiallyEmpty { get; set; }

        public bool IsCreatingDataSet { get; set; }

        public bool AutoFocus { get; set; }
    
        /// <summary>
        /// SetIsDataSetEmpty and SetIsCreatingDataSet only pass the flag to the script. They do not
        /// assign IsDataSetInitiallyEmpty or IsCreatingDataSet.
        /// </summary>
        public void SetIsDataSetEmpty(bool isEmpty)
        {
            ExecutionEngine.ExecuteMethod(this, "setIsDataSetEmpty", isEmpty);
        }
    
        public void SetIsCreatingDataSet(bool isCreatingDataSet)
        {
            ExecutionEngine.ExecuteMethod(this, "setIsCreatingDataSet", isCreatingDataSet);
        }
    
        public void SetNLSentence(string sentence)
        {
            ExecutionEngine.ExecuteMethod(this, "setNLSentence", sentence);
        }
    
        /// <summary>
        /// Takes no argument, so only the method name is passed.
        /// </summary>
        public void RefreshSuggestions()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshSuggestions");
        }

        /// <summary>
        /// These three overrides give the base ViewModuleContainer this module's script path,
        /// native object name and module name.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/DataSetSmartAssistant.view.js";

        protected override string NativeObjectName => "DataSetSmartAssistantView";

        protected override string ModuleName => "DataSetSmartAssistant.view";

        /// <summary>
        /// Each call returns a new Properties bound to this module. It holds nothing but the owner,
        /// so every instance behaves the same.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// One camelCase name per Properties method, in the same order: eight names for the eight
        /// IProperties methods. A new array is built on every read.
        /// </summary>
        protected override string[] Events =>
        [
            "getSmartAssistantConfig",
            "getSuggestions",
            "onOpenMoreExamples",
            "onSentenceChanged",
            "createDataSetFromSentenceButtonClicked",
            "suggestionsMenuOpened",
            "suggestionSelected",
            "panelCollapsedOrExpanded"
        ];

        /// <summary>
        /// Evaluated on every read, so it always reflects the current property values. For example,
        /// setting AutoFocus to true before the read yields ("autoFocus", true), and an unset
        /// DataSetKey yields ("dataSetKey", null).
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => 
        [
            new KeyValuePair<string, object>("dataSetKey", DataSetKey),
            new KeyValuePair<string, object>("isDataSetInitiallyEmpty", IsDataSetInitiallyEmpty),
            new KeyValuePair<string, object>("isCreatingDataSet", IsCreatingDataSet),
            new KeyValuePair<string, object>("autoFocus", AutoFocus)
        ];

        /// <summary>
        /// Bridges callbacks to the owner's events. Each method invokes the matching event if it
        /// has handlers; otherwise it does nothing or returns a default.
        /// </summary>
        class Properties : IProperties
        {
            protected DataSetSmartAssistantViewModule Owner { get; }

            public Properties(DataSetSmartAssistantViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// With several handlers, the multicast delegate returns only the last handler's
            /// result. With none, the result is default(SmartAssistantConfig).
            /// </summary>
            public SmartAssistantConfig GetSmartAssistantConfig()
            {
                return Owner.GetSmartAssistantConfig != null ? Owner.GetSmartAssistantConfig() : default(SmartAssistantConfig);
            }

            /// <summary>
            /// Returns null when no handler is attached, since arrays are reference types.
            /// </summary>
            public SmartAssistantSuggestionGroup[] GetSuggestions()
            {
                return Owner.GetSuggestions != null ? Owner.GetSuggestions() : default(SmartAssistantSuggestionGroup[]);
            }

            public void OnOpenMoreExamples(SmartAssistantInteractionSource triggerSource)
            {
                if(Owner.OnOpenMoreExamples != null) Owner.OnOpenMoreExamples(triggerSource);
            }

            public void OnSentenceChanged(string newSentence)
            {
                if(Owner.OnSentenceChanged != null) Owner.OnSentenceChanged(newSentence);
            }

            public void CreateDataSetFromSentenceButtonClicked(string nlSentence, SelectedSuggestion[] selectedSuggestions)
            {
                if(Owner.CreateDataSetFromSentenceButtonClicked != null) Owner.CreateDataSetFromSentenceButtonClicked(nlSentence, selectedSuggestions);
            }

            /// <summary>
            /// Counts and indexes arrive as double, so handlers that need an int must convert them,
            /// for example 3.0 to 3.
            /// </summary>
            public void SuggestionsMenuOpened(double numVisibleSuggestions, string currentWord)
            {
                if(Owner.SuggestionsMenuOpened != null) Owner.SuggestionsMenuOpened(numVisibleSuggestions, currentWord);
            }

            public void SuggestionSelected(SelectedSuggestion suggestion, double suggestionIndex, double numVisibleSuggestions, string currentWord)
            {
                if(Owner.SuggestionSelected != null) Owner.SuggestionSelected(suggestion, suggestionIndex, numVisibleSuggestions, currentWord);
            }

            public void PanelCollapsedOrExpanded(bool isCollapsed)
            {
                if(Owner.PanelCollapsedOrExpanded != null) Owner.PanelCollapsedOrExpanded(isCollapsed);
            }
        }

        /// <summary>
        /// Lists the methods of the object CreateNativeObject returns. Properties is its one
        /// implementation here.
        /// </summary>
        internal interface IProperties
        {
            SmartAssistantConfig GetSmartAssistantConfig();

            SmartAssistantSuggestionGroup[] GetSuggestions();

            void OnOpenMoreExamples(SmartAssistantInteractionSource triggerSource);

            void OnSentenceChanged(string newSentence);

            void CreateDataSetFromSentenceButtonClicked(string nlSentence, SelectedSuggestion[] selectedSuggestions);

            void SuggestionsMenuOpened(double numVisibleSuggestions, string currentWord);

            void SuggestionSelected(SelectedSuggestion suggestion, double suggestionIndex, double numVisibleSuggestions, string currentWord);
        
            void PanelCollapsedOrExpanded(bool isCollapsed);
        }
    }
}
