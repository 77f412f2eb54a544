/*
 * Presenter for a styles editor panel that shows and edits the CSS rule under the caret of the
 * stylesheet being edited. It follows the current command target from the provider. When the view
 * asks for styles info, it parses the rule at the caret and returns the rule's properties, the
 * class list and color suggestions. Edits from the view come back as property dictionaries, are
 * merged into the stylesheet text at the caret inside an undoable command, and are reported to
 * telemetry. Refreshes are gated by the last seen stylesheet key and generation, and by a
 * selection generation counter. View handlers are tied to ownerUniqueId so the presenter releases
 * the view once it stops owning it.
 */
#nullable enable

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;
using ServiceStudio.View;
using System.Diagnostics;
using CssProperty = ServiceStudio.Model.HtmlModel.CssProperty;

namespace ServiceStudio.Presenter;

public class StylesEditorPresenter :
    AbstractEditorPresenter,
    IStylesEditorPresenter
{
    protected readonly IStylesEditorView view;
    protected readonly StylesEditor.IStylesProvider provider;
    /// <summary>
    /// Set only through UpdateCommandTarget. When it is an IManualTextSelectionCommandTarget, its
    /// SelectionStart picks the rule that is displayed and edited.
    /// </summary>
    protected ICommandTarget? selectedCommandTarget;
    /// <summary>
    /// Snapshot of the stylesheet's classes, sent to the view as existingClasses. It stays null
    /// until a stylesheet is first seen and is retaken only when the stylesheet generation differs
    /// from lastStyleSheetViewGeneration.
    /// </summary>
    private string[]? allCssClasses;
    /// <summary>
    /// Sent to the view as selectionGeneration. It is incremented when the command target changes
    /// and when a refresh happens during undo or redo.
    /// </summary>
    private long styleSelectionGeneration;
    protected ThemeUtils? themeUtils;
    /// <summary>
    /// Recorded together with lastStyleSheetViewGeneration after each refresh; ShouldRefresh
    /// compares both against the current stylesheet.
    /// </summary>
    protected ObjectKey? lastApplicableStyleSheetKey;
    /// <summary>
    /// Keeps TryRemoveViewEventHandlers from unsubscribing twice, for example once on an owner
    /// change and again on Dispose.
    /// </summary>
    private bool isViewEventHandlersSubscribed;
    /// <summary>
    /// Fallback returned by SuggestedColors when theme colors are unavailable.
    /// </summary>
    private string[]? suggestedColors;
    /// <summary>
    /// The value -1 means no stylesheet has been shown yet, so the first real generation always
    /// counts as a change.
    /// </summary>
    protected long lastStyleSheetViewGeneration = -1;

    private static readonly TraceSwitch TraceSwitch = new OSTraceSwitch(nameof(StylesEditorPresenter), string.Empty);
    /// <summary>
    /// Written to the view at construction and compared in DisposeView and on OwnerChanged, so a
    /// presenter that lost the view neither disposes it nor keeps its handlers.
    /// </summary>
    private readonly Guid ownerUniqueId = Guid.NewGuid();

    /// <summary>
    /// Static suggestion lists, passed unchanged to the view every time it requests styles info.
    /// </summary>
    internal static readonly string[] WidthSuggestions = new string[]
    {
        CssProperty.FlexBasis.ToHtml(),
        CssPropertyValues.SizeAuto,
        CssProperty.Width.ToHtml(),
        CssProperty.MinWidth.ToHtml(),
        CssProperty.MaxWidth.ToHtml(),
        CssProperty.FlexBasis.ToHtml()
    };

    internal static readonly string[] MarginLeftSuggestions = new string[]
    {
        CssPropertyValues.SizeAuto, CssProperty.FlexBasis.ToHtml(), CssProperty.Calc.ToHtml(), CssProperty.FlexGrow.ToHtml(), CssProperty.FlexShrink.ToHtml(), CssProperty.Width.ToHtml()
    };

    /// <summary>
    /// Only Value is filled in by this class, in SendTelemetryChange.
    /// </summary>
    [Serializable]
    [DoNotObfuscate]
    protected class TelemetryCustomInfo :
        ITelemetryParameters
    {
        public int? CustomStyles;
        public string? WidgetId;
        public string? WidgetDisplayName;
        public string? Value;
    }

    /// <summary>
    /// Of these constants, this class reads StyleAction and StylesEditorTarget.
    /// </summary>
    protected static class Telemetry
    {
        internal const string ClassProp = "Class";
        internal const string CSSEditorTarget = "CSSEditor";
        internal const string DynamicTarget = "Dynamic";
        internal const string StyleAction = "Style";
        internal const string StyleClassesTarget = "StyleClasses";
        internal const string StylesEditorTarget = "StylesEditor";
        internal const string SystemError = "StylesEditor disabled";
        internal const string StylesInspectorTarget = "StylesInspector";
    }

    #region Events and properties

    /// <summary>
    /// Subscriptions go straight to the view, so handlers are attached to the view itself rather
    /// than stored here.
    /// </summary>
    public override event Action? ScrollPositionChanged
    {
        add
        {
            view.ScrollPositionChanged += value;
        }
        remove
        {
            view.ScrollPositionChanged -= value;
        }
    }

    public StylesEditorPresenter(string id, IPresenter parentPresenter, StylesEditor.IStylesProvider provider, IStylesEditorView view) :
        base(id, parentPresenter as AbstractPresenter, MergeContext.None, view)
    {
        // The owner id is claimed before any handlers are added, so owner-change and dispose
        // checks already see this presenter as the owner.
        view.OwnerUniqueId = ownerUniqueId;

        this.view = view;
        this.provider = provider;

        this.provider.CommandTargetChanged += this.OnCommandTargetChanged;

        ICommandTarget? commandTarget = provider.GetCommandTarget();

        // if target is WidgetCaretPosition, getCommandTarget should wait for CommandTargetChanged event
        if (!(commandTarget is WidgetCaretPosition))
        {
            // The bool result is ignored here, because the constructor does not refresh the view;
            // view.Load below does the first load.
            _ = this.UpdateCommandTarget(commandTarget);
        }

        // Class snapshot work only runs when the provider's edited object is a stylesheet.
        if (this.ApplicableStyleSheet != null)
        {
            this.CheckFirstLoad();
            this.HandleThemeUtils();
        }

        this.AddViewEventHandlers();

        view.Load();
    }

    public event Action? Focused;

    /// <summary>
    /// Mirrors the last value reported by the view's FocusChanged event.
    /// </summary>
    public bool HasFocus
    {
        get;
        private set;
    }

    #endregion

    private void CheckFirstLoad()
    {
        using (TraceExtensions.StartOperation(TraceSwitch, nameof(CheckFirstLoad)))
        {
        }
    }

    /// <summary>
    /// Only snapshots the class list. It does not update lastStyleSheetViewGeneration, so the first
    /// InnerRefreshView takes the snapshot again.
    /// </summary>
    private void HandleThemeUtils()
    {
        using (TraceExtensions.StartOperation(TraceSwitch, nameof(HandleThemeUtils)))
        {
            var styles = ApplicableStyleSheet;
            // The property pattern skips a null stylesheet. At construction the stored generation
            // is -1, so any other generation matches.
            if (styles is { Generation: var generation } && generation != this.lastStyleSheetViewGeneration)
            {
                this.allCssClasses = styles.AllCssClasses.ToArray();
            }
        }
    }

    #region Overrides

    /// <summary>
    /// Overrides that add handlers must remove the same handlers in RemoveViewEventHandlers,
    /// because both are paired through isViewEventHandlersSubscribed.
    /// </summary>
    protected virtual void AddViewEventHandlers()
    {
        view.FocusChanged += this.OnViewFocusChanged;
        this.view.OwnerChanged += this.RemoveViewEventHandlersOnOwnerChanged;
        view.GetStylesInfo += this.GetStylesInfoInView;
        view.StylesChanged += this.OnViewStylesChanged;
        view.AlignmentChanged += this.OnAlignmentChanged;
        this.isViewEventHandlersSubscribed = true;
    }

    /// <summary>
    /// Owner changes where the old owner is another presenter are ignored. Only losing ownership of
    /// this presenter's view detaches its handlers.
    /// </summary>
    private void RemoveViewEventHandlersOnOwnerChanged(Guid oldOwnerId, Guid newOwnerId)
    {
        if (oldOwnerId != ownerUniqueId)
        {
            return;
        }

        this.TryRemoveViewEventHandlers();
    }

    private void TryRemoveViewEventHandlers()
    {
        if (!this.isViewEventHandlersSubscribed)
        {
            return;
        }

        this.RemoveViewEventHandlers();
        this.isViewEventHandlersSubscribed = false;
    }

    /// <summary>
    /// FocusChanged is removed here too, so a presenter that gave up the view no longer receives
    /// focus changes.
    /// </summary>
    protected virtual void RemoveViewEventHandlers()
    {
        view.FocusChanged -= this.OnViewFocusChanged;
        this.view.OwnerChanged -= this.RemoveViewEventHandlersOnOwnerChanged;
        view.GetStylesInfo -= this.GetStylesInfoInView;
        view.StylesChanged -= this.OnViewStylesChanged;
        view.AlignmentChanged -= this.OnAlignmentChanged;
    }

    public override int HelpId
    {
        get
        {
            return 30148;
        }
    }

    protected override bool InnerShouldStoreState
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// The provider subscription is removed so a disposed presenter no longer reacts to target
    /// changes. TryRemoveViewEventHandlers is a no-op if an owner change already detached the view
    /// handlers.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();

        this.provider.CommandTargetChanged -= this.OnCommandTargetChanged;
        this.TryRemoveViewEventHandlers();
    }

    /// <summary>
    /// The view is disposed only if this presenter still owns it; otherwise the new owner keeps a
    /// live view.
    /// </summary>
    protected override void DisposeView()
    {
        if (view.OwnerUniqueId != ownerUniqueId)
        {
            return;
        }

        base.DisposeView();
    }

    /// <summary>
    /// Because of short-circuiting, the base handler is reached only when
    /// HandleBuiltinTextEditionShortcut returns true and the key is not SelectAll. The result is
    /// true only if all three checks pass.
    /// </summary>
    internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
    {
        return HandleBuiltinTextEditionShortcut(key)
            && key != ShortcutKey.SelectAll
            && base.InnerOnKeyPressed(key, checkParent);
    }

    #endregion

    protected virtual PropertySource DefaultPropertySource
    {
        get
        {
            return PropertySource.Widget;
        }
    }

    /// <summary>
    /// A non-null ObjectInEdition that is not an ICssStyleSheet makes this cast throw
    /// InvalidCastException.
    /// </summary>
    protected virtual ICssStyleSheet? ApplicableStyleSheet
    {
        get
        {
            return (ICssStyleSheet?)this.provider.ObjectInEdition;
        }
    }

    /// <summary>
    /// Theme colors are used only when the ThemeEditor feature is on, a stylesheet exists and the
    /// theme yields at least one color. Otherwise the stored fallback is used, or an empty array.
    /// The setter only stores the fallback.
    /// </summary>
    protected string[] SuggestedColors
    {
        get
        {
            return ModelFeatures.ModelFeatures.ThemeEditor.CanBeUsedInServiceStudio(this.Aggregator) &&
                ApplicableStyleSheet is { } styleSheet &&
                this.GetThemeColorSuggestions(styleSheet.Owner) is { } suggestions &&
                !suggestions.IsNullOrEmpty()
                    ?
                suggestions.ToArray() :
                this.suggestedColors ?? [];
        }
        set
        {
            this.suggestedColors = value;
        }
    }

    public override TextSelection? TextSelection
    {
        get
        {
            return null;
        }
        set
        {
            // not supported
        }
    }

    public override double HorizontalScrollPosition
    {
        get
        {
            return view.HorizontalScrollPosition;
        }
        set
        {
            view.HorizontalScrollPosition = value;
        }
    }

    public override double VerticalScrollPosition
    {
        get
        {
            return view.VerticalScrollPosition;
        }
        set
        {
            view.VerticalScrollPosition = value;
        }
    }

    /// <summary>
    /// The base refresh always runs. The stylesheet-specific work below runs only when
    /// ShouldRefresh reports a new object or generation.
    /// </summary>
    protected override void InnerRefreshView()
    {
        using (TraceExtensions.StartOperation(TraceSwitch, nameof(InnerRefreshView)))
        {
            base.InnerRefreshView();

            //NOTE: this will block refresh on the view if this refresh is not
            //necessary, i.e. the object is the same and there were no changes.
            //But in general, the presenter shouldn't even get this kind of events
            if (this.ShouldRefresh())
            {
                var styleSheet = this.ApplicableStyleSheet;

                // Increment generation counter if anything could have changed the view
                if (UndoManager.InsideUndoOrRedo)
                {
                    this.styleSelectionGeneration++;
                }
                // If style sheet is different, update class list immediately.
                if (styleSheet is { Generation: var generation } && generation != this.lastStyleSheetViewGeneration)
                {
                    this.allCssClasses = styleSheet.AllCssClasses.ToArray();
                }

                this.RefreshStylesInfoInView();

                // Stored after refreshing, so the next ShouldRefresh call compares against what
                // the view just received.
                this.lastApplicableStyleSheetKey = styleSheet?.Key;
                this.lastStyleSheetViewGeneration = styleSheet != null ? styleSheet.Generation : -1;
            }
        }
    }

    protected void RefreshStylesInfoInView()
    {
        // When the provider is unavailable the view is left as it is, which also skips the
        // GetStylesInfo round trip.
        if (!this.provider.IsAvailable)
        {
            return;
        }

        this.view.RefreshStylesInfo();
    }

    /// <summary>
    /// Example: same key, current generation 5 and last shown 4 gives true; same key and generation
    /// 4 gives false. An unavailable provider always gives false.
    /// </summary>
    protected virtual bool ShouldRefresh()
    {
        return this.provider.IsAvailable &&
                (this.lastApplicableStyleSheetKey != this.ApplicableStyleSheet?.Key ||
                this.ApplicableStyleSheet?.Generation != this.lastStyleSheetViewGeneration);
    }

    /// <summary>
    /// Here it always accepts the target. An override returning false makes OnCommandTargetChanged
    /// skip the generation bump and the refresh.
    /// </summary>
    protected virtual bool UpdateCommandTarget(ICommandTarget? newCommandTarget)
    {
        this.selectedCommandTarget = newCommandTarget;
        return true;
    }

    protected virtual void SendTelemetryChange(string target, string? value)
    {
        SSTelemetry.SystemEvent.Change(
            Telemetry.StyleAction,
            Telemetry.StylesEditorTarget,
            target,
            null,
            new TelemetryCustomInfo { Value = value });
    }

    /// <summary>
    /// Chooses the same text that OnStylesChanged writes to, so reading and merging work on one
    /// string: UserEffectiveValue when the ThemeEditor feature is on and it is non-empty, otherwise
    /// EffectiveValue.
    /// </summary>
    private string GetOwnerThemeCssEffectiveValue(ICssStyleSheet styleSheet) =>
        ModelFeatures.ModelFeatures.ThemeEditor.CanBeUsedInServiceStudio(this.Aggregator) && !styleSheet.UserEffectiveValue.IsNullOrEmpty()
            ? styleSheet.UserEffectiveValue
            : styleSheet.EffectiveValue;

    /// <summary>
    /// The result stays read-only with an empty property list unless the target is a text-selection
    /// provider and the rule at the caret has an editable selector.
    /// </summary>
    protected virtual StylesEditorInfo UpdateStylesEditorInfo(StylesEditorInfo info)
    {
        using (TraceExtensions.StartOperation(TraceSwitch, nameof(RefreshStylesInfoInView)))
        {
            bool isReadOnly = true;
            CSSProperty[] properties = [];

            if (this.selectedCommandTarget is IManualTextSelectionCommandTarget textSelectionProvider)
            {
                // if there is a text selection provider, there's always a CssStyleSheet. Get its current content
                // to parse it
                string ruleSet = this.GetOwnerThemeCssEffectiveValue(this.ApplicableStyleSheet!);

                // the text provider may not yet be valid; make sure it fits within the current ruleset
                int textPoint = Math.Min(textSelectionProvider.SelectionStart, ruleSet.Length);

                // get the style rules defined in the current ruleset under the given cursor	
                CssPropertyDictionary styleProperties;
                bool isSelectorEditable;
                const string GetRulePropertiesAtTraceCategory = "GetRulePropertiesAt";

                using (TraceExtensions.StartOperation(TraceSwitch, GetRulePropertiesAtTraceCategory))
                {
                    styleProperties = BuiltInBehaviors.Styles.SimpleCssRulesParser.GetRulePropertiesAt(ruleSet,
                        textPoint, out isSelectorEditable);
                }

                if (isSelectorEditable)
                {
                    isReadOnly = false;
                    // Enumerating an array copy lets the loop assign entries back into
                    // styleProperties while iterating.
                    foreach (KeyValuePair<string, string> propertyItem in styleProperties.ToArray())
                    {
                        if (propertyItem.Value is not null &&
                            CssVariables.IsCssVariable(propertyItem.Value))
                        {
                            // A CSS variable reference is replaced by its value, resolved in the
                            // same ruleset with the default prefix, so the view shows concrete
                            // values.
                            styleProperties[propertyItem.Key] = CssVariables.GetCssVariableValue(ruleSet, CssVariables.DefaultCssVariablePrefix, propertyItem.Value);
                        }
                    }
                    properties = this.ToViewCssProperties(styleProperties);
                }
            }

            info.isReadOnly = isReadOnly;

            // Colors are filled in for read-only results too.
            info.suggestedColors = this.SuggestedColors;
            info.allStyleProperties = properties;
        }

        return info;
    }

    /// <summary>
    /// Does nothing unless the target is a text-selection provider. The merge runs through
    /// Command.Execute so it becomes one undoable step.
    /// </summary>
    protected virtual void OnStylesChanged(CssPropertyDictionary changedStyles, bool rawStyles)
    {
        ICssStyleSheet? cssStyleSheet = this.ApplicableStyleSheet;

        if (this.selectedCommandTarget is IManualTextSelectionCommandTarget textSelectionProvider)
        {
            // The caret is read before the command runs, so the merge targets the rule that was
            // under the caret when the change arrived.
            int caretPosition = textSelectionProvider.SelectionStart;

            Command.Execute(GetPresenterContext(), global::StringResources.LookupString(90472),
                () =>
                {
                    // Same text choice as GetOwnerThemeCssEffectiveValue, so edits land in the
                    // text the view was built from.
                    if (ModelFeatures.ModelFeatures.ThemeEditor.CanBeUsedInServiceStudio(this.Aggregator) && !cssStyleSheet!.UserEffectiveValue.IsNullOrEmpty())
                    {
                        cssStyleSheet.UserEffectiveValue = BuiltInBehaviors.Styles.StylesGenerator.MergeRulePropertiesAt(
                            cssStyleSheet.UserEffectiveValue, caretPosition, changedStyles);
                    }
                    else
                    {
                        cssStyleSheet!.EffectiveValue = BuiltInBehaviors.Styles.StylesGenerator.MergeRulePropertiesAt(
                            cssStyleSheet.EffectiveValue, caretPosition, changedStyles);
                    }
                }
            );
        }
    }

    protected virtual void OnAlignmentChanged(Alignment alignment)
    {
        string target = CssProperty.TextAlign.ToHtml();
        // Alignments other than Justify, Right and Center give null, so text-align is sent with a
        // null value.
        string? value = ToCssAlignment(alignment);

        CssPropertyDictionary properties = new() { { target, value } };
        this.OnStylesChanged(properties, false);
        this.SendTelemetryChange(target, value);
    }

    /// <summary>
    /// Every property gets DefaultPropertySource, which subclasses can override. A null dictionary
    /// gives an empty array.
    /// </summary>
    protected CSSProperty[] ToViewCssProperties(CssPropertyDictionary? properties)
    {
        if (properties == null)
        {
            return [];
        }

        return properties
            .Select(keyValuePair => new CSSProperty
            {
                name = keyValuePair.Key,
                value = keyValuePair.Value,
                source = this.DefaultPropertySource
            })
            .ToArray();
    }

    protected static string? ToCssAlignment(Alignment alignment)
    {
        return alignment switch
        {
            Alignment.Justify => CssPropertyValues.TextAlignJustify,
            Alignment.Right => CssPropertyValues.TextAlignRight,
            Alignment.Center => CssPropertyValues.TextAlignCenter,
            _ => null
        };
    }

    /// <summary>
    /// Returns an empty sequence when obj is null or no theme is found for it.
    /// </summary>
    protected IEnumerable<string> GetThemeColorSuggestions(AbstractObject? obj)
    {
        if (obj != null && this.HandleThemeUtils(obj))
        {
            return this.themeUtils!.GetColorSuggestions();
        }

        return [];
    }

    /// <summary>
    /// ThemeUtils is built once from the first object with a theme and cached, so later calls
    /// ignore forObj. When no theme is found it stays null, and the lookup runs again on the next
    /// call.
    /// </summary>
    private bool HandleThemeUtils(AbstractObject forObj)
    {
        if (this.themeUtils == null)
        {
            ITheme? theme = ThemeUtils.GetTheme(forObj);
            if (theme == null)
            {
                return false;
            }

            this.themeUtils = new ThemeUtils(theme, theme.OwnerESpace.ESpaceType);
        }

        return true;
    }

    /// <summary>
    /// Fills the fields known without parsing and the selection generation, then
    /// UpdateStylesEditorInfo adds read-only state, colors and properties.
    /// </summary>
    private StylesEditorInfo GetStylesInfoInView()
    {
        StylesEditorInfo info = default;
        info.showStyleOverview = true;

        info.widthSuggestions = WidthSuggestions;
        info.marginLeftSuggestions = MarginLeftSuggestions;
        info.selectionGeneration = this.styleSelectionGeneration;

        info.existingClasses = this.allCssClasses;
        return this.UpdateStylesEditorInfo(info);
    }

    private void OnCommandTargetChanged()
    {
        ICommandTarget? commandTarget = this.provider.GetCommandTarget();

        // if target is WidgetCaretPosition, getCommandTarget should wait for
        // CommandTargetChanged event
        if ((commandTarget is WidgetCaretPosition) || !this.UpdateCommandTarget(commandTarget))
        {
            return;
        }

        // Bumped before refreshing, so the view sees the new selection generation in the info it
        // requests.
        this.styleSelectionGeneration++;

        this.RefreshStylesInfoInView();
    }

    private void OnViewStylesChanged(string[] properties, string[] values, string category)
    {
        // Items are paired by index, so both arrays must have the same length.
        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeEqualTo(properties.Length, values.Length,
            "calling function mustn't pass arrays of different lengths");

        CssPropertyDictionary changedStyles = new();
        // Example: properties ["color"] and values ["red"] give one entry, color mapped to red.
        changedStyles.AddRange(Enumerable.Range(0, properties.Length)
            .Select(i => new KeyValuePair<string, string>(properties[i], values[i])));

        // view only sends one change message at a time.
        this.OnStylesChanged(changedStyles, false);
        // Telemetry looks up the value by category. If category is not one of the changed
        // properties, the value sent is null.
        this.SendTelemetryChange(category, changedStyles.GetValueOrDefault(category));
    }

    private void OnViewFocusChanged(bool hasFocus)
    {
        this.HasFocus = hasFocus;

        if (hasFocus)
        {
            // Focused is raised only on gaining focus; losing focus just updates HasFocus.
            this.Focused?.Invoke();
        }
    }
}
