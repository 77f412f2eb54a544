// ServiceStudio.Presenter.TermsHelper: the data set editor's terms, read from TermsHelper.resx beside this file (embedded as
// "ServiceStudio.Presenter.TermsHelper"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class TermsHelper
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(TermsHelper).FullName, typeof(TermsHelper).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string DataSetEditor_AttributeTooltip => Get(nameof(DataSetEditor_AttributeTooltip));
        public static string DataSetEditor_ChangesPreservedLabel => Get(nameof(DataSetEditor_ChangesPreservedLabel));
        public static string DataSetEditor_CouldNotDeleteRecordsLabel => Get(nameof(DataSetEditor_CouldNotDeleteRecordsLabel));
        public static string DataSetEditor_CouldNotSaveCreatedRecordsLabel => Get(nameof(DataSetEditor_CouldNotSaveCreatedRecordsLabel));
        public static string DataSetEditor_CouldNotSaveUpdatedRecordsLabel => Get(nameof(DataSetEditor_CouldNotSaveUpdatedRecordsLabel));
        public static string DataSetEditor_PendingSaveLabel => Get(nameof(DataSetEditor_PendingSaveLabel));
        public static string DataSetEditor_RecordLabel => Get(nameof(DataSetEditor_RecordLabel));
        public static string DataSetEditor_RecordsFailedToSaveLabel => Get(nameof(DataSetEditor_RecordsFailedToSaveLabel));
        public static string DataSetEditor_RecordsPluralLabel => Get(nameof(DataSetEditor_RecordsPluralLabel));
        public static string DataSet_KeyLabel => Get(nameof(DataSet_KeyLabel));
        public static string Datasets_DataHasBeenSavedLabel => Get(nameof(Datasets_DataHasBeenSavedLabel));
    }
}
