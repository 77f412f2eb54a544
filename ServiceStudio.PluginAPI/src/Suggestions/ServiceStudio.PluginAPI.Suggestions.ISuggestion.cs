using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.PluginAPI.Suggestions
{
    /// <summary>
    /// Modifiers that affect the behaviour of the suggestion menu after the
    /// suggestion is executed by the user
    /// </summary>
    public enum SuggestionFollowUp
    {
        /// <summary>
        /// Default behaviour stops the search, clears it, and focuses in the new element
        /// </summary>
        Default = 0,

        /// <summary>
        /// Suggestion should not stop the search, instead after the suggestion is selected
        /// the current object will be focused, allowing further changes to other properties
        /// and new searches.
        /// </summary>
        FocusObject = 1,

        /// <summary>
        /// Suggestion should not stop the search, instead after the suggestion is selected
        /// the current property will be focused and the search will restart, meaning follow
        /// up suggestions would only relate to values compatible with this property
        /// </summary>
        FocusProperty = 2,

        /// <summary>
        /// Suggestion should not stop the search, instead after the suggestion is selected
        /// the current property editor will be opened.
        /// </summary>
        OpenEditor = 3,
        // chosen: the tree holds no value for this
        FocusBody = 4,
        Open = 5,
        SearchForDuplicates = 6,
        Select = 7
    }

    /// <summary>
    /// The base interface for suggestions.
    /// Classes that inherit from this must specify what is their return type with generics.
    /// This is used for descendants of this interface in the suggestions parser, as they should:
    /// * Use the return type to infer which dynamic menu it should be put into.
    /// * Pass their return value to suggestion callbacks.
    /// </summary>
    public interface ISuggestion
    {
        /// <summary>
        /// Text shown for the suggestion in the menu.
        /// </summary>
        string DisplayText { get; }

        /// <summary>
        /// Longer description shown with the suggestion.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// The confidence level is used to sort suggestions
        /// </summary>
        double ConfidenceLevel { get; }

        /// <summary>
        /// Icon shown next to the suggestion.
        /// </summary>
        IIcon Icon { get; }

        /// <summary>
        /// Indicates if the suggestion text should be highlighted
        /// when widthdrawing from confidence evaluation based on
        /// the search number
        /// </summary>
        bool Highlighted { get; }

        /// <summary>
        /// Indicates if the criteria for confidence was based on
        /// a string comparison
        /// </summary>
        bool ShouldShowStars { get; }
    }

    /// <summary>
    /// A suggestion that can return values.
    /// </summary>
    /// <typeparam name="TSuggestionReturnType">The value type this suggestion returns</typeparam>
    public interface IValueSuggestion<out TSuggestionReturnType> : ISuggestion
    {
        /// <summary>
        /// The value passed to suggestion callbacks. Its type also decides which dynamic menu the
        /// suggestion goes into.
        /// </summary>
        TSuggestionReturnType Value { get; }
    }
}
