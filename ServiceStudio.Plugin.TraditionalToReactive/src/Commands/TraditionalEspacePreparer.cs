/*
 * Prepares a traditional web module for conversion to reactive, running every step with change
 * tracking off and inside one command. PrepareESpace classifies session variables and maps each
 * referenced traditional module to a converted reference by reading conversion notices in
 * reference descriptions. It asks the user to confirm when modules, entities or roles will not
 * carry over, then builds an element-level map by loading the converted references into a
 * temporary module. It then prepares web blocks and then screens flow by flow, mocks themes, and
 * replaces still-unconverted referenced blocks and screens with local mocks in a ToBeFixed flow.
 * The instance fields carry results between steps, so GetEspaceConversionsMapping must run before
 * GetReferenceElementMapping.
 */
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive;
using ServiceStudio.Plugin.TraditionalToReactive.Commands;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using ExtensionMethods = ServiceStudio.Plugin.TraditionalToReactive.Helpers.ExtensionMethods;
using IInputParameter = BridaNia.Model.IInputParameter;

namespace ServiceStudio.Commands;

public sealed class TraditionalEspacePreparer
{
    /// <summary>
    /// Maps the key of each referenced block or screen that had no converted counterpart to the key
    /// of the local mock made for it. It is reset at the start of
    /// ProcessScreensAndWebBlocksReferences, filled by the two Convert methods, and read by the
    /// fix-up passes that repoint instances and theme layouts.
    /// </summary>
    internal Dictionary<ObjectKey, ObjectKey> MockReferenceKeyMap = [];

    /// <summary>
    /// Maps the key of each traditional reference used in the UI to the key of the reference whose
    /// description says it was converted from it; assigned from GetEspaceConversionsMapping's
    /// result.
    /// </summary>
    internal Dictionary<ObjectKey, ObjectKey> MigratedReferenceKeyMap = [];
    /// <summary>
    /// Maps each converted reference key to that reference's name. GetEspaceConversionsMapping sets
    /// an entry for every value it puts in its key map, so GetReferenceElementMapping can look up a
    /// name for each key.
    /// </summary>
    internal Dictionary<ObjectKey, string> MigratedReferenceNameMap = [];
    /// <summary>
    /// Keyed by (traditional reference key, original key of a flow, block, screen, theme or image
    /// in it), giving the original key of the same-named element in the converted reference.
    /// </summary>
    internal Dictionary<(ObjectKey, ObjectKey), ObjectKey> MigratedElementsMap = [];
    /// <summary>
    /// The same set is passed to every block and screen preparer call, so whatever one call adds is
    /// visible to later calls.
    /// </summary>
    internal HashSet<ConvertedFlowKey> BundledFlows = [];

    /// <summary>
    /// Filled in step 0, before any conversion, and replaced wholesale on each run; it starts as an
    /// empty map, so reads made before preparation find no entries.
    /// </summary>
    internal IReadOnlyDictionary<ObjectKey, SessionVariableClassification> SessionVariableClassifications { get; private set; } = new Dictionary<ObjectKey, SessionVariableClassification>();
    /// <summary>
    /// Key of the ToBeFixed flow that holds the mocks. It is set only when
    /// ProcessScreensAndWebBlocksReferences finds something to mock; otherwise it keeps whatever it
    /// held before.
    /// </summary>
    internal ObjectKey ToBeFixedKey;

