#region

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// Default shows normal content; each other value shows a smart assistant status.
    /// </summary>
    public enum EditorContentState
    {
        Default,
        ShowingSmartAssistantLoading,
        ShowingSmartAssistantNoResults,
        ShowingSmartAssistantTooManyRetries,
        ShowingSmartAssistantError,
        ShowingSmartAssistantCaringForYou,
        // chosen: the tree holds no value for this
        Disabled,
        NoSuggestions,
        Normalizing
    }
}
