using System;

using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface for a data set editor presenter
    /// </summary>
    public interface IDataSetEditorPresenter : IEditorWithSelectionPresenter, ICommandTarget
    {
        #region Events
        /// <summary>
        /// The argument is the sub-editor name, the same one ShowSubEditor takes.
        /// </summary>
        event Action<string> SelectedSubEditorChanged;
        event Action CloseButtonClicked;
        event Action HelpButtonClicked;
        #endregion

        #region Properties

        /// <summary>
        /// The Help Id used on the tab related to the editor
        /// </summary>
        int HelpId { get; }
        /// <summary>
        /// Whether the editor is shown inside the host rather than in its own window.
        /// </summary>
        bool IsPopedIn { get; }
        ExecutedSQLPropertyDescriptor ExecutedSQLProperty { get; }
        #endregion

        #region Operations
        /// <summary>
        /// Adds a local sort on the attribute within the given table operation and returns it.
        /// </summary>
        AttributeSort AddLocalAttributeSortOperation(AttributeReference attribute, ITableOperation tableOperation, BridaNia.Model.Implementation.Enumerations.Sort sortDirection);

        /// <summary>
        /// Run again after changes that affect the query to show current preview rows.
        /// </summary>
        void RefreshPreviewData();

        void ShowSubEditor(string subEditor);
        #endregion
    }
}