    /// <summary>
    /// Returns true only when every step ran to the end. Each return inside the command lambda
    /// exits only the lambda, so a cancellation or a user answer other than Yes leaves success
    /// false.
    /// </summary>
    public bool PrepareESpace(ESpace eSpace, MockAggregatorPresenter mockAggregator, Action<string> setStatusMessage, CancellationToken cancellationToken)
    {
        var success = false;

        eSpace.DoWithoutTrackingChanges(() =>
        {
            Command.Execute(mockAggregator.GetPresenterContext(), "Prepare to Reactive", () =>
            {
                // STEP 0 - Classify Session Variables
                // Need to compute this before because we need the classification during the conversion
                SessionVariableClassifications = SessionVariableConversion.ClassifyAll(eSpace);

                // STEP 1 - Get the information about migrated references
                var existingWebBlocks = new HashSet<string>();
                setStatusMessage("Retrieving converted modules information...");
                // Materialized because it is enumerated several times: for the key comparison
                // below, for the list of unprepared modules, and twice inside
                // GetEspaceConversionsMapping.
                var referencesBeingUsedInUi = EspaceUtils.GetTraditionalReferencesBeingUsedInUi(eSpace).ToArray();
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Must come before GetReferenceElementMapping, because this call also sets
                // MigratedReferenceNameMap, which that method reads.
                MigratedReferenceKeyMap = GetEspaceConversionsMapping(eSpace, referencesBeingUsedInUi, mockAggregator);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // STEP 1 - Validate user choices and cancel if not applicable
                // First verify if referenced modules were "Converted to Reactive"
                if (!(from r in referencesBeingUsedInUi select r.ReferenceKey).HasSameElementsIgnoreOrder(MigratedReferenceKeyMap.Keys))
                {
                    // Get the list of not "converted to reactive" modules
                    var notPreparedModules = referencesBeingUsedInUi
                        .ExceptBy(MigratedReferenceKeyMap.Keys, r => r.ReferenceKey)
                        .Select(r => r.GetOriginalNameOrName())
                        .Order();

                    // Each unmatched module becomes one indented bullet line, sorted by name. For
                    // a single module the message reads "module … is"; otherwise it reads "modules
                    // … are".
                    var lineDescription = from m in notPreparedModules
                                          select "    • " + m;

                    var conversionMessage = string.Join(Environment.NewLine, lineDescription);

                    // Any answer other than Yes stops the preparation. Yes continues even though
                    // those modules have no mapping, so their used blocks and screens may get
                    // mocks in step 8.
                    if (Runtime.Instance.ShowMessage(mockAggregator, TraditionalToReactiveMessageId.TraditionalProducersNotPreparedToReactive, notPreparedModules.IsSingle() ? "module" : "modules",
                            notPreparedModules.IsSingle() ? "is" : "are", conversionMessage) != ShowMessageResult.Yes)
                    {
                        return;
                    }
                }

                // Both checks may prompt. The entity check runs first, so declining it means the
                // role prompt is never shown.
                if (!ValidateReusableEntities(eSpace, mockAggregator))
                {
                    return;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                if (!ValidateReusableRoles(eSpace, mockAggregator))
                {
                    return;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Passes this instance so that the method reads the two reference maps just built.
                MigratedElementsMap = GetReferenceElementMapping(eSpace, mockAggregator, this);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                setStatusMessage("Creating and replacing BPT action wrappers...");
                TraditionalEspaceWebNodeMethodsPreparer.CreateAndReplaceBptActionWrappers(eSpace);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                TraditionalEspaceWebNodeMethodsPreparer.RemoveEmailNodesFromUserActions(eSpace);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                TraditionalEspaceWebNodeMethodsPreparer.RemoveEmailNodesFromActivityFlows(eSpace);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Flows are handled in name order, and so are the blocks and screens inside each
                // flow. As a result, which of two same-named nodes keeps its name depends only on
                // the names.
                var flows = eSpace.WebFlows.ToList();
                flows.Sort((x, y) => x.Name.CompareTo(y.Name));
                var totalFlows = flows.Count();
                var currentFlow = 0;
                foreach (var flow in flows)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    currentFlow++;
                    // The total counts every node in the flow, not only blocks, so the block
                    // counter shown can stay below it.
                    var totalNodes = flow.Nodes.Count();
                    var currentNode = 0;
                    var webBlocks = flow.Nodes.OfType<WebBlock>().ToList();
                    webBlocks.Sort((x, y) => x.Name.CompareTo(y.Name));
                    foreach (var webBlock in webBlocks)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        currentNode++;

                        setStatusMessage($"Preparing WebBlocks...\r\n\r\n Flow {currentFlow} of {totalFlows}\r\n  {flow.Name}\r\n\r\n" +
                                         $"  WebBlock {currentNode} of {totalNodes}\r\n  {webBlock.Name}");
                        // existingWebBlocks is shared with the screen loop below, so display names
                        // must be unique across the blocks and screens of all flows. A repeated
                        // name is replaced by a generated one, which is also added to the set so
                        // later nodes cannot reuse it.
                        if (!existingWebBlocks.Add(webBlock.DisplayName))
                        {
                            var newName = EspaceUtils.GenerateUniqueName(webBlock.DisplayName, existingWebBlocks);
                            webBlock.SetName(newName);
                            existingWebBlocks.Add(newName);
                        }

                        TraditionalEspaceWebBlockPreparer.PrepareWebBlock(webBlock, mockAggregator, BundledFlows);
                    }
                }

                // A second pass over the same sorted flows runs only after every block has been
                // prepared; the counter is reset so progress restarts at flow 1.
                currentFlow = 0;
                foreach (var flow in flows)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    currentFlow++;
                    var totalNodes = flow.Nodes.Count();
                    var currentNode = 0;
                    var screens = flow.Nodes.OfType<WebScreen>().ToList();
                    screens.Sort((x, y) => x.Name.CompareTo(y.Name));
                    foreach (var screen in screens)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        currentNode++;

                        setStatusMessage($"Preparing WebScreens...\r\n\r\n Flow {currentFlow} of {totalFlows}\r\n  {flow.Name}\r\n\r\n" +
                                         $"  WebScreen {currentNode} of {totalNodes}\r\n  {screen.Name}");
                        // A screen is renamed if its display name matches any block or any earlier
                        // screen.
                        if (!existingWebBlocks.Add(screen.DisplayName))
                        {
                            var newName = EspaceUtils.GenerateUniqueName(screen.DisplayName, existingWebBlocks);
                            screen.SetName(newName);
                            existingWebBlocks.Add(newName);
                        }

                        TraditionalEspaceWebScreenPreparer.PrepareWebScreen(screen, mockAggregator, BundledFlows);
                    }
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                TraditionalEspaceWebNodeMethodsPreparer.PrepareResourceContentReferers(eSpace);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // STEP 5 - Theme Preparation
                setStatusMessage("Preparing Themes mocks...");
                // Receives the element map built above, so it needs GetReferenceElementMapping to
                // have run first.
                TraditionalEspaceWebNodeMethodsPreparer.MockReferencedThemes(eSpace, MigratedElementsMap);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // STEP 8 - Handle WebBlocks and WebScreens references not converted
                setStatusMessage("Preparing Screens and WebBlocks mocks...");
                // Runs last, so it sees the references left after every earlier step. It fills
                // MockReferenceKeyMap and may add the ToBeFixed flow.
                ProcessScreensAndWebBlocksReferences(eSpace, MigratedElementsMap, this);

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                success = true;
            });
        });

