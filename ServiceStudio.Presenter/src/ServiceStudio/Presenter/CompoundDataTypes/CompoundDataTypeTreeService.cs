/*
 * Remembers the tree nodes currently shown by a tree presenter and uses them to decide which
 * properties of anonymous structure attributes can be edited, and to apply attribute renames.
 * RegisterTree has to run before the other methods can take the nodes into account. A rename goes
 * through CompoundDataTypeService, and the rebuilt type is stored on the owning object inside a
 * command.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.CompoundDataTypes
{
    public class CompoundDataTypeTreeService : ICompoundDataTypeTreeService
    {
        readonly ICompoundDataTypeService compoundDataTypeService;

        /// <summary>
        /// Set only by RegisterTree and null until then; IsPropertyReadonly treats that the same as
        /// an empty list.
        /// </summary>
        private IList<TreeViewNode<AbstractObject>> nodes;
        private string treePresenterId;

        public CompoundDataTypeTreeService(ICompoundDataTypeService compoundDataTypeService)
        {
            this.compoundDataTypeService = compoundDataTypeService;
        }

        public string TreePresenterId
        {
            get => treePresenterId;
            private set => treePresenterId = value;
        }

        public IEnumerable<TreeViewNode<AbstractObject>> Nodes
        {
            get => nodes;
            private set => nodes = value.ToList();
        }

        public void RegisterTree(IESpaceTreePresenter presenter, IEnumerable<TreeViewNode<AbstractObject>> nodes)
        {
            TreePresenterId = presenter?.Id ?? string.Empty;
            // Null inputs become an empty id and an empty node list; the setter copies the nodes
            // into a list so later enumeration sees a fixed set.
            Nodes = nodes ?? System.Array.Empty<TreeViewNode<AbstractObject>>();
        }

        /// <summary>
        /// Checks run in this order: with no nodes, anonymous structure attributes are read-only;
        /// with no ad hoc node, everything is editable; then the single node must exist and be
        /// writable; finally, on an anonymous structure attribute only its name and type properties
        /// stay editable.
        /// </summary>
        public bool IsPropertyReadonly(AbstractObject obj, PropertyDescriptor prop)
        {
            bool isAnonymousStructureAttribute = CompoundDataTypeHelper.IsAnonymousStructureAttribute(obj);

            if (nodes.IsNullOrEmpty())
            {
                return isAnonymousStructureAttribute;
            }

            if (nodes.All(node => !node.IsAdhocNode))
            {
                return false;
            }

            var last = nodes.FirstIfSingleOrDefault();
            if (last == null || last.IsReadOnly)
            {
                return true;
            }

            if (isAnonymousStructureAttribute)
            {
                return !CompoundDataTypeHelper.IsNameOrTypePropertyInAnonymousStructure(obj, prop);
            }

            return false;
        }

        public bool TryChangeProperty(AbstractObject obj, PropertyDescriptor prop, object value, TextSelection textSelection, PresenterContext presenterContext)
        {
            // Only a rename of an anonymous structure attribute with exactly one node registered
            // is handled here; returning false lets the caller apply the change another way.
            if (CompoundDataTypeHelper.IsAnonymousStructureAttribute(obj) && prop == AnonymousStructureAttribute.NamePropertyDescriptor && nodes.IsSingle())
            {
                var node = nodes.Single();
                var editableNode = CompoundDataTypeHelper.GetEditableNode(node);
                var objWithType = CompoundDataTypeHelper.GetObjectWithTypeProperty(editableNode);
                Command.Execute(presenterContext, prop.GetChangeCommandDisplayName(obj, null), () =>
                {
                    // The path runs from the editable node down to the renamed attribute. A
                    // non-string value gives a null name, which leaves the attribute unchanged.
                    var path = editableNode.GetPathToChild(node);
                    var name = value as string;
                    objWithType.Type = compoundDataTypeService.UpdateAttribute(objWithType.Type, path, name);

                    var updatedNode = CompoundDataTypeHelper.GetTargetAttributeAfterRename(editableNode, objWithType.Type, path);
                    // The last segment is replaced with the renamed attribute's display name, so
                    // the returned selection points at that attribute under its new name.
                    path[path.Length - 1] = updatedNode.DisplayName;

                    return CommandResult.Select(updatedNode, editableNode.Object, prop, textSelection, path);
                });

                return true;
            }

            return false;
        }
    }
}
