using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Nodes.ExecuteAction;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Plugin.FlowsSmartAssistant.Engine;
using static ServiceStudio.Plugin.FlowsSmartAssistant.Engine.RemoteEngine.Reply;
using Entity = ServiceStudio.Plugin.FlowsSmartAssistant.Engine.RemoteEngine.Reply.Entity;

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Utils
{
    /// <summary>
    /// Maps targets and keys predicted by the remote engine onto entities and actions that exist in
    /// the given module, and filters out targets a flow cannot use.
    /// </summary>
    internal static class PredictionDecoder
    {
        
        public static AbstractEntity GetLocalOrReferencedEntity(ESpace module, Candidate candidate)
        {
            return GetLocalOrReferencedEntity(module, candidate.ReferenceModuleKey, candidate.EntityKey);
        }

        public static AbstractEntity GetLocalOrReferencedEntity(ESpace module, Entity entity)
        {
            return GetLocalOrReferencedEntity(module, entity.ReferenceModuleKey, entity.Key);
        }
        
        /// <summary>
        /// A missing or unparsable reference key means the entity is looked up in the module
        /// itself; an unparsable entity key always yields null, whatever the reference key is.
        /// </summary>
        private static AbstractEntity GetLocalOrReferencedEntity(ESpace module, string referenceKey, string entityKey)
        {
            ObjectKey.TryParse(referenceKey, out var referenceModuleKey);
            ObjectKey.TryParse(entityKey, out var entityObjectKey);
  
            if (entityObjectKey == null)
            {
                return null;
            }
            
            // Try finding the entity Local entity case
            if (referenceModuleKey == null)
            {
                return GetLocalEntity(module, entityObjectKey);
            }
            
            // Otherwise, check if we find a ReferenceEntity case (ONLY AS FALLBACK)
            return GetReferenceEntity(module, referenceModuleKey, entityObjectKey);
        }
        
        /// <summary>
        /// Compares object keys, not names, so a renamed entity still resolves.
        /// </summary>
        private static AbstractEntity GetLocalEntity(ESpace module, ObjectKey entityKey)
        {
            return module.Entities.FirstOrDefault(ent => ent.Key == entityKey);
        }
        
        /// <summary>
        /// Reference entities are matched on OriginalKey, the key the entity has in its producer
        /// module, because that is the key the prediction carries.
        /// </summary>
        private static AbstractEntity GetReferenceEntity(ESpace module, ObjectKey referenceModuleKey, ObjectKey entityKey)
        {
            var reference = module.References.FirstOrDefault(re => re.ReferenceKey == referenceModuleKey);
            // The referenced module is not referenced by this module, so nothing from it can be
            // used.
            if (reference == null)
            {
                return null;
            }
            
            return reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalKey == entityKey);
        }
        
        
        /// <summary>
        /// Last segments of a target name that mark targets the assistant does not suggest; matched
        /// exactly and case-sensitively against the final dot-separated part.
        /// </summary>
        private static readonly IEnumerable<string> TargetActionsToIgnore = new HashSet<string>
        {
            "ClientActionFlow", 
            "ClientScreenActionFlow", 
            "ReferenceServiceAPIMethod", 
            "WebService", 
            "SOAPAction", 
            "SapAction",
            "CheckRole", 
            "GrantRole", 
            "RevokeRole", 
            "WakeTimer", 
            "StartActivity", 
            "CloseActivity", 
            "LaunchProcess", 
            "OnBeginWebRequest", 
            "OnSessionStart", 
            "Deprecated_NotifyGetMessage",
            "Others" // The last part ("Others") will be replaced by actual reference in the TargetAction (ex: External.Others)
                     // We don't want to work with references
        };
        
        /// <summary>
        /// Suffixes of built-in entity action targets; IsEntityAction checks the end of the target
        /// name against these with ordinal comparison.
        /// </summary>
        private static readonly IEnumerable<string> EntityActionNames = new HashSet<string>
        {
            "EntityActions.GetEntity",
            "EntityActions.CreateEntity",
            "EntityActions.UpdateEntity",
            "EntityActions.GetEntityForUpdate",
            "EntityActions.CreateOrUpdateEntity",
            "EntityActions.CreateOrUpdateAllEntity",
            "EntityActions.DeleteAllEntity",
            "EntityActions.DeleteEntity",
        };

        /// <summary>
        /// A usable target splits into exactly five dot-separated parts; the reference name is read
        /// from the second-to-last part and the action name from the last.
        /// </summary>
        private const int TargetActionParts = 5;
        private const int TargetActionReferenceIndex = 2;
        
        /// <summary>
        /// Gets a action reference in the module provided, given a candidate.
        /// </summary>
        /// <param name="contextNode">The node where the action target action will be</param>
        /// <param name="candidate">Predicted candidate.</param>
        /// <param name="action">The found action, or null if none was found.</param>
        /// <returns>True if a action was found. False otherwise</returns>
        public static bool TryGetTargetAction(AbstractNode contextNode, Candidate candidate,
            out IExecuteActionTarget action)
        {
            return TryGetTargetAction(contextNode, candidate.Kind, candidate.Target, out action);
        }

        /// <summary>
        /// Gets a action reference in the module provided, given a target.
        /// </summary>
        /// <param name="contextNode">The node where the action target action will be</param>
        /// <param name="candidateKind">The candidate kind for the target action</param>
        /// <param name="targetAction">Action in the format: "X.Target.Module.Action", where X is either External or Internal</param>
        /// <param name="action">The found action, or null if none was found.</param>
        /// <returns>True if a action was found. False otherwise</returns>
        private static bool TryGetTargetAction(AbstractNode contextNode, AbstractNodeKind candidateKind, string? targetAction, out IExecuteActionTarget action)
        {
            // Assigned first so every early return leaves action as null.
            action = null;
            var targetActionParts = targetAction?.Split('.');

            // Targets with more or fewer parts than TargetActionParts are rejected rather than
            // guessed at; a null target also ends here.
            if (targetActionParts.IsNullOrEmpty() || targetActionParts.Length != TargetActionParts)
            {
                return false;
            }
            // For "A.B.C.Ref.Act" this gives referenceName "Ref" and actionName "Act"; only
            // referenced actions are searched, never the module's own actions.
            string referenceName = targetActionParts[targetActionParts.Length - 2];
            string actionName = targetActionParts.Last();

            // The first reference whose name matches is used, so with duplicate names the later
            // ones are never reached.
            var reference = contextNode.OwnerESpace.References.FirstOrDefault(r => r.Name == referenceName);
            if (reference == null)
            {
                return false;
            }

            // Only server and client execute-action kinds are resolved; any other kind returns
            // false with action still null.
            switch (candidateKind)
            {
                case ServiceStudio.Model.Nodes.ExecuteAction.Kind _:
                    action = reference.ReferenceActions.FirstOrDefault(refAction => refAction.Name == actionName);
                    break;
                case ExecuteClientAction.Kind _:
                    action = reference.ReferenceClientActions.FirstOrDefault(refAction => refAction.Name == actionName);
                    break;
                default:
                    return false;
            }
            
            // Returns true only when the action exists and is visible from the flow that owns the
            // context node; the context node's parent is cast to an action flow, so the node must
            // sit directly in one. When not visible, action is still set but the result is false.
            return action?.IsVisibleOnActionFlow((AbstractActionFlow)contextNode.Parent, (AbstractExecuteActionKind)candidateKind) == true;
        }

        /// <summary>
        /// The target action (i.e. action or client action) is only valid if it is not contained in TargetActionsToIgnore
        /// and TryGetTargetAction returns true for the Candidate target.
        /// </summary>
        /// <param name="contextNode">The node where the action target action will be</param>
        /// <param name="kind">The candidate kind for the target action</param>
        /// <param name="target">The Candidate with a valid target action</param>
        public static bool IsValidExecuteActionTarget(AbstractNode contextNode, AbstractNodeKind kind, TargetNode target)
        {
            // Entries in TargetActionsToIgnore are filtered out on name alone, before any module
            // lookup.
            string targetName = target.Name;
           
            // The last part (Action Name) of the Target is validated to check if it should be
            // discarded (ex: ClientActionFlow, SoapAction, Others, etc)
            string[] targetParts = targetName.Split('.');
            string targetActionName = targetParts.Last();
            
            // The cheap set check comes first, so the reference lookup only runs for names that
            // pass it.
            return !TargetActionsToIgnore.Contains(targetActionName) 
                   && TryGetTargetAction(contextNode, kind, targetName, out _) ;
        }

        /// <summary>
        /// Checks if the candidate's target is an entity action by affirming the following:
        /// - The candidate's target starts with its kind's tag name - IE "AdvancedQuery." or "QueryB."
        /// - The candidate's target ends with any supported entity actions - IE ".GetEntity" or ".DeleteEntity"
        /// </summary>
        /// <param name="kind">The candidate's kind</param>
        /// <param name="target">The reply's target node</param>
        /// <returns>True if the cadidate's target is an entity action, false if otherwise</returns>
        public static bool IsEntityAction(AbstractNodeKind kind, TargetNode target)
        {
            string targetName = target.Name;
            // The start check uses the current culture while the end check is ordinal, so both
            // must hold; e.g. "AdvancedQuery.X.EntityActions.GetEntity" matches for a kind whose
            // tag name is "AdvancedQuery".
            return targetName.StartsWith(kind.TagName)
                && EntityActionNames.Any(ea => targetName.EndsWith(ea, System.StringComparison.Ordinal));
        }
    }
}
