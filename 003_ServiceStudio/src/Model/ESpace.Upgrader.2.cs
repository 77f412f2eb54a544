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
                /// Applies every version 11 migration to one module, each in its own guarded block.
                /// Each block runs only when NeedsFeatureUpgrade or NeedsVersionUpgrade says the
                /// module still lacks that step, so a module already past a step is left alone for
                /// it. The blocks run top to bottom, and some later steps act on state that earlier
                /// ones changed.
                /// </summary>
                public static void UpgradesFor_11x(ESpace eSpace, IInformationForESpaceUpgrade informationForUpgrader)
                {
                    // Only the calendar date change, date time change and time change client
                    // action flows get the reactive date time input type. Other client action
                    // flows keep their input type.
                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.DatePickerValueToReactiveDateTime, new Version(10, 99)))
                    {
                        eSpace.GetAllChildrenOfType<NRFlows.AbstractClientActionFlow>().Where(flow => { return flow is NRFlows.OnCalendarDateChange || flow is NRFlows.OnDateTimeChange || flow is NRFlows.OnTimeChange; }).Apply(flow => flow.ChangeInputTypeToReactiveDateTime());
                    }

                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.ReactiveTimeStamp, new Version(10, 99)))
                    {
                        // Picks a data set when its main entity is the Timestamp entity, or when
                        // any filter's left-hand expression contains an expression whose type is a
                        // timestamp. Data sets with a null filter still pass when their main
                        // entity matches.
                        eSpace.GetAllChildrenOfType<global::ServiceStudio.Model.Nodes.AbstractDataSet>().Where(ds => { return ds.MainEntity?.Value is Entities.Timestamp || ds.Filter?.Filters.Apply(filter => filter.LHSExpression.FindOccurrences(expression => expression.ExpressionType != null && expression.ExpressionType.IsTimestamp)).Count() > 0; }).Apply(ds => ds.UpgradeToReactiveTimeStamp());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ScreenReachedFromHistory, new Version(10, 99)))
                    {
                        RemoveUsagesFromScreenReachedFromHistory(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemovedReferenceToZones, new Version(10, 99)))
                    {
                        RemoveUnusedReferencesToZones(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.IntegrationsUsingDeviceSpecificVariables, new Version(10, 99)))
                    {
                        ForceIntegrationsSecurityOnMobile(eSpace);
                    }

                    // Reference web blocks come from other modules, so their primitive type keys
                    // and names are rewritten in place for every reference.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReferenceWebFlows, new Version(10, 99)))
                    {
                        foreach (var reference in eSpace.References)
                        {
                            reference.ReferenceWebFlows.SelectMany(x => x.ReferenceWebBlocks).Apply(webBlock => { webBlock.AllLocalVariables.Apply(x => x.UpgradePrimitiveTypeKeyAndName()); webBlock.InboundParameters.Apply(x => x.UpgradePrimitiveTypeKeyAndName()); });
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.EverythingOptionalInAnonymousStructures, new Version(10, 99)))
                    {
                        // Rebinds are delayed until every attribute has been changed. Without
                        // this, each change to IsMandatory could set off a rebind against
                        // half-upgraded structures.
                        eSpace.ExecuteWithDelayedRebinds(() =>
                        {
                            eSpace.AnonymousStructures.SelectMany(s => s.Attributes).Apply(a => a.IsMandatory = false);
                        });
                    }

                    // This block and the ones after it are checked against 11.99, while the
                    // earlier blocks use 10.99.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemovedServiceActionCalledByApi, new Version(11, 99)))
                    {
                        eSpace.ServiceAPIMethods.Apply(x => x.UpdateProcessFlow());
                    }

                    // Both this log entity migration and the broken system entity update below
                    // skip the templates module and Service Center.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddedSupressFeedbackMessages, new Version(11, 99)) && eSpace.Key != Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter)
                    {
                        ReplaceLogEntitiesUsages(eSpace);
                    }
                    
                    // Tied to a build number rather than a feature flag. The self-verify cache is
                    // invalidated even for templates and Service Center, so the next verification
                    // sees any entities rebuilt above.
                    if (NeedsVersionUpgrade(eSpace, new Version(11, 0, 0, 108)))
                    {
                        if (eSpace.Key != Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter)
                            UpdateAllBrokenSystemEntities(eSpace);
                        eSpace.InvalidateSelfVerifyCache();
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddedThemeColorsCheckings, new Version(11, 0, 0, 999)))
                    {
                        // This is checked before any widget is touched, so the same answer drives
                        // both the widget step and the theme step below.
                        var needsClearCustomStyles = NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddedThemeClearCustomStyleProperties, new Version(11, 0, 0, 999));
                        eSpace.GetAllChildrenOfType<AbstractWidget>().Where(x => x.SectionIsNeedsVar).Apply(w => UpgradeWidgetLayoutProperties(w, needsClearCustomStyles));
                        // Custom style divisions are cleared only after the widgets are upgraded,
                        // and only when the clear-custom-style feature was still needed.
                        if (needsClearCustomStyles) eSpace.AllThemes.Select(x => x.CustomStyles).Apply(x => x.ClearWebStyleDivisions());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RecalculateStaticEntitiesUsage, new Version(11, 0, 0, 999)))
                    {
                        eSpace.ExecuteWithDelayedRebinds(() =>
                        {
                            // Distinct is used because one expression can refer to several static
                            // entities and would otherwise be invalidated more than once. Rebinds
                            // are held until the whole pass is done.
                            eSpace.Entities.Where(e => e.IsStaticEntity).SelectMany(entity => entity.ReferersOfType<AbstractExpression>()).Distinct().Apply(exp => exp.InvalidateSelfVerifyCache());
                        });
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.CustomEventHandlerEvents, new Version(11, 99)))
                    {
                        // Custom event handlers become local. The obsolete propagate-to-client
                        // flag is switched off for every extended event.
                        eSpace.GetAllChildrenOfType<CustomEventHandler>().Apply(x => x.EventType = EventHandlerTypeEnum.Local);
                        eSpace.GetAllChildrenOfType<ExtendedEvent>().Apply(x => x.ObsoletePropagateToClient = false);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MobileESpaceWithPlugins, new Version(11, 99)))
                    {
                        SetIsMobilePluginProperty(eSpace, informationForUpgrader);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.VerifyCacheModificationChanged, new Version(11, 99)))
                    {
                        // Only caches whose stored modification hash differs from the module's
                        // current hash are invalidated. Caches that match are kept.
                        eSpace.AllVerifyCaches.Where(c => c.ModificationHash != eSpace.GetModificationHash()).Apply(c => c.Invalidate(eSpace));
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.OAuth, new Version(11, 99)))
                    {
                        eSpace.GetAllChildrenOfType<AbstractType>().Apply(x => x.CheckOAuthTypes());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.Tablets, new Version(11, 99)))
                    {
                        // Only composite references have their structure and entity signature
                        // hashes regenerated.
                        foreach (var reference in eSpace.References.Where(x => x.IsCompositeRef))
                        {
                            foreach (var item in reference.ReferenceStructures)
                            {
                                eSpace.RegenerateReferenceElementSignatureHash(item);
                            }

                            foreach (var item in reference.ReferenceEntities)
                            {
                                eSpace.RegenerateReferenceElementSignatureHash(item);
                            }
                        }
                    }

                    // The upgrade stops here with an exception when any SMS flow or SMS element is
                    // left. No later migration runs on such a module.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.NativeSMSFlow, new Version(11, 99)))
                    {
                        if (eSpace.SMSFlows.Count > 0 || EspaceHasSmsElements(eSpace))
                        {
                            throw new UnsupportedUpgradeException("SMS Flows", "Remove all usages of SMS in Platform 10 or earlier");
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RecalculateDisabledTypesCache, new Version(11, 99)))
                    {
                        eSpace.InvalidateDisabledTypesCache();
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReplaceLogsNodesWithUSLogMessage, new Version(11, 99)))
                    {
                        eSpace.Entities.Apply(UpgradeEntityLogNodes);
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ChangedCacheValidationOfGetChildrenOfType, new Version(11, 99)))
                    {
                        foreach (var reference in eSpace.References)
                        {
                            // The four reference collections are chained into one sequence that is
                            // not materialized. It is enumerated once by the loop and again by
                            // Any.
                            var descendants = Enumerable.Empty<AbstractObject>().Concat(reference.ReferenceActions)
                                .Concat(reference.ReferenceEntities)
                                .Concat(reference.ReferenceStructures)
                                .Concat(reference.ReferenceServiceAPIMethods);

                            foreach (var descendant in descendants)
                            {
                                descendant.InvalidateHashesRecursively(HashType.Compilation);
                            }

                            // The reference's own compilation hash is invalidated only when it has
                            // at least one descendant. An empty reference keeps its hash.
                            if (descendants.Any())
                            {
                                reference.InvalidateHashes(HashType.Compilation);
                            }
                        }
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateOrderByOfAdvancedQueries, new Version(11, 99)))
                    {
                        eSpace.GetAllChildrenOfType<Nodes.AdvancedQuery>().Apply(x => x.UpdateOrderBy());
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateGroupingOfActionInputsOutputsInAllReferences, new Version(11, 99)))
                    {
                        // The same regrouping runs again under the _V2 feature, so a module that
                        // missed either flag still gets regrouped.
                        eSpace.References.Where(x => x.IsCompositeRef && (x.ReferenceInputs.Count > 0 || x.ReferenceOutputs.Count > 0)).SelectMany(x => x.ReferenceActions).Apply(x => x.UpdateGroupingOfInputsOutputs());
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateGroupingOfActionInputsOutputsInAllReferences_V2, new Version(11, 99)))
                    {
                        eSpace.References.Where(x => x.IsCompositeRef && (x.ReferenceInputs.Count > 0 || x.ReferenceOutputs.Count > 0)).SelectMany(x => x.ReferenceActions).Apply(x => x.UpdateGroupingOfInputsOutputs());
                    }
                    
                    // Don't clear if we're in Debug mode, because we need the the render javascript for the javascript debugger
                    // Don't execute when running unit tests as well so that we don't have to fix all the tests.
                    if (!Runtime.Instance.DebugMode && !Runtime.Instance.RunningUnitTests && !eSpace.RequiresDebugOrSupportMode() && NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ClearRenderBlockViewsLogic, new Version(11, 99)))
                    {
                        // Render block JavaScript is kept in debug mode, under unit tests, and for
                        // modules that need debug or support mode. The flag check comes last, so
                        // it is evaluated only when none of those apply.
                        eSpace.RemoveWebBlocksRenderJavascript();
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RenderBlockViewOverloads, new Version(11, 99)))
                    {
                        foreach (var reference in eSpace.References)
                        {
                            foreach (var webblock in reference.ReferenceWebFlows.SelectMany(x => x.ReferenceWebBlocks))
                            {
                                // Web blocks in both the classic and the NR web flows of every
                                // reference are reparsed. A block with no render JavaScript is
                                // skipped.
                                webblock.OnRenderJavascript?.Value?.Reparse();
                            }

                            foreach (var webblock in reference.ReferenceNRWebFlows.SelectMany(x => x.ReferenceWebBlocks))
                            {
                                webblock.OnRenderJavascript?.Value?.Reparse();
                            }
                        }
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.LoopBreakContinueEntityActions, new Version(11, 99)))
                    {
                        eSpace.Entities.SelectMany(x => x.EntityActions).Apply(x => x.DesignFlowWithBreakAndContinue.InvalidateHashesRecursively(HashType.Compilation));
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.OracleLimit01424StringLengthUsingBytes, new Version(11, 99)))
                    {
                        // A full verify is forced when any cache has no checkings or
                        // inconsistents, or already asks for a full verify.
                        if (eSpace.AllVerifyCaches.Any(c => !c.HasCheckingOrInconsistents || c.NeedsFullVerify))
                        {
                            eSpace.Oml.SetNeedsFullVerify();
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.DateTimeConvertToLocalTimezone, new Version(11, 99))) 
                    {
                        eSpace.GetAllChildrenOfType<Nodes.AbstractDataSet>().Apply(ds => ds.AddEntityAttributePropertiesToOrderBy());
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ConvertComboBoxFromFixedShowOptions, new Version(11, 99)))
                    {
                        eSpace.GetAllChildrenOfType<WebWidgets.ComboBox>().Apply(HandleShowOptionsConversion);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.NRIgnoreFetchResultInAdvancedQueryStructurePropertyInQueryCondition, new Version(11, 99)))
                    {
                        eSpace.GetAllChildrenOfType<Nodes.AbstractDataSet>().Where(x => x.Filter != null && x.Filter.Filters.Any()).Apply(ds => ds.UpdateIgnoreFetchResultInAdvancedQueryStructureProperty());
                    }
                    
                    // Only library modules get the fixed Users provider key and name.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MandatoryUserProviderKeyAndNameInLibrary, new Version(11, 99)) && eSpace.IsLibraryEspace)
                    {
                        // Web libs cannot have 'Lobby' as user provider
                        eSpace.UserProviderESpaceKey = Constants.UsersESpaceKey;
                        eSpace.UserProviderESpaceName = "Users";
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RecalculateRestrictedEntitiesVerifyMessages, new Version(11, 99)))
                    {
                        // The recalculation is skipped when no entity is restricted.
                        if (eSpace.GetAllChildrenOfType<AbstractEntity>().Any(x => x.Restricted))
                        {
                            RecalculateRestrictedEntitiesVerifyMessages(eSpace);
                        }
                    }

                    // A feature setting can keep the deploy action on libraries during migration.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemovedDeployActionOnLibraries, new Version(11, 99)) && !FeaturesProvider.Values.EnableDeployActionOnLibrariesForMigrations && eSpace.IsLibraryEspace)
                    {
                        DisableDeployActionOnLibraries(eSpace);
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ChangedFormWidgetValidationClass, new Version(11, 99)))
                    {
                        // Only reactive and web modules get the theme secondary colour fix.
                        if (SegmentationUtil.IsReactive(eSpace.ESpaceType) || SegmentationUtil.IsWeb(eSpace.ESpaceType))
                        {
                            FixThemeEditorGeneratedSecondaryColor(eSpace);
                        }
                    }
                    
                    // REST parameter conversion applies only to new-runtime modules, covering both
                    // screens and client action flows.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ConvertRestQueryParameter, new Version(11, 99)) && SegmentationUtil.IsNewRuntime(eSpace.ESpaceType))
                    {
                        eSpace.GetAllChildrenOfType<NRNodes.WebScreen>().Apply(screen => screen.UpgradeNRRestParametersOfURLDataSets());
                        eSpace.ClientActionFlows.Apply(flow => flow.UpgradeNRRestParametersOfURLDataSets());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.WithDestroyBlockHavingVerificationMessage, new Version(11, 99)))
                    {
                        // Signature regeneration is only flagged here and is left for later.
                        if (eSpace.Processes.Any(p => p.HasBlockHavingVerificationMessageButNoErrorExceptionExtensions))
                        {
                            eSpace.Oml.SetNeedsSignatureRegeneration();
                        }
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeWebBlocksAndScreensTypeToNRType, new Version(11, 99)))
                    {
                        // The NR and classic reference web blocks are joined through the shared
                        // IReferenceWebBlock interface, so every input parameter of both kinds
                        // becomes NRText.
                        eSpace.References.SelectMany(r => r.ReferenceNRWebFlows.SelectMany(f => f.ReferenceWebBlocks)).Cast<IReferenceWebBlock>()
                            .Concat(eSpace.References.SelectMany(r => r.ReferenceWebFlows.SelectMany(f => f.ReferenceWebBlocks)))
                            .Apply(x => x.InputParameters.Apply(p => p.SetPrimitiveType(PrimitiveType.NRText)));
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ClearStartIndexAndMaxRecordsPropertiesInRefreshQueryNodesThatNeedClearing, new Version(11, 99)))
                    {
                        ClearStartIndexAndMaxRecordsPropertiesInRefreshQueryNodesThatNeedClearing(eSpace);
                    }
                    
                    // This step is driven by a model feature with no version bound.
                    if (NeedsFeatureUpgrade(eSpace, ModelFeatures.ModelFeatures.BulkEntityActions))
                    {
                        eSpace.GetAllChildrenOfType<AbstractEntity>().Apply(UpgradeRecordCountEntityActions);
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ForChildrenTypeOrNameValidation, new Version(11, 99)))
                    {
                        foreach (NRNodes.WebScreen screen in eSpace.GetAllChildrenOfType<NRNodes.WebScreen>())
                        {
                            screen.InvalidateSelfVerifyCache();
                        }
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, ModelFeatures.ModelFeatures.ReactiveEmailAttachments))
                    {
                        var systemStructures = eSpace.SystemObjects.OfType<SystemStructure>();
                        // A structure is marked as a system structure when its name matches a
                        // system structure name, ignoring case.
                        eSpace.GetAllChildrenOfType<AbstractStructure>().Where(x => systemStructures.Any(s => s.Name.Equals(x.Name, StringComparison.OrdinalIgnoreCase))).Apply(AddIsSystemStructureProperty);
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MoveUploadSecurityToServerSide, new Version(11, 99)))
                    {
                        eSpace.Folders.Where(f => f.IsUploadsFolder).Apply(f => f.SetSecurity(true));
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MovePageTitleToExpression, new Version(11, 99)))
                    {
                        // Only screens with a non-empty title are moved. The literal title becomes
                        // the title expression, and the translations of the first resource named
                        // "Title..." are copied onto the new "TitleExpression..." resources.
                        foreach (var screen in eSpace.GetAllChildrenOfType<NRNodes.WebScreen>())
                        {
                            if (!screen.Title.IsNullOrEmpty())
                            {
                                screen.SetTitleExpression(ExpressionsBuilder.Instance.Literal(screen.Title));
                                // SingleOrDefault throws when more than one resource name starts
                                // with "Title". The null-conditionals give null when there are no
                                // text resources or no match, and that null skips the copy below.
                                var titleTranslation = screen.TextResources?.Resources.SingleOrDefault(x => x.Name.StartsWith("Title"))?.Translations;

                                if (!titleTranslation.IsNullOrEmpty())
                                {
                                    foreach (var translation in titleTranslation)
                                    {
                                        var titleCulture = translation.Culture;
                                        var titleValue = translation.Value;

                                        // ApplyToTextResources walks the resources for every
                                        // translation, writing each culture's value onto every
                                        // resource whose name starts with "TitleExpression".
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
                        // This recalculation also runs under a second feature flag below, so
                        // modules missing either flag get recomputed.
                        eSpace.RecalculateModelFeaturesUsages();
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.Reneable_ModelFeatures_UsageCalculation, new Version(11, 99)))
                    {
                        eSpace.RecalculateModelFeaturesUsages();
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.StrictCalendarCsrf, new Version(11, 99)))
                    {
                        // ToArray takes a snapshot of the style sheets before any reparse changes
                        // the model.
                        foreach (var webStyleSheet in eSpace.GetAllChildrenOfType<WebStyleSheet>().ToArray())
                        {
                            webStyleSheet.CssSource?.Reparse();
                            webStyleSheet.UserCssSource?.Reparse();
                        }
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RecordLiteralFieldValuesAreExpressions, new Version(11, 99)))
                    {
                        UpdateRecordLiteralFieldsExpressions(eSpace);
                    }
                    
                    // Only reactive web modules get session token upgrades, and only on resources
                    // stored in the usual location.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReactiveDownloadResourcesSessionToken, new Version(11, 99)) && eSpace.RuntimeKind == BridaNia.MetaModel.Enumerations.RuntimeKind.ReactiveWeb)
                    {
                        eSpace.Resources.Where(r => r.Location == ResourceLocation.Usual).Apply(r => r.UpgradeSessionToken());
                    }

                    // This block and the ones after it are checked against 11.999.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateSchedulerActionToPublic, new Version(11, 999)))
                    {
                        foreach (var actionSignature in eSpace.GetAllChildrenOfType<IActionSignature>())
                        {
                            UpdateSchedulePublicProperty(actionSignature);
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateUniqueReferenceDataTypeConcatenatedName, new Version(11, 999)))
                    {
                        foreach (var actionSignature in eSpace.GetAllChildrenOfType<IActionSignature>())
                        {
                            UpdateUniqueConcatenatedReferenceDataType(actionSignature);
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateIsModified, new Version(11, 999)))
                    {
                        foreach (var screenActionFlow in eSpace.GetAllChildrenOfType<Flows.AbstractScreenActionFlow>())
                        {
                            UpdateIsModifiedFromDefaultBranch(screenActionFlow);
                        }
                    }


                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MergeBlockReferenceWebFlowInterfaceDependentOfTag, new Version(11, 999)))
                    {
                        eSpace.Resources.Where(r => r.Location == ResourceLocation.MergeCSSBlock || r.Location == ResourceLocation.MergeJSBlock).Apply(UpdateResourcesCSPName);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddRestMultipartFormDataInputParameter, new Version(11, 999)))
                    {
                        // Every signature is regenerated, not only the REST ones.
                        eSpace.RegenerateAllSignatures();
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateExpressionType, new Version(11, 999)))
                    {
                        // A failure in this step is swallowed and logged under the given label, so
                        // the later migrations still run.
                        Safe.Action(() =>
                        {
                            eSpace.GetAllChildrenOfType<RecordLiteralExpression>().Apply(x => x.UpdateExpressionType(true));
                        }).ExecuteWithSilentErrorHandling("Upgrader - UpdateExpressionType");
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.EuInactivityTimeoutEqualsToSessionTimeout, new Version(11, 999)))
                    {
                        eSpace.GetAllChildrenOfType<Variables.SiteProperty>().Apply(variable => variable.SetInactivityTimeoutAsSameAsSessionTimeOut());
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RestNotEnablingInputContentIsRawDefaultValueWhenExists, new Version(11, 999)))
                    {
                        eSpace.GetAllChildrenOfType<Assignment>().Apply(UpgradeNotEnablingInputContentIsRawDefaultValueOnAssign);
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.FixStaticRecordDuplicatesDetection, new Version(11, 999)))
                    {
                        // Errors are handled silently here as well. Only the static records of
                        // static entities have their verify caches invalidated.
                        Safe.Action(() =>
                        {
                            foreach (AbstractEntity entity in eSpace.Entities.Where(e => e.IsStaticEntity))
                            {
                                IEnumerable<AbstractStaticRecord> records = entity.GetStaticRecords();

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
