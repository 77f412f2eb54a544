/*
 * Contract for the translations editor module. It exposes its view and a data grid module, raises
 * events for locale, behavior and search changes, workspace sync and breadcrumb clicks, and holds
 * locale, behavior, statistics and breadcrumb settings.
 */
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ITranslationsEditorViewModule
    {
        ITranslationsEditorView View { get; }

        IDataGridViewModule TranslationsEditorDataGrid { get; }

        // Events
        event TranslationsEditorViewSelectedLocaleChangedEventHandler SelectedLocaleChanged;
        event TranslationsEditorViewSelectedBehaviorChangedEventHandler SelectedBehaviorChanged;
        event TranslationsEditorViewSearchValueChangedEventHandler SearchValueChanged;
        event TranslationsEditorViewSynchronizeWithWorkspaceEventHandler SynchronizeWithWorkspace;
        event TranslationsEditorViewBreadcrumbClickedEventHandler BreadcrumbClicked;

        // Properties
        string InitialLocale { set; get; }
        string InitialBehavior { set; get; }
        string[] Locales { set; get; }
        string[] Behaviors { set; get; }
        StatisticsEntry[] Statistics { set; get; }
        BreadcrumbItem[] BreadcrumbItems { set; get; }

        /// <summary>
        /// Updates the locale, the locale list, statistics and breadcrumbs in one call. Behaviors
        /// are not among its parameters.
        /// </summary>
        void RefreshView(string newLocale, string[] locales, StatisticsEntry[] statistics, BreadcrumbItem[] breadcrumbItems);
    }
}
