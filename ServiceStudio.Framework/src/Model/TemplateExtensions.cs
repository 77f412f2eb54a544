/*
 * Creates new screens or emails in a target flow from template nodes, then copies each template's
 * content into its new node through a merge. The batch methods first create every node through the
 * helper; for screens they also work out the layout block instance on each side and may swap in a
 * same-named layout. They then build one MatchTree between the target and template eSpaces, force
 * matches between parents, nodes, layout instances and placeholders, and check each new node's
 * match. Content that must survive is reset to MergeAction.None before the tree merges and the new
 * nodes are arranged in the flow. Each phase is bracketed by paired StartOperation/EndOperation
 * calls on one shared trace switch.
 */
namespace ServiceStudio.Model {

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.RuntimeCommon;

    using ServiceStudio.Commands;
    using ServiceStudio.Common;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Telemetry;
    using ServiceStudio.Telemetry.Data;
    using IObject = ServiceStudio.Model.Interfaces.IObject;

    using ModelExtensions = ServiceStudio.Model.ModelExtensions;

    internal static class TemplateExtensions {
        /// <summary>
        /// Shared by every phase below; each StartOperation is closed by an EndOperation with the
        /// same text, so the texts must stay in step.
        /// </summary>
        static readonly TraceSwitch traceSwitch = new OSTraceSwitch("InstantiateScreen", string.Empty);

        #region Screen
        /// <summary>
        /// Yields null when the flow has no theme in use, because of the null-conditional call.
        /// </summary>
        public static IWebBlock GetLayoutBlock(this IWebFlow flow) {
            return flow.GetThemeBeingUsed()?.GetLayout();
        }

        /// <summary>
        /// Compares SourceWebBlock by reference and stays lazy, so callers see the widgets as they
        /// are when they enumerate.
        /// </summary>
        public static IEnumerable<IWebBlockInstanceWidget> GetBlockInstances(this IWebScreen screen, IWebBlock block) {
            return screen.AllWidgets.OfType<IWebBlockInstanceWidget>().Where(w => w.SourceWebBlock == block);
        }

        /// <summary>
        /// Single-template form: wraps the template in a one-item sequence and returns the single
        /// screen the batch method produces.
        /// </summary>
        public static IWebScreen Instantiate(this IWebScreen templateScreen, IWebFlow targetFlow, TemplateInstantiationHelper helper) {
            return Instantiate(templateScreen.ToEnumerable(), targetFlow, helper).FirstOrDefault();
        }

