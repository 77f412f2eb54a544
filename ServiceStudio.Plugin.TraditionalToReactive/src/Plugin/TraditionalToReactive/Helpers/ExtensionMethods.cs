using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.ServerCommunications.API;
using SSModel = ServiceStudio.Model;

using System;
using System.Collections.Generic;
using System.Linq;


namespace ServiceStudio.Plugin.TraditionalToReactive.Helpers
{
    /// <summary>
    /// Static class to unplug static utility methods used with several aspects of the migration.
    /// </summary>
    static class ExtensionMethods
    {
        /// <summary>
        /// Folder name used when no target node is available
        /// </summary>
        const string ScreenNotFound = "ExtractedServerAction";

        /// <summary>
        /// True when the names of the block instance's input arguments are exactly <paramref name="argumentNames"/>, in any order.
        /// </summary>
        internal static bool DoesArgumentSetEquals(this SSModel.NRWebWidgets.WebBlockInstance instance, IEnumerable<string> argumentNames)
        {
            return instance.Arguments.Select(arg => arg.Parameter?.Name)
                .ToHashSet()
                .SetEquals(argumentNames);
        }

        /// <summary>
        /// Sets the value (expression text) of the argument given to <paramref name="parameter"/>; a null parameter, or one
        /// without an argument here, changes nothing.
        /// </summary>
        internal static void SetArgumentValue(this IEnumerable<Argument> arguments, BridaNia.Model.IInputParameterSignature parameter, string value)
        {
            if (parameter == null)
            {
                return;
            }
            arguments.FirstOrDefault(a => Equals(((BridaNia.Model.IArgumentSignature)a).Parameter, parameter))?.SetValue(value);
        }

        /// <summary>
        /// Sets the value (expression text) of the node's argument for <paramref name="parameter"/> of its client action.
        /// </summary>
        internal static void SetArgumentValue(this SSModel.NRNodes.ExecuteClientAction node, BridaNia.Model.IInputParameterSignature parameter, string value)
        {
            node.Arguments.SetArgumentValue(parameter, value);
        }

        /// <summary>
        /// Returns one argument from a collection by its name
        /// </summary>
        /// <param name="arguments">Collection of arguments</param>
        /// <param name="name">Name of the argument the function will search for</param>
        /// <returns>Argument found in the collection with the specified name</returns>
        internal static Argument GetArgumentByName(this ICollection<Argument> arguments, string name)
        {
            if (arguments == null)
            {
                return null;
            }
            return arguments.FirstOrDefault(a => a.DisplayName == name);
        }

        /// <summary>
        /// Checks if a reference action has the specified action key
        /// </summary>
        /// <param name="action">The reference action to check</param>
        /// <param name="actionKey">The action key to compare against</param>
        /// <returns>True if the origin action key of the reference action equals the specified action key</returns>
        internal static bool IsServerActionReferenceOf(this ReferenceAction action, string actionKey)
        {
            return IsOriginalKeyEqualTo(action, actionKey);
        }

        /// <summary>
        /// Checks if a reference has the specified reference key
        /// </summary>
        /// <param name="referenceEspace">The reference to check</param>
        /// <param name="referenceKey">The reference key to compare against</param>
        /// <returns>True if the reference key of the reference equals the specified reference key</returns>
        internal static bool IsParentEspaceReferenceOf(this Reference referenceEspace, string referenceKey)
        {
            return IsOriginalKeyEqualTo(referenceEspace, referenceKey);
        }

        /// <summary>
        /// Checks if a web block instance is of the referenced web block with the specified key
        /// </summary>
        /// <param name="webBlock">The reference web block to check</param>
        /// <param name="webBlockKey">The web block key to compare against</param>
        /// <returns>True if the origin web block key of the reference web block equals the specified web block key</returns>
        internal static bool IsWebBlockReferenceOf(this WebBlockInstance webBlock, string webBlockKey)
        {
            return IsOriginalKeyEqualTo(webBlock?.GetSourceWebBlock(), webBlockKey);
        }

