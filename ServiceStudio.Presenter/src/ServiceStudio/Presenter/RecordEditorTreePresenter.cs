/*
 * Shows the record editor's records as a flat, one-level tree under a single root folder, with
 * drag and drop turned off and every node auto-expanded. Records come only from the Children of
 * one RecordEditorRootFolder. Parent, root and folder-children lookups return nothing, so records
 * never nest. AddRoots takes a snapshot of the folder's children. Each InnerRefreshView renumbers
 * the records, redraws, compares the current children with that snapshot and raises
 * ChildrenChanged with the newcomers. Shortcut keys are matched against the context menu items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Presenter to the tree shown in the record editor.
    /// </summary>
    public sealed class RecordEditorTreePresenter : AbstractTreeEditorPresenter<RecordEditorSimpleRecordRepresentation>, IRecordEditorTreePresenter
    {
        /// <summary>
        /// Raised after a refresh with the records that were not in the tree before.
        /// </summary>
        public event Action<IEnumerable<RecordEditorSimpleRecordRepresentation>> ChildrenChanged;

        public override AbstractObject ObjectInEdition { get; }
        public override PropertyDescriptor PropertyInEdition { get; }
        public override int HelpId { get; }
        public override InteractionType ContextMenuInteractionType { get; } = InteractionType.RecordEditorContextMenu;
        protected override bool AllowDrag => false;
        protected override bool AllowDrop => false;

        /// <summary>
        /// Snapshot of the root folder's children, set in AddRoots and replaced on each refresh.
        /// InnerRefreshView passes it to Except, which throws on null, so AddRoots must receive a
        /// RecordEditorRootFolder before the first refresh.
        /// </summary>
        private IEnumerable<RecordEditorSimpleRecordRepresentation> previousChildren;

        public RecordEditorTreePresenter(string id, IPresenter parentPresenter, ITreeView view, bool canRootsCollapse,
            string filterPlaceholder, AbstractObject objectInEdition, PropertyDescriptor propertyInEdition, int helpId) :
            base(id, parentPresenter, MergeContext.None, view, TreeType.Generic, false, canRootsCollapse, false, filterPlaceholder, true, StringResources.LookupString(40141), string.Empty) {
                ObjectInEdition = objectInEdition;
                PropertyInEdition = propertyInEdition;
                HelpId = helpId;

                view.Load();
        }

        public override void AddRoots(IEnumerable<TreeFolder<RecordEditorSimpleRecordRepresentation>> roots)
        {
            // Only the first RecordEditorRootFolder among the roots is used. If there is none, the
            // earlier snapshot stays as it was.
            var folder = roots.OfType<RecordEditorRootFolder>().FirstOrDefault();
            if (folder != null)
            {
                // ToList copies the children into a new list, so later changes to the folder do
                // not alter the snapshot.
                previousChildren = folder.Children.ToList();
            }
            
            base.AddRoots(roots);
        }

        public override bool IsShown(AbstractObject obj)
        {
            // No model object counts as shown by this presenter.
            return false;
        }

        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            // When several menu items share the key, only the first in menu order runs. The
            // checkParent argument is ignored here.
            var interaction = GetContextMenuItems().Where(item => item.ShortcutKey == key);

            if (!interaction.IsEmpty())
            {
                interaction.First().Action();
                return true;
            }

            return false;
        }

        protected override RecordEditorSimpleRecordRepresentation GetParent(RecordEditorSimpleRecordRepresentation obj)
        {
            return null;
        }

        protected override IEnumerable<RecordEditorSimpleRecordRepresentation> GetChildren(TreeViewNode<RecordEditorSimpleRecordRepresentation> parentNode, bool sort)
        {
            if (parentNode.IsFolder)
            {
                // The cast assumes every folder node holds a RecordEditorRootFolder; any other
                // folder type throws InvalidCastException.
                var folder = (RecordEditorRootFolder)parentNode.Folder;

                var contents = folder.Children;

                // With sort, records are ordered by RecordComparer; otherwise the folder's own
                // order is kept.
                if (sort) { contents = contents.OrderBy(record => record, RecordEditorSimpleRecordRepresentation.RecordComparer.Instance); }

                return contents;
            }

            // Record nodes have no children, which keeps the tree one level deep.
            return Enumerable.Empty<RecordEditorSimpleRecordRepresentation>();
        }

        protected override TreeFolder<RecordEditorSimpleRecordRepresentation> GetFolder(RecordEditorSimpleRecordRepresentation obj)
        {
            // Single throws unless there is exactly one root folder. Each call builds a new folder
            // named after that root.
            return new TreeFolder<RecordEditorSimpleRecordRepresentation>(RootFolders.Single().Name, null);
        }

        protected override IEnumerable<TreeFolder<RecordEditorSimpleRecordRepresentation>> GetFolderChildren(TreeViewNode<RecordEditorSimpleRecordRepresentation> parentNode, bool sort)
        {
            return Enumerable.Empty<TreeFolder<RecordEditorSimpleRecordRepresentation>>();
        }

        protected override string GetDisplayName(RecordEditorSimpleRecordRepresentation obj)
        {
            return obj.DisplayName;
        }

        protected override Icon GetIcon(RecordEditorSimpleRecordRepresentation obj)
        {
            return obj.Icon;
        }

        protected override string GetNodeTypeDescription(TreeViewNode<RecordEditorSimpleRecordRepresentation> node)
        {
            return null;
        }

        protected override bool IsShownInTree(RecordEditorSimpleRecordRepresentation obj, string folderName)
        {
            return true;
        }

        protected override bool RootNodeIsValid(TreeViewNode<RecordEditorSimpleRecordRepresentation> rootNode)
        {
            return true;
        }

        protected override RecordEditorSimpleRecordRepresentation GetRoot(RecordEditorSimpleRecordRepresentation obj)
        {
            return null;
        }

        protected override string GetRootFolderName(RecordEditorSimpleRecordRepresentation obj)
        {
            return RootFolders.Single().Name;
        }

        protected override bool ShouldAutoExpand(TreeViewNode<RecordEditorSimpleRecordRepresentation> node)
        {
            return true;
        }

        protected override void InnerRefreshView()
        {
            var rootFolder = (RecordEditorRootFolder)RootFolders.Single();

            // Indexes are renumbered before the base refresh, so the refresh works from the new
            // numbering.
            rootFolder.RenumberIndexes();

            base.InnerRefreshView();

            var children = rootFolder.Children.ToList();

            // Except yields the current records absent from the snapshot and drops duplicates. For
            // example, a snapshot {A, B} and current {A, B, C} give {C}. Removed records are not
            // reported.
            var newChildren = children.Except(previousChildren).ToList();
            // A second ToList gives the snapshot its own list, separate from the children list
            // built for this refresh.
            previousChildren = children.ToList();

            ChildrenChanged?.Invoke(newChildren);
        }
    }
}
