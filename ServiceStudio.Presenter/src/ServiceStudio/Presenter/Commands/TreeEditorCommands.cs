/*
 * Context-menu commands that add and delete attributes of anonymous structures (anonymous records
 * or record lists) shown in a tree editor. Each InnerAppliesTo checks that the target and the
 * presenter's single selected node are writable and that the node holds the target, using
 * GetSelectedNode. Each InnerExecute fetches that node again and aborts if the selection no longer
 * matches. Edits go through a compound data type service that returns an updated Type for the
 * nearest editable ancestor node, with the nested position given as a path of names from that
 * ancestor. The result selects the new attribute, or the parent of the deleted one.
 */
using System.Linq;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter.Commands
{
    public static class TreeEditorCommands
    {
        #region Anonymous Structures Commands
        /// <summary>
        /// Works on tree elements whose object is reached through IObjectCommandTarget, and adds an
        /// attribute inside the selected anonymous record or list itself.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Add Attribute", ShortcutKey = ShortcutKey.A)]
        public sealed class AddAnonymousStructureAttribute : AutoRegistryCommand<AddAnonymousStructureAttribute, ITreeElementWithTypeHierarchyRoot>
        {
            protected override bool InnerAppliesTo(ITreeElementWithTypeHierarchyRoot target, IPresenter targetPresenter)
            {
                return CanEditAnonymousStructureAttribute(((ServiceStudio.Framework.Commands.IObjectCommandTarget)target).Object, targetPresenter as ITreeEditorPresenter);
            }

            protected override Icon GetIcon(ITreeElementWithTypeHierarchyRoot target, IPresenter targetPresenter)
            {
                return Resources.add_parameter.ToIcon();
            }

            protected override CommandResult InnerExecute(ITreeElementWithTypeHierarchyRoot target, IPresenter targetPresenter)
            {
                // A selection that no longer holds the target gives null, and the command aborts
                // without editing anything.
                var node = ((ITreeEditorPresenter)targetPresenter).GetSelectedNode(((ServiceStudio.Framework.Commands.IObjectCommandTarget)target).Object);

                if (node != null)
                    return AddDataTypeAttribute(((ServiceStudio.Framework.Commands.IObjectCommandTarget)target).Object as IObjectWithTypeProperty, node);

                return CommandResult.AbortCommandResult;
            }
        }

        /// <summary>
        /// Same action as AddAnonymousStructureAttribute, for nodes that expose their object as
        /// IObjectInAdhocTreeNode.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Add Attribute", ShortcutKey = ShortcutKey.A)]
        public sealed class AddAnonymousStructureAttributeOnAttribute : AutoRegistryCommand<AddAnonymousStructureAttributeOnAttribute, IObjectInAdhocTreeNode>
        {
            protected override bool InnerAppliesTo(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                return CanEditAnonymousStructureAttribute(target.Object, targetPresenter as ITreeEditorPresenter);
            }

            protected override Icon GetIcon(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                return Resources.add_parameter.ToIcon();
            }

            protected override CommandResult InnerExecute(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                var node = ((ITreeEditorPresenter)targetPresenter).GetSelectedNode(target.Object);

                if (node != null)
                    return AddDataTypeAttribute(target.Object as IObjectWithTypeProperty, node);

                return CommandResult.AbortCommandResult;
            }
        }

        /// <summary>
        /// Adds a sibling of the selected attribute, so the new attribute goes into the selected
        /// node's parent rather than into the node.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Add another Attribute", ShortcutKey = ShortcutKey.A)]
        public sealed class AddAnotherAnonymousStructureAttribute : AutoRegistryCommand<AddAnotherAnonymousStructureAttribute, IObjectInAdhocTreeNode>
        {
            protected override bool InnerAppliesTo(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                // An attribute whose own type is an anonymous record or list is excluded here; it
                // meets the Add Attribute condition instead.
                if (target.Object is AnonymousStructureAttribute && !target.IsNodeAnAnonymousRecordInCompoundDataType())
                {
                    var editorPresenter = targetPresenter as ITreeEditorPresenter;
                    var node = editorPresenter?.GetSelectedNode(target.Object);

                    if (node == null)
                        return false;

                    // Writability is judged on the parent, because that is where the attribute is
                    // added. A parent without an object is accepted; otherwise that object must
                    // not be inside a data set.
                    var parent = node.GetParent() as TreeViewNode<AbstractObject>;

                    return !parent.IsReadOnly
                           && (parent.Object == null || !parent.Object.IsInsideDataSet);
                }

                return false;
            }

            protected override Icon GetIcon(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                return Resources.add_another_parameter.ToIcon();
            }

            protected override CommandResult InnerExecute(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                var node = ((ITreeEditorPresenter)targetPresenter).GetSelectedNode(target.Object);

                if (node != null)
                    return AddDataTypeAttribute(node.Parent.GetObjectWithTypeProperty<AbstractObject>(), node.Parent);

                return CommandResult.AbortCommandResult;
            }
        }

        /// <summary>
        /// Shortcut keys come from the ShortcutKeysMappings passed in rather than from a fixed key
        /// in the attribute.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Delete", Icon = "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteAnonymousStructureAttribute : AutoRegistryCommand<DeleteAnonymousStructureAttribute, IObjectInAdhocTreeNode>
        {
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteAlternativeShortcutKey;
            }

            protected override bool InnerAppliesTo(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                // Accepts attribute nodes and nodes holding an anonymous record or list; the
                // target and the selected node must both be writable.
                if (!target.IsReadOnly && target.CheckAnonymousStructureAttributeInCompoundDataType())
                {
                    var node = (targetPresenter as ITreeEditorPresenter)?.GetSelectedNode(target.Object);

                    return node != null && !node.IsReadOnly;
                }

                return false;
            }

            protected override CommandResult InnerExecute(IObjectInAdhocTreeNode target, IPresenter targetPresenter)
            {
                var node = ((ITreeEditorPresenter)targetPresenter).GetSelectedNode(target.Object);

                if (node != null)
                    return DeleteDataTypeAttribute(target.Object as IObjectWithTypeProperty, node);

                return CommandResult.AbortCommandResult;
            }
        }

        /// <summary>
        /// Snapshots the attribute names, asks the service to add one attribute at the path, and
        /// writes the returned type back onto the editable ancestor. It then finds the new
        /// attribute as the only name missing from the snapshot. For example, with A and B before
        /// and A, B and C after, SingleOrDefault yields C, and the selected path is the path plus
        /// C.
        /// </summary>
        private static CommandResult AddDataTypeAttribute(IObjectWithTypeProperty nodeObject, TreeViewNode<AbstractObject> node)
        {
            // Read before the service call, because that call replaces the type these attributes
            // come from.
            var previousAttributes = nodeObject.Type.GetElementAttributes();
            var editableNode = node.GetEditableNode<AbstractObject>();
            // Names leading from the editable ancestor down to this node, which is how the service
            // addresses nested structures.
            var path = editableNode.GetPathToChild(node);
            var parentObject = editableNode.Object;
            var editableObject = editableNode.GetObjectWithTypeProperty<AbstractObject>();

            AbstractAttribute newAttribute = null;

            var compoundDataTypeService = ServicesFactory.Instance.CreateCompoundDataTypeService(nodeObject.OwnerESpace);
            // Assigning the returned type to the editable ancestor's object is what applies the
            // change.
            editableObject.Type = compoundDataTypeService.AddAttribute(editableObject.Type, path);
            // The lookup starts again from parentObject and follows path, so it reads the updated
            // type rather than the snapshot.
            newAttribute = ((IObjectWithTypeProperty)CompoundDataTypeHelper.GetTargetObject(parentObject, path)).Type.GetElementAttributes().SingleOrDefault(a => !previousAttributes.Any(ob => ob.Name == a.Name));
            string[] selectedPath = path.Append(newAttribute.Name).ToArray();

            return CommandResult.SelectNew(newAttribute, parentObject, selectedPath);
        }

        /// <summary>
        /// Deletes the attribute at the node's path from the editable ancestor's type, then selects
        /// what the shortened path leads to. For a path of Order and Item, parentPath is just
        /// Order; a one-element path gives an empty parentPath.
        /// </summary>
        private static CommandResult DeleteDataTypeAttribute(IObjectWithTypeProperty nodeObject, TreeViewNode<AbstractObject> node)
        {
            var editableNode = node.GetEditableNode<AbstractObject>();
            var path = editableNode.GetPathToChild(node);
            var nodeParentObject = editableNode.Object;
            var editableObject = nodeParentObject as IObjectWithTypeProperty;
            editableObject.Type = ServicesFactory.Instance.CreateCompoundDataTypeService(nodeObject.OwnerESpace).DeleteAttribute(editableObject.Type, path);

            var parentPath = path.Take(path.Count() - 1).ToArray();

            return CommandResult.Select(CompoundDataTypeHelper.GetTargetObject(nodeParentObject, parentPath), nodeParentObject, parentPath);
        }

        /// <summary>
        /// True only when the presenter is present and the object is writable and has an anonymous
        /// record or list type. The presenter's selected node must also hold that object and be
        /// writable.
        /// </summary>
        private static bool CanEditAnonymousStructureAttribute(AbstractObject target, ITreeEditorPresenter editorPresenter)
        {
            if (target is IObjectWithTypeProperty objectWithTypeProperty
                && editorPresenter != null
                && !target.IsReadOnly
                && objectWithTypeProperty.Type.IsAnonymousRecordOrAnonymousRecordList())
            {
                var node = editorPresenter.GetSelectedNode(target);

                return node != null && !node.IsReadOnly;
            }

            return false;
        }

        /// <summary>
        /// True for any AnonymousStructureAttribute, whatever its type, and for any object whose
        /// type is an anonymous record or list.
        /// </summary>
        private static bool CheckAnonymousStructureAttributeInCompoundDataType(this IObjectInAdhocTreeNode target)
        {
            return target.Object is AnonymousStructureAttribute || target.Object is IObjectWithTypeProperty objectWithTypeProperty && objectWithTypeProperty.Type.IsAnonymousRecordOrAnonymousRecordList();
        }

        /// <summary>
        /// Narrower than the check above: an AnonymousStructureAttribute counts only if its own
        /// type is an anonymous record or list.
        /// </summary>
        private static bool IsNodeAnAnonymousRecordInCompoundDataType(this IObjectInAdhocTreeNode target)
        {
            return target.Object is IObjectWithTypeProperty objectWithTypeProperty && objectWithTypeProperty.Type.IsAnonymousRecordOrAnonymousRecordList();
        }

        /// <summary>
        /// Returns the single selected node of the presenter when it holds the target object.
        /// </summary>
        private static TreeViewNode<AbstractObject> GetSelectedNode(this ITreeEditorPresenter targetPresenter, AbstractObject target)
        {
            var firstSelected = targetPresenter.SelectedNodes.FirstIfSingleOrDefault() as TreeViewNode<AbstractObject>;

            if (firstSelected != null)
                if (firstSelected.IsAdhocNode)
                {
                    var adhocData = firstSelected.AdhocData as IObjectInAdhocTreeNode;
                    // The match follows whatever equality the object's Equals defines, not
                    // reference identity alone.
                    if (adhocData?.Object == null || !adhocData.Object.Equals(target))
                        return null;
                    return firstSelected;
                }
                else if(firstSelected.Object != null)
                {
                    if (!firstSelected.Object.Equals(target))
                        return null;
                    return firstSelected;
                }
            // No selection, or a selection with neither ad hoc data nor an object, returns null.
            return null;
        }
        #endregion
    }
}
