/*
 * Declares an editor presenter that also reports the table's column and row counts.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public interface ITableEditorPresenter : IEditorPresenter
    {
        int Columns { get; }

        int Rows { get; }
    }
}
