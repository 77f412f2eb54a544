/*
 * Describes a tree node that holds a value, a display name and an icon callback. Each node adds
 * itself to its parent's children when it is built, so a tree is put together by building parents
 * first. Read-only status is passed down: a node counts as read-only if it or any ancestor was
 * built that way.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    public sealed class CustomNodeLegacy : ICommandTarget
    {
        public readonly string DisplayName;

        public readonly object Value;

        public readonly CustomNodeLegacy Parent;

        public Icon Icon(bool isExpanded) => getIcon(Value, isExpanded);
        private Func<object, bool, Icon> getIcon;
        /// <summary>
        /// Walks up the Parent chain, so marking a root read-only makes its whole subtree
        /// read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                if (this.isReadOnly)
                {
                    return true;
                }

                if (Parent != null)
                {
                    return Parent.IsReadOnly;
                }

                return false;
            }
        }

        public IEnumerable<CustomNodeLegacy> Children => Children_NonReadOnly;

        /// <summary>
        /// Filled only through RegisterChildNode from a child's constructor; nodes cannot be
        /// removed.
        /// </summary>
        private IList<CustomNodeLegacy> Children_NonReadOnly = new List<CustomNodeLegacy>();

        private readonly bool isReadOnly;


        public CustomNodeLegacy(
            object value,
            string displayName,
            Func<object, bool, Icon> getIcon,
            CustomNodeLegacy parent,
            bool isReadOnly)
        {
            Value = value;
            DisplayName = displayName;
            this.getIcon = getIcon;
            Parent = parent;
            this.isReadOnly = isReadOnly;

            // Populate .Children
            parent?.RegisterChildNode(this);
        }

        private void RegisterChildNode(CustomNodeLegacy node) => Children_NonReadOnly.Add(node);

        /// <summary>
        /// Lazy, level by level per call: for roots A and B, where A has child A1 and B has child
        /// B1, it yields A, B, A1, B1.
        /// </summary>
        public static IEnumerable<CustomNodeLegacy> AllNodesAndChildren(IEnumerable<CustomNodeLegacy> nodes) => nodes.Concat(nodes.SelectMany(x => AllNodesAndChildren(x.Children)));

        #region ICommandTarget
        /// <summary>
        /// Returns null, so command handlers get no owning module from these nodes.
        /// </summary>
        ESpace? ICommandTarget.OwnerESpace => null;
        #endregion ICommandTarget
    }
}
