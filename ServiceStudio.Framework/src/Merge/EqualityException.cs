/*
 * Exception raised when values compared during a merge are not equal, carrying extra diagnostic
 * entries recorded with AddExtraInfo.
 */
using System;
using ServiceStudio.Common;

namespace ServiceStudio.Merge {

    public class EqualityException : Exception {
        /// <summary>
        /// Calls getValue for the local, foreign and base sources during construction, so the
        /// delegate must accept all three.
        /// </summary>
        public EqualityException(string message, Func<MergeSource, object> getValue) : base(message) {
            this.AddExtraInfo("Match.LocalValue", getValue(MergeSource.Local));
            this.AddExtraInfo("Match.ForeignValue", getValue(MergeSource.Foreign));
            this.AddExtraInfo("Match.BaseValue", getValue(MergeSource.Base));
        }

        public void AddMatchInfo(string id, Match match) {
            this.AddExtraInfo($"{id}.LocalObject", match.LocalObject);
            this.AddExtraInfo($"{id}.ForeignObject", match.ForeignObject);
            this.AddExtraInfo($"{id}.BaseObject", match.BaseObject);
        }

        /// <summary>
        /// Wraps an inner exception without recording any values.
        /// </summary>
        public EqualityException(string message, EqualityException innerException) : base(message, innerException) {}
    }
}