        /// <summary>
        /// Returns one target screen per template, in template order. The sequence must not be
        /// empty, since First() is called on both the pair list and templateScreens.
        /// templateScreens is enumerated several times, so it should be a stable collection.
        /// </summary>
        public static IEnumerable<IWebScreen> Instantiate(
            this IEnumerable<IWebScreen> templateScreens,
            IWebFlow targetFlow,
            TemplateInstantiationHelper helper) {
            // Two entries with one ObjectKey would give two new screens that both claim the same
            // template match.
            DebugExtensions.MustBeFalse(templateScreens.Select(template => template.ObjectKey).ToList().HasDuplicates(), "Duplicated templates detected.");
            
            const string nodeTypeForTrace = "screen";
            // Per-template state carried across the phases; ContentToPreserve starts empty and is
            // filled while matches are overridden.
            var screensToInstantiate = new List<(IWebScreen TemplateScreen, IWebScreen TargetScreen, IWebBlockInstanceWidget TargetLayoutBlockInstance, IWebBlockInstanceWidget TemplateLayoutBlockInstance, List<IObject> ContentToPreserve)>();

            // ReplaceDefaultLayout may delete the new screen's widgets and return a different
            // instance, or null, so its result replaces the one just read from the screen.
            templateScreens.Apply(template => {
                var newScreen = CreateScreen(template, targetFlow, helper);
                var templateLayoutBlockInstance = GetTemplateBlockInstance(template);
                var targetLayoutBlockInstance = newScreen.GetLayoutBlockInstance();
                targetLayoutBlockInstance = ReplaceDefaultLayout(newScreen, targetLayoutBlockInstance, templateLayoutBlockInstance);

                screensToInstantiate.Add((template, newScreen, targetLayoutBlockInstance, templateLayoutBlockInstance, new List<IObject>()));
            });

            // Only the first pair is used for the eSpace lookup, OverrideMatches and the
            // skip-children predicate. With three templates, only the first new screen's subtree
            // is kept out of the skip rule.
            var templateScreen = screensToInstantiate.First().TemplateScreen;
            var targetScreen = screensToInstantiate.First().TargetScreen;

            // We won't mess with existing screens
            if (screensToInstantiate.Any(item => {
                return MustReturnBlankScreen(item.TemplateLayoutBlockInstance, item.TargetLayoutBlockInstance);
            })) {
                // One blank case is enough to stop the merge for the whole batch: every screen is
                // returned exactly as the helper created it, with no telemetry and no flow
                // arrangement.
                return screensToInstantiate.Select(item => item.TargetScreen);
            }

            // Telemetry
            screensToInstantiate.Apply(item => InitializeTelemetry(item.TargetLayoutBlockInstance, item.TemplateLayoutBlockInstance));

            // Closed after the using block, so the timing also covers disposing the tree.
            traceSwitch.StartOperation("Create tree and merge");
            
            var eSpaceDestination = targetScreen.AsAbstractObject.OwnerESpace;
            var eSpaceSource = templateScreens.First().AsAbstractObject.OwnerESpace;

            // Target layout instances feed the property skip and template layout instances feed
            // the object skip. keepMatches is set because later steps read matches back through
            // AsAbstractObject.Match.
            using (var tree = new MatchTree(
                                  eSpaceDestination,
                                  eSpaceSource,
                                  new SkipHelper(screensToInstantiate.Select(item => item.TargetLayoutBlockInstance)).SkipProperty,
                                  new SkipHelper(screensToInstantiate.Select(item => item.TemplateLayoutBlockInstance)).SkipObject,
                                  CreateSkipSetupChildrenFunction(targetScreen),
                                  keepMatches: true,
                                  someSourceNodeMatchesAreDirty: true)) {
                // Called once per batch; it sets the tree's programmatic-merge flags and matches
                // the flows before any per-node match exists.
                OverrideMatches(templateScreens, templateScreen, targetScreen, tree, ((ICommandTarget) templateScreen).OwnerESpace.GetAllChildrenOfType<IWebScreen>());

                // Each screen's matches are forced before any merge action is set. The lambda adds
                // the layout and placeholder matches and returns the placeholders to keep.
                foreach (var (TemplateScreen, TargetScreen, targetLayoutBlockInstance, templateLayoutBlockInstance, ContentToPreserve) in screensToInstantiate) {
                    ContentToPreserve.AddRange(OverrideMatchesForNode(TemplateScreen, TargetScreen, tree, nodeTypeForTrace, () => {
                        return MatchPlaceholders(tree, TemplateScreen, templateLayoutBlockInstance, TargetScreen, targetLayoutBlockInstance);
                    }));
                }

                // A separate loop, so checking and resetting run only after every node in the
                // batch has its forced matches.
                foreach (var (TemplateScreen, TargetScreen, _, _, ContentToPreserve) in screensToInstantiate) {
                    SetMergeAction(TemplateScreen, TargetScreen, ContentToPreserve, nodeTypeForTrace);
                }

                // Example: a reference entity that is hidden locally but visible in the template,
                // and whose match will Update, gets every attribute that exists only in the local
                // eSpace marked Delete.
                if (FeaturesProvider.Values.Model_ScreenFromTemplate_DeleteHiddenEntitiesLocalOnlyChildrenWhenMerging) {
                    foreach (var location in tree.Roots) {
                        foreach (var reference in location.Children.Where(c => c.AnyObject is Reference)) {
                            reference.Children
                                .Where(c => c.LocalObject is ReferenceEntity localRE && c.ForeignObject is ReferenceEntity foreignRE && localRE.Hidden && !foreignRE.Hidden && c.MergeAction == MergeAction.Update)
                                .SelectMany(e => e.Children)
                                .Where(c => c.AnyObject is ReferenceEntityAttribute && c.MatchType == MatchType.InLocalESpaceOnly)
                                .Apply(c => c.MergeAction = MergeAction.Delete);
                        }
                    }
                }

                traceSwitch.StartOperation("Merge");
                // Applies the merge actions set above to the target eSpace.
                tree.Merge();
                traceSwitch.EndOperation("Merge");
            }
            
            traceSwitch.EndOperation("Create tree and merge");

            // Places the new screens in the flow; the flow and nodes are cast to the concrete
            // abstract types the arranger takes.
            FlowArrange.ArrangeNodesInFlow((AbstractFlow) targetFlow, screensToInstantiate.Select(s => s.TargetScreen).Cast<AbstractNode>());

            return screensToInstantiate.Select(s => s.TargetScreen);
        }

