/*
 * Extends the local entity editor for static entities with an indexes list and a properties panel
 * for the selected index. The constructor creates both child presenters, links list selection to
 * the panel and view buttons to the index and import commands, then pushes any existing selection
 * right away. Each button runs its command only when CanExecute passes, and the same checks feed
 * the enabled flags the base class reads. After a command completes, a resulting index of this
 * entity is selected, and if it is new its name is put into edit with all its text selected.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.PropertiesPanel;
using ServiceStudio.View;
using System;
using System.Linq;
using NewIndex = ServiceStudio.Commands.EntityEditorCommands.NewIndex;
using DeleteIndex = ServiceStudio.Commands.EntityEditorCommands.DeleteIndex;

namespace ServiceStudio.Presenter
{
    public class StaticEntityEditorPresenter : LocalEntityEditorPresenter
    {
        protected readonly IIndexesListPresenter indexesListPresenter;
        protected readonly IPropertiesPresenter indexPropertiesPresenter;

        public StaticEntityEditorPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IEntityEditorView view, AbstractEntity entity)
            : base(id, parentPresenter, mergeContext, view, entity)
        {
            // Child ids are this presenter's id plus a fixed suffix, and both children share this
            // presenter as parent and the same merge context.
            indexesListPresenter = PresenterFactory.Current.CreateIndexesListPresenter(Id + ".indexesListPresenter", this, mergeContext, view.IndexesList.View, entity);
            indexPropertiesPresenter = PresenterFactory.Current.CreatePropertiesPresenter(Id + ".idxPropertiesPresenter", this, mergeContext, view.IndexPropertiesPanel.View, new PropertiesConfigurations { ShowHeader = false });

            indexesListPresenter.SelectionChanged += IndexesListPresenter_SelectionChanged;
            view.NewIndexClicked += View_NewIndexClicked;
            view.DeleteIndexClicked += View_DeleteIndexClicked;
            view.NoIndexesLinkClicked += View_NoIndexesLinkClicked;
            view.ImportFromDatabaseClicked += View_OnImportFromDatabaseClicked;

            // The handler was attached just above, after the list was created, so a selection the
            // list already holds would otherwise leave the properties panel empty until the
            // selection next changes.
            if (indexesListPresenter.SelectedItems.Any())
            {
                IndexesListPresenter_SelectionChanged();
            }
        }

        private void IndexesListPresenter_SelectionChanged()
        {
            // The panel receives every selected index, while SelectedIndex reports only the first
            // one.
            indexPropertiesPresenter.SelectedObjects = indexesListPresenter.SelectedItems.Select(i => i.Object);
        }

        public override AbstractEntityIndex SelectedIndex
        {
            // Null when the list has no selection.
            get { return indexesListPresenter.SelectedItems.FirstOrDefault()?.Object; }
        }

        protected override bool IsNewIndexEnabled
        {
            get { return NewIndex.Instance.CanExecute(this, this); }
        }

        protected override bool IsDeleteIndexEnabled
        {
            get { return DeleteIndex.Instance.CanExecute(this, this); }
        }

        protected override bool IsImportFromDatabaseEnabled => ImportStaticRecordsFromDatabase.Instance.CanExecute(this, this);

        private void View_NoIndexesLinkClicked()
        {
            HelpCommands.ShowHelpTopic(Aggregator,
                30286,
                "StaticEntityEditor"); // chosen: the tree holds no value for this
        }

        private void View_NewIndexClicked()
        {
            ExecuteCommand(NewIndex.Instance);
        }

        private void View_DeleteIndexClicked()
        {
            ExecuteCommand(DeleteIndex.Instance);
        }

        private void View_OnImportFromDatabaseClicked()
        {
            ExecuteCommand(ImportStaticRecordsFromDatabase.Instance);
        }

        /// <summary>
        /// Generic over the command's own type so any auto-registered entity editor command fits;
        /// if the command cannot execute, the click does nothing.
        /// </summary>
        private void ExecuteCommand<TAutoRegistryCommand>(AutoRegistryCommand<TAutoRegistryCommand, IEntityEditorCommandTarget> cmd)
            where TAutoRegistryCommand : AutoRegistryCommand<TAutoRegistryCommand, IEntityEditorCommandTarget>, new()
        {
            if (cmd.CanExecute(this, this))
            {
                cmd.Execute(this, this);
            }
        }

        protected override bool HandleCommandComplete(CommandResult commandResult)
        {
            // Only a default branch exists, so every command result goes through the same
            // reselection logic.
            switch (commandResult)
            {

                default:
                    // new selection after idx creation
                    IIndexesListPresenter listPresenter = indexesListPresenter;
                    if (listPresenter != null)
                    {
                        AbstractObject obj = commandResult.Objects.FirstIfSingleOrDefault();
                        AbstractEntityIndex idx = obj as AbstractEntityIndex;

                        // Objects that are not indexes, or indexes belonging to another entity,
                        // fall through to return false.
                        if (idx != null && idx.GetParent() == Entity)
                        {
                            indexesListPresenter.SetSelection(idx.ToEnumerable());
                            // For a newly created index, the name property is selected and its
                            // whole text is highlighted; a name of length 6 gives TextSelection(0,
                            // 6).
                            if (commandResult.ObjectIsNew && obj is IObjectWithWritableName idxNamedObj)
                            {
                                var selProperty = indexPropertiesPresenter.GetProperty(obj, idxNamedObj.NamePropertyDescriptor).AndCheckNotNull();
                                indexPropertiesPresenter.SelectedProperty = selProperty;
                                indexPropertiesPresenter.TextSelection = new TextSelection(0, obj.Name.Length);
                            }

                            // True reports that this presenter handled the result.
                            return true;
                        }

                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Tells the base editor which kind of entity this view shows.
        /// </summary>
        private protected override EntityType ViewEntityType => EntityType.Static;
    }
}
