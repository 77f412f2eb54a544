using System;
using System.Runtime.CompilerServices;
using ServiceStudio.Properties;

namespace ServiceStudio.View
{
    // Surface event handlers

    /// <summary>
    /// Event raised when a panel collapsed or expanded
    /// </summary>
    /// <param name="isCollapsed">Is the panel collapsed</param>
    public delegate void DataSetSmartAssistantViewPanelCollapsedOrExpandedEventHandler(bool isCollapsed);

    /// <summary>
    /// Event raised when the user changes the text in the natural language text box
    /// </summary>
    /// <param name="newSentence">New text in the text box</param>
    public delegate void DataSetSmartAssistantViewOnSentenceChangedEventHandler(string newSentence);

    /// <summary>
    /// Event raised when the user creates a new data set
    /// </summary>
    /// <param name="nlSentence">Natural language text</param>
    /// <param name="selectedSuggestions">Suggestions selected</param>
    public delegate void DataSetSmartAssistantViewCreateDataSetFromSentenceButtonClickedEventHandler(string nlSentence, SelectedSuggestion[] selectedSuggestions);

    /// <summary>
    /// Event raised when the Suggestion menu is opened
    /// </summary>
    /// <param name="numVisibleSuggestions">Number of suggestions visible</param>
    /// <param name="currentWord">Prefix to filter the suggestions</param>
    public delegate void DataSetSmartAssistantViewSuggestionsMenuOpenedEventHandler(double numVisibleSuggestions, string currentWord);

    /// <summary>
    /// Event raised when the user clicks on a suggestion in the list
    /// </summary>
    /// <param name="suggestion">Suggestion</param>
    /// <param name="suggestionIndex">Suggestion index in the menu</param>
    /// <param name="numVisibleSuggestions">Number of suggestions visible</param>
    /// <param name="currentWord">Prefix to filter the suggestions</param>
    public delegate void DataSetSmartAssistantViewSuggestionSelectedEventHandler(SelectedSuggestion suggestion, double suggestionIndex, double numVisibleSuggestions, string currentWord);
    
    /// <summary>
    /// Event raised when the user clicks the more examples text
    /// </summary>
    /// <param name="triggerSource">Interaction source</param>
    public delegate void DataSetSmartAssistantViewOnOpenMoreExamplesEventHandler(SmartAssistantInteractionSource triggerSource);

    // Editor delegate

    /// <summary>
    /// Delegate edited for getting all the suggestions
    /// </summary>
    /// <returns>Suggestions array</returns>
    public delegate SmartAssistantSuggestionGroup[] DataSetSmartAssistantViewGetSuggestionsEventHandler();
    /// <summary>
    /// Supplies the settings the assistant reads before it shows suggestions.
    /// </summary>
    public delegate SmartAssistantConfig DataSetSmartAssistantViewGetSmartAssistantConfigEventHandler();
}