        // Anonymous-type cleanup runs only after a complete preparation, outside the untracked
        // command.
        if (success)
        {
            eSpace.RemoveInvalidAnonymousTypes(false);
        }
        return success;
    }

    private static bool ValidateReusableEntities(ESpace eSpace, MockAggregatorPresenter mockAggregator)
    {
        // An entity stays reusable only when it is public and either static or not exposed
        // read-only. For example, a public, non-static entity with ExposeReadOnly set is listed,
        // as is every non-public entity.
        var entitiesToReference = eSpace.Entities.Where(entity =>
                entity.Public &&
                (entity.IsStaticEntity || !entity.ExposeReadOnly)
            ).ToList();
        var entitiesThatWillBePrivate =
            (from entity in eSpace.Entities
             where !entitiesToReference.Contains(entity)
             select entity.Name).OrderBy(n => n).ToList();

        if (entitiesThatWillBePrivate.Count > 0)
        {
            var lineDescription =
                from m in entitiesThatWillBePrivate
                select "        •  " + m;
            var conversionMessage = string.Join(Environment.NewLine, lineDescription);
            // Shown only when some entity would lose reuse; false means the user did not answer
            // Yes.
            if (Runtime.Instance.ShowMessage(mockAggregator,
                    TraditionalToReactiveMessageId.TraditionalEntitesPreparedToReactive, "entities",
                    conversionMessage) != ShowMessageResult.Yes)
            {
                return false;
            }
        }

        return true;
    }

    private static bool ValidateReusableRoles(ESpace eSpace, MockAggregatorPresenter mockAggregator)
    {
        // Every non-public role is listed. With none, no prompt is shown and the check passes.
        var rolesThatWillBePrivate = eSpace.Roles.Where(role => !role.Public).ToList();
        if (rolesThatWillBePrivate.Count > 0)
        {
            var lineDescription =
                from m in rolesThatWillBePrivate
                select "        •  " + m.Name;
            var conversionMessage = string.Join(Environment.NewLine, lineDescription);
            if (Runtime.Instance.ShowMessage(mockAggregator,
                    TraditionalToReactiveMessageId.TraditionalRolesPreparedToReactive, "roles",
                    conversionMessage) != ShowMessageResult.Yes)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Matches each given reference to a converted one by parsing the conversion notice in the
    /// converted reference's description: regex group 1 is the original module name and group 2 its
    /// key. Matching by name is tried first for all references, then matching by key for those
    /// still unmatched. References with no match are absent from the result, which PrepareESpace
    /// detects by comparing key sets. The method also replaces MigratedReferenceNameMap as a side
    /// effect.
    /// </summary>
    public Dictionary<ObjectKey, ObjectKey> GetEspaceConversionsMapping(ESpace eSpace, IEnumerable<Reference> referencesToCheck, MockAggregatorPresenter mockAggregator)
    {
        var migrationInformation = new Dictionary<(string, ObjectKey), (string, ObjectKey)>();
        var migratedReferenceKeyMap = new Dictionary<ObjectKey, ObjectKey>();
        var migratedReferenceNameMap = new Dictionary<ObjectKey, string>();
        var referencesManager = new ReferencesManager(mockAggregator, eSpace, skipInitialization: true);

        // Save the information from migrated references
        foreach (var reference in referencesManager.GetReferencesList())
        {
            // References without a description get Match.Empty, whose Success is false, so they
            // are skipped.
            var match = !string.IsNullOrEmpty(reference.Description) ?
                    MigrationConstants.ConversionNoticeRegex.Match(reference.Description) :
                Match.Empty;

            if (match.Success)
            {
                var originalRefName = match.Groups[1].Value;
                var originalRefKey = ObjectKey.Parse(match.Groups[2].Value);
                // If two converted references carry the same original name and key, the later one
                // overwrites the earlier.
                migrationInformation[(originalRefName, originalRefKey)] = (reference.Name, reference.Key);
            }
        }

        // Look for matching references because they weren't migrated with duplicated "Convert to Reactive" (BETA result)
        foreach (var currentRef in referencesToCheck)
        {
            // FirstOrDefault over the dictionary returns a default pair with a null name when
            // nothing matches. Regex group values are never null, so a null Item1 means no match.
            // If several entries share the name, the first in enumeration order wins.
            var conversionInfo = migrationInformation.FirstOrDefault(p => p.Key.Item1 == currentRef.Name);
            if (conversionInfo.Key.Item1 != null)
            {
                migratedReferenceKeyMap[currentRef.ReferenceKey] = conversionInfo.Value.Item2;
                migratedReferenceNameMap[conversionInfo.Value.Item2] = conversionInfo.Value.Item1;
            }
        }

        // Try again to match any reference
        foreach (var currentRef in referencesToCheck)
        {
            // Key matching only fills gaps: a reference already matched by name keeps that match
            // even if another notice carries its exact key.
            if (!migratedReferenceKeyMap.ContainsKey(currentRef.ReferenceKey))
            {
                var conversionInfo = migrationInformation.FirstOrDefault(p => p.Key.Item2 == currentRef.ReferenceKey);
                if (conversionInfo.Key.Item1 != null)
                {
                    migratedReferenceKeyMap[currentRef.ReferenceKey] = conversionInfo.Value.Item2;
                    migratedReferenceNameMap[conversionInfo.Value.Item2] = conversionInfo.Value.Item1;
                }
            }
        }

        MigratedReferenceNameMap = migratedReferenceNameMap;
        return migratedReferenceKeyMap;
    }

    /// <summary>
    /// Builds element-level mappings by loading the converted references into a temporary module,
    /// disposed on exit, and pairing elements by original name. For example, if traditional
    /// reference R has flow Layouts with block Header, and R's converted reference has flow Layouts
    /// with block Header, the result maps (R's key, Header's original key) to the converted
    /// Header's original key. Elements with no same-named match are left out.
    /// </summary>
    public Dictionary<(ObjectKey, ObjectKey), ObjectKey> GetReferenceElementMapping(
        ESpace eSpace,
        MockAggregatorPresenter mockAggregator,
        TraditionalEspacePreparer preProcess)
    {
        var migratedReferences = new Dictionary<(ObjectKey, ObjectKey), ObjectKey>();
        using (var migratedEspace = ESpace.CreateForRefreshReferences(
                   SegmentationKind.WebResponsive,
                   true))
        {
            ReferencesManager? referencesMananger = null;

            foreach (var reference in preProcess.MigratedReferenceKeyMap)
            {
                // The name-map indexer throws if a converted key has no name, so both maps must
                // come from the same GetEspaceConversionsMapping call.
                var originalReference = new Reference(migratedEspace, preProcess.MigratedReferenceNameMap[reference.Value])
                {
                    ReferenceKey = reference.Value
                };

                migratedEspace.References.Add(originalReference);
            }

            referencesMananger = new ReferencesManager(
                mockAggregator,
                migratedEspace,
                false);

            // Marks every added reference as checked before the commit below.
            foreach (var reference in preProcess.MigratedReferenceKeyMap)
            {
                var refWrapper = new ReferenceWrapper(referencesMananger.GetReferenceInfo(reference.Value), referencesMananger);
                referencesMananger.SetIsChecked(refWrapper.GetMatch(), true);
            }

            referencesMananger!.CommitRefreshReferences("Manage Dependencies");

            foreach (var @ref in preProcess.MigratedReferenceKeyMap)
            {
                // SingleOrDefault throws if more than one element matches. Flows, blocks, screens,
                // themes and images below are matched the same way by original name, so duplicate
                // names in the converted reference would throw too.
                var eSpaceRef = eSpace.References.SingleOrDefault(r => r.ReferenceKey == @ref.Key);
                var migratedRef = migratedEspace.References.SingleOrDefault(r => r.ReferenceKey == @ref.Value);

                foreach (var eSpaceRefWf in eSpaceRef.ReferenceWebFlows)
                {
                    var originalFlowName = eSpaceRefWf.OriginalName;
                    var migratedRefNRWebFlow = migratedRef.ReferenceNRWebFlows.SingleOrDefault(rth => rth.OriginalName == originalFlowName);
                    if (migratedRefNRWebFlow is not null)
                    {
                        // The flow itself is mapped, and its blocks and screens are searched only
                        // inside the matched converted flow.
                        migratedReferences[(@ref.Key, eSpaceRefWf.OriginalKey)] = migratedRefNRWebFlow.OriginalKey;
                        foreach (var eSpaceRefNode in eSpaceRefWf.ReferenceWebBlocks)
                        {
                            var originalName = eSpaceRefNode.OriginalName;
                            var migratedRefNode =
                                migratedRefNRWebFlow.ReferenceWebBlocks.SingleOrDefault(rth => rth.OriginalName == originalName);

                            if (migratedRefNode is not null)
                            {
                                migratedReferences[(@ref.Key, eSpaceRefNode.OriginalKey)] = migratedRefNode.OriginalKey;
                            }
                        }

                        foreach (var eSpaceRefNode in eSpaceRefWf.ReferenceWebScreens)
                        {
                            var originalName = eSpaceRefNode.OriginalName;
                            var migratedRefNode =
                                migratedRefNRWebFlow.ReferenceWebScreens.SingleOrDefault(rth => rth.OriginalName == originalName);

                            if (migratedRefNode is not null)
                            {
                                migratedReferences[(@ref.Key, eSpaceRefNode.OriginalKey)] = migratedRefNode.OriginalKey;
                            }
                        }
                    }
                }

                // Themes and images are matched at the reference level, whether or not any flow
                // matched.
                foreach (var eSpaceRefTh in eSpaceRef.ReferenceThemes)
                {
                    var originalName = eSpaceRefTh.OriginalName;
                    var migratedRefTh =
                        migratedRef.NRReferenceThemes.SingleOrDefault(rth => rth.OriginalName == originalName);
                    if (migratedRefTh is not null)
                    {
                        migratedReferences[(@ref.Key, eSpaceRefTh.OriginalKey)] = migratedRefTh.OriginalKey;
                    }
                }

                foreach (var eSpaceRefIm in eSpaceRef.ReferenceImages)
                {
                    var originalName = eSpaceRefIm.OriginalName;
                    var migratedRefIm =
                        migratedRef.ReferenceImages.SingleOrDefault(rth => rth.OriginalName == originalName);

                    if (migratedRefIm is not null)
                    {
                        migratedReferences[(@ref.Key, eSpaceRefIm.OriginalKey)] = migratedRefIm.OriginalKey;
                    }
                }
            }
            return migratedReferences;
        }
    }

    /// <summary>
    /// Creates local mocks for referenced traditional blocks and screens that are used outside
    /// references and have no converted match, then repoints uses of them. A block needs at least
    /// one non-reference referer, must not be in ConvertedWidgets, and must lack an entry in
    /// migratedReferences. A screen instead needs every referer to be a non-reference one, which
    /// also holds for a screen with no referers.
    /// </summary>
    internal void ProcessScreensAndWebBlocksReferences(
        ESpace eSpace,
        Dictionary<(ObjectKey, ObjectKey), ObjectKey> migratedReferences,
        TraditionalEspacePreparer preProcess)
    {
        // Reset so that the fix-up passes use only mocks made in this call.
        preProcess.MockReferenceKeyMap = [];
        var referencesToNotMigratedNodes = from reference in eSpace.References
                                           from wf in reference.ReferenceWebFlows
                                           select wf;

        var referencedWebBlocksToConvert = (from wb in referencesToNotMigratedNodes.SelectMany(f => f.ReferenceWebBlocks)
                                            where wb.Referers.Any(r => !ExtensionMethods.RefererIsReference(r)) &&
                                                  !MigrationConstants.ConvertedWidgets.ContainsKey(wb.OriginalKey) &&
                                                  !migratedReferences.ContainsKey((wb.Parent.Parent.ReferenceKey,
                                                      wb.OriginalKey))
                                            select wb).ToList();

        var referencedScreensToConvert = (from wb in referencesToNotMigratedNodes.SelectMany(f => f.ReferenceWebScreens)
                                          where wb.Referers.All(r => !ExtensionMethods.RefererIsReference(r)) &&
                                                !migratedReferences.ContainsKey((wb.Parent.Parent.ReferenceKey,
                                                    wb.OriginalKey))
                                          select wb).ToList();

        // With nothing to mock, no ToBeFixed flow is created and ToBeFixedKey keeps its earlier
        // value.
        if (referencedWebBlocksToConvert.IsNullOrEmpty() && referencedScreensToConvert.IsNullOrEmpty())
        {
            return;
        }

        // All mocks from this call go into one new flow named ToBeFixed.
        var flow = new WebFlow(eSpace, "ToBeFixed");
        preProcess.ToBeFixedKey = flow.Key;

        foreach (var wb in referencedWebBlocksToConvert)
        {
            ConvertReferenceWebBlock(wb, flow, preProcess);
        }

        foreach (var screen in referencedScreensToConvert)
        {
            var convertedScreen = ConvertReferenceWebScreen(screen, flow, preProcess);
            // Screens are repointed right away. Block instances and theme layouts are repointed by
            // the fix-up passes below, through MockReferenceKeyMap.
            screen.ReplaceAllReferences(convertedScreen);
        }
        #region [FIX_ROUTINES]
        // Instances are visited in TopologicalSort order, where nested instances come before the
        // instance containing them. Only instances whose source is a ReferenceWebBlock with a mock
        // in the flow are changed.
        foreach (var wb in TopologicalSort(eSpace.GetAllChildrenOfType<WebBlockInstance>().ToArray()))
        {
            if (wb.SourceWebBlock is ReferenceWebBlock)
            {
                var replacementNode = flow.Nodes.FirstOrDefault(n => n.Key == preProcess.MockReferenceKeyMap.GetValueOrDefault(((AbstractObject)wb.SourceWebBlock).Key));
                if (replacementNode is not null)
                {
                    wb.SourceWebBlock = replacementNode as IServerWebBlock;
                }
            }
        }

        // ToArray takes a snapshot before any layout is reassigned; a theme whose normal layout is
        // a mocked referenced block gets the mock instead.
        foreach (var theme in eSpace.Themes.Where(t => t.NormalPageLayout != null).ToArray())
        {
            if (theme.NormalPageLayout is ReferenceWebBlock normalPageLayoutBlock)
            {
                var replacementNode = flow.Nodes.FirstOrDefault(n => n.Key == preProcess.MockReferenceKeyMap.GetValueOrDefault(normalPageLayoutBlock.Key));
                if (replacementNode is not null)
                {
                    theme.NormalPageLayout = replacementNode as IServerWebBlock;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Builds a local block named flow_block that copies the referenced block's interface. That
    /// covers custom events with their parameters' types and mandatory flags, cloned input
    /// parameters with defaults cleared, and placeholders with their descriptions. For example,
    /// block Header in flow Layouts of module Common becomes Layouts_Header, described as "Common
    /// Layouts\Header". TryAdd keeps the first mock if the same key comes again.
    /// </summary>
    private WebBlock ConvertReferenceWebBlock(ReferenceWebBlock referenceWebBlock, WebFlow flow, TraditionalEspacePreparer preProcess)
    {
        var description = $"{referenceWebBlock.Parent?.Parent.Name} {referenceWebBlock.Parent.Name}\\{referenceWebBlock.Name}";
        var webBlock = new WebBlock(flow, referenceWebBlock.Parent.Name + "_" + referenceWebBlock.Name)
        {
            Description = description
        };

        foreach (var refEvent in referenceWebBlock.DirectChildren.OfType<ReferenceWebBlockCustomEvent>())
        {
            var webBlockEvent = new WebBlockCustomEvent(webBlock, refEvent.Name)
            {
                Description = refEvent.Description, IsMandatory = refEvent.IsMandatory
            };

            foreach (var inputParameter in refEvent.InputParameters)
            {
                var param = new GenericInputParameter(webBlockEvent, inputParameter.Name)
                {
                    Type = inputParameter.Type, IsMandatory = inputParameter.IsMandatory
                };
                webBlockEvent.InputParameters.Add(param);
            }
        }

        // The as-cast with ?. skips any clone that is not an IInputParameter, so only real
        // parameters get their default value cleared.
        foreach (var inputParameter in referenceWebBlock.InputParameters.ToArray())
        {
            (ObjectCloner.CloneObject((AbstractObject)inputParameter, webBlock) as IInputParameter)?.SetDefaultValue(string.Empty);
        }

        foreach (var placeholder in referenceWebBlock.Placeholders.ToArray())
        {
            var refPlaceholder = (ReferencePlaceholder)placeholder;
            var webBlockPlaceholder = new Placeholder(webBlock, refPlaceholder.Name);
            if (refPlaceholder.Description != null)
            {
                webBlockPlaceholder.Description = refPlaceholder.Description;
            }
        }

        webBlock.CreatePreparationWithReminder(description);
        preProcess.MockReferenceKeyMap.TryAdd(referenceWebBlock.Key, webBlock.Key);
        return webBlock;
    }

    /// <summary>
    /// Builds a local screen named and described the same way as ConvertReferenceWebBlock does, but
    /// copies only input parameters; events and placeholders are not copied.
    /// </summary>
    private WebScreen ConvertReferenceWebScreen(ReferenceWebScreen referenceWebScreen, WebFlow flow, TraditionalEspacePreparer preProcess)
    {
        var description = $"{referenceWebScreen.Parent.Parent.Name} {referenceWebScreen.Parent.Name}\\{referenceWebScreen.Name}";

        var webScreen = new WebScreen(flow, referenceWebScreen.Parent.Name + "_" + referenceWebScreen.Name)
        {
            Description = description
        };

        // The new screen's first block instance is removed, so the mock starts without that
        // default widget.
        var defaultContentPlaceholder = webScreen.Widgets.FirstOrDefault(w => w is WebBlockInstance);
        defaultContentPlaceholder?.Delete();

        foreach (var inputParameter in referenceWebScreen.InputParameters.ToArray())
        {
            (ObjectCloner.CloneObject((AbstractObject)inputParameter, webScreen) as IInputParameter)?.SetDefaultValue(string.Empty);
        }

        webScreen.CreatePreparationWithReminder(description);
        preProcess.MockReferenceKeyMap.TryAdd(referenceWebScreen.Key, webScreen.Key);
        return webScreen;
    }

    /// <summary>
    /// Orders instances so that each comes after all its nested instances: DFS pushes an instance
    /// only after its descendants, and Reverse on the stack yields push order. For example, A
    /// containing B gives B, then A. The visited set means each instance appears once, even though
    /// nested instances are also in the input.
    /// </summary>
    private List<WebBlockInstance> TopologicalSort(IEnumerable<WebBlockInstance> webBlocks)
    {
        var visited = new HashSet<WebBlockInstance>();
        var stack = new Stack<WebBlockInstance>();

        foreach (var webBlock in webBlocks)
        {
            if (!visited.Contains(webBlock))
            {
                DFS(webBlock, visited, stack);
            }
        }

        return stack.Reverse().ToList();
    }

    /// <summary>
    /// A post-order walk: children already visited are skipped, which also stops repeated descent
    /// into shared subtrees.
    /// </summary>
    private void DFS(WebBlockInstance webBlock, HashSet<WebBlockInstance> visited, Stack<WebBlockInstance> stack)
    {
        visited.Add(webBlock);
        foreach (var child in webBlock.GetAllChildrenOfType<WebBlockInstance>())
        {
            if (child is not null && !visited.Contains(child))
            {
                DFS(child, visited, stack);
            }
        }
        stack.Push(webBlock);
    }
}
