/*
 * Gathers what the data set editor shows of one data set: state flags, separate error states and
 * decorations for the filter, join and sort sections, allowed interaction groups, the table and
 * its implicit parameters.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// A data set as the data set editor shows it.
    /// </summary>
    public struct DSDataset
    {
        public string key { get; set; }
        public string name { get; set; }
        public ViewIcon icon { get; set; }
        public bool isClientSide { get; set; }
        public bool isGettingData { get; set; }
        public bool isPreviewPausedByPublish { get; set; }
        public bool isValid { get; set; }
        public bool isViewEntityData { get; set; }
        public bool needsLoginForPreview { get; set; }
        public bool showTestValues { get; set; }
        public bool hasEmptyImplicitParametersUsedInJoinsOrFilters { get; set; }
        public bool isAutomaticRefreshPreviewDataEnabled { get; set; }
        public string tenantWithNoRecordsToShow { get; set; }
        public ViewErrorState filtersErrorState { get; set; }
        public ViewErrorState joinsErrorState { get; set; }
        public ViewErrorState sortsErrorState { get; set; }
        public ViewDecoration[] filtersDecorations { get; set; }
        public ViewDecoration[] joinsDecorations { get; set; }
        public ViewDecoration[] sortsDecorations { get; set; }
        public DSAllowedInteractionGroup[] allowedInteractionGroups { get; set; }
        /// <summary>
        /// The DSDataTable struct is held by value, so reading this property returns a copy;
        /// changing that copy's properties leaves the data set unchanged until table is set again.
        /// </summary>
        public DSDataTable table { get; set; }
        public DSParameter[] implicitParameters { get; set; }
        public bool hasPendingChanges { get; set; }
    }
}
