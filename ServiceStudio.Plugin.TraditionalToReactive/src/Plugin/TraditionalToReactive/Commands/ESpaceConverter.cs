/*
 * Converts a traditional web module into a new reactive module and returns the reactive module, or
 * null when the run is cancelled or fails to produce one. The preparation step clones the source
 * and renames the clone with a "_Reactive" suffix. It strips web flows, session variables, themes,
 * layout references and system actions from the clone, marks it cross-device, then saves it and
 * loads it again. The main pass then runs inside one untracked command on the loaded module. It
 * adds migration references, converts logic, screens, blocks and themes, builds helper functions,
 * swaps traditional widget references for migration ones and prunes unused elements. Steps share
 * the preparer's key and name maps, the static entity and structure maps read during preparation,
 * and the web flow map built by AddUILayout, so their order matters.
 */
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.NewRuntime;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.ProcessNodes;
using ServiceStudio.Model.Signatures;
using static ServiceStudio.Model.Variables;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Verify;
using ServiceStudio.Common;
using ServiceStudio.View;
using ServiceStudio.Plugin.TraditionalToReactive.Commands;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ServerCommunications;
using NRReferenceWebFlow = ServiceStudio.Model.NewRuntime.ReferenceWebFlow;
using NRReferenceWebBlock = ServiceStudio.Model.NewRuntime.ReferenceWebBlock;
using NRReferenceTheme = ServiceStudio.Model.NewRuntime.ReferenceTheme;
using NRClientActionFlow = ServiceStudio.Model.NRFlows.ClientActionFlow;
using RaiseError = ServiceStudio.Model.Nodes.RaiseError;
using IUserRaisableException = ServiceStudio.Model.Interfaces.IUserRaisableException;
using Interfaces = ServiceStudio.Model.Interfaces;
using ITopLevelReferenceElement = ServiceStudio.Model.Interfaces.ITopLevelReferenceElement;
using NRWebBlock = ServiceStudio.Model.NRNodes.WebBlock;
using IAction = ServiceStudio.Model.Interfaces.IAction;
namespace ServiceStudio.Plugin.TraditionalToReactive.Commands;

