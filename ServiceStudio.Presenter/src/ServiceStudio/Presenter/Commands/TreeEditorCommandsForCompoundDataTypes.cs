/*
 * These commands add and delete attributes in anonymous record types, or in lists of them, inside
 * a tree editor. Three abstract bases decide when "Add Attribute" and "Add another Attribute"
 * apply, and sealed classes bind each base to a target kind: adhoc tree node, type-hierarchy root
 * or text selection. A delete command handles adhoc nodes. Each command re-resolves the selected
 * tree node that matches its target object through GetSelectedNode, and aborts if there is no
 * match. The add and delete helpers then find the nearest editable ancestor node and take the path
 * from it to the selection. They rewrite that ancestor's Type through the compound data type
 * service and return a result that selects the new attribute, or the deleted one's parent.
 */
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter.CompoundDataTypes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter.Commands {

	public static class TreeEditorCommandsForCompoundDataTypes {

        #region Helper Methods

        /// <summary>
        /// This check splits the Add Attribute bases: the plain one requires a type-hierarchy root,
        /// and the OnAttribute one excludes it.
        /// </summary>
        static bool IsLogicOrSiteCompoundType(IObjectCommandTarget pTarget) {
            return pTarget.Object is ITreeElementWithTypeHierarchyRoot;
        }

        static CommandResult AddAttributeHelperMethod(
            IObjectWithTypeProperty targetEditorElement,
            TreeViewNode<AbstractObject> selectedNode) {

            // Takes a snapshot of the attribute names before the change, so the new attribute can
            // be found afterwards by name difference.
            var attributes = targetEditorElement.Type.GetElementAttributes();

            var editableNode = selectedNode.GetEditableNode<AbstractObject>();
            // The path is the sequence of names from the editable ancestor down to the selected
            // node, and the service adds the attribute at that path.
            var path = editableNode.GetPathToChild(selectedNode);
            var target = editableNode.Object;

            // The Type being rewritten belongs to the editable ancestor, not to
            // targetEditorElement, which only supplies the snapshot and the ESpace.
            var targetParameterObject = editableNode.GetObjectWithTypeProperty();

            targetParameterObject.Type = ServicesFactory.Instance
                .CreateCompoundDataTypeService(targetEditorElement.OwnerESpace).AddAttribute(
                    targetParameterObject.Type, path);

            // Looks up the object at the same path again and keeps the one attribute whose name
            // was not in the snapshot, e.g. before {A, B} and after {A, B, C} yields C. Exactly
            // one new name is expected here.
            var newAnonymousRecord = ((IObjectWithTypeProperty) CompoundDataTypeHelper.GetTargetObject(target, path)).Type.GetElementAttributes()
                .SingleOrDefault(attribute => attributes.All(elementAttribute => elementAttribute.Name != attribute.Name));

            // The new attribute's path is the parent path plus its name, e.g. [Rec, Sub] becomes
            // [Rec, Sub, C].
            var pathToAddedElement = path.Append(newAnonymousRecord.Name).ToArray();

            return CommandResult.SelectNew(newAnonymousRecord, target, pathToAddedElement);
        }

        static CommandResult DeleteElementHelperMethod(IObjectWithTypeProperty targetParameter, TreeViewNode<AbstractObject> selectedNode) {

            var editableNode = selectedNode.GetEditableNode<AbstractObject>();
            var path = editableNode.GetPathToChild(selectedNode);
            var target = editableNode.Object;

            // The ancestor's own object is cast here, and targetParameter only supplies the ESpace
            // for the service.
            var targetParameterObject = target as IObjectWithTypeProperty;

            targetParameterObject.Type = ServicesFactory.Instance
                .CreateCompoundDataTypeService(targetParameter.OwnerESpace).DeleteAttribute(targetParameterObject.Type, path);

            // Dropping the last segment gives the deleted attribute's parent, e.g. [Rec, Sub, C]
            // becomes [Rec, Sub], and that parent is selected next.
            path = path.Take(path.Count() - 1).ToArray();

            return CommandResult.Select(CompoundDataTypeHelper.GetTargetObject(target, path), target, path);
        }

        /// <summary>
        /// The checks run in this order: the type must be an anonymous record or record list, the
        /// presenter must be a tree editor, and the element must not be read-only. Finally, the
        /// selected node must be this element and must itself be editable.
        /// </summary>
        static bool CanAddOrDeleteElementHelperMethod(AbstractObject selectedElement, ITreeEditorPresenter targetPresenter) {
            var objWithTypeProp = selectedElement as IObjectWithTypeProperty;

            if (objWithTypeProp == null || !objWithTypeProp.Type.IsAnonymousRecordOrAnonymousRecordList())
                return false;

            if (targetPresenter == null)
                return false;

            if (selectedElement.IsReadOnly)
                return false;

            var node = GetSelectedNode(targetPresenter, selectedElement);

            return node != null && !node.IsReadOnly;
        }

        static bool IsSelectedNodeFromAdhocTree(IObjectInAdhocTreeNode target) {

            // Attributes of an anonymous structure always qualify, while other objects qualify
            // only if their type is an anonymous record or list.
            if (target.Object is AnonymousStructureAttribute)
                return true;

            return target.Object is IObjectWithTypeProperty objWithTypeProp && objWithTypeProp.Type.IsAnonymousRecordOrAnonymousRecordList();
        }

        /// <summary>
        /// Used to reject "Add another Attribute" when the attribute itself holds an anonymous
        /// type.
        /// </summary>
        static bool IsObjectWithTypeWithAnonymousinType(AbstractObject target) {

            if (!(target is IObjectWithTypeProperty objectWithTypeProperty))
                return false;

            return objectWithTypeProperty.Type.IsAnonymousRecordOrAnonymousRecordList();
        }

        /// <summary>
        /// Runs the presenter's selection through FirstIfSingleOrDefault and returns it only if it
        /// refers to target. Adhoc nodes are compared through the object in their AdhocData, and
        /// other nodes through Object. A null object never matches because of the ?. and == true
        /// pattern.
        /// </summary>
        static TreeViewNode<AbstractObject> GetSelectedNode(ITreeEditorPresenter targetPresenter, AbstractObject target) {
            if (!(targetPresenter.SelectedNodes.FirstIfSingleOrDefault() is TreeViewNode<AbstractObject> selectedNode))
                return null;

            if (selectedNode.IsAdhocNode) {
                if (selectedNode.AdhocData is IObjectInAdhocTreeNode objInAdhocTreeNode
                    && objInAdhocTreeNode.Object?.Equals(target) == true)
                    return selectedNode;

                return null;
            }

            return selectedNode.Object?.Equals(target) == true ? selectedNode : null;
        }

        #endregion


        #region AbstractAddAnonymousStructureAttributeOnAttribute

        /// <summary>
        /// Adds a child attribute under a nested attribute's own anonymous type. It is not offered
        /// on type-hierarchy roots, which the plain AbstractAddAnonymousStructureAttribute handles.
        /// </summary>
        public abstract class AbstractAddAnonymousStructureAttributeOnAttribute<TConcreteType, TTargetType> : NewElementCommand<TConcreteType, TTargetType> where TConcreteType : NewElementCommand<TConcreteType, TTargetType>, new() where TTargetType : class, IObjectCommandTarget {

            protected override bool InnerAppliesTo(TTargetType target, IPresenter targetPresenter) {
                return !IsLogicOrSiteCompoundType(target) && CanAddOrDeleteElementHelperMethod(target.Object, targetPresenter as ITreeEditorPresenter);
            }

            protected override Icon GetIcon(TTargetType target, IPresenter targetPresenter) {
                return Images.NewAnonymousAttributeIco.ToIcon();
            }

            protected override CommandResult InnerExecute(TTargetType target, IPresenter targetPresenter) {
                var selectedNode = GetSelectedNode((ITreeEditorPresenter)targetPresenter, target.Object);

                // The node is looked up again at execution time, because the selection may have
                // changed since InnerAppliesTo ran.
                return selectedNode != null ? AddAttributeHelperMethod(target.Object as IObjectWithTypeProperty, selectedNode) : CommandResult.AbortCommandResult;
            }

        }

        #endregion

        #region AbstractAddAnotherAnonymousStructureAttribute

        /// <summary>
        /// Adds a sibling next to a selected AnonymousStructureAttribute. It applies only when that
        /// attribute's own type is not an anonymous record or list.
        /// </summary>
        public abstract class AbstractAddAnotherAnonymousStructureAttribute<TConcreteType, TTargetType> : NewElementCommand<TConcreteType, TTargetType> where TConcreteType : NewElementCommand<TConcreteType, TTargetType>, new() where TTargetType : class, IObjectCommandTarget {

            protected override bool InnerAppliesTo(TTargetType target, IPresenter targetPresenter) {

                if (!(target.Object is AnonymousStructureAttribute) || IsObjectWithTypeWithAnonymousinType(target.Object))
                    return false;

                if (!(targetPresenter is ITreeEditorPresenter treeEditorPresenter))
                    return false;

                var node = GetSelectedNode(treeEditorPresenter, target.Object);
                if (node == null)
                    return false;

                // The new attribute goes into the parent, so the parent node decides editability.
                // It must not be read-only, and when it has an object, that object must not be
                // inside a data set.
                var parentNode = node.GetParent() as TreeViewNode<AbstractObject>;

                if (parentNode.IsReadOnly)
                    return false;

                return parentNode.Object != null ? !parentNode.Object.IsInsideDataSet : true;
            }

            protected override Icon GetIcon(TTargetType target, IPresenter targetPresenter) {
                return Images.NewAnonymousAttributeIco.ToIcon();
            }

            protected override CommandResult InnerExecute(TTargetType target, IPresenter targetPresenter) {
                var selectedNode = GetSelectedNode((ITreeEditorPresenter)targetPresenter, target.Object);

                // Both the type owner and the node come from the parent, so the add helper places
                // the attribute beside the selected one rather than under it.
                return selectedNode != null ? AddAttributeHelperMethod(selectedNode.Parent.GetObjectWithTypeProperty(), selectedNode.Parent) : CommandResult.AbortCommandResult;
            }

        }

        #endregion

        #region AbstractAddAnonymousStructureAttribute

        /// <summary>
        /// Same flow as the OnAttribute variant, but only for type-hierarchy roots, and the
        /// attribute is added directly to the root's type.
        /// </summary>
        public abstract class AbstractAddAnonymousStructureAttribute<TConcreteType, TTargetType> : NewElementCommand<TConcreteType, TTargetType> where TConcreteType : NewElementCommand<TConcreteType, TTargetType>, new() where TTargetType : class, IObjectCommandTarget {

            protected override bool InnerAppliesTo(TTargetType target, IPresenter targetPresenter) {
                return IsLogicOrSiteCompoundType(target) && CanAddOrDeleteElementHelperMethod(target.Object, targetPresenter as ITreeEditorPresenter);
            }

            protected override Icon GetIcon(TTargetType target, IPresenter targetPresenter) {
                return Images.NewAnonymousAttributeIco.ToIcon();
            }

            protected override CommandResult InnerExecute(TTargetType target, IPresenter targetPresenter) {
                var selectedNode = GetSelectedNode((ITreeEditorPresenter)targetPresenter, target.Object);

                return selectedNode != null ? AddAttributeHelperMethod(target.Object as IObjectWithTypeProperty, selectedNode) : CommandResult.AbortCommandResult;
            }

        }

        #endregion

        #region AddAnonymousStructureAttributeOnAttribute

        /// <summary>
        /// The Text variants let the same action run from a text selection target instead of a tree
        /// node.
        /// </summary>
        [Command(InteractionType.Menu, "Add Attribute")]
        public sealed class AddAnonymousStructureAttributeOnAttribute : AbstractAddAnonymousStructureAttributeOnAttribute<AddAnonymousStructureAttributeOnAttribute, IObjectInAdhocTreeNode> {
        }

        #endregion

        #region AddAnonymousStructureAttributeOnAttributeText

        [Command(InteractionType.Menu, "Add Attribute")]
        public sealed class AddAnonymousStructureAttributeOnAttributeText : AbstractAddAnonymousStructureAttributeOnAttribute<AddAnonymousStructureAttributeOnAttributeText, ITextSelectionCommandTarget> { }

        #endregion

        #region AddAnotherAnonymousStructureAttribute

        [Command(InteractionType.Menu, "Add another Attribute")]
        public sealed class AddAnotherAnonymousStructureAttribute : AbstractAddAnotherAnonymousStructureAttribute<AddAnotherAnonymousStructureAttribute, IObjectInAdhocTreeNode> { }
        #endregion

        #region AddAnotherAnonymousStructureAttributeText

        [Command(InteractionType.Menu, "Add another Attribute")]
        public sealed class AddAnotherAnonymousStructureAttributeText : AbstractAddAnotherAnonymousStructureAttribute<AddAnotherAnonymousStructureAttributeText, ITextSelectionCommandTarget> { }

        #endregion

        #region AddAnonymousStructureAttribute

        [Command(InteractionType.Menu, "Add Attribute")]
        public sealed class AddAnonymousStructureAttribute : AbstractAddAnonymousStructureAttribute<AddAnonymousStructureAttribute, ITreeElementWithTypeHierarchyRoot> { }
        #endregion

        #region AddAnonymousStructureAttributeText

        [Command(InteractionType.Menu, "Add Attribute")]
        public sealed class AddAnonymousStructureAttributeText : AbstractAddAnonymousStructureAttribute<AddAnonymousStructureAttributeText, ITextSelectionCommandTarget> { }

        #endregion

        #region DeleteAnonymousStructureAttribute

        [Command(InteractionType.Menu, "Delete", Icon = Images.DeleteIco)]
        public sealed class DeleteAnonymousStructureAttribute : AutoRegistryCommand<DeleteAnonymousStructureAttribute, IObjectInAdhocTreeNode> {
            /// <summary>
            /// Reuses the editor's general delete shortcuts rather than a dedicated key.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings) {
                return mappings.DeleteShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings) {
                return mappings.DeleteAlternativeShortcutKey;
            }

            protected override bool InnerAppliesTo(IObjectInAdhocTreeNode target, IPresenter targetPresenter) {

                // Read-only targets are rejected before any tree lookup.
                if (target.IsReadOnly)
                    return false;

                if (!IsSelectedNodeFromAdhocTree(target))
                    return false;

                if (!(targetPresenter is ITreeEditorPresenter treeEditorPresenter))
                    return false;

                var node = GetSelectedNode(treeEditorPresenter , target.Object);

                return node != null && !node.IsReadOnly;

            }

            protected override CommandResult InnerExecute(IObjectInAdhocTreeNode target, IPresenter targetPresenter) {

                var selectedNode = GetSelectedNode((ITreeEditorPresenter)targetPresenter, target.Object);

                // A null selection aborts; otherwise the helper deletes the attribute at the
                // selected node's path within its editable ancestor.
                return selectedNode != null ? DeleteElementHelperMethod(target.Object as IObjectWithTypeProperty, selectedNode) : CommandResult.AbortCommandResult;
            }
        }

        #endregion
    }

}
