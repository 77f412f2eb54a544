/*
 * Hosts a tabbed CSS editor in which each tab owns its own language input presenter, and routes
 * editing state, text selection and commands to whichever tab is selected. The constructor builds
 * a tab info entry and a presenter for every tab at the same index, selects the first tab,
 * optionally creates a styles editor, then wires the view's events and loads the view. The view
 * reports tab switches as index strings, which select the matching presenter. Selection changes
 * and styles editor focus recompute an emphasis decoration around the CSS rule at the caret of the
 * selected tab.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Editors;
using ServiceStudio.Presenter.LanguageValidators;
using ServiceStudio.Presenter.StylesEditor;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    public class CSSEditorPresenter : AbstractEditorPresenter, ICssEditorPresenter, IStylesProvider, IPendingStateProvider, IPresenterWithInnerSelectedEditorPresenter
    {
        private ICSSEditorView cssEditorView;

        private readonly bool hasTheme;
        /// <summary>
        /// Parallel to allPresenters: entry i describes the tab whose presenter is
        /// allPresenters[i].
        /// </summary>
        private readonly CSSTabInfo[] tabsInfo;
        /// <summary>
        /// Only ever set to an element of allPresenters, so IndexOf on it gives a valid tab index.
        /// </summary>
        private ILanguageInputPresenter selectedPresenter;
        private readonly IList<ILanguageInputPresenter> allPresenters;

        /// <summary>
        /// Null unless at least one tab shows the styles editor, which is why later uses go through
        /// null-conditional access.
        /// </summary>
        private readonly IStylesEditorPresenter stylesEditorPresenter;

        public event Action SelectedTabChanged;
        public event Action OpenThemeEditorClicked;

        /// <summary>
        /// Lets the first InnerRefreshView skip the decoration update; styles editor focus also
        /// clears it.
        /// </summary>
        private bool firstTime = true;

        private const string ThemeReadOnlyTooltip = "Theme is read-only. Copy the CSS rule into a local theme to override it.";

        public CSSEditorPresenter(string id, IPresenter parentPresenter, ICSSEditorView view, IEnumerable<CSSEditorTabContent> tabs, bool hasTheme) : base(id, parentPresenter, MergeContext.None, view)
        {
            cssEditorView = view;
            this.hasTheme = hasTheme;

            int totalTabs = tabs.Count();
            this.allPresenters = new List<ILanguageInputPresenter>(totalTabs);
            this.tabsInfo = new CSSTabInfo[totalTabs];
            int index = 0;
            foreach (CSSEditorTabContent tabContent in tabs)
            {
                this.tabsInfo[index] = CreateLanguageTabInfo(tabContent, index);
                this.allPresenters.Add(CreateLanguagePresenter(index, tabsInfo[index].frameName, this, view, tabContent.Object, tabContent.Property));
                index++;
            }
            // tabs must not be empty, since First throws InvalidOperationException on an empty
            // list.
            this.selectedPresenter = this.allPresenters.First();

            if (tabs.Any(tab => tab.ShowStylesEditor))
            {
                // Selection and interaction events of the tab presenters are wired only when a
                // styles editor exists.
                this.allPresenters.Apply(languagePresenter => OnAllLanguagePresentersCreated(languagePresenter));
                this.stylesEditorPresenter = PresenterFactory.Current.CreateStylesEditorPresenter(id + StringResources.LookupString(18132), this, this, view.StylesEditor.View);
                this.stylesEditorPresenter.Focused += OnStylesEditorPresenterFocused;
            }

            view.ThemeEditorButtonClicked += OnOpenThemeEditorClicked;
            view.GetCSSEditorInfo += GetCSSsEditorInfo;
            view.TabChanged += OnTabChanged;
            view.GetSelectedTabId += GetSelectedTabId;
            view.ThemeEditorIconPath = StringResources.LookupString(18150);
            view.Load();

            // Runs after view.Load, so the first tab is activated and themed once the view is
            // ready.
            ActivateHTMLEditor();
        }

        public bool IsAvailable => true;

        #region IEditorPresenter

        public override ICommandTarget CommandTarget => this;

        public override AbstractObject ObjectInEdition => this.selectedPresenter.ObjectInEdition;

        public override PropertyDescriptor PropertyInEdition => this.selectedPresenter.PropertyInEdition;

        public int SelectionStart => this.selectedPresenter.TextSelection.SelectionStart;

        /// <summary>
        /// Also indexes tabsInfo, because both lists are filled at the same index.
        /// </summary>
        public int SelectedTabIndex => allPresenters.IndexOf(selectedPresenter);

        #endregion

        #region ITextSelectionCommandTarget

        public override TextSelection TextSelection
        {
            get => this.selectedPresenter.TextSelection;
            set => this.selectedPresenter.TextSelection = value;
        }
        #endregion


        #region IManualTextSelectionCommandTarget

        public string SelectedText
        {
            get => ((IManualTextSelectionCommandTarget)this.selectedPresenter).SelectedText;
            set => ((IManualTextSelectionCommandTarget)this.selectedPresenter).SelectedText = value;
        }
        #endregion

        /// <summary>
        /// Presenters not hosted by this editor are ignored; otherwise the view shows the new tab
        /// and its rule decoration is forced on.
        /// </summary>
        public void SelectTabAssociatedTo(ILanguageInputPresenter presenter)
        {
            if (allPresenters.Contains(presenter))
            {
                selectedPresenter = presenter;
                cssEditorView.RefreshSelectedTab();
                selectedPresenter.Activate();
                selectedPresenter.RefreshTheme();
                UpdateCssDecorations(true);
            }
        }

        /// <summary>
        /// The first refresh leaves decorations alone; each later refresh recomputes them.
        /// </summary>
        protected override void InnerRefreshView()
        {
            base.InnerRefreshView();
            if (firstTime)
            {
                firstTime = false;
            }
            else
            {
                UpdateCssDecorations();
            }
        }

        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            if (key == ShortcutKeysMappings.Current.PrimaryActionShortcutKey)
            {
                // The primary action shortcut is handed to the base handler as Enter, so both keys
                // behave the same.
                return base.InnerOnKeyPressed(ShortcutKey.Enter, checkParent);
            }

            return base.InnerOnKeyPressed(key, checkParent);
        }

        private void OnAllLanguagePresentersCreated(ILanguageInputPresenter languagePresenter)
        {
            languagePresenter.TextSelectionChanged += OnCommandTargetChanged;
            languagePresenter.UserInteractionOccured += OnUserInteractionWithAnyTab;
        }

        /// <summary>
        /// Any user interaction in a tab clears the emphasis decoration on the selected tab.
        /// </summary>
        private void OnUserInteractionWithAnyTab() => this.selectedPresenter.SetDecorations(Enumerable.Empty<LanguageInputDecoration>());

        private void OnOpenThemeEditorClicked() => this.OpenThemeEditorClicked?.Invoke();

        /// <summary>
        /// The returned id is the tab index as a string, matching what OnTabChanged parses.
        /// </summary>
        private string GetSelectedTabId() => this.tabsInfo[this.allPresenters.IndexOf(this.selectedPresenter)].id;

        /// <summary>
        /// The styles editor is refreshed before the view receives the tab list and theme flag.
        /// </summary>
        private CSSEditorInfo GetCSSsEditorInfo()
        {
            (this.stylesEditorPresenter as IPresenter)?.RefreshView();
            return new CSSEditorInfo()
            {
                tabs = this.tabsInfo,
                hasTheme = this.hasTheme
            };
        }

        /// <summary>
        /// For index 2 this gives id "2" and frame name "HTMLInput_2"; the view later sends the id
        /// back to OnTabChanged.
        /// </summary>
        private CSSTabInfo CreateLanguageTabInfo(CSSEditorTabContent language, int idx) => new()
        {
            id = idx.ToString(),
            title = language.TabTitle,
            frameName = "HTMLInput_" + idx.ToString(),
            showStylesEditor = language.ShowStylesEditor
        };

        private ILanguageInputPresenter CreateLanguagePresenter(int index, string frameName, IPresenter parent, 
            ICSSEditorView view, AbstractObject objectInEdit, PropertyDescriptor propertyInEdit)
        {
            // The view creates the input view bound to the tab's frame name; the presenter id is
            // the parent id, a resource suffix and the index.
            ILanguageInputView languageInputView = CreateInputLanguageView(view, frameName);

            return PresenterFactory.Current.CreateLanguageInputPresenter(
                    parent.Id + StringResources.LookupString(16683) + index.ToString(),
                    languageInputView,
                    parent,
                    objectInEdit,
                    propertyInEdit,
                    null,
                    null,
                    null,
                    default(TelemetryInfoLegacy),
                    StringResources.LookupString(16684),
                    LanguageValidatorHelper.GetDefaultValidator(propertyInEdit));
        }

        private ILanguageInputView CreateInputLanguageView(ICSSEditorView view, string frameName)
            => view.CreateLanguageInputView(frameName);

        private void ActivateHTMLEditor()
        {
            this.selectedPresenter.Activate();
            this.selectedPresenter.RefreshTheme();
        }

        private void OnTabChanged(string indexStr)
        {
            // int.Parse throws FormatException for a non-numeric id, and ElementAt throws
            // ArgumentOutOfRangeException when the index is outside the tab list.
            int index = int.Parse(indexStr);
            this.selectedPresenter = this.allPresenters.ElementAt(index);
            // Decorations are set on the newly selected presenter before it is activated and
            // themed.
            UpdateCssDecorations(true);
            ActivateHTMLEditor();

            // Only tabs that show the styles editor refresh it.
            if (this.tabsInfo[index].showStylesEditor)
            {
                (this.stylesEditorPresenter as IPresenter)?.RefreshView();
            }

            SelectedTabChanged?.Invoke();
        }

        /// <summary>
        /// Unless forced or the styles editor has focus, the empty sequence is applied, which
        /// clears the decorations. Otherwise the rule around the caret is located, and a rule
        /// starting at 10 with length 20 gets an emphasis from decorationStart to 30; when no rule
        /// is found (length 0), nothing is emphasized.
        /// </summary>
        private void UpdateCssDecorations(bool forceOnTab = false)
        {
            IEnumerable<LanguageInputDecoration> cssDecorations = Enumerable.Empty<LanguageInputDecoration>();

            if (forceOnTab || this.stylesEditorPresenter?.HasFocus == true)
            {
                ServiceStudio.BuiltInBehaviors.Styles.SimpleCssRulesParser.FindSurroundingRulePositionAt(selectedPresenter.Text, selectedPresenter.SelectionStart, out int decorationStart, out int ruleStart, out int ruleLength);

                if (ruleLength > 0)
                    cssDecorations = new[] { new LanguageInputDecoration(decorationStart, ruleStart + ruleLength, DecorationType.Emphasize, string.Empty) };
            }

            selectedPresenter.SetDecorations(cssDecorations);
        }

        /// <summary>
        /// Focus in the styles editor ends the first-refresh skip and updates the decorations under
        /// the same focus check.
        /// </summary>
        void OnStylesEditorPresenterFocused()
        {
            this.firstTime = false;
            UpdateCssDecorations();
        }

        /// <summary>
        /// Reports whether theming is on, the tab count and the frame name of the active tab.
        /// </summary>
        DiagnosticsInfo IPendingStateProvider.CreatePendingState()
        {
            return new DiagnosticsInfo
            {
                Name = StringResources.LookupString(16763),
                Properties = new Dictionary<string, string>
                {
                    { "isTheming", this.hasTheme.ToString() },
                    { "tabsCount", this.tabsInfo?.Length.ToString() },
                    { "activeTab", this.tabsInfo[this.SelectedTabIndex].frameName }
                }
            };
        }
        void IPresenterWithInnerSelectedEditorPresenter.SelectInside(Pair<AbstractObject, PropertyDescriptor> propPair, TextSelection textSelection)
        {
            // Finds the tab whose presenter edits the given object and property, comparing both
            // with ==; when none matches, nothing changes.
            var target = this.allPresenters.FirstOrDefault(p => p.ObjectInEdition == propPair.First && p.PropertyInEdition == propPair.Second);

            if (target != null)
            {
                this.SelectTabAssociatedTo(target);
            }
        }

        /// <summary>
        /// The styles editor gets this editor as its command target.
        /// </summary>
        ICommandTarget IStylesProvider.GetCommandTarget()
        {
            return this.CommandTarget;
        }
    }
}
