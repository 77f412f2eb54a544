/*
 * Presents a React view module as IDataSetSmartAssistantView by forwarding every event, property
 * and method to Component, which is typed as IDataSetSmartAssistantViewModuleReact. It is built in
 * one of two ways: from the DataSetSmartAssistantView control by that control's View property, or
 * from a module and a view name by the module's GetViewAdapter. Nothing is stored in the adapter
 * itself. Reads, writes and handlers therefore land on Component's state, and adapters sharing one
 * Component share all of it.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using System.Linq.Expressions;

namespace ServiceStudio.WebViewImplementation
{
    class DataSetSmartAssistantViewAdapter : ViewAdapter<IDataSetSmartAssistantViewModuleReact>, global::ServiceStudio.View.IDataSetSmartAssistantView
    {
        /// <summary>
        /// Used by DataSetSmartAssistantView.View, which passes the control itself to the base
        /// constructor.
        /// </summary>
        public DataSetSmartAssistantViewAdapter(DataSetSmartAssistantView view): base(view)
        {
        }

        /// <summary>
        /// Used by DataSetSmartAssistantViewModule.GetViewAdapter. That module's View property
        /// passes an empty string, and viewName is null when omitted.
        /// </summary>
        public DataSetSmartAssistantViewAdapter(IDataSetSmartAssistantViewModuleReact module, string viewName = null): base(module, viewName)
        {
        }

        /// <summary>
        /// Returns the adapter itself, so View.View is the same object.
        /// </summary>
        public IDataSetSmartAssistantView View
        {
            get { return this; }
        }

        /// <summary>
        /// Handlers go straight onto Component's event and no copy is kept here. Removing the same
        /// delegate through the module or the control therefore also detaches it.
        /// </summary>
        public event DataSetSmartAssistantViewGetSmartAssistantConfigEventHandler GetSmartAssistantConfig
        {
            add { Component.GetSmartAssistantConfig += value; }
            remove { Component.GetSmartAssistantConfig -= value; }
        }
    
        public event DataSetSmartAssistantViewGetSuggestionsEventHandler GetSuggestions
        {
            add { Component.GetSuggestions += value; }
            remove { Component.GetSuggestions -= value; }
        }
    
        public event DataSetSmartAssistantViewOnOpenMoreExamplesEventHandler OnOpenMoreExamples
        {
            add { Component.OnOpenMoreExamples += value; }
            remove { Component.OnOpenMoreExamples -= value; }
        }
    
        public event DataSetSmartAssistantViewOnSentenceChangedEventHandler OnSentenceChanged
        {
            add { Component.OnSentenceChanged += value; }
            remove { Component.OnSentenceChanged -= value; }
        }
    
        public event DataSetSmartAssistantViewCreateDataSetFromSentenceButtonClickedEventHandler CreateDataSetFromSentenceButtonClicked
        {
            add { Component.CreateDataSetFromSentenceButtonClicked += value; }
            remove { Component.CreateDataSetFromSentenceButtonClicked -= value; }
        }
    
        public event DataSetSmartAssistantViewSuggestionsMenuOpenedEventHandler SuggestionsMenuOpened
        {
            add { Component.SuggestionsMenuOpened += value; }
            remove { Component.SuggestionsMenuOpened -= value; }
        }
    
        public event DataSetSmartAssistantViewSuggestionSelectedEventHandler SuggestionSelected
        {
            add { Component.SuggestionSelected += value; }
            remove { Component.SuggestionSelected -= value; }
        }
    
        public event DataSetSmartAssistantViewPanelCollapsedOrExpandedEventHandler PanelCollapsedOrExpanded
        {
            add { Component.PanelCollapsedOrExpanded += value; }
            remove { Component.PanelCollapsedOrExpanded -= value; }
        }
    
        public string DataSetKey
        {
            get { return Component.DataSetKey; }
            set { Component.DataSetKey = value; }
        }

        /// <summary>
        /// When Component is a DataSetSmartAssistantViewModule, a set here only stores into its
        /// auto-property and does not reach the script by itself.
        /// </summary>
        public bool IsDataSetInitiallyEmpty
        {
            get { return Component.IsDataSetInitiallyEmpty; }
            set { Component.IsDataSetInitiallyEmpty = value; }
        }

        public bool IsCreatingDataSet
        {
            get { return Component.IsCreatingDataSet; }
            set { Component.IsCreatingDataSet = value; }
        }

        public bool AutoFocus
        {
            get { return Component.AutoFocus; }
            set { Component.AutoFocus = value; }
        }
    
        /// <summary>
        /// These calls reach the script through Component. For DataSetSmartAssistantViewModule,
        /// each becomes an ExecutionEngine.ExecuteMethod call naming the script method.
        /// </summary>
        public void SetIsDataSetEmpty(bool isEmpty)
        {
            Component.SetIsDataSetEmpty(isEmpty);
        }
    
        public void SetIsCreatingDataSet(bool isCreatingDataSet)
        {
            Component.SetIsCreatingDataSet(isCreatingDataSet);
        }
    
        public void SetNLSentence(string sentence)
        {
            Component.SetNLSentence(sentence);
        }
    
        public void RefreshSuggestions()
        {
            Component.RefreshSuggestions();
        }

        /// <summary>
        /// Explicit IWebView implementation that returns the ViewName member inherited from the
        /// base adapter.
        /// </summary>
        string IWebView.ViewName
        { 
            get { return ViewName; }
        }
    }
}
