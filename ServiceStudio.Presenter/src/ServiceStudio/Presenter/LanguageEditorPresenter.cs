/*
 * Hosts one language input presenter per object and property pair behind a tabbed view, and keeps
 * one selected input that supplies the editor's text, language, text selection and edited object
 * and property. The constructor builds the tab list and the inputs side by side, gives the tabs to
 * the view through the GetTabs callback, then loads the view and activates the first input. A
 * TabChanged event from the view moves the selection, activates and focuses the new input, and
 * raises PropertyInEditionChanged. The saved state records the selected input's id, and restoring
 * it matches that id to an input and pushes the matching tab index back to the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.LanguageValidators;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public class LanguageEditorPresenter : AbstractEditorPresenter, ILanguageEditorPresenter
    {
        private readonly ILanguageEditorView editorView;
        private readonly IList<ILanguageInputPresenter> inputPresenters;
        private readonly TabInfo[] tabs;
        private readonly bool shouldStoreState;
        private ILanguageInputPresenter selectedInputPresenter;

        public LanguageEditorPresenter(string id, IPresenter parentPresenter, ILanguageEditorView languageEditorView, IEnumerable<Pair<AbstractObject, PropertyDescriptor>> properties, bool shouldStoreState = false)
            : base(id, parentPresenter, MergeContext.None, languageEditorView)
        {
            // The sequence is counted and then read with ElementAt for each index, so it is
            // enumerated again on each pass; at least one pair is needed because the first input
            // is selected below.
            int amount = properties.Count();

            inputPresenters = new List<ILanguageInputPresenter>(amount);
            tabs = new TabInfo[amount];

            for (int i = 0; i < amount; i++)
            {
                var tuple = properties.ElementAt(i);

                // Tab ids are the index strings "0", "1" and so on, which is what OnTabChanged
                // parses and UpdateSelectedTab sends back; the frame name "Input_i" names the view
                // frame that hosts input i.
                tabs[i] = CreateTabInfo(tuple, i);

                // This presenter is passed as parent, so each input's id becomes
                // "{Id}_InnerInput{i}" and stays aligned with tab i.
                inputPresenters.Add(CreateInputPresenter(i, tabs[i].frameName, this, languageEditorView, tuple.First, tuple.Second));
            }

            selectedInputPresenter = inputPresenters.First();

            this.shouldStoreState = shouldStoreState;

            editorView = languageEditorView;

            // Handlers are attached before Load, so the tab list and tab switching are wired from
            // the moment the view loads.
            editorView.GetTabs += GetTabs;
            editorView.TabChanged += OnTabChanged;
            editorView.Load();

            ActivateSelectedInput();
        }

        public static LanguageEditorPresenter CreateReadonlyInstance(string id, IPresenter parentPresenter, ILanguageEditorView languageEditorView, string editorTitle, string text, LanguageType languageType)
        {
            // The index is fixed at 0, so an editor id "Ed" gives the single input the id
            // "Ed_InnerInput0".
            string inputPresenterId = $"{id}_InnerInput{0}";
            var inputView = languageEditorView.CreateLanguageInputView(inputPresenterId);
            var inputPresenter = PresenterFactory.Current.CreateSimpleLanguageInputPresenter(inputPresenterId, parentPresenter, inputView, text, languageType, default(TelemetryInfoLegacy));

            return new LanguageEditorPresenter(id, parentPresenter, languageEditorView, editorTitle, inputPresenter);
        }

        private LanguageEditorPresenter(string id, IPresenter parentPresenter, ILanguageEditorView languageEditorView, string editorTitle, ILanguageInputPresenter languageInputPresenter)
            : base(id, parentPresenter, MergeContext.None, languageEditorView)
        {
            inputPresenters = new List<ILanguageInputPresenter>(1) { languageInputPresenter };

            // The single tab's frame name is the input presenter's own id rather than an "Input_i"
            // name.
            tabs = new[] { new TabInfo() { id = "EditorInnerTab1", title = editorTitle, frameName = languageInputPresenter.Id } };

            selectedInputPresenter = languageInputPresenter;

            languageEditorView.GetTabs += GetTabs;
            languageEditorView.Load();

            ActivateSelectedInput();
        }

        public event Action<AbstractObject, PropertyDescriptor> PropertyInEditionChanged;

        /// <summary>
        /// The editor reports whatever object and property the selected input is editing, or null
        /// when no input is selected.
        /// </summary>
        public override AbstractObject ObjectInEdition => ((IEditorPresenter)selectedInputPresenter)?.ObjectInEdition;
        public override PropertyDescriptor PropertyInEdition => ((IEditorPresenter)selectedInputPresenter)?.PropertyInEdition;
        protected override bool InnerShouldStoreState => shouldStoreState;
        public string Text => selectedInputPresenter.Text;
        public LanguageType Language => selectedInputPresenter.Language;

        public override TextSelection TextSelection
        {
            get => ((IEditorPresenter)this.selectedInputPresenter).TextSelection;
            set
            {
                ((IEditorPresenter)this.selectedInputPresenter).TextSelection = value;
            }
        }

        public override void Activate()
        {
            base.Activate();

            ((IPresenter)selectedInputPresenter)?.Activate();
        }

        protected override void ActivateView()
        {
        }

        protected override AbstractPresenter.State GetCurrentState(AbstractPresenter activeEditor)
        {
            return new State(this, activeEditor);
        }

        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            // The primary action shortcut is handled as the code shortcut by the base presenter;
            // every other key passes through unchanged.
            if (key == ShortcutKeysMappings.Current.PrimaryActionShortcutKey)
            {
                return base.InnerOnKeyPressed(ShortcutKeysMappings.Current.CodeShortcutKey, checkParent);
            }

            return base.InnerOnKeyPressed(key, checkParent);
        }

        protected override AbstractPresenter RestoreState(IPresenterState state)
        {
            // The stored id goes through Aggregator.TranslatePresenterId before matching, and if
            // no input carries the translated id the selection becomes null.
            this.selectedInputPresenter = inputPresenters.SingleOrDefault(dkv => dkv.Id == Aggregator.TranslatePresenterId(((State)state).SelectedInnerTab));
            UpdateSelectedTab();

            return base.RestoreState(state);
        }

        private void UpdateSelectedTab()
        {
            // Because tab i has the id i.ToString(), the input's list position is also the tab id
            // the view expects.
            int selectedTabIndex = inputPresenters.IndexOf(selectedInputPresenter);
            editorView.SetSelectedTab(selectedTabIndex.ToString());
        }

        private ILanguageInputPresenter CreateInputPresenter(int index, string frameName, IPresenter parentPresenter, ILanguageEditorView view, AbstractObject objectInEdition, PropertyDescriptor objectProperty)
        {
            var langInputView = CreateInputView(view, frameName);
            // For a parent id "Ed" and index 2 this yields "Ed_InnerInput2".
            string inputPresenterId = $"{parentPresenter.Id}_InnerInput{index}";
            // The validator is chosen from the edited property alone.
            ILanguageValidator languageValidator = LanguageValidatorHelper.GetDefaultValidator(objectProperty);

            return PresenterFactory.Current.CreateLanguageInputPresenter(inputPresenterId, langInputView, parentPresenter, objectInEdition, objectProperty, null, null, null, default(TelemetryInfoLegacy), "", languageValidator);
        }

        private TabInfo CreateTabInfo(Pair<AbstractObject, PropertyDescriptor> tuple, int index)
        {
            return new TabInfo
            {
                id = index.ToString(),
                title = GetTabTitle(tuple.First),
                frameName = $"Input_{index}"
            };
        }

        private ILanguageInputView CreateInputView(ILanguageEditorView view, string frameName)
        {
            return view.CreateLanguageInputView(frameName);
        }

        private static string GetTabTitle(AbstractObject objectInEdition)
        {
            AbstractObject parent = objectInEdition.GetParent();
            // The tab title is the parent's display name, or an empty string when the object has
            // no parent.
            return $"{parent?.DisplayName ?? string.Empty}";
        }

        private void OnTabChanged(string index)
        {
            // The view sends back a tab id, which is the index text.
            int selectedTabIndex = int.Parse(index);

            // An index with no input falls back to the first input, so "5" with three tabs selects
            // input 0.
            selectedInputPresenter = this.inputPresenters.ElementAtOrDefault(selectedTabIndex) ?? this.inputPresenters.FirstOrDefault();
            ActivateSelectedInput();

            // Listeners get the newly selected input's object and property only after it has been
            // activated and focused.
            PropertyInEditionChanged?.Invoke(((IEditorPresenter)selectedInputPresenter).ObjectInEdition, ((IEditorPresenter)selectedInputPresenter).PropertyInEdition);
        }

        /// <summary>
        /// The input is activated before it takes keyboard focus.
        /// </summary>
        private void ActivateSelectedInput()
        {
            ((IPresenter)selectedInputPresenter).Activate();
            selectedInputPresenter.FocusInput();
        }

        private TabInfo[] GetTabs()
        {
            return tabs;
        }

        /// <summary>
        /// Extends the base editor state with the selected inner input, serialized through
        /// Json.NET.
        /// </summary>
        [Serializable]
        public class State : AbstractEditorPresenter.State
        {
            [JsonProperty]
            public readonly string SelectedInnerTab;

            [JsonConstructor]
            internal State() { }

            public State(LanguageEditorPresenter presenter, AbstractPresenter activeEditor) : base(presenter, activeEditor)
            {
                // The input's id is stored rather than the tab index, and RestoreState translates
                // it before looking it up.
                SelectedInnerTab = presenter.selectedInputPresenter.Id;
            }
        }
    }
}