        /// <summary>
        ///  Replaces all incoming links that were incoming a certain node to be incoming to another node
        /// </summary>
        /// <param name="destinyNode">Node to which all incoming links are already or will be pointing to</param>
        /// <param name="newNode">The new node were all the other incoming links will be pointing to</param>
        internal static void ReplaceIncomingLinksWithNewNode(this AbstractNode destinyNode, AbstractNode newNode)
        {
            if (destinyNode == null || newNode == null)
            {
                return;
            }
            // Only links whose source has the same disabled state as the new node are moved, so
            // disabled branches keep pointing at the original node.
            destinyNode.InLinks.Where(x => x.SourceNode.IsDisabled == newNode.IsDisabled).ToList()
                .ForEach(x => x.TargetNode = newNode);
            // The new node then feeds the original node, which puts it in front of every moved
            // link.
            newNode.LinkTo(destinyNode);
        }

        /// <summary>
        /// Gets or creates the web block used to render unescaped expressions
        /// </summary>
        /// <param name="eSpace">Module where the web block must exist</param>
        /// <returns>Web block found or created in the module</returns>
        internal static Model.Nodes.WebBlock GetOrCreateTraditionalUnescapedExpression_ReferenceWebBlock(this ESpace eSpace)
        {

            // If the module has no flow with the reference name, a new one is created under that
            // name, so later calls find and reuse it.
            WebFlow flow = eSpace?.WebFlows?.FirstOrDefault(e => e.Name == MigrationConstants.REFERENCE_FLOW_NAME) ?? new WebFlow(eSpace, MigrationConstants.REFERENCE_FLOW_NAME); //flow is always a reference web flow
            var webBlock = flow.DirectChildren.OfType<Model.Nodes.WebBlock>().FirstOrDefault(e => e.Name == MigrationConstants.REFERENCE_UNESCAPED_EXPRESSION_NAME);

            // The block is created only once; an existing block keeps its parameters as they are,
            // even if they differ from these five.
            if (webBlock == null)
            {
                webBlock = new Model.Nodes.WebBlock(flow, MigrationConstants.REFERENCE_UNESCAPED_EXPRESSION_NAME);
                // The third argument marks the first two parameters differently from the last
                // three, so callers must always supply the ID and the expression content.
                webBlock.CreateInputParameter("webBlockID", SSModel.BasicTypes.GetTextType(eSpace), true);
                webBlock.CreateInputParameter("expressionContent", SSModel.BasicTypes.GetTextType(eSpace), true);
                webBlock.CreateInputParameter("styleClasses", SSModel.BasicTypes.GetTextType(eSpace), false);
                webBlock.CreateInputParameter("extendedPropertiesJson", SSModel.BasicTypes.GetTextType(eSpace), false);
                webBlock.CreateInputParameter("replaceWebblock", SSModel.BasicTypes.GetBooleanType(eSpace), false);
            }
            return webBlock;
        }

        /// <summary> Replaces <paramref name="originalNode"/> with <paramref name="newNode"/> </summary>
        internal static void ReplaceNode(this AbstractNode originalNode, AbstractNode newNode)
        {
            // Delegates with delete = false and no X offset, so the original node stays in the
            // flow.
            ReplaceNode(originalNode, newNode, false, false);
        }

        /// <summary> Replaces <paramref name="originalNode"/> with <paramref name="newNode"/> </summary>
        /// <param name="delete">If is true, <paramref name="originalNode"/> will be deleted</param>
        internal static void ReplaceNode(this AbstractNode originalNode, AbstractNode newNode, bool delete)
        {
            ReplaceNode(originalNode, newNode, delete, false);
        }

        /// <summary> Replaces <paramref name="originalNode"/> with <paramref name="newNode"/> </summary>
        /// <param name="delete">If is true, <paramref name="originalNode"/> will be deleted</param>
        internal static void ReplaceNode(this AbstractNode originalNode, AbstractNode newNode, bool delete, bool usesXCoordOffset)
        {
            // A null on either side makes the replacement a no-op instead of failing halfway
            // through the relinking.
            if (originalNode == null || newNode == null)
            {
                return;
            }
            // Copy node coordinates between nodes
            EspaceUtils.CopyNodeCoordinates(originalNode, newNode, usesXCoordOffset);

            // Replace In-links of the original node
            originalNode.InLinks.ToList().ForEach(inLink => inLink.TargetNode = newNode);

            // MUST CHECK END NODES BEFORE CHECKING LINKS!
            if (originalNode is SSModel.Nodes.End && !delete)
            {
                // We must link before the end node.
                newNode.LinkTo(originalNode);
            }
            else
            {
                // Replace Out-links of the original node
                originalNode.Links.ToList().ForEach(outLink => outLink.SourceNode = newNode);
            }

            // Delete the original node only if the delete flag is activated
            if (delete)
            {
                // Deletion runs after every link has been moved, so no link is lost along with the
                // original node.
                originalNode.Delete();
            }
        }

