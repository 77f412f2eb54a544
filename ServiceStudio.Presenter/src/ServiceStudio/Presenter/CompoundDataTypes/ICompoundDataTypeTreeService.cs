/*
 * Tracks an ESpace tree presenter and its nodes, registered through RegisterTree, and handles
 * read-only checks and attempted changes to object properties.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.CompoundDataTypes
{
    public interface ICompoundDataTypeTreeService
    {
        IEnumerable<TreeViewNode<AbstractObject>> Nodes { get; }

        string TreePresenterId { get; }

        void RegisterTree(IESpaceTreePresenter presenter, IEnumerable<TreeViewNode<AbstractObject>> nodes);

        bool IsPropertyReadonly(AbstractObject obj, PropertyDescriptor prop);

        /// <summary>
        /// Returns whether the change was made; textSelection may be null.
        /// </summary>
        bool TryChangeProperty(AbstractObject obj, PropertyDescriptor prop, object value, TextSelection? textSelection, PresenterContext presenterContext);
    }
}
