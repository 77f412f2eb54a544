/*
 * Shows translation entries in an editable, sortable, multi-select data grid and writes the user's
 * changes back to the model. The constructor builds the lookup from behavior display names,
 * subscribes to the view's cell events, and sets up the view and its footer. Cell edits go through
 * OnCellEditionEnded and footer clicks through OnFooterButtonClicked to the three update methods.
 * Each of those runs the model change inside Command.Execute, refreshes the affected rows and then
 * hands the whole root item list back to the editor presenter. Filtering reads its search text,
 * behavior and scope from that same presenter, and interaction counters build up in a private
 * struct until GetCustomTelemetryData reports them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.TranslationsEditor;

/// <summary>
/// Grid items are TranslationEntry objects, and each row holds one entry.
/// </summary>
public class TranslationsEditorDataGridPresenter : AbstractDataGridEditorPresenter<TranslationEntry>, ITranslationsEditorDataGridPresenter
{
     /// <summary>
     /// Shared editor presenter: it supplies CurrentLocale, SearchString, BehaviorSelected,
     /// FilterScope and ObjectInEdition, and it receives every updated entry list and view
     /// generation.
     /// </summary>
     private readonly ITranslationsEditorPresenter translationsEditorPresenter;
    private readonly DataGridTelemetry dataGridTelemetry;

    internal const string TargetKey = "target";

    /// <summary>
    /// Sets the order of the three behaviors offered in the behavior choice cell, and is also the
    /// source for the display-name lookup built in the constructor.
    /// </summary>
    private static readonly IEnumerable<TranslationBehavior> sortedTranslationBehavior = new List<TranslationBehavior>
    {
        TranslationBehavior.AutomaticTranslation, TranslationBehavior.DontTranslate, TranslationBehavior.ToDefine
    };

    /// <summary>
    /// Only cells in these two columns get the hover icon, and only these columns answer
    /// double-clicks and icon clicks by navigating to the entry's origin.
    /// </summary>
    private readonly string[] dialogTriggerColumns = { TranslationStatusDefaults.DontTranslateButtonCaption, TranslationStatusDefaults.TranslatedBadgeText };

    /// <summary>
    /// Maps a display name back to its behavior, because the choice cell hands back the label
    /// string rather than the enum value. ToDictionary throws if two behaviors share a display
    /// name.
    /// </summary>
    private readonly Dictionary<string, TranslationBehavior> behaviorTranslationStrings;

    /// <summary>
    /// Mutable struct held in a field, so statements such as customTelemetryData.TextEditCount++
    /// change the stored copy in place.
    /// </summary>
    private TelemetryCounters customTelemetryData;

    public TranslationsEditorDataGridPresenter(string id, ITranslationsEditorPresenter translationsEditorPresenter, IDataGridView view, DataGridTelemetry dataGridTelemetry) : base(id, translationsEditorPresenter, MergeContext.LocalPresenter, view)
    {
        this.dataGridTelemetry = dataGridTelemetry;
        this.translationsEditorPresenter = translationsEditorPresenter;
        // The struct's default list is null, so it must be created here before any footer click
        // adds a bulk size or telemetry reads it.
        customTelemetryData.BulkChangeSizes = new List<int>();
        behaviorTranslationStrings = sortedTranslationBehavior.ToDictionary(TranslationsHelper.GetDisplayName, b => b);
        // Both handlers only act on dialog trigger columns and return early for all other columns.
        view.CellDoubleClicked += View_CellDoubleClicked;
        view.CellIconClicked += View_CellIconClicked;
        view.RenderCellRightBorder = true;
        SetupView();
        // Builds the footer once setup is done, so the footer's buttons and selected-count message
        // are shown from the start.
        RefreshFooter();
    }

    protected override bool IsColumnsSortEnabled => true;

    protected override bool AutoSortItems => false;

    protected override SelectionType SelectionType => SelectionType.MultipleSelection;

    protected override bool IsEditionEnabled => true;

    /// <summary>
    /// When this is true, rows are narrowed by the GetFilteredRowsKeys override below.
    /// </summary>
    protected override bool UseCustomFiltering => true;

    protected ServiceStudio.View.DataGridFooterButton TranslateButton;

    protected ServiceStudio.View.DataGridFooterButton DoNotTranslateButton;

    protected ServiceStudio.View.DataGridFooterButton ToDefineButton;

    /// <summary>
    /// Remembers whether the footer buttons are currently enabled, so OnSelectionChanged rebuilds
    /// the footer only when the selection switches between empty and non-empty.
    /// </summary>
    protected bool AreButtonsEnabled;

    /// <summary>
    /// Called when the locale changes. The translation column header shows the locale's short code,
    /// or fallback text when there is no locale. The column is editable only when a locale exists,
    /// because PerformTranslationUpdate requires CurrentLocale to be set.
    /// </summary>
    public void RefreshLocale()
    {
        ChangeColumnHeader(TranslationStatusDefaults.ToDefineButtonCaption, GetDynamicColumnTitle());

        SetColumnIsEditable(TranslationStatusDefaults.ToDefineButtonCaption, translationsEditorPresenter.CurrentLocale != null);
    }

    /// <summary>
    /// Adds five columns, each with its own comparer, except the last one, which has zero width and
    /// no comparer. The text comparer replaces null Text with an empty string so sorting does not
    /// fail on entries with no text.
    /// </summary>
    protected override void SetupDataGridColumns()
    {
        AddColumn(new DataGridColumn(TranslationStatusDefaults.TranslateButtonCaption, TranslationStatusDefaults.AllFilterCaption, StringResources.LookupString(182357), true, false, new GridDimension(TranslationStatusDefaults.ColumnWidthTranslationBehavior, true), null), (entryA, entryB) => entryA.Behavior.CompareTo(entryB.Behavior));

        AddColumn(new DataGridColumn(TranslationStatusDefaults.DontTranslateButtonCaption, TranslationStatusDefaults.UntranslatedBadgeText, StringResources.LookupString(182393), false, true, new GridDimension(TranslationStatusDefaults.MediumSpacingRatio, true), null), (entryA, entryB) => (entryA.Text ?? string.Empty).CompareTo(entryB.Text ?? string.Empty));

        // Whether this column can be edited is fixed here from the current locale and updated
        // later by RefreshLocale.
        AddColumn(new DataGridColumn(TranslationStatusDefaults.ToDefineButtonCaption, GetDynamicColumnTitle(), StringResources.LookupString(182396), translationsEditorPresenter.CurrentLocale != null, false, new GridDimension(TranslationStatusDefaults.LargeSpacingRatio, true), null), (entryA, entryB) => entryA.Translation.CompareTo(entryB.Translation));

        AddColumn(new DataGridColumn(TranslationStatusDefaults.TranslatedBadgeText, TranslationStatusDefaults.ReviewBadgeText, StringResources.LookupString(182425), false, true, new GridDimension(TranslationStatusDefaults.ColumnWidthTranslationLocation, true), null), (entryA, entryB) => entryA.Location.CompareTo(entryB.Location));

        AddColumn(new DataGridColumn(TranslationStatusDefaults.TranslatedBadgeColor, TranslationStatusDefaults.ReviewBadgeColor, StringResources.LookupString(182416), false, true, new GridDimension(0, true), null, false, false), null);
    }

    private string GetDynamicColumnTitle()
    {
        return translationsEditorPresenter.CurrentLocale != null ? TranslationStatusDefaults.FormatKey(translationsEditorPresenter.CurrentLocale.ShortCodeName) : TranslationStatusDefaults.DefinedBadgeText;
    }

    /// <summary>
    /// An existing row stays valid only if an entry equal to it, by TranslationEntry.Equals, is
    /// still in the new item set, and only if the base checks also pass.
    /// </summary>
    protected override bool ItemIsValid(IEnumerable<TranslationEntry> newObjects, TranslationEntry obj)
    {
        var realObjectFound = newObjects.FirstOrDefault(p => p.Equals(obj)) != null;
        return realObjectFound && base.ItemIsValid(newObjects, obj);
    }

    /// <summary>
    /// The behavior column shows the display name instead of the raw enum value, and this matches
    /// the labels used by the choice editor.
    /// </summary>
    protected override object GetCellValue(DataGridItem<TranslationEntry> row, DataGridColumn column)
    {
        return column.Id.Equals(TranslationStatusDefaults.TranslateButtonCaption) ? TranslationsHelper.GetDisplayName(row.Object.Behavior) : base.GetCellValue(row, column);
    }

    /// <summary>
    /// Makes the behavior cell a non-searchable choice editor, whose options come from
    /// GetCellEditionPredefinedValues.
    /// </summary>
    protected override DataGridCellEditionInfo GetCellEditionInfo(DataGridItem<TranslationEntry> row, DataGridColumn column)
    {
        return column.Id.Equals(TranslationStatusDefaults.TranslateButtonCaption)
            ? new DataGridCellEditionInfo { valueType = CellValueType.Choice, isSearchable = NullableBoolean.False }
            : base.GetCellEditionInfo(row, column);
    }

    protected override PredefinedValue[] GetCellEditionPredefinedValues(DataGridItem<TranslationEntry> row, DataGridColumn column)
    {
        // Each option uses the display name as both label and value, so OnCellEditionEnded
        // receives a display name and resolves it through behaviorTranslationStrings.
        return column.Id.Equals(TranslationStatusDefaults.TranslateButtonCaption)
            ? sortedTranslationBehavior.Select(translationBehavior => new PredefinedValue { label = TranslationsHelper.GetDisplayName(translationBehavior), value = TranslationsHelper.GetDisplayName(translationBehavior) }).ToArray()
            : Array.Empty<PredefinedValue>();
    }

    /// <summary>
    /// The filters are combined with AND. For example, a search string "ok" with DontTranslate
    /// selected keeps only rows whose text, translation or location contains "ok", ignoring case,
    /// and whose behavior is DontTranslate. With no search text, no selected behavior and the scope
    /// equal to the object in edition, every row key is returned.
    /// </summary>
    protected override string[] GetFilteredRowsKeys(IEnumerable<(string rowkey, DataGridItem<TranslationEntry> row)> rowsToFilter)
    {
        var filteredRows = rowsToFilter;

        if (!translationsEditorPresenter.SearchString.IsNullOrEmpty())
        {
            filteredRows = filteredRows.Where(i => i.row.Object.Text.ContainsIgnoreCase(translationsEditorPresenter.SearchString) ||
                                                   i.row.Object.Translation.ContainsIgnoreCase(translationsEditorPresenter.SearchString) ||
                                                   i.row.Object.Location.ContainsIgnoreCase(translationsEditorPresenter.SearchString));
        }

        if (translationsEditorPresenter.BehaviorSelected.HasValue)
        {
            filteredRows = filteredRows.Where(i => i.row.Object.Behavior.Equals(translationsEditorPresenter.BehaviorSelected));
        }

        // The scope filter is skipped when the scope is the object being edited. Otherwise only
        // entries whose object is the scope or lies inside it are kept.
        if (translationsEditorPresenter.FilterScope != translationsEditorPresenter.ObjectInEdition)
        {
            filteredRows = filteredRows.Where(i => i.row.Object.Object.IsOrIsInside(translationsEditorPresenter.FilterScope));
        }

        return filteredRows.Select(i => i.rowkey).ToArray();
    }

    /// <summary>
    /// The two checks are independent, and each one acts only when the value really changed, so an
    /// unchanged edit leaves the model and the counters untouched.
    /// </summary>
    protected override void OnCellEditionEnded(DataGridItem<TranslationEntry> row, DataGridColumn column, string newValue)
    {
        if (column.Id.Equals(TranslationStatusDefaults.ToDefineButtonCaption) && !row.Object.Translation.Equals(newValue))
        {
            PerformTranslationUpdate(row.Object, newValue);
            customTelemetryData.TextEditCount++;
        }

        // Text that matches no known display name fails TryGetValue and is ignored.
        if (column.Id.Equals(TranslationStatusDefaults.TranslateButtonCaption) && behaviorTranslationStrings.TryGetValue(newValue, out var translationBehavior) && !translationBehavior.Equals(row.Object.Behavior))
        {
            UpdateTranslationBehavior(row.Object, translationBehavior);
            customTelemetryData.BehaviorChangeCount++;
        }
    }

    /// <summary>
    /// The footer buttons are enabled only while at least one row is selected.
    /// </summary>
    protected override void OnSelectionChanged()
    {
        base.OnSelectionChanged();
        // Assumes the view also implements IWebView so that its selected row keys can be read.
        var selectedObjects = ((IWebView)view).SelectedObjects.Any();
        if (AreButtonsEnabled == selectedObjects)
        {
            return;
        }

        TranslateButton.isEnabled = DoNotTranslateButton.isEnabled = ToDefineButton.isEnabled = selectedObjects;
        AreButtonsEnabled = selectedObjects;
        RefreshFooter();
    }

    /// <summary>
    /// Adds one hover icon to cells in dialog trigger columns. Other cells get the default value,
    /// meaning no extra info.
    /// </summary>
    protected override DataGridCellExtraInfo GetCellExtraInfo(DataGridItem<TranslationEntry> row, DataGridColumn column)
    {
        return IsDialogTriggerColumn(column.Id)
            ? new DataGridCellExtraInfo
            {
                icons = new[]
                {
                    new DataGridIcon
                    {
                        id = StringResources.LookupString(182445), showOnHover = true, source = StringResources.LookupString(182438), supportsHighContrast = true
                    }
                }
            }
            : default;
    }

    protected override DataGridFooter OnGetFooter()
    {
        return new DataGridFooter
        {
            message = new DataGridFooterMessage
            {
                previousText = TranslationStatusDefaults.SelectedItemsNumber, horizontalAligmentType = DataGridFooterMessageHorizontalAlignType.Right
            },
            buttons = new[]
            {
                TranslateButton, DoNotTranslateButton, ToDefineButton
            }
        };
    }

    /// <summary>
    /// The clicked button's id is parsed as a TranslationBehavior name, and ids that do not parse
    /// are ignored. Enum.TryParse also accepts numeric strings.
    /// </summary>
    protected override void OnFooterButtonClicked(string id, string option)
    {
        if (!Enum.TryParse(id, out TranslationBehavior translationBehavior))
        {
            return;
        }

        // Selected keys are turned into entries before the change. The recorded bulk size counts
        // every selected entry, including ones that already had the chosen behavior.
        var selectedObjects = ((IWebView)view).SelectedObjects.Select(key => GetItemByKey(key).Object).ToList();

        BulkBehaviorChange(selectedObjects, translationBehavior);
        customTelemetryData.BulkChangeSizes.Add(selectedObjects.Count);
    }

    /// <summary>
    /// Virtual, so the context passed to Command.Execute can be replaced in a subclass.
    /// </summary>
    protected virtual PresenterContext GetCurrentPresenterContext()
    {
        return GetPresenterContext();
    }

    /// <summary>
    /// The buttons are created with the current AreButtonsEnabled state, which is false until a
    /// selection exists.
    /// </summary>
    protected override void SetupViewFooter()
    {
        base.SetupViewFooter();
        
        // Each button's id comes from a string resource and is what OnFooterButtonClicked later
        // tries to parse as a behavior.
        TranslateButton = new ServiceStudio.View.DataGridFooterButton
        {
            id = StringResources.LookupString(182482), isEnabled = AreButtonsEnabled, isVisible = true, label = StringResources.LookupString(182482)
        };
        DoNotTranslateButton = new ServiceStudio.View.DataGridFooterButton
        {
            id = StringResources.LookupString(182504), isEnabled = AreButtonsEnabled, isVisible = true, label = StringResources.LookupString(182522)
        };
        ToDefineButton = new ServiceStudio.View.DataGridFooterButton
        {
            id = StringResources.LookupString(183050), isEnabled = AreButtonsEnabled, isVisible = true, label = StringResources.LookupString(183040)
        };
    }

    private bool IsDialogTriggerColumn(string columnKey)
    {
        return dialogTriggerColumns.Any(c => c.Equals(columnKey));
    }

    private void View_CellDoubleClicked(string rowKey, string columnKey)
    {
        if (!IsDialogTriggerColumn(columnKey))
        {
            return;
        }

        NavigateToOrigin(GetItemByKey(rowKey).Object);
        customTelemetryData.DoubleClicked = true;
    }

    private void View_CellIconClicked(string iconId, string rowKey, string columnKey, double x, double y, double width)
    {
        if (!IsDialogTriggerColumn(columnKey))
        {
            return;
        }

        NavigateToOrigin(GetItemByKey(rowKey).Object);
        customTelemetryData.IconClicked = true;
    }
    
    /// <summary>
    /// Selects the entry's property when it exists and is visible in the properties pane for the
    /// object. Otherwise only the object is selected.
    /// </summary>
    private void NavigateToOrigin(TranslationEntry entry)
    {
        var propertyToSelect = entry.Property;

        if (propertyToSelect != null && entry.Property.IsVisibleInProperties(entry.Object))
        {
            NavigationCommands.Select(Aggregator, entry.Object, entry.Property);
        }
        else
        {
            NavigationCommands.Select(Aggregator, entry.Object, null);
        }
    }

    /// <summary>
    /// The local function is what Command.Execute runs. It sets succeeded, which the code after the
    /// call reads to decide which Translation value the row keeps. The row is then refreshed and
    /// the editor presenter gets the full list.
    /// </summary>
    private void PerformTranslationUpdate(TranslationEntry entry, string value)
    {
        // The model call below dereferences CurrentLocale, so a locale must be set. RefreshLocale
        // ensures this by disabling the column when there is none.
        DebugExtensions.MustBeSet(translationsEditorPresenter.CurrentLocale);
        var succeeded = false;

        void UpdateTranslation()
        {
            succeeded = entry.Object.CreateOrUpdateTranslation(translationsEditorPresenter.CurrentLocale.Culture, entry.Identifier, value);
            translationsEditorPresenter.UpdateViewGeneration(entry.Object.OwnerESpace.ViewGeneration);
        }

        Command.Execute(GetCurrentPresenterContext(), TranslationStatusDefaults.DefinedBadgeColor, UpdateTranslation);
        if (succeeded)
        {
            entry.Translation = value.Substring(0, entry.Object.TextResourcesMaxLength);

            Runtime.Instance.ShowMessage(Aggregator, PresenterMessageId.LangResource_ErrorMaxLengthSingleResource, new[] { entry.Object.TextResourcesMaxLength.ToString() });
        }
        else
        {
            entry.Translation = value;
        }

        PartiallyRefreshData(null, null, entry.ToEnumerable());
        translationsEditorPresenter.UpdateTranslations(RootItems.Select(dataGridItem => dataGridItem.Object).ToList());
    }

    /// <summary>
    /// The entry's Behavior is updated inside the command, right after the model call, so the
    /// in-memory row and the model change together.
    /// </summary>
    private void UpdateTranslationBehavior(TranslationEntry entry, TranslationBehavior newBehavior)
    {
        void UpdateBehavior()
        {
            var translationEntry = entry;
            translationEntry.Object.CreateOrUpdateTranslationBehavior(translationEntry.Identifier, newBehavior);
            translationEntry.Behavior = newBehavior;

            translationsEditorPresenter.UpdateViewGeneration(translationEntry.Object.OwnerESpace.ViewGeneration);
        }

        Command.Execute(GetCurrentPresenterContext(), TranslationStatusDefaults.MissingBadgeText, UpdateBehavior);
        PartiallyRefreshData(null, null, entry.ToEnumerable());
        translationsEditorPresenter.UpdateTranslations(RootItems.Select(dataGridItem => dataGridItem.Object).ToList());
    }
    
    /// <summary>
    /// A null or empty list returns at once. Otherwise only entries whose behavior differs are
    /// changed and refreshed. For example, with three selected entries of which one already has the
    /// target behavior, two are updated.
    /// </summary>
    protected void BulkBehaviorChange(List<TranslationEntry> entries, TranslationBehavior newTranslationBehavior)
    {
        if (entries.IsNullOrEmpty())
        {
            return;
        }

        var entriesToUpdate = entries.Where(e => !e.Behavior.Equals(newTranslationBehavior)).ToList();
        

        void ExecuteBulkBehaviorChange()
        {
            foreach (var entry in entriesToUpdate)
            {
                entry.Object.CreateOrUpdateTranslationBehavior(entry.Identifier, newTranslationBehavior);
                entry.Behavior = newTranslationBehavior;
            }

            // The view generation is taken from the first entry of the full list, not the filtered
            // one, so this still works when every entry already had the target behavior.
            translationsEditorPresenter.UpdateViewGeneration(entries.First().Object.OwnerESpace.ViewGeneration);
        }

        Command.Execute(GetCurrentPresenterContext(), TranslationStatusDefaults.MissingBadgeColor, ExecuteBulkBehaviorChange);
        PartiallyRefreshData(null, null, entriesToUpdate);
        translationsEditorPresenter.UpdateTranslations(RootItems.Select(dataGridItem => dataGridItem.Object).ToList());

    }

    protected override DataGridTelemetry GetTelemetryData()
    {
        return dataGridTelemetry;
    }
    /// <summary>
    /// Reports the counters gathered since construction. The list is handed over by reference and
    /// is not copied.
    /// </summary>
    public TelemetryParameters GetCustomTelemetryData()
    {
        return new TelemetryParameters
        {
            [StringResources.LookupString(183070)] = customTelemetryData.IconClicked,
            [StringResources.LookupString(183087)] = customTelemetryData.DoubleClicked,
            [StringResources.LookupString(183115)] = customTelemetryData.TextEditCount,
            [StringResources.LookupString(183134)] = customTelemetryData.BehaviorChangeCount,
            [StringResources.LookupString(183137)] = customTelemetryData.BulkChangeSizes
        };
    }

    /// <summary>
    /// Per-session interaction counters. The booleans record whether navigation was ever triggered,
    /// and the list holds one size for each footer bulk change.
    /// </summary>
    private struct TelemetryCounters
    {
        public IList<int> BulkChangeSizes { get; set; }
        public int BehaviorChangeCount { get; set; }
        public int TextEditCount { get; set; }
        public bool IconClicked { get; set; }
        public bool DoubleClicked { get; set; }
    }
}