        #endregion

        #region Email
        /// <summary>
        /// Single-template form of the email batch method, returning its only result.
        /// </summary>
        public static IEmail Instantiate(this IEmail templateEmail, IWebFlow targetFlow, TemplateInstantiationHelper helper) {
            return Instantiate(templateEmail.ToEnumerable(), targetFlow, helper).FirstOrDefault();
        }

        /// <summary>
        /// Same pipeline as screens, without layout handling, the blank-screen exit or telemetry;
        /// the SkipHelpers are built with no objects to skip.
        /// </summary>
        public static IEnumerable<IEmail> Instantiate(
            this IEnumerable<IEmail> templateEmails,
            IWebFlow targetFlow,
            TemplateInstantiationHelper helper) {
            DebugExtensions.MustBeFalse(templateEmails.Select(template => template.ObjectKey).ToList().HasDuplicates(), "Duplicated templates detected.");

            const string nodeTypeForTrace = "email";
            var emailsToInstantiate = new List<(IEmail TemplateEmail, IEmail TargetEmail, List<IObject> ContentToPreserve)>();

            templateEmails.Apply(template => {
                var newEmail = CreateEmail(template, targetFlow, helper);
                emailsToInstantiate.Add((template, newEmail, new List<IObject>()));
            });

            var templateEmail = emailsToInstantiate.First().TemplateEmail;
            var targetEmail = emailsToInstantiate.First().TargetEmail;

            traceSwitch.StartOperation("Create tree and merge");

            var mergedESpace = targetEmail.GetESpace();
            var sourceESpace = templateEmails.First().GetESpace();

            using (var tree = new MatchTree(
                                  (AbstractObject) mergedESpace,
                                  (AbstractObject) sourceESpace,
                                  new SkipHelper().SkipProperty,
                                  new SkipHelper().SkipObject,
                                  CreateSkipSetupChildrenFunction((IObject) targetEmail), keepMatches: true, someSourceNodeMatchesAreDirty: true)) {
                // Other emails are gathered with GetAllDescendantsOfType rather than the
                // children-only lookup used for screens.
                OverrideMatches(templateEmails.Cast<IObject>(), (IObject) templateEmail, (IObject) targetEmail, tree, templateEmail.GetESpace().GetAllDescendantsOfType<IEmail>().Cast<IObject>());
                foreach (var (TemplateEmail, TargetEmail, ContentToPreserve) in emailsToInstantiate) {
                    // No getter is passed, so only the email's metadata is preserved.
                    ContentToPreserve.AddRange(OverrideMatchesForNode((IObject) TemplateEmail, (IObject) TargetEmail, tree, nodeTypeForTrace));
                }
                foreach (var (TemplateEmail, TargetEmail, ContentToPreserve) in emailsToInstantiate) {
                    SetMergeAction((IObject) TemplateEmail, (IObject) TargetEmail, ContentToPreserve, nodeTypeForTrace);
                }

                traceSwitch.StartOperation("Merge");
                tree.Merge();
                traceSwitch.EndOperation("Merge");
            }

            traceSwitch.EndOperation("Create tree and merge");

            FlowArrange.ArrangeNodesInFlow((AbstractFlow) targetFlow, emailsToInstantiate.Select(s => s.TargetEmail).Cast<AbstractNode>());

            return emailsToInstantiate.Select(s => s.TargetEmail);
        }
        #endregion

        #region Aux Functions

        /// <summary>
        /// Builds the predicate MatchTree uses to decide whether to skip setting up a match's
        /// children. List types, anonymous structures and their attributes are never skipped.
        /// Otherwise a match is skipped only when it exists in the local eSpace alone and its
        /// object lies outside the new node. Example: an unrelated local action is skipped, while a
        /// widget inside the new screen is not.
        /// </summary>
        static Func<Match, CollectionMetadata, bool> CreateSkipSetupChildrenFunction(global::ServiceStudio.Model.Interfaces.IObject newFlowNode) {
            return (match, collection) => {
                if (collection.IsOneOf(ESpace.ListTypesCollectionMetadata, ESpace.AnonymousStructuresCollectionMetadata, AnonymousStructure.AttributesCollectionMetadata)) {
                    // We don't want to skip list types or anonymous structures or anonymous structure attributes
                    return false;
                }

                return match.MatchType == MatchType.InLocalESpaceOnly && !match.LocalObject.IsChildOf(newFlowNode);
            };
        }

