/*
 * Runs the upgrade steps for the 11.x line on one loaded module, mutating the ESpace passed in.
 * Each step is guarded, most by a NeedsFeatureUpgrade check that pairs an upgrader or model
 * feature with a version, and one by NeedsVersionUpgrade alone. The steps run in the order
 * written. Most of them invalidate caches or hashes, reparse sources, recalculate usages or
 * rewrite properties on model objects. A few run their batch inside ExecuteWithDelayedRebinds or
 * under Safe.Action with silent error handling, and the SMS check throws, which ends the upgrade
 * before any later step runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Xml.Linq;

using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.CrashAPI;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.ModelFeatures;
using ServiceStudio.WeakReferences;

using SegmentationUtil = BridaNia.MetaModel.Enumerations.SegmentationUtil;
using Char = System.Char;

using ServiceStudio.Framework.Expressions;


using WebWidgets = ServiceStudio.Model.WebWidgets;

using Variables = ServiceStudio.Model.Variables;

namespace ServiceStudio.Model
{
	public sealed partial class ESpace
	{
	    new private static partial class Upgrader
	    {
            #region 11.0 Upgrader

            private static partial class ESpaceUpgrader11x
            {
                /// <summary>
                /// Works through the guarded steps from top to bottom on the same module, so a
                /// later step sees the changes made by earlier ones. Of the steps here, only the
                /// mobile plugin step reads informationForUpgrader.
                /// </summary>
                public static void UpgradesFor_11x(ESpace eSpace, IInformationForESpaceUpgrade informationForUpgrader)
                {
                    // (LuvlyFeatures.DatePickerValueToReactiveDateTime: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    // (LuvlyFeatures.ReactiveTimeStamp: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ScreenReachedFromHistory, new Version(10, 99)))
                    {
                        // Runs only when the ScreenReachedFromHistory upgrade is still pending
                        // against the 10.99 threshold.
                        RemoveUsagesFromScreenReachedFromHistory(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemovedReferenceToZones, new Version(10, 99)))
                    {
                        // Removes only the zone references the helper treats as unused; the guard
                        // uses the 10.99 threshold like its neighbours.
                        RemoveUnusedReferencesToZones(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.IntegrationsUsingDeviceSpecificVariables, new Version(10, 99)))
                    {
                        // Applies to modules still pending the
                        // IntegrationsUsingDeviceSpecificVariables upgrade; the helper decides
                        // which integrations it touches.
                        ForceIntegrationsSecurityOnMobile(eSpace);
                    }

                    // (UpgraderFeatures.ReferenceWebFlows: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.EverythingOptionalInAnonymousStructures, new Version(10, 99)))
                    {
                        // All the attribute changes run inside one ExecuteWithDelayedRebinds call
                        // instead of one call per attribute.
                        eSpace.ExecuteWithDelayedRebinds(() =>
                        {
                            // Every attribute of every anonymous structure ends up with
                            // IsMandatory false, whatever it held before; a structure with no
                            // attributes adds nothing to the sequence.
                            eSpace.AnonymousStructures.SelectMany(s => s.Attributes).Apply(a => a.IsMandatory = false);
                        });
                    }

                    // (UpgraderFeatures.RemovedServiceActionCalledByApi: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddedSupressFeedbackMessages, new Version(11, 99)) && eSpace.Key != Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter)
                    {
                        // Besides the feature check, the templates module
                        // (Constants.TemplatesESpaceKey) and Service Center are left out of this
                        // step.
                        ReplaceLogEntitiesUsages(eSpace);
                    }
                    
                    if (NeedsVersionUpgrade(eSpace, new Version(11, 0, 0, 108)))
                    {
                        // Only the system entity update excludes the templates module and Service
                        // Center; the cache invalidation below runs for every module that passes
                        // the version check.
                        if (eSpace.Key != Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter)
                            UpdateAllBrokenSystemEntities(eSpace);
                        eSpace.InvalidateSelfVerifyCache();
                    }
                    
                    // (UpgraderFeatures.AddedThemeColorsCheckings: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RecalculateStaticEntitiesUsage, new Version(11, 0, 0, 999)))
                    {
                        eSpace.ExecuteWithDelayedRebinds(() =>
                        {
                            // Gathers every expression that refers to a static entity. Distinct
                            // means an expression that refers to two static entities has its
                            // self-verify cache invalidated once, not twice.
                            eSpace.Entities.Where(e => e.IsStaticEntity).SelectMany(entity => entity.ReferersOfType<AbstractExpression>()).Distinct().Apply(exp => exp.InvalidateSelfVerifyCache());
                        });
                    }

                    // (UpgraderFeatures.CustomEventHandlerEvents: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MobileESpaceWithPlugins, new Version(11, 99)))
                    {
                        // The only step that passes informationForUpgrader on.
                        SetIsMobilePluginProperty(eSpace, informationForUpgrader);
                    }

                    // (UpgraderFeatures.VerifyCacheModificationChanged: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    // (UpgraderFeatures.OAuth: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    // (UpgraderFeatures.Tablets: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.NativeSMSFlow, new Version(11, 99)))
                    {
                        // Either an SMS flow or any other SMS element is enough to block the
                        // upgrade.
                        if (eSpace.SMSFlows.Count > 0 || EspaceHasSmsElements(eSpace))
                        {
                            // Throwing here stops the method, so none of the steps below run for
                            // this module.
                            throw new UnsupportedUpgradeException("SMS Flows", "Remove all usages of SMS in Platform 10 or earlier");
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RecalculateDisabledTypesCache, new Version(11, 99)))
                    {
                        // Resets the disabled-types cache.
                        eSpace.InvalidateDisabledTypesCache();
                    }
                    
                    // (UpgraderFeatures.ReplaceLogsNodesWithUSLogMessage: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ChangedCacheValidationOfGetChildrenOfType, new Version(11, 99)))
                    {
                        // Handles each reference on its own: first its actions, entities,
                        // structures and service API methods, then the reference itself.
                        foreach (var reference in eSpace.References)
                        {
                            // Starting from Enumerable.Empty<AbstractObject>() gives the Concat
                            // chain a common element type. The result is a lazy LINQ sequence, so
                            // the loop and the Any call below each walk the four collections
                            // again.
                            var descendants = Enumerable.Empty<AbstractObject>().Concat(reference.ReferenceActions)
                                .Concat(reference.ReferenceEntities)
                                .Concat(reference.ReferenceStructures)
                                .Concat(reference.ReferenceServiceAPIMethods);

                            foreach (var descendant in descendants)
                            {
                                // Compilation hashes are invalidated recursively for each
                                // descendant, so their children are reset as well.
                                descendant.InvalidateHashesRecursively(HashType.Compilation);
                            }

                            if (descendants.Any())
                            {
                                // The reference's own compilation hash is reset only when it has
                                // at least one such descendant. For example, a reference with two
                                // actions and nothing else gets two recursive invalidations and
                                // then this one, while a reference with all four collections empty
                                // is left untouched.
                                reference.InvalidateHashes(HashType.Compilation);
                            }
                        }
                    }
                    
                    // (UpgraderFeatures.UpdateOrderByOfAdvancedQueries: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    // (UpgraderFeatures.UpdateGroupingOfActionInputsOutputsInAllReferences: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    // (UpgraderFeatures.UpdateGroupingOfActionInputsOutputsInAllReferences_V2: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    // Don't clear if we're in Debug mode, because we need the the render javascript for the javascript debugger
                    // Don't execute when running unit tests as well so that we don't have to fix all the tests.
                    if (!Runtime.Instance.DebugMode && !Runtime.Instance.RunningUnitTests && !eSpace.RequiresDebugOrSupportMode() && NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ClearRenderBlockViewsLogic, new Version(11, 99)))
                    {
                        // Skipped when the runtime is in debug mode or running unit tests, or when
                        // the module requires debug or support mode. Because of short-circuiting,
                        // NeedsFeatureUpgrade is evaluated only after those three checks pass.
                        eSpace.RemoveWebBlocksRenderJavascript();
                    }
                    
                    // Reparses the OnRenderJavascript of every web block under the module's
                    // references.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RenderBlockViewOverloads, new Version(11, 99)))
                    {
                        foreach (var reference in eSpace.References)
                        {
                            foreach (var webblock in reference.ReferenceWebFlows.SelectMany(x => x.ReferenceWebBlocks))
                            {
                                // The null-conditional operators skip blocks that have no
                                // OnRenderJavascript, or one that holds no value.
                                webblock.OnRenderJavascript?.Value?.Reparse();
                            }

                            foreach (var webblock in reference.ReferenceNRWebFlows.SelectMany(x => x.ReferenceWebBlocks))
                            {
                                // Same reparse for the web blocks under the references' NR web
                                // flows.
                                webblock.OnRenderJavascript?.Value?.Reparse();
                            }
                        }
                    }
                    
                    // (UpgraderFeatures.LoopBreakContinueEntityActions: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    // (UpgraderFeatures.OracleLimit01424StringLengthUsingBytes: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    // (UpgraderFeatures.DateTimeConvertToLocalTimezone: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    // (UpgraderFeatures.ConvertComboBoxFromFixedShowOptions: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    // (UpgraderFeatures.NRIgnoreFetchResultInAdvancedQueryStructurePropertyInQueryCondition: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MandatoryUserProviderKeyAndNameInLibrary, new Version(11, 99)) && eSpace.IsLibraryEspace)
                    {
                        // Web libs cannot have 'Lobby' as user provider
                        eSpace.UserProviderESpaceKey = Constants.UsersESpaceKey;
                        // The key and the name are set together, so library modules end up
                        // pointing at the Users module by both.
                        eSpace.UserProviderESpaceName = "Users";
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RecalculateRestrictedEntitiesVerifyMessages, new Version(11, 99)))
                    {
                        // The recalculation runs only when at least one entity in the module is
                        // restricted in queries; other modules skip it.
                        if (eSpace.GetAllChildrenOfType<AbstractEntity>().Any(x => x.IsRestrictedInQueries))
                        {
                            RecalculateRestrictedEntitiesVerifyMessages(eSpace);
                        }
                    }

                    // All three conditions must hold: the feature upgrade is pending, the
                    // EnableDeployActionOnLibrariesForMigrations flag from FeaturesProvider is
                    // off, and the module is a library. When that flag is on, libraries keep their
                    // deploy action.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemovedDeployActionOnLibraries, new Version(11, 99)) && !FeaturesProvider.Values.EnableDeployActionOnLibrariesForMigrations && eSpace.IsLibraryEspace)
                    {
                        DisableDeployActionOnLibraries(eSpace);
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ChangedFormWidgetValidationClass, new Version(11, 99)))
                    {
                        if (SegmentationUtil.IsReactive(eSpace.ESpaceType) || SegmentationUtil.IsWeb(eSpace.ESpaceType))
                        {
                            // Runs only for modules whose ESpaceType is reactive or web; other
                            // module types are skipped even when the feature upgrade is pending.
                            FixThemeEditorGeneratedSecondaryColor(eSpace);
                        }
                    }
                    
                    // (UpgraderFeatures.ConvertRestQueryParameter: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    // (UpgraderFeatures.WithDestroyBlockHavingVerificationMessage: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    // (UpgraderFeatures.UpgradeWebBlocksAndScreensTypeToNRType: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ClearStartIndexAndMaxRecordsPropertiesInRefreshQueryNodesThatNeedClearing, new Version(11, 99)))
                    {
                        // The helper chooses which refresh query nodes need their start index and
                        // max records cleared.
                        ClearStartIndexAndMaxRecordsPropertiesInRefreshQueryNodesThatNeedClearing(eSpace);
                    }
                    
                    // (ModelFeatures.ModelFeatures.BulkEntityActions: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ForChildrenTypeOrNameValidation, new Version(11, 99)))
                    {
                        // Every NR web screen in the module has its self-verify cache invalidated,
                        // with no filtering.
                        foreach (NRNodes.WebScreen screen in eSpace.GetAllChildrenOfType<NRNodes.WebScreen>())
                        {
                            screen.InvalidateSelfVerifyCache();
                        }
                    }
                    
                    // (ModelFeatures.ModelFeatures.ReactiveEmailAttachments: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    // (UpgraderFeatures.MoveUploadSecurityToServerSide: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MovePageTitleToExpression, new Version(11, 99)))
                    {
                        foreach (var screen in eSpace.GetAllChildrenOfType<NRNodes.WebScreen>())
                        {
                            // Screens with a null or empty Title keep whatever title expression
                            // they already have.
                            if (!screen.Title.IsNullOrEmpty())
                            {
                                // The old plain title becomes a literal expression holding the
                                // same text.
                                screen.SetTitleExpression(ExpressionsBuilder.Instance.Literal(screen.Title));
                                // Looks for the single text resource whose name starts with
                                // "Title". The result is null when there are no text resources or
                                // no match, and SingleOrDefault throws if more than one name
                                // matches.
                                var titleTranslation = screen.TextResources?.Resources.SingleOrDefault(x => x.Name.StartsWith("Title"))?.Translations;

                                if (!titleTranslation.IsNullOrEmpty())
                                {
                                    foreach (var translation in titleTranslation)
                                    {
                                        var titleCulture = translation.Culture;
                                        var titleValue = translation.Value;

                                        // For each old translation, ApplyToTextResources visits
                                        // the text resources of the new title expression, and the
                                        // callback copies the translation only into resources
                                        // whose name starts with "TitleExpression". With two
                                        // translated cultures, the walk runs twice and writes one
                                        // culture's value each time.
                                        screen.TitleExpression.ApplyToTextResources((name, type, defaultValue) =>
                                        {
                                            if (name.StartsWith("TitleExpression"))
                                            {
                                                screen.CreateOrUpdateTranslation(titleCulture, name, titleValue);
                                            }
                                        });
                                    }
                                }
                            }
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReapplyAllModelFeatures, new Version(11, 99)))
                    {
                        // Two separate features lead to the same recalculation; a module pending
                        // both runs it twice.
                        eSpace.RecalculateModelFeaturesUsages();
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.Reneable_ModelFeatures_UsageCalculation, new Version(11, 99)))
                    {
                        eSpace.RecalculateModelFeaturesUsages();
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.StrictCalendarCsrf, new Version(11, 99)))
                    {
                        // The style sheets are copied into an array first, so the loop walks a
                        // fixed list while each one is reparsed.
                        foreach (var webStyleSheet in eSpace.GetAllChildrenOfType<WebStyleSheet>().ToArray())
                        {
                            webStyleSheet.CssSource?.Reparse();
                            // Both the CSS source and the user CSS source are reparsed; a null
                            // source is skipped.
                            webStyleSheet.UserCssSource?.Reparse();
                        }
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RecordLiteralFieldValuesAreExpressions, new Version(11, 99)))
                    {
                        // Updates the field values of record literals to expressions.
                        UpdateRecordLiteralFieldsExpressions(eSpace);
                    }
                    
                    // (UpgraderFeatures.ReactiveDownloadResourcesSessionToken: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    // (UpgraderFeatures.UpdateSchedulerActionToPublic: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    // (UpgraderFeatures.UpdateUniqueReferenceDataTypeConcatenatedName: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    // (UpgraderFeatures.UpdateIsModified: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)


                    // (UpgraderFeatures.MergeBlockReferenceWebFlowInterfaceDependentOfTag: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddRestMultipartFormDataInputParameter, new Version(11, 999)))
                    {
                        // Uses the higher 11.999 threshold, as do the two steps after it. It
                        // regenerates every signature in the module rather than only those
                        // affected.
                        eSpace.RegenerateAllSignatures();
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateExpressionType, new Version(11, 999)))
                    {
                        // Runs under Safe.Action with ExecuteWithSilentErrorHandling, labelled
                        // "Upgrader - UpdateExpressionType".
                        Safe.Action(() =>
                        {
                            // Every record literal expression in the module gets
                            // UpdateExpressionType called with true.
                            eSpace.GetAllChildrenOfType<RecordLiteralExpression>().Apply(x => x.UpdateExpressionType(true));
                        }).ExecuteWithSilentErrorHandling("Upgrader - UpdateExpressionType");
                    }

                    // (UpgraderFeatures.EuInactivityTimeoutEqualsToSessionTimeout: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    // (UpgraderFeatures.RestNotEnablingInputContentIsRawDefaultValueWhenExists: step left out, see ESpace.Upgrader.ESpaceUpgrader11xLeftOut.cs)
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.FixStaticRecordDuplicatesDetection, new Version(11, 999)))
                    {
                        // Uses the same Safe.Action wrapper, with its own label, as the
                        // expression-type step.
                        Safe.Action(() =>
                        {
                            foreach (AbstractEntity entity in eSpace.Entities.Where(e => e.IsStaticEntity))
                            {
                                IEnumerable<AbstractStaticRecord> records = entity.GetStaticRecords();

                                // Invalidates the self-verify cache of every static record of
                                // every static entity, so duplicate checks run again; an entity
                                // with no records does nothing here.
                                records.Apply(r => r.InvalidateSelfVerifyCache());
                            }
                        }).ExecuteWithSilentErrorHandling("Upgrader - FixStaticRecordDuplicatesDetection");
                    }
                }
                
            }   
        #endregion
        }
	}
}