        /// <summary>
        /// Depth-first walk over outgoing links from the start node that collects every reachable
        /// End node.
        /// </summary>
        internal static IEnumerable<Model.Nodes.End> GetEndNodesFromStartNode(this Model.Nodes.Start startNode)
        {
            var visited = new HashSet<AbstractNode>();
            var toVisit = new Stack<AbstractNode>();
            var foundEndNodes = new List<Model.Nodes.End>();
            toVisit.Push(startNode);

            while (toVisit.Count > 0)
            {
                AbstractNode node = toVisit.Pop();
                if (visited.Contains(node))
                {
                    continue;
                }
                var asEndNode = node as Model.Nodes.End;
                if (asEndNode != null)
                {
                    foundEndNodes.Add(asEndNode);
                }

                // A node is marked visited only when it is popped, so a node reached by two paths
                // can be pushed twice, but it is skipped when popped again.
                visited.Add(node);

                foreach (var link in node.Links)
                {
                    // Links with no target are skipped, so an unlinked branch ends the walk
                    // instead of throwing.
                    if (link.TargetNode != null && !visited.Contains(link.TargetNode))
                    {
                        toVisit.Push(link.TargetNode);
                    }
                }
            }
            return foundEndNodes;
        }

        /// <summary>
        /// Walks up the parent chain and returns true if the object or any ancestor is a Reference.
        /// </summary>
        internal static bool RefererIsReference(this AbstractObject obj)
        {
            while (obj != null)
            {
                if (obj is Reference)
                {
                    return true;
                }
                obj = obj.GetParent();
            }
            return false;
        }

        /// <summary>
        /// Like RefererIsReference, but only counts references whose key is in ConvertedWidgets.
        /// </summary>
        internal static bool RefererIsInternalReference(this AbstractObject obj)
        {
            while (obj != null)
            {
                if (obj is Reference reference && MigrationConstants.ConvertedWidgets.ContainsKey(reference.ReferenceKey))
                {
                    return true;
                }
                obj = obj.GetParent();
            }
            return false;
        }

        /// <summary>
        /// Returns false for any description that does not parse as a version, e.g. empty text or
        /// "latest", because of the catch below.
        /// </summary>
        internal static bool BridaNiaReactiveMigrationReferenceUpToDate(this ReferenceInfo reference)
        {
            try
            {
                // A leading "v" or "V" is removed, so "v1.14.2" parses as 1.14.2 and passes, while
                // "1.13" fails.
                var trimmedReferenceVersion = reference.Description.TrimStart('v', 'V');
                var trimmedMigrationDevelopedVersion = "v1.14.0".TrimStart('v', 'V');
                // Version.Parse needs at least a major and minor part, so a description like "2"
                // throws and counts as out of date.
                var referenceVersion = Version.Parse(trimmedReferenceVersion);
                var migrationDevelopedVersion = Version.Parse(trimmedMigrationDevelopedVersion);
                //Checks if the version is at least the minimum supported one
                return referenceVersion >= migrationDevelopedVersion;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Finds or creates an Actions folder named "&lt;parent&gt;_&lt;node&gt;", so repeated
        /// calls for the same node reuse one folder.
        /// </summary>
        internal static ModelFolder CreateFolderForServerAction(this AbstractWebInteractiveContentNode target)
        {
            // The null check here picks ScreenNotFound, but target.OwnerESpace on the next line is
            // still read, so a null target throws there.
            var folderName = target != null ? target.GetParent().Name + "_" + target.Name : ScreenNotFound;
            var folder = target.OwnerESpace.Folders
                .Where(f => f.ESpaceTreeFolder == BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.ServerActions && f.Name == folderName)
                .FirstOrDefault();
            if (folder == null)
            {
                folder = new SSModel.ModelFolder(target.OwnerESpace, folderName, BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.ServerActions);
            }
            return folder;
        }

        /// <summary>
        /// Same lookup for the reactive node type; here a null target is rejected up front instead
        /// of falling back to ScreenNotFound.
        /// </summary>
        internal static ModelFolder CreateFolderForServerAction(this Model.NRNodes.AbstractWebInteractiveContentNode target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target), "Target cannot be null when creating a folder for server action.");
            }
            var folderName = target.GetParent().Name + "_" + target.Name;
            var folder = target.OwnerESpace.Folders
                .Where(f => f.ESpaceTreeFolder == BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.ServerActions && f.Name == folderName)
                .FirstOrDefault();
            if (folder == null)
            {
                folder = new SSModel.ModelFolder(target.OwnerESpace, folderName, BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.ServerActions);
            }
            return folder;
        }

