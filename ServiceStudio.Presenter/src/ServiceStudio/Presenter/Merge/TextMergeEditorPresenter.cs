/*
 * Shows one text property in a two-pane merge editor, or two atom sequences in a read-only
 * difference viewer. The presenter feeds the view through event callbacks and keeps a diff cache
 * that turns LCS atom sequences into diff mappings and line decorations. After each edit, conflict
 * toggle or import, it writes the merged text, its conflicts and the resulting merge status back
 * to the property pair and the match tree, and reports the change to the metrics context. A nested
 * navigator steps through the decorated ranges. A nested builder classifies each mapping as added,
 * removed or modified code, or as a conflict, and compares decorations before and after an edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Framework.Merge.LCS;
using ServiceStudio.Merge;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Merge.DoublePresenter;
using ServiceStudio.View;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter.Merge
{
    /// <summary>
    /// The class acts as both its own left and right presenter. It has no property presenters and
    /// no selected objects, so those members return itself or null.
    /// </summary>
    public class TextMergeEditorPresenter : AbstractEditorPresenter, ITextMergeEditorPresenter, IDoublePresenter
    {
        private readonly ITextMergeEditorView trgView;
        private readonly LanguageInputMode trgLanguageInputMode;

        /// <summary>
        /// trgMatch is the object's forced match or its match. trgMergeMatch is that match's merge
        /// unit, and the unit's visible differences and conflicts decide the status written in
        /// RecomputeAndApplyMergeStatus_Internal.
        /// </summary>
        private readonly Match trgMatch;
        private readonly Match trgMergeMatch;
        /// <summary>
        /// The pair for the edited property holds the merged text and its conflicts. It is null in
        /// the difference viewer, which keeps that viewer read-only through ReadOnlyMode.
        /// </summary>
        private readonly PropertyPair trgPropertyPair;

        /// <summary>
        /// When false, the merged mode shows only conflict decorations (see MergeDiffDecorations).
        /// </summary>
        private bool trgDisplayAllDifferences;

        private readonly Framework.Merge.Metrics.IMergeMetricsContext trgMetricsContext;
        /// <summary>
        /// Records which user action is in progress. RecomputeAndApplyMergeStatus uses it to tell a
        /// plain edit, whose conflict changes go to metrics, from the text edit that an import
        /// produces.
        /// </summary>
        private ConflictActionState trgMergeOperation;

        /// <summary>
        /// These are the visualization modes offered to the view. PopulateMergeVersions rebuilds
        /// them so that the open-conflict count in the merged label stays current.
        /// </summary>
        private VisualizationMode[] trgMergeVersions;
        private MergeVersion trgSelectedMergeVersion;

        private readonly VersionInfoService trgVersionInfoService;
        private readonly SelectionNavigator trgTextNavigationService;
        private readonly IMergeDiffPresenter trgDiffDecorationService;

        private readonly IMergeEditorPresenter trgMergePresenter;

        private readonly string trgLocalText;
        private readonly string trgForeignText;

        /// <summary>
        /// Holds the current merged text with normalized newlines. MergeTextSource reads it back
        /// through GetTextToBeValidated each time the merged diff is recomputed.
        /// </summary>
        private string trgMergedText;

        /// <summary>
        /// Stays true except while the view reports a selection change, so that a selection coming
        /// from the editor is not sent back to the editor.
        /// </summary>
        private bool trgApplyingProgrammaticChanges = true;

        private TextSelection trgLeftTextSelection;
        private TextSelection trgRightTextSelection;
        /// <summary>
        /// Records which pane has focus. TextSelection and the navigator read and write the
        /// selection of the side this flag picks.
        /// </summary>
        private bool trgIsLeftEditorSelected;

        private readonly AbstractObject trgObjectInEdition;
        private readonly PropertyDescriptor trgPropertyInEdition;

        /// <summary>
        /// Constructor used by the Merge Screen.
        /// </summary>
        /// <param name="pAggregator">The screen aggregator.</param>
        /// <param name="pParent">The parent merge editor presenter.</param>
        /// <param name="pView">The view of this editor.</param>
        /// <param name="pObjectInEdition">The object in edition.</param>
        /// <param name="pPropertyInEdition">The property in edition.</param>
        /// <param name="pLanguageInputMode">The programming language of the editor.</param>
        internal TextMergeEditorPresenter(string pAggregator, IMergeEditorPresenter pParent, ITextMergeEditorView pView, AbstractObject pObjectInEdition, PropertyDescriptor pPropertyInEdition, LanguageInputMode pLanguageInputMode)
            : base(pAggregator, pParent, MergeContext.None, pView)
        {
            trgView = pView;
            trgLanguageInputMode = pLanguageInputMode;
            trgTextNavigationService = new SelectionNavigator(this);
            trgMergePresenter = pParent;
            trgVersionInfoService = new VersionInfoService(Aggregator, pObjectInEdition.MatchTree);
            trgObjectInEdition = pObjectInEdition;
            trgPropertyInEdition = pPropertyInEdition;

            // The pair and the merge unit are set before ReadOnlyMode is first read, because
            // ReadOnlyMode depends on trgPropertyPair.
            trgMatch = pObjectInEdition.ForcedMatchOrMatch;
            trgPropertyPair = trgMatch.GetPropertyPair(pPropertyInEdition);
            trgMergeMatch = ((MergeElement)trgMatch).MergeUnit;

            // A merge text service is only created when editing is possible. In read-only mode it
            // stays null, and MergeTextSource then has no merged base text and falls back to plain
            // property values.
            IMergeTextService lMergeTextService = null;
            if (!ReadOnlyMode)
            {
                lMergeTextService = MergeTextServiceProvider.CreateMergeTextService(trgMatch, pPropertyInEdition, MergeSource.Local, MergeSource.Foreign, MergeSource.Base);
            }

            // A missing local or foreign object produces an empty pane rather than a null text.
            trgLocalText = GetTextToDisplay(trgMatch.LocalObject, PropertyInEdition);
            trgForeignText = GetTextToDisplay(trgMatch.ForeignObject, PropertyInEdition);
            // A pair with no merged text yet makes ReadOnlyMode true. In that case the merged text
            // simply falls back to the local text.
            trgMergedText = trgPropertyPair?.MergedText ?? trgLocalText;
            // The callback lets the diff source read the live merged text on every recompute,
            // instead of the value it holds at construction.
            MergeTextSource lMergeTextSource = new MergeTextSource(pObjectInEdition, pPropertyInEdition, (IBaseAggregatorPresenter)ParentPresenter.Aggregator, lMergeTextService, GetTextToBeValidated);

            // Constructing the cache computes the left-side decorations at once, so the text
            // source must already be complete here.
            trgDiffDecorationService = new DiffDecorationCache(lMergeTextSource, trgPropertyPair);

            // Events are wired before the toolbar is built, because building it assigns
            // SelectedMergeVersion and asks the view to refresh its modes and layout.
            InitializeView();

            InitializeToolBar();

            if (!ReadOnlyMode)
            {
                // The presenter starts in all-differences mode only when no unresolved conflict
                // remains. With open conflicts, the merged mode first shows conflicts alone.
                DisplayAllDifferences = !HasOpenConflicts;
                // Stores the starting merged text and the conflicts found by the cache in the
                // pair, so the pair's conflict list matches the decorations from the start.
                trgPropertyPair?.SetMergedText(trgMergedText, trgDiffDecorationService.GetConflicts());
            }

            // Metrics calls elsewhere use the null-conditional operator, so a tree without a
            // metrics context records nothing.
            trgMetricsContext = pObjectInEdition.MatchTree.MergeMetricsContext;

            SetMergeOperation(ConflictActionState.Idle);

            // Load is called last, once the callbacks, modes and state are in place.
            trgView.Load();
        }

        /// <summary>
        /// Constructor used by the Difference Viewer.
        /// </summary>
        /// <param name="pAggregator">The screen aggregator.</param>
        /// <param name="pParent">The parent merge editor presenter.</param>
        /// <param name="pView">The view of this editor.</param>
        /// <param name="pMatch">The match where the two objects are.</param>
        /// <param name="pLocalObjectName">The local object name.</param>
        /// <param name="pLocalTextLCSAtoms">The text LCS atoms of the local object.</param>
        /// <param name="pForeignObjectName">The foreign object name.</param>
        /// <param name="pForeignTextLCSAtoms">The text LCS atoms of the foreign object.</param>
        internal TextMergeEditorPresenter(string pAggregator, IMergeEditorPresenter pParent, ITextMergeEditorView pView, Match pMatch, string pLocalObjectName, IEnumerable<LCSAtom> pLocalTextLCSAtoms, string pForeignObjectName, IEnumerable<LCSAtom> pForeignTextLCSAtoms)
            : base(pAggregator, pParent, MergeContext.None, pView)
        {
            trgView = pView;
            // The viewer has no property descriptor, so it always compares as plain text.
            trgLanguageInputMode = LanguageInputMode.PlainText;
            trgTextNavigationService = new SelectionNavigator(this);
            trgMergePresenter = pParent;
            trgVersionInfoService = new VersionInfoService(Aggregator, pMatch.Tree);

            // Here the panes show the names passed in, while the diff is computed from the
            // supplied atom sequences.
            trgLocalText = pLocalObjectName;
            trgForeignText = pForeignObjectName;

            MergeTextSource lMergeTextSource = new MergeTextSource(pLocalTextLCSAtoms, pForeignTextLCSAtoms);
            // No pair is passed, so conflicts are never marked as resolved and ReadOnlyMode is
            // true for this presenter.
            trgDiffDecorationService = new DiffDecorationCache(lMergeTextSource, null);

            InitializeView();

            InitializeToolBar();

            trgMetricsContext = pMatch.Tree.MergeMetricsContext;

            SetMergeOperation(ConflictActionState.Idle);

            trgView.Load();
        }

        #region Implementation of ITextMergeEditorPresenter

        public TextSelection LeftTextSelection
        {
            get
            {
                return trgLeftTextSelection;
            }
            set
            {
                trgLeftTextSelection = value;
            }
        }

        public TextSelection RightTextSelection
        {
            get
            {
                return trgRightTextSelection;
            }
            set
            {
                trgRightTextSelection = value;
            }
        }

        public bool IsLeftEditorSelected
        {
            get
            {
                return trgIsLeftEditorSelected;
            }
            set
            {
                trgIsLeftEditorSelected = value;
            }
        }

        public AbstractPresenter LeftPresenter
        {
            get
            {
                return this;
            }
        }

        public AbstractPresenter RightPresenter
        {
            get
            {
                return this;
            }
        }

        public IPropertiesPresenter LeftPropertiesPresenter
        {
            get
            {
                return null;
            }
        }

        public IPropertiesPresenter RightPropertiesPresenter
        {
            get
            {
                return null;
            }
        }

        public AbstractObject SelectedLeftObject
        {
            get
            {
                return null;
            }
        }

        public AbstractObject SelectedRightObject
        {
            get
            {
                return null;
            }
        }

        public override AbstractObject ObjectInEdition
        { 
            get 
            { 
                return trgObjectInEdition; 
            }
        }  

        public override PropertyDescriptor PropertyInEdition
        {
            get 
            { 
                return trgPropertyInEdition; 
            }
        }

        /// <summary>
        /// Gets or sets the text selection of the focused editor.
        /// </summary>
        public override TextSelection TextSelection
        {
            get
            {
                return IsLeftEditorSelected ? LeftTextSelection : RightTextSelection;
            }
            set
            {
                if (IsLeftEditorSelected)
                {
                    LeftTextSelection = value;
                }
                else
                {
                    RightTextSelection = value;
                }

                // Only programmatic assignments move the editor to the selection start. When the
                // editor itself reported the change, the flag is false and the view is left alone.
                // A null selection is never sent.
                if (trgApplyingProgrammaticChanges && value != null)
                {
                    trgView.SelectLineOnEditor(value.SelectionStart, IsLeftEditorSelected);
                }
            }
        }

        /// <summary>
        /// Editing is only allowed when the pair can merge text and already holds merged text. A
        /// null pair, a pair that cannot merge, or one with no merged text yet is read-only.
        /// </summary>
        public override bool ReadOnlyMode
        { 
            get
            {
                if (trgPropertyPair == null)
                {
                    return true;
                }

                if (trgPropertyPair.IsAbleToMergeText)
                {
                    return !trgPropertyPair.HasMergedText;
                }

                return true;
            }

            set
            {              
                // No operation needed. The merge editor is read only.
            }
        }

        #endregion

        private bool HasOpenConflicts
        {
            get
            {
                // Reads the merged-side decorations. Their isResolved flags come from the pair's
                // stored conflicts, whatever DisplayAllDifferences is set to.
                return trgDiffDecorationService.RightDecorations.Any(diff => diff.highlight == DiffHighlight.Conflict && !diff.isResolved);
            }
        }

        /// <summary>
        /// Each pair holds the left and right selections of one decoration, in decoration order,
        /// for the current visualization mode.
        /// </summary>
        public IEnumerable<Pair<TextSelection, TextSelection>> GetRangesWithDifferences()
        {
            return GetNavigableDiffDecorations().Select(GetDifference);
        }

        public IEnumerable<Pair<TextSelection, TextSelection>> GetRangesWithConflicts()
        {
            // Keeps only the conflict decorations, resolved or not, of the current mode.
            return GetNavigableDiffDecorations().Where(diff => diff.highlight == DiffHighlight.Conflict).Select(GetDifference);
        }

        public IEnumerable<Pair<TextSelection, TextSelection>> GetRangesWithConflictsToResolve()
        {
            // The navigator's FindConflictToResolve takes the first of these, so ordering decides
            // which conflict is selected first.
            return GetNavigableDiffDecorations().Where(diff => diff.highlight == DiffHighlight.Conflict && !diff.isResolved).Select(GetDifference);
        }

        public void SelectFirstDifferenceOrConflict()
        {
            // An unresolved conflict takes priority. Only when none is left does the selection
            // step to the next difference after the current one.
            if (trgTextNavigationService.HasUnresolvedConflicts())
            {
                trgTextNavigationService.SelectFirstUnresolvedConflict();
            }
            else
            {
                SelectNextDifference();
            }
        }

        public void SelectFirstPendingConflict()
        {
            trgTextNavigationService.SelectFirstUnresolvedConflict();
        }

        public void SelectNextDifference()
        {
            // The argument means backwards, so false moves forward. At either end the navigator
            // wraps to the other end of the list.
            trgTextNavigationService.MoveSelection(false);
        }

        public void SelectPreviousDifference()
        {
            trgTextNavigationService.MoveSelection(true);
        }

        /// <summary>
        /// The parameters are ignored, because this editor has no object selection.
        /// </summary>
        public void SetSelectedObjects(IEnumerable<AbstractObject> selectedLeftObjects, IEnumerable<AbstractObject> selectedRightObjects)
        {
            // not used
        }

        #region View

        /// <summary>
        /// Any input mode not listed, and plain text, map to the default language type.
        /// </summary>
        private static LanguageType GetLanguageType(LanguageInputMode pLanguageInputMode)
        {
            switch (pLanguageInputMode)
            {
                case LanguageInputMode.Java:
                    return LanguageType.Java;
                case LanguageInputMode.PlainText:
                    return LanguageType.Default;
                case LanguageInputMode.CSharp:
                    return LanguageType.CSharp;
                case LanguageInputMode.SQL:
                    return LanguageType.SQL;
                case LanguageInputMode.MarkDown:
                    return LanguageType.MarkDown;
                default:
                    return LanguageType.Default;
            }
        }

        private static string GetTextToDisplay(AbstractObject pObject, PropertyDescriptor pPropertyDescriptor)
        {
            // A missing object, or a null string representation, both give an empty string, so the
            // view never receives null pane text.
            if (pObject == null)
            {
                return string.Empty;
            }

            string lText = pPropertyDescriptor.GetStringRepresentation(pObject, pPropertyDescriptor.GetValue(pObject), false);
            lText ??= string.Empty;

            return lText;
        }

        private static Pair<TextSelection, TextSelection> GetDifference(DiffDecoration pDiffDecoration)
        {
            // Line ranges become start-plus-length selections. For example, startLine 4 and
            // endLine 7 give TextSelection(4, 3), and equal start and end lines give length 0. The
            // values are cast to int.
            return new Pair<TextSelection, TextSelection>(
                new TextSelection((int)pDiffDecoration.leftRange.startLine, (int)pDiffDecoration.leftRange.endLine - (int)pDiffDecoration.leftRange.startLine),
                new TextSelection((int)pDiffDecoration.rightRange.startLine, (int)pDiffDecoration.rightRange.endLine - (int)pDiffDecoration.rightRange.startLine)
            );
        }

        private bool DisplayAllDifferences
        {
            get { return trgDisplayAllDifferences; }
            set
            {
                // The view refreshes only on an actual change, so assigning the same value again
                // costs nothing.
                if (trgDisplayAllDifferences != value)
                {
                    trgDisplayAllDifferences = value;
                    trgView.RefreshLayout();
                    trgView.RefreshDecorations();
                }
            }
        }

        private MergeVersion SelectedMergeVersion
        {
            get { return trgSelectedMergeVersion; }
            set
            {
                // A change of mode alters which toggle is visible in the layout. Decorations are
                // refreshed separately by the caller.
                if (trgSelectedMergeVersion != value)
                {
                    trgSelectedMergeVersion = value;
                    trgView.RefreshLayout();
                }
            }
        }

        private void InitializeView()
        {
            trgView.GetTextMergeData += GetTextMergeDataCallback;
            trgView.GetVisualizationModes += GetVisualizationModesCallback;
            trgView.GetLayout += GetLayoutCallback;
            trgView.GetSelectedVisualizationMode += GetSelectedVisualizationModeCallback;
            trgView.SelectedVisualizationModeChanged += SelectedVisualizationModeChangedCallback;
            trgView.GetDecorations += GetDecorationsCallback;
            trgView.EditorActivated += EditorActivatedCallback;
            // Text-change events are only handled when editing is possible, so a read-only view
            // never updates the merged text or the merge status.
            if (!ReadOnlyMode)
            {
                trgView.MergedTextChanged += MergedTextChangedCallback;
            }
            trgView.TextSelectionChangedOnEditor += TextSelectionChangedOnEditorCallback;
            trgView.ResolveConflictWithToggleAction += ResolveConflictWithToggleActionCallback;
            trgView.ResolveConflictWithImportAction += ResolveConflictWithImportActionCallback;
            trgView.ToggleDisplayAllDifferences += ToggleDisplayAllDifferencesCallback;
        }

        private void InitializeToolBar()
        {
            PopulateMergeVersions();

            // The first mode becomes the default: Merged when editable and Foreign when read-only,
            // following the array order built below.
            SelectedMergeVersion = trgMergeVersions.First().id;
        }

        private void PopulateMergeVersions()
        {
            // Display names from the parent merge presenter are used when non-empty; otherwise the
            // localized local and foreign captions are used.
            string labelLocalVersion = (!StringUtils.IsEmpty(trgMergePresenter.LocalDisplayName)) ? trgMergePresenter.LocalDisplayName : Strings.MergeScreenLocalVersionFilterCondition;
            string labelForeignVersion = (!StringUtils.IsEmpty(trgMergePresenter.ForeignDisplayName)) ? trgMergePresenter.ForeignDisplayName : Strings.MergeScreenForeignVersionFilterCondition;

            // The Foreign mode pairs the local label on the left with the foreign label on the
            // right, which is why its own label is the local name.
            VisualizationMode lForeignVersion = new VisualizationMode()
            {
                id = MergeVersion.Foreign,
                label = labelLocalVersion, 
                labelExtraInfo = null,
                isReadOnly = true,
                leftVersionInfo = new VersionInfo() 
                { 
                    name = labelLocalVersion, 
                    description = trgVersionInfoService.GetVersionInfo(Strings.MergeScreenLocalVersionFilterCondition) 
                },
                rightVersionInfo = new VersionInfo() 
                { 
                    name = labelForeignVersion, 
                    description = trgVersionInfoService.GetVersionInfo(Strings.MergeScreenForeignVersionFilterCondition) 
                }
            };

            // Read-only editors offer only the Foreign comparison, so no Merged mode and no
            // conflict count appear.
            if (ReadOnlyMode)
            {
                trgMergeVersions = new VisualizationMode[] { lForeignVersion };
            }
            else
            {
                // The Merged mode puts the editable merged text on the left and the foreign text
                // on the right. Its extra label shows the open-conflict count at the time of this
                // call.
                VisualizationMode toolBarConflicts = new VisualizationMode()
                {
                    id = MergeVersion.Merged,
                    label = Strings.MergedVersionFilterCondition,
                    labelExtraInfo = GetNumberOfMergeTextConflictsString(),
                    isReadOnly = false,
                    leftVersionInfo = new VersionInfo() 
                    { 
                        name = Strings.MergedVersionFilterCondition,
                        description = null
                    },
                    rightVersionInfo = new VersionInfo() 
                    { 
                        name = labelForeignVersion, 
                        description = trgVersionInfoService.GetVersionInfo(Strings.MergeScreenForeignVersionFilterCondition) 
                    }
                };

                trgMergeVersions = new VisualizationMode[] { toolBarConflicts, lForeignVersion };
            }

            // The view is told to reload the modes, since the array and the conflict count may
            // have changed.
            trgView.RefreshVisualizationModes();
        }

        #region View Callbacks

        private TextMergeData GetTextMergeDataCallback()
        {
            return new TextMergeData
            {
                localText = trgLocalText,
                foreignText = trgForeignText,
                mergedText = trgMergedText,
                languageType = GetLanguageType(trgLanguageInputMode),
            };
        }

        private VisualizationMode[] GetVisualizationModesCallback()
        {
            return trgMergeVersions;
        }

        private Layout GetLayoutCallback()
        {
            // The display-all-differences toggle is shown only in Merged mode. The conflicts
            // message is null when nothing is left to resolve.
            bool lIsDisplayAllDifferencesVisible = SelectedMergeVersion == MergeVersion.Merged;

            return new Layout()
            {
                isDisplayAllDifferencesChecked = DisplayAllDifferences,
                isDisplayAllDifferencesVisible = lIsDisplayAllDifferencesVisible,
                conflictsToResolveMessage = GetNumberOfTextConflictsToResolveString()
            };
        }

        private MergeVersion GetSelectedVisualizationModeCallback()
        {
            return SelectedMergeVersion;
        }

        private void SelectedVisualizationModeChangedCallback(MergeVersion pMergeVersion)
        {
            // The setter refreshes the layout only. Decorations must be refreshed here too,
            // because GetDiffDecorations depends on the selected mode.
            SelectedMergeVersion = pMergeVersion;

            trgView.RefreshDecorations();
        }

        private DiffDecoration[] GetDecorationsCallback()
        {
            // In Merged mode with only conflicts shown, the array also contains NoHighlight copies
            // of the other decorations.
            return GetDiffDecorations().ToArray();
        }

        private void EditorActivatedCallback(bool pIsLeftEditorSelected)
        {
            IsLeftEditorSelected = pIsLeftEditorSelected;
        }

        private void MergedTextChangedCallback(string pText)
        {
            // Newlines are normalized before storing, so that the diff and the pair compare text
            // in a single line-ending form.
            trgMergedText = StringUtils.NormalizeNewLines(pText);
            // Edited is ignored while an import is in progress, so the edit the import causes
            // keeps the Imported state.
            SetMergeOperation(ConflictActionState.Edited);
            trgMetricsContext?.RegisterHasChanged(trgPropertyPair);

            // Recomputes the diff and conflicts for the new text before the mode labels are
            // rebuilt, so that the conflict count shown is the new one.
            UpdateMergeResult();

            PopulateMergeVersions();
            // The layout carries the conflicts-to-resolve message, which may have changed with the
            // edit.
            trgView.RefreshLayout();
        }

        private void TextSelectionChangedOnEditorCallback(bool pIsLeftEditorSelected, double pLeftSelectionStart, double pLeftSelectionLength, double pRightSelectionStart, double pRightSelectionLength)
        {
            // The flag is lowered so that the TextSelection setter does not echo this selection
            // back to the editor. It is raised again right after.
            trgApplyingProgrammaticChanges = false;
            IsLeftEditorSelected = pIsLeftEditorSelected;
            // Only the focused pane's selection is stored, truncated from double to int. For
            // example, a start of 12.0 and a length of 3.0 give TextSelection(12, 3).
            TextSelection = IsLeftEditorSelected ? new TextSelection((int)pLeftSelectionStart, (int)pLeftSelectionLength) : new TextSelection((int)pRightSelectionStart, (int)pRightSelectionLength);
            trgApplyingProgrammaticChanges = true;
        }

        private void ResolveConflictWithToggleActionCallback(DiffDecoration pDiffDecoration)
        {
            // The conflict is identified by the decoration's right-hand line range. Nothing
            // happens when the pair reports that it could not toggle it.
            if (trgPropertyPair.ToggleResolvedConflict((int)pDiffDecoration.rightRange.startLine, (int)pDiffDecoration.rightRange.endLine))
            {
                SetMergeOperation(ConflictActionState.ToggleResolved);

                PopulateMergeVersions();
                // Only the status is recomputed, not the diff, because the text is unchanged. The
                // versions are repopulated first so that the open-conflict count reflects the
                // toggle.
                RecomputeAndApplyMergeStatus_Internal();

                // The metrics call receives the opposite of the isResolved flag carried by the
                // decoration the view passed in.
                trgMetricsContext?.RegisterToggleCheckTextConflict(trgPropertyPair, (int)pDiffDecoration.rightRange.startLine, (int)pDiffDecoration.rightRange.endLine, !pDiffDecoration.isResolved);

                // Refresh(true) keeps the diff mappings, since the text did not change. Only the
                // merged-side decorations are rebuilt, so they pick up the new resolved flag from
                // the pair.
                trgDiffDecorationService.Refresh(true);
                trgView.RefreshDecorations();
                trgView.RefreshLayout();

                // The state returns to Idle once the toggle is complete.
                SetMergeOperation(ConflictActionState.Idle);
            }
        }

        private void ResolveConflictWithImportActionCallback(DiffDecoration pDiffDecoration)
        {
            // Both the conflict lookup and the mapping lookup below must succeed; otherwise the
            // import is silently ignored.
            MergeTextConflict lMergeTextConflict = trgPropertyPair.GetMergeTextConflict((int)pDiffDecoration.rightRange.startLine, (int)pDiffDecoration.rightRange.endLine);
            if (lMergeTextConflict == null)
            {
                return;
            }

            // The mapping must match all four conflict lines exactly, both the left start and end
            // and the right start and end.
            DiffMapping mapping = trgDiffDecorationService.Mappings.FirstOrDefault(m => m.AtRange(lMergeTextConflict.LeftStartLine, lMergeTextConflict.LeftEndLine, lMergeTextConflict.RightStartLine, lMergeTextConflict.RightEndLine));
            if (mapping == null)
            {
                return;
            }
            
            // Imported is set before the text is edited. The MergedTextChanged event the edit
            // raises then cannot switch to Edited, so the import is not also registered as a
            // conflict edit.
            SetMergeOperation(ConflictActionState.Imported);

            trgMetricsContext?.RegisterImportTextConflict(trgPropertyPair, (int)pDiffDecoration.rightRange.startLine, (int)pDiffDecoration.rightRange.endLine);

            // The right range's lines replace the mapping's left range in the merged text. The
            // view edit then flows back through MergedTextChangedCallback, which recomputes the
            // diff.
            string resolvedText = mapping.RightRange.LinesAsText();
            trgView.EditMergedText(resolvedText, mapping.LeftRange.StartLine, mapping.LeftRange.EndLine);
        }

        private void ToggleDisplayAllDifferencesCallback()
        {
            DisplayAllDifferences = !DisplayAllDifferences;
        }

        private string GetTextToBeValidated()
        {
            // Returns the live field, so the text source always diffs the latest merged text.
            return trgMergedText;
        }

        #endregion

        private void SetMergeOperation(ConflictActionState pMergeOperation)
        {
            // the text edit caused by an import keeps the import state
            if(trgMergeOperation == ConflictActionState.Imported && pMergeOperation == ConflictActionState.Edited)
            {
                return;
            }

            // The state goes back to Idle at the end of RecomputeAndApplyMergeStatus and of the
            // toggle action, which is also where an import's state ends.
            trgMergeOperation = pMergeOperation;
        }

        #region Diff Decorations and Conflicts to Resolve Management

        private string GetNumberOfMergeTextConflictsString()
        {
            // Counts the pair's unresolved conflicts, or zero when there is no pair.
            int lNumberOfOpenConflicts = trgPropertyPair?.MergeTextConflicts.Count(c => !c.IsResolved) ?? 0;
            
            // The plural suffix argument is null only for exactly one conflict. Zero or three
            // conflicts both receive the suffix string.
            return string.Format(Strings.MergeScreenConflictsCaption, lNumberOfOpenConflicts, lNumberOfOpenConflicts != 1 ? Strings.MergeScreenConflictsCaptionS : null);
        }

        private string GetNumberOfTextConflictsToResolveString()
        {
            int lNumberOfOpenConflictsToResolve = trgPropertyPair?.MergeTextConflicts?.Count(c => !c.IsResolved) ?? 0;

            // A zero count gives a null message, which leaves the layout without a conflicts
            // message.
            if (lNumberOfOpenConflictsToResolve <= 0)
            {
                return null;
            }

            // One conflict uses the singular word and no suffix. Any other count uses the plural
            // word and the plural postfix.
            return string.Format(Strings.MergeScreenCodeConflictsCaption, lNumberOfOpenConflictsToResolve == 1 ? Strings.MergeScreenConflictSemanticSingular : Strings.MergeScreenConflictSemanticPlural, lNumberOfOpenConflictsToResolve, lNumberOfOpenConflictsToResolve != 1 ? Strings.MergeScreenConflictSemanticPluralPostFix : null);
        }

        private void UpdateMergeResult()
        {
            // Without both a local and a foreign object, no merge status is recomputed and the
            // decorations are not refreshed.
            if (trgMatch.LocalObject == null || trgMatch.ForeignObject == null)
            {
                return;
            }

            RecomputeAndApplyMergeStatus();

            trgView.RefreshDecorations();
        }

        private void RecomputeAndApplyMergeStatus()
        {
            // The snapshots are taken before Refresh(false) invalidates the caches. ToList forces
            // evaluation now, so the lists keep the diff of the previous text for comparison.
            List<DiffMapping> lDiffMappings = trgDiffDecorationService.Mappings.ToList();
            List<DiffDecoration> lDiffDecorations = trgDiffDecorationService.RightDecorations.ToList();

            // Passing false drops the mappings as well, so the next access diffs the new merged
            // text read through GetTextToBeValidated.
            trgDiffDecorationService.Refresh(false);
            // GetConflicts rebuilds the merged-side decorations from the new text. Their resolved
            // flags come from the conflicts held in the pair before this call, matched by
            // right-hand line range.
            trgPropertyPair.SetMergedText(trgMergedText, trgDiffDecorationService.GetConflicts());
            RecomputeAndApplyMergeStatus_Internal();

            // Conflict edits are registered only for plain edits. Imports and toggles do not reach
            // this with Edited.
            if (trgMergeOperation == ConflictActionState.Edited)
            {
                RegisterTextConflictEdits(lDiffMappings, lDiffDecorations, trgDiffDecorationService.Mappings, trgDiffDecorationService.RightDecorations);
            }

            SetMergeOperation(ConflictActionState.Idle);
        }

        private void RecomputeAndApplyMergeStatus_Internal()
        {
            MergeUnitCheck lMergeUnitCheck;

            // A mergeable visible difference on the merge unit always wins, and the status becomes
            // HasChanges.
            if (DifferenceTypeHelper.HasMergeableDifference(trgMergeMatch.VisibleDifference))
            {
                lMergeUnitCheck = MergeUnitCheck.HasChanges;
            }
            else
            {
                // Otherwise, stored merged text means Resolved and no merged text means
                // NotChecked. Any visible conflict on the unit overrides this back to NotChecked.
                lMergeUnitCheck = trgPropertyPair.HasMergedText
                    ? MergeUnitCheck.Resolved
                    : MergeUnitCheck.NotChecked;

                if (trgMergeMatch.HasVisibleConflicts)
                {
                    lMergeUnitCheck = MergeUnitCheck.NotChecked;
                }
            }

            string lSingleMergeCommandKeyCommandAction = Strings.Command_ContextMerge + trgMergeMatch.AnyObject.DisplayNameForCommand();

            // When the edited element is not itself the merge unit, its own status is saved in
            // addition to the unit's.
            if (!((MergeElement)trgMatch).IsMergeUnit)
            {
                trgPropertyPair.MatchTree.SaveMergeStatusForElement(trgMatch, lMergeUnitCheck, false, false);
            }

            trgPropertyPair.MatchTree.SaveMergeStatusForElement(trgMergeMatch, lMergeUnitCheck, false, false);

            // SetIsChecked runs inside a read-only command named by the context-merge text plus
            // the unit's display name. The call is wrapped in Runtime.SafeExecute with the
            // merge-status exception type.
            Runtime.SafeExecute(ExceptionType.PF_MERGE_STATUS_ERROR, () =>
                Command.ExecuteReadOnly(GetPresenterContext(), lSingleMergeCommandKeyCommandAction, ()
                    => MergeUtils.SetIsChecked(trgMergeMatch, lMergeUnitCheck, false, false), false, false), GetPresenterContext());
        }

        private IEnumerable<DiffDecoration> GetNavigableDiffDecorations()
        {
            if (SelectedMergeVersion == MergeVersion.Merged)
            {
                // In Merged mode, NoHighlight entries from the conflict-only clone are dropped.
                // When only conflicts are shown, navigation therefore visits conflicts alone.
                return MergeDiffDecorations(trgDiffDecorationService.RightDecorations).Where(diff => diff.highlight != DiffHighlight.NoHighlight);
            }

            // The Foreign comparison navigates the base decorations, which CreateDecorations
            // always gives a real highlight.
            return trgDiffDecorationService.LeftDecorations;
        }

        private IEnumerable<DiffDecoration> GetDiffDecorations()
        {
            // Unlike navigation, the view receives the unfiltered merged-side array, including
            // NoHighlight copies.
            if (SelectedMergeVersion != MergeVersion.Merged)
            {
                return trgDiffDecorationService.LeftDecorations;
            }

            return MergeDiffDecorations(trgDiffDecorationService.RightDecorations);
        }

        private DiffDecoration[] MergeDiffDecorations(DiffDecoration[] pDiffDecorations)
        {
            // Showing all differences returns the cached array itself. Otherwise fresh copies are
            // returned, so the cache is never altered.
            if (DisplayAllDifferences)
            {
                return pDiffDecorations;
            }

            return DiffDecorationBuilder.CloneConflictOnlyDecorations(pDiffDecorations);
        }

        private void RegisterTextConflictEdits(IEnumerable<DiffMapping> pPreviousDiffMappings, IEnumerable<DiffDecoration> pPreviousDiffDecorations, IEnumerable<DiffMapping> pCurrentDiffMappings, IEnumerable<DiffDecoration> pCurrentDiffDecorations)
        {
            // A conflict range that disappeared after the edit is registered as resolved. A
            // conflict range that newly appeared is registered with its own flag. A conflict whose
            // range survived but whose left text changed is registered with its current flag.
            DiffDecorationBuilder.SelectUnmatchedLeftConflicts(pPreviousDiffDecorations, pCurrentDiffDecorations).Apply(RegisterRemovedConflictEdit);
            DiffDecorationBuilder.SelectUnmatchedRightConflicts(pPreviousDiffDecorations, pCurrentDiffDecorations).Apply(RegisterAddedConflictEdit);
            DiffDecorationBuilder.CollectChangedDecorations(pPreviousDiffMappings, pPreviousDiffDecorations, pCurrentDiffMappings, pCurrentDiffDecorations).Apply(RegisterChangedConflictEdit);
        }

        private void RegisterRemovedConflictEdit(DiffDecoration pDiffDecoration)
        {
            // A conflict that no longer exists counts as resolved, so true is passed regardless of
            // the decoration's own flag.
            trgMetricsContext?.RegisterEditTextConflict(trgPropertyPair, (int)pDiffDecoration.rightRange.startLine, (int)pDiffDecoration.rightRange.endLine, true);
        }

        private void RegisterAddedConflictEdit(DiffDecoration pDiffDecoration)
        {
            // New conflicts report the flag they received from the pair when they were decorated.
            trgMetricsContext?.RegisterEditTextConflict(trgPropertyPair, (int)pDiffDecoration.rightRange.startLine, (int)pDiffDecoration.rightRange.endLine, pDiffDecoration.isResolved);
        }

        private void RegisterChangedConflictEdit(DiffDecoration pDiffDecoration)
        {
            // A surviving conflict whose left text changed reports its current resolved flag.
            trgMetricsContext?.RegisterEditTextConflict(trgPropertyPair, (int)pDiffDecoration.rightRange.startLine, (int)pDiffDecoration.rightRange.endLine, pDiffDecoration.isResolved);
        }

        #endregion

        #endregion

        #region Diff Decoration Builder

        /// <summary>
        /// These helpers build decorations from diff mappings, and compare two decoration sets by
        /// their right-hand line ranges.
        /// </summary>
        private static class DiffDecorationBuilder
        {
            private const string theCreatedString = "Created";
            private const string theDeletedString = "Deleted";
            private const string theModifiedString = "Modified";

            private const string theInYourVersionString = " in your version";
            private const string theInTheOtherVersionString = " in the other version";
            private const string theModifiedInBothVersionsString = "Modified in both versions";

            public static DiffDecoration[] CreateDecorations(IEnumerable<DiffMapping> pDiffMappings)
            {
                List<DiffDecoration> decorationList = new List<DiffDecoration>();

                // Mappings where both sides are Equal are dropped. Every decoration therefore has
                // at least one changed side, and GetDiffHighLight never sees an all-Equal mapping.
                foreach (var lRangePair in pDiffMappings.Where(m => m.LeftRange.Diff != DiffMapping.TextDiff.Equal || m.RightRange.Diff != DiffMapping.TextDiff.Equal))
                { 
                    decorationList.Add(GetDiffDecorationForDiffMapping(lRangePair));
                }

                return decorationList.ToArray();
            }

            public static DiffDecoration[] CloneConflictOnlyDecorations(DiffDecoration[] pDiffDecorations)
            {
                List<DiffDecoration> decorationList = new List<DiffDecoration>();

                foreach (DiffDecoration diffDecoration in pDiffDecorations)
                {
                    // Conflicts keep their highlight and resolved flag, and every other decoration
                    // becomes NoHighlight. Ranges and tooltips are copied into new objects, so the
                    // source array is left untouched.
                    decorationList.Add(new DiffDecoration()
                    {
                        highlight = diffDecoration.highlight == DiffHighlight.Conflict ? DiffHighlight.Conflict : DiffHighlight.NoHighlight,
                        isResolved = diffDecoration.isResolved,
                        leftRange = new RangeDecoration { startLine = diffDecoration.leftRange.startLine, endLine = diffDecoration.leftRange.endLine, hasChanges = diffDecoration.leftRange.hasChanges },
                        rightRange = new RangeDecoration { startLine = diffDecoration.rightRange.startLine, endLine = diffDecoration.rightRange.endLine, hasChanges = diffDecoration.rightRange.hasChanges },
                        tooltip = diffDecoration.tooltip
                    });
                }

                return decorationList.ToArray();
            }

            public static IEnumerable<DiffDecoration> SelectUnmatchedLeftConflicts(IEnumerable<DiffDecoration> pPreviousDiffDecorations, IEnumerable<DiffDecoration> pCurrentDiffDecorations)
            {
                // A previous conflict counts as removed only when no current decoration of any
                // highlight shares its right range.
                return pPreviousDiffDecorations.Where(diff => diff.highlight == DiffHighlight.Conflict && !pCurrentDiffDecorations.Any(other => AreSameDiffRange(other, diff)));
            }

            public static IEnumerable<DiffDecoration> SelectUnmatchedRightConflicts(IEnumerable<DiffDecoration> pPreviousDiffDecorations, IEnumerable<DiffDecoration> pCurrentDiffDecorations)
            {
                // A current conflict counts as added only when no previous decoration of any
                // highlight shares its right range.
                return pCurrentDiffDecorations.Where(diff => diff.highlight == DiffHighlight.Conflict && !pPreviousDiffDecorations.Any(other => AreSameDiffRange(other, diff)));
            }

            public static IEnumerable<DiffDecoration> CollectChangedDecorations(IEnumerable<DiffMapping> pPreviousDiffMappings, IEnumerable<DiffDecoration> pPreviousDiffDecorations, IEnumerable<DiffMapping> pCurrentDiffMappings, IEnumerable<DiffDecoration> pCurrentDiffDecorations)
            {
                List<DiffDecoration> changedDecorations = new List<DiffDecoration>();

                foreach (DiffDecoration lDiffDecoration in pCurrentDiffDecorations.Where(diff => diff.highlight == DiffHighlight.Conflict))
                {
                    // IndexOf matches by right range only. Current conflicts without a previous
                    // decoration at the same lines are handled as added and skipped here.
                    int lIndex = pPreviousDiffDecorations.IndexOf(diff => AreSameDiffRange(diff, lDiffDecoration));
                    if (lIndex <= -1)
                    {
                        continue;
                    }

                    DiffMapping lPreviousMapping = FindDiffMappingAsMatching(pPreviousDiffDecorations.ElementAt(lIndex), pPreviousDiffMappings);
                    DiffMapping lCurrentMapping = FindDiffMappingAsMatching(lDiffDecoration, pCurrentDiffMappings);

                    // The comparison is null-safe. When neither mapping is found, both sides are
                    // null and the decoration is not reported. When only one is found, it is
                    // reported.
                    if (lPreviousMapping?.LeftRange.LinesAsText() != lCurrentMapping?.LeftRange.LinesAsText())
                    {
                        changedDecorations.Add(lDiffDecoration);
                    }
                }

                return changedDecorations;
            }

            private static DiffDecoration GetDiffDecorationForDiffMapping(DiffMapping pRange)
            {
                // A side has changes when its diff kind is anything other than Equal.
                bool leftRange = pRange.LeftRange.Diff != DiffMapping.TextDiff.Equal;
                bool rightRange = pRange.RightRange.Diff != DiffMapping.TextDiff.Equal;

                // One highlight covers the whole mapping. The tooltip suffix depends only on
                // whether the left side changed.
                DiffHighlight leftResult = GetDiffHighLight(pRange);

                return new DiffDecoration
                {
                    highlight = leftResult,
                    leftRange = GetRangeDecoration(pRange.LeftRange, leftRange),
                    rightRange = GetRangeDecoration(pRange.RightRange, rightRange),
                    tooltip = GetTooltipForDiffHighlight(leftResult, leftRange),
                };
            }

            private static RangeDecoration GetRangeDecoration(DiffMapping.RangeDiff pRange, bool hasChanges)
            {
                return new RangeDecoration
                {
                    startLine = pRange.StartLine,
                    endLine = pRange.EndLine,
                    hasChanges = hasChanges
                };
            }

            private static string GetTooltipForDiffHighlight(DiffHighlight pDecorator, bool hasLeftOwnerDifference)
            {
                // Conflicts get a single fixed tooltip, with no version suffix.
                if (pDecorator == DiffHighlight.Conflict)
                {
                    return Strings.Code_TooltipConflict;
                }

                // The suffix depends only on whether the left side changed. A left change is in
                // your version, otherwise the change is in the other version.
                string lOwnerTooltipPost = hasLeftOwnerDifference ? theInYourVersionString : theInTheOtherVersionString;

                return GetTooltipForDiffHighlightStart(pDecorator) + lOwnerTooltipPost;
            }

            private static string GetTooltipForDiffHighlightStart(DiffHighlight pDecorator)
            {
                switch (pDecorator)
                {
                    case DiffHighlight.AddedCode:
                        return Strings.Code_TooltipAdded;
                    case DiffHighlight.RemovedCode:
                        return Strings.Code_TooltipRemoved;
                    case DiffHighlight.ModifiedCode:
                        return Strings.Code_TooltipModified;
                    default:
                        // Conflicts return earlier, and GetDiffHighLight never yields NoHighlight,
                        // so this branch is not reached from decoration building.
                        throw new InvalidOperationException();
                }
            }

            private static DiffHighlight GetDiffHighLight(DiffMapping pRange)
            {
                // Two non-equal sides of different kinds, such as Added against Deleted, are a
                // conflict at once. Otherwise one side is Equal or both share a kind, and the
                // second overload decides.
                bool hasSameSide = pRange.LeftRange.Diff == DiffMapping.TextDiff.Equal || pRange.RightRange.Diff == DiffMapping.TextDiff.Equal;
                
                DiffMapping.TextDiff lLeft = pRange.LeftRange.Diff; 
                DiffMapping.TextDiff lRight = pRange.RightRange.Diff;
                if (hasSameSide || lLeft == lRight)
                {
                    return GetDiffHighLight(lLeft, lRight, pRange);
                }

                return DiffHighlight.Conflict;
            }

            private static DiffHighlight GetDiffHighLight(DiffMapping.TextDiff lLeftResult, DiffMapping.TextDiff lRightResult, DiffMapping pRange)
            {
                DiffMapping.TextDiff lResult;
                // The deciding kind is the left side's when it is not Equal, and the right side's
                // otherwise.
                if (pRange.LeftRange.Diff != DiffMapping.TextDiff.Equal)
                {
                    lResult = lLeftResult;
                }
                else
                {
                    lResult = lRightResult;
                }

                switch (lResult)
                {
                    case DiffMapping.TextDiff.Added:
                        // Added is a conflict unless the mapping reports HasEmptyRange. This holds
                        // for an addition on one side and for additions on both sides.
                        if (!pRange.HasEmptyRange)
                        {
                            return DiffHighlight.Conflict;
                        }

                        return DiffHighlight.AddedCode;
                    case DiffMapping.TextDiff.Deleted:
                        // Deleted on one side, or on both sides, always gives RemovedCode.
                        return DiffHighlight.RemovedCode;
                    case DiffMapping.TextDiff.Modified:
                        // Modified beside Equal gives ModifiedCode because the kinds differ.
                        // Modified on both sides gives Conflict.
                        if (lLeftResult != lRightResult)
                        {
                            return DiffHighlight.ModifiedCode;
                        }
                        return DiffHighlight.Conflict;
                    default:
                        // This branch is reached only when the deciding kind is Equal, meaning
                        // both sides are Equal, and CreateDecorations filters such mappings out
                        // first.
                        throw new System.Exception("Diff Mapping does not have diff");
                }
            }

            private static bool AreSameDiffRange(DiffDecoration diff1, DiffDecoration diff2)
            {
                // Decorations count as the same when both the right start and the right end lines
                // match. The left range is ignored.
                if(diff1.rightRange.startLine == diff2.rightRange.startLine)
                {
                    return diff1.rightRange.endLine == diff2.rightRange.endLine;
                }

                return false;
            }

            private static DiffMapping FindDiffMappingAsMatching(DiffDecoration pDiff, IEnumerable<DiffMapping> pDiffMappings)
            {                
                // Returns the first mapping whose right range starts and ends on the decoration's
                // right lines, or null when none does.
                return pDiffMappings.FirstOrDefault(mapping => mapping.RightRange.StartsAt((int)pDiff.rightRange.startLine) &&
                                                               mapping.RightRange.EndsAt((int)pDiff.rightRange.endLine));
            }
        }

        #endregion

        #region Text Navigation Service

        /// <summary>
        /// The navigator walks the parent's difference ranges and writes the chosen pair into the
        /// parent's selections. It keeps no state of its own beyond the parent reference.
        /// </summary>
        private class SelectionNavigator
        {
            private readonly TextMergeEditorPresenter trgParent;

            public SelectionNavigator(TextMergeEditorPresenter pParent)
            {
                this.trgParent = pParent;
            }

            public void MoveSelection(bool pBackwards)
            {
                Pair<TextSelection, TextSelection> lSelectionPair = FindNextDifference(pBackwards);
                SetTextSelectionState(lSelectionPair);
            }

            /// <summary>
            /// Selects the first conflict to be resolved, if any. 
            /// </summary>
            /// <returns>True if the conflict is selected.</returns>
            public bool SelectFirstUnresolvedConflict()
            {
                Pair<TextSelection, TextSelection> lSelectionPair = FindConflictToResolve();
                if (lSelectionPair != null)
                {
                    // Conflict selection always focuses the left pane before the selection is
                    // written.
                    trgParent.IsLeftEditorSelected = true;

                    SetTextSelectionState(lSelectionPair);

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Checks if there is any conflict that can be selected.
            /// </summary>
            /// <returns>True if the conflict can be selected.</returns>
            public bool HasUnresolvedConflicts()
            {
                return FindConflictToResolve() != null;
            }

            private Pair<TextSelection, TextSelection> FindConflictToResolve()
            {
                return trgParent.GetRangesWithConflictsToResolve().FirstOrDefault();
            }

            private Pair<TextSelection, TextSelection> FindNextDifference(bool pBackwards)
            {
                // The list is in decoration order for the current mode. The focus flag and both
                // selections are read once so that every predicate below uses the same values.
                IEnumerable<Pair<TextSelection, TextSelection>> lDifferences = trgParent.GetRangesWithDifferences();

                bool lIsLeftEditorSelected = trgParent.IsLeftEditorSelected;
                TextSelection lLeftTextSelection = trgParent.LeftTextSelection;
                TextSelection lRightTextSelection = trgParent.RightTextSelection;

                // without any selection the first difference is taken
                Pair<TextSelection, TextSelection> lNextConflict = FindDifferenceAfterSelection(lDifferences);
                // With no selection on either side, the first difference is returned and the left
                // pane gets focus, whatever the direction.
                if (lNextConflict != null)
                {
                    return lNextConflict;
                }

                // skip the differences on the other side of the selection, depending on the direction
                IEnumerable<Pair<TextSelection, TextSelection>> lCandidates;
                if (pBackwards)
                {
                    lDifferences = lDifferences.Reverse();
                    lCandidates = lDifferences
                        .SkipWhile(r => IsSelectionBelowEditor(lIsLeftEditorSelected, r, lLeftTextSelection, lRightTextSelection));
                }
                else
                {
                    lCandidates = lDifferences
                        .SkipWhile(r => IsSelectionAboveEditor(lIsLeftEditorSelected, r, lLeftTextSelection, lRightTextSelection));
                }

                // The current difference is then stepped over. Candidates sharing the focused side
                // but differing on the other side are skipped, and then those equal to the current
                // selection. In the example, forward yields 9 and backward yields 2.
                if (!lCandidates.IsEmpty())
                {
                    // skip the currently selected difference
                    lCandidates = lCandidates
                        .SkipWhile(c => IsDifferentDiffDecoration(lIsLeftEditorSelected, c, lLeftTextSelection, lRightTextSelection))
                        .SkipWhile(c => IsSameDiffDecoration(lIsLeftEditorSelected, c, lLeftTextSelection, lRightTextSelection));

                    if (lCandidates.Any())
                    {
                        return lCandidates.First();
                    }
                }

                // When nothing remains, the selection wraps. Forward from 9 returns 2, the first
                // difference. Backward from 2 returns 9, the first of the reversed list.
                return lDifferences.FirstOrDefault();
            }
            
            private void SetTextSelectionState(Pair<TextSelection, TextSelection> diffSelection)
            {
                if (trgParent.IsLeftEditorSelected)
                {
                    // Assigning TextSelection also moves the focused editor, since the
                    // programmatic flag is set. Both sides are then stored directly, and a null
                    // pair clears both.
                    trgParent.TextSelection = diffSelection?.First;
                }
                else
                {
                    trgParent.TextSelection = diffSelection?.Second;
                }

                trgParent.LeftTextSelection = diffSelection?.First;
                trgParent.RightTextSelection = diffSelection?.Second;
            }

            private Pair<TextSelection, TextSelection> FindDifferenceAfterSelection(IEnumerable<Pair<TextSelection, TextSelection>> pDiffSelectionList)
            {
                // Only a state where both selections are null counts as no selection. This has the
                // side effect of focusing the left pane.
                if (trgParent.LeftTextSelection == null && trgParent.RightTextSelection == null)
                {
                    trgParent.IsLeftEditorSelected = true;

                    return pDiffSelectionList.FirstOrDefault();
                }

                return null;
            }

            private bool IsSelectionBelowEditor(bool pIsLeftEditorSelected, Pair<TextSelection, TextSelection> pPairTextSelection, TextSelection pLeftTextSelection, TextSelection pRightTextSelection)
            {
                if (pIsLeftEditorSelected)
                {
                    // A range is below when it starts later, or starts at the same line but ends
                    // later. For example, range (5, 4) is below selection (5, 2), because 9 > 7.
                    if (pPairTextSelection.First.SelectionStart == pLeftTextSelection.SelectionStart)
                    {
                        return pPairTextSelection.First.SelectionStart + pPairTextSelection.First.SelectionLength > pLeftTextSelection.SelectionStart + pLeftTextSelection.SelectionLength;
                    }

                    return pPairTextSelection.First.SelectionStart > pLeftTextSelection.SelectionStart;
                }

                if (pPairTextSelection.Second.SelectionStart == pRightTextSelection.SelectionStart)
                {
                    return pPairTextSelection.Second.SelectionStart + pPairTextSelection.Second.SelectionLength > pRightTextSelection.SelectionStart + pRightTextSelection.SelectionLength;
                }

                return pPairTextSelection.Second.SelectionStart > pRightTextSelection.SelectionStart;
            }

            private bool IsSelectionAboveEditor(bool pIsLeftEditorSelected, Pair<TextSelection, TextSelection> pPairTextSelection, TextSelection pLeftTextSelection, TextSelection pRightTextSelection)
            {
                if (pIsLeftEditorSelected)
                {
                    // This is the mirror of IsSelectionBelowEditor. A range is above when it
                    // starts earlier, or starts at the same line but ends earlier.
                    if (pPairTextSelection.First.SelectionStart == pLeftTextSelection.SelectionStart)
                    {
                        return pPairTextSelection.First.SelectionStart + pPairTextSelection.First.SelectionLength < pLeftTextSelection.SelectionStart + pLeftTextSelection.SelectionLength;
                    }

                    return pPairTextSelection.First.SelectionStart < pLeftTextSelection.SelectionStart;
                }

                if (pPairTextSelection.Second.SelectionStart == pRightTextSelection.SelectionStart)
                {
                    return pPairTextSelection.Second.SelectionStart + pPairTextSelection.Second.SelectionLength < pRightTextSelection.SelectionStart + pRightTextSelection.SelectionLength;
                }

                return pPairTextSelection.Second.SelectionStart < pRightTextSelection.SelectionStart;
            }

            private bool IsDifferentDiffDecoration(bool pIsLeftEditorSelected, Pair<TextSelection, TextSelection> pDifferencePair, TextSelection pLeftTextSelection, TextSelection pRightTextSelection)
            {
                if (pIsLeftEditorSelected)
                {
                    // With the left pane focused, this is true for a candidate whose left
                    // selection equals the current one but whose right selection differs. The
                    // right-focused branch first requires the candidate's second selection to
                    // equal the right selection.
                    if (pDifferencePair.First.Equals(pLeftTextSelection))
                    {
                        return !pDifferencePair.Second.Equals(pRightTextSelection);
                    }

                    return false;
                }

                if (pDifferencePair.Second.Equals(pRightTextSelection))
                {
                    return !pDifferencePair.Second.Equals(pLeftTextSelection);
                }

                return false;
            }

            private bool IsSameDiffDecoration(bool pIsLeftEditorSelected, Pair<TextSelection, TextSelection> pDifferencePair, TextSelection pLeftTextSelection, TextSelection pRightTextSelection)
            {
                if (pIsLeftEditorSelected)
                {
                    // With the left pane focused, this is true only when the candidate matches
                    // both current selections, so the difference already shown is skipped.
                    if (pDifferencePair.First.Equals(pLeftTextSelection))
                    {
                        return pDifferencePair.Second.Equals(pRightTextSelection);
                    }

                    return false;
                }

                if (pDifferencePair.Second.Equals(pRightTextSelection))
                {
                    return pDifferencePair.Second.Equals(pLeftTextSelection);
                }

                return false;
            }
        }
        #endregion

        #region Text Merge Data Service

        /// <summary>
        /// Supplies the atom sequences that the diff cache compares. The merge-screen constructor
        /// builds them from the edited object, while the viewer constructor receives them
        /// ready-made.
        /// </summary>
        private class MergeTextSource : IDiffAtomProvider
        {
            public IEnumerable<LCSAtom> LeftAtoms { get; }
            public IEnumerable<LCSAtom> RightAtoms { get; }
            public IEnumerable<LCSAtom> ForeignAtoms { get; }

            /// <summary>
            /// The interface's origin, modified and result atoms map to the left, right and foreign
            /// atoms in that order.
            /// </summary>
            IEnumerable<LCSAtom> IDiffAtomProvider.OriginAtoms
            {
                get { return LeftAtoms; }
            }

            IEnumerable<LCSAtom> IDiffAtomProvider.ModifiedAtoms
            {
                get { return RightAtoms; }
            }

            IEnumerable<LCSAtom> IDiffAtomProvider.ResultAtoms
            {
                get { return ForeignAtoms; }
            }

            /// <summary>
            /// These are set only by the merge-screen constructor. GetAtoms relies on them and on
            /// the merged text captured below.
            /// </summary>
            private readonly Func<string> pGetTextToBeValidated;
            private readonly string CURRENT_MERGED_TEXT;
            private readonly AbstractObject theObjectInEdition;
            private readonly PropertyDescriptor thePropertyInEdition;
            private readonly IBaseAggregatorPresenter theAggregator;

            public MergeTextSource(AbstractObject pObjectInEdition, PropertyDescriptor pPropertyInEdition, IBaseAggregatorPresenter pAggregator, IMergeTextService pMergeTextService, Func<string> pGetTextToBeValidated = null)
            {
                this.pGetTextToBeValidated = pGetTextToBeValidated;
                theObjectInEdition = pObjectInEdition;
                thePropertyInEdition = pPropertyInEdition;
                theAggregator = pAggregator;

                // The service's text is taken before any atoms are built, because the
                // MergedForeign atoms read it. It is null when no service was created.
                CURRENT_MERGED_TEXT = pMergeTextService?.GetBaseTextMergedWithNonConflictingDifferences();

                // LeftAtoms is never assigned here, so OriginAtoms is null and the cache falls
                // back to GetAtoms for the initial side.
                RightAtoms = GetAtoms(MergeSourceKind.Foreign);
                ForeignAtoms = GetAtoms(MergeSourceKind.MergedForeign);
            }

            public MergeTextSource(IEnumerable<LCSAtom> pLocalTextLCSAtoms, IEnumerable<LCSAtom> pForeignTextLCSAtoms)
            {
                // The viewer supplies only left and right atoms, and the other fields stay unset.
                LeftAtoms = pLocalTextLCSAtoms;
                RightAtoms = pForeignTextLCSAtoms;
            }

            public IEnumerable<LCSAtom> GetAtoms(MergeSourceKind pObjectToMerge)
            {
                // The plain path uses the property's current value on the given object.
                Func<AbstractObject, PropertyDescriptor, object> getDataFromPropertyDescriptor = (theObject, thePropertyDescriptor) => thePropertyDescriptor.GetValue(theObject);
                // When the object's match has a pair with merged text, its atoms are built from
                // the live merged text from the callback. The pair's stored text is used only when
                // the callback is absent or returns null. Otherwise the plain value is used.
                Func<AbstractObject, PropertyDescriptor, object> getDataFromMergeElement = (theObject, thePropertyDescriptor) =>
                {
                    var lPropertyPair = theObject.Match?.GetPropertyPair(thePropertyDescriptor);
                    if (lPropertyPair is { HasMergedText: true })
                    {
                        return thePropertyDescriptor.GetLCSAtomSequence(theObject, pGetTextToBeValidated?.Invoke() ?? lPropertyPair.MergedText);
                    }

                    return getDataFromPropertyDescriptor(theObject, thePropertyDescriptor);
                };
                // Uses the service's merged text when one was captured, and otherwise the plain
                // property value.
                Func<AbstractObject, PropertyDescriptor, object> getInputForAllAtoms = (theObject, thePropertyDescriptor) =>
                {
                    if (CURRENT_MERGED_TEXT == null)
                    {
                        return getDataFromPropertyDescriptor(theObject, thePropertyDescriptor);
                    }

                    return thePropertyDescriptor.GetLCSAtomSequence(theObject, CURRENT_MERGED_TEXT);
                };

                Func<AbstractObject, PropertyDescriptor, object> lRealDataRecoverAction = getDataFromPropertyDescriptor;
                Func<AbstractObject, PropertyDescriptor, object> lEffectiveDataRecoverAction = getDataFromPropertyDescriptor;
                // The source kinds choose the data as follows. Base and Foreign use the plain
                // value for both real and effective data. Merged uses the merge-element data as
                // real and the captured merged text as effective. MergedForeign uses the plain
                // value as real and the captured text as effective.
                if (pObjectToMerge == MergeSourceKind.Merged)
                {
                    lRealDataRecoverAction = getDataFromMergeElement;
                }

                if (pObjectToMerge.IsOneOf(MergeSourceKind.Merged, MergeSourceKind.MergedForeign))
                {
                    lEffectiveDataRecoverAction = getInputForAllAtoms;
                }

                // Base and Merged read the local side, while Foreign and MergedForeign read the
                // foreign side.
                MergeSource lMergeSource = pObjectToMerge.IsOneOf(MergeSourceKind.Base, MergeSourceKind.Merged) ? MergeSource.Local : MergeSource.Foreign;

                return theObjectInEdition.ForcedMatchOrMatch.GetDecoratedLCSSequence(theAggregator, lMergeSource, lRealDataRecoverAction, lEffectiveDataRecoverAction, theObjectInEdition, thePropertyInEdition, LCSStringMinimumDetailLevel.FullTextNormalizedEntity);
            }
        }
        #endregion

        #region Diff Decoration Service

        /// <summary>
        /// Caches two diffs. The left decorations compare base atoms with the foreign atoms and are
        /// computed once. The merged-side mappings and decorations are computed lazily and rebuilt
        /// after Refresh.
        /// </summary>
        private class DiffDecorationCache : IMergeDiffPresenter
        {
            private readonly IDiffAtomProvider textMergeDataService;
            private readonly IDiffMappingService diffMappingService;
            private readonly IElementWithTextConflicts trgElementWithTextConflicts;

            /// <summary>
            /// Each validity flag guards its own cache, so the decorations can be rebuilt from
            /// mappings that were kept.
            /// </summary>
            private DiffDecoration[] diffDecorationsCache;
            private IEnumerable<DiffMapping> diffMappingsCache;
            private bool isDiffDecorationsCacheValid;
            private bool isDiffMappingsCacheValid;

            public DiffDecorationCache(IDiffAtomProvider pTextMergeDataService, IElementWithTextConflicts pElementWithTextConflicts = null)
            {
                this.textMergeDataService = pTextMergeDataService;
                this.trgElementWithTextConflicts = pElementWithTextConflicts;

                diffMappingService = DiffMappingServiceProvider.CreateDiffMappingService();
                // Computes the left decorations at once. Refresh never touches them, so they stay
                // as built for the lifetime of the cache.
                ComputeDiffDecorations();
            }

            /// <summary>
            /// The left decorations are built without resolved flags, so isResolved stays at its
            /// default on them.
            /// </summary>
            public DiffDecoration[] Decorations { get; private set; }

            public DiffDecoration[] DisplayDecorations 
            { 
                get
                {
                    // The flag is set before computing. The decorations are rebuilt from the
                    // current mappings, with conflicts marked resolved from the pair.
                    if (!isDiffDecorationsCacheValid)
                    {
                        isDiffDecorationsCacheValid = true;
                        diffDecorationsCache = ComputeDiffDecorations(DiffMappings, true);
                    }
                    
                    return diffDecorationsCache; 
                }
            }

            public IEnumerable<DiffMapping> DiffMappings
            {
                get
                {
                    // Merged mappings diff the Merged atoms against the result atoms. In the merge
                    // screen these are the live merged text and the MergedForeign atoms.
                    if (!isDiffMappingsCacheValid)
                    {
                        isDiffMappingsCacheValid = true;
                        diffMappingsCache = ComputeDiffMappings(MergeSourceKind.Merged);
                    }
                    
                    return diffMappingsCache; 
                }
            }

            DiffDecoration[] IMergeDiffPresenter.LeftDecorations
            {
                get { return Decorations; }
            }

            DiffDecoration[] IMergeDiffPresenter.RightDecorations
            {
                get { return DisplayDecorations; }
            }

            IEnumerable<DiffMapping> IMergeDiffPresenter.Mappings
            {
                get { return DiffMappings; }
            }

            public void Refresh(bool pKeepDiffMappings = false)
            {
                // Decorations are always invalidated. Passing true keeps the mappings, which suits
                // changes to resolved flags that leave the text unchanged.
                isDiffDecorationsCacheValid = false;
                if (!pKeepDiffMappings)
                {
                    isDiffMappingsCacheValid = false;
                }
            }

            public IEnumerable<MergeTextConflict> GetConflicts()
            {
                // Each conflict decoration becomes a conflict carrying its four line numbers and
                // its resolved flag. ToArray takes a snapshot of the current cache.
                return DisplayDecorations.Where(diff => diff.highlight == DiffHighlight.Conflict)
                                         .Select(mapping => new MergeTextConflict(
                                                                    (int)mapping.leftRange.startLine,
                                                                    (int)mapping.leftRange.endLine,
                                                                    (int)mapping.rightRange.startLine,
                                                                    (int)mapping.rightRange.endLine,
                                                                    mapping.isResolved)).ToArray();
            }

            private IEnumerable<DiffMapping> ComputeDiffMappings(MergeSourceKind pMergeSourceKind)
            {
                // Only the viewer sets OriginAtoms. Otherwise the initial atoms are built for the
                // requested kind.
                IEnumerable<LCSAtom> initialAtoms = textMergeDataService.OriginAtoms ?? textMergeDataService.GetAtoms(pMergeSourceKind);
                IEnumerable<LCSAtom> lastAtoms = textMergeDataService.ModifiedAtoms;
                // Merged kinds compare against the result atoms, and other kinds against the
                // modified atoms.
                if (pMergeSourceKind.IsOneOf(MergeSourceKind.Merged, MergeSourceKind.MergedForeign))
                {
                    lastAtoms = textMergeDataService.ResultAtoms;
                }

                // The error handler returns an empty sequence, so a failed diff leaves no
                // decorations instead of propagating the exception.
                return ExecutionExtensions.ExecuteWithSilentErrorHandling(
                                                ExecutionExtensions.OnError(
                                                    Safe.Function<IEnumerable<DiffMapping>>(() => diffMappingService.ComputeDiffMappings(initialAtoms, lastAtoms)),
                                                    e =>
                                                    {
                                                        return Enumerable.Empty<DiffMapping>();
                                                    }),
                                                "Could not compute the diff decorations", ExceptionType.PF_TEXT_DIFF_COMPUTE_ERROR, null, null);
            }

            private DiffDecoration[] ComputeDiffDecorations(IEnumerable<DiffMapping> pDiffMappings, bool pShouldDecorateConflictWithResolved = true)
            {
                DiffDecoration[] lDiffDecorations = DiffDecorationBuilder.CreateDecorations(pDiffMappings);
                // Without resolved marking, or without a pair to look conflicts up in, the
                // builder's decorations are returned as they are.
                if (!pShouldDecorateConflictWithResolved || trgElementWithTextConflicts == null)
                {
                    return lDiffDecorations;
                }

                return lDiffDecorations.Select(diffDecoration =>
                {
                    if (diffDecoration.highlight == DiffHighlight.Conflict)
                    {
                        // Each conflict takes its resolved flag from the pair's conflict at the
                        // same right-hand lines, and is false when the pair has none there. New
                        // objects are created, and other decorations are passed through unchanged.
                        MergeTextConflict lMergeTextConflict = trgElementWithTextConflicts.GetMergeTextConflict((int)diffDecoration.rightRange.startLine,
                                                                                                                (int)diffDecoration.rightRange.endLine);
                        
                        return new DiffDecoration
                        {
                            highlight = diffDecoration.highlight,
                            isResolved = lMergeTextConflict?.IsResolved ?? false,
                            leftRange = new RangeDecoration { startLine = diffDecoration.leftRange.startLine, endLine = diffDecoration.leftRange.endLine, hasChanges = diffDecoration.leftRange.hasChanges },
                            rightRange = new RangeDecoration { startLine = diffDecoration.rightRange.startLine, endLine = diffDecoration.rightRange.endLine, hasChanges = diffDecoration.rightRange.hasChanges },
                            tooltip = diffDecoration.tooltip
                        };
                    }

                    return diffDecoration;
                }).ToArray();
            }

            private void ComputeDiffDecorations()
            {
                // The Base mappings compare the local-side atoms with the modified atoms. In the
                // viewer they compare the supplied local and foreign atoms.
                IEnumerable<DiffMapping> lDiffMapping = ComputeDiffMappings(MergeSourceKind.Base);

                Decorations = ComputeDiffDecorations(lDiffMapping, false);
            }
        }
        #endregion

        /// <summary>
        /// These kinds select the merge source and the data functions in MergeTextSource.GetAtoms,
        /// and which atoms ComputeDiffMappings compares against.
        /// </summary>
        internal enum MergeSourceKind
        {
            Base,
            Foreign,
            Merged,
            MergedForeign
        }

        /// <summary>
        /// Idle is the resting state. ToggleResolved and Imported mark actions in progress, and
        /// Edited marks a text edit whose conflict changes are to be registered.
        /// </summary>
        private enum ConflictActionState
        {
            Idle,
            ToggleResolved,
            Imported,
            Edited
        }
    }
}
