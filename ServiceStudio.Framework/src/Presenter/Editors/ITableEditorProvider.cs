/*
 * Prompts for a table's row and column counts and updates both by reference.
 */
namespace ServiceStudio.Presenter.Editors {
    public interface ITableEditorProvider {
        bool PromptRowsAndColumns(IBaseAggregatorPresenter parentPresenter, string title, ref int rows, ref int columns);
    }
}
