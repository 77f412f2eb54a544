/*
 * Searchable tree presenter for picking an object, where the caller decides which objects and
 * collections appear through two filter delegates. Drag, drop and edit-menu interactions are off,
 * errors and warnings are hidden, nodes are grouped by owner, and no empty folders are kept. The
 * tree is built from exactly one root object, and its top levels expand automatically. A confirm
 * key raises SelectionConfirmed so the owner can act on the current selection.
 */
using System;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.View;
using BridaNia.ServiceStudio.ShortcutKeys;
using System.Linq;
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter {
    public sealed class FilteredObjectTreePresenter : AbstractObjectTreeEditorPresenter, IFilteredObjectTreePresenter {
        /// <summary>
        /// Fallback help id, used only when the base presenter reports 0.
        /// </summary>
        private readonly int helpId;
        private readonly Func<AbstractObject, string, bool, bool> objectFilter;
        private readonly Func<AbstractObject, CollectionMetadata, bool, string, bool> collectionFilter;

        /// <summary>
        /// Raised by Equal, Enter or the mapped primary-action key. The key counts as handled even
        /// when there are no subscribers.
        /// </summary>
        public event Action SelectionConfirmed;

        /// <summary>
        /// Backs ReadOnlyMode and starts true, so the tree begins read-only.
        /// </summary>
        private bool singleClickOptionEnabled = true;

        public FilteredObjectTreePresenter(string id, IPresenter parentPresenter, ITreeView view, string filterPlaceholder,
            Func<AbstractObject, string, bool, bool> objectFilter, Func<AbstractObject, CollectionMetadata, bool, string, bool> collectionFilter,
            int helpId, string elementsName)
            : base(id, parentPresenter, MergeContext.None, view, TreeType.SearchableBlueRow,
                false, false, false, filterPlaceholder, StringResources.LookupString(937), string.Empty, StringResources.LookupString(955), elementsName) {
            this.helpId = helpId;
            this.objectFilter = objectFilter;
            this.collectionFilter = collectionFilter;
        }

        /// <summary>
        /// For example, a base HelpId of 0 with helpId 42 gives 42, while a base value of 7 wins
        /// and gives 7.
        /// </summary>
        public override int HelpId {
            get {
                if (base.HelpId == 0)
                    return this.helpId;

                return base.HelpId;
            }
        }

        protected override bool AllowDrag { get { return false; } }
        protected override bool AllowMultipleDrag { get { return false; } }
        protected override bool AllowDrop { get { return false; } }

        protected override bool GroupByOwner { get { return true; } }

        public override bool ReadOnlyMode {
            get { return this.singleClickOptionEnabled; }
            set { this.singleClickOptionEnabled = value; }
        }

        protected override bool AllowsEditMenuInteractions => false;

        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent) {
            if (key.IsOneOf(ShortcutKey.Equal, ShortcutKey.Enter, ShortcutKeysMappings.Current.PrimaryActionShortcutKey)) {
                this.SelectionConfirmed?.Invoke();
                return true;
            } else {
                return base.InnerOnKeyPressed(key, checkParent);
            }
        }

        protected override bool ShouldAutoExpand(TreeViewNode<AbstractObject> node) {
            TreeViewNode<AbstractObject> parent = node.Parent;
            // Root nodes and direct children of roots always expand; deeper nodes expand only when
            // they hold an AbstractException.
            if (parent == null || this.RootNodes.Contains(node.Parent))
                return true;

            return node.Object is AbstractException;
        }

        protected override bool KeepEmptyFolder(AbstractObject parent, string folderName) {
            return false;
        }

        /// <summary>
        /// Visibility is left entirely to the caller's filters, which also receive the folder
        /// context.
        /// </summary>
        protected override bool InnerIsShownInTree(AbstractObject obj, string folderName, bool parentIsOutsideNormalFolder) {
            return this.objectFilter(obj, folderName, parentIsOutsideNormalFolder);
        }

        protected override bool InnerMayContainObjectsShownInTree(AbstractObject parent, CollectionMetadata collection, bool parentIsOutsideNormalFolder, string parentFolderName) {
            return this.collectionFilter(parent, collection, parentIsOutsideNormalFolder, parentFolderName);
        }

        protected override AbstractObject GetRoot(AbstractObject objectInEdition) {
            // Single throws unless RootObjects holds exactly one object, whatever object is being
            // edited.
            return this.RootObjects.Single();
        }

        protected override bool ShowErrorsAndWarnings(AbstractObject obj) {
            return false;
        }

        protected override bool IsIntegrationTreePresenter() {
            return true;
        }

        protected override string GetNodeTypeDescription(TreeViewNode<AbstractObject> node) {
            return GetAbstractObjectFromNode(node).GetObjectKindDescription();
        }

        /// <summary>
        /// Appends a resource separator and this presenter's Id to the base telemetry name.
        /// </summary>
        public override string LocationNameForTelemetry => base.LocationNameForTelemetry + StringResources.LookupString(959) + this.Id;
    }
}
