// ServiceStudio.Presenter.PresenterStrings: texts the presenters show, read from PresenterStrings.resx beside this file (embedded as "ServiceStudio.Presenter.PresenterStrings"),
// in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Static accessor over the PresenterStrings resources. It is built the same way as the other
    /// resource classes here but has its own manager and its own Culture.
    /// </summary>
    public static class PresenterStrings
    {
        /// <summary>
        /// This class keeps its own cache; the managers of the other resource classes are separate
        /// objects, even within this assembly.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// typeof(PresenterStrings).FullName gives the base name, so the class and its embedded
        /// resource must share namespace and name.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(PresenterStrings).FullName, typeof(PresenterStrings).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Setting Culture here changes only this class: a culture set on Messages.Culture leaves
        /// these strings in the current UI culture.
        /// </summary>
        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        /// <summary>
        /// Each property does one lookup per read, and nothing here keeps the returned string, so
        /// reading the same property twice calls GetString twice.
        /// </summary>
        public static string AddRemoveModulesPicker_Instructions => Get(nameof(AddRemoveModulesPicker_Instructions));
        public static string AddRemoveModulesPicker_MultiNameDescription => Get(nameof(AddRemoveModulesPicker_MultiNameDescription));
        public static string AddRemoveModulesPicker_NameQuestion => Get(nameof(AddRemoveModulesPicker_NameQuestion));
        public static string AddRemoveModulesPicker_SearchPlaceholder => Get(nameof(AddRemoveModulesPicker_SearchPlaceholder));
        public static string AddRemoveModulesPicker_TopTitle => Get(nameof(AddRemoveModulesPicker_TopTitle));
        public static string ApplicationOperations_DownloadApplicationFromWeb_Caption => Get(nameof(ApplicationOperations_DownloadApplicationFromWeb_Caption));
        public static string OpenMessageExtractingESDescription => Get(nameof(OpenMessageExtractingESDescription));
        public static string OpenMessageLoadingESDescription => Get(nameof(OpenMessageLoadingESDescription));
        public static string OpenMessageUpgradingESDescription => Get(nameof(OpenMessageUpgradingESDescription));
        public static string ServerPage_CreateApplication => Get(nameof(ServerPage_CreateApplication));
        public static string ServerPage_DeleteAppQuestionName => Get(nameof(ServerPage_DeleteAppQuestionName));
        public static string ServerPage_ListingAvailableApps => Get(nameof(ServerPage_ListingAvailableApps));
        public static string ServerPage_MoveModuleToAppDialogSearchPlaceholder => Get(nameof(ServerPage_MoveModuleToAppDialogSearchPlaceholder));
        public static string ServerPage_MoveModuleToAppDialogTitle => Get(nameof(ServerPage_MoveModuleToAppDialogTitle));
        public static string ServerPage_MultiKindApplications => Get(nameof(ServerPage_MultiKindApplications));
        /// <summary>
        /// As with every key here, renaming VerySlowOpenESpace needs the same rename in the resx,
        /// or the property returns null.
        /// </summary>
        public static string VerySlowOpenESpace => Get(nameof(VerySlowOpenESpace));
    }
}
