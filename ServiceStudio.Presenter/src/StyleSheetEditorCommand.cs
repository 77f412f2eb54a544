/*
 * Opens style sheets, and style values of widgets, in a modeless CSS editor dialog whose tabs come
 * from the edited sheet and, for theme styles, from every style sheet up the theme chain.
 * CreateEditor first redirects a non-sheet target to its widget owner's style sheet, then builds
 * the tabs, the optional theme and the dialog and wires footer, tab and theme events. After
 * creation, OnEditorCreated picks the language input to focus and what text to select, using
 * either the CSSObjectBeingEdited field set by MergeWithStyleSheet or the first class name in a
 * style value.
 */
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.Editors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using static ServiceStudio.BuiltInBehaviors.Styles.SimpleCssRulesParser;
using TextSelection = ServiceStudio.Presenter.TextSelection;

internal partial class StyleSheetEditorCommand : EditorPresenterBase<StyleSheetEditorCommand>
{
	private const string HelpActionId = "help";
	private const string DoneActionId = "done";
	/// <summary>
	/// Size limit in characters: a sheet whose effective value reaches 250000 opens as not
	/// editable, even when the object itself is writable.
	/// </summary>
	private const int MaxEditableStyleSheetLength = 250000;
	private const string DoneActionLabel = "Done";

	public override EditorType EditorKind => EditorType.StandaloneModeless;

	// This property provides access to a CSS object instance that will likely be buried in a hierarchy of source widgets (a row inside a table has a dynamic property that uses the class of a table)
	// Identifying which object is being edited at the document level is far from trivial, so we propagate a particular instance in here so we can understand at the level of merging the context in which the editor was called
	protected AbstractStyleSheet CSSObjectBeingEdited; 

	protected static readonly Icon CssIcon = new Icon("FormUnknown", true);

    /// <summary>
    /// Any style sheet, or a style property on an object inside a widget, is handled by this
    /// command; IsMergeAllowed still refuses merges.
    /// </summary>
    public override bool CanMerge(AbstractObject mergedChild, PropertyDescriptor mergedProperty, MergeContext mergeContext)
    {
        return CanMergeStyleSheet(mergedChild, mergedProperty, mergeContext);
    }

    /// <summary>
    /// Style sheets, and the style property of a widget (whose owner's style sheet is opened), are
    /// edited here.
    /// </summary>
    private static bool CanMergeStyleSheet(AbstractObject mergedChild, PropertyDescriptor mergedProperty, MergeContext mergeContext)
    {
        return mergedChild is AbstractStyleSheet
            || (mergedChild?.FindParentOrSelf<AbstractWidget>() != null && mergedProperty?.PropertyType == PropertyType.Style);
    }

    /// <summary>
    /// Returns false for every input, so CanMerge deciding a child belongs here never lets it be
    /// merged into this editor.
    /// </summary>
    public override bool IsMergeAllowed(AbstractObject newObject, PropertyDescriptor property, MergeContext mergeContext)
    {
        return false;
    }

    public void ApplyAdhocPropertyDescriptor(AbstractPresenter contextPresenter, MergeContext mergeContext, AbstractWidget widget, string propertyBlockValue, bool unlockEditor)
    {
        // The style text is wrapped in a style-typed descriptor whose getter returns the captured
        // string, so the editor can find the text's first class name without a real model
        // property.
        var propertyBlockPropertyDescriptor = new AdhocPropertyDescriptor<string>(Messages.CssStylesPropertyLabel, PropertyType.Style, () => propertyBlockValue, null);
        CreateEditorPresenter(contextPresenter, mergeContext, widget, propertyBlockPropertyDescriptor, null, unlockEditor);
    }
    
    public void MergeWithStyleSheet(AbstractPresenter contextPresenter, MergeContext mergeContext, AbstractWidget widget, AbstractStyleSheet cssObjectToOpen, TextSelection cssTextSelection, bool unlockEditor)
    {
        try
        {
            // Set only for the span of CreateEditorPresenter so OnEditorCreated can pick the
            // matching input; the finally clears it even if opening throws, so a later open cannot
            // inherit a stale sheet.
            CSSObjectBeingEdited = cssObjectToOpen;
            CreateEditorPresenter(contextPresenter, mergeContext, widget, null, cssTextSelection, unlockEditor);
        }
        finally
        {
            CSSObjectBeingEdited = null;
        }
    }

