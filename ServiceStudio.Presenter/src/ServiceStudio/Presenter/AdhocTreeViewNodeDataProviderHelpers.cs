namespace ServiceStudio.Presenter {
    using ServiceStudio.Common;
    using ServiceStudio.Model;
    using ServiceStudio.View;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Helper class to provide some common tree nodes for references and their Quick Actions
    /// </summary>

    public static class AdhocTreeViewNodeDataProviderHelpers {
        // Method to add Adhoc tree nodes for references that contain Quick Actions
        internal static void AddReferenceNodes(this IAdhocTreeViewNodeData parent, IEnumerable<Reference> references) {
            // References are visited in display-name order, so sibling reference nodes appear
            // sorted; only references with at least one direct ReferenceAction child get a node.
            foreach (Reference n in references.OrderBy(n => n.DisplayName)) {
                if (n.GetDirectChildrenOfType<ReferenceAction>().Any()) {
                    AdhocObjectTreeNode customViewParent = new AdhocObjectTreeNode(n);
                    customViewParent.AppendReferenceChildren(n);
                    parent.AddChild(customViewParent);
                }
            }
        }

        // Method to add Adhoc tree nodes for Dependents
        internal static int LinkReferenceActions(this IAdhocTreeViewNodeData parent, IEnumerable<Reference> Dependents) {
            int count = 0;
            foreach (Reference reference in Dependents) {
                foreach (AbstractObject abstractObject in reference.DirectChildren.OrderBy(ao => ao.DisplayName)) {
                    // A dependent action is attached only when the parent already has a child
                    // named after the reference that owns the action's CustomViewParent, and that
                    // child has a child named after the CustomViewParent itself. Matching is by
                    // display name, so the first node with an equal name wins; unmatched actions
                    // are skipped and not counted.
                    if (parent.GetChildren().FirstOrDefault(c => c.DisplayName == abstractObject.CustomViewParent?.FindParent<Reference>()?.DisplayName)?.GetChildren().FirstOrDefault(c => c.DisplayName == abstractObject.CustomViewParent?.DisplayName) is AdhocObjectTreeNode dependencyReferenceParently 
                                                                && abstractObject is ReferenceAction dependentReferenceAction) {
                        dependencyReferenceParently.MakeReferenceQuickActions(dependentReferenceAction);
                        count++;
                    }
                }
            }
            // The count is the number of dependent actions actually linked, not the number
            // visited.
            return count;
        }

        // Method to add Adhoc tree nodes for the Structure Attributes of referred Structures
        private static void AddReferenceChildren(this AdhocObjectTreeNode referenceParently, AbstractObject informationTarget) {
            // Structures whose ReferedObjects is null are left out, so only resolved structures
            // contribute attribute nodes.
            foreach (ReferenceStructure structure in informationTarget.ReferedObjects.OfType<ReferenceStructure>().Where(rs => rs.ReferedObjects != null)) {
                referenceParently.AppendReferenceStructureAttributes(structure);
            }
        }

        // Method to add Adhoc tree nodes for all Structure Attributes
        private static void AppendReferenceStructureAttributes(this AdhocObjectTreeNode parentNode, ReferenceStructure referenceStructure) {
            foreach (ReferenceStructureAttribute attribute in referenceStructure.Attributes) {
                parentNode.AddChild(new AdhocObjectTreeNode(attribute));
            }
        }

        // Method to add Adhoc tree nodes for the Actions and Folders of a reference
        private static void AppendReferenceChildren(this AdhocObjectTreeNode treeNodeData, Reference reference) {
            // adding quick actions for Action, whose parent is a reference
            foreach (AbstractObject abstractObject in reference.DirectChildren.Where(ao => ao is ReferenceAction && ao.CustomViewParent == null)) {
                treeNodeData.MakeReferenceQuickActions(abstractObject as ReferenceAction);
            }
            // adding nodes for all reference folders that are not added
            foreach (ReferenceModelFolder referenceModelFolder in reference.DirectChildren.OfType<ReferenceModelFolder>().OrderBy(rmf => rmf.DisplayName)) {
                // A folder is added only when no existing child has the same display name, so a
                // folder named like an action already added gets no node of its own.
                if (!(treeNodeData?.GetChildren()?.Any(crd => crd.DisplayName == referenceModelFolder.DisplayName) ?? false)) {
                    treeNodeData?.AddChild(new AdhocObjectTreeNode(referenceModelFolder));
                }            
            }
        }

        // Method to add Adhoc tree node for an object with its referred Structure Attributes
        private static void AddReferenceActionChildren(this AdhocObjectTreeNode referenceParently, AbstractObject AO) {
            AdhocObjectTreeNode customViewParently = new AdhocObjectTreeNode(AO);
            // Referred objects with a null ReferedObjects are skipped; structures expand to their
            // attributes directly, anything else expands to the structures it refers to.
            foreach (AbstractObject childAO in AO.ReferedObjects.Where(refAO => refAO.ReferedObjects != null)) {
                if (childAO is ReferenceStructure rs) {
                    customViewParently.AppendReferenceStructureAttributes(rs);
                }
                else {
                    customViewParently.AddReferenceChildren(childAO);
                }                                    
            }
            referenceParently.AddChild(customViewParently);
        }

        // Method to add Adhoc tree node for a reference Action with its children
        private static void MakeReferenceQuickActions(this AdhocObjectTreeNode parent, ReferenceAction referenceAction) {
            AdhocObjectTreeNode referenceParently = new AdhocObjectTreeNode(referenceAction);
            foreach (AbstractObject AO in referenceAction.DirectChildren) {
                referenceParently.AddReferenceActionChildren(AO);
            }
            // The action node is filled before it is attached, so the parent receives a complete
            // subtree.
            parent.AddChild(referenceParently);
        }
    }
}
