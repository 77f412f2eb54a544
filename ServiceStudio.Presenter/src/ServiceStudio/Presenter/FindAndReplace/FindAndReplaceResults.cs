/*
 * Carries one find-or-replace request as read-only values, each set once by the constructor.
 * FindAndReplacePresenter builds it and FindAndReplaceDialog returns it.
 */
namespace ServiceStudio.Presenter.FindAndReplace {
    public class FindAndReplaceResults {

        public bool MatchCase { get; }
        public bool MatchWholeWord { get; }
        public bool LocalScopeSelected { get; }
        public string FindText { get; }
        public string ReplaceText { get; }
        public bool IsFind { get; }
        public int HelpId { get; }
        public bool IsDisplay { get; }

        /// <summary>
        /// Parameters are taken in the listed order and copied into the same-named properties.
        /// </summary>
        public FindAndReplaceResults(bool MatchCase, bool MatchWholeWord, bool LocalScopeSelected, string FindText, string ReplaceText, bool IsFind, int HelpId) {
            this.MatchCase = MatchCase;
            this.MatchWholeWord = MatchWholeWord;
            this.LocalScopeSelected = LocalScopeSelected;
            this.FindText = FindText;
            this.IsFind = IsFind;
            this.ReplaceText = ReplaceText;
            this.HelpId = HelpId;
        }
    }
}
