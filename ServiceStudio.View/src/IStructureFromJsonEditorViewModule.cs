/*
 * Contract for the structure-from-JSON editor module: besides its view it declares only two
 * events, raised on cancel and when a structure is submitted.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Model;

namespace ServiceStudio.View
{
    public interface IStructureFromJsonEditorViewModule
    {
        IStructureFromJsonEditorView View { get; }

        // Events
        event StructureFromJsonEditorViewCancelClickedEventHandler CancelClicked;
        event StructureFromJsonEditorViewStructureSubmittedEventHandler StructureSubmitted;
    }
}
