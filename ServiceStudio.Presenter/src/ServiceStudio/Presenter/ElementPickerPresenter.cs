/*
 * Shows a tree of picker elements so the user can pick or check one of them, in a read-only panel
 * where drag and drop are turned off. At construction the given roots are split. Folder elements
 * are wrapped in PickerFolder tree folders and the other elements are added as plain roots. Child
 * lookups go through the wrapper for folder nodes and through the element itself otherwise. Enter,
 * keypad Enter and the primary action shortcut raise SelectionConfirmed, while checkbox state is
 * read from and written to the base CheckedNodes collection.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using System.Collections.Generic;
using System;
using System.Linq;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// This class provides a generic implementation for Picker where you can select within a TreeView
    /// </summary>
    public class ElementPickerPresenter : AbstractTreeEditorPresenter<IPickerElement>, IElementPickerPresenter
    {
        /// <summary>
        /// Zero, the default value, means no help id was given, so HelpId falls back to the base
        /// value.
        /// </summary>
        private readonly int helpId;
        private readonly AbstractObject objectInEdition;
        private readonly PropertyDescriptor propertyInEdition;

        public ElementPickerPresenter(string id, IPresenter parentPresenter, ITreeView view, bool canRootsCollapse, string filterPlaceholder, IEnumerable<IPickerElement> rootElements, AbstractObject objectInEdition, PropertyDescriptor propertyInEdition, int helpId, string elementsName)
            : base(id, parentPresenter, MergeContext.None, view, TreeType.Panel, allowMultipleSelection: false, canRootsCollapse, rootsAlwaysVisible: false, filterPlaceholder, searchAutoFocus: true, StringResources.LookupString(3418), StringResources.LookupString(3435), elementsName)
        {
            this.objectInEdition = objectInEdition;
            this.propertyInEdition = propertyInEdition;
            this.helpId = helpId;
            // Folder elements become PickerFolder roots and are added before the non-folder roots.
            AddRootElements(rootElements);
        }


        public event Action SelectionConfirmed;

        /// <summary>
        /// Subscriptions are forwarded to the base CheckedNodesChanged event, so handlers run
        /// whenever the base checked set changes.
        /// </summary>
        public event Action CheckedElementsChanged
        {
            add => this.CheckedNodesChanged += value;
            remove => this.CheckedNodesChanged -= value;
        }


        public IEnumerable<IPickerElement> CheckedElements
        {
            get => this.CheckedNodes.Select(node => node.Object);
            // Each element is mapped to its tree node through GetNode(element, false), and the
            // resulting list replaces the whole checked set.
            set => this.CheckedNodes = value.Select(this.ElementToNode).ToList();
        }

        public override AbstractObject ObjectInEdition => this.objectInEdition;

        public override PropertyDescriptor PropertyInEdition => this.propertyInEdition;

        public override bool ReadOnlyMode => true;

        /// <summary>
        /// For example, a helpId of 0 returns base.HelpId, while a helpId of 42 returns 42.
        /// </summary>
        public override int HelpId => this.helpId == default ? base.HelpId : this.helpId;

        protected override bool AllowDrag => false;

        protected override bool AllowDrop => false;


        public override bool IsShown(AbstractObject obj) => true;


        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            // These keys are always reported as handled, even when nobody subscribes to
            // SelectionConfirmed. Every other key goes on to the base handler.
            if (key.IsOneOf(ShortcutKey.Return, ShortcutKey.KeypadEnter, ShortcutKeysMappings.Current.PrimaryActionShortcutKey))
            {
                this.SelectionConfirmed?.Invoke();
                return true;
            }
            else
            {
                return base.InnerOnKeyPressed(key, checkParent);
            }
        }


        /// <summary>
        /// A null element counts as not read-only.
        /// </summary>
        protected override bool IsReadOnly(IPickerElement obj) => obj?.IsReadOnly ?? false;

        protected override string GetDisplayName(IPickerElement obj) => obj.DisplayName;

        protected override Icon GetIcon(IPickerElement obj) => obj.IsFolder ? StringResources.LookupString(3450).ToIcon() : obj.Icon;

        protected override Icon GetExpandedIcon(IPickerElement obj) => obj.IsFolder ? StringResources.LookupString(3477).ToIcon() : obj.Icon;

        protected override string GetNodeTypeDescription(TreeViewNode<IPickerElement> node) => node.DisplayName;

        protected override IPickerElement GetParent(IPickerElement obj) => obj.Parent;

        /// <summary>
        /// The cast to PickerFolder relies on AddRootElements, which adds no other kind of folder.
        /// PickerFolder.Children forwards to the wrapped element's Children.
        /// </summary>
        protected override IEnumerable<IPickerElement> GetChildren(TreeViewNode<IPickerElement> parentNode, bool sort) => parentNode.IsFolder ? ((PickerFolder)parentNode.Folder).Children : parentNode.Object.Children;

        /// <summary>
        /// Climbs the Parent chain to the topmost ancestor and returns its DisplayName only if that
        /// ancestor is a folder. An element under a parentless folder "A" gives "A", and a
        /// parentless non-folder element gives null.
        /// </summary>
        protected override string GetRootFolderName(IPickerElement obj)
        {
            if (obj == null)
            {
                return null;
            }

            var parent = obj;
            while (parent != null)
            {
                obj = parent;
                parent = this.GetParent(obj);
            }

            return obj.IsFolder ? obj.DisplayName : null;
        }

        /// <summary>
        /// Only the direct children of each root folder are searched, so a deeper descendant, or an
        /// element outside every folder, gives null.
        /// </summary>
        protected override TreeFolder<IPickerElement> GetFolder(IPickerElement obj) => this.RootFolders.Cast<PickerFolder>().FirstOrDefault(folder => folder.Children.Contains(obj));

        /// <summary>
        /// Folders never hold nested folder nodes; all nesting comes from GetChildren.
        /// </summary>
        protected override IEnumerable<TreeFolder<IPickerElement>> GetFolderChildren(TreeViewNode<IPickerElement> parentNode, bool sort) => Enumerable.Empty<TreeFolder<IPickerElement>>();

        protected override bool IsShownInTree(IPickerElement obj, string folderName) => true;

        protected override bool RootNodeIsValid(TreeViewNode<IPickerElement> rootNode) => true;

        protected override bool ShouldAutoExpand(TreeViewNode<IPickerElement> node) => true;

        /// <summary>
        /// Folder nodes never match the visibility filter themselves. Other nodes must also pass
        /// the base condition.
        /// </summary>
        protected override bool VisibilityFilterAdditionalCondition(TreeViewNode<IPickerElement> node) => !node.IsFolder && base.VisibilityFilterAdditionalCondition(node);


        private void AddRootElements(IEnumerable<IPickerElement> rootElements)
        {
            var firstLevelFolders = rootElements.Where(element => element.IsFolder).Select(element => new PickerFolder(element.DisplayName, element, element.Parent));
            this.AddRoots(firstLevelFolders.Cast<TreeFolder<IPickerElement>>());

            this.AddRoots(rootElements.Where(element => !element.IsFolder));
        }

        protected override bool IsCheckBoxVisible(TreeViewNode<IPickerElement> node) => !node.IsFolder && node.Object.IsCheckable;

        protected override bool IsCheckBoxEnabled(TreeViewNode<IPickerElement> node) => this.IsCheckBoxVisible(node);

        /// <summary>
        /// Returns true only for a node with a visible checkbox that is held by reference in
        /// CheckedNodes. It never returns null.
        /// </summary>
        protected override bool? IsObjectNodeChecked(TreeViewNode<IPickerElement> node) => this.IsCheckBoxVisible(node) && this.CheckedNodes.Any(n => n == node);

        private TreeViewNode<IPickerElement> ElementToNode(IPickerElement element) => this.GetNode(element, false);


        /// <summary>
        /// Wraps a folder element as a TreeFolder and forwards the element's properties to it.
        /// Parent comes from the base TreeFolder constructor.
        /// </summary>
        private class PickerFolder : TreeFolder<IPickerElement>, IPickerElement, ICommandTarget
        {
            private readonly IPickerElement element;

            public PickerFolder(string name, IPickerElement element, IPickerElement parent) : base(name, parent) => this.element = element;

            public bool IsPickable => this.element.IsPickable;

            public bool IsFolder => this.element.IsFolder;

            public bool IsReadOnly => this.element.IsReadOnly;

            public object Value => this.element.Value;

            public string ToolTip => this.element.ToolTip;

            public IEnumerable<IPickerElement> Children => this.element.Children;

            /// <summary>
            /// Children cannot be added through the wrapper.
            /// </summary>
            public void AddChild(IPickerElement child) => throw new System.InvalidOperationException();

            /// <summary>
            /// Folders never show a checkbox.
            /// </summary>
            public bool IsCheckable => false;

            IPickerElement IPickerElement.Parent => this.Parent;
        }
    }
}
