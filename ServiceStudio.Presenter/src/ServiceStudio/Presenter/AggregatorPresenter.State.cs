/*
 * Snapshots the aggregator presenter's view state for JSON serialization: the constructor copies
 * the command bar's selected path, the global aggregates-popup setting and the compound data type
 * tree presenter id into private-set properties on top of the base state.
 */
using Newtonsoft.Json;
using ServiceStudio.UserSettings;
using System;

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter
    {
        [Serializable]
        public new class State : AbstractPresenter.State, IAggregatorPresenterState
        {
            [JsonProperty]
            public string SelectedTreeId { get; private set; }

            [JsonProperty]
            public bool? ShowAggregatesInPopupWindow { get; private set; }

            [JsonProperty]
            public string RegisteredCompoundDataTypeTreePresenterId { get; private set; }

            public State() { }

            public State(AggregatorPresenter presenter, AbstractPresenter activeEditor) : base(presenter, activeEditor)
            {
                this.SelectedTreeId = presenter.commandBarHost.SelectedPath;
                // Copied from the global settings, not from the presenter.
                this.ShowAggregatesInPopupWindow = Settings.Instance.ShowAggregatesInPopupWindow;
                // Stays null when no compound data type tree service is set.
                this.RegisteredCompoundDataTypeTreePresenterId = presenter.compoundDataTypeTreeService?.TreePresenterId;
            }
        }
    }
}
