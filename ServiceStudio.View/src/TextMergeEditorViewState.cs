/*
 * Carries a three-way text merge: the local, foreign and merged texts and their language. Each
 * difference pairs a line range on each side with a highlight, tooltip and resolved flag. Layout
 * options for showing all differences sit alongside a conflicts message.
 */
namespace ServiceStudio.View
{
    public struct RangeDecoration
    {
        public double startLine { get; set; }
        public double endLine { get; set; }
        public bool hasChanges { get; set; }
    }

    public struct DiffDecoration
    {
        public RangeDecoration leftRange { get; set; }
        public RangeDecoration rightRange { get; set; }
        public DiffHighlight highlight { get; set; }
        public string tooltip { get; set; }
        public bool isResolved { get; set; }
    }

    public struct TextMergeData
    {
        public string localText { get; set; }
        public string foreignText { get; set; }
        public string mergedText { get; set; }
        public LanguageType languageType { get; set; }
    }

    public struct Layout
    {
        public bool isDisplayAllDifferencesChecked { get; set; }
        public bool isDisplayAllDifferencesVisible { get; set; }
        public string conflictsToResolveMessage { get; set; }
    }
}
