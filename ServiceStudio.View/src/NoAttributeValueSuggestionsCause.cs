namespace ServiceStudio.View
{
    /// <summary>
    /// Represents an option of the NoAttributeValueSuggestions
    /// </summary>
    public enum NoAttributeValueSuggestionsCause
    {
        /// <summary>
        /// None means suggestions were not suppressed; the other members give the reason.
        /// </summary>
        None,
        NoRecordsInTargetEntity,
        NoPermissionsToAccessTargetEntity,
        TargetEntityBelongsToProtectedModule,
        UnknownError,
        // chosen: the tree holds no value for this
        FetchFailed,
        Unauthorized
    }
}