        /// <summary>
        /// Configures the tree for a programmatic merge, then forces matches between the two
        /// parents and for every other same-type node in the template eSpace.
        /// </summary>
        static void OverrideMatches(
            IEnumerable<global::ServiceStudio.Model.Interfaces.IObject> templateFlowNodes,
            global::ServiceStudio.Model.Interfaces.IObject templateFlowNode,
            global::ServiceStudio.Model.Interfaces.IObject newFlowNode,
            MatchTree tree,
            IEnumerable<global::ServiceStudio.Model.Interfaces.IObject> flowNodesOfSameType) {

            traceSwitch.StartOperation($"Override matches");

            tree.IsProgrammaticMerge = true;

            // Only matches whose foreign object is a flow, a model folder or an image keep the
            // object key.
            tree.KeepObjectKey = (m) => m.ForeignObject is IWebFlow || m.ForeignObject is AbstractModelFolder || m.ForeignObject is Image;
            tree.TreatMergeAsModification = true;
            tree.OverrideCreatedBy = true;

            // The new node's parent is the target flow, so this pairs the template's container
            // with it. Only the representative template's parent is paired.
            OverrideMatch(tree, newFlowNode.AsAbstractObject.GetParent(), templateFlowNode.AsAbstractObject.GetParent());

            // Screens already existing in the flow aren't in the intermediary representation,
            // so lets compare new nodes with screens in the target flow and match those as well.
            flowNodesOfSameType.Where(s => !templateFlowNodes.Contains(s)).Apply(s => OverrideMatch(tree, (AbstractObject) null, s.AsAbstractObject));

            traceSwitch.EndOperation($"Override matches");
        }
        
        /// <summary>
        /// Forces the template-to-target node match, then returns the objects whose merge actions
        /// must later become None.
        /// </summary>
        static List<global::ServiceStudio.Model.Interfaces.IObject> OverrideMatchesForNode(
            global::ServiceStudio.Model.Interfaces.IObject templateNode,
            global::ServiceStudio.Model.Interfaces.IObject targetNode,
            MatchTree tree,
            string nodeTypeForTrace,
            Func<List<global::ServiceStudio.Model.Interfaces.IObject>> additionalContentToPreserveGetter = null) {

            traceSwitch.StartOperation($"Override matches for {nodeTypeForTrace} {templateNode.SafeDisplayName()}");

            OverrideMatch(tree, targetNode.AsAbstractObject, templateNode.AsAbstractObject);

            // Content to preserve are objects that were created locally by the user and added to the target screen,
            // but they can't be merged in a smart-way, so we need to keep them, i.e: we mark their merge action as none.
            var contentToPreserve = additionalContentToPreserveGetter != null ? additionalContentToPreserveGetter() : new List<IObject>();

            // The target node's metadata objects are kept, so the template's metadata does not
            // replace them.
            if (targetNode is IObjectWithMetadata objectWithMetadata) {
                contentToPreserve.AddRange(objectWithMetadata.Metadata);
            }

            traceSwitch.EndOperation($"Override matches for {nodeTypeForTrace} {templateNode.SafeDisplayName()}");

            return contentToPreserve;
        }

        /// <summary>
        /// Checks the new node's whole match first and then resets the preserved subtrees to None.
        /// Because the reset runs last, None is the final action written for that content.
        /// </summary>
        static void SetMergeAction(global::ServiceStudio.Model.Interfaces.IObject templateNode, global::ServiceStudio.Model.Interfaces.IObject newNode, List<global::ServiceStudio.Model.Interfaces.IObject> localContentToPreserve, string nodeTypeForTrace) {
            traceSwitch.StartOperation($"SetIsChecked for {nodeTypeForTrace} {templateNode.SafeDisplayName()}");
            MergeUtils.SetIsChecked(newNode.AsAbstractObject.Match, true, true, true);
            traceSwitch.EndOperation($"SetIsChecked for {nodeTypeForTrace} {templateNode.SafeDisplayName()}");

            traceSwitch.StartOperation($"RecursivelySetAllMergeActionsToNone for {nodeTypeForTrace} {templateNode.SafeDisplayName()}");
            localContentToPreserve.Apply(arg => RecursivelySetAllMergeActions(arg.AsAbstractObject.Match, MergeAction.None));
            traceSwitch.EndOperation($"RecursivelySetAllMergeActionsToNone for {nodeTypeForTrace} {templateNode.SafeDisplayName()}");
        }

