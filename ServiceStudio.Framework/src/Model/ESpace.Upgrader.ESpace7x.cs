/*
 * Upgrades an eSpace model saved by an older version by running a chain of version-gated steps
 * from UpgradesFor_7x. Each block runs only when NeedsVersionUpgrade reports the eSpace predates
 * that block's version. The blocks run in ascending version order, so later steps see the results
 * of earlier ones. The steps edit the eSpace in place: they drop the TenantDeploy action, reshape
 * the EspaceInvalidateCache reference action, normalize entity multitenancy flags, rewrite
 * Site.TenantName expressions, refresh legacy widget references and regenerate signatures. Several
 * steps skip the Templates and Service Center eSpaces.
 */
using System;
using System.Text.RegularExpressions;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands.LegacyIntelliWarp;

using OM = BridaNia.Model.Implementation;
using OMCommon = BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Nodes;
using System.Linq;

namespace ServiceStudio.Model
{
    /// <summary>
    /// ESpace: Contains properties and methods that are needed in order to upgrade the broken functionalities later discovered.
    /// </summary>
    public sealed partial class ESpace
    {
        private static partial class Upgrader
        {
            private static partial class ESpaceUpgrader7x
            {
                static public void UpgradesFor_7x(ESpace eSpace)
                {
                    if (NeedsVersionUpgrade(eSpace, new Version(6, 9, 10, 0)))
                    {
                        AbstractObject tenantDeployAction;
                        // Outside Service Center, TenantDeploy exists as a reference action under
                        // ServiceCenterReference and is matched by OriginalKey. Inside Service
                        // Center it is one of the eSpace's own user actions and is matched by Key.
                        if(!eSpace.IsServiceCenter)
                        {
                            tenantDeployAction = eSpace.ServiceCenterReference.GetAllChildrenOfType<AbstractReferenceAction>()
                                .FirstOrDefault(action => action.OriginalKey == OM.FixedKeys.TenantDeploy);
                        } else
                        {
                            tenantDeployAction = eSpace.UserActions.FirstOrDefault(action => action.Key == OM.FixedKeys.TenantDeploy);
                        }
                        if(tenantDeployAction != null)
                        {
                            // Execute actions that call TenantDeploy are deleted before the action
                            // itself. ToArray snapshots the referers first, so the deletions do
                            // not change the sequence being walked.
                            tenantDeployAction.ReferersOfType<global::ServiceStudio.Model.Nodes.AbstractExecuteAction>().ToArray().Apply(executeAction => executeAction.Delete());
                            tenantDeployAction.Delete();
                        }
                        // All three elements must exist before the action is reshaped, because the
                        // new parameter types come from the eSpace and tenant entities' identifier
                        // types.
                        if(eSpace.Key != OMCommon.Constants.ServiceCenterESpaceKey)
                        {
                            AbstractReferenceAction environmentAction = eSpace.ServiceCenterReference.GetAllChildrenOfType<AbstractReferenceAction>()
                                .FirstOrDefault(action => action.OriginalKey == OM.FixedKeys.EspaceInvalidateCache);
                            ReferenceEntity espaceEntity = eSpace.ServiceCenterReference.ReferenceEntities
                                .FirstOrDefault(entity => entity.OriginalKey == OM.FixedKeys.Espace);
                            ReferenceEntity tenantEntity = eSpace.ServiceCenterReference.ReferenceEntities
                                .FirstOrDefault(entity => entity.OriginalKey == OM.FixedKeys.Tenant);
                            if(environmentAction != null
                                && espaceEntity != null
                                && tenantEntity != null)
                            {
                                environmentAction.SetName("EspaceInvalidateCache");
                                environmentAction.Description =
                                    "Invalidates eSpace�s specific caches across all Front-end servers and consumer eSpaces. Limit the invalidation to a single tenant by setting the tenant identifier.";
                                environmentAction.OriginalName = "EspaceInvalidateCache";

                                // The parameter is found by OriginalKey, so it still matches if it
                                // was renamed earlier.
                                Variables.ReferenceGenericInputParameter invalidateEspaceIds = environmentAction == null ?
                                    null :
                                    environmentAction.InputParameters.FirstOrDefault(param => param.OriginalKey == OM.FixedKeys.EspaceInvalidateCache_EspaceId);

                                // A missing parameter is created only while the eSpace is loading
                                // or when it is a registered instance. Otherwise it stays null and
                                // the block that sets its properties is skipped.
                                if(invalidateEspaceIds == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                                {
                                    invalidateEspaceIds = new Variables.ReferenceGenericInputParameter(environmentAction, "EspaceId", OM.FixedKeys.EspaceInvalidateCache_EspaceId);
                                }

                                if(invalidateEspaceIds != null)
                                {
                                    invalidateEspaceIds.SetName("EspaceId");
                                    invalidateEspaceIds.Description = "Identifier of the eSpace to invalidate. If not specificed, the identifier of caller eSpace is used. ";
                                    invalidateEspaceIds.Type = espaceEntity.IdentifierType;
                                    invalidateEspaceIds.IsMandatory = false;
                                    // Index 0 here and Index 1 for TenantId put EspaceId first in
                                    // the parameter order. Both parameters are optional.
                                    invalidateEspaceIds.Index = 0;
                                }

                                Variables.ReferenceGenericInputParameter tenantId = environmentAction == null ?
                                    null :
                                    environmentAction.InputParameters.FirstOrDefault(param => param.OriginalKey == OM.FixedKeys.EspaceInvalidateCache_TenantId);

                                if(tenantId == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                                {
                                    tenantId = new Variables.ReferenceGenericInputParameter(environmentAction, "TenantId", OM.FixedKeys.EspaceInvalidateCache_TenantId);
                                }

                                if(tenantId != null)
                                {
                                    tenantId.SetName("TenantId");
                                    tenantId.Description = "Optional tenant identifier to limit the cache invalidation to a specific tenant.";
                                    tenantId.Type = tenantEntity.IdentifierType;
                                    tenantId.IsMandatory = false;
                                    tenantId.Index = 1;
                                }
                            }
                        }
                        // Multitenancy flags are normalized in three passes, and their order
                        // matters. First, entities set to Yes get their verification cache
                        // cleared. Next, Inherited becomes No. Last, non-static entities whose
                        // flag equals the eSpace's own setting become Inherited. Example: in a
                        // non-multitenant eSpace, Inherited becomes No and then Inherited again.
                        // In a multitenant eSpace, Inherited becomes No and stays No, while Yes
                        // becomes Inherited.
                        eSpace.GetAllChildrenOfType<AbstractEntity>().Where(ent => ent.IsMultitenant == OM.Enumerations.BooleanWithInheritance.Yes).ToArray()
                            .Apply(ent => ent.InvalidateSelfVerifyCache());
                        eSpace.GetAllChildrenOfType<AbstractEntity>().Where(ent => ent.IsMultitenant == OM.Enumerations.BooleanWithInheritance.Inherited).ToArray()
                            .Apply(ent => ent.IsMultitenant = OM.Enumerations.BooleanWithInheritance.No);
                        // Because && binds tighter than ||, this reads as (eSpace multitenant and
                        // flag Yes) or (eSpace not multitenant and flag No).
                        eSpace.GetAllChildrenOfType<Entity>().Where(ent => !ent.IsStaticEntity).Where(ent => eSpace.IsMultitenant
                                && ent.IsMultitenant == OM.Enumerations.BooleanWithInheritance.Yes
                                || !eSpace.IsMultitenant
                                && ent.IsMultitenant == OM.Enumerations.BooleanWithInheritance.No).ToArray().Apply(ent => ent.IsMultitenant = OM.Enumerations.BooleanWithInheritance.Inherited);
                        // The flag and parameter changes above alter the eSpace's signatures, so
                        // the signatures are marked for regeneration.
                        eSpace.oml.SetNeedsSignatureRegeneration();

                        if(eSpace.Key != OMCommon.Constants.TemplatesESpaceKey
                            && !eSpace.IsServiceCenter)
                        {
                            UpdateAllBrokenSystemEntities(eSpace);
                        }

                        // Every query record's self-verification cache is also cleared once the
                        // entity changes above are done.
                        eSpace.GetAllChildrenOfType<AbstractQueryRecord>().Apply(qr => qr.InvalidateSelfVerifyCache());

                        if(!eSpace.IsServiceCenter
                            && eSpace.Key != OMCommon.Constants.TemplatesESpaceKey
                            && !eSpace.IsMultitenant)
                        {
                            Variables.SiteProperty tenantNameSiteProperty = eSpace.SiteProperties
                                .FirstOrDefault(prop => prop.Key == OM.FixedKeys.Site_TenantName);
                            if(tenantNameSiteProperty != null)
                            {
                                // The lookarounds reject a match when a word character or a double
                                // quote is directly before or after it. Example: "Site.TenantName
                                // + x" becomes "GetEntryEspaceName() + x", while
                                // "Site.TenantNameX" is left unchanged.
                                Regex siteTenantNameExpression = new Regex(@"(?<![\w\""])Site.TenantName(?![\w\""])");
                                // This runs only for non-multitenant eSpaces. Each parsed
                                // expression that refers to the property is rewritten by setting
                                // new text on its parent's associated property. The referers are
                                // snapshotted first because SetExpression replaces them.
                                tenantNameSiteProperty.Referers.OfType<ParsedExpression>().ToArray().Apply(
                                    expr => AbstractExpression.SetExpression(expr.GetParent(), expr.AssociatedProperty,
                                        siteTenantNameExpression.Replace(expr.GetText(), "GetEntryEspaceName()"))
                                );
                            }
                        }

                    }
                    // The legacy RecentItems widget reference is refreshed, except in the
                    // Templates and Service Center eSpaces.
                    if(NeedsVersionUpgrade(eSpace, new Version(6, 9, 10, 6)) && eSpace.Key != OMCommon.Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter)
                    {
                        var intelliWarpProvider = new RichWidgetsNoGridIntelliWarpProvider(eSpace);
                        intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.RecentItems);
                    }

                    // The signature hashes of all reference elements are rebuilt for eSpaces older
                    // than 6.9.10.13.
                    if(NeedsVersionUpgrade(eSpace, new Version(6, 9, 10, 13)))
                    {
                        eSpace.RegenerateAllReferenceElementsSignatureHashes();
                    }

                    if(NeedsVersionUpgrade(eSpace, new Version(6, 9, 10, 30)) && eSpace.Key != OMCommon.Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter)
                    {
                        var intelliWarpProvider = new RichWidgetsNoGridIntelliWarpProvider(eSpace);
                        intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.PopupEditor);
                        intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.InputCalendar);
                    }