        /// <summary>
        /// Builds a static reference entity with just its identifier attribute and the given static
        /// records, and adds it to the reference.
        /// </summary>
        internal static SSModel.ReferenceEntity AddMigrationEntityReference(this Reference reference, MigrationConstants.SimpleStaticEntityReference entity, string name = null)
        {
            // The display name can be overridden, but the key and original name always come from
            // entity.
            var referenceEntity = new SSModel.ReferenceEntity(reference, name ?? entity.Name, entity.Key, entity.Name, false, false);
            var identifierProperty = new SSModel.ReferenceEntityAttribute(referenceEntity, entity.IdentifierName, entity.IdentifierKey);
            referenceEntity.Attributes.Add(identifierProperty);
            referenceEntity.Identifier = identifierProperty;
            reference.ReferenceEntities.Add(referenceEntity);
            // Any sample record is deleted both before and after IsStaticEntity is set, so none
            // stays whether the record exists before the switch or is created by it.
            if (referenceEntity.SampleRecord != null)
            {
                referenceEntity.SampleRecord.Delete();
            }
            referenceEntity.IsStaticEntity = true;
            if (referenceEntity.SampleRecord != null)
            {
                referenceEntity.SampleRecord.Delete();
            }
            if (entity.StaticRecords != null)
            {
                foreach (var record in entity.StaticRecords)
                {
                    var staticRecord = new SSModel.ReferenceStaticRecord(referenceEntity, record.Name, record.Key);
                    referenceEntity.StaticRecords.Add(staticRecord);
                }
            }
            return referenceEntity;
        }

        internal static SSModel.AbstractEntity GetEntityAsReferenceIfAvailable(this Model.NRNodes.AbstractWebInteractiveContentNode newWebNode, SSModel.Nodes.AbstractWebInteractiveContentNode originalWebNode, string entityName)
        {
            // The reference is matched to the original module by name only, so a reference with
            // another name gives null even if the entity exists.
            var currentReference = newWebNode.OwnerESpace.References.Where(x => x.Name == originalWebNode.OwnerESpace.Name).FirstOrDefault();
            if (currentReference == null)
            {
                return null;
            }
            else
            {
                return currentReference.ReferenceEntities.Where(y => y.Name == entityName).FirstOrDefault();
            }
        }

        /// <summary>
        /// Compares keys as strings. Unhandled types, and null keys compared with a non-null key,
        /// give false.
        /// </summary>
        private static bool IsOriginalKeyEqualTo(AbstractObject abstractObject, string key)
        {
            var result = false;
            
            if (abstractObject is ReferenceWebBlock referenceWebBlock)
            {
                // Only ReferenceWebBlock, ReferenceAction and Reference are checked; any other
                // object gives false.
                result = referenceWebBlock.OriginalKey?.ToString() == key;
            }
            else if (abstractObject is ReferenceAction referenceAction)
            {
                result = referenceAction.OriginalKey?.ToString() == key;
            }
            else if (abstractObject is Reference reference)
            {
                result = reference.ReferenceKey?.ToString() == key;
            }

            return result;
        }
    }
}
