/*
 * Holds the merge state of one property: how it differs, the suggested and selected actions,
 * display and change flags, and any textual conflicts. Every member is a plain settable field with
 * no checks, so nothing here derives SelectedAction from SuggestedAction or ties the flags to one
 * another.
 */
using ServiceStudio.Framework.Merge.Metrics;
using ServiceStudio.Merge;
using System;
using OptimizedDataStructure = System.Collections.Generic.Dictionary<System.Tuple<int, int>, ServiceStudio.Framework.Merge.Metrics.TextConflict>;

namespace ServiceStudio.Presenter
{
    public class PropertyWithDifferences : IPropertyWithDifferences
    {
        private string property;
        private DifferenceType differences;
        private MergeAction suggestedAction;
        private MergeAction selectedAction;
        private bool isVisibleDifference;
        private BridaNia.MetaModel.Enumerations.PropertyType type;
        private bool isText;
        private bool hasChanged;
        private bool isPristine;
        /// <summary>
        /// Null until set. Keys are Tuple&lt;int, int&gt; values, which compare by content, so a
        /// lookup with a freshly built tuple holding the same two numbers finds the stored
        /// TextConflict.
        /// </summary>
        private OptimizedDataStructure textConflicts;

        public string Property { get => property; set => property = value; }
        public DifferenceType Differences { get => differences; set => differences = value; }
        public MergeAction SuggestedAction { get => suggestedAction; set => suggestedAction = value; }
        public MergeAction SelectedAction { get => selectedAction; set => selectedAction = value; }
        public bool IsVisibleDifference { get => isVisibleDifference; set => isVisibleDifference = value; }
        public BridaNia.MetaModel.Enumerations.PropertyType Type { get => type; set => type = value; }
        public bool IsText { get => isText; set => isText = value; }
        public bool HasChanged { get => hasChanged; set => hasChanged = value; }
        public bool IsPristine { get => isPristine; set => isPristine = value; }
        public OptimizedDataStructure TextConflicts { get => textConflicts; set => textConflicts = value; }
    }
}
