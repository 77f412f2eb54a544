// ServiceStudio.Presenter.DSEPrsr: the data set editor presenter's labels, read from DSEPrsr.resx beside this file (embedded as
// "ServiceStudio.Presenter.DSEPrsr"), in the form a designer-generated resource class has.
using System.Globalization;
using System.Resources;

namespace ServiceStudio.Presenter
{
    public static class DSEPrsr
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager(typeof(DSEPrsr).FullName, typeof(DSEPrsr).Assembly);

        /// <summary>
        /// The culture the strings are looked up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Get(string name) => ResourceManager.GetString(name, Culture);

        public static string AddNewLinesInDatatable => Get(nameof(AddNewLinesInDatatable));
        public static string ContextualActionLabelAddInDatatable => Get(nameof(ContextualActionLabelAddInDatatable));
        public static string ContextualActionLabelEditEntityData => Get(nameof(ContextualActionLabelEditEntityData));
        public static string ContextualActionLabelMoveColumnDown => Get(nameof(ContextualActionLabelMoveColumnDown));
        public static string ContextualActionLabelMoveColumnLeft => Get(nameof(ContextualActionLabelMoveColumnLeft));
        public static string ContextualActionLabelNavigateToSource => Get(nameof(ContextualActionLabelNavigateToSource));
        public static string ContextualActionLabelRemoveFromDatatable => Get(nameof(ContextualActionLabelRemoveFromDatatable));
        public static string NavigateToDatatableRow => Get(nameof(NavigateToDatatableRow));
        public static string RemoveLinesFromDatatable => Get(nameof(RemoveLinesFromDatatable));
        public static string TableActionsGroup => Get(nameof(TableActionsGroup));
    }
}
