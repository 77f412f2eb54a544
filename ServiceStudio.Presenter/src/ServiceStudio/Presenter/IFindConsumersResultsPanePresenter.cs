/*
 * Results pane for a find-consumers search, shown as a data grid of FindConsumersResultsPaneEntry
 * rows that also holds find results, with close, refresh and status events and per-module end and
 * error hooks keyed by ObjectKey.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IFindConsumersResultsPanePresenter : IFindResultsHolder, IDataGridEditorPresenter<FindConsumersResultsPaneEntry>
    {
        event System.Action      Closed;
        event StatusChangedEventHandler StatusChanged;
        
        void Close();
        void Refresh();

        void IncreaseOpenedModulesCounter();
        void HandleFindEnd(ObjectKey eSpaceKey);
        /// <summary>
        /// Omitting isCommunicationError passes false.
        /// </summary>
        void HandleFindError(ObjectKey eSpaceKey, bool isCommunicationError = false);
    }
}