        /// <summary>
        /// Example: the target flow's theme has no layout, so the target instance is null, while
        /// the template's first widget instances a local block. In that case the screen stays
        /// blank.
        /// </summary>
        static bool MustReturnBlankScreen(IWebBlockInstanceWidget templateLayoutBlockInstance, IWebBlockInstanceWidget targetLayoutBlockInstance) {
            // Several situations for this to happen:
            // - If there is no target block but the screen uses a local block, which is the regular situation of blank templates
            return targetLayoutBlockInstance == null && templateLayoutBlockInstance != null && templateLayoutBlockInstance.IsLocal();
        }
        #endregion

        #region NodesCreation
        /// <summary>
        /// The helper creates the node under the target flow, which GetLayoutBlockInstance later
        /// relies on by casting the parent to IWebFlow.
        /// </summary>
        static IWebScreen CreateScreen(IWebScreen templateScreen, IWebFlow targetFlow, TemplateInstantiationHelper helper) {
            return helper.CreateInstance<IWebScreen>(templateScreen, targetFlow.AsAbstractObject);
        }
        
        /// <summary>
        /// Goes through the untyped CreateInstance and casts the result back to IEmail.
        /// </summary>
        static IEmail CreateEmail(IEmail templateEmail, IWebFlow targetFlow, TemplateInstantiationHelper helper) {
            return (IEmail) helper.CreateInstance<IObject>((IObject) templateEmail, targetFlow.AsAbstractObject);
        }
        
        /// <summary>
        /// Null when the flow's theme has no layout or when no widget of the screen instances it;
        /// the first instance wins if there are several.
        /// </summary>
        static IWebBlockInstanceWidget GetLayoutBlockInstance(this IWebScreen screen){
            var layout = ((IWebFlow) screen.GetParent()).GetLayoutBlock();

            return layout == null
                       ? null
                       : screen.GetBlockInstances(layout).FirstOrDefault();
        }

        /// <summary>
        /// The first widget is preferred when it is a block instance. Otherwise it falls back to
        /// the theme layout instance, which may also be null.
        /// </summary>
        static IWebBlockInstanceWidget GetTemplateBlockInstance(this IWebScreen templateScreen) {
            var templateBlockInstance = templateScreen.AllWidgets.FirstOrDefault() as IWebBlockInstanceWidget;
            templateBlockInstance ??= templateScreen.GetLayoutBlockInstance();
            return templateBlockInstance;
        }
        
        /// <summary>
        /// Example: the new screen uses LayoutA and the template uses LayoutB. If the target eSpace
        /// has a block named LayoutB, the screen's widgets are deleted and a LayoutB instance is
        /// returned. If none exists and the template's block is a reference, null is returned. If
        /// it is local, LayoutA's instance is kept. An empty template name or equal names also keep
        /// the target instance.
        /// </summary>
        static IWebBlockInstanceWidget ReplaceDefaultLayout(
            IWebScreen newScreen,
            IWebBlockInstanceWidget targetLayoutBlockInstance,
            IWebBlockInstanceWidget templateLayoutBlockInstance) {

            var currentTargetLayoutName = targetLayoutBlockInstance?.SourceWebBlock?.SafeDisplayName();
            var templateLayoutName = templateLayoutBlockInstance?.SourceWebBlock?.SafeDisplayName();
            
            if (!string.IsNullOrEmpty(templateLayoutName) && currentTargetLayoutName != templateLayoutName) {
                var newLayout = FindLayout(newScreen, templateLayoutName);

                // Replace the default layout if we can find a matching layout in the target app.
                if (newLayout != null) {
                    // in case the local layout does not have the have all the places of the template, they would be lost when replacing
                    newScreen.AllWidgets.Apply(x => x.Delete());

                    // The fresh instance's parent is newScreen, which lets MatchPlaceholders
                    // accept it later.
                    return CreateLayout(newScreen, newLayout);
                } else if (templateLayoutBlockInstance.IsReference()) {
                    // This means no block matched the `templateLayoutName`, but since is a reference (i.e., not local),
                    // we don't mess with the target layout, since it might not even be owned by the target app.
                    return null;
                }
            }

            return targetLayoutBlockInstance;
        }

