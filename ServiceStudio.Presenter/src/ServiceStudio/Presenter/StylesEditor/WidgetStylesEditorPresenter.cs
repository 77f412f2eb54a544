/*
 * Drives the styles editor panel for the one widget behind the current command target.
 * UpdateStylesEditorInfo builds the view's snapshot from the provider's CSS properties, the
 * widget's custom style, its grid width and offset, and any alignment target. It also caches the
 * provider and view properties that later edits and stylesheet navigation read, so those handlers
 * rely on an earlier snapshot. View events become undoable commands that edit style classes, raw
 * or structured styles or alignment, promote the custom style to a class, or open a stylesheet at
 * a rule. Refreshes are gated by comparing a cached ViewGeneration with the widget's and its
 * alignment target's.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.BuiltInBehaviors.Styles;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.PluginAPI.Model.UI;
using ICustomWidget = ServiceStudio.PluginAPI.Model.UI.ICustomWidget;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Telemetry;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System;
using CssProperty = ServiceStudio.Model.HtmlModel.CssProperty;

namespace ServiceStudio.Presenter.StylesEditor
{
    /// <summary>
    /// Styles editor presenter for a single widget; the parent must implement
    /// IPresenterWithAlignment, because alignment edits and lookups go through it.
    /// </summary>
    public class WidgetStylesEditorPresenter : StylesEditorPresenter, IWidgetStylesEditorPresenter
    {
        /// <summary>
        /// Provider properties from the last snapshot, passed to UpdateCustomStyle in
        /// OnStylesChanged. They are set to null when the provider is unavailable or no loaded
        /// widget is bound.
        /// </summary>
        private CssPropertyDictionaryWithSource cachedProperties;
        /// <summary>
        /// Every provider property for the widget, converted to view rows.
        /// OpenStyleSheetForRule(string) searches it to find the rule that defines a class.
        /// </summary>
        private CSSProperty[] cachedViewProperties = [];
        private IWidgetCommandTarget widgetCommandTarget;
        private readonly IWidgetAlignmentHelper widgetAlignmentHelper;
        /// <summary>
        /// Reported as the read-only reason by GetReadOnlyState when the widget has no style
        /// property.
        /// </summary>
        internal const string NotAvailableReason = "Editing is disabled because this widget does not have a Style Classes property.";
        private const string PromptTitle = "Create Reusable Style Class";
        private const string PromptMessage = "Please specify the style class name to create";

        /// <summary>
        /// Forwards subscriptions to onLayoutPropertyFocused, which ViewLayoutPropertyFocusChanged
        /// invokes when an input in the view gains or loses focus.
        /// </summary>
        public event Action<string, bool> LayoutPropertyFocusChanged
        {
            add { onLayoutPropertyFocused += value; }
            remove { onLayoutPropertyFocused -= value; }
        }

        public WidgetStylesEditorPresenter(string id, IPresenterWithAlignment parentPresenter, IStylesProvider provider, IStylesEditorView view, IWidgetAlignmentHelper widgetAlignmentHelper) : base(id, parentPresenter, provider, view)
        {
            this.widgetAlignmentHelper = widgetAlignmentHelper;
        }

        private Action<string, bool> onLayoutPropertyFocused;

        public void RefreshStyles()
        {
            view.RefreshStylesInfo();
        }

        protected override PropertySource DefaultPropertySource => PropertySource.Style;

        /// <summary>
        /// Null when no widget target is bound; otherwise it is the stylesheet applicable to the
        /// widget's owner.
        /// </summary>
        protected override ICssStyleSheet ApplicableStyleSheet => widgetCommandTarget?.Widget.Owner.ApplicableStyleSheet;

        /// <summary>
        /// For a grid child that supports the Columns dimension and has a width descriptor,
        /// suggestions are the descriptor's predefined values as strings. Any other case, including
        /// no target (null matches only the discard arm), falls back to WidthSuggestions.
        /// </summary>
        private IEnumerable<string> gridWidthSuggestions =>
            widgetCommandTarget?.Widget switch
            {
                IGridChildWidget widget when Dimension.Columns.IsSetIn(widget.SupportedGridDimensions) && widget.GetWidthPropertyDescriptor() is { } descriptor => descriptor.GetPredefinedValues(widgetCommandTarget.Widget).Select(p => p.StringRepresentation),
                _ => WidthSuggestions
            };

        /// <summary>
        /// Same rule as gridWidthSuggestions, but for the Offset dimension and the margin-left
        /// descriptor, falling back to MarginLeftSuggestions.
        /// </summary>
        private IEnumerable<string> gridMarginLeftSuggestions =>
            widgetCommandTarget?.Widget switch
            {
                IGridChildWidget widget when Dimension.Offset.IsSetIn(widget.SupportedGridDimensions) && widget.GetMarginLeftPropertyDescriptor() is { } descriptor => descriptor.GetPredefinedValues(widgetCommandTarget.Widget).Select(p => p.StringRepresentation),
                _ => MarginLeftSuggestions
            };

        /// <summary>
        /// The constructor only accepts an IPresenterWithAlignment parent and hands it to the base
        /// class, so this cast matches that parent.
        /// </summary>
        private IPresenterWithAlignment parent => (IPresenterWithAlignment)ParentPresenter;

        [DoNotObfuscate]
        internal static string GetWidgetDisplayName(AbstractWidget widget)
        {
            // Picks the widget's own name if set, otherwise the custom widget descriptor's display
            // name, otherwise the kind's display name. The result is sanitized and lowercased, and
            // ViewPromoteToClass uses it as the default class name.
            string name = widget.Name;
            string kindDisplayName = !name.IsNullOrEmpty()
                ? name
                : (widget is ICustomWidget customWidget)
                    ? customWidget.CustomWidgetDescriptor.GetDisplayName()
                    : widget.AbstractWidgetKind.DisplayName;
            return SanitizeClassName(kindDisplayName).ToLower();
        }

        /// <summary>
        /// The base handlers go first, then six view events; RemoveViewEventHandlers must detach
        /// exactly the same set so no handler stays attached to the view.
        /// </summary>
        protected override void AddViewEventHandlers()
        {
            base.AddViewEventHandlers();
            view.StyleClassesChanged += ViewStyleClassesChanged;
            view.OpenStyleSheet += ViewOpenStyleSheet;
            view.OpenStyleSheetForRule += ViewOpenStyleSheetForRule;
            view.PromoteToClass += ViewPromoteToClass;
            view.RawStylesChanged += ViewRawStylesChanged;
            view.LayoutPropertyFocusChanged += ViewLayoutPropertyFocusChanged;
        }

        protected override void RemoveViewEventHandlers()
        {
            base.RemoveViewEventHandlers();
            view.StyleClassesChanged -= ViewStyleClassesChanged;
            view.OpenStyleSheet -= ViewOpenStyleSheet;
            view.OpenStyleSheetForRule -= ViewOpenStyleSheetForRule;
            view.PromoteToClass -= ViewPromoteToClass;
            view.RawStylesChanged -= ViewRawStylesChanged;
            view.LayoutPropertyFocusChanged -= ViewLayoutPropertyFocusChanged;
        }

        /// <summary>
        /// A value of -1 means no valid snapshot. UpdateStylesEditorInfo sets it to the widget's
        /// generation, and a target change or an unavailable provider resets it.
        /// </summary>
        private long cachedViewGeneration = -1;

        /// <summary>
        /// Base refresh requests win. With no target it refreshes so the view clears, and while the
        /// widget is unloaded it waits. If the generation matches the widget's, Changed checks the
        /// alignment target; otherwise it refreshes. Example: cached 5, widget 5, alignment target
        /// 7 returns true.
        /// </summary>
        protected override bool ShouldRefresh()
        {
            if (base.ShouldRefresh())
            {
                return true;
            }

            IWidgetCommandTarget target = widgetCommandTarget;

            if (target == null)
            {
                return true;
            }
            if (!target.Widget.IsLoaded)
            {
                return false;
            }

            if (cachedViewGeneration == target.Widget.ViewGeneration)
            {
                return Changed(target);
            }

            return true;
        }

        protected override void SendTelemetryChange(string target, string value)
        {
            // Falls back to empty strings for kind and widget id when no target is bound.
            SSTelemetry.SystemEvent.Change(Coverage.LayoutChangeProperties, GetKindDisplayName(), target, null, new TelemetryCustomInfo { WidgetId = GetWidgetId(), Value = value });
        }

        protected override void OnStylesChanged(CssPropertyDictionary changedStyles, bool rawStyles)
        {
            // Runs as one undoable command and reads the current target when the command executes,
            // doing nothing if there is none.
            Command.Execute(GetPresenterContext(),
                "Change Layout Properties",
                delegate
                {
                    IWidgetCommandTarget widgetCommandTarget = this.widgetCommandTarget;
                    if (widgetCommandTarget == null) return null;
                    // For structured edits, text-align is dropped from the caller's dictionary
                    // when the helper reports that alignment belongs to another widget, so the
                    // bound widget never receives it. Raw edits are applied as typed.
                    if (!rawStyles)
                    {
                        AlignmentAction realAlignmentAction = AlignmentAction.SetAlignInSelf;
                        widgetAlignmentHelper.GetRealAlignmentTarget(parent, widgetCommandTarget, out realAlignmentAction);

                        if (realAlignmentAction != AlignmentAction.SetAlignInSelf)
                        {
                            changedStyles.Remove(CssProperty.TextAlign);
                        }
                    }

                    // Merges the changes into the widget's custom style, against the provider
                    // properties cached by the last snapshot.
                    WidgetStylesApplier.UpdateCustomStyle(widgetCommandTarget.Widget, changedStyles, cachedProperties, false);
                    return null;
                });
        }

        protected override void OnAlignmentChanged(Alignment alignment)
        {
            // Builds a one-entry text-align dictionary. The alignment helper then decides which
            // widget actually receives it and applies it through UpdateCustomStyle, with no cached
            // properties.
            string cssTextAlign = CssProperty.TextAlign.ToHtml();
            string cssAlign = ToCssAlignment(alignment);
            CssPropertyDictionary alignmentStyle = new CssPropertyDictionary { { cssTextAlign, cssAlign } };
            Command.Execute(
                GetPresenterContext(),
                "Change Alignment in Layout Properties",
                () =>
                    widgetAlignmentHelper.Execute(
                        parent,
                        widgetCommandTarget.ToEnumerable(),
                        widgetCommandTarget,
                        widget =>
                            WidgetStylesApplier.UpdateCustomStyle(
                                widget,
                                alignmentStyle,
                                null,
                                true)));

            // Sent after the command, with the CSS name and value that were applied.
            SendTelemetryChange(cssTextAlign, cssAlign);
        }

        protected override bool UpdateCommandTarget(ICommandTarget newCommandTarget)
        {
            // Text-edit targets are unwrapped to their widget target. The method returns false for
            // the same target so the caller can skip work.
            base.UpdateCommandTarget(newCommandTarget);

            IWidgetCommandTarget target = GetWidgetCommandTarget(newCommandTarget);
            if (Equals(widgetCommandTarget, target))
            {
                return false;
            }

            widgetCommandTarget = target;
            // Resetting the generation makes the next ShouldRefresh compare -1 with the widget's
            // generation, so a rebuild is requested.
            cachedViewGeneration = -1;
            return true;
        }

        /// <summary>
        /// Updates a StylesEditorInfo instance with properties obtained from the widget bound to this presenter
        /// </summary>
        /// <param name="info">Info object to update</param>
        /// <returns>Returns the info object superplied in the parameter updated with the new values</returns>
        protected override StylesEditorInfo UpdateStylesEditorInfo(StylesEditorInfo info)
        {
            // These defaults describe a read-only, empty editor and are returned when the provider
            // is available but no loaded widget is bound.
            bool isReadOnly = true;
            string readOnlyReason = null;
            CssPropertyDictionaryWithSource providerProperties = null;
            CSSProperty alignmentTargetProperty = new CSSProperty();
            CSSProperty[] viewCSSProperties = [];
            bool showStyleOverview = false, showStylesInspector = false, hasWritableTheme = false, showStyleClassesInput = false;
            string[] styleClasses = [], widthSugs = [], marginLeftSugs = [];
            bool styleClassesIsExpression = false;
            string[] mostFrequentStyles = [];

            if (provider.IsAvailable)
            {
                IWidgetCommandTarget target = widgetCommandTarget;
                if (target?.Widget is { IsLoaded: true } widget)
                {
                    #region StyleClasses Section
                    // Read-only state and visibility flags depend only on whether the widget has a
                    // style property and on the theme it uses.
                    GetReadOnlyState(widget, out isReadOnly, out readOnlyReason, out showStyleClassesInput, out showStyleOverview, out hasWritableTheme);
                    providerProperties = target.Provider.GetCssProperties(target, true);
                    cachedViewProperties = GetAllWidgetProperties(providerProperties);
                    // Classes are listed only when the style classes value is a text literal or
                    // empty; an expression leaves the list empty and sets the flag.
                    styleClassesIsExpression = !widget.StyleClassesIsTextLiteralOrEmpty();
                    if (!styleClassesIsExpression)
                    {
                        styleClasses = widget.GetWidgetStyleClasses();
                    }
                    // Suggestions are offered only when the owner's theme exposes a WebStyleSheet.
                    if (widget.Owner?.GetThemeBeingUsed() is IObjectWithWebStyleSheet { StyleSheet: WebStyleSheet wss })
                    {
                        mostFrequentStyles = wss.GetStyleClassSuggestions(widget);
                    }
                    #endregion

                    showStylesInspector = true;
                    widthSugs = gridWidthSuggestions.ToArray();
                    marginLeftSugs = gridMarginLeftSuggestions.ToArray();

                    CssPropertyDictionary customStyle = GetThemeableStyleDictionary(widget);

                    // The widget's local custom style, overlaid with the grid width and
                    // margin-left, so those values win on a key clash.
                    var newLocalStyle = WidgetStylesApplier.GetCustomStyle(widget);
                    customStyle.Apply(item => newLocalStyle[item.Key] = item.Value);
                    viewCSSProperties = ToViewCssProperties(newLocalStyle);

                    // Marks rows whose values come from the custom style as Override, using the
                    // themeable entries to decide.
                    AddExtraRowAndOverride(viewCSSProperties, providerProperties, customStyle);
                    // When alignment is taken from another widget, the view shows that widget's
                    // inherited text-align instead of an empty entry.
                    var originalTarget = widgetAlignmentHelper.GetRealAlignmentTarget(parent, target);

                    if (originalTarget != null && originalTarget != widgetCommandTarget.Widget)
                    {
                        var originalWidgetCommandTarget = parent.GetWidgetCommandTarget(WidgetExtensions2.GetObjectKeyString(originalTarget));
                        if (originalWidgetCommandTarget != null)
                        {
                            CssPropertyValue alignment = target.Provider.GetCssProperty(
                                originalWidgetCommandTarget,
                                CssProperty.TextAlign,
                                true);
                            alignmentTargetProperty = CreateInheritor(CssProperty.TextAlign.ToHtml(), alignment);
                        }
                    }
                    // Recording the generation lets ShouldRefresh skip rebuilds until the widget
                    // or its alignment target changes.
                    cachedViewGeneration = widget.ViewGeneration;
                }
            }
            else
            {
                // The first pass with the provider unavailable clears the cache and writes the
                // empty defaults. Later passes return info unchanged, so the view is not cleared
                // repeatedly.
                if (cachedViewGeneration != -1)
                {
                    cachedViewGeneration = -1;
                }
                else
                {
                    return info;
                }
            }

            // Overwritten on every full pass, including with null, so OnStylesChanged never merges
            // against properties from another widget.
            cachedProperties = providerProperties;
            info.allStyleProperties = cachedViewProperties;
            info.definedStyleProperties = viewCSSProperties;
            info.styleClasses = styleClasses;
            info.styleClassesIsExpression = styleClassesIsExpression;
            info.isReadOnly = isReadOnly;
            info.readOnlyReason = readOnlyReason;
            info.showStyleClassesInput = showStyleClassesInput;
            info.showStyleOverview = showStyleOverview;
            info.showStylesInspector = showStylesInspector;
            info.hasWritableTheme = hasWritableTheme;
            info.widthSuggestions = widthSugs;
            info.marginLeftSuggestions = marginLeftSugs;
            info.alignmentTargetProperty = alignmentTargetProperty;
            info.suggestedColors = SuggestedColors;
            info.mostFrequentStyles = mostFrequentStyles;
            info.stylesSuggestionsFeatureEnabled = true;
            return info;
        }

        /// <summary>
        /// Marks a row as Override when all three hold: the provider knows the property, the custom
        /// style defines it, and the row's value is empty or a custom-style marker or selector. The
        /// changed copy is stored back at index i so the caller's array sees the new source.
        /// </summary>
        internal static void AddExtraRowAndOverride(CSSProperty[] localStyle, CssPropertyDictionaryWithSource providerProperties, CssPropertyDictionary customStyle)
        {
            for (int i = 0; i < localStyle.Length; i++)
            {
                CSSProperty item = localStyle[i];
                CssPropertyValue providerProperty = providerProperties.GetValueOrDefault(item.name);
                if (providerProperty != null && customStyle.ContainsKey(item.name) && (item.value.IsEmpty() || SelectorForCustomStyle(item.value, providerProperty.Selectors)))
                {
                    CSSProperty newItem = item;
                    newItem.source = PropertySource.Override;
                    localStyle[i] = newItem;
                }
            }
        }

        private void ViewOpenStyleSheet(string styleSheetKey)
        {
            OpenStyleSheetForRule(styleSheetKey);
        }

        private string GetWidgetId()
        {
            return widgetCommandTarget?.Widget?.Id.ToString() ?? string.Empty;
        }

        private string GetKindDisplayName()
        {
            return widgetCommandTarget?.Widget?.KindDisplayName() ?? string.Empty;
        }

        /// <summary>
        /// Properties are ordered by specificity, then by order, so the lowest-specificity,
        /// earliest rule is picked. An exact ".key" selector match is tried first, then the
        /// parser's selector regex. Example: key "card" first looks for a selector equal to
        /// ".card".
        /// </summary>
        private void OpenStyleSheetForRule(string styleSheetKey)
        {
            CSSProperty[] sortedViewProperties = cachedViewProperties
                .OrderBy(p => p.specificity)
                .ThenBy(p => p.order)
                .ToArray();

            string styleClass = "." + styleSheetKey;
            CSSProperty property = sortedViewProperties.FirstOrDefault(p => p.selectors.Contains(styleClass));
            // A default row with an empty name means no exact match was found.
            if (property.name.IsEmpty())
            {
                Regex styleClassRegex = SimpleCssRulesParser.GetCssSelectorRegex(styleSheetKey, true);
                property = sortedViewProperties.FirstOrDefault(p => p.selectors.Any(s => styleClassRegex.IsMatch(s)));
            }

            SSTelemetry.SystemEvent.Select(
                Coverage.LayoutGotoDefinition,
                GetKindDisplayName(),
                null,
                Coverage.PropertiesWindow,
                new TelemetryCustomInfo {WidgetId = GetWidgetId()});

            // A matching rule opens the stylesheet at that rule's index. Otherwise the key goes to
            // StyleSheetEditorCommand as an ad hoc descriptor.
            if (!property.name.IsEmpty())
            {
                OpenStyleSheetForRule(property.styleSheetKey, (int)property.index, styleSheetKey);
            }
            else
            {
                AutoRegistryType<StyleSheetEditorCommand>.Instance.ApplyAdhocPropertyDescriptor(this, MergeContext.None, widgetCommandTarget.Widget, styleSheetKey, false);
            }
        }

        private void ViewOpenStyleSheetForRule(string styleSheetKey, double index)
        {
            SSTelemetry.SystemEvent.Select(
                Coverage.LayoutExpandProperty,
                GetKindDisplayName(),
                null,
                Coverage.PropertiesWindow,
                new TelemetryCustomInfo {WidgetId = GetWidgetId()});
            // The index arrives as a double from the view and is truncated to int.
            OpenStyleSheetForRule(styleSheetKey, (int)index, null);
        }

        private void OpenStyleSheetForRule(string styleSheetKey, int index, string styleClass)
        {
            // Matches the stylesheet by the string form of its absolute key and returns silently
            // when none matches.
            ICssStyleSheet styleSheet = widgetCommandTarget.Widget.Owner.ApplicableStyleSheet.WebStyleSheets.FirstOrDefault(ss => ss.AbsoluteKey?.ToString() == styleSheetKey);
            if (styleSheet == null) return;

            // The selection starts at the rule's text position and spans the returned name.
            SimpleCssRulesParser.GetRuleTextPosition(styleSheet.EffectiveValue, index, styleClass, out int start, out string name);
            var selection = new TextSelection(start, name.Length);
            AutoRegistryType<StyleSheetEditorCommand>.Instance.MergeWithStyleSheet(this, MergeContext.None, widgetCommandTarget.Widget, (AbstractStyleSheet)styleSheet, selection, false);
        }

        private void ViewPromoteToClass(string styleClass)
        {
            // Nothing happens without a bound widget.
            if (widgetCommandTarget == null) return;

            AbstractWidget widget = widgetCommandTarget.Widget;
            string kindName = GetWidgetDisplayName(widget);
            string suggestion = AbstractPromptInputProvider.Instance.PromptInput(
                PromptTitle,
                PromptMessage,
                kindName,
                Aggregator,
            null, null, null);
            // A cancelled prompt returns null; that case and a blank answer both abort without a
            // command.
            if (suggestion == null || suggestion.Trim().IsEmpty()) return;
            // The default name is already sanitized by GetWidgetDisplayName, so only edited names
            // are sanitized again.
            if (suggestion != kindName) suggestion = SanitizeClassName(suggestion);

            SSTelemetry.SystemEvent.Change(
                Coverage.LayoutCreateStyleClass,
                GetKindDisplayName(),
                suggestion,
                styleClass,
                new TelemetryCustomInfo {WidgetId = GetWidgetId(), Value = widget.CustomStyle});

            // The promotion runs as one undoable command, and the stylesheet is then opened at the
            // new class.
            Command.Execute(
                GetPresenterContext(),
                "Create reusable class " + suggestion,
                () => WidgetStylesApplier.PromoteCustomStyleToClass(widget, suggestion));

            OpenStyleSheetForRule(suggestion);
        }

        /// <summary>
        /// Every character that is neither '-' nor accepted by StringUtils.IsValidChar is replaced
        /// with '_'.
        /// </summary>
        private static string SanitizeClassName(string name)
        {
            return name.WithoutInvalidChars('_', c => c == '-' || StringUtils.IsValidChar(c));
        }

        /// <summary>
        /// Wraps a void action as a command delegate that returns null.
        /// </summary>
        private void ExecuteCommand(string commandName, Action action)
        {
            Command.Execute(
                GetPresenterContext(),
                commandName,
                () =>
                {
                    action();
                    return null;
                });
        }

        private void ViewStyleClassesChanged(string[] styleClasses)
        {
            // The lambda reads widgetCommandTarget again when the command runs.
            if (widgetCommandTarget?.Widget != null)
            {
                ExecuteCommand(
                    "Edit Style Classes",
                    () => WidgetStylesApplier.SetWidgetStyleClasses(widgetCommandTarget.Widget, styleClasses));
            }
        }

        private void ViewRawStylesChanged(string rawStyles)
        {
            // Parses the raw text into a property dictionary and marks it raw, so text-align is
            // not stripped.
            var newValues = SimpleCssRulesParser.ParseRule(rawStyles);
            OnStylesChanged(newValues, true);
        }

        private void ViewLayoutPropertyFocusChanged(string inputProperty, bool isFocused)
        {
            onLayoutPropertyFocused(inputProperty, isFocused);
        }

        /// <summary>
        /// Only called when the widget's own generation matches the cache, so this catches changes
        /// to the widget that carries the alignment. With no alignment target it reports no change.
        /// </summary>
        private bool Changed(IWidgetCommandTarget target)
        {
            AbstractWidget alignmentTarget = widgetAlignmentHelper.GetRealAlignmentTarget(ParentPresenter as IPresenterWithAlignment, target);
            if (alignmentTarget == null)
            {
                return false;
            }
            return cachedViewGeneration != alignmentTarget.ViewGeneration;
        }

        private void GetReadOnlyState(AbstractWidget aw, out bool isReadonly, out string readOnlyReason, out bool showStyleClassesInput, out bool showStyleOverview, out bool hasWritableTheme)
        {
            // Without a style property, everything is read-only and hidden, and the reason is
            // reported.
            if (!aw.HasStyleProperty())
            {
                isReadonly = true;
                readOnlyReason = NotAvailableReason;
                showStyleClassesInput = false;
                showStyleOverview = false;
                hasWritableTheme = false;
            }
            else
            {
                isReadonly = false;
                readOnlyReason = null;
                showStyleClassesInput = true;
                showStyleOverview = true;
                hasWritableTheme = true;

                var theme = aw.Owner.GetThemeBeingUsed();
                // A missing theme or a reference theme means there is no theme to write to.
                if (theme == null || theme is IReferenceTheme)
                {
                    hasWritableTheme = false;
                }
            }
        }

        /// <summary>
        /// Accepts a widget target directly or unwraps one from a text-editing target; any other
        /// target yields null.
        /// </summary>
        private static IWidgetCommandTarget GetWidgetCommandTarget(ICommandTarget commandTarget)
        {
            if (commandTarget is IWidgetCommandTarget widgetCommandTarget)
            {
                return widgetCommandTarget;
            }
            if (commandTarget is IWidgetWithEditableTextInEditModeCommandTarget widgetTextCommandTarget)
            {
                return widgetTextCommandTarget.WidgetCommandTarget;
            }
            return null;
        }

        /// <summary>
        /// Copies every field of the provider value into a view row and derives its source with
        /// ToPropertySource.
        /// </summary>
        private CSSProperty CreateInheritor(string name, CssPropertyValue inherited)
        {
            return new CSSProperty
            {
                name = name,
                value = inherited.Value,
                selectors = inherited.Selectors,
                index = inherited.Index,
                order = inherited.Order,
                styleSheetKey = inherited.StyleSheetKey,
                source = ToPropertySource(inherited),
                specificity = inherited.Specificity
            };
        }

        private CSSProperty[] GetAllWidgetProperties(CssPropertyDictionaryWithSource cssProperties)
        {
            // A null dictionary yields an empty array.
            return cssProperties?.Select(ToViewCSSProperty).ToArray() ?? [];
        }

        private CSSProperty ToViewCSSProperty(KeyValuePair<string, CssPropertyValue> pair)
        {
            return CreateInheritor(pair.Key, pair.Value);
        }

        private static PropertySource ToPropertySource(CssPropertyValue value)
        {
            // Custom-style markers and selectors take precedence over the provider's own source.
            if (SelectorForCustomStyle(value.Value, value.Selectors))
            {
                return PropertySource.Override;
            }

            switch (value.Source)
            {
                case CssPropertyValue.PropertySource.User:
                    return PropertySource.Style;

                case CssPropertyValue.PropertySource.Global:
                    return PropertySource.Global;

                case CssPropertyValue.PropertySource.CascadingToClass:
                    return PropertySource.Class;

                // Any other source throws, and the exception propagates out of
                // UpdateStylesEditorInfo.
                default:
                    throw new System.ArgumentException("Cannot convert to PropertySource from " + value.Source);
            }
        }

        private static CssPropertyDictionary GetThemeableStyleDictionary(AbstractWidget widget)
        {
            // Only grid children contribute entries; other widgets get an empty dictionary.
            CssPropertyDictionary styleProperties = [];

            if (widget is IGridChildWidget gridChildWidget)
            {
                if (Dimension.Columns.IsSetIn(gridChildWidget.SupportedGridDimensions))
                {
                    var prop = gridChildWidget.GetWidthPropertyDescriptor();
                    if (prop != null)
                        styleProperties[CssProperty.Width] = prop.GetStringRepresentation(gridChildWidget, gridChildWidget.Width, false);
                }

                if (Dimension.Offset.IsSetIn(gridChildWidget.SupportedGridDimensions))
                {
                    var prop = gridChildWidget.GetMarginLeftPropertyDescriptor();
                    if (prop != null)
                        styleProperties[CssProperty.MarginLeft] = prop.GetStringRepresentation(gridChildWidget, gridChildWidget.MarginLeft, false);
                }
            }

            return styleProperties;
        }

        private static bool SelectorForCustomStyle(string value, string[] selectors)
        {
            // True when the value equals either custom-style id, or any selector contains ".rp-",
            // ".rpact-" or the action custom-style selector. Null selectors count as no match.
            if (value == StylesApplier.CustomStyleId || value == StylesApplier.CustomStyleInheritedId)
            {
                return true;
            }
            return selectors is not null && selectors.Any(s => s.Contains(".rp-") || s.Contains(".rpact-") || s.Contains(StylesApplier.ActionCustomStyleSelector));
        }
    }
}
