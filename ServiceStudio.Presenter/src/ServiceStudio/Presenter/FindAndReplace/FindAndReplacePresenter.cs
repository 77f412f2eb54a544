/*
 * Holds the find-and-replace options as the view reports them and turns them into a results object
 * on request. Each view InfoChanged call overwrites every stored option and recomputes
 * ReplaceEnabled, which raises ReplaceEnabledChanged only when its value flips.
 * GetFindAndReplaceInfo snapshots the stored state and logs the find and replace texts to
 * telemetry.
 */
using System;
using Microsoft.IdentityModel.Tokens;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using System.Threading;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter.FindAndReplace {

    public class FindAndReplacePresenter : IFindAndReplacePresenter, IBasePresenter {

        private string findText;
        private string replaceText;
        private bool isFindUp;
        private bool matchCase;
        private bool matchWholeWord;
        private bool isReplaceEnabled;
        private Action replaceEnabledChangedEvent;
        private readonly string id;

        public FindAndReplacePresenter(string id, IFindAndReplaceView view)
        : base() {
            this.id = id;
            this.findText = string.Empty;
            this.replaceText = string.Empty;
            this.isFindUp = false;
            this.matchCase = false;
            this.matchWholeWord = false;
            // Assigned to the field directly, so no change event fires during construction.
            // Replace stays disabled until the view reports replace text.
            this.isReplaceEnabled = false;

            view.InfoChanged += new FindAndReplaceViewInfoChangedEventHandler(this.OnInfoChanged);
        }

        /// <summary>
        /// Subscriptions use a compare-and-swap retry loop, so concurrent add or remove calls do
        /// not lose each other's handlers.
        /// </summary>
        public event Action ReplaceEnabledChanged {
            add {
                Action current = this.replaceEnabledChangedEvent;
                Action previous;
                do {
                    previous = current;
                    Action combined = (Action)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.replaceEnabledChangedEvent, combined, previous);
                } while (!ReferenceEquals(current, previous));
            }
            remove {
                Action current = this.replaceEnabledChangedEvent;
                Action previous;
                do {
                    previous = current;
                    Action remaining = (Action)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.replaceEnabledChangedEvent, remaining, previous);
                } while (!ReferenceEquals(current, previous));
            }
        }

        public string Id => this.id;

        public bool ReplaceEnabled {
            get { return this.isReplaceEnabled; }
            private set {
                // The equality check suppresses the event for repeated values. For example, typing
                // a second character into a non-empty replace box raises nothing.
                if (value != this.isReplaceEnabled) {
                    this.isReplaceEnabled = value;
                    this.replaceEnabledChangedEvent?.Invoke();
                }
            }
        }

        public FindAndReplaceResults GetFindAndReplaceInfo(bool isFind) {
            // Fields are passed positionally to the results constructor with a fixed help id, and
            // the texts are the last ones the view reported.
            FindAndReplaceResults results = new FindAndReplaceResults(this.matchCase, this.matchWholeWord, this.isFindUp, this.findText, this.replaceText, isFind, 1010);
            RecordFindReplaceTelemetry(this.findText, this.replaceText);
            return results;
        }

        private void OnInfoChanged(string findText, string replaceText, bool matchCase, bool matchWholeWord, bool isFindUp) {
            this.findText = findText;
            this.replaceText = replaceText;
            this.isFindUp = isFindUp;
            this.matchCase = matchCase;
            this.matchWholeWord = matchWholeWord;
            // Replace is enabled exactly when the replace text is neither null nor empty.
            this.ReplaceEnabled = !string.IsNullOrEmpty(replaceText);
        }

        /// <summary>
        /// Sends both texts as named parameters under the FindReplaceMetrics group, once per
        /// request built.
        /// </summary>
        private static void RecordFindReplaceTelemetry(string findText, string replaceText) {
            const string groupName = "FindReplaceMetrics";
            var extraEventArguments = new TelemetryParameters {
                {"FindText", findText },
                {"ReplaceText", replaceText },
            };
            SSTelemetry.Statistics.Generic(groupName, extraEventArguments);
        }
    }
}