        /// <summary>
        /// Anything not recognised as a reference counts as local, including an instance with no
        /// source block.
        /// </summary>
        static bool IsLocal(this IWebBlockInstanceWidget webBlockInstance) => !webBlockInstance.IsReference();

        /// <summary>
        /// Covers the reference block types of both runtimes.
        /// </summary>
        static bool IsReference(this IWebBlockInstanceWidget webBlockInstance) => webBlockInstance.SourceWebBlock is ReferenceWebBlock || webBlockInstance.SourceWebBlock is NewRuntime.ReferenceWebBlock;

        /// <summary>
        /// The screen type selects the widget model: a Nodes.WebScreen gets a server block
        /// instance, anything else a client one, with the layout cast to the matching block
        /// interface.
        /// </summary>
        static IWebBlockInstanceWidget CreateLayout(IWebScreen parent, IWebBlock layout) {
            return parent switch {
                Nodes.WebScreen ws => new WebWidgets.WebBlockInstance(ws, null) { SourceWebBlock = (IServerWebBlock) layout },
                _ => new NRWebWidgets.WebBlockInstance(parent as NRNodes.WebScreen, null) { SourceWebBlock = (IClientWebBlock) layout },
            };
        }

        /// <summary>
        /// Searches the owner eSpace by display name; when several blocks share the name, the first
        /// in enumeration order is used.
        /// </summary>
        static IWebBlock FindLayout(
            IWebScreen screen,
            string templateLayoutName) {

            return screen switch {
                Nodes.WebScreen ws => ws.OwnerESpace.GetAllChildrenOfType<IServerWebBlock>().FirstOrDefault(x => x.SafeDisplayName() == templateLayoutName),
                _ => ((ICommandTarget) screen).OwnerESpace.GetAllChildrenOfType<IClientWebBlock>().FirstOrDefault(x => x.SafeDisplayName() == templateLayoutName),
            };
        }

        /// <summary>
        /// Works only when both layout instances sit directly under their screens; otherwise
        /// nothing is matched and an empty list is returned. Inputs are paired by parameter name,
        /// placeholders by parameter name, and client-side custom event handlers by event name.
        /// </summary>
        static List<global::ServiceStudio.Model.Interfaces.IObject> MatchPlaceholders(MatchTree tree, IWebScreen templateScreen, IWebBlockInstanceWidget templateLayoutBlockInstance, IWebScreen newScreen, IWebBlockInstanceWidget targetLayoutBlockInstance) {
            var contentToPreserve = new List<IObject>();

            if (targetLayoutBlockInstance?.GetParent() == newScreen && templateLayoutBlockInstance?.GetParent() == templateScreen) {
                OverrideMatch(tree, targetLayoutBlockInstance, templateLayoutBlockInstance);

                foreach (var targetArg in targetLayoutBlockInstance.InputArguments) {
                    var templateArg = templateLayoutBlockInstance.InputArguments.FirstOrDefault(p => p.ParameterName == targetArg.ParameterName);
                    // templateArg may be null, which gives the target argument a local-only match.
                    OverrideMatch(tree, targetArg, templateArg);
                }

                foreach (var placeholderArgument in targetLayoutBlockInstance.GetPlaceholderArguments().Where(p => p.GetPlaceholderParameter() != null)) {
                    var placeholderName = placeholderArgument.GetPlaceholderParameter().AsAbstractObject.Name;
                    var componentPlaceholder = templateLayoutBlockInstance.GetPlaceholderArguments().FirstOrDefault(p => p.GetPlaceholderParameter()?.AsAbstractObject.Name == placeholderName);
                    
                    // componentPlaceholder may be null, leaving the target placeholder matched to
                    // nothing in the template.
                    OverrideMatch(tree, placeholderArgument, componentPlaceholder);
                    
                    if (componentPlaceholder is not null && !componentPlaceholder.ChildWidgets.IsEmpty()) {
                        // ok placeholder will not be copied because it has already content
                        continue;
                    }
                    
                    // Reached when the template has no such placeholder or it is empty, so the
                    // target placeholder's existing content is kept.
                    contentToPreserve.Add(placeholderArgument);
                }

                var risTarget = targetLayoutBlockInstance as NRWebWidgets.WebBlockInstance;
                var risTemplate = templateLayoutBlockInstance as NRWebWidgets.WebBlockInstance;

                // Both instances must be client-side block instances; server instances have their
                // handlers left to normal matching.
                if (risTarget != null && risTemplate != null) {
                    // Handlers with no event are skipped since they have no name to pair by.
                    foreach (var customEventHandler in risTarget.CustomEventHandlers.Where(e => e.Event != null)) {
                        var templateCustomEventHandler = risTemplate.CustomEventHandlers.FirstOrDefault(e => e.Event?.Name == customEventHandler.Event.Name);
                        OverrideMatch(tree, (AbstractObject) customEventHandler, (AbstractObject) templateCustomEventHandler);
                    }
                }
            }

            return contentToPreserve;
        }

