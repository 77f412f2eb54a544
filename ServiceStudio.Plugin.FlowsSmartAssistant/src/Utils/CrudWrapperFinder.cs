#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using BridaNia.RuntimeCommon;
using System.Text.RegularExpressions;
#endregion

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Utils
{
    internal static class CrudWrapperFinder
    {
        /// <summary>
        /// Each entry holds two name patterns, one with the entity before the verb and one after,
        /// and "{0}" is filled with the entity pattern. The lookarounds keep the three write
        /// actions apart: CREATE is rejected when followed by UPDATE or ORUPDATE, and UPDATE is
        /// rejected when preceded by CREATE or OR. So "CUSTOMER_CREATEORUPDATE" matches only the
        /// upsert entry.
        /// </summary>
        private static readonly Dictionary<string, string[]> CrudRegExPatterns = new()
            {
                ["EntityActions.CreateOrUpdateEntity"] = new[] { ".*{0}_?(CREATEORUPDATE|CREATEUPDATE|UPSERT).*", ".*(CREATEORUPDATE|CREATEUPDATE|UPSERT)_?{0}.*" },
                ["EntityActions.CreateEntity"] = new[] { ".*{0}_?CREATE(?!(OR)?UPDATE).*", ".*CREATE(?!(OR)?UPDATE)_?{0}.*" },
                ["EntityActions.UpdateEntity"] = new[] { ".*{0}_?(?<!CREATE)(?<!OR)UPDATE.*", ".*(?<!CREATE)(?<!OR)UPDATE_?{0}.*" },
                ["EntityActions.DeleteEntity"] = new[] { ".*{0}_?DELETE.*", ".*DELETE_?{0}.*" },
            };

        // Guess the CRUD Action needed based on the name (Module_Entity_Action or Module_ActionEntity)
        // If there are several actions only with the entity in the name, we check the parameters
        // If there are several actions that match the pattern, we check the parameters
        // If there are several actions that match the pattern and have the same parameters, we don't use any and leave the Call Unknown Action
        public static IExecuteActionTarget GetSingleEntityActionWrapper(ESpace module, AbstractEntity entity, string entityAction, bool isUnique = true)
        {
            // The keys of CrudRegExPatterns carry this prefix, so an unknown action name finds no
            // entry and gives null.
            entityAction = "EntityActions." + entityAction;

            if (!CrudRegExPatterns.TryGetValue(entityAction, out var entityActionPatterns))
            {
                return null;
            }

            var forClientSide = entity.IsClientEntity;
            IExecuteActionTarget locatedCrudAction = null;
            var relatedEntitiesRegExPattern = GetCrudRegExEntityPattern(entity, module.Entities);
            // The patterns are built lazily and are rebuilt for each reference, because that
            // reference's entities decide which similar names are excluded.
            var entityActionCrudPatterns = entityActionPatterns.Select(pt => pt.F(relatedEntitiesRegExPattern));

            // Action to search in the local module
            foreach (var action in GetLocalUserActions(module, forClientSide))
            {
                if (!IsCrudWrapper(action, entity, entityAction, entityActionCrudPatterns)) continue;

                // With isUnique false, the first match wins, and local actions are searched before
                // references.
                if (!isUnique) return action;
                // A second match makes the choice ambiguous, so null is returned and no match
                // found later is used.
                if (locatedCrudAction != null) return null;

                locatedCrudAction = action;
            }

            // Actions to search for references
            var referencesList = module.References.Where(r => !IsSystemModule(r));

            foreach (var reference in referencesList)
            {
                // Names are checked against the reference's own entity list, because the
                // misleading names differ from module to module.
                relatedEntitiesRegExPattern = GetCrudRegExEntityPattern(entity, reference.ReferenceEntities);
                entityActionCrudPatterns = entityActionPatterns.Select(pt => pt.F(relatedEntitiesRegExPattern));

                foreach (var action in GetReferenceUserActions(reference, forClientSide))
                {
                    if (!IsCrudWrapper(action, entity, entityAction, entityActionCrudPatterns)) continue;

                    if (!isUnique) return action;
                    if (locatedCrudAction != null) return null;

                    locatedCrudAction = action;
                }

                // Service API methods are searched whatever forClientSide is.
                foreach (var action in reference.ReferenceServiceAPIMethods)
                {
                    if (!IsCrudWrapper(action, entity, entityAction, entityActionCrudPatterns)) continue;

                    if (!isUnique) return action;
                    if (locatedCrudAction != null) return null;

                    locatedCrudAction = action;
                }
            }

            return locatedCrudAction;
        }

        // The action is a Crud Wrapper if any of the name matches one of the patterns and it has the necessary parameters.
        private static bool IsCrudWrapper(IExecuteActionTarget action, AbstractEntity entity, string entityAction, IEnumerable<string> entityActionCrudPatterns)
        {
            bool IsValidName(string actName, IEnumerable<string> patterns) => patterns.Any(p => Regex.Match(actName, p, RegexOptions.Compiled).Success);

            // The patterns are written in upper case, so the action name is upper-cased before
            // matching.
            if (!IsValidName(action.Object.Name.ToUpperInvariant(), entityActionCrudPatterns)) return false;

            switch (entityAction)
            {
                case "EntityActions.CreateOrUpdateEntity":
                    // An upsert passes if it has an entity or identifier input, or, failing that,
                    // such an output.
                    if (!HasEntityTypeInputParameters(action, entity)) return HasEntityTypeOutputParameters(action, entity);
                    break;

                case "EntityActions.CreateEntity":
                    return HasEntityTypeOutputParameters(action, entity);

                case "EntityActions.UpdateEntity":
                case "EntityActions.DeleteEntity":
                    return HasEntityTypeInputParameters(action, entity);

                default:
                    return false;
            }

            return true;
        }

        // The list of entities is needed to remove names that follow the pattern (in order to avoid detecting misleading actions)
        private static string GetCrudRegExEntityPattern(AbstractEntity entity, IEnumerable<AbstractEntity> entities)
        {
            var entityName = entity.Name.ToUpperInvariant();

            var misleadingEntities = entities
                .Where(e => e != entity && e.Name.Contains(entity.Name, StringComparison.OrdinalIgnoreCase))
                .Select(e => e.Name.ToUpperInvariant());

            if (!misleadingEntities.Any()) return entityName;

            // A negative lookahead stops the match from starting at a longer entity name. For
            // example, with entity "Order" and the module also holding "OrderLine", the pattern is
            // "(?!ORDERLINE)ORDER", so "ORDERLINE_CREATE" is not taken as a create for Order.
            return $"(?!{string.Join("|", misleadingEntities)}){entityName}";
        }

        private static bool HasEntityTypeOutputParameters(IExecuteActionTarget action, AbstractEntity entity) => action.OutputParameters.Any(o => IsEntityOrEntityIdentifierType(o.VariableType, entity));

        private static bool HasEntityTypeInputParameters(IExecuteActionTarget action, AbstractEntity entity) => action.InputParameters.Any(i => IsEntityOrEntityIdentifierType(i.VariableType, entity));

        // Entity parameters can be either the entity itsef or the entities idenfitier or an anonymous structure with only an entity or identifier attribute.
        private static bool IsEntityOrEntityIdentifierType(AbstractType type, AbstractEntity entity) => type is AnonymousStructure anonStruct
            ? anonStruct.Attributes.FirstIfSingleOrDefault()?.AttributeType == entity || anonStruct.Attributes.FirstIfSingleOrDefault()?.AttributeType == entity.IdentifierType
            : type == entity || type == entity.IdentifierType;

        private static IEnumerable<IExecuteActionTarget> GetLocalUserActions(ESpace eSpace, bool forClientSide) => forClientSide ? eSpace.ClientActionFlows : eSpace.UserActions.Cast<IExecuteActionTarget>();

        private static IEnumerable<IExecuteActionTarget> GetReferenceUserActions(Reference reference, bool forClientSide) => forClientSide ? reference.ReferenceClientActions : reference.ReferenceActions.Cast<IExecuteActionTarget>();

        /// <summary>
        /// Protected modules and extensions are skipped so that platform actions are never picked
        /// as wrappers.
        /// </summary>
        private static bool IsSystemModule(Reference reference) => BridaNia.RuntimeCommon.Constants.IsProtectedModule(reference.ReferenceKey) || BridaNia.RuntimeCommon.Constants.IsProtectedExtension(reference.ReferenceKey);
    }
}