                    if (NeedsVersionUpgrade(eSpace, new Version(7, 0, 0, 8)))
                    {
                        // Only in the Enterprise Manager eSpace are User_Role and Persistent_Login
                        // set to hide the tenant identifier. They are matched by name, ignoring
                        // case, and a missing entity is skipped.
                        if(eSpace.Key == OMCommon.Constants.EnterpriseManagerESpaceKey)
                        {
                            ReferenceEntity userRoleEntity = eSpace.ServiceCenterReference.ReferenceEntities
                               .FirstOrDefault(ent => ent.Name.Equals("User_Role", StringComparison.InvariantCultureIgnoreCase));
                            if (userRoleEntity != null)
                            {
                                userRoleEntity.ShowTenantIdentifier = false;
                            }
                            ReferenceEntity persistentLoginEntity = eSpace.ServiceCenterReference.ReferenceEntities
                                .FirstOrDefault(ent => ent.Name.Equals("Persistent_Login", StringComparison.InvariantCultureIgnoreCase));
                            if (persistentLoginEntity != null)
                            {
                                persistentLoginEntity.ShowTenantIdentifier = false;
                            }
                        }
                        UpgradeEspaceSetDeleteRuleToIgnoreOnExternalEntities(eSpace);
                    }

                    if(NeedsVersionUpgrade(eSpace, new Version(7, 0, 0, 11)) && eSpace.Key != OMCommon.Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter)
                    {
                        UpdateAllBrokenSystemEntities(eSpace);
                    }
                }
            }
        }
    }
}
