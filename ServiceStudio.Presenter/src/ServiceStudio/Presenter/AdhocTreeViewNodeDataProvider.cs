/*
 * Builds data for ad hoc child tree nodes of elements that have a type hierarchy, and adds
 * integration reference nodes under a base node. A child is read-only when its parent is, when the
 * parent marks ad hoc children read-only, or when the parent's type is a structure or entity type,
 * directly or through nested lists. Adding integration nodes first adds reference nodes, then
 * links their actions. It then sends one statistics event with the base node's child count and the
 * linked count. Nothing is sent when the module has no integration references.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.CrashAPI;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using Entity = ServiceStudio.Model.Entity;
using ReferenceEntity = ServiceStudio.Model.ReferenceEntity;
using ReferenceStructure = ServiceStudio.Model.ReferenceStructure;
using Structure = ServiceStudio.Model.Structure;

namespace ServiceStudio.Presenter
{
    public static class AdhocTreeViewNodeDataProvider
    {
        public static IEnumerable<IAdhocTreeViewNodeData> GetAdhocChildren(ITreeElementWithTypeHierarchy parent, bool isParentReadOnly) {
            // The Select is lazy, so node data is created on each enumeration and reflects the
            // parent's flags at that time.
            return parent.GetElementAttributes().Select(
                    attr => new ElementWithTypeHierarchyTreeViewNodeData(attr,
                        isParentReadOnly || parent.IsAdhocChildrenReadOnly || IsTypeReadOnlyInAdhocNodes(parent.Type),
                        parent.IsAdhocChildrenDraggable)
            );
        }

        /// <summary>
        ///  Since adhoc children in ST can be of structure or entity types (or list of these) then this function
        ///  checks for this type constraints.
        /// </summary>
        public static bool IsTypeReadOnlyInAdhocNodes(AbstractType type) {

            if (type is Structure || type is ReferenceStructure
                || type is Entity || type is ReferenceEntity || type is CustomStructure) {
                return true;
            } else if (type is ListType) {
                // Lists are unwrapped recursively. A list of lists of Structure is read-only, and
                // a list of plain values is not.
                return IsTypeReadOnlyInAdhocNodes(((ListType)type).ElementType);
            }

            return false;
        }



        public static void AddIntegrationAdhocNodes(IAdhocTreeViewNodeData baseNode) {
            // Only references created by the integration tool are taken, in their current order.
            // The list is materialised so both helper calls see the same set.
            var integrations = baseNode.OwnerESpace.References
                .Where(i => i.CreatedByTool == CreatedByTool.Integration).ToList();

            if (integrations.IsEmpty())
                return;

            // Reference nodes are added before the actions are linked, and the link step returns
            // the count used for telemetry.
            AdhocTreeViewNodeDataProviderHelpers.AddReferenceNodes(baseNode, integrations);
            int adhocNodeCount = AdhocTreeViewNodeDataProviderHelpers.LinkReferenceActions(baseNode, integrations);

            SendAdhocTelemetry(baseNode, adhocNodeCount);
        }

        // Telemetry event and parameter names of the adhoc nodes.
        private static class EventName {
            internal const string AdhocTreeViewNodeData = "AdhocTreeViewNodeData"; // chosen: the tree holds no value for this
        }

        private static class AdhocTreeViewNodeParameters {
            internal const string AdhocChildrenCount = "AdhocChildrenCount"; // chosen: the tree holds no value for this
            internal const string AdhocCallersAndProvidersCount = "AdhocCallersAndProvidersCount"; // chosen: the tree holds no value for this
        }

        private static void SendAdhocTelemetry(IAdhocTreeViewNodeData to, int callersAndProviderCount) {

            SSTelemetry.Statistics.Generic(EventName.AdhocTreeViewNodeData, new TelemetryParameters() {
                    { AdhocTreeViewNodeParameters.AdhocChildrenCount, to.GetChildren().Count() },
                    { AdhocTreeViewNodeParameters.AdhocCallersAndProvidersCount, callersAndProviderCount }
                },
                null, null
            );
        }
    }
}
