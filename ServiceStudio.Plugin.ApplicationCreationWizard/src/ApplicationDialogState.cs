/*
 * Plain value structs that carry data between the plugin and the new-application dialog: the
 * dialog state, template lists, the app being created, telemetry parameters and sample app
 * descriptions. Being structs, they are copied on assignment, but the arrays inside them are still
 * shared references. A default instance has null strings and arrays, zero numbers, false flags,
 * and kind Unknown.
 */
namespace ServiceStudio.Plugin.ApplicationCreationWizard
{
    public struct ApplicationDialogState
    {
        public double currentStep { get; set; }
        public AppTemplateInfo[] templates { get; set; }
        public AppTemplateInfo[] highlightedTemplates { get; set; }
        public AppInfo appInfo { get; set; }
        public string errorMessage { get; set; }
        public double[] currentPath { get; set; }
        /// <summary>
        /// Defaults to CreationOption.None (0) until an experience is picked.
        /// </summary>
        public CreationOption experienceSelected { get; set; }
        public bool isLoading { get; set; } 
        /// <summary>
        /// Same bool[] shape that OpenForgeResults handlers receive as appKindFilter.
        /// </summary>
        public bool[] sampleAppKindFilter { get; set; }
    }

    /// <summary>
    /// Return type of both the GetTemplates and GetHighlightedTemplates handlers, so a handler can
    /// return an error message alongside, or instead of, the templates.
    /// </summary>
    public struct AppTemplateListInfo
    {
        public AppTemplateInfo[] templates { get; set; }
        public string errorMessage { get; set; }
    }

    public struct AppTemplateInfo
    {
        public string key { get; set; }
        public string label { get; set; }
        public string imgUrl { get; set; }
        public bool defaultThemeIsMobile { get; set; }
        public bool isPhoneAppTemplate { get; set; }
        public string description { get; set; }
        public SegmentationKind applicationKind { get; set; }
        public bool isDisabled { get; set; }
        public string disabledTooltip { get; set; }
    }

    /// <summary>
    /// Returned by GetInitialState handlers; applicationKind defaults to Unknown, which is also
    /// None.
    /// </summary>
    public struct AppInfo
    {
        public string appName { get; set; }
        public string appDescription { get; set; }
        public string iconBackground { get; set; }
        public string icon { get; set; }
        public string preProcessedIcon { get; set; }
        public string templateKey { get; set; }
        public SegmentationKind applicationKind { get; set; }
    }

    /// <summary>
    /// Element type of the array passed to SendTelemetryEvent handlers; each entry pairs one
    /// parameter name with its list of info strings.
    /// </summary>
    public struct TelemetryEventParameters
    {
        public string parameter { get; set; }
        public string[] info { get; set; }
    }

    /// <summary>
    /// GetSampleApps handlers return arrays of these, and OpenLivePreviewUrl handlers receive a
    /// whole instance rather than just its URL.
    /// </summary>
    public struct SampleAppInfo
    {
        public string appKey { get; set; }
        public string appName { get; set; }
        public SegmentationKind appKind { get; set; }
        public string appImageUrl { get; set; }
        public string appInfoDescription { get; set; }
        public string[] appInfoScreenshotsUrls { get; set; }
        public string appInfoDocumentationUrl { get; set; }
        public string livePreviewURL { get; set; }
    }

}