        static void OverrideMatch(MatchTree tree, global::ServiceStudio.Model.Interfaces.IObject localObj, global::ServiceStudio.Model.Interfaces.IObject foreignObj) {
            OverrideMatch(tree, localObj?.AsAbstractObject, foreignObj?.AsAbstractObject);
        }

        /// <summary>
        /// Creates a forced match under the parent's match, taking the parent from the local object
        /// or, when it is null, from the foreign one; at least one of the two must be given.
        /// </summary>
        static void OverrideMatch(MatchTree tree, AbstractObject localObj, AbstractObject foreignObj) {
            Match.Create(
                (localObj ?? foreignObj).GetParent()?.Match,
                tree,
                localObj,
                foreignObj,
                null);
        }

        /// <summary>
        /// Applies the action to the match, each of its property matches and every descendant
        /// match, depth-first.
        /// </summary>
        static void RecursivelySetAllMergeActions(Match match, MergeAction mergeAction) {
            match.MergeAction = mergeAction;
            match.Properties.Apply(p => p.MergeAction = mergeAction);
            match.Children.Apply(child => RecursivelySetAllMergeActions(child, mergeAction));
        }
        #endregion

        /// <summary>
        /// Every value is null-safe: a missing instance yields null name, placeholder array and
        /// eSpace type. Placeholder arrays can hold null for arguments without a parameter.
        /// </summary>
        static void InitializeTelemetry(IWebBlockInstanceWidget targetLayoutBlockInstance, IWebBlockInstanceWidget templateLayoutBlockInstance) {
            var targetLayoutName = targetLayoutBlockInstance?.SourceWebBlock?.Name;
            var targetLayoutPlaceholders = targetLayoutBlockInstance?.GetPlaceholderArguments().Select(a => a.GetPlaceholderParameter()?.AsAbstractObject.Name).ToArray();
            
            var templateLayoutName = templateLayoutBlockInstance?.SourceWebBlock?.Name;
            var templateLayoutPlaceholders = templateLayoutBlockInstance?.GetPlaceholderArguments().Select(a => a.GetPlaceholderParameter()?.AsAbstractObject.Name).ToArray();

            var espaceType = targetLayoutBlockInstance?.OwnerESpace?.ESpaceType.ToString();

            InstantiateScreenBasedOnTemplate(targetLayoutName, targetLayoutPlaceholders, templateLayoutName, templateLayoutPlaceholders, espaceType);
        }

        /// <summary>
        /// Sends one "Instantiate Screen" system event carrying the five values as named
        /// parameters.
        /// </summary>
        static void InstantiateScreenBasedOnTemplate(
            string targetLayoutName, string[] targetLayoutPlaceholders, string templateLayoutName, string[] templateLayoutPlaceholders,
            string espaceType) {
            SSTelemetry.SystemEvent.Create("Instantiate Screen", null, new TelemetryParameters {
                {"targetLayoutName", targetLayoutName},
                {"targetLayoutPlaceholders", targetLayoutPlaceholders},
                {"templateLayoutName", templateLayoutName},
                {"templateLayoutPlaceholders", templateLayoutPlaceholders},
                {"espaceType", espaceType},
            });
        }
    }
}
