/*
 * Contract for a data grid presenter that shows query test outputs: callers hide or show
 * attributes per query record, ask which records or attributes are hidden, and reload the grid
 * from a query and its result.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.QueryEditors;

public interface IQueryTestOutputsDataGridPresenter : IDataGridEditorPresenter<GenericDataGridEntry> {
	void ShowQueryRecordAttributes(AbstractQueryRecord queryRecord, IEnumerable<AbstractAttribute> attributes);
	void HideQueryRecordAttributes(AbstractQueryRecord queryRecord, IEnumerable<AbstractAttribute> attributes);
	bool IsQueryRecordHidden(AbstractQueryRecord queryRecord);
	bool IsAttributeHidden(AbstractQueryRecord queryRecord, AbstractAttribute attribute);
	/// <summary>
	/// Asks about the record as a whole, unlike IsAttributeHidden, which checks one attribute.
	/// </summary>
	bool HasHiddenAttributes(AbstractQueryRecord queryRecord);
	void RefreshData(AbstractQuery query, QueryResult result);
}
