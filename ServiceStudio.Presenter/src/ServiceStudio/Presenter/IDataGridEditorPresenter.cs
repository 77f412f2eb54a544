using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface for a Data Grid Editor presenter that supports objects of type <see cref="ObjectType"/>
    /// </summary>
    /// <typeparam name="ObjectType">The object type that should be supported by the Data Grid</typeparam>
    public interface IDataGridEditorPresenter<ObjectType> : IEditorPresenter
    {
        #region Events
        /// <summary>
        /// Raised after SelectedItems changes.
        /// </summary>
        event Action SelectionChanged;
        #endregion

        #region Properties
        IEnumerable<DataGridItem<ObjectType>> RootItems { get; }
        IEnumerable<DataGridItem<ObjectType>> SelectedItems { get; }
        ReadOnlyCollection<DataGridColumn> Columns { get; }

        IView View { get; }
        #endregion

        #region Operations
        /// <summary>
        /// Returns the first item whose object matches the condition.
        /// </summary>
        DataGridItem<ObjectType> GetItem(Func<ObjectType, bool> condition);

        /// <summary>
        /// Replaces all rows with newObjects.
        /// </summary>
        void RefreshData(IEnumerable<ObjectType> newObjects);

        /// <summary>
        /// Refreshes the datagrid without actually reloading all the data. It makes incremental changes instead.
        /// Please note the objects to add are assumed to be inserted at the end of the collection. If this is not the case,
        /// please us the complete refresh method (Data variable)
        /// </summary>
        /// <param name="objectsToRemove">The objects to remove/</param>
        /// <param name="objectsToAdd">The objects to be added</param>
        /// <param name="objectsToUpdate">The objects to be updated</param>
        void PartiallyRefreshData(
            IEnumerable<ObjectType> objectsToRemove,
            IEnumerable<ObjectType> objectsToAdd,
            IEnumerable<ObjectType> objectsToUpdate);

        /// <summary>
        /// Unselects all items
        /// </summary>
        void UnselectAll();

        /// <summary>
        /// Selects the next branch root (if possible)
        /// </summary>
        void SelectNext();

        /// <summary>
        /// Selects the previous branch root (if possible)
        /// </summary>
        void SelectPrevious();

        /// <summary>
        /// Refreshes the DataGrid rows
        /// </summary>
        void FilterRows();
        #endregion
    }
}