/// <summary>
/// Holds no state of its own: every step receives the source module, the converted module and the
/// preparer's maps as parameters, and the public entry point chains the steps in a fixed order.
/// </summary>
internal static class ESpaceConverter
{
    /// <summary>
    /// The module passed in is only read by the conversion steps; all changes go to the module
    /// returned by PrepareAndConvertTraditionalESpaceToReactive. A cancel inside the command lambda
    /// only leaves the lambda, so the checks after the command turn it into a null result. The
    /// final value is a further saved and reloaded copy, not the module the steps edited.
    /// </summary>
    public static ESpace ConvertTraditionalToReactive(ESpace eSpace, MockAggregatorPresenter mockAggregator, TraditionalEspacePreparer preProcess, Action<string> setStatusMessage, CancellationToken cancellationToken)
    {
        // Besides the new module, this yields two name maps read from RichWidgets and
        // BridaNiaUIWeb before those references were emptied or deleted. AddReferencesToESpace
        // needs them later to seed the matching migration entities and structures.
        var newESpace = PrepareAndConvertTraditionalESpaceToReactive(eSpace, preProcess, setStatusMessage, out var staticEntityReferences, out var structureReferences, cancellationToken);
        // Null here means preparation was cancelled or the reload produced nothing; no command
        // runs and the caller gets null.
        if (newESpace == null)
        {
            return null;
        }

        // The aggregator is pointed at the converted module before the command starts. The
        // ReferencesManager and the reference refreshes that later take mockAggregator run after
        // this assignment.
        mockAggregator.ActiveESpace = newESpace;

        // Every conversion step runs in this one command, with change tracking off on the new
        // module.
        newESpace.DoWithoutTrackingChanges(() =>
        {
            Command.Execute(mockAggregator.GetPresenterContext(), "Convert to Reactive", () =>
            {
                // The returned flow object is kept so that RemoveIsAllowedToCopyAction removes
                // this exact instance near the end. It exists in the module throughout every step
                // between the two calls.
                var isAllowedToCopyFunction = AddIsAllowedToCopyAction(newESpace);

                // Each return below only ends the command lambda; the checks after the command
                // then make the method return null.
                if (cancellationToken.IsCancellationRequested) return;

                // -------- Add Refs --------
                setStatusMessage("Adding References to reactive module...");
                // References must exist before screens, blocks and functions are converted,
                // because the converted elements bind to the migration, BridaNiaUI and
                // BridaNiaCharts references added here.
                AddReferencesToESpace(newESpace, mockAggregator, staticEntityReferences, structureReferences, preProcess);
                if (cancellationToken.IsCancellationRequested) return;

                // -------- Restore original dependencies import names --------
                FixMigratedDependenciesImportNames(eSpace, newESpace, preProcess.MigratedReferenceKeyMap, preProcess);
                if (cancellationToken.IsCancellationRequested) return;

                // -------- Add Entities --------
                AddEntityReferencesToEspace(newESpace, eSpace);
                if (cancellationToken.IsCancellationRequested) return;

                // -------- Add Roles --------
                AddRoleReferencesToEspace(newESpace, eSpace);
                if (cancellationToken.IsCancellationRequested) return;

                // -------- Logic --------
                setStatusMessage("Adding module Required Script...");
                // Does nothing when the source module has no JavaScript.
                AddModuleRequiredScript(eSpace, newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                setStatusMessage("Converting Session Variables...");
                // Needs the clone's session variables gone, which DeleteSessionVariables did
                // during preparation, so the copies do not clash with leftovers.
                ConvertSessionVariables(eSpace, newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                setStatusMessage("Converting Server Functions into Client Functions...");
                // Shells for all functions are created first and bodies filled later; functions
                // that cannot be copied get a mock body with a reminder.
                ConvertServerFunctionsIntoClientFunctions(eSpace, newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                setStatusMessage("Create CheckRole Client Actions...");
                // One Check<Role>Role client function per non-system role, skipped when a client
                // flow with that name already exists.
                CreateCheckRoleActions(eSpace, newESpace);
                if (cancellationToken.IsCancellationRequested) return;



                // -------- Widgets/Screens --------
                setStatusMessage("Converting UI Screens and Webblocks...");
                // flowMap maps each traditional web flow to the reactive web flow created for it.
                // AddThemesAndSetDefaultTheme reads it, so themes have to come after this step.
                AddUILayout(eSpace, newESpace, cancellationToken, setStatusMessage, preProcess, out var flowMap);
                if (cancellationToken.IsCancellationRequested) return;

                // Applied after screens and blocks exist in the new module, using the
                // classifications gathered by the preparer.
                SessionVariableConversion.Apply(newESpace, preProcess.SessionVariableClassifications);
                if (cancellationToken.IsCancellationRequested) return;

            // -------- Themes --------
            setStatusMessage("Adding Themes and setting DefaultTheme...");
            // Themes are processed here and each converted web flow gets its theme through
            // flowMap; the module default theme is set only if none is set yet.
            AddThemesAndSetDefaultTheme(eSpace, newESpace, flowMap, preProcess);
                if (cancellationToken.IsCancellationRequested) return;

                setStatusMessage("Creating GetExceptionURL Action...");
                // Adds a client function that returns a client variable. It also adds an
                // assignment of that variable to each Error Handler in the exception handler flows
                // of the converted web flows.
                CreateGetExceptionURLFunction(newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                setStatusMessage("Creating GetApplicationName and GetOwnerEspaceIdentifier Actions...");
                // The application name comes from the server when the provider is available. It
                // falls back to the source module name; see GetESpaceApplicationName.
                var appName = GetESpaceApplicationName(eSpace, mockAggregator.ServerCommunicationsProvider);
                CreatePageNameAndOwnerEspaceIdentifier(newESpace, appName);
                if (cancellationToken.IsCancellationRequested) return;

                setStatusMessage("Creating Static Entities' Actions...");
                // Runs after the UI is converted. InnerAddStaticEntityAction adds load logic to
                // each screen or block that refers to the new Get<Entity> client function.
                AddStaticEntitiesActions(newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                // -------- Process Management --------
                if (!Collections.IsEmpty(eSpace.Processes))
                {
                    setStatusMessage("Updating BPT Human Activities...");
                    ConvertHumanActivityDestinations(eSpace, newESpace, preProcess);
                }
                if (cancellationToken.IsCancellationRequested) return;

                // -------- Final --------
                setStatusMessage("Wrapping up...");
                // The traditional RichWidgets, BridaNiaUIWeb and BridaNiaChartsWeb usages are
                // moved to the migration references. After that, those references are deleted or
                // emptied.
                ReplaceTraditionalWidgetReferences(newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                // Reverses the field renames applied at the end of AddReferencesToESpace. Between
                // the two calls, converted expressions bind against the traditional field names.
                RestoreReactiveStructureFieldNames(newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                // Refreshes each migrated dependency by name, after widget references were
                // replaced.
                RefreshAndCleanupConvertedReferences(newESpace, mockAggregator, preProcess);
                if (cancellationToken.IsCancellationRequested) return;

                // Every expression is rebound after new references and data actions were added, so
                // bindings see the current scope.
                RebindExpressionsAfterAggregateCreation(newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                // Appends a line naming the source module and its key; see
                // AddConversionNoteToDescription for the 2000-character limit.
                AddConversionNoteToDescription(eSpace, newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                // Referers are rebuilt here. The cleanup steps below delete elements whose referer
                // count is zero, so they depend on this rebuild.
                RebuildAndVerify(newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                setStatusMessage("Cleaning up unused Logic Actions...");
                // Deletes non-public client actions with no referers, then client action folders
                // with no referers.
                RemoveUnusedLogicActions(newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                setStatusMessage("Cleaning up unused SiteProperties...");
                // Client variables with no referers are deleted.
                RemoveUnusedSiteProperties(newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                // Drops block instance arguments and placeholder arguments whose parameter no
                // longer resolves.
                RemoveStaleWidgetArgumentsAndPlaceholders(newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                setStatusMessage("Cleaning up SiteProperties Data Actions...");
                // Prunes unreferenced outputs of "SiteProperties" data actions and deletes such
                // actions when no output is left.
                RemoveUnusedSitePropertyDataActionOutputs(newESpace);
                if (cancellationToken.IsCancellationRequested) return;

                // Removes the flow created by AddIsAllowedToCopyAction at the start of the
                // command.
                RemoveIsAllowedToCopyAction(newESpace, isAllowedToCopyFunction);

                setStatusMessage("Tidying up flow layouts...");
                // Only client actions listed in the preparer's BundledFlows are laid out again.
                ArrangeConvertedFlows(newESpace, preProcess.BundledFlows);
            });
        });

        // Reached once the command lambda has returned, whether it finished or left early on
        // cancellation.
        if (cancellationToken.IsCancellationRequested) return null;

        if (cancellationToken.IsCancellationRequested) return null;

        setStatusMessage("Verifying module integrity...");
        // The edited module is serialised and loaded again; the loaded copy is what the caller
        // receives.
        return SaveAndReloadConvertedModule(newESpace);
    }

    /// <summary>
    /// Walks every reactive web flow and its direct screens and blocks. It arranges only client
    /// actions whose (screen or block name, action name) pair is in bundledFlows. For example the
    /// key ("Home", "OnSave") arranges the OnSave action of each screen or block named Home.
    /// </summary>
    private static void ArrangeConvertedFlows(ESpace newESpace, ISet<ConvertedFlowKey> bundledFlows)
    {
        // An empty set means nothing was bundled, so no flow is visited.
        if (bundledFlows.Count == 0) return;

        // A snapshot of the flows is iterated, and null or zombie entries are skipped at each
        // level.
        foreach (var webFlow in newESpace.NRWebFlows?.ToArray() ?? [])
        {
            if (webFlow == null || webFlow.IsZombie) continue;

            // Screens and blocks are both cast to their common base, so one loop handles both
            // kinds; only direct children of the web flow are included.
            var screens = webFlow.GetDirectChildrenOfType<WebScreen>().Cast<AbstractWebInteractiveContentNode>();
            var blocks  = webFlow.GetDirectChildrenOfType<WebBlock>().Cast<AbstractWebInteractiveContentNode>();

            foreach (var screen in screens.Concat(blocks))
            {
                if (screen == null || screen.IsZombie) continue;

                // The client actions are copied to an array before any layout runs.
                foreach (var flow in screen.ClientActions.Cast<AbstractFlow>().ToArray())
                {
                    if (flow == null || flow.IsZombie) continue;

                    // Matching is by name pair, so the key must use the names as they stand in the
                    // converted module.
                    if (!bundledFlows.Contains(new ConvertedFlowKey(screen.Name, flow.Name))) continue;

                    SafeArrangeFlow(flow);
                }
            }
        }
    }

    /// <summary>
    /// A failed layout is logged against the flow and swallowed. One flow that cannot be arranged
    /// does not stop the others or the conversion.
    /// </summary>
    private static void SafeArrangeFlow(AbstractFlow flow)
    {
        try
        {
            FlowTreeLayout.Arrange(flow);
        }
        catch (Exception ex)
        {
            flow.GetGeneralLogger().LogException(ex);
        }
    }

    /// <summary>
    /// Returns null with both out maps null if cancelled right after cloning. A cancel inside the
    /// lambda leaves newEspace null, while the out maps get whatever had been read before the
    /// cancel.
    /// </summary>
    private static ESpace PrepareAndConvertTraditionalESpaceToReactive(ESpace eSpace, TraditionalEspacePreparer preProcess, Action<string> setStatusMessage, out IDictionary<string, string> staticEntityReferences, out IDictionary<string, string> structureReferences, CancellationToken cancellationToken)
    {
        ESpace newEspace = null;

        IDictionary<string, string> intermediateStaticEntityReferences = null;
        IDictionary<string, string> intermediateStructureReferences = null;

        // -------- Clone Module --------
        setStatusMessage("Cloning original module...");
        // The clone receives a newly generated key, so the result is a module distinct from the
        // source, and cloning does not record changes on the source.
        var clonedEspace = eSpace.DoWithoutTrackingChanges(() => eSpace.Clone(null, true, null, false, ObjectKey.NewKey()));
        if (cancellationToken.IsCancellationRequested)
        {
            staticEntityReferences = null;
            structureReferences = null;
            return null;
        }

        // All cleanup below runs without change tracking on the clone.
        clonedEspace.DoWithoutTrackingChanges(() =>
            {

                // -------- Rename Reactive Module --------
                clonedEspace.SetName(clonedEspace.Name + "_Reactive");
                if (cancellationToken.IsCancellationRequested) return;

                // -------- Cleanup References, Logic and Entities --------
                setStatusMessage("Cleaning up cloned module...");
                // Traditional web flows, session variables and themes are removed outright; their
                // reactive counterparts are rebuilt from the source module in the main pass.
                DeleteWebFlows(clonedEspace);
                if (cancellationToken.IsCancellationRequested) return;

                DeleteSessionVariables(clonedEspace);
                if (cancellationToken.IsCancellationRequested) return;

                DeleteThemes(clonedEspace);
                if (cancellationToken.IsCancellationRequested) return;

                // Only the first folder named "SessionVariables", compared without regard to case,
                // is removed.
                RemoveSessionVariablesFolder(clonedEspace);
                if (cancellationToken.IsCancellationRequested) return;

                // The static entities and structures of RichWidgets and BridaNiaUIWeb must be
                // read before DeleteLayoutReferences deletes BridaNiaUIWeb and empties
                // RichWidgets. They are keyed by original name, or by name when there is none, and
                // map to the current name.
                intermediateStaticEntityReferences = GetUIStaticEntityReferences(clonedEspace);
                if (cancellationToken.IsCancellationRequested) return;

                intermediateStructureReferences = GetUIStructureReferences(clonedEspace);
                if (cancellationToken.IsCancellationRequested) return;

                DeleteLayoutReferences(clonedEspace);
                if (cancellationToken.IsCancellationRequested) return;

                // Only image references of migrated dependencies that have a migrated counterpart
                // are dropped; others stay.
                DeleteTraditionalImageReferencesWithMigratedCounterpart(clonedEspace, preProcess);
                if (cancellationToken.IsCancellationRequested) return;

                // System actions are deleted from the clone before it is marked cross-device and
                // rebuilt.
                DeleteSystemActions(clonedEspace);
                if (cancellationToken.IsCancellationRequested) return;

                // -------- Save Traditional To Reactive Changes --------
                clonedEspace.ESpaceType = SegmentationKind.CrossDevice;
                setStatusMessage("Rebuilding Reactive module...");
                // Rebuilds referers, rebind data and caches and runs verification before the clone
                // is saved.
                RebuildAndVerify(clonedEspace);
                if (cancellationToken.IsCancellationRequested) return;

                // -------- Create new loaded ESpace --------
                setStatusMessage("Saving Reactive module...");
                // The saved result is loaded into a new ESpace below. The main pass works on that
                // loaded module, not on the in-memory clone.
                var conversionResult = ((BridaNia.Model.Applications.IModule)clonedEspace).Save(true);
                if (cancellationToken.IsCancellationRequested) return;

                setStatusMessage("Loading Reactive module...");
                newEspace = ESpace.Load(conversionResult, null, null);
            });

        // The out maps are assigned after the lambda because out parameters cannot be assigned
        // inside a lambda.
        staticEntityReferences = intermediateStaticEntityReferences;
        structureReferences = intermediateStructureReferences;

        return newEspace;
    }

    /// <summary>
    /// Writes a note naming the source module and its key as a GUID into the converted module's
    /// description, keeping the total under 2000 characters. With an empty or whitespace source
    /// description the note alone is used.
    /// </summary>
    private static void AddConversionNoteToDescription(ESpace originalESpace, ESpace newESpace)
    {
        var origin = $"Converted from {originalESpace.Name} ({originalESpace.Key.AsGuid}). Remove this line when all consumers are converted.";

        if(string.IsNullOrWhiteSpace(originalESpace.Description))
        {
            newESpace.Description = origin;
            return;
        }

        // A blank line separates the note from existing text only when there is existing text.
        origin = "\r\n\r\n" + origin;
        var description = originalESpace.Description;
        // Worked case: if the note with its four line-break characters is 120 characters long, any
        // description of 1880 or more characters is trimmed. The limit passed is 1877, which
        // leaves three characters of the budget for the ellipsis.
        if(description.Length >= 2000 - origin.Length)
        {
            // Note that the trim reads newESpace.Description, the converted module's current
            // description, rather than the local description variable.
            description = StringUtils.TrimWithEllipsis(newESpace.Description, 2000 - origin.Length - 3);
        }

        newESpace.Description = description + origin;
    }

    /// <summary>
    /// Builds every reference the converted UI needs. This covers the migration module's blocks,
    /// themes, client actions, entities and structures, then the BridaNiaUI and Charts seeds, and
    /// the migrated dependencies. Finally, it refreshes these references from the server.
    /// </summary>
    public static void AddReferencesToESpace(ESpace eSpace, MockAggregatorPresenter mockAggregator, IDictionary<string, string> staticEntityReferences, IDictionary<string, string> structureReferences, TraditionalEspacePreparer preProcess)
    {
        // After this call the migration reference is looked up by key and created only when no
        // match is returned.
        References.Create(eSpace);

        var migrationReference = eSpace.References.FirstIfSingleOrDefault(x => x.ReferenceKey == MigrationConstants.ReferenceKeyBridaNiaReactiveMigration);
        if (migrationReference == null)
        {
            migrationReference = new Reference(eSpace, "BridaNiaReactiveMigration") { ReferenceKey = MigrationConstants.ReferenceKeyBridaNiaReactiveMigration };
            eSpace.References.Add(migrationReference);
        }

        // Blocks
        var contentReferenceNrWebFlow = new NRReferenceWebFlow(migrationReference, "Content", MigrationConstants.ReferenceWebFlowKeyContent);
        new NRReferenceWebBlock(contentReferenceNrWebFlow, "Card", MigrationConstants.ReferenceWebBlockKeyCard);
        new NRReferenceWebBlock(contentReferenceNrWebFlow, "Modal", MigrationConstants.ReferenceWebBlockKeyModal);
        migrationReference.ReferenceNRWebFlows.Add(contentReferenceNrWebFlow);

        var controlNrReferenceWebFlow = new NRReferenceWebFlow(migrationReference, "Control", MigrationConstants.ReferenceWebFlowKeyControl);
        new NRReferenceWebBlock(controlNrReferenceWebFlow, "AnimatedLabel", MigrationConstants.ReferenceWebBlockKeyAnimatedLabel);
        new NRReferenceWebBlock(controlNrReferenceWebFlow, "FileUpload", MigrationConstants.ReferenceWebBlockKeyFileUpload);
        migrationReference.ReferenceNRWebFlows.Add(controlNrReferenceWebFlow);

        var layoutsNrReferenceWebFlow = new NRReferenceWebFlow(migrationReference, "Layouts", MigrationConstants.ReferenceWebFlowKeyLayouts);
        new NRReferenceWebBlock(layoutsNrReferenceWebFlow, "LayoutLogin", MigrationConstants.ReferenceWebBlockKeyLayoutLogin);
        new NRReferenceWebBlock(layoutsNrReferenceWebFlow, "LayoutMenuSide", MigrationConstants.ReferenceWebBlockKeyLayoutMenuSide);
        new NRReferenceWebBlock(layoutsNrReferenceWebFlow, "LayoutMenuTop", MigrationConstants.ReferenceWebBlockKeyLayoutMenuTop);
        new NRReferenceWebBlock(layoutsNrReferenceWebFlow, "LayoutWidgets", MigrationConstants.ReferenceWebBlockKeyLayoutWidgets);
        new NRReferenceWebBlock(layoutsNrReferenceWebFlow, "LoginForm", MigrationConstants.ReferenceWebBlockKeyLoginForm);
        new NRReferenceWebBlock(layoutsNrReferenceWebFlow, "Website_Section", MigrationConstants.ReferenceWebBlockKeyWebsiteSection);
        new NRReferenceWebBlock(layoutsNrReferenceWebFlow, "LayoutPopup", MigrationConstants.ReferenceWebBlockKeyLayoutPopup);
        new NRReferenceWebBlock(layoutsNrReferenceWebFlow, "Layout_Chicago", MigrationConstants.ReferenceWebBlockKeyLayout_Chicago);
        new NRReferenceWebBlock(layoutsNrReferenceWebFlow, "Layout_London", MigrationConstants.ReferenceWebBlockKeyLayout_London);
        migrationReference.ReferenceNRWebFlows.Add(layoutsNrReferenceWebFlow);

        var librariesNrReferenceWebFlow = new NRReferenceWebFlow(migrationReference, "Libraries", MigrationConstants.ReferenceWebFlowKeyLibraries);
        new NRReferenceWebBlock(librariesNrReferenceWebFlow, "JSON5_2_1_0", MigrationConstants.ReferenceWebBlockKeyJson5_2_1_0);
        migrationReference.ReferenceNRWebFlows.Add(librariesNrReferenceWebFlow);

        var utilsReferenceNrWebFlow = new NRReferenceWebFlow(migrationReference, "MigrationUtils", MigrationConstants.ReferenceWebFlowKeyMigrationUtils);
        new NRReferenceWebBlock(utilsReferenceNrWebFlow, "UnescapedExpression", MigrationConstants.ReferenceWebBlockKeyUnescapedExpression);
        migrationReference.ReferenceNRWebFlows.Add(utilsReferenceNrWebFlow);

        var numbersNrReferenceWebFlow = new NRReferenceWebFlow(migrationReference, "Numbers", MigrationConstants.ReferenceWebFlowKeyNumbers);
        new NRReferenceWebBlock(numbersNrReferenceWebFlow, "Badge", MigrationConstants.ReferenceWebBlockKeyBadge);
        new NRReferenceWebBlock(numbersNrReferenceWebFlow, "IconBadge", MigrationConstants.ReferenceWebBlockKeyIconBadge);
        migrationReference.ReferenceNRWebFlows.Add(numbersNrReferenceWebFlow);

        var privateNrReferenceActions = new NRReferenceWebFlow(migrationReference, "Private", MigrationConstants.ReferenceWebFlowKeyPrivate);
        new NRReferenceWebBlock(privateNrReferenceActions, "ClosestPolyfill", MigrationConstants.ReferenceWebBlockKeyClosestPolyfill);
        new NRReferenceWebBlock(privateNrReferenceActions, "CSSVarsPonyfill", MigrationConstants.ReferenceWebBlockKeyCSSVarsPonyfill);
        new NRReferenceWebBlock(privateNrReferenceActions, "DeviceDetection", MigrationConstants.ReferenceWebBlockKeyDeviceDetection);
        new NRReferenceWebBlock(privateNrReferenceActions, "JavaScriptNode", MigrationConstants.ReferenceWebBlockKeyJavaScriptNode);
        new NRReferenceWebBlock(privateNrReferenceActions, "RTL", MigrationConstants.ReferenceWebBlockKeyRTL);
        new NRReferenceWebBlock(privateNrReferenceActions, "ServiceStudioPreview", MigrationConstants.ReferenceWebBlockKeyServiceStudioPreview);
        new NRReferenceWebBlock(privateNrReferenceActions, "AllowAddToIOSHome", MigrationConstants.ReferenceWebBlockKeyAllowAddToIOSHome);
        migrationReference.ReferenceNRWebFlows.Add(privateNrReferenceActions);

        var richWidgetsWebFlow = new NRReferenceWebFlow(migrationReference, "RichWidgets", MigrationConstants.ReferenceWebFlowKeyRichWidgets);
        new NRReferenceWebBlock(richWidgetsWebFlow, "DropDownMenu", MigrationConstants.ReferenceWebBlockKeyDropDownMenu);
        new NRReferenceWebBlock(richWidgetsWebFlow, "Feedback_AjaxWait", MigrationConstants.ReferenceWebBlockKeyFeedbackAjaxWait);
        new NRReferenceWebBlock(richWidgetsWebFlow, "Feedback_Message", MigrationConstants.ReferenceWebBlockKeyFeedbackMessage);
        new NRReferenceWebBlock(richWidgetsWebFlow, "Icon", MigrationConstants.ReferenceWebBlockKeyIcon);
        new NRReferenceWebBlock(richWidgetsWebFlow, "Input_Calendar", MigrationConstants.ReferenceWebBlockKeyInputCalendar);
        new NRReferenceWebBlock(richWidgetsWebFlow, "List_Counter", MigrationConstants.ReferenceWebBlockKeyListCounter);
        new NRReferenceWebBlock(richWidgetsWebFlow, "List_Navigation", MigrationConstants.ReferenceWebBlockKeyListNavigation);
        new NRReferenceWebBlock(richWidgetsWebFlow, "List_SortColumn", MigrationConstants.ReferenceWebBlockKeyListSortColumn);
        new NRReferenceWebBlock(richWidgetsWebFlow, "Popup_Editor", MigrationConstants.ReferenceWebBlockKeyPopup_Editor);
        new NRReferenceWebBlock(richWidgetsWebFlow, "Input_AutoComplete", MigrationConstants.ReferenceWebBlockKeyInput_AutoComplete);
        new NRReferenceWebBlock(richWidgetsWebFlow, "List_BulkSelect", MigrationConstants.ReferenceWebBlockKeyList_BulkSelect);
        new NRReferenceWebBlock(richWidgetsWebFlow, "MenuSlider", MigrationConstants.ReferenceWebBlockKeyMenuSlider);
        new NRReferenceWebBlock(richWidgetsWebFlow, "ResponsiveTableRecords", MigrationConstants.ReferenceWebBlockKeyResponsiveTableRecords);
        new NRReferenceWebBlock(richWidgetsWebFlow, "Input_SetFocus", MigrationConstants.ReferenceWebBlockKeyInput_SetFocus);
        new NRReferenceWebBlock(richWidgetsWebFlow, "ApplicationSwitcher", MigrationConstants.ReferenceWebBlockKeyApplicationSwitcher);
        migrationReference.ReferenceNRWebFlows.Add(richWidgetsWebFlow);

        var structureNrReferenceWebFlow = new NRReferenceWebFlow(migrationReference, "Utilities", MigrationConstants.ReferenceWebFlowKeyStructure);
        new NRReferenceWebBlock(structureNrReferenceWebFlow, "AlignCenter", MigrationConstants.ReferenceWebBlockKeyAlignCenter);
        migrationReference.ReferenceNRWebFlows.Add(structureNrReferenceWebFlow);

        var userManagementNrReferenceWebFlow = new NRReferenceWebFlow(migrationReference, "UserManagement", MigrationConstants.ReferenceWebFlowKeyUserManagement);
        new NRReferenceWebBlock(userManagementNrReferenceWebFlow, "ChangePassword", MigrationConstants.ReferenceWebBlockKeyChangePassword);
        new NRReferenceWebBlock(userManagementNrReferenceWebFlow, "EditMyInfo", MigrationConstants.ReferenceWebBlockKeyEditMyInfo);
        migrationReference.ReferenceNRWebFlows.Add(userManagementNrReferenceWebFlow);

        var layoutsOtherNrReferenceWebFlow = new NRReferenceWebFlow(migrationReference, "LayoutsOther", MigrationConstants.ReferenceWebFlowKeyLayoutsOther);
        new NRReferenceWebBlock(layoutsOtherNrReferenceWebFlow, "Layout_Popup", MigrationConstants.ReferenceWebBlockKeyLayout_Popup);
        new NRReferenceWebBlock(layoutsOtherNrReferenceWebFlow, "Layout_Email", MigrationConstants.ReferenceWebBlockKeyLayout_Email);
        migrationReference.ReferenceNRWebFlows.Add(layoutsOtherNrReferenceWebFlow);

        var wbFormDependenciesNrReferenceFlow = new NRReferenceWebFlow(migrationReference, "Form", MigrationConstants.ReferenceWebFlowKeyForm);
        new NRReferenceWebBlock(wbFormDependenciesNrReferenceFlow, "FormDependencies", MigrationConstants.ReferenceWebBlockKeyFormDependencies);
        migrationReference.ReferenceNRWebFlows.Add(wbFormDependenciesNrReferenceFlow);

        // Three themes of the migration module are declared; HandleTheme later matches reference
        // themes among them by OriginalKey.
        var baseThemeNr = new NRReferenceTheme(migrationReference, "BaseTheme", MigrationConstants.ReferenceThemeKeyBaseTheme);
        migrationReference.NRReferenceThemes.Add(baseThemeNr);

        var londonNr = new NRReferenceTheme(migrationReference, "London", MigrationConstants.ReferenceThemeKeyLondon);
        migrationReference.NRReferenceThemes.Add(londonNr);

        var londonFluidNr = new NRReferenceTheme(migrationReference, "LondonFluid", MigrationConstants.ReferenceThemeKeyLondonFluid);
        migrationReference.NRReferenceThemes.Add(londonFluidNr);

        // Client actions of the migration module that converted screens and blocks can call.
        var feedbackMessageRefClientAction = new ReferenceClientAction(migrationReference, "Feedback_Message", MigrationConstants.ReferenceClientActionKeyFeedbackMessage);
        migrationReference.ReferenceClientActions.Add(feedbackMessageRefClientAction);

        var getPersonalAreaNameRefClientAction = new ReferenceClientAction(migrationReference, "GetPersonalAreaName", MigrationConstants.ReferenceClientActionKeyGetPersonalAreaName);
        migrationReference.ReferenceClientActions.Add(getPersonalAreaNameRefClientAction);

        var getUserRefClientAction = new ReferenceClientAction(migrationReference, "GetUser", MigrationConstants.ReferenceClientActionKeyGetUser);
        migrationReference.ReferenceClientActions.Add(getUserRefClientAction);

        var listNavigationRefClientAction = new ReferenceClientAction(migrationReference, "List_Navigation_GetStartIndex", MigrationConstants.ReferenceClientActionKeyListNavigationGetStartIndex);
        migrationReference.ReferenceClientActions.Add(listNavigationRefClientAction);

        var listNavigationResetRefClientAction = new ReferenceClientAction(migrationReference, "List_Navigation_ResetStartIndex", MigrationConstants.ReferenceClientActionKeyListNavigationResetStartIndex);
        migrationReference.ReferenceClientActions.Add(listNavigationResetRefClientAction);

        var menuGetStyleRefClientAction = new ReferenceClientAction(migrationReference, "Menu_GetStyle", MigrationConstants.ReferenceClientActionKeyMenuGetStyle);
        migrationReference.ReferenceClientActions.Add(menuGetStyleRefClientAction);

        var replaceURLDomainRefClientAction = new ReferenceClientAction(migrationReference, "ReplaceURLDomain", MigrationConstants.ReferenceClientActionKeyReplaceURLDomain);
        migrationReference.ReferenceClientActions.Add(replaceURLDomainRefClientAction);

        var addFavicontagRefClientAction = new ReferenceClientAction(migrationReference, "AddFaviconTag", MigrationConstants.ReferenceClientActionKeyAddFaviconTag);
        migrationReference.ReferenceClientActions.Add(addFavicontagRefClientAction);

        var inputFocusFirstInvalidRefClientAction = new ReferenceClientAction(migrationReference, "Input_FocusFirstInvalid", MigrationConstants.ReferenceClientActionKeyInputFocusFirstInvalid);
        migrationReference.ReferenceClientActions.Add(inputFocusFirstInvalidRefClientAction);

        var popupClosedRefClientAction = new ReferenceClientAction(migrationReference, "Popup_Editor_Close", MigrationConstants.ReferenceClientActionKeyPopupEditorClose);
        migrationReference.ReferenceClientActions.Add(popupClosedRefClientAction);

        var popupNotifyRefClientAction = new ReferenceClientAction(migrationReference, "Popup_Editor_Notify", MigrationConstants.ReferenceClientActionKeyPopupEditorNotify);
        migrationReference.ReferenceClientActions.Add(popupNotifyRefClientAction);

        var inputAutocompleteRefClientAction = new ReferenceClientAction(migrationReference, "Input_AutoComplete_ShowList", MigrationConstants.ReferenceClientActionKeyInputAutoCompleteShowList);
        migrationReference.ReferenceClientActions.Add(inputAutocompleteRefClientAction);

        var inputAutocompleteIdentifierRefClientAction = new ReferenceClientAction(migrationReference, "Input_AutoComplete_GetIdentifier", MigrationConstants.ReferenceClientActionKeyInputAutoCompleteGetIdentifier);
        migrationReference.ReferenceClientActions.Add(inputAutocompleteIdentifierRefClientAction);

        var datePrettyFormatRefClientAction = new ReferenceClientAction(migrationReference, "Date_PrettyFormat", MigrationConstants.ReferenceClientActionKeyDatePrettyFormat);
        migrationReference.ReferenceClientActions.Add(datePrettyFormatRefClientAction);

        var dateTimePrettyFormatRefClientAction = new ReferenceClientAction(migrationReference, "DateTime_PrettyFormat", MigrationConstants.ReferenceClientActionKeyDateTimePrettyFormat);
        migrationReference.ReferenceClientActions.Add(dateTimePrettyFormatRefClientAction);

        var toggleModalRefClientAction = new ReferenceClientAction(migrationReference, "ToggleModal", MigrationConstants.ReferenceClientActionKeyToggleModal);
        migrationReference.ReferenceClientActions.Add(toggleModalRefClientAction);

        // Actions
        var sanitizeOrderByRefAction = new ReferenceAction(migrationReference, "SanitizeSQLOrderBy", MigrationConstants.ReferenceActionKeySanitizeSQLOrderBy);
        migrationReference.ReferenceActions.Add(sanitizeOrderByRefAction);

        // Static Entities
        foreach (var (staticEntity, entityName) in staticEntityReferences)
        {
            if (MigrationConstants.Entities.TryGetValue(staticEntity, out var entityReference))
            {
                if (entityReference.ReferenceModuleKey == MigrationConstants.ReferenceKeyBridaNiaReactiveMigration)
                {
                    migrationReference.AddMigrationEntityReference(entityReference, entityName);
                }
            }
        }

        // Structures
        var uploadedFileStructureRef = new ReferenceStructure(migrationReference, MigrationConstants.ReferenceStructureUploadedFile.Name, MigrationConstants.ReferenceStructureUploadedFile.Key, MigrationConstants.ReferenceStructureUploadedFile.Name);
        migrationReference.ReferenceStructures.Add(uploadedFileStructureRef);

        // Same filter as for entities: a structure name is only added when MigrationConstants
        // knows it and its target module is the migration module.
        foreach (var (structureKey, structureName) in structureReferences)
        {
            if (MigrationConstants.Structures.TryGetValue(structureKey, out var structureReference))
            {
                if (structureReference.ReferenceModuleKey == MigrationConstants.ReferenceKeyBridaNiaReactiveMigration)
                {
                    EspaceUtils.AddMigrationStructureReference(migrationReference, structureReference, structureName);
                }
            }
        }

        // This guarantees that the references from elements used in the preparer step
        // and the newly converted elf have the same OriginalKey  (i.e... IsEquivalentTo method will work correctly)
        foreach (var migratedReference in preProcess.MigratedReferenceKeyMap)
        {
            // The new reference takes the reactive dependency key, and its name comes from
            // MigratedReferenceNameMap for that key.
            var equivalentStructure = new Reference(eSpace, preProcess.MigratedReferenceNameMap[migratedReference.Value])
                { ReferenceKey = migratedReference.Value};

            eSpace.References.Add(equivalentStructure);
        }

        // BridaNiaUI and BridaNiaCharts are seeded with their blocks, client actions, entities and
        // structures from MigrationConstants.
        AddMigrationReferenceToESpace(eSpace, MigrationConstants.ReferenceKeyBridaNiaUI);
        AddMigrationReferenceToESpace(eSpace, MigrationConstants.ReferenceKeyBridaNiaCharts);

        // ------------------ ADD REFERENCES -----------------------------

        var referencesManager = new ReferencesManager(mockAggregator, eSpace, skipInitialization: false);
        foreach (var (_, reactiveReference) in preProcess.MigratedReferenceKeyMap)
        {
            var newWrapper = new ReferenceWrapper(referencesManager.GetReferenceInfo(reactiveReference), referencesManager);
            referencesManager.SetIsChecked(newWrapper.GetMatch(), true);
        }

        referencesManager.CommitRefreshReferences("Manage Dependencies");
        
        // Refreshes the four references by name, including the migration reference and the two
        // seeded above, so their declared elements are filled in from the server.
        ReferencesManager.RefreshSpecificReferences(mockAggregator, eSpace,
        [
            "(System)",
            "BridaNiaUI",
            "BridaNiaCharts",
            "BridaNiaReactiveMigration"
        ]);

        // Runs last so the refreshed reference structures exist; known field names are switched to
        // the traditional ones until RestoreReactiveStructureFieldNames reverses it.
        RenameReactiveStructureFieldsToTraditional(eSpace);
    }

    /// <summary>
    /// Reuses the reference with the given key or adds a new one named from
    /// ReferenceModuleNamesByKey. It then seeds the blocks, client actions, entities and structures
    /// that MigrationConstants assigns to that key.
    /// </summary>
    private static void AddMigrationReferenceToESpace(ESpace eSpace, ObjectKey referenceKey)
    {
        var migrationReference = eSpace.References.FirstIfSingleOrDefault(x => x.ReferenceKey == referenceKey);
        if (migrationReference == null)
        {
            migrationReference = new Reference(eSpace, MigrationConstants.ReferenceModuleNamesByKey[referenceKey]) { ReferenceKey = referenceKey };
            eSpace.References.Add(migrationReference);
        }

        // Block seeds are grouped by flow key, giving one reference web flow per group named after
        // the group's first entry. For example three seeds sharing one FlowKey yield one flow
        // holding three blocks.
        foreach (var flowGroup in MigrationConstants.BlocksToSeed
                     .Where(b => b.ReferenceModuleKey == referenceKey)
                     .GroupBy(b  => b.FlowKey))
        {
            var sample = flowGroup.First();
            var webFlow = new NRReferenceWebFlow(migrationReference, sample.FlowName, sample.FlowKey);
            foreach (var entry in flowGroup)
                new NRReferenceWebBlock(webFlow, entry.BlockName, entry.BlockKey);
        }

        // Client actions, entities and structures are added only when none with the same
        // OriginalKey is already present; blocks are seeded without that check.
        foreach (var (_, clientActionName, key) in MigrationConstants.ClientActionsToSeed
                     .Where(a => a.Item1 == referenceKey))
        {
            if (!migrationReference.ReferenceClientActions.Any(a => a.OriginalKey == key))
            {
                var clientAction = new ReferenceClientAction(migrationReference, clientActionName, key);
                migrationReference.ReferenceClientActions.Add(clientAction);
            }
        }

        // The dictionary key is the entity name and is used as the name of the added entity
        // reference.
        foreach (var (structure, structureReference) in MigrationConstants.Entities
                     .Where(m => m.Value.ReferenceModuleKey == referenceKey))
        {
            if (!migrationReference.ReferenceEntities.Any(a => a.OriginalKey == structureReference.Key))
            {
                migrationReference.AddMigrationEntityReference(structureReference, structure);
            }
        }

        foreach (var (structure, structureReference) in MigrationConstants.Structures
                     .Where(m => m.Value.ReferenceModuleKey == referenceKey))
        {
            if (!migrationReference.ReferenceStructures.Any(a => a.OriginalKey == structureReference.Key))
            {
                var newReference = new ReferenceStructure(migrationReference, structure, structureReference.Key, structure);
                migrationReference.ReferenceStructures.Add(newReference);
            }
        }
    }

    /// <summary>
    /// For each reference of the source module that was migrated, finds its reactive counterpart in
    /// the new module. Each top-level element listed in MigratedElementsMap gets the name the
    /// traditional module used. SingleOrDefault throws if two references in the new module carry
    /// the same mapped key.
    /// </summary>
    private static void FixMigratedDependenciesImportNames(ESpace eSpace, ESpace newESpace, Dictionary<ObjectKey, ObjectKey> referencesMap, TraditionalEspacePreparer preProcess)
    {
        var migratedReferences = eSpace.References.Where(r => referencesMap.ContainsKey(r.ReferenceKey));

        foreach (var traditionalReference in migratedReferences)
        {
            var reactiveReference = newESpace.References.SingleOrDefault(r => r.ReferenceKey == referencesMap[traditionalReference.ReferenceKey]);

            if (reactiveReference != null)
            {
                traditionalReference.DoForSelfAndAllChildren(obj =>
                {
                    // MigratedElementsMap is keyed by the pair (traditional reference key, element
                    // original key) and yields the reactive element key.
                    if (obj is ITopLevelReferenceElement templateTraditionalTopLevelElement && preProcess.MigratedElementsMap.TryGetValue((traditionalReference.ReferenceKey, templateTraditionalTopLevelElement.OriginalKey), out var equivalentReactiveElementKey))
                    {
                        var equivalentExistingReactiveElement = reactiveReference.GetAllChildrenOfType<ITopLevelReferenceElement>().SingleOrDefault(c => c.OriginalKey == equivalentReactiveElementKey);

                        if (equivalentExistingReactiveElement != null)
                        {
                            // Example: if the traditional module imported an action as GetCustomer
                            // and the reactive dependency names it GetCustomerById, the reactive
                            // element is renamed GetCustomer so converted calls keep their name.
                            equivalentExistingReactiveElement.SetName(templateTraditionalTopLevelElement.AsAbstractObject.Name);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Adds a client action flow named "Conversion_Widget_Copy_Allowed" to the module and returns
    /// it so the caller can remove the same instance later.
    /// </summary>
    private static NRClientActionFlow AddIsAllowedToCopyAction(ESpace eSpace)
    {
        var isAllowedToCopyWidgetFlow = new NRClientActionFlow(eSpace, "Conversion_Widget_Copy_Allowed");
        eSpace.ClientActionFlows.Add(isAllowedToCopyWidgetFlow);
        return isAllowedToCopyWidgetFlow;
    }

    private static void RemoveIsAllowedToCopyAction(ESpace eSpace, NRClientActionFlow flow) =>
        eSpace.ClientActionFlows.Remove(flow);

    /// <summary>
    /// Each deletion loop iterates over a snapshot taken before deleting, not over the live
    /// collection.
    /// </summary>
    private static void DeleteWebFlows(ESpace eSpace)
    {
        foreach (var webFlow in eSpace.WebFlows.ToArray())
        {
            webFlow.Delete();
        }
    }

    private static void DeleteSessionVariables(ESpace eSpace)
    {
        foreach (var sessionVariable in eSpace.SessionVariables.ToArray())
        {
            sessionVariable.Delete();
        }
    }

    private static void DeleteThemes(ESpace eSpace)
    {
        foreach (var theme in eSpace.Themes.ToArray())
        {
            theme.Delete();
        }
    }

    private static void RemoveSessionVariablesFolder(ESpace eSpace)
    {
        var folder = eSpace.Folders.FirstOrDefault(folder => folder.Name.Equals("SessionVariables", StringComparison.OrdinalIgnoreCase));
        if (folder != null)
        {
            eSpace.Folders.Remove(folder);
        }
    }

    /// <summary>
    /// Maps the original name of each static entity in RichWidgets or BridaNiaUIWeb to its
    /// current name. If both references hold the same original name, AddRange decides which one is
    /// kept.
    /// </summary>
    private static Dictionary<string, string> GetUIStaticEntityReferences(ESpace eSpace)
    {
        // Example: a static entity whose original name is Gender and which was renamed locally to
        // UserGender gives the entry Gender -> UserGender. ToDictionary throws if one reference
        // holds two static entities with the same resulting key.
        var referencesToRetain = new Dictionary<string, string>();

        // Check references
        var references = eSpace.References.ToArray();
        foreach (var reference in references)
        {
            if (reference.Name == "RichWidgets" || reference.Name == "BridaNiaUIWeb")
            {
                referencesToRetain.AddRange(reference.ReferenceEntities.Where(x => x.IsStaticEntity).ToDictionary(re => re.OriginalName ?? re.Name, re => re.Name));
            }
        }

        return referencesToRetain;
    }

    /// <summary>
    /// Same mapping as for static entities, but it includes every reference structure of
    /// RichWidgets and BridaNiaUIWeb, not only static ones.
    /// </summary>
    private static Dictionary<string, string> GetUIStructureReferences(ESpace eSpace)
    {
        var referencesToRetain = new Dictionary<string, string>();

        // Check references
        var references = eSpace.References.ToArray();
        foreach (var reference in references)
        {
            if (reference.Name == "RichWidgets" || reference.Name == "BridaNiaUIWeb")
            {
                referencesToRetain.AddRange(reference.ReferenceStructures
                    .ToDictionary(re => re.OriginalName ?? re.Name, re => re.Name));
            }
        }

        return referencesToRetain;
    }

    /// <summary>
    /// Deletes the BridaNiaUIWeb and BridaNiaChartsWeb references, keeps only image references
    /// in RichWidgets, and strips traditional web flows and themes from every other reference.
    /// </summary>
    private static void DeleteLayoutReferences(ESpace eSpace)
    {
        // Check references
        var references = eSpace.References.ToArray();
        // References are matched by name here, whereas ReplaceTraditionalWidgetReferences matches
        // by key.
        foreach (var reference in references)
        {
            if (reference.Name == "BridaNiaUIWeb" || reference.Name == "BridaNiaChartsWeb")
            {
                reference.Delete();
            }
            else if (reference.Name == "RichWidgets")
            {
                CleanupRichWidgetsNonImageReferences(reference);
            }
            else
            {
                // For any other reference, traditional web flows and themes are removed. Its
                // actions, entities, structures and images stay.
                var referencedWebFlows = reference.ReferenceWebFlows.ToArray();
                foreach (var referenceWebFlow in referencedWebFlows)
                {
                    referenceWebFlow.Delete();
                }

                var referencedThemes = reference.ReferenceThemes.ToArray();
                foreach (var referenceTheme in referencedThemes)
                {
                    referenceTheme.Delete();
                }
            }
        }
    }

    /// <summary>
    /// Removes all traditional references within the 
    /// RichWidgets reference except those related to images 
    /// Assumed that RichWidgets is a pure image dependency 
    /// after widget replacement. 
    /// </summary>
    private static void CleanupRichWidgetsNonImageReferences(
        Reference richWidgetsRef
    ) {
        // The guard lets callers pass a lookup result that may be null or a reference with another
        // name; nothing happens in those cases.
        if (richWidgetsRef == null ||
            richWidgetsRef.Name != "RichWidgets") {
            return;
        }

        // Every element kind except ReferenceImages is removed, so after this RichWidgets holds
        // only its images.
        foreach (var ra in richWidgetsRef.ReferenceActions.ToArray())
            ra.Delete();

        foreach (var rca in richWidgetsRef.ReferenceClientActions.ToArray())
            rca.Delete();

        foreach (var rwf in richWidgetsRef.ReferenceWebFlows.ToArray())
            rwf.Delete();

        foreach (var nrwf in richWidgetsRef.ReferenceNRWebFlows.ToArray())
            nrwf.Delete();

        foreach (var theme in richWidgetsRef.ReferenceThemes.ToArray())
            theme.Delete();

        foreach (var structure in richWidgetsRef.ReferenceStructures.ToArray())
            structure.Delete();

        foreach (var entity in richWidgetsRef.ReferenceEntities.ToArray())
            entity.Delete();
    }

    /// <summary>
    /// Walks references of migrated dependencies only. It deletes each image reference whose pair
    /// (reference key, image original key) appears in MigratedElementsMap.
    /// </summary>
    private static void DeleteTraditionalImageReferencesWithMigratedCounterpart(ESpace eSpace, TraditionalEspacePreparer preProcess)
    {
        var references = eSpace.References.ToArray();
        foreach (var reference in references)
        {
            var referenceOriginalKey = reference.ReferenceKey;

            //We are interested in deleting the images of migrated dependencies only
            if (!preProcess.MigratedReferenceKeyMap.ContainsKey(referenceOriginalKey)) continue;

            var images = reference.ReferenceImages.ToArray();
            foreach (var referenceImage in images)
            {
                //Only delete image references that have migrated images within the original module
                //If the image of a particular dependency was not migrated, then leave the image reference untouched
                if (!preProcess.MigratedElementsMap.ContainsKey((referenceOriginalKey, referenceImage.OriginalKey))) continue;

                // The image is deleted and also removed from the reference's image collection.
                referenceImage.Delete();
                reference.ReferenceImages.Remove(referenceImage);
            }
        }
    }
    private static void DeleteSystemActions(ESpace eSpace)
    {
        // System Actions
        var systemActions = eSpace.SystemActions.ToArray();
        foreach (var action in systemActions)
        {
            action.Delete();
        }
    }

    /// <summary>
    /// Called once on the clone before saving and once near the end of the main pass. The later
    /// call gives the referer-count cleanup steps current referers.
    /// </summary>
    private static void RebuildAndVerify(ESpace eSpace)
    {
        eSpace.RebuildReferers();
        eSpace.RebuildRebindData();
        eSpace.RebuildCompilationUnitsList();
        eSpace.RefreshAllOutdatedCacheProperties();

        // Save caches of the module and every child are invalidated before the verify cache is
        // cleared and verification runs.
        eSpace.DoForSelfAndAllChildren((AbstractObject obj) => obj.InvalidateAllSaveCaches());

        eSpace.RecursiveInvalidateVerifyCache();
        eSpace.Verify();
        eSpace.ClearPresenterState();
    }

    private static void AddModuleRequiredScript(ESpace eSpace, ESpace newESpace)
    {
        // Null-conditional access means a null module or null JavaScript both end in the early
        // return.
        var oldJs = eSpace?.JavaScript?.Value;
        if (oldJs.IsNullOrEmpty())
        {
            return;
        }

        // The script is named after the converted module, for example Orders_Reactive, or "Module"
        // when the name is empty.
        var moduleScriptName = newESpace.Name.IsNullOrEmpty() ? "Module" : newESpace.Name;
        var script = new Script(newESpace, moduleScriptName)
        {
            JavaScript =
            {
                Value = oldJs
            }
        };
        // A script dependency is created on the new module and pointed at the script.
        var dependency = new ScriptDependency(newESpace);
        dependency.Dependency = script;
    }

    /// <summary>
    /// Writable session variables of the source are cloned into the new module; read-only ones are
    /// skipped and get no copy.
    /// </summary>
    private static void ConvertSessionVariables(ESpace eSpace, ESpace newESpace)
    {
        foreach (var traditionalVar in eSpace.SessionVariables)
        {
            if (traditionalVar.IsReadOnlySessionVariable) continue;
            ObjectCloner.CloneObject(traditionalVar, newESpace);
        }
    }

    private static void AddThemesAndSetDefaultTheme(ESpace eSpace, ESpace newESpace, Dictionary<Flows.WebFlow, NRFlows.WebFlow> flowMap, TraditionalEspacePreparer preProcess)
    {
        // Themes are processed in the order returned by the processor's TopologicalSort.
        foreach (var theme in ReactiveEspaceWebThemeProcessor.TopologicalSort(eSpace.Themes))
        {
            ReactiveEspaceWebThemeProcessor.ProcessTheme(newESpace, theme);
        }

        foreach (var flow in eSpace.WebFlows)
        {
            // flowMap[flow] throws KeyNotFoundException for a flow with no entry; AddUILayout adds
            // one for every source web flow unless cancelled first.
            HandleTheme(theme => flowMap[flow].Theme = theme, flow.Theme, newESpace, preProcess);
        }

        // The default theme is only mapped when processing did not already set one and the source
        // has a default.
        if (newESpace.DefaultThemeNewRuntime == null && eSpace.DefaultTheme != null)
        {
            HandleTheme(theme => newESpace.DefaultThemeNewRuntime = theme, eSpace.DefaultTheme, newESpace, preProcess);
        }
    }

    /// <summary>
    /// Chooses the reactive theme for a traditional theme and passes it to setTheme. If the theme
    /// is null or matches none of the cases, setTheme is not called and the target keeps its value.
    /// </summary>
    private static void HandleTheme(Action<ServiceStudio.Model.NewRuntime.AbstractTheme> setTheme, ServiceStudio.Model.AbstractTheme theme, ESpace newESpace, TraditionalEspacePreparer preProcess)
    {
        switch (theme)
        {
            // Local theme: the converted theme with the same name, or null when none was created.
            case ServiceStudio.Model.Theme wt:
                setTheme(newESpace.NRThemes.FirstOrDefault(nrt => nrt.Name == wt.Name));
                break;

            // Theme from a migrated dependency: the reactive reference theme whose OriginalKey is
            // the mapped key in MigratedElementsMap.
            case ServiceStudio.Model.ReferenceTheme rf when preProcess.MigratedElementsMap.TryGetValue((rf.Parent.ReferenceKey, rf.OriginalKey), out var nrTr):
                setTheme(newESpace.References.SelectMany(r => r.NRReferenceThemes).FirstOrDefault(a => a.OriginalKey == nrTr));
                break;
            case ServiceStudio.Model.ReferenceTheme rf:
            {
                // Other reference themes either map to a known replacement key, or fall back to a
                // local theme named <reference>_<theme> in a "ToBeFixed" folder. For example theme
                // Base of reference Common becomes Common_Base.
                if (MigrationConstants.ConvertedWidgets.TryGetValue(rf.OriginalKey, out var convertedThemeKey))
                {
                    setTheme(newESpace.References.SelectMany(r => r.NRReferenceThemes)
                        .FirstOrDefault(b => b.OriginalKey == convertedThemeKey));
                }
                else
                {
                    setTheme(newESpace.NRThemes.FirstOrDefault(c =>
                        c.Name == rf.Parent.Name + "_" + rf.Name && c.Folder?.Name == "ToBeFixed"));
                }

                break;
            }
        }
    }

    /// <summary>
    /// Works in three phases: it creates one reactive web flow per traditional flow, with external
    /// site nodes copied, then converts all blocks in dependency order, then converts screens and
    /// exception handlers flow by flow. flowMap is assigned before any early return, so the out
    /// parameter is always set.
    /// </summary>
    private static void AddUILayout(ESpace eSpace, ESpace newESpace, CancellationToken cancellationToken, Action<string> setStatusMessage, TraditionalEspacePreparer preProcess, out Dictionary<Flows.WebFlow, NRFlows.WebFlow> flowMap)
    {
        setStatusMessage($"Converting UI Screens and Webblocks...\r\n\r\n Sorting webblocks...");
        // Blocks come from the whole module, not one flow, and are sorted so a block is converted
        // after the blocks it contains.
        var orderedWebBlocks = TopologicalSort(eSpace.GetAllChildrenOfType<Nodes.WebBlock>().ToArray());

        flowMap = new Dictionary<Flows.WebFlow, NRFlows.WebFlow>();

        setStatusMessage($"Converting UI Screens and Webblocks...\r\n\r\n Creating Web Flows");
        foreach (var webFlow in eSpace.WebFlows)
        {
            if (cancellationToken.IsCancellationRequested) return;

            var newWebFlow = new NRFlows.WebFlow(newESpace, webFlow.Name) { Description = webFlow.Description };
            flowMap.Add(webFlow, newWebFlow);

            var externalSites = webFlow.Nodes.OfType<Nodes.WebExternalSite>();
            foreach (var external in externalSites)
            {
                if (cancellationToken.IsCancellationRequested) return;
                ObjectCloner.CloneObject(external, newWebFlow);
            }
        }

        // Progress text counts blocks, for example "WebBlock 3 of 12" on the third.
        int totalWebBlocks = orderedWebBlocks.Count;
        int currentIndexWebBlock = 0;
        foreach (var webBlock in orderedWebBlocks)
        {
            if (cancellationToken.IsCancellationRequested) return;
            ++currentIndexWebBlock;
            setStatusMessage($"Converting Webblocks...\r\n\r\n  WebBlock {currentIndexWebBlock} of {totalWebBlocks}\r\n  {webBlock.Name}");
            // Each block goes into the reactive flow mapped from the traditional flow that
            // contains it.
            ReactiveEspaceWebBlockProcessor.ProcessWebBlock(flowMap[webBlock.FindParent<Flows.WebFlow>()], webBlock, preProcess);
        }

        int totalWebflows = eSpace.WebFlows.ToArray().Length;
        int currentIndexWebFlow = 0;

        foreach (var flow in eSpace.WebFlows)
        {
            if (cancellationToken.IsCancellationRequested) return;

            ++currentIndexWebFlow;

            // The total counts every node in the flow, while the loop below visits only screens.
            var totalWebScreens = flow.Nodes.ToArray().Length;
            var currentIndexWebScreen = 0;

            var newWebFlow = flowMap[flow];

            foreach (var screen in flow.Nodes.OfType<Nodes.WebScreen>())
            {
                if (cancellationToken.IsCancellationRequested) return;
                ++currentIndexWebScreen;

                setStatusMessage($"Converting Web Screens...\r\n\r\n Flow {currentIndexWebFlow} of {totalWebflows}\r\n  {flow.Name}\r\n\r\n  WebScreen {currentIndexWebScreen} of {totalWebScreens}\r\n  {screen.Name}");

                ReactiveEspaceWebScreenProcessor.ProcessWebScreen(newWebFlow, screen, preProcess);
            }

            // A flow exception handler gets a reactive exception handling flow with the same name,
            // whose body the processor builds.
            if (flow.FlowExceptionHandler != null)
            {
                var exceptionFlow = new NRFlows.FlowExceptionHandlingFlow(newWebFlow, flow.FlowExceptionHandler.Name);
                ReactiveEspaceWebNodeMethodsProcessor.ProcessOnExceptionAction(newWebFlow, flow.FlowExceptionHandler, exceptionFlow, preProcess);
            }
        }
    }

    /// <summary>
    /// Depth-first post-order over child blocks. Example: block A contains B and B contains C. DFS
    /// pushes C, then B, then A; the stack enumerates A, B, C, and Reverse gives C, B, A, so inner
    /// blocks come first.
    /// </summary>
    private static List<Nodes.WebBlock> TopologicalSort(IEnumerable<Nodes.WebBlock> webBlocks)
    {
        var visited = new HashSet<Nodes.WebBlock>();
        var stack = new Stack<Nodes.WebBlock>();

        foreach (var webBlock in webBlocks)
            if (!visited.Contains(webBlock))
                DFS(webBlock, visited, stack);

        return stack.Reverse().ToList();

    }

    /// <summary>
    /// A block is marked visited on entry, so a repeated or cyclic containment is not followed
    /// again. Child blocks found this way are added even when absent from the input list.
    /// </summary>
    private static void DFS(Nodes.WebBlock webBlock, HashSet<Nodes.WebBlock> visited, Stack<Nodes.WebBlock> stack)
    {
        visited.Add(webBlock);

        foreach (var neighbor in webBlock.GetAllChildWebBlocks().OfType<Nodes.WebBlock>())
            if (neighbor is not null && !visited.Contains(neighbor))
                DFS(neighbor, visited, stack);

        stack.Push(webBlock);
    }
    /// <summary>
    /// Returns null when the action has no folder, so the client function is placed at the root.
    /// Otherwise it reuses the client actions folder with the same name or creates it;
    /// SingleOrDefault throws if two such folders share that name.
    /// </summary>
    private static ModelFolder GetOrCreateActionClientSideFolder(UserAction action, ESpace newEspace)
    {
        if (action.Folder == null) return null;
        var folder = newEspace.Folders.SingleOrDefault(f => f.ESpaceTreeFolder == ESpaceTreeFolder.ClientActions && f.Name == action.Folder.Name);
        folder ??= new ModelFolder(newEspace, action.Folder.Name, ESpaceTreeFolder.ClientActions);
        return folder;
    }

    /// <summary>
    /// Folder name is the reference name, or "System" for the service center module, plus "_" and
    /// the action's folder name when it has one. Example: reference Utils, folder Dates gives
    /// "Utils_Dates"; no folder gives "Utils". existingRefFolders holds folders already made for
    /// this reference.
    /// </summary>
    private static AbstractModelFolder GetOrCreateActionClientSideFolder(ReferenceAction action, ESpace newEspace, Dictionary<string, AbstractModelFolder> existingRefFolders)
    {
        var parentPrefix = action.Parent.ReferenceKey == BridaNia.RuntimeCommon.Constants.ServiceCenterESpaceKey ? "System" : action.Parent.Name;
        var actionFolderString = action.Folder?.Name;
        if (!actionFolderString.IsNullOrEmpty())
        {
            parentPrefix = parentPrefix + "_" + actionFolderString;
        }

        if (!existingRefFolders.TryGetValue(parentPrefix, out var referencedFolder))
        {
            referencedFolder = new ModelFolder(newEspace, parentPrefix, ESpaceTreeFolder.ClientActions);
            existingRefFolders[parentPrefix] = referencedFolder;
        }

        return referencedFolder;
    }

    /// <summary>
    /// All shells are created before any body is filled, so every converted function already exists
    /// in the new module by name when bodies are copied.
    /// </summary>
    internal static void ConvertServerFunctionsIntoClientFunctions(ESpace eSpace, ESpace newEspace)
    {
        CreateClientFunctionWithShellBodies(eSpace, newEspace, out var localFunctions, out var referencedFunctions);
        FillClientFunctionShellsBodies(localFunctions, referencedFunctions);
    }

    /// <summary>
    /// Creates one Client Function per Server function in the traditional module.
    /// Does not create the Client Action body; only its shell.
    /// </summary>
    internal static void CreateClientFunctionWithShellBodies(ESpace eSpace, ESpace newEspace, out List<(UserAction, NRClientActionFlow)> localFunctions, out List<(IAction, NRClientActionFlow, Reference reference)> referencedFunctions)
    {
        localFunctions = new List<(UserAction, NRClientActionFlow)>();
        // Only server actions flagged as functions are converted; their folder mirrors the source
        // folder.
        foreach (var userAction in eSpace.UserActions.Where(a => a.IsFunction)) //Convert the local Actions
        {
            var clientFunction = CreateClientFunctionShell(userAction, GetOrCreateActionClientSideFolder(userAction, newEspace), newEspace);
            localFunctions.Add((userAction, clientFunction));
        }

        referencedFunctions = new List<(IAction, NRClientActionFlow, Reference reference)>();
        foreach (var reference in eSpace.References) //Convert the Actions of referenced modules
        {
            // The folder cache is per reference, so folders are shared only among functions of the
            // same dependency.
            var existingFolders = new Dictionary<string, AbstractModelFolder>();
            foreach (var action in reference.ReferenceActions.Where(a => a.IsFunction))
            {
                var clientFunction = CreateClientFunctionShell(action, GetOrCreateActionClientSideFolder(action, newEspace, existingFolders), newEspace);
                referencedFunctions.Add((action, clientFunction, reference));
            }
        }
    }

    /// <summary>
    /// Fills the body of the function shell objects.
    /// </summary>
    internal static void FillClientFunctionShellsBodies(List<(UserAction, NRClientActionFlow)> localFunctions, List<(IAction, NRClientActionFlow, Reference reference)> referencedFunctions)
    {
        // Local functions whose body can be copied are kept for a second check; those that cannot
        // get a mock body at once. Functions from dependencies always get a mock body.
        var functionsForSecondPass = new List<(UserAction, NRClientActionFlow)>();

        foreach (var (serverFunction, clientFunction) in localFunctions)
        {
            if (TryCopyServerFunctionBody(serverFunction, clientFunction))
            {
                functionsForSecondPass.Add((serverFunction, clientFunction));
            }
            else
            {
                ClearClientFunctionBody(clientFunction);
                FillMockClientFunctionBody(serverFunction, clientFunction);
            }
        }

        // The following is necessary to prevent conversion errors when
        // the function contains errors thrown by server-specific nodes
        foreach (var (serverFunction, clientFunction) in functionsForSecondPass)
        {
            if (ClientActionHasErrors(clientFunction))
            {
                ClearClientFunctionBody(clientFunction);
                FillMockClientFunctionBody(serverFunction, clientFunction);
            }
        }

        // Now fill the referenced Client Functions bodies
        foreach (var (referencedFunction, clientFunction, reference) in referencedFunctions)
        {
            FillMockClientFunctionBody(referencedFunction, clientFunction, reference);
        }
    }

    private static NRClientActionFlow CreateClientFunctionShell(IAction source, AbstractModelFolder folder, ESpace newEspace)
    {
        // The shell keeps the source name and gets cloned input and output parameters, so callers
        // bind to the same signature.
        var result = new NRClientActionFlow(newEspace, source.AsAbstractObject.Name) { Folder = folder };
        result.IsFunction = true;

        foreach (var sourceInputParameter in source.InputParameters.ToArray())
        {
            ObjectCloner.CloneObject(sourceInputParameter, result);
        }

        foreach (var sourceOutputParameter in source.OutputParameters.ToArray())
        {
            ObjectCloner.CloneObject(sourceOutputParameter, result);
        }

        return result;
    }

    private static bool TryCopyServerFunctionBody(UserAction serverFunction, NRClientActionFlow clientAction)
    {
        // Copying is refused before anything is cloned when any node kind is not allowed in a
        // client action.
        if (!serverFunction.Nodes.All(node => node.AbstractNodeKind.IsAllowedIn(clientAction))) return false;

        try
        {
            return CopyServerFunctionBody(serverFunction, clientAction);
        }
        catch (Exception e)
        {
            // A failure partway may leave cloned variables or nodes in the client function. The
            // false result makes the caller clear the body before writing the mock.
            serverFunction.GetGeneralLogger().LogException(e);
            return false;
        }
    }

    private static bool CopyServerFunctionBody(UserAction serverFunction, NRClientActionFlow clientAction)
    {
        foreach (var variable in serverFunction.LocalVariables.ToArray())
        {
            ObjectCloner.CloneObject(variable, clientAction);
        }

        // Maps each server node to its clone so links and switch conditions can be rebuilt between
        // the cloned nodes.
        var clonedNodeMap = new Dictionary<AbstractNode, AbstractNode>();
        foreach (var node in serverFunction.Nodes.ToArray())
        {
            // A clone that is not a node stops the copy with false; what was cloned so far stays
            // until the caller clears it.
            if (ObjectCloner.CloneObject(node, clientAction) is not AbstractNode clientNode) return false;

            clonedNodeMap[node] = clientNode;
        }

        ReactiveEspaceWebNodeMethodsProcessor.ReCreateLinks(clonedNodeMap);
        ReactiveEspaceWebNodeMethodsProcessor.AddLinkRefToSwitchNodesConditions(clonedNodeMap);

        return true;
    }

    private static void ClearClientFunctionBody(NRClientActionFlow clientAction)
    {
        // Nodes and local variables are deleted from snapshots, leaving only the parameters
        // created with the shell.
        foreach (var node in clientAction.Nodes.ToArray())
        {
            node.Delete();
        }

        foreach (var variable in clientAction.LocalVariables.ToArray())
        {
            variable.Delete();
        }
    }

    /// <summary>
    /// Builds a placeholder body: standard nodes plus one Assign holding a self-assignment per
    /// parameter, so every parameter is used. Example: input Amount and output Total give Amount =
    /// Amount and Total = Total.
    /// </summary>
    private static void FillMockClientFunctionBody(IAction source, NRClientActionFlow clientAction, Reference reference = null)
    {
        clientAction.CreateStandardNodes();

        var assign = new Nodes.Assign(clientAction);

        foreach (var inputParameter in source.InputParameters.ToArray())
        {
            CreateDummyAssignment(assign, inputParameter.Name);
        }

        foreach (var outputParameter in source.OutputParameters.ToArray())
        {
            CreateDummyAssignment(assign, outputParameter.Name);
        }

        HandleAssignNodeForEmptyFunction(clientAction, assign, reference);
    }

    private static bool ClientActionHasErrors(NRClientActionFlow clientAction)
    {
        // The self verify cache of the flow and every child is invalidated first, so the error
        // query reflects the copied content.
        var allObjects = new List<AbstractObject>();
        clientAction.DoForSelfAndAllChildren(allObjects.Add);
        allObjects.Apply(obj => obj.InvalidateSelfVerifyCache());
        return allObjects.Any(obj => obj.GetVerifyErrors().Any());
    }

    private static void CreateDummyAssignment(Nodes.Assign assign, string variableName)
    {
        // The variable and the value are the same name, giving an assignment like X = X.
        var assignment = new Assignment(assign);
        assignment.SetVariable(variableName);
        assignment.SetValue(variableName);
    }

    private static void HandleAssignNodeForEmptyFunction(NRClientActionFlow newClientAction, Nodes.Assign assign, Reference reference = null)
    {
        // The Assign takes the coordinates of the node Start points to and that node's incoming
        // links, then is placed at Y 3700. A function with no parameters has no assignments, so
        // its Assign is deleted.
        if (assign.Assignments.CountBiggerThan(0))
        {
            // Put it right after the Start node
            var startNextNode = ((Start)newClientAction.Nodes.OfType<Start>().Single()).Links.Single().TargetNode;
            startNextNode.CopyNodeCoordinates(assign, false);
            startNextNode.ReplaceIncomingLinksWithNewNode(assign);
            assign.Y = 3700;
        }
        else
        {
            // If it doesn't have assignments, there's no need for it
            assign.Delete();
        }

        EspaceUtils.CreateReminder(newClientAction, "TODO: Mock of server function " + newClientAction.Name + (reference != null ? " from dependency " + reference.Name: ""), 6000, 3000, true);
    }

    /// <summary>
    /// Role Manager yields client function CheckManagerRole with an optional text UserId input and
    /// a Boolean HasRole output. An If tests "UserId &lt;&gt; GetUserId() and UserId &lt;&gt;
    /// NullIdentifier()" and links to a Raise Error node. A JavaScript node calls
    /// $public.Security.checkIfCurrentUserHasRole($roles.Manager), and its result is assigned to
    /// HasRole.
    /// </summary>
    private static void CreateCheckRoleActions(ESpace eSpace, ESpace newESpace)
    {
        const string notImplemented = "Not Implemented";

        // Names already taken by client flows, including ones created in this loop, are skipped
        // rather than duplicated.
        var existingClients = new HashSet<string>(newESpace.ClientActionFlows.Select(flow => flow.Name));
        foreach (var role in eSpace.AllRolesExcludingSystem.ToArray())
        {
            var displayName = role.DisplayName;
            var name = "Check" + displayName + "Role";
            if (!existingClients.Contains(name))
            {
                var checkUserCaan = new NRClientActionFlow(newESpace, name) { IsFunction = true };
                checkUserCaan.CreateStandardNodes();
                existingClients.Add(name);

                var outputParameter = new GenericOutputParameter(checkUserCaan, "HasRole") { Type = newESpace.GetBooleanType() };
                var userIdParam = new GenericInputParameter(checkUserCaan, "UserId") { Type = newESpace.GetTextType(), IsMandatory = false };
                var ifExpression = new Nodes.If(checkUserCaan);
                ifExpression.SetCondition($"{userIdParam.Name} <> GetUserId() and {userIdParam.Name} <> NullIdentifier()");

                var raiseError = new RaiseError(checkUserCaan);
                // Looks up a user exception named "NotImplemented", the constant with spaces
                // removed, and creates one named "Not Implemented" when none is found.
                raiseError.Exception = (IUserRaisableException)(newESpace.UserExceptions.FirstOrDefault(ex => ex.Name == notImplemented.Replace(" ", string.Empty, StringComparison.Ordinal)) ?? new UserException(newESpace, notImplemented));
                raiseError.SetMessage("\"Not Implemented!\"");

                var jsNode = new NRNodes.JavascriptNode(checkUserCaan, "checkIfCurrentUserHasRole");
                var jsOutput = new JSOutputParameter(jsNode, "result")
                {
                    Type = newESpace.GetBooleanType()
                };

                // Add source for Js node
                jsNode.SetJavascriptSource($"$parameters.{jsOutput.Name} = $public.Security.checkIfCurrentUserHasRole($roles.{displayName});");

                // Creata Assignment
                var assignOutputParam = new Nodes.Assign(checkUserCaan);

                var assignment = new Assignment(assignOutputParam);
                assignment.SetVariable(outputParameter.Name);
                assignment.SetValue($"{jsNode.Name}.{jsOutput.Name}");

                // Each new node is placed on the single link that currently enters the node Start
                // first pointed to: the If first, then the JavaScript node, then the Assign.
                var startNextNode = ((Start)checkUserCaan.Nodes.OfType<Start>().Single()).Links.Single().TargetNode;

                FlowArrange.PlaceNodeInLink(startNextNode.InLinks.Single(), ifExpression, false);
                ifExpression.CopyNodeCoordinates(raiseError, true);
                ifExpression.LinkTo(raiseError);

                FlowArrange.PlaceNodeInLink(startNextNode.InLinks.Single(), jsNode, false);
                FlowArrange.PlaceNodeInLink(startNextNode.InLinks.Single(), assignOutputParam, false);
            }
        }
    }

    /// <summary>
    /// Creates loader logic for local static entities and for used static entities of dependencies.
    /// Migration, BridaNiaUI, Charts and producers that need no migration are skipped.
    /// </summary>
    private static void AddStaticEntitiesActions(ESpace newEspace)
    {
        // Convert Local Static Entities
        foreach (var entity in newEspace.Entities.Where(e => e.EntityKind == EntityKind.Static).ToList())
        {
            InnerAddStaticEntityAction(newEspace, entity);
        }

        // Convert Referenced Static Entities
        var referencedEntities = new List<ReferenceEntity>();
        foreach (var reference in newEspace.References)
        {
            // Entities of the migration, BridaNiaUI and BridaNiaCharts references and of producers
            // listed as not needing migration get no loader.
            if (reference.ReferenceKey.Equals(MigrationConstants.ReferenceKeyBridaNiaReactiveMigration)
                    || reference.ReferenceKey.Equals(MigrationConstants.ReferenceKeyBridaNiaUI)
                    || reference.ReferenceKey.Equals(MigrationConstants.ReferenceKeyBridaNiaCharts)
                    || MigrationConstants.ProducersThatDontNeedToBeMigrated.Contains(reference.ReferenceKey))
            {
                continue;
            }

            // Only static entities from dependencies that something in the module refers to are
            // included.
            referencedEntities.AddRange(reference.ReferenceEntities.Where(e => e.EntityKind == EntityKind.Static && e.HasReferers));
        }

        // Process after so we don't get a collection modified error
        foreach (var referencedStaticEntity in referencedEntities)
        {
            InnerAddStaticEntityAction(newEspace, referencedStaticEntity);
        }
    }

    /// <summary>
    /// Creates the server function GetAll&lt;Plural&gt; and the client function Get&lt;Name&gt; for
    /// the entity. It then adds load logic to each distinct screen or block that owns a referer of
    /// the new client function.
    /// </summary>
    private static void InnerAddStaticEntityAction(ESpace espace, AbstractEntity staticEntity)
    {
        var databaseAccessAction = CreateStaticEntityServerAction(espace, staticEntity);

        // Get distinct valid referers because the the widget might exist as multiple blocks/screens in the same webblock/webcomponent
        foreach (var referer in
                 CreateStaticEntityClientAction(espace, staticEntity).Referers.Select(r => r.OwnerCompilationUnit).OfType<NRNodes.AbstractWebInteractiveContentNode>().Distinct())
        {
            AddStaticEntityVariableAndLoadLogic(referer, databaseAccessAction, staticEntity);
        }
    }

    private static void AddStaticEntityVariableAndLoadLogic(NRNodes.AbstractWebInteractiveContentNode node, Flows.UserAction serverAction, AbstractEntity staticEntity)
    {
        // The plural name is both the data action output and the ExecuteAction output used below;
        // if it is Genders, the output is Genders.
        var localVarName = staticEntity.GetPrettyNamePlural();

        // The "StaticEntities" data action is made once per screen or block and extended for later
        // entities.
        var dataAction = node.DataActions.FirstOrDefault(a => a.DisplayName == "StaticEntities");
        // First time an entity is added
        if (dataAction == null)
        {
            CreateStaticEntitiesLoaderDataAction(node, serverAction, staticEntity, localVarName);
        }
        else
        {
            if(dataAction.OutputParameters.Any(p => p.Name == localVarName))
            {
                //If the output parameter of the static entity is already there, it must not be added again.
                //There can't be two executions of the static entity loader data action, since the output parameters start with the reference name.
                //Since static entities can have the same names, in two different modules, this would imply two parameters with the same name and the lint would complain.

                //We add only to the first output parameter action, the other references should be substituted with this one.
                //There is no way to know, at this stage,  the preferred reference, since we iterate over them.
                //This should, however, have been taken care of on the Data tab, which has the reference rename feature, refactoring all the usages.
                return;
            }

            // DataAction already exists, create an execute node inside
            var executeAction = new Nodes.ExecuteAction(dataAction, serverAction.Name) { Action = serverAction };

            // add assignment to the output parameter of the data action with the result of the server action
            var outputParameterStaticEntity = new GenericOutputParameter(dataAction, localVarName)
            {
                Type = node.OwnerESpace.GetListType(staticEntity)
            };

            // The new assignment goes into the first Assign node of the existing data action. For
            // Genders it reads Genders = GetAllGenders.Genders.
            var assign = dataAction.Nodes.OfType<Nodes.Assign>().FirstOrDefault();

            var assignment = new Assignment(assign, localVarName, $"{executeAction.Name}.{localVarName}");

            // The ExecuteAction takes the coordinates of the Assign's first predecessor and the
            // Assign's incoming links, placing it before the Assign.
            var oldDirectLink = assign.InLinks.FirstOrDefault()?.SourceNode;
            oldDirectLink.CopyNodeCoordinates(executeAction, true);
            assign.ReplaceIncomingLinksWithNewNode(executeAction);
        }
    }

    /// <summary>
    /// Builds a data action named "StaticEntities" that runs the server function and assigns its
    /// list to an output. The default output is replaced by one typed as a list of the entity.
    /// </summary>
    private static void CreateStaticEntitiesLoaderDataAction(NRNodes.AbstractWebInteractiveContentNode node, Flows.UserAction serverAction, AbstractEntity staticEntity, string localVarName)
    {
        var dataAction = new NRFlows.DataScreenActionFlow(node, "StaticEntities");
        dataAction.CreateStandardNodes();

        var start = ((Start)dataAction.Nodes.OfType<Start>().Single());
        var end = ((End)dataAction.Nodes.OfType<End>().Single());

        var executeAction = new Nodes.ExecuteAction(dataAction, serverAction.Name) { Action = serverAction };

        // add an output parameter to the call action and delete the previous one
        dataAction.OutputParameters.FirstOrDefault()?.Delete();

        var outputParameterStaticEntity = new GenericOutputParameter(dataAction, localVarName)
        {
            Type = node.OwnerESpace.GetListType(staticEntity)
        };

        // Assignment
        var assignOutputParam = new Nodes.Assign(dataAction);
        _ = new Assignment(assignOutputParam, localVarName, $"{executeAction.Name}.{localVarName}");

        // Reposition Nodes
        start.CopyNodeCoordinates(executeAction, false);
        executeAction.Y = 2760;

        end.CopyNodeCoordinates(assignOutputParam, false);
        // End's incoming links go to the Assign first, then the Assign's incoming links go to the
        // ExecuteAction, so the ExecuteAction receives the link that came from Start.
        end.ReplaceIncomingLinksWithNewNode(assignOutputParam);

        assignOutputParam.ReplaceIncomingLinksWithNewNode(executeAction);
    }

    /// <summary>
    /// For an entity whose plural name is Genders, this creates function GetAllGenders with output
    /// Genders. It uses a DataSet named GetGenders with the entity as source, ordered by the
    /// entity's order-by attribute when one exists, and the assignment Genders = GetGenders.List.
    /// </summary>
    private static Flows.UserAction CreateStaticEntityServerAction(ESpace eSpace, AbstractEntity entity) //Convert the Entities
    {
        var entityPluralName = entity.GetPrettyNamePlural();

        //Create a function to get all the static entity instances
        var serverAction = new Flows.UserAction(eSpace, $"GetAll{entityPluralName}") { IsFunction = true };
        serverAction.CreateStandardNodes();

        var outputParam = new GenericOutputParameter(serverAction, entityPluralName)
        {
            Type = eSpace.GetListType(entity)
        };

        var start = ((Start)serverAction.Nodes.OfType<Start>().Single());
        // Right after CreateStandardNodes, Start links straight to End, so its single target is
        // End.
        var end = start.Links.Single().TargetNode;

        // Add DataSet
        var dataSet = new Nodes.DataSet(serverAction, "Get" + entityPluralName);

        //Add source
        var sourceDataTable = new Model.DataTable(dataSet);
        sourceDataTable.AddSource(entity);

        var entityOrderByAttribute = entity.GetOrderBy();
        if (entityOrderByAttribute != null)
        {
            sourceDataTable.AddOrderBy($"{entity.Name}.{entityOrderByAttribute.Name}", false);
        }

        // Add assignment
        var assign = new Nodes.Assign(serverAction);

        _ = new Assignment(assign, outputParam.Name, $"{dataSet.Name}.List");

        // Reposition the nodes
        end.ReplaceIncomingLinksWithNewNode(assign);
        assign.ReplaceIncomingLinksWithNewNode(dataSet);

        start.CopyNodeCoordinates(dataSet, false);
        dataSet.Y = 2760;

        end.CopyNodeCoordinates(assign, false);

        return serverAction;
    }

    /// <summary>
    /// For entity Gender with plural Genders, this creates client function GetGender with inputs Id
    /// and Genders and output Gender. A ForEach over Genders checks Genders.Current.Id = Id and
    /// assigns Gender = Genders.Current on a match.
    /// </summary>
    private static NRClientActionFlow CreateStaticEntityClientAction(ESpace eSpace, AbstractEntity entity) //Convert the Entities
    {
        var entityPluralName = entity.GetPrettyNamePlural();

        var clientAction = new NRClientActionFlow(eSpace, "Get" + entity.Name);
        clientAction.IsFunction = true;
        clientAction.CreateStandardNodes();

        _ = new GenericInputParameter(clientAction, "Id") { Type = entity.IdentifierType };
        var inputEntities = new GenericInputParameter(clientAction, entityPluralName) { Type = eSpace.GetListType(entity) };
        var outputEntity = new GenericOutputParameter(clientAction, entity.Name) { Type = entity.SingletonAnonymousStructure };

        var start = ((Start)clientAction.Nodes.OfType<Start>().Single());
        var end = start.Links.Single().TargetNode;

        //Add Node
        var forEach = new Nodes.ForEach(clientAction);
        forEach.SetRecordList(inputEntities.Name);

        // Add Node
        var ifEntity = new Nodes.If(clientAction);
        ifEntity.SetCondition($"{inputEntities.Name}.Current.Id = Id");

        // Add Node
        var assignOutput = new Nodes.Assign(clientAction);
        _ = new Assignment(assignOutput, outputEntity.Name, $"{inputEntities.Name}.Current");

        // The incoming link redirections are applied in this order to wire ForEach, If and Assign
        // into one loop body and place the ForEach before End; reordering them changes which node
        // each link ends on.
        forEach.ReplaceIncomingLinksWithNewNode(assignOutput);
        assignOutput.ReplaceIncomingLinksWithNewNode(ifEntity);
        forEach.ReplaceIncomingLinksWithNewNode(ifEntity);
        ifEntity.ReplaceIncomingLinksWithNewNode(forEach);
        end.ReplaceIncomingLinksWithNewNode(forEach);

        // Coordinates are chained from End: ForEach at Y 3700, If beside the ForEach, Assign below
        // at Y 5300.
        end.CopyNodeCoordinates(forEach, false);
        forEach.Y = 3700;
        forEach.CopyNodeCoordinates(ifEntity, true);
        ifEntity.CopyNodeCoordinates(assignOutput, false);
        assignOutput.Y = 5300;

        return clientAction;
    }

    /// <summary>
    /// Pairs each reactive human activity that has a screen with the traditional activity of the
    /// same name, in the source process of the same name. Then it remaps the screen destination and
    /// arguments, or deletes the screen when the import reports failure.
    /// </summary>
    private static void ConvertHumanActivityDestinations(ESpace espace, ESpace newEspace, TraditionalEspacePreparer preProcess)
    {
        var newHumanActivityCollection = newEspace.Processes.SelectMany(p => p.Nodes.OfType<HumanActivity>()).ToArray();

        for (var i = 0; i < newHumanActivityCollection.Length; i++)
        {
            var reactiveHumanActivity = newHumanActivityCollection[i];
            if (reactiveHumanActivity.ActivityScreen != null)
            {
                // Matching is by name and takes the first match; an activity with no counterpart
                // is left as it is.
                var process = espace.Processes.FirstOrDefault(p => p.Name == ((Process)reactiveHumanActivity.Parent).Name);
                var traditionalHumanActivity = process?.Nodes?.OfType<HumanActivity>().FirstOrDefault(n => n.Name == reactiveHumanActivity.Name);
                if (traditionalHumanActivity != null)
                {
                    ConvertWebDestination.Import(reactiveHumanActivity,
                        destination => reactiveHumanActivity.ActivityScreen = (Interfaces.IWebScreen)destination,
                        () => { ConvertWebDestination.MapDestinationArguments(reactiveHumanActivity.Arguments, traditionalHumanActivity.Arguments); },
                        () => { reactiveHumanActivity.ActivityScreen?.Delete(); },
                        traditionalHumanActivity.ActivityScreen, preProcess);
                }
            }
        }
    }

    /// <summary>
    /// Relies on referers rebuilt by RebuildAndVerify; public client actions are kept even without
    /// referers.
    /// </summary>
    private static void RemoveUnusedLogicActions(ESpace eSpace)
    {
        var clientActions = eSpace.ClientActionFlows.ToArray();
        foreach (var clientAction in clientActions)
        {
            if (clientAction.Referers.CountEquals(0) && !clientAction.Public)
            {
                clientAction.Delete();
            }
        }

        // Folders are checked after actions are deleted, so a folder emptied by that step can have
        // no referers left.
        var actionFolders = eSpace.Folders.Where(f => f.ESpaceTreeFolder == ESpaceTreeFolder.ClientActions).ToArray();
        foreach (var actionFolder in actionFolders)
        {
            if (actionFolder.Referers.CountEquals(0))
            {
                actionFolder.Delete();
            }
        }
    }

    /// <summary>
    /// Removes (w.r.t. to a specific ESpace):
    /// Arguments with null parameters in a CFG 
    /// Placeholders with null parameters in a WCFG
    /// </summary>
    private static void RemoveStaleWidgetArgumentsAndPlaceholders(ESpace eSpace)
    {
        // Visits every object in the module; for each block instance, arguments and placeholder
        // arguments are read into lists before any is deleted.
        eSpace.DoForSelfAndAllChildren(o =>
        {
            if (o is WebBlockInstance cfg)
            {
                foreach (var arg in cfg.Arguments.ToList())
                {
                    if (arg.Parameter == null)
                    {
                        arg.Delete();
                    }
                }

                foreach (var ph in cfg.GetPlaceholderArguments().ToList())
                {
                    if (ph.GetPlaceholderParameter() == null)
                    {
                        ph.Delete();
                    }
                }
            }
        });
    }

    private static void RemoveUnusedSiteProperties(ESpace eSpace)
    {
        // Also covers client variables added during conversion, such as the one read by
        // GetExceptionURL.
        var clientVars = eSpace.ClientVariables.ToArray();
        foreach (var clientVar in clientVars)
        {
            if (clientVar.Referers.CountEquals(0))
            {
                clientVar.Delete();
            }
        }
    }

    internal static void RemoveUnusedSitePropertyDataActionOutputs
        (ESpace eSpace)
    {
        // Every data action named "SiteProperties" anywhere in the module is handled, not only the
        // first.
        var siteProperties = eSpace
            .GetAllChildrenOfType<NRFlows.DataScreenActionFlow>()
            .Where(
                dataAction => dataAction.Name == "SiteProperties")
            .ToArray();

        foreach (var dataAction in siteProperties) {
            RemoveUnreferencedSitePropertyOutputs(dataAction);
            // An action left with no outputs is deleted along with the Refresh nodes that target
            // it.
            if (Collections.IsEmpty(dataAction.OutputParameters))
                DeleteSitePropertiesDataAction(eSpace, dataAction);
        }
    }



        /// <summary>
        /// Removes all output parameters of this DataAction that have no referers
        /// </summary>
        /// <param name="dataAction"></param>
        private static void RemoveUnreferencedSitePropertyOutputs(NRFlows.DataScreenActionFlow dataAction)
    {
        // Each unreferenced output loses its assignment first, then the output itself is deleted.
        foreach (var output in dataAction.OutputParameters.ToArray())
        {
            if (output.Referers.CountEquals(0))
            {
                RemoveOutputAssignment(dataAction, output);
                output.Delete();
            }
        }
    }

    private static void RemoveOutputAssignment(NRFlows.DataScreenActionFlow dataAction, GenericOutputParameter output)
    {
        // Only the first assignment whose variable text equals the output name is removed.
        var assignment = dataAction.GetAllChildrenOfType<Assignment>()
            .FirstOrDefault(a => a.Variable?.GetText() == output.Name);
        assignment?.Delete();
    }

    /// <summary>
    /// Removes all references to the DataAction, from RefreshQuery nodes, then deletes it.
    /// </summary>
    /// <param name="dataAction"></param>
    private static void DeleteSitePropertiesDataAction(ESpace eSpace, NRFlows.DataScreenActionFlow dataAction)
    {
        // Refresh nodes targeting the action are unlinked before it is deleted, so no Refresh node
        // is left pointing at a deleted data action.
        var refreshSitePropertiesList = eSpace.GetAllChildrenOfType<Nodes.RefreshQuery>()
            .Where(refresh => refresh.Target == dataAction).ToArray();

        foreach (var refresh in refreshSitePropertiesList)
        {
            RemoveNodeFromFlow(refresh);
        }

        dataAction.Delete();
    }

    /// <summary>
    /// Example: with A -&gt; Refresh -&gt; B, A's link is retargeted to B before Refresh is
    /// deleted. A node with no outgoing link is deleted without retargeting.
    /// </summary>
    private static void RemoveNodeFromFlow(AbstractNode node)
    {
        var nextNode = node.Links.FirstOrDefault()?.TargetNode;
        if (nextNode is not null)
        {
            var inLinks = node.InLinks.ToArray();
            foreach (var link in inLinks)
            {
                link.TargetNode = nextNode;
            }
        }
        
        node.Delete();
    }

    private static void ReplaceTraditionalWidgetReferences(ESpace eSpace)
    {
        // References are found by key; an absent reference yields empty entity and structure
        // sequences below.
        var richWidgets = eSpace.References.FirstIfSingleOrDefault(x => x.ReferenceKey == MigrationConstants.ReferenceKeyRichWidgets);
        var bridaniaUiWeb = eSpace.References.FirstIfSingleOrDefault(x => x.ReferenceKey == MigrationConstants.ReferenceKeyBridaniaUIWeb);
        var bridaniaChartsWeb = eSpace.References.FirstIfSingleOrDefault(x => x.ReferenceKey == MigrationConstants.ReferenceKeyBridaniaChartsWeb);
        // These are the only references that hold replacements for RichWidgets, BridaNiaUIWeb
        // and BridaNiaChartsWeb elements.
        var migrationReferences = eSpace.References.Where(x => x.ReferenceKey == MigrationConstants.ReferenceKeyBridaNiaReactiveMigration ||
                                             x.ReferenceKey == MigrationConstants.ReferenceKeyBridaNiaUI ||
                                             x.ReferenceKey == MigrationConstants.ReferenceKeyBridaNiaCharts).ToList();

        var richWidgetsEntities = richWidgets?.ReferenceEntities ?? Enumerable.Empty<ReferenceEntity>();
        var bridaniaUiEntities = bridaniaUiWeb?.ReferenceEntities ?? Enumerable.Empty<ReferenceEntity>();
        var bridaniaUiStructures = bridaniaUiWeb?.ReferenceStructures ?? Enumerable.Empty<ReferenceStructure>();
        var bridaniaChartsEntities = bridaniaChartsWeb?.ReferenceEntities ?? Enumerable.Empty<ReferenceEntity>();
        var bridaniaChartsStructures = bridaniaChartsWeb?.ReferenceStructures ?? Enumerable.Empty<ReferenceStructure>();
        var richWidgetsStructures = richWidgets?.ReferenceStructures ?? Enumerable.Empty<ReferenceStructure>();

        // The local UploadedFileTemp structure is looked up before the replacements and handled
        // last.
        var uploadedFileTemp = eSpace.Structures.FirstOrDefault(m => m.Name == "UploadedFileTemp");

        // The combined lists are copied to arrays because each replacement removes the element
        // from its parent collection.
        var whiteListedEntities = bridaniaUiEntities.Concat(richWidgetsEntities).Concat(bridaniaChartsEntities).ToArray();
        foreach(var entity in whiteListedEntities)
        {
            ReplaceMigrationEntityReference(entity, migrationReferences);
        }

        var whiteListedStructures = bridaniaUiStructures.Concat(richWidgetsStructures).Concat(bridaniaChartsStructures).ToArray();
        foreach (var structure in whiteListedStructures)
        {
            ReplaceMigrationStructureReference(structure, migrationReferences);
        }

        // AddFaviconTag
        var oldClientAction = eSpace.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(x => x.Key == MigrationConstants.ReferenceClientActionKeyAddFaviconTag);
        var newClientAction = eSpace.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(x => x.Key == MigrationConstants.ReferenceNewClientActionKeyAddFaviconTag);
        ReplaceReference(oldClientAction, newClientAction);

        ReplaceUnescapedExpressionWebBlockReferences(eSpace);

        // RichWidgets is emptied except for images after its entities and structures were moved.
        CleanupRichWidgetsNonImageReferences(richWidgets);

        // BridaNiaUIWeb is deleted only after its entities and structures have been moved to the
        // migration references.
        bridaniaUiWeb?.Delete();

        ReplaceUploadWidgetStructureAndDelete(eSpace, uploadedFileTemp);
    }

    /// <summary>
    /// Redirects usages of the local upload structure to the UploadedFile reference structure, when
    /// found, and deletes the local structure in either case.
    /// </summary>
    private static void ReplaceUploadWidgetStructureAndDelete(ESpace eSpace, Structure uploadWidgetStructure)
    {
        if (uploadWidgetStructure == null) return;

        var uploadedFileReference = eSpace.References
            .SelectMany(r => r.ReferenceStructures)
            .FirstOrDefault(rs => rs.OriginalKey == MigrationConstants.ReferenceStructureUploadedFile.Key);

        if (uploadedFileReference != null)
        {
            uploadWidgetStructure.ReplaceAllReferences(uploadedFileReference);
        }

        uploadWidgetStructure.Delete();
    }

    private static void RefreshAndCleanupConvertedReferences(ESpace newESpace, MockAggregatorPresenter mockAggregator, TraditionalEspacePreparer preProcess)
    {
        // Names of migrated references are collected in a set, so a name listed twice is refreshed
        // once.
        var referencesToRefresh = new HashSet<string>();
        foreach (var name in preProcess.MigratedReferenceNameMap.Values)
        {
            referencesToRefresh.Add(name);
        }

        ReferencesManager.RefreshSpecificReferences(mockAggregator, newESpace, referencesToRefresh);
    }

    /// <summary>
    /// Renames Reactive structure field names back to their traditional equivalents
    /// for known transformed structures, on the reference structures.
    /// </summary>
    private static void RenameReactiveStructureFieldsToTraditional(ESpace newESpace)
    {
        ApplyStructureFieldRenames(newESpace, toTraditional: true);
    }

    /// <summary>
    /// Restores traditional structure field names to their reactive equivalents
    /// for known transformed structures.
    /// </summary>
    private static void RestoreReactiveStructureFieldNames(ESpace newESpace)
    {
        ApplyStructureFieldRenames(newESpace, toTraditional: false);
    }

    /// <summary>
    /// For each known structure key, renames attributes of the first reference structure with that
    /// OriginalKey. Example: a pair (FileName, Name) becomes FileName -&gt; Name when toTraditional
    /// is true and Name -&gt; FileName otherwise. Matching is exact and ordinal, and missing
    /// structures or attributes are skipped.
    /// </summary>
    private static void ApplyStructureFieldRenames(ESpace newESpace, bool toTraditional)
    {
        foreach (var (structureKey, fieldRenames) in MigrationConstants.StructureFieldRenames)
        {
            var referenceStructure = newESpace.References
                .SelectMany(r => r.ReferenceStructures)
                .FirstOrDefault(s => s.OriginalKey == structureKey);
            if (referenceStructure is null) continue;

            foreach (var (rctName, tradName) in fieldRenames)
            {
                var fromName = toTraditional ? rctName : tradName;
                var toName = toTraditional ? tradName : rctName;
                var attr = referenceStructure.Attributes.FirstOrDefault(
                    a => string.Equals(a.Name, fromName, StringComparison.Ordinal));
                attr?.SetName(toName);
            }
        }
    }

    private static void RebindExpressionsAfterAggregateCreation(ESpace newESpace)
    {
        newESpace.DoForSelfAndAllChildren(x =>
        {
            // We need to invalidate the cache since a dependency aggregate was added
            x.InvalidateTopLevelScopeEntriesCaches();
            if (x is ParsedExpression pe)
            {
                pe.Rebind(null);
            }
        });
    }

    /// <summary>
    /// Only entities known to MigrationConstants by original name, or name when there is none, are
    /// replaced; others stay. A known entity must have exactly one replacement among the migration
    /// references: none throws NotImplementedException, more than one makes SingleOrDefault throw.
    /// </summary>
    private static void ReplaceMigrationEntityReference(ReferenceEntity originalEntity, List<Reference> targetReference)
    {
        var orignalName = originalEntity.OriginalName ?? originalEntity.Name;
        if(MigrationConstants.Entities.TryGetValue(orignalName, out var knownStaticEntity))
        {
            var replaceEntity = targetReference.SelectMany(m => m.ReferenceEntities)
                .SingleOrDefault(re => re.OriginalKey == knownStaticEntity.Key);

            if (replaceEntity == null)
            {
                throw new NotImplementedException("Method not prepared to deal with '" + orignalName + "' Entity");
            }

            // Usages are redirected before the entity is deleted and removed from its parent's
            // collection.
            originalEntity.ReplaceAllReferences(replaceEntity);
            var originalReference = originalEntity.Parent;
            originalEntity.Delete();
            originalReference.ReferenceEntities.Remove(originalEntity);
        }
    }

    /// <summary>
    /// Same rules as entities, applied to reference structures.
    /// </summary>
    private static void ReplaceMigrationStructureReference(ReferenceStructure originalStructure, List<Reference> targetReference)
    {
        var orignalName = originalStructure.OriginalName ?? originalStructure.Name;
        if (MigrationConstants.Structures.TryGetValue(orignalName, out var knownStructure))
        {
            var replaceEntity = targetReference.SelectMany(m => m.ReferenceStructures)
                .SingleOrDefault(re => re.OriginalKey == knownStructure.Key);

            if (replaceEntity == null)
            {
                throw new NotImplementedException("Method not prepared to deal with '" + orignalName + "' Structure");
            }

            originalStructure.ReplaceAllReferences(replaceEntity);
            var originalReference = originalStructure.Parent;
            originalStructure.Delete();
            originalReference.ReferenceStructures.Remove(originalStructure);
        }
    }

    /// <summary>
    /// A local web flow and block with fixed names are replaced by the migration module's
    /// UnescapedExpression block. Each lookup that fails ends the method without changes.
    /// </summary>
    private static void ReplaceUnescapedExpressionWebBlockReferences(ESpace eSpace)
    {
        var migrationReference = eSpace.References.FirstIfSingleOrDefault(x => x.ReferenceKey == MigrationConstants.ReferenceKeyBridaNiaReactiveMigration);
        if (migrationReference != null)
        {
            var utilsReferenceNrWebFlow = migrationReference.ReferenceNRWebFlows?.FirstOrDefault(refFlow => refFlow.OriginalKey == MigrationConstants.ReferenceWebFlowKeyMigrationUtils);
            if (utilsReferenceNrWebFlow != null)
            {
                var utilsUnescapedExpressionReferenceNrWebBlock = utilsReferenceNrWebFlow.ReferenceWebBlocks?.FirstOrDefault(e => e.OriginalKey == MigrationConstants.UnescapedExpressionWebBlockKey);
                if (utilsUnescapedExpressionReferenceNrWebBlock != null)
                {
                    var localUnescapedExpressionNrWebFlow = eSpace?.NRWebFlows?.FirstOrDefault(e => e.Name == "MigrationUtils_t0d313t3");
                    if (localUnescapedExpressionNrWebFlow != null)
                    {
                        var localUnescapedExpressionNrWebBlock = localUnescapedExpressionNrWebFlow.DirectChildren.OfType<NRWebBlock>().FirstOrDefault(e => e.Name == "UnescapedExpression_t0d313t3");
                        if (localUnescapedExpressionNrWebBlock != null)
                        {
                            localUnescapedExpressionNrWebBlock.ReplaceAllReferences(utilsUnescapedExpressionReferenceNrWebBlock);
                            localUnescapedExpressionNrWebBlock.Delete();
                        }

                        // The local flow is deleted once found, even when its block was not found.
                        localUnescapedExpressionNrWebFlow.Delete();
                    }
                }
            }
        }
    }

    private static void ReplaceReference(AbstractObject oldReference, AbstractObject newReference)
    {
        // Either side missing means no replacement.
        if (oldReference == null || newReference == null) return;
        oldReference.ReplaceAllReferences(newReference);
    }

    /// <summary>
    /// Creates client function GetExceptionURL with output Out1 and client variable
    /// GetExceptionURLVar. The Assign Out1 = Client.GetExceptionURLVar takes the place of End.
    /// </summary>
    private static void CreateGetExceptionURLFunction(ESpace eSpace)
    {
        var getExceptionURLfuncName = "GetExceptionURL";
        var outputParameterName = "Out1";
        var getExceptionURLVarName = "GetExceptionURLVar";

        var getExceptionURLFuncFlow = new NRClientActionFlow(eSpace, getExceptionURLfuncName);
        getExceptionURLFuncFlow.IsFunction = true;
        getExceptionURLFuncFlow.CreateStandardNodes();

        // output parameter
        var outputParameter = new GenericOutputParameter(getExceptionURLFuncFlow, outputParameterName);

        var getExceptionURLClientVar = new ClientVariable(eSpace, getExceptionURLVarName);

        // Add Variable's value to outputParameter
        var assign = new Model.Nodes.Assign(getExceptionURLFuncFlow);
        _ = new Assignment(assign, outputParameter.DisplayName, "Client." + getExceptionURLClientVar.DisplayName);

        var end = getExceptionURLFuncFlow.Nodes.OfType<Nodes.End>().Single();
        end.ReplaceNode(assign);

        AddClientVarAssignInGlobalExceptionFlows(eSpace, getExceptionURLClientVar);
    }

    /// <summary>
    /// In each reactive web flow with an exception handler, every Error Handler node gets an Assign
    /// that stores GetBookmarkableURL() in the client variable.
    /// </summary>
    private static void AddClientVarAssignInGlobalExceptionFlows(ESpace eSpace, ClientVariable exceptionURLclientVar)
    {
        const string expression = "GetBookmarkableURL()";

        foreach (var flow in eSpace.NRWebFlows)
        {
            if (flow.FlowExceptionHandler is null) continue;
            foreach (var close in flow.FlowExceptionHandler.Nodes.OfType<Nodes.ErrorHandler>().ToArray())
            {
                var notifyNode = close;

                var assign = new Model.Nodes.Assign(flow.FlowExceptionHandler);

                _ = new Assignment(assign, "Client." + exceptionURLclientVar.DisplayName, expression);

                //Replace the error handler by the new node
                notifyNode.ReplaceNode(assign, delete: false);

                notifyNode.LinkTo(assign);
            }
        }
    }

    /// <summary>
    /// This function creates a function "GetApplicationName" in the converted module to replace the dummy one from the BridaNiaUI.
    /// It hardcodes the output parameter to the name of the traditional module.
    /// The reason for this is that when the converted module is inside an app with a name that differs from the eSpace name, the functions "GetApplicationName" from the dummy module and from the converted module collide during the "DevelopmentLint" when the app compiles.
    /// </summary>
    private static void CreatePageNameAndOwnerEspaceIdentifier(ESpace eSpace, string appName)
    {
        const string getAppNameFuncName = "GetApplicationName";
        const string getOwnerEspaceIdentifierName = "GetOwnerEspaceIdentifier";
        const string inputName = "ESpaceId";
        const string outputName = "Out1";

        const string reminderMessage = "The application name was set during the Traditional to Reactive conversion. Please review and update it as needed.";
        var inputReminderMessage = $"Dummy function to ensure the pattern {getAppNameFuncName}('{getOwnerEspaceIdentifierName}()').";

        // A GetApplicationName client flow already in the module, for example one copied during
        // conversion, has its output assignments set to the quoted app name instead of being
        // recreated.
        var getAppNameFuncFlow = eSpace.ClientActionFlows.FirstOrDefault(f => f.Name == getAppNameFuncName);
        NRClientActionFlow reminderNode;
        if (getAppNameFuncFlow != null) 
        {
            OverwriteOutParamValuesSelfAssignment(getAppNameFuncFlow, appName.SurroundedInQuotes());
            reminderNode = getAppNameFuncFlow;
        }
        else
        {
            // The new function has an ESpaceId input and an Out1 output, and Out1 is assigned the
            // quoted app name in place of End.
            var getAppNameFunc = new NRClientActionFlow(eSpace, getAppNameFuncName);
            getAppNameFunc.IsFunction = true;
            getAppNameFunc.CreateStandardNodes();

            var dummyInput = new GenericInputParameter(getAppNameFunc, inputName);
            var outputParameter = new GenericOutputParameter(getAppNameFunc, outputName);

            var assign = new Model.Nodes.Assign(getAppNameFunc);
            _ = new Assignment(assign, outputParameter.DisplayName, appName.SurroundedInQuotes());

            var end = getAppNameFunc.Nodes.OfType<Nodes.End>().Single();
            end.ReplaceNode(assign);

            reminderNode = getAppNameFunc;
        }
        
        EspaceUtils.CreateReminder(reminderNode, reminderMessage, 6000, 3000, true);

        // GetOwnerEspaceIdentifier gets an Out1 output created before its standard nodes and no
        // assignment, only a reminder.
        var getOwnerEspaceIdentifierFunc = new NRClientActionFlow(eSpace, getOwnerEspaceIdentifierName);
        getOwnerEspaceIdentifierFunc.IsFunction = true;
        _ = new GenericOutputParameter(getOwnerEspaceIdentifierFunc, outputName);
        getOwnerEspaceIdentifierFunc.CreateStandardNodes();

        EspaceUtils.CreateReminder(getOwnerEspaceIdentifierFunc, inputReminderMessage, 6000, 3000, true);
    }

    private static void OverwriteOutParamValuesSelfAssignment(NRClientActionFlow func, string hardcodedValue)
    {
        // Output names are matched without regard to case, and assignments in every Assign node of
        // the function are checked.
        var outputParameters = func.OutputParameters.Select(p => p.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);

        foreach (var assign in func.Nodes.OfType<Nodes.Assign>())
        {
            foreach (var assignment in assign.Assignments)
            {
                var variableName = assignment.Variable?.GetText();
                if (variableName != null && outputParameters.Contains(variableName))
                    assignment.SetValue(hardcodedValue);
            }
        }
    }

    /// <summary>
    /// Takes the application name of the first module version reported by the server. The module
    /// name is used when the provider, the version list or the name is missing, and when the name
    /// is "Independent Modules". Example: module Orders in app Sales gives Sales; in Independent
    /// Modules it gives Orders.
    /// </summary>
    private static string GetESpaceApplicationName(ESpace eSpace, ServerCommunications.ServerCommunicationsProvider serverCommunicationsProvider)
    {
        const string independentModulesName = "Independent Modules";

        var appName = (serverCommunicationsProvider?.ApplicationManagementService
            .GetModuleVersions(eSpace.Key)?.FirstOrDefault())?.ApplicationName;

        if(appName == independentModulesName) return eSpace.Name;

        return appName ?? eSpace.Name;
    }	

    private static void AddEntityReferencesToEspace(ESpace targetESpace, ESpace sourceESpace)
    {
        // Selects public entities that are static or not exposed as read-only; with none, the
        // target is left untouched.
        var entitiesToCopy = sourceESpace.Entities
                                          .Where(entity => entity.Public && (entity.IsStaticEntity || !entity.ExposeReadOnly))
                                          .ToList();

        if (entitiesToCopy.IsEmpty()) return;

        //Remove the existing entities first to get the same behaviour as writing on the RPs feature
        // i.e.: when asking for new references, if the entity was already there, the references would remain the same

        targetESpace.Entities
            .Where(entity => entity.Public && (entity.IsStaticEntity || !entity.ExposeReadOnly))
            .ToList()
            .ForEach(e => e.Delete());

        //Copy the entities
        entitiesToCopy
            .ForEach(e => ((IESpace)targetESpace).AddDependency<IEntity, IEntitySignature>((IShareable<IEntity, IEntitySignature>)e));
    }

    private static void AddRoleReferencesToEspace(ESpace targetESpace, ESpace sourceESpace)
    {
        // Public roles of the source become dependencies of the target in the same way, after the
        // target's public roles are deleted.
        var rolesToCopy = sourceESpace.Roles
            .Where(role => role.Public)
            .ToList();

        if (rolesToCopy.IsEmpty())
            return;

        targetESpace.Roles
            .Where(role => role.Public)
            .ToList()
            .ForEach(r => r.Delete());

        rolesToCopy
            .ForEach(r => ((IESpace)targetESpace).AddDependency<IRole, IRoleSignature>((IShareable<IRole, IRoleSignature>)r));
    }

    private static ESpace SaveAndReloadConvertedModule(ESpace convertedESpace)
    {
        // The module is written to memory and loaded from those bytes; empty data or a failed load
        // gives null.
        using var stream = convertedESpace.SaveToMemoryStream(false);
        var binaryData = stream.ToArray();

        if (binaryData == null || binaryData.Length == 0) return null;

        var result = ESpace.Load(binaryData, null, null, skipUpgradesForForge: false);

        if (result == null) return null;

        // The loaded module is fully loaded before being returned, and the edited module is marked
        // as not modified since its last save.
        result.FullLoad();
        convertedESpace.WasModifiedSinceLastSave = false;

        return result;
    }
}
