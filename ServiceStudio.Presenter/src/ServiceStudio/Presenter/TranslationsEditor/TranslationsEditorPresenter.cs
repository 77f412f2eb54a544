/*
 * Runs a translations editor for one eSpace. It loads the visible translation entries for a chosen
 * locale, passes them to a data grid presenter, and keeps the view's locale list, per-behavior
 * statistics and breadcrumb path in step with them. View events change the presenter's state.
 * Behavior, search and scope changes only ask the grid presenter to refilter its rows, while
 * locale changes and model changes reload the entries and hand both the old and new lists to a
 * smart refresher. Usage flags gather in a struct during the session; on close they are sent as
 * one telemetry event, and the chosen locale and behavior are written back to user settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.View;
using ServiceStudio.UserSettings;
using BridaNia.RuntimeCommon;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Presenter.TranslationsEditor;

public class TranslationsEditorPresenter : AbstractEditorPresenter, ITranslationsEditorPresenter
{
    readonly ESpace eSpace;
    readonly ITranslationsHelper translationsHelper;
    readonly ITranslationsEditorView view;
    internal readonly ITranslationsEditorDataGridPresenter translationsListGridPresenter;
    /// <summary>
    /// Built after the first full grid load in the constructor, so every later reload goes through
    /// it with the previous and new lists, compared by deep equality of entries.
    /// </summary>
    internal IDataGridSmartRefresher<TranslationEntry> smartRefresher;
    /// <summary>
    /// Last eSpace view generation this presenter has reflected; InnerRefreshView reloads only when
    /// the model's generation differs from it.
    /// </summary>
    internal long ViewGeneration;

    public Model.Locale CurrentLocale { get; private set; }
    public TranslationBehavior? BehaviorSelected { get; private set; }
    public AbstractObject FilterScope { get; private set; }
    public string SearchString { get; private set; }
    /// <summary>
    /// Replaced as a whole list on each reload, never edited in place; RefreshData keeps the
    /// previous reference so it can be diffed.
    /// </summary>
    internal IList<TranslationEntry> Translations { get; private set; }

    /// <summary>
    /// A mutable struct held in a field, so property assignments on it change this field directly;
    /// exposing it through a property would return copies, and C# rejects setting members on such a
    /// copy.
    /// </summary>
    EditState presenterTelemetryData;
    /// <summary>
    /// Set once when the presenter is created and never reset, so the reported view time is
    /// measured from construction.
    /// </summary>
    readonly DateTime lastViewRefreshDate = DateTime.UtcNow;

    public TranslationsEditorPresenter(
        string id,
        ESpace eSpace,
        IPresenter parentPresenter,
        ITranslationsEditorView view,
        ITranslationsHelper translationsHelper,
        Model.Locale initialLocale
    ) : base(id, parentPresenter, MergeContext.None, view)
    {
        this.eSpace = eSpace;
        this.translationsHelper = translationsHelper;
        this.view = view;
        FilterScope = eSpace;
        // Seeded from the model, so the first InnerRefreshView returns early until the eSpace
        // actually changes.
        ViewGeneration = eSpace.ViewGeneration;
        CurrentLocale = GetInitialLocale(initialLocale);
        presenterTelemetryData.LocaleHistory = CurrentLocale?.ShortCodeName ?? string.Empty;
        BehaviorSelected = GetInitialTranslationBehavior();
        // A null behavior means no behavior filter and is shown as "All", the same text
        // GetInitialTranslationBehavior reads back as null.
        presenterTelemetryData.BehaviorHistory = BehaviorSelected == null ? "All" : TranslationsHelper.GetDisplayName(BehaviorSelected.Value);
        SearchString = string.Empty;
        Translations = translationsHelper.GetVisibleTranslations(eSpace, CurrentLocale);

        // register event handlers
        view.InitialLocale = CurrentLocale?.ShortCodeName;
        view.InitialBehavior = BehaviorSelected == null ? "All" : TranslationsHelper.GetDisplayName(BehaviorSelected.Value);
        view.Locales = GetLocalesList();
        view.Behaviors = GetBehaviors();
        view.Statistics = CalculateStatistics(Translations);
        view.BreadcrumbItems = GetFilterBreadcrumbItems();
        view.SelectedLocaleChanged += View_OnSelectedLocaleChanged;
        view.SelectedBehaviorChanged += OnSelectedBehaviorChanged;
        view.SynchronizeWithWorkspace += View_OnCopyFromWorkspace;
        view.SearchValueChanged += View_OnSearchValueChanged;
        view.BreadcrumbClicked += View_OnBreadcrumbClicked;

        // initial state
        translationsListGridPresenter = PresenterFactory.Current.CreateTranslationEditorDataGridPresenter("translationsListGridPresenter", this, view.TranslationsEditorDataGrid.View, new DataGridTelemetry
        {
            area = "translations",
            label = "list",
            type = "list",
            useCellValueAsLabel = false,
        });
        translationsListGridPresenter.RefreshData(Translations);
        // Created only after RefreshData has filled the grid, so the first load is a plain refresh
        // and later ones are diffs.
        smartRefresher = new DataGridSmartRefresher<TranslationEntry>(
            translationsListGridPresenter,
            new TranslationEntry.TranslationDeepEqualsEntryComparer()
        );
    }

    /// <summary>
    /// Lets a caller mark a generation as already shown, so the next InnerRefreshView with that
    /// generation skips the reload.
    /// </summary>
    public void UpdateViewGeneration(long newViewGeneration) => ViewGeneration = newViewGeneration;

    /// <summary>
    /// Replaces the list and the view header only; the grid presenter and smart refresher are not
    /// told of the new entries here.
    /// </summary>
    public void UpdateTranslations(List<TranslationEntry> newTranslations)
    {
        Translations = newTranslations;
        view.RefreshView(CurrentLocale?.ShortCodeName, GetLocalesList(), CalculateStatistics(Translations), GetFilterBreadcrumbItems());
    }

    protected override void InnerRefreshView()
    {
        if (ObjectInEdition.ViewGeneration == ViewGeneration)
        {
            return;
        }
        var availableLocales = GetAvailableLocales();
        // If the current locale was removed from the eSpace, fall back to the first remaining one
        // by short code; with no locales left this is null and the view receives a null locale
        // name.
        if (!availableLocales.Any(locale => locale.Equals(CurrentLocale)))
        {
            // set new locale if the current one is no longer available
            CurrentLocale = availableLocales.FirstOrDefault();
            // The grid is told of the locale change before RefreshData loads entries for it.
            translationsListGridPresenter.RefreshLocale();
        }
        // Recorded before reloading so the same generation is not processed twice.
        ViewGeneration = ObjectInEdition.ViewGeneration;
        RefreshData();
    }

    /// <summary>
    /// With forceTranslationsLocaleUpdate the helper rebinds the current entries to CurrentLocale;
    /// otherwise it queries the eSpace again for the visible entries.
    /// </summary>
    void RefreshData(bool forceTranslationsLocaleUpdate = false)
    {
        var oldTranslations = Translations;
        Translations = forceTranslationsLocaleUpdate ?
            translationsHelper.UpdateTranslationsLocale(Translations, CurrentLocale) :
            translationsHelper.GetVisibleTranslations(eSpace, CurrentLocale);
        view.RefreshView(CurrentLocale?.ShortCodeName, GetLocalesList(), CalculateStatistics(Translations), GetFilterBreadcrumbItems());
        smartRefresher.SmartRefreshData(Translations, oldTranslations);
    }

    void View_OnCopyFromWorkspace()
    {
        // Scope follows the object selected in the properties presenter, or the whole eSpace when
        // nothing is selected.
        var abstractObject = Aggregator.PropertiesPresenter.ObjectInEdition ?? eSpace;
        SetFilterScope(abstractObject);
        presenterTelemetryData.SynchronizeRequested = true;
    }

    void View_OnSearchValueChanged(string searchValue)
    {
        SearchString = searchValue;
        presenterTelemetryData.SearchChanged = true;

        translationsListGridPresenter.FilterRows();
    }

    internal void OnSelectedBehaviorChanged(string behaviorSelected)
    {
        var translationBehavior = TranslationsHelper.GetTranslationBehavior(behaviorSelected);
        BehaviorSelected = translationBehavior;
        presenterTelemetryData.BehaviorChanged = true;
        presenterTelemetryData.BehaviorHistory += "," + behaviorSelected;

        translationsListGridPresenter.FilterRows();
    }

    void View_OnSelectedLocaleChanged(string id)
    {
        presenterTelemetryData.LocaleSelected = true;
        SetSelectedLocale(GetLocaleById(id));
    }

    void View_OnBreadcrumbClicked(double id)
    {
        // Breadcrumb ids come back as doubles; going through the string form accepts whole values
        // such as 2 and ignores ones like 1.5, whose text does not parse as an int.
        var parsedId = int.TryParse(id.ToString(), out var pathIndex);
        if (!parsedId)
        {
            return;
        }

        presenterTelemetryData.BreadcrumbClicked = true;
        presenterTelemetryData.BreadcrumbClickCount++;
        var path = FilterScope.GetObjectsInPath();
        // Breadcrumb ids are positions in FilterScope.GetPath(), so the same position is looked up
        // in GetObjectsInPath(); ElementAt throws if the index is past the end.
        var newFilterScope = path.ElementAt(pathIndex);
        SetFilterScope(newFilterScope);
    }

    public void SetSelectedLocale(Model.Locale newLocale, bool calledFromProvider = false)
    {
        // A null locale, for example an unknown id from GetLocaleById, or the locale already
        // selected, leaves everything untouched and logs nothing.
        if (newLocale == null || newLocale.Equals(CurrentLocale))
            return;

        CurrentLocale = newLocale;
        if (calledFromProvider)
            presenterTelemetryData.LocaleChangedByUser = true;

        // History grows as a comma-joined list starting from the initial locale, e.g. "en" then
        // "en,pt".
        presenterTelemetryData.LocaleHistory += "," + newLocale.ShortCodeName;
        translationsListGridPresenter.RefreshLocale();
        // Uses the locale-update path so the existing entries are rebound rather than reloaded
        // from the eSpace.
        RefreshData(forceTranslationsLocaleUpdate: true);
    }

    void SetFilterScope(AbstractObject eSpaceFilterScope)
    {
        // Reference comparison, so choosing the current scope again skips the grid refilter and
        // view refresh.
        if (FilterScope == eSpaceFilterScope)
            return;

        FilterScope = eSpaceFilterScope;
        translationsListGridPresenter.FilterRows();
        view.RefreshView(CurrentLocale?.ShortCodeName, GetLocalesList(), CalculateStatistics(Translations), GetFilterBreadcrumbItems());
    }

    /// <summary>
    /// Ids are the 0-based positions of the path titles, which View_OnBreadcrumbClicked relies on.
    /// </summary>
    BreadcrumbItem[] GetFilterBreadcrumbItems() => FilterScope.GetPath().Select((p, i) => new BreadcrumbItem{ id = i, title = p }).ToArray();

    /// <summary>
    /// Always three entries in the order Optional, Extensible, Fixed, each counted over the whole
    /// list, not the filtered rows.
    /// </summary>
    static StatisticsEntry[] CalculateStatistics(ICollection<TranslationEntry> translationEntries) => new[] {
        CalculateTranslationBehaviorStatistics(TranslationBehavior.Optional, "Optional", "#C8C8C8", translationEntries),
        CalculateTranslationBehaviorStatistics(TranslationBehavior.Extensible, "Extensible", "#129548", translationEntries),
        CalculateTranslationBehaviorStatistics(TranslationBehavior.Fixed, "Fixed", "#007AFF", translationEntries)
    };

    // calculate total and percentage of translations in a certain behavior
    static StatisticsEntry CalculateTranslationBehaviorStatistics(TranslationBehavior behavior, string name, string color, ICollection<TranslationEntry> translationEntries)
    {
        if (translationEntries == null || translationEntries.Count == 0)
        {
            return new StatisticsEntry
            {
                name = name,
                color = color,
                percent = 0,
                total = 0
            };
        }
        var count = translationEntries.Count(t => t.Behavior == behavior);
        // Percent of all entries, rounded to two decimals: 3 Fixed out of 10 gives 30, and 1 out
        // of 3 gives 33.33.
        var percent = count == 0 ? 0 : Math.Round((count * 100.0) / translationEntries.Count, 2);
        return new StatisticsEntry
        {
            name = name,
            color = color,
            percent = percent,
            total = count
        };
    }

    Model.Locale GetInitialLocale(Model.Locale defaultLocale)
    {
        // Precedence is the passed locale, then the saved setting matched by short code ignoring
        // case, then the first available locale.
        return defaultLocale ?? GetLocaleById(Settings.Instance.SelectedLocale)
                             ?? GetAvailableLocales().FirstOrDefault();
    }

    Model.Locale GetLocaleById(string id)
    {
        return GetAvailableLocales().FirstOrDefault(locale => StringUtils.EqualsIgnoreCase(locale.ShortCodeName, id));
    }

    string[] GetLocalesList() => GetAvailableLocales().Select(locale => locale.ShortCodeName).ToArray();

    /// <summary>
    /// Sorted by short code with the default string comparer, so every "first locale" fallback is
    /// the first in this order.
    /// </summary>
    IList<Model.Locale> GetAvailableLocales() => eSpace.Locales.OrderBy(locale => locale.ShortCodeName).ToList();

    TranslationBehavior? GetInitialTranslationBehavior()
    {
        var behavior = Settings.Instance.SelectedBehavior;
        if (behavior.IsNullOrEmpty() || behavior == "All")
        {
            return null;
        }

        return TranslationsHelper.GetTranslationBehavior(behavior);
    }

    /// <summary>
    /// Display names follow the declaration order of TranslationBehaviorListFilter values.
    /// </summary>
    static string[] GetBehaviors() => Enum.GetValues(typeof(TranslationBehaviorListFilter)).Cast<TranslationBehaviorListFilter>().Select(filter => filter.DisplayName()).ToArray();

    public void OnClose()
    {
        // A null locale leaves the saved setting unchanged; a null behavior is saved as empty,
        // which GetInitialTranslationBehavior reads as "All".
        if (CurrentLocale != null)
        {
            Settings.Instance.SelectedLocale = CurrentLocale.ShortCodeName;
        }
        Settings.Instance.SelectedBehavior = BehaviorSelected == null ? string.Empty : TranslationsHelper.GetDisplayName(BehaviorSelected.Value);
        ReportViewChanges();
    }

    private void ReportViewChanges()
    {
        SSTelemetry.Statistics.Generic("translations_changes", BuildTelemetryParameters());
    }

    internal TelemetryParameters BuildTelemetryParameters()
    {
        var data = new TelemetryParameters
        {
            [TelemetryConstants.Translations.Name]        = Translations.Count,
            [TelemetryConstants.ViewDate.Name]            = GetTimeSinceLastViewRefresh(lastViewRefreshDate),
            [TelemetryConstants.Search.Name]              = presenterTelemetryData.SearchChanged,
            [TelemetryConstants.CopyFromWorkspace.Name]   = presenterTelemetryData.SynchronizeRequested,
            [TelemetryConstants.Language.Name]            = presenterTelemetryData.LocaleSelected,
            [TelemetryConstants.LanguageUI.Name]          = presenterTelemetryData.LocaleChangedByUser,
            [TelemetryConstants.LanguageFinal.Name]       = presenterTelemetryData.LocaleHistory,
            [TelemetryConstants.FilterScope.Name]         = presenterTelemetryData.BreadcrumbClicked,
            [TelemetryConstants.FilterScopeChanges.Name]  = presenterTelemetryData.BreadcrumbClickCount,
            [TelemetryConstants.Filtered.Name]            = presenterTelemetryData.BehaviorChanged,
            [TelemetryConstants.Filter.Name]              = presenterTelemetryData.BehaviorHistory,
        };
        // The grid presenter's own telemetry entries are appended to the editor's fields.
        data.AddRange(translationsListGridPresenter.GetCustomTelemetryData());
        return data;
    }

    private static int GetTimeSinceLastViewRefresh(DateTime lastViewRefresh)
    {
        // Elapsed milliseconds, with the fractional part dropped by the cast.
        return (int)(DateTime.UtcNow - lastViewRefresh).TotalMilliseconds;
    }

    public override AbstractObject ObjectInEdition => eSpace;

    /// <summary>
    /// The editor has no text selection; reading gives null and setting goes through MustNotBeSet.
    /// </summary>
    public override TextSelection TextSelection { get => null; set => value.MustNotBeSet(); }

    /// <summary>
    /// Session usage data: each boolean stays true once set, the histories keep growing, and
    /// nothing is reset before ReportViewChanges.
    /// </summary>
    struct EditState
    {
        public bool SynchronizeRequested { get; set; }
        public bool SearchChanged { get; set; }
        public bool LocaleChangedByUser { get; set; }
        public bool LocaleSelected { get; set; }
        public string LocaleHistory { get; set; }
        public bool BreadcrumbClicked { get; set; }
        public int BreadcrumbClickCount { get; set; }
        public bool BehaviorChanged { get; set; }
        public string BehaviorHistory { get; set; }
    }
}
