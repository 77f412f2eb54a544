/*
 * Refreshes a data grid by diffing the current and previous object lists with the supplied
 * equality comparer and handing only the differences to the grid presenter. Nothing is sent when
 * the diff finds no differences.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.TranslationsEditor;

public class DataGridSmartRefresher<ObjectType> : IDataGridSmartRefresher<ObjectType>
{
    private readonly IDataGridEditorPresenter<ObjectType> _dataGridPresenter;
    private readonly IEqualityComparer<ObjectType>        _objectComparer;

    public DataGridSmartRefresher(IDataGridEditorPresenter<ObjectType> dataGridPresenter,
                                  IEqualityComparer<ObjectType>        objectComparer)
    {
        _dataGridPresenter = dataGridPresenter;
        _objectComparer    = objectComparer;
    }

    public void SmartRefreshData(IList<ObjectType> currentObjects, IList<ObjectType> previousObjects)
    {
        var smartRefresher = new CollectionDiff<ObjectType>(currentObjects, previousObjects, _objectComparer);

        if (!smartRefresher.HasDifferences)
        {
            return;
        }

        // Current is the left list and previous the right, so the objects found only in previous
        // are passed first, those only in current second, then the comparer matches.
        _dataGridPresenter.PartiallyRefreshData(smartRefresher.RightOnly, smartRefresher.LeftOnly, smartRefresher.ComparerMatches);
    }
}
