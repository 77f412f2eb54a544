/*
 * Declares the contract for the smart assistant panel of the data set editor. It covers a View
 * accessor, events for its configuration, suggestions, sentence edits, creation clicks and panel
 * collapse or expand, four settable properties, and four commands. The emptiness state and
 * creation state can each be set two ways, through a property or through a Set command.
 * Suggestions are both queried by an event and refreshed by RefreshSuggestions.
 */
namespace ServiceStudio.View
{
    public interface IDataSetSmartAssistantViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IDataSetSmartAssistantView View { get; }

        event DataSetSmartAssistantViewGetSmartAssistantConfigEventHandler GetSmartAssistantConfig;
        /// <summary>
        /// GetSuggestions pairs with the RefreshSuggestions command. SuggestionsMenuOpened and
        /// SuggestionSelected report use of the list.
        /// </summary>
        event DataSetSmartAssistantViewGetSuggestionsEventHandler GetSuggestions;
        event DataSetSmartAssistantViewOnOpenMoreExamplesEventHandler OnOpenMoreExamples;
        event DataSetSmartAssistantViewOnSentenceChangedEventHandler OnSentenceChanged;
        event DataSetSmartAssistantViewCreateDataSetFromSentenceButtonClickedEventHandler CreateDataSetFromSentenceButtonClicked;
        event DataSetSmartAssistantViewSuggestionsMenuOpenedEventHandler SuggestionsMenuOpened;
        event DataSetSmartAssistantViewSuggestionSelectedEventHandler SuggestionSelected;
        event DataSetSmartAssistantViewPanelCollapsedOrExpandedEventHandler PanelCollapsedOrExpanded;

        /// <summary>
        /// The data set is identified by a string key.
        /// </summary>
        string DataSetKey { get; set; }
        bool IsDataSetInitiallyEmpty { get; set; }
        bool IsCreatingDataSet { get; set; }
        bool AutoFocus { get; set; }

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void SetIsDataSetEmpty(bool isEmpty);
        void SetIsCreatingDataSet(bool isCreatingDataSet);
        /// <summary>
        /// SetNLSentence pushes a sentence in, and OnSentenceChanged is the event declared for
        /// sentence changes.
        /// </summary>
        void SetNLSentence(string sentence);
        void RefreshSuggestions();
    }
}