    public override Pair<AbstractObject, PropertyDescriptor> ResolveEditorTarget(AbstractObject contextObject, PropertyDescriptor propertyDescriptor, MergeContext mergeContext)
	{
		var widget = contextObject.FindParentOrSelf<AbstractWidget>();
		// The body returns on its first pass, so only the nearest enclosing widget counts: its
		// owner's style sheet and that sheet's default property become the target. Objects outside
		// any widget fall through to the base resolution.
		while (widget != null)
		{
			var currentWidgetStyleSheet = ((IWebWidgetOwner)widget.Owner).StyleSheet;
			return Pair.Create(currentWidgetStyleSheet as AbstractObject, currentWidgetStyleSheet.DefaultProperty);
		}

		return base.ResolveEditorTarget(contextObject, propertyDescriptor, mergeContext);
	}

	public override Icon GetIcon(AbstractObject contextObject, PropertyDescriptor propertyDescriptor)
	{
		return CssIcon;
	}

	public override string? GetMergeLabel(AbstractObject contextObject, PropertyDescriptor propertyDescriptor, MergeContext mergeContext)
	{
		if (contextObject is AbstractWidget widget)
		{
			// Labels the merge after the widget owner's style sheet rather than the widget,
			// matching the target ResolveEditorTarget picks; the loop body runs at most once.
			while (widget != null)
			{
				var currentWidgetStyleSheet = ((IWebWidgetOwner)widget.Owner).StyleSheet;
				return base.GetMergeLabel(currentWidgetStyleSheet as AbstractObject, currentWidgetStyleSheet.DefaultProperty, mergeContext);
			}
		}

		return base.GetMergeLabel(contextObject, propertyDescriptor, mergeContext);
	}

	internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string editorLabel,
		AbstractPresenter parentPresenter, MergeContext context, AbstractObject? contextObject, PropertyDescriptor? propertyDescriptor, PresenterContext presenterContext, AbstractObject? rootWidget = null)
	{
		// Widgets and style properties are redirected to the owning style sheet first, because the
		// later casts to AbstractStyleSheet need one.
		if (contextObject is not AbstractStyleSheet)
		{
			var associatedProperty = ResolveEditorTarget(contextObject, propertyDescriptor, context);
			contextObject = associatedProperty.First;
			propertyDescriptor = associatedProperty.Second;
		}

		var tabsToDisplay = GetTabsToDisplay(contextObject, propertyDescriptor);
		// Resolving the theme also closes open web theme editors as a side effect, and the
		// presenter gets only whether a theme exists.
		var themeToUse = GetTheme(parentPresenter, contextObject);
		// The window starts with the first tab's title; ChangeViewTitle keeps it in step
		// afterwards.
		var editorTitle = tabsToDisplay.FirstOrDefault()?.WindowTitle;
		var aggregator = parentPresenter.Aggregator;
		var (dialogWindowView, dialogView, cssEditorView) = ViewImplementationProvider.Instance.CreateDialogWindowView<ICSSEditorView>(aggregator.View, editorTitle, null);

		// The CSS presenter is built inside the factory callback so it gets the dialog window as
		// its parent and reuses the view created just above.
		var (dialogWindow, cssEditor) = PresenterFactory.Current.CreateDialogEditorWindow<ICssEditorPresenter>(editorLabel, aggregator, dialogWindowView, delegate (IPresenter parent)
		{
			return PresenterFactory.Current.CreateCssEditorPresenter(editorLabel, parent, cssEditorView, tabsToDisplay, themeToUse != null);
		});

		dialogView.Type = DialogType.DialogCancelConfirmExtra;
		dialogView.GetFooterActions += GetFooterActions;

		dialogView.FooterActionTriggered += delegate(string actionId)
		{
			switch (actionId)
			{
				// Footer ids come from GetFooterActions; any id other than these two is ignored.
				case "okAction":
					dialogWindow.Close();
					break;
				case "cancelAction":
					PresenterExtensions.ShowHelpForPresenter(cssEditor.AsPresenter());
					break;
			}
		};

		// Looks up the newly selected tab by index in the same sequence the editor was built from,
		// and sets the caption through InvokeFuncOnView.
		void ChangeViewTitle()
		{
			var title = tabsToDisplay.ElementAt(cssEditor.SelectedTabIndex).WindowTitle;
			ViewExtensions2.InvokeFuncOnView(dialogWindowView, () => dialogWindowView.Caption = title);
		}
		cssEditor.SelectedTabChanged += ChangeViewTitle;
		
		// themeToUse is captured here; it is non-null only when GetTheme found a theme that can be
		// opened.
		cssEditor.OpenThemeEditorClicked += delegate
		{
			ThemeEditor2.TrackThemeEvent(themeToUse.Name, Messages.CssWindowEdition_ThemePropertiesOpened);
			AutoRegistryType<ThemeEditor2>.Instance.CloseCssDialogs(parentPresenter, context, themeToUse);
		};
		
		// Called after GetFooterActions is attached so the footer is built from that handler's
		// actions.
		dialogView.RefreshFooter();

		return new Pair<AbstractEditorPresenter, IEditorView>(PresenterExtensions.AsEditorPresenter(dialogWindow), cssEditorView);
	}

	/// <summary>
	/// Search starts at position 0; a null regex returns -1, the same as no match.
	/// </summary>
	[DoNotObfuscate]
	internal static int IndexOfRegexMatch(string text, Regex regex)
	{
		if (regex != null)
		{
			return StringUtils.IndexOf(text, regex, 0);
		}

		return -1;
	}

	private DialogFooterAction[] GetFooterActions()
	{
		// The primary Done action sits on the right and the secondary Cancel action on the left;
		// both are always enabled.
		return new DialogFooterAction[]
		{
			new DialogFooterAction
			{
				id = "okAction",
				label = DoneActionLabel,
				actionType = DialogFooterActionType.Primary,
				alignment = DialogFooterActionAlignment.Right,
				isEnabled = true
			},
			new DialogFooterAction
			{
				id = "cancelAction",
				label = Messages.CancelActiontext,
				actionType = DialogFooterActionType.Secondary,
				alignment = DialogFooterActionAlignment.Left,
				isEnabled = true
			}
		};
	}

	private IEnumerable<CSSEditorTabContent> GetTabsToDisplay(AbstractObject contextObject, PropertyDescriptor propertyDescriptor)
	{
		// A theme style gets one tab set per sheet in its theme chain; otherwise a single tab
		// edits the given property.
		bool isThemeStyle = IsThemeStyle((AbstractStyleSheet)contextObject);

		if (isThemeStyle)
		{
			return GetParentStylesheets((AbstractStyleSheet)contextObject).SelectMany(GetStyleSheetTabs);
		}

		var parentObject = contextObject.GetParent();
		var objectTitle = parentObject.DisplayName;
		// Inline script parents show their display name between two InlineScript messages; other
		// parents show their name with kind, followed by the property's display name.
		var windowTitle = $"{(parentObject is AbstractScript ? Messages.CSSEditorTitle_InlineScript + parentObject.DisplayName + Messages.CSSEditorTitle_InlineScript : parentObject.DisplayNameWithKind())} {Messages.ActionScreens_Recent_Window} {propertyDescriptor.GetDisplayName(contextObject)}";
        // Despite its name, objectIsReadOnly returns true when the tab should be editable.
        var isEditable = objectIsReadOnly((AbstractObject)contextObject);
        return new CSSEditorTabContent(objectTitle, windowTitle, isEditable, contextObject, propertyDescriptor).ToEnumerable();
	}
			
	private ITheme GetTheme(AbstractPresenter contextPresenter, AbstractObject contextObject)
	{
		// A theme comes back only when the theme editor feature is usable here and the theme for
		// this style sheet can be opened; otherwise null.
		if (ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor.CanBeUsedInServiceStudio(contextPresenter.Aggregator))
		{
			var contextObjectAsStyleSheet = contextObject as AbstractStyleSheet;
			if (contextObjectAsStyleSheet != null)
			{
				var theme = ThemeEditorCommands.GetThemeForStyleSheet(contextObjectAsStyleSheet);
				if (theme != null && ThemeEditorCommands.CanOpenThemeEditor(contextPresenter, theme, null))
				{
					// The array copy lets Close change the aggregator's editor list while this
					// loop runs.
					AggregatorPresenterExtensions.ModelessEditorsHavingChildren<WebThemeEditor>(contextPresenter.Aggregator).ToArray().Apply(p => p.Close());
					return theme;
				}
			}
		}

		return null;
	}

    private static bool objectIsReadOnly(AbstractObject contextObject)
    {
        AbstractStyleSheet? styleSheet = contextObject as AbstractStyleSheet;
		// For a style sheet the body runs once: editable means writable and an effective value
		// that is empty or shorter than the limit, e.g. 300000 characters gives false. Non-sheets
		// depend only on IsReadOnly.
		while (styleSheet != null)
		{
			return !contextObject.IsReadOnly && (string.IsNullOrEmpty(styleSheet?.EffectiveValue) || styleSheet?.EffectiveValue.Length < MaxEditableStyleSheetLength);
		}

        return !contextObject.IsReadOnly;
    }

    private static bool IsThemeStyle(AbstractStyleSheet contextObject)
    {
        // A theme's own sheet is compared with its base theme's sheet; a widget owner's sheet is
        // compared with the theme that owner uses.
        var parentOwnerObject = contextObject.GetParent() as ITheme;
		if (parentOwnerObject != null)
		{
			parentOwnerObject = parentOwnerObject.BaseTheme;
		}
		else
		{
			var parentWidgetOwner = contextObject.GetParent() as IWebWidgetOwner;
			if (parentWidgetOwner != null)
			{
				parentOwnerObject = parentWidgetOwner.GetThemeBeingUsed();
			}
		}

        // True only when a theme was found and its style sheet is a different object from this
        // one; with no theme the result is false.
        return parentOwnerObject is ITheme theme ? (theme.StyleSheet != contextObject) : (false);
    }

    /// <summary>
    /// Lazily yields the sheet itself, then each ancestor theme's sheet, nearest first.
    /// </summary>
    private static IEnumerable<AbstractStyleSheet> GetParentStylesheets(AbstractStyleSheet cssStyleSheet)
	{
		var visited = new HashSet<AbstractStyleSheet>();
		
		yield return cssStyleSheet;
		
		// The starting theme mirrors IsThemeStyle: the base theme of an owning theme, or the theme
		// a widget owner is using.
		ITheme? owningTheme = cssStyleSheet.GetParent() as ITheme;

		if (owningTheme == null)
		{
			IWebWidgetOwner? elementNode = cssStyleSheet.GetParent() as IWebWidgetOwner;
			if (elementNode != null)
			{
				owningTheme = elementNode.GetThemeBeingUsed();
			}
		}
		else
		{
			owningTheme = owningTheme.BaseTheme;
		}

		while (owningTheme != null)
		{
			var themeStyleSheet = owningTheme.StyleSheet;
			// A sheet seen before ends the walk, so a cyclic BaseTheme chain cannot loop forever.
			if (!visited.Add(themeStyleSheet))
			{
				yield break;
			}

			yield return themeStyleSheet;

			owningTheme = owningTheme.BaseTheme;
		}
	}

	private static IEnumerable<CSSEditorTabContent> GetStyleSheetTabs(AbstractStyleSheet styleSheet)
	{
		// When generated CSS is in use the sheet yields two tabs, user CSS then generated CSS,
		// each with its own editability; otherwise one tab on the default property.
		if (styleSheet.IsGeneratedEffectiveValueInUse())
		{
			var userCssLabels = GetScreenStyleTabLabels(styleSheet);
			yield return new CSSEditorTabContent(userCssLabels.First, userCssLabels.Second, GetTabEditable(styleSheet, styleSheet.UserCssPropertyDescriptor), styleSheet, styleSheet.UserCssPropertyDescriptor);

			var generatedCssLabels = GetWidgetStyleTabLabels(styleSheet, styleSheet.GeneratedCssPropertyDescriptor);
			yield return new CSSEditorTabContent(generatedCssLabels.First, generatedCssLabels.Second, GetTabEditable(styleSheet, styleSheet.GeneratedCssPropertyDescriptor), styleSheet, styleSheet.GeneratedCssPropertyDescriptor);
		}
		else
		{
			var labels = GetScreenStyleTabLabels(styleSheet);
			yield return new CSSEditorTabContent(labels.First, labels.Second, GetTabEditable(styleSheet, styleSheet.DefaultProperty), styleSheet, styleSheet.DefaultProperty);
		}
	}

	private static Pair<string, string> GetScreenStyleTabLabels(AbstractObject element)
	{
		return Pair.Create(
			element.GetParent().DisplayName,
			$"{element.GetParent().DisplayNameWithKind()} {Messages.ActionScreens_Recent_Window} {element.DefaultProperty.GetDisplayName(element)}");
	}

	/// <summary>
	/// The first label adds the given property's name to the parent's name so this tab can be told
	/// apart from the user CSS tab, which uses the parent's name alone.
	/// </summary>
	private static Pair<string, string> GetWidgetStyleTabLabels(AbstractObject element, PropertyDescriptor userCssPropertyDescriptor)
	{ 
		return Pair.Create(
			element.GetParent().DisplayName + $" {Messages.ActionScreens_Recent_Window} " + userCssPropertyDescriptor.GetDisplayName(element),
			$"{element.GetParent().DisplayNameWithKind()} {Messages.ActionScreens_Recent_Window} {element.DefaultProperty.GetDisplayName(element)}");
	}

	/// <summary>
	/// A tab is editable only when both the object and the specific property allow writing.
	/// </summary>
	private static bool GetTabEditable(AbstractObject element, PropertyDescriptor propertyDescriptor)
	{
		return !element.IsReadOnly && !propertyDescriptor.IsReadOnly(element);
	}

	protected override void OnEditorCreated(AbstractEditorPresenter editorPresenter, AbstractObject contextObject, PropertyDescriptor propertyDescriptor, TextSelection? textSelection)
	{
		bool noSelectionSource = true;

		// Editors with no language inputs get no selection handling at all.
		var elementsOfTypeilanguageinput = editorPresenter.GetSelfAndDescendants().OfType<ILanguageInputPresenter>();

		if (!elementsOfTypeilanguageinput.Any())
		{
			return;
		}

		ILanguageInputPresenter? elementToSelect = null;

		// An explicit sheet from MergeWithStyleSheet wins; if no input edits it, the fallback
		// below selects the first input at position 0.
		if (CSSObjectBeingEdited != null)
		{
			elementToSelect = elementsOfTypeilanguageinput.FirstOrDefault(s => s.ObjectInEdition == CSSObjectBeingEdited);
			noSelectionSource = false;
		}
		else if (contextObject != null && propertyDescriptor != null && propertyDescriptor.IsStylePropertyDescriptor())
		{
			var valueToSelect = propertyDescriptor.GetStringRepresentationWithoutExtraInfo(contextObject, propertyDescriptor.GetValue(contextObject)) ?? string.Empty;
			// Takes the first non-empty space-separated token with quotes trimmed, e.g. "\"btn
			// primary\"" gives btn.
			valueToSelect = valueToSelect.Trim().SafeSplit(' ').Where(s => !s.IsEmpty()).Select(s => s.Trim('\"')).FirstOrDefault();
			var regex = GetCssSelectorRegex(valueToSelect, false);

			if (regex != null)
			{
				foreach (var langinputcontrol in elementsOfTypeilanguageinput)
				{
					var index = IndexOfRegexMatch(langinputcontrol.Text, regex);
					if (index >= 0)
					{
						elementToSelect = langinputcontrol;
						// The length is one more than the token, so btn at a match index of 12
						// selects 4 characters starting at 12.
						textSelection = new TextSelection(index, valueToSelect.Length+1);
						break;
					}
				}
			}

			noSelectionSource = false;
		}

		// With neither a sheet nor a style property there is nothing to select, so the editor
		// keeps its default tab.
		if (noSelectionSource)
		{
			return;
		}

		// No match falls back to the first input with an empty selection, which the length check
		// below then skips.
		if (elementToSelect == null)
		{
			elementToSelect = elementsOfTypeilanguageinput.First();
			textSelection = new TextSelection(0, 0);
		}

		var tabContainer = editorPresenter.GetSelfAndDescendants().OfType<ICssEditorPresenter>().FirstOrDefault();

		if (tabContainer == null)
		{
			return;
		}

		// The tab is switched before the selection is applied, so the selection goes to the input
		// on the tab now shown.
		tabContainer.SelectTabAssociatedTo(elementToSelect);

		if (textSelection?.SelectionLength > 0)
		{
			elementToSelect.TextSelection = textSelection;
		}
	}
}
