/*
 * Describes one suggestion entry. ApplyAction produces the T result when the suggestion is
 * applied, and FollowingInteraction says what comes after.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Suggestions;
using System;

namespace ServiceStudio.Presenter
{
    public class SuggestionItem<T>
    {
        public string Key { get; set; }
        public string DisplayText { get; set; }
        public string Tooltip { get; set; }
        public Icon Icon { get; set; }
        public string Kind { get; set; }
        public bool IsHighlighted { get; set; }
        public bool ShouldShowStars { get; set; }
        public SuggestionFollowUp FollowingInteraction { get; set; }
        public Func<T> ApplyAction { get; set; }
    }
}
