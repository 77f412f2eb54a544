using System;
using System.Collections.Generic;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface for Presenters of list Views
    /// </summary>
    public interface IListPresenter<ObjectType> : IPresenter, IDisposable
    {
        /// <summary>
        /// Raised when the set of selected items changes.
        /// </summary>
        event Action SelectionChanged;
        IEnumerable<ListItem<ObjectType>> SelectedItems { get; }
        IEnumerable<ListItem<ObjectType>> Items { get; }

        //Places the highlight on the next item of the List.
        void SelectNextItem();
        //Places the highlight on previous item of the List. 
        void SelectPreviousItem();
        void Clear();
        /// <summary>
        /// Selection is given as underlying objects, not list items.
        /// </summary>
        void SetSelection(IEnumerable<ObjectType> newSelection);
        /// <summary>
        /// Narrows the shown items to those matching the filter text.
        /// </summary>
        void SetFilter(string filter);
    }
}
