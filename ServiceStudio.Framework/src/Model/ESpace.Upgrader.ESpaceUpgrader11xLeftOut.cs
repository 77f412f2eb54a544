// Left out of the build (see ServiceStudio.Framework's csproj): the 11.x upgrade steps moved out of ESpace.Upgrader.ESpaceUpgrader11x.cs
// (UpgradesFor_11x), each of which calls members declared nowhere in the tree.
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
                /// The 11.x steps of UpgradesFor_11x (ESpace.Upgrader.ESpaceUpgrader11x.cs), in their order there, whose members
                /// exist nowhere in the tree; left out of the build until those members are written.
                /// </summary>
                private static void UpgradesFor_11x_LeftOut(ESpace eSpace, IInformationForESpaceUpgrade informationForUpgrader)
                {
                    // Each block in this method runs only when NeedsFeatureUpgrade returns true
                    // for its feature key and, where one is given, its version. The blocks run top
                    // to bottom, so a later step sees the changes made by earlier ones. This block
                    // selects the client action flows that are OnCalendarDateChange,
                    // OnDateTimeChange or OnTimeChange handlers and changes their input type to
                    // ReactiveDateTime. Other client action flow kinds are not touched.
                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.DatePickerValueToReactiveDateTime, new Version(10, 99)))
                    {
                        eSpace.GetAllChildrenOfType<NRFlows.AbstractClientActionFlow>().Where(flow => { return flow is NRFlows.OnCalendarDateChange || flow is NRFlows.OnDateTimeChange || flow is NRFlows.OnTimeChange; }).Apply(flow => flow.ChangeInputTypeToReactiveDateTime());
                    }

                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.ReactiveTimeStamp, new Version(10, 99)))
                    {
                        // A data set qualifies if its main entity's value is a Timestamp entity,
                        // or if an expression of timestamp type occurs in its filters' left-hand
                        // expressions. When MainEntity or Filter is null, the null-conditional
                        // operator makes that half of the test false instead of throwing.
                        eSpace.GetAllChildrenOfType<global::ServiceStudio.Model.Nodes.AbstractDataSet>().Where(ds => { return ds.MainEntity?.Value is Entities.Timestamp || ds.Filter?.Filters.Apply(filter => filter.LHSExpression.FindOccurrences(expression => expression.ExpressionType != null && expression.ExpressionType.IsTimestamp)).Count() > 0; }).Apply(ds => ds.UpgradeToReactiveTimeStamp());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReferenceWebFlows, new Version(10, 99)))
                    {
                        foreach (var reference in eSpace.References)
                        {
                            // For each reference, every web block inside its reference web flows
                            // passes both its local variables and its inbound parameters through
                            // UpgradePrimitiveTypeKeyAndName.
                            reference.ReferenceWebFlows.SelectMany(x => x.ReferenceWebBlocks).Apply(webBlock => { webBlock.AllLocalVariables.Apply(x => x.UpgradePrimitiveTypeKeyAndName()); webBlock.InboundParameters.Apply(x => x.UpgradePrimitiveTypeKeyAndName()); });
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemovedServiceActionCalledByApi, new Version(11, 99)))
                    {
                        // Every service API method of the module gets UpdateProcessFlow. No filter
                        // is applied.
                        eSpace.ServiceAPIMethods.Apply(x => x.UpdateProcessFlow());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddedThemeColorsCheckings, new Version(11, 0, 0, 999)))
                    {
                        // The second feature check is evaluated once, before any widget is
                        // changed. That single answer drives both the per-widget layout upgrade
                        // and the later clearing of theme custom style divisions. The clearing
                        // runs only after every widget flagged by SectionIsNeedsVar has been
                        // upgraded.
                        var needsClearCustomStyles = NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddedThemeClearCustomStyleProperties, new Version(11, 0, 0, 999));
                        eSpace.GetAllChildrenOfType<AbstractWidget>().Where(x => x.SectionIsNeedsVar).Apply(w => UpgradeWidgetLayoutProperties(w, needsClearCustomStyles));
                        if (needsClearCustomStyles) eSpace.AllThemes.Select(x => x.CustomStyles).Apply(x => x.ClearWebStyleDivisions());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.CustomEventHandlerEvents, new Version(11, 99)))
                    {
                        // Every custom event handler is forced to the Local event type, and every
                        // extended event has ObsoletePropagateToClient cleared.
                        eSpace.GetAllChildrenOfType<CustomEventHandler>().Apply(x => x.EventType = EventHandlerTypeEnum.Local);
                        eSpace.GetAllChildrenOfType<ExtendedEvent>().Apply(x => x.ObsoletePropagateToClient = false);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.VerifyCacheModificationChanged, new Version(11, 99)))
                    {
                        // Only caches whose stored modification hash differs from the module's
                        // current hash are invalidated. GetModificationHash is called again inside
                        // the predicate for each cache tested.
                        eSpace.AllVerifyCaches.Where(c => c.ModificationHash != eSpace.GetModificationHash()).Apply(c => c.Invalidate(eSpace));
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.OAuth, new Version(11, 99)))
                    {
                        // CheckOAuthTypes runs on every AbstractType child, whatever its kind.
                        eSpace.GetAllChildrenOfType<AbstractType>().Apply(x => x.CheckOAuthTypes());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.Tablets, new Version(11, 99)))
                    {
                        // Only composite references are touched. For each one, the signature
                        // hashes of its reference structures are regenerated first, then those of
                        // its reference entities.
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

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReplaceLogsNodesWithUSLogMessage, new Version(11, 99)))
                    {
                        // UpgradeEntityLogNodes is passed as a method group and runs once per
                        // entity of the module.
                        eSpace.Entities.Apply(UpgradeEntityLogNodes);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateOrderByOfAdvancedQueries, new Version(11, 99)))
                    {
                        // Every advanced query node in the module has its order by updated.
                        eSpace.GetAllChildrenOfType<Nodes.AdvancedQuery>().Apply(x => x.UpdateOrderBy());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateGroupingOfActionInputsOutputsInAllReferences, new Version(11, 99)))
                    {
                        // Selects composite references that have at least one reference input or
                        // output. It then updates the grouping of inputs and outputs on every
                        // action of those references.
                        eSpace.References.Where(x => x.IsCompositeRef && (x.ReferenceInputs.Count > 0 || x.ReferenceOutputs.Count > 0)).SelectMany(x => x.ReferenceActions).Apply(x => x.UpdateGroupingOfInputsOutputs());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateGroupingOfActionInputsOutputsInAllReferences_V2, new Version(11, 99)))
                    {
                        // Uses the same selection and the same update as the block above, under
                        // the _V2 feature key. When both keys need upgrading, the grouping update
                        // runs twice on the same actions.
                        eSpace.References.Where(x => x.IsCompositeRef && (x.ReferenceInputs.Count > 0 || x.ReferenceOutputs.Count > 0)).SelectMany(x => x.ReferenceActions).Apply(x => x.UpdateGroupingOfInputsOutputs());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.LoopBreakContinueEntityActions, new Version(11, 99)))
                    {
                        // For each entity action, only Compilation hashes of its
                        // DesignFlowWithBreakAndContinue are invalidated, recursively. Other hash
                        // types are kept.
                        eSpace.Entities.SelectMany(x => x.EntityActions).Apply(x => x.DesignFlowWithBreakAndContinue.InvalidateHashesRecursively(HashType.Compilation));
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.OracleLimit01424StringLengthUsingBytes, new Version(11, 99)))
                    {
                        // One cache that lacks checkings or inconsistents, or that needs a full
                        // verify, is enough to flag the whole module. Any stops at the first such
                        // cache, and the flag is set at most once.
                        if (eSpace.AllVerifyCaches.Any(c => !c.HasCheckingOrInconsistents || c.NeedsFullVerify))
                        {
                            eSpace.Oml.SetNeedsFullVerify();
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.DateTimeConvertToLocalTimezone, new Version(11, 99))) 
                    {
                        // Every data set gets its entity attribute properties added to its order
                        // by. No filter is applied.
                        eSpace.GetAllChildrenOfType<Nodes.AbstractDataSet>().Apply(ds => ds.AddEntityAttributePropertiesToOrderBy());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ConvertComboBoxFromFixedShowOptions, new Version(11, 99)))
                    {
                        // HandleShowOptionsConversion is applied to each ComboBox widget as a
                        // method group.
                        eSpace.GetAllChildrenOfType<WebWidgets.ComboBox>().Apply(HandleShowOptionsConversion);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.NRIgnoreFetchResultInAdvancedQueryStructurePropertyInQueryCondition, new Version(11, 99)))
                    {
                        // Only data sets with a non-null filter holding at least one filter entry
                        // are updated. The null check comes first, so Filters is never read on a
                        // null filter.
                        eSpace.GetAllChildrenOfType<Nodes.AbstractDataSet>().Where(x => x.Filter != null && x.Filter.Filters.Any()).Apply(ds => ds.UpdateIgnoreFetchResultInAdvancedQueryStructureProperty());
                    }

                    // This step also requires SegmentationUtil to report the module type as new
                    // runtime. REST parameters of URL data sets are upgraded in two places, first
                    // on screens and then on client action flows.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ConvertRestQueryParameter, new Version(11, 99)) && SegmentationUtil.IsNewRuntime(eSpace.ESpaceType))
                    {
                        eSpace.GetAllChildrenOfType<NRNodes.WebScreen>().Apply(screen => screen.UpgradeNRRestParametersOfURLDataSets());
                        eSpace.ClientActionFlows.Apply(flow => flow.UpgradeNRRestParametersOfURLDataSets());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.WithDestroyBlockHavingVerificationMessage, new Version(11, 99)))
                    {
                        // Signature regeneration is requested once for the whole module if any
                        // process matches the test. It is not requested per process.
                        if (eSpace.Processes.Any(p => p.HasBlockHavingVerificationMessageButNoErrorExceptionExtensions))
                        {
                            eSpace.Oml.SetNeedsSignatureRegeneration();
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeWebBlocksAndScreensTypeToNRType, new Version(11, 99)))
                    {
                        // Reference web blocks from new-runtime web flows and from classic web
                        // flows are combined into one IReferenceWebBlock sequence. The Cast lets
                        // the two kinds be concatenated. Every input parameter of every block is
                        // then set to NRText.
                        eSpace.References.SelectMany(r => r.ReferenceNRWebFlows.SelectMany(f => f.ReferenceWebBlocks)).Cast<IReferenceWebBlock>()
                            .Concat(eSpace.References.SelectMany(r => r.ReferenceWebFlows.SelectMany(f => f.ReferenceWebBlocks)))
                            .Apply(x => x.InputParameters.Apply(p => p.SetPrimitiveType(PrimitiveType.NRText)));
                    }

                    // This step and the next one pass no version and are gated only on their model
                    // feature key.
                    if (NeedsFeatureUpgrade(eSpace, ModelFeatures.ModelFeatures.BulkEntityActions))
                    {
                        eSpace.GetAllChildrenOfType<AbstractEntity>().Apply(UpgradeRecordCountEntityActions);
                    }

                    if (NeedsFeatureUpgrade(eSpace, ModelFeatures.ModelFeatures.ReactiveEmailAttachments))
                    {
                        // systemStructures is a lazy OfType query, so it is enumerated again for
                        // every structure tested. A structure matches a system structure by name,
                        // using a case-insensitive ordinal comparison.
                        var systemStructures = eSpace.SystemObjects.OfType<SystemStructure>();
                        eSpace.GetAllChildrenOfType<AbstractStructure>().Where(x => systemStructures.Any(s => s.Name.Equals(x.Name, StringComparison.OrdinalIgnoreCase))).Apply(AddIsSystemStructureProperty);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MoveUploadSecurityToServerSide, new Version(11, 99)))
                    {
                        // Only folders marked as uploads folders get SetSecurity(true).
                        eSpace.Folders.Where(f => f.IsUploadsFolder).Apply(f => f.SetSecurity(true));
                    }

                    // This step also requires the module's runtime kind to be ReactiveWeb. Only
                    // resources at the Usual location upgrade their session token.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReactiveDownloadResourcesSessionToken, new Version(11, 99)) && eSpace.RuntimeKind == BridaNia.MetaModel.Enumerations.RuntimeKind.ReactiveWeb)
                    {
                        eSpace.Resources.Where(r => r.Location == ResourceLocation.Usual).Apply(r => r.UpgradeSessionToken());
                    }

                    // This step and the later ones gate on version 11.999.
                    // UpdateSchedulePublicProperty runs on every action signature in the module.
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
                            // Each action signature gets its concatenated reference data type name
                            // made unique.
                            UpdateUniqueConcatenatedReferenceDataType(actionSignature);
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateIsModified, new Version(11, 999)))
                    {
                        foreach (var screenActionFlow in eSpace.GetAllChildrenOfType<Flows.AbstractScreenActionFlow>())
                        {
                            // UpdateIsModifiedFromDefaultBranch runs on every screen action flow
                            // in the module.
                            UpdateIsModifiedFromDefaultBranch(screenActionFlow);
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MergeBlockReferenceWebFlowInterfaceDependentOfTag, new Version(11, 999)))
                    {
                        // Only resources at the MergeCSSBlock or MergeJSBlock locations are passed
                        // to UpdateResourcesCSPName.
                        eSpace.Resources.Where(r => r.Location == ResourceLocation.MergeCSSBlock || r.Location == ResourceLocation.MergeJSBlock).Apply(UpdateResourcesCSPName);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.EuInactivityTimeoutEqualsToSessionTimeout, new Version(11, 999)))
                    {
                        // Every site property sets its inactivity timeout to match the session
                        // timeout.
                        eSpace.GetAllChildrenOfType<Variables.SiteProperty>().Apply(variable => variable.SetInactivityTimeoutAsSameAsSessionTimeOut());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RestNotEnablingInputContentIsRawDefaultValueWhenExists, new Version(11, 999)))
                    {
                        // Every Assignment node is passed to
                        // UpgradeNotEnablingInputContentIsRawDefaultValueOnAssign.
                        eSpace.GetAllChildrenOfType<Assignment>().Apply(UpgradeNotEnablingInputContentIsRawDefaultValueOnAssign);
                    }
                }
            }
        #endregion
        }
	}
}
