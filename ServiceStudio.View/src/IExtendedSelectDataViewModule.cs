/*
 * Declares the contract for a data selection view. It exposes only a View accessor and two
 * submodules, an elements picker tree and a widgets list, with no events or commands of its own.
 */
namespace ServiceStudio.View
{
    public interface IExtendedSelectDataViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IExtendedSelectDataView View { get; }

        /*—————————————————————————————————————————————————————————————————————————*/
        /* SUBMODULES */
        /*—————————————————————————————————————————————————————————————————————————*/
        ITreeViewModule ElementsPickerTree { get; }
        IListViewModule WidgetsList { get; }
    }
}
