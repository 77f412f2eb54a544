/*
 * Upgrades a module model by running a fixed series of steps inside one static method, with
 * version thresholds from 9.x up to 10.99. Each step is guarded by NeedsFeatureUpgrade (a feature
 * key plus a version) or by NeedsVersionUpgrade (a version alone), and runs only when that check
 * returns true. Most steps walk the module's children, references or top-level collections. They
 * then either rewrite model data or invalidate cached verification, types, hashes, names or
 * runtime paths so these are rebuilt. Two local flags carry state between steps: one skips a later
 * expression visitor once all expressions were rebound, and the other defers a whole-module cache
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Framework;
using ServiceStudio.Model.NewRuntime;
using NRNodes = ServiceStudio.Model.NRNodes;

using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject,
        BridaNia.Model.Applications.IModule,
        PluginAPI.Model.IEspace,
        System.IDisposable,
        PluginAPI.Commands.ICustomCommandTarget,
        Interfaces.IObjectWithDestinationProperty,
        Interfaces.IObjectWithPropertiesReferedByName,
        ICompoundDataTypeProvider,
ITopLevelReferenceableElementParent,
Interfaces.IObjectWithDescription,
Interfaces.IObjectWithInvisibleWebStyleSheet,
Interfaces.IObjectWithCustomizableIcon,
Interfaces.IObjectWithTopLevelJsController,
Interfaces.IObjectWithJsController,
Interfaces.IObjectWithJsModule,
Interfaces.IObjectWithTopLevelJsModel,
Interfaces.IObjectWithJsModel,
Interfaces.IObjectWithServerSideController,
Interfaces.IObjectWithScriptDependencies,
Interfaces.IObjectWithClientEntities,
Interfaces.IObjectWithClientVariables,
Interfaces.IObjectWithWritableName,
Interfaces.IObjectWithEntities
    {
      

        private static partial class Upgrader {
          

            private static partial class ESpaceUpgrader10x {
               

                /// <summary>
                /// Steps run top to bottom in one call, so each guarded block sees the changes made
                /// by the blocks above it. Moving a block can change its input: the expression
                /// visitor near the end depends on a flag set by the JS-model block, and the cache
                /// refresh is placed after the aggregate type refresh.
                /// </summary>
                public static void UpgradesFor_10x(ESpace eSpace) {
                    // Set to true only after RebindAllExpressions has run in the JS-model block.
                    // It is read by the CategorizeParameters step, which then skips its own
                    // expression visit.
                    bool skipActionParentReparseOfExpressions = false;
                    if (NeedsFeatureUpgrade (eSpace, LuvlyFeatures.ComboBoxIdentifierParentProperty, new Version(9, 99))) {
                        // Re-parents the identifier attribute of combo boxes. The very next block
                        // invalidates every combo box's verify cache when its own feature check
                        // passes.
                        UpgradeComboBoxIdentifierAttributeParent (eSpace);
                    }
                    if (NeedsFeatureUpgrade (eSpace, UpgraderFeatures.InvalidateComboBoxes, new Version(9, 99))) {
                        eSpace.GetAllChildrenOfType<global::ServiceStudio.Model.WebWidgets.ComboBox> ().Apply (combo => combo.InvalidateSelfVerifyCache ());
                    }
                    if (NeedsFeatureUpgrade (eSpace, LuvlyFeatures.ClientSideOutboundRelationsNotSupportedWarning, new Version(9, 99))) {
                        // Runs UpgradeDataSetAverageAggregations on every abstract data set in the
                        // module. A later block, gated on a newer version, refreshes the aggregate
                        // attribute types of the same sets.
                        eSpace.GetAllChildrenOfType<AbstractDataSet> ().Apply (ds => UpgradeDataSetAverageAggregations (ds));
                    }
                    if(NeedsFeatureUpgrade (eSpace, UpgraderFeatures.ReferenceEntityEnumsStyle, new Version(9, 99))) {
                        // A web reference is flagged as using old-style enums exactly when it
                        // refers to no static entities. For example, a reference that exposes two
                        // static entities gets false.
                        eSpace.WebReferences.Apply(wr => wr.UsesOldStyleEnums = wr.GetReferedStaticEntities().IsEmpty());
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ResetRecordCalculatedProperty, new Version(9, 99))) {
                        // Recursively invalidates the computed type of each concrete DataSet, so
                        // record types are recalculated when next read.
                        eSpace.GetAllChildrenOfType<DataSet>().Apply(ds => ds.RecursivelyInvalidateType());
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.InvalidateTypeProperty, new Version(9, 99))) {
                        eSpace.GetAllChildrenOfType<IObjectWithTypeProperty>().Apply(obj => obj.AsAbstractObject.InvalidateSelfVerifyCache());
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.FlowFromSimpleQueryNodes, new Version(9, 99))) {
                        // Converts simple query nodes into data sets. Steps further down that walk
                        // DataSet and AbstractDataSet children therefore also cover the converted
                        // queries.
                        UpgradeSimpleQueriesToDataSets (eSpace);
                    }
                    if(NeedsFeatureUpgrade(eSpace, UpgraderFeatures.LuvlyTypes,new Version(9,99))) {
                        ConvertScreenActionsOutputsToVariables(eSpace);
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.CleanInvalidWidgetUsages, new Version(9, 99))) {
                        CleanInvalidWidgetUsages(eSpace);
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.TopLevelJsModelsAndGridUsageIncrement, new Version(9, 99))) {
                        // The IntelliWarp list templates are refreshed only for ordinary modules,
                        // never for the templates module or Service Center. The rebind, type reset
                        // and argument refresh below still run for every module.
                        if (eSpace.Key != Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter) {
                            var intelliWarpProvider = new ServiceStudio.Commands.LegacyIntelliWarp.RichWidgetsNoGridIntelliWarpProvider(eSpace);
                            intelliWarpProvider.RefreshReferenceIfNeeded(ServiceStudio.Commands.LegacyIntelliWarp.LegacyIntelliWarpTemplateItem.ListNavigation);
                            intelliWarpProvider.RefreshReferenceIfNeeded(ServiceStudio.Commands.LegacyIntelliWarp.LegacyIntelliWarpTemplateItem.ListCounter);
                        }
                        // Rebinds every expression in the module, which is why the skip flag is
                        // set right after it.
                        eSpace.RebindAllExpressions();
                        skipActionParentReparseOfExpressions = true;
                        eSpace.GetAllChildrenOfType<DataSet>().Apply(ds => ds.RecursivelyInvalidateType());
                        // One module, identified by this fixed key string, is left out of the
                        // argument type-conversion refresh. All other modules refresh conversions
                        // on every Argument, with true as the flag.
                        if (eSpace.Key.DatabaseValue() != "c7539d6f-8391-45e6-8720-f099c774f08b") {
                            eSpace.GetAllChildrenOfType<Argument>().Apply(arg => arg.RefreshTypeConversions(true));
                        }
                    }
                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.RichWidgetsMobileSupport, new Version(9, 99))) {
                        // If the header already records the newer notify-widget feature, an
                        // earlier form of that upgrade is undone first. Then every block instance
                        // with a non-null OnNotify handler is invalidated, so it re-verifies
                        // against the restored state.
                        if (eSpace.Oml.Header.HasFeatureInformation(LuvlyFeatures.NewNotifyWidget)) {
                            ESpace.Upgrader.UndoOldNotifyWidgetUpgrade(eSpace);   // Undo upgrades from previous Luvlies
                            
                            foreach (var widgetInstance in eSpace.GetAllChildrenOfType<WebWidgets.WebBlockInstance>()) {
                                if (widgetInstance.OnNotify != null) {
                                    widgetInstance.OnNotify.InvalidateSelfVerifyCache();
                                }
                            }
                        }
                        // Runs whether or not the undo branch above was taken, so every module
                        // that needs this feature ends up with the new notify widget upgrade
                        // applied.
                        ESpace.Upgrader.UpgradeNewNotifyWidget(eSpace);
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemoveESpaceFeedbackMessagesReference, new Version(9, 99))) {
                        ESpace.RevertUpgradeFeedbackMessageReferenceAndUsages(eSpace);
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AlignSilkThemePathsWithFileStructure, new Version(9, 99))) {
                        // Only the verify caches of direct references are invalidated, so theme
                        // paths are checked again against the file structure.
                        eSpace.References.Apply(obj => obj.InvalidateSelfVerifyCache());
                    }
                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.ExternalApplicationApplicationKind, new Version(9, 99))) {
                        // The runtime-kind reference entity is created first, before the
                        // module-kind and application-kind upgrades that follow. This block also
                        // changes the module's default screen transition to Slide.
                        ESpace.Upgrader.CreateRuntimeKindReferenceEntity(eSpace);
                        ESpace.Upgrader.UpgradeEspaceReferenceEntityESpaceKind(eSpace);
                        ESpace.Upgrader.UpgradeApplicationReferenceEntityApplicationKind(eSpace);
                        eSpace.DefaultTransition = TransitionType.Slide;
                    }
                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.ApplicationReferenceEntityTemplate, new Version(9, 99))) {
                        ESpace.Upgrader.UpgradeApplicationReferenceEntityTemplate(eSpace);
                    }
                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.SessionUserIdToGetUserId, new Version(9, 99))) {
                        // Rewrites the old session user id usage into the GetUserId built-in
                        // function call.
                        ESpace.UpgradeSessionUserIdToGetUserIdBuiltInFunction.Upgrade(eSpace);
                    }
                        if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AbstractFlowAllowedCallers, new Version(9, 99))) {
                        eSpace.GetAllChildrenOfType<ErrorHandler>().ToArray().Apply(handler => {
                                var inv = handler.Name;
                            });
                        }
                        // Broken system entities are repaired only in ordinary modules. The
                        // templates module and Service Center are excluded by the two extra
                        // conditions.
                        if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.PrivateWidgetCanMakeReferencesToScreen, new Version(9, 99))
                            && eSpace.Key != Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter) {
                            ESpace.Upgrader.UpdateAllBrokenSystemEntities(eSpace);
                        }
                    

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RenameServiceStudioLogMessageAndDuplicateList, new Version(9, 99))) {
                        // Runs only when at least one reference is a Service Center reference.
                        // Without this check, eSpace.ServiceCenterReference is not dereferenced.
                        if (eSpace.References.Any(reference => reference.IsServiceCenterReference)) {
                            const string LOG_MESSAGE = "LogMessage";
                            // Both the server-side and the client-side log-message actions,
                            // matched by their fixed original keys, get their name and original
                            // name set to LogMessage.
                            eSpace.ServiceCenterReference
                                  .GetAllChildrenOfType<AbstractReferenceAction>()
                                  .Where(action => action.OriginalKey == FixedKeys.LogMessage || action.OriginalKey == FixedKeys.ClientSide_LogMessage)
                                  .Apply(action => { action.SetName(LOG_MESSAGE);
                                                     action.OriginalName = LOG_MESSAGE; });

                            // Takes the first Service Center action whose original key is the
                            // client-side list-duplicate key. If none is found, the null check
                            // below leaves everything unchanged.
                            var listDuplicateServerSideAction = eSpace.ServiceCenterReference
                                                                      .GetAllChildrenOfType<AbstractReferenceAction>()
                                                                      .FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListDuplicate);
                            // The action is turned into a function only when it currently isn't
                            // one. An action that is already a function is not written again.
                            if(listDuplicateServerSideAction != null && listDuplicateServerSideAction.IsFunction == false) {
                                listDuplicateServerSideAction.IsFunction = true;
                            }
                        }
                    }

                    if (NeedsVersionUpgrade(eSpace, new Version(9, 10, 0, 11))) {
                        eSpace.UserActions.Apply(act => act.InvalidateSelfVerifyCache());
                        eSpace.ClientActionFlows.Apply(act => act.InvalidateSelfVerifyCache());
                    }
                    

                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.UpgradeEspaceSysConfigToConfigurationsTable, new Version(9, 99))) {
                        // Replaces the module's configuration holder with a fresh instance built
                        // from the module itself.
                        eSpace.EspaceConfigurations = new EspaceConfigurations(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateESpaceTypesUIDs, new Version(9, 99))){
                        eSpace.InvalidateAllTypesUniqueIds();
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.PreventProcessParametersNameClashses, new Version(9, 99))) {
                        // Each process input is renamed to whatever NameClash returns for its
                        // current name. An input whose name causes no clash keeps its name if
                        // NameClash returns it unchanged.
                        eSpace.GetAllChildrenOfType<ProcessInput>().Apply(pi => pi.SetName(NameClash(pi, pi.Name)));
                    }

                    //Rewrite resource usages in expressions to their content
                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.ResourceManagerUsagesUpdate, new Version(9, 99))) {
                        // Collects every expression that refers to any resource. Distinct ensures
                        // that an expression using several resources is rewritten only once.
                        var expressions = eSpace.Resources.SelectMany(rs => rs.ReferersOfType<Expressions.AbstractExpression>()).Distinct().ToList();
                        // This query is lazy, so it is enumerated again inside the loop for each
                        // expression. Each resource maps to its scoped name followed by .Content.
                        var replacements = (from r in eSpace.Resources
                                            select new {
                                                ResourceRef = r,
                                                Replacement = r.NameForScope + ".Content"
                                            });
                        foreach (var exp in expressions) {
                            // Replacement regions are applied from the highest start offset down.
                            // Editing the end of the text first keeps the offsets of earlier
                            // regions valid.
                            var orderedReplacements = from replacement in replacements
                                                      from region in exp.GetReferedObjectLocations(replacement.ResourceRef)
                                                      orderby region.SelectionStart descending
                                                      select new { region, replacement.Replacement };
                            string newExpressionText = exp.GetText();
                            foreach (var r in orderedReplacements) {
                                // Worked example: for the text "R + R" with regions at 0 and 4
                                // (length 1), and R's scoped name also R, offset 4 is replaced
                                // first to give "R + R.Content". Offset 0 is still valid and is
                                // replaced next, giving "R.Content + R.Content".
                                newExpressionText = newExpressionText.Substring(0, r.region.SelectionStart) + r.Replacement + newExpressionText.Substring(r.region.SelectionStart + r.region.SelectionLength);
                            }
                            // The rewritten text is stored back through the expression's parent
                            // and its associated property, not on the expression object itself.
                            global::ServiceStudio.Expressions.AbstractExpression.SetExpression(exp.GetParent(), exp.AssociatedProperty, newExpressionText);
                        }
                    }

                    // update elements runtime paths
                    bool cacheInvalidationsRequired = false;
                    // Clears cached runtime paths of the module's own images, scripts and
                    // resources, and of the images and scripts of each reference. Referenced
                    // resources are not touched in this step.
                    if (NeedsVersionUpgrade(eSpace, new Version(9, 10, 0, 22))) {

                        eSpace.Images.Apply(img => img.InvalidateRuntimePath ());

                        eSpace.References.Apply(e => e.ReferenceImages.Apply(img => img.InvalidateRuntimePath ()));

                        eSpace.Scripts.Apply(s => s.InvalidateRuntimePath ());

                        eSpace.References.Apply(e => e.ReferenceScripts.Apply(s => s.InvalidateRuntimePath ()));

                        eSpace.Resources.Apply(r => r.InvalidateRuntimePath ());
                    }
                    
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.NormalizeStyleSheetNewLines, new Version(9, 10, 0, 23))) {
                        // Takes a snapshot of the style sheets first, so changes made by
                        // SetCssSource don't alter the sequence being walked.
                        foreach (WebStyleSheet styleSheet in eSpace.GetAllChildrenOfType<WebStyleSheet>().ToArray()) {
                            string value = styleSheet.GetRawProperty("Value");
                            // Null or empty raw values are skipped. Only non-empty CSS is
                            // normalized and stored again.
                            if (!value.IsNullOrEmpty()) {
                                styleSheet.SetCssSource(StringUtils.NormalizeNewLines(value));
                            }
                        }
                    }
                    if (NeedsVersionUpgrade(eSpace, new Version(9, 10, 0, 24))) {
                        // Refreshes trigger event names and sets the deferred refresh flag. No
                        // other step sets that flag.
                        eSpace.GetAllChildrenOfType<NRNodes.TriggerEvent>().Apply(t => t.RefreshName());
                       
                        cacheInvalidationsRequired = true;
                    }

                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.AggregationDefaultAvgButNotSupportedClientSide, new Version(10, 0, 1, 0))) {
                        // Aggregate attribute types are refreshed before the deferred cache
                        // refresh below. The refresh therefore sees the types after they have been
                        // recomputed.
                        eSpace.GetAllChildrenOfType<AbstractDataSet>().Apply(ds => RefreshAggregateAttributeType(ds));
                    }

                    if (cacheInvalidationsRequired) {
                        // A single whole-module refresh of outdated cache properties. It runs only
                        // when the trigger-event version step above ran.
                        eSpace.RefreshAllOutdatedCacheProperties();
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UniqueScreenDestinationsInPublicBlocks, new Version(10, 0, 1, 0))) {
                        FixPublicBlocksWithScreenDestinations(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.DateTimeFormatExpressionBuiltinFunctionsClientSide, new Version(10, 0, 1, 0))) {
                        DateFormatFunctions.Upgrade(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemoveSystemWorkflowActions, new Version(10, 0, 1, 0))) {
                        RemoveSystemActionsNotSupported(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ChangeSessionVariableDownloadButtonInvalidSessionMessage, new Version(10, 0, 1, 0))) {
                        ESpace.Upgrader.SessionVariableExceptionMessage.Upgrade(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddOnExceptionFlowToOldRuntime, new Version(10, 0, 1, 0))) {
                        ESpace.Upgrader.AddOnExceptionFlowToOldRuntime.Upgrade(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeSetGlobalErrorHandlerBuiltinAction, new Version(10, 0, 1, 0))) {
                        ESpace.Upgrader.SetGlobalErrorHandlerOldRuntime.Upgrade(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RenameList_Filter_to_ListFilter, new Version(10, 0, 1, 0))) {
                        // With the null-conditional call, nothing happens if no built-in script
                        // action has the List_Filter key. Otherwise the first match is renamed to
                        // ListFilter.
                        eSpace.BuiltinScriptActions.FirstOrDefault(a => a.Key == FixedKeys.List_Filter)?.SetName("ListFilter");
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemoveClientLogicForOfflineDataSyncBlock, new Version(10, 0, 1, 0))) {
                        RemoveUnregisterAPIFromOfflineDataSyncBlock(eSpace);
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.GetImplicitParametersFromQueryByDefault, new Version(10, 0, 1, 0))) {

                        // Clears the inferred names of the implicit parameters of every data set,
                        // so the names are inferred again from the queries.
                        eSpace.GetAllChildrenOfType<AbstractDataSet>().SelectMany(ds => ds.ImplicitParameters).Apply(ip => ip.InvalidateInferredName());
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.CategorizeParameters, new Version(10, 0, 1, 0))) {
                        // The expression iteration visitor runs only when the module isn't already
                        // marked for an expression reparse and the JS-model block hasn't rebound
                        // every expression.
                        if(!eSpace.NeedsExpressionsReparse && !skipActionParentReparseOfExpressions) {
                            eSpace.Accept(new ExpressionElementIterationInfoUpgrader());
                        }
                    }
                    
                    // Needs the new runtime and an existing splash screen. Without the null check
                    // the move step would have no screen to work on.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MoveResourcesManagerToPublicAPIInSplashScreen, new Version(10, 0, 1, 0)) && eSpace.IsNewRuntime && eSpace.SplashScreen != null) {
                        MoveResourcesManagerToPublicAPIInSplashScreen(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AnalyzeCssFileDependenciButNotUseUrlSilkForContent, new Version(10, 0, 1, 0))) {
                        foreach (WebStyleSheet styleSheet in eSpace.GetAllChildrenOfType<WebStyleSheet>().ToArray()) {
                            // Only style sheets with a parsed CSS source are reparsed. Sheets
                            // whose CssSource is null are skipped.
                            if(styleSheet.CssSource != null) {
                                styleSheet.CssSource.Reparse();
                            }
                        }
                    }

                    // Protected modules, as judged by their key, are excluded from the
                    // application-loading and public API rewrite.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.EspaceApplicationLoadingStage, new Version(10, 0, 1, 0)) && !Constants.IsProtectedModule(eSpace.Key)) {
                        ChangeApplicationLoadingAndPublicAPIUsages(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ChangeIsUpgradingVersionToProperty, new Version(10, 0, 1, 0))) {
                        ChangeIsUpgradingVersionToProperty(eSpace);
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AttributeNameChangesIntoOriginalName, new Version(10, 0, 1, 0))) {
                        // Copies each attribute's current name into its original name.
                        CopyAttributeNameToOriginalName(eSpace);
                    }
                    if (NeedsVersionUpgrade(eSpace, new Version(10, 0, 0, 402))) {
                        OrganizeMobileSilkPatterns(eSpace);
                    }
                    if (NeedsFeatureUpgrade(eSpace, LuvlyFeatures.NewMobileBottomBarDefaultThemeAndIconChanges, new Version(10, 0, 1, 0)) && eSpace.IsNewRuntime) {
                        // Only custom roles are affected: the registered and anonymous roles are
                        // filtered out. The list is materialized with ToArray before any role is
                        // changed.
                        foreach (AbstractRole role in eSpace.GetAllChildrenOfType<AbstractRole>().Where(r => !r.IsRegistered && !r.IsAnonymous).ToArray()) {
                            // Reference roles are never made persistent. Every role that passes
                            // the filter is still invalidated, whether or not its persistence
                            // changed.
                            if (!(role is ReferenceRole) && !role.IsPersistent) {
                                role.IsPersistent = true;
                            }
                            role.InvalidateSelfVerifyCache();
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeListFilterSemantics, new Version(10, 0, 1, 0))) {
                        UpgradeListFilterSemantics(eSpace);
                    }
                    if(NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReparseArgumentTypeConversions, new Version(10, 0, 1, 0))) {
                        foreach(Argument arg in eSpace.GetAllChildrenOfType<Argument>()) {
                            // Only arguments with no value type conversion are considered. Named
                            // record types always refresh; anonymous structures refresh only when
                            // they hold exactly one attribute. For example, a structure with two
                            // attributes is left unchanged.
                            if(arg.ValueTypeConversion == null) {
                                if(arg.Type is AbstractNamedRecord) {
                                    arg.RefreshTypeConversions(true);
                                } else {
                                    if(arg.Type is AnonymousStructure structure && structure.Attributes.IsSingle()) {
                                        arg.RefreshTypeConversions(true);
                                    }
                                }
                            }
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddErrorMessageToLifecycleEvents, new Version(10, 0, 1, 0))) {
                        eSpace.GetAllChildrenOfType<NREvents.AbstractLifecycleEvent>().Apply(e => e.InvalidateSelfVerifyCache());
                    }

                    if(NeedsFeatureUpgrade(eSpace, UpgraderFeatures.SetUpgradeMessageDefaultValue, new Version(10, 0, 100, 0))) {
                        SetUpgradeMessageDefaults(eSpace);
                    }

                    if (NeedsVersionUpgrade(eSpace, new Version(10, 0, 101, 0))) {
                        // Searches both the roles collection and the references collection. Any
                        // role found without an associated exception gets one created.
                        foreach (var role in eSpace.GetAllChildrenOfType<AbstractRole>(ESpace.RolesCollectionMetadata, ESpace.ReferencesCollectionMetadata)) {
                            if(role.AssociatedException == null) {
                                // The new RoleException isn't assigned to anything, so the call is
                                // made for what its constructor does with the module and the role.
                                new RoleException(eSpace, role);
                            }
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RegenerateTopLevelReferenceableElementsHashes, new Version(10, 0, 1, 0))) {
                        // Each own image, script and resource is reported as changed, and each
                        // call gets its own empty HashSet.
                        eSpace.Images.Apply(img => eSpace.OnTopLevelReferenceableElementChanged(img, new HashSet<ITopLevelReferenceableElement>()));
                        eSpace.Scripts.Apply(s => eSpace.OnTopLevelReferenceableElementChanged(s, new HashSet<ITopLevelReferenceableElement>()));
                        eSpace.Resources.Apply(r => eSpace.OnTopLevelReferenceableElementChanged(r, new HashSet<ITopLevelReferenceableElement>()));

                        // Referenced images, scripts and resources have their signature hashes
                        // regenerated instead of being reported as changed.
                        foreach (var reference in eSpace.References) {
                            reference.ReferenceImages.Apply(img => eSpace.RegenerateReferenceElementSignatureHash(img));
                            reference.ReferenceScripts.Apply(s => eSpace.RegenerateReferenceElementSignatureHash(s));
                            reference.ReferenceResources.Apply(r => eSpace.RegenerateReferenceElementSignatureHash(r));
                        }
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.FixThemeSilkFoldersIntoDefaultFolder, new Version(10, 0, 999, 101))) {
                        // New-runtime themes, both the module's own and those from every
                        // reference, are processed in a single pass.
                        eSpace.NRThemes.Cast<NewRuntime.AbstractTheme>()
                              .Concat(from reference in eSpace.References
                                      from theme in reference.NRReferenceThemes.Cast<NewRuntime.AbstractTheme>()
                                      select theme)
                              .Apply(t => {
                                  // Fixed and fluid grids get at least one column and a column
                                  // width of at least 1. For example, GridColumns 0 becomes 1,
                                  // while 12 stays 12.
                                  if (t.UseGrid.IsOneOf(GridType.Fixed, GridType.Fluid)) {
                                      t.GridColumns = Math.Max(1, t.GridColumns);
                                      t.ColumnWidth = Math.Max(1, t.ColumnWidth);
                                  }
                                  t.InvalidateSelfVerifyCache();
                                  // The invisible style sheet is recomputed after the clamping, so
                                  // it is built from the corrected grid values.
                                  t.ComputeInvisibleStyleSheet();
                              });
                        // Same treatment for classic-runtime themes, own and referenced, with the
                        // same clamping and recomputation.
                        eSpace.Themes.Cast<AbstractTheme>()
                              .Concat(from reference in eSpace.References
                                      from theme in reference.ReferenceThemes.Cast<AbstractTheme>()
                                      select theme)
                              .Apply(t => {
                                  if (t.UseGrid.IsOneOf(GridType.Fixed, GridType.Fluid)) {
                                      t.GridColumns = Math.Max(1, t.GridColumns);
                                      t.ColumnWidth = Math.Max(1, t.ColumnWidth);
                                  }
                                  t.InvalidateSelfVerifyCache();
                                  t.ComputeInvisibleStyleSheet();
                              });
                    }

                    // For each interactive content node, its data actions and screen data sets are
                    // combined and each one's verify cache is invalidated recursively.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.FixScreenLifecycleEventsWithSubmitsImplicitLogic, new Version(10, 0, 999, 101))) {
                        (from interactiveWidget in eSpace.GetAllChildrenOfType<NRNodes.AbstractWebInteractiveContentNode>()
                         from implicitLogicNode in interactiveWidget.DataActions.Cast<AbstractObject>().Concat(interactiveWidget.ScreenDataSets)
                         select implicitLogicNode)
                          .Apply(o => o.RecursiveInvalidateVerifyCache());
                    }

                    // Only new-runtime modules. Every client action of every block has a name
                    // clash forced, with ChangedProperty as the reason.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddForceReloadToClientScreenActionFlows, new Version(10, 0, 201, 0)) && eSpace.IsNewRuntime) {
                        (from block in eSpace.GetAllChildrenOfType<NRNodes.WebBlock>()
                         from action in block.ClientActions
                         select action)
                         .Apply(action => action.ForceNameClash(RefreshReason.ChangedProperty, false));
                    }

                    if(NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemoveListFilterDuplicateOutput, new Version(10, 0, 201, 0))) {
                        RemoveListFilterDuplicateOutput(eSpace);
                    }

                    if(NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RecalculateEntityHashToConsiderStructureRelations, new Version(10, 0, 400, 0))) {
                        // Clears only the compilation hashes of entities, so they are computed
                        // again when next needed.
                        eSpace.GetAllChildrenOfType<Entity>().Apply(e => e.InvalidateHashes (HashType.Compilation));
                    }

                    if(NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RefreshScreenInputsDestinationOutputs, new Version(10, 0, 400, 0))) {
                        // Only objects that are currently invalid refresh their type conversions.
                        // Valid objects keep their existing conversions.
                        eSpace.GetAllChildrenOfType<IObjectWithTypeConversions>().Apply(o => {
                            if (!o.AsAbstractObject.IsValid) {
                                o.RefreshTypeConversions(true);
                            }
                        });
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeEntityUploadActionsClientValidations, new Version(10, 0, 800, 0))) {
                        FixClientEntityActionTypes(eSpace);
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RemoveUnusedFragments, new Version(10, 99))) {
                        // Removes unused fragments from the whole module.
                        eSpace.RemoveUnusedFragments();
                    }

                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.RefreshWidgetBlocksParameters, new Version(10, 99))) {
                        (from block in eSpace.GetAllChildrenOfType<AbstractReferenceWebBlock>()
                        select block).Apply(block => block.FixParameterTypes());
                    }

                    if(NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ClearTextResourcesInAbstractObjectsThatOnlyUseTypes, new Version(10,99))) {
                        // Visits the module itself as well as every descendant, clearing text
                        // resources on each one.
                        eSpace.DoForSelfAndAllChildren (obj => ClearUnusedTextResources(obj));
                    }

                    // Lifecycle events are found inside each interactive content node, and their
                    // scalability warnings are invalidated.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReparseLifecycleEventLocalVariables, new Version(10, 99))) {
                        (from block in eSpace.GetAllChildrenOfType<NRNodes.AbstractWebInteractiveContentNode>()
                        select block).Apply(n => {
                            (from lifecycleEvent in n.GetAllChildrenOfType<NREvents.AbstractLifecycleEvent>()
                            select lifecycleEvent).Apply(evt => evt.InvalidateScalabilityWarning());
                            });
                        }

                    // Every JavaScript node re-verifies, so its message validation is run again.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.JSNodeMessageValidation, new Version(10, 99))) {
                        (from node in eSpace.GetAllChildrenOfType<NRNodes.JavascriptNode>()
                         select node).Apply(n => n.InvalidateSelfVerifyCache());
                    }

                    // Every entity attribute re-verifies. The block a few lines below has the same
                    // guard and body.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.PreventRenameVariableImageEntityAttribute, new Version(10, 99))) {
                        (from node in eSpace.GetAllChildrenOfType<EntityAttribute>()
                         select node).Apply(n => n.InvalidateSelfVerifyCache());
                    }

                    // Every image re-verifies, so its name is checked again.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.PreventReservedWordImageNames, new Version(10, 99))) {
                        (from image in eSpace.GetAllChildrenOfType<AbstractImage>()
                         select image).Apply(n => n.InvalidateSelfVerifyCache());
                    }
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.PreventRenameVariableImageEntityAttribute, new Version(10, 99))) {
                        (from node in eSpace.GetAllChildrenOfType<EntityAttribute>()
                         select node).Apply(n => n.InvalidateSelfVerifyCache());
                    }

                    // Every data set re-verifies, so its query is checked again.
                    if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReparseOSQLQueriesInInvalidDataSets, new Version(10, 99))) {
                        (from node in eSpace.GetAllChildrenOfType<AbstractDataSet>()
                         select node).Apply(dataset => dataset.InvalidateSelfVerifyCache());
                    }
                }
            }
        }
    }
}
