using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ReferenceExpressionElement = ServiceStudio.Expressions.ExpressionElements.ReferenceExpressionElement;
using AbstractWebInteractiveContentNode = ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode;
using WebBlock = ServiceStudio.Model.Nodes.WebBlock;
using IRecordAttributeValueSignature = BridaNia.Model.Data.IRecordAttributeValueSignature;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    /// <summary>
    /// Contains methods that prepare Web <see cref="AbstractWebInteractiveContentNode"/> (except <see cref="PopupBlock"/>)
    /// for conversion from Traditional UI to Reactive UI.
    /// </summary>
    internal static partial class TraditionalEspaceWebNodeMethodsPreparer
    {
        /// <summary>
        /// Prepares an <see cref="WebScreenAction"/> for conversion from Traditional UI to Reactive UI.
        /// </summary>
        /// <remarks>
        /// <list type="bullet">
        /// <item>
        /// For each <see cref="DataSet"/> with URL inputs, puts the inputs in local variables and replaces implicit parameters
        /// with local variables from the block. Replaces relevant incoming links with outgoing links from a new <see cref="Assign"/> node
        /// before the <see cref="DataSet"/> and puts the local variables in the implicit parameters of the <see cref="DataSet"/>.
        /// </item>
        /// <item>
        /// For each <see cref="DataSet"/> with generic outputs, puts the results in local variables.
        /// </item>
        /// </list>
        /// </remarks>
        #region Prepare Web Screen Action

        private static void PrepareScreenAction(WebScreenAction action, AbstractWebInteractiveContentNode webNode)
        {
            // Prepare all the aggregates in the screen action
            foreach (DataSet aggregate in action.Nodes.OfType<DataSet>().ToArray())
            {
                var urlSerializableParameters = aggregate.ImplicitParameters
                    .Where(x => (x.Value as ParsedExpression)?.AssociatedObject is URLSerializableInputParameter).ToArray();

                if (urlSerializableParameters.Length > 0)
                {
                    Assign assign;
                    // When the aggregate already has exactly one incoming link and that link comes
                    // from an Assign, the new assignments are appended to that Assign. This avoids
                    // chaining a second Assign in front of the aggregate.
                    if (aggregate.InLinks.IsSingle() && aggregate.InLinks.Single().SourceNode is Assign)
                    {
                        assign = aggregate.InLinks.Single().SourceNode as Assign;
                    }
                    else
                    {
                        // The new Assign copies the aggregate's disabled state, so a disabled
                        // aggregate does not gain an active step in front of it.
                        assign = new Assign(action) { IsDisabled = aggregate.IsDisabled };
                        assign.SetPropertyValue(nameof(assign.Label), AggregateAssignName);
                        // Copy the coordinates before relinking, so the new node sits where the
                        // aggregate was and the incoming links point to a node that is already
                        // placed.
                        aggregate.CopyNodeCoordinates(assign, true);
                        aggregate.ReplaceIncomingLinksWithNewNode(assign);
                    }

                    // Iterate over a snapshot, because replacing references changes each
                    // parameter's referers while the loop runs.
                    foreach (var parameter in urlSerializableParameters.ToArray())
                    {
                        // The local is named with the prefix plus the parameter's display name, so
                        // an input shown as "Id" becomes "Local_Id".
                        var local = new LocalVariable(webNode, LocalPrefix + parameter.DisplayName) { Type = parameter.Type };
                        var setLocal = new Assignment(assign);
                        setLocal.SetVariable(local.Name);
                        // The assignment reads the current value of the URL input before the
                        // aggregate runs. The `?? ""` keeps `SetValue` from receiving null.
                        setLocal.SetValue(parameter.DisplayName ?? "");

                        foreach (
                            AbstractExpression expr in parameter.Referers.OfType<AbstractExpression>().ToArray())
                        {
                            // Only expressions that refer to this parameter are rewritten, and
                            // they now point to the local variable instead of the URL input.
                            expr.ReplaceReferencesForFindAndReplace((parameter.Value as ParsedExpression)?.AssociatedObject, local);
                        }
                    }
                }

                // Prepare the Aggregate to use inputs stored in local variables
                PrepareAggregateInputs(aggregate, webNode);
            }
        }

        /// <summary>
        /// For each <see cref="DataSet"/> with generic outputs, puts the results in local variables.
        /// </summary>
        /// <param name="aggregate"> Aggregate with the generic outputs.</param>
        /// <param name="webNode">Web context.</param>
        private static void PrepareAggregateInputs(DataSet aggregate, AbstractWebInteractiveContentNode webNode)
        {
            var genericOutputParameters = aggregate.ImplicitParameters
                    .Where(x => (x.Value as ParsedExpression)?.AssociatedObject is GenericOutputParameter).ToArray();

            if (genericOutputParameters.Length > 0)
            {
                // Dictionary mapping each generic output parameter to the action it refers to
                var genericOutputParameterDictionary = genericOutputParameters
                    .Where(x => (x.Value.RootExpressionElement as CompoundIdentifier)
                        .ReferedObject is ExecuteAction)
                    .ToDictionary(x => x, x => (x.Value.RootExpressionElement as CompoundIdentifier).ReferedObject);

                var associatedObjectToStructure = new Dictionary<AbstractObject, LocalVariable>();
                // Each distinct action referenced by the generic outputs gets exactly one local
                // variable and one anonymous structure. Several outputs of the same action become
                // attributes of that single structure.
                foreach (var action in genericOutputParameterDictionary.Values.Distinct().ToArray())
                {
                    var local = new LocalVariable(webNode, LocalPrefix + action.DisplayName);
                    var structure = new AnonymousStructure(webNode.OwnerESpace);
                    local.Type = structure;

                    Assign assign;
                    // On the second and later actions of the same aggregate, this finds the Assign
                    // created in the previous iteration. All structure assignments for one
                    // aggregate therefore share one Assign.
                    if (aggregate.InLinks.IsSingle() && aggregate.InLinks.Single().SourceNode is Assign)
                    {
                        assign = aggregate.InLinks.Single().SourceNode as Assign;
                    }
                    else
                    {
                        assign = new Assign(aggregate.Parent) { IsDisabled = aggregate.IsDisabled };
                        assign.SetPropertyValue(nameof(assign.Label), AggregateAssignName);
                        aggregate.CopyNodeCoordinates(assign, true);
                        aggregate.ReplaceIncomingLinksWithNewNode(assign);
                    }

                    foreach (var parameter in genericOutputParameters.Where(x =>
                        (x.Value.RootExpressionElement as CompoundIdentifier).ReferedObject == action).ToArray())
                    {
                        // The attribute takes the last dotted segment of the output name, so
                        // "GetOrders.List" becomes an attribute "List".
                        var attribute = new AnonymousStructureAttribute(structure, parameter.DisplayName.Split('.').Last());
                        attribute.Type = parameter.Type;
                        structure.Attributes.Add(attribute);
                        var setLocal = new Assignment(assign);
                        // This assigns into the attribute path, for example
                        // "Local_GetOrders.List", from the original output expression.
                        setLocal.SetVariable(local.Name + "." + attribute.DisplayName);
                        setLocal.SetValue(parameter.DisplayName);
                    }

                    // Keyed by action so that the loop below can map every referring expression to
                    // the structure built for its action.
                    associatedObjectToStructure.Add(action, local);
                }
                
                // This runs after all structures are built, because the assignments above still
                // read the original outputs by name.
                foreach (var parameter in genericOutputParameterDictionary.Keys.ToArray())
                {
                    foreach (var expr in parameter.Referers.OfType<AbstractExpression>().ToArray())
                    {
                        expr.ReplaceReferencesForFindAndReplace(
                            genericOutputParameterDictionary[parameter],
                            associatedObjectToStructure[genericOutputParameterDictionary[parameter]]);
                    }
                }
            }
        }
        #endregion Prepare Web Screen Action

        #region Site Properties KSP

        /// <summary>
        /// <para>
        /// Replaces Site Property usages with Local Variable attributes in the
        /// <paramref name="target"/> node callback/screen action, and collects
        /// them to use in the Reactive SDT.
        /// </para>
        /// </summary>
        /// <remarks>
        /// Excludes Site Property references inside Action Call arguments
        /// </remarks>
        /// <param name="target">Web node for which to do the replacements.</param>
        internal static void ReplaceSitePropertiesWithLocalVar(AbstractWebInteractiveContentNode target)
        {
            // Common local variable holding the Site Properties structure
            LocalVariable common = null;

            AnonymousStructure structure = null;

            AnonymousStructureAttribute attribute;
            var sitePropertyAttribute = new Dictionary<SiteProperty, AnonymousStructureAttribute>();

            // Foreach Expression containing ref to Site Property in the target
            foreach (var expression in target.GetAllChildrenOfType<AbstractExpression>().ToArray())
            {
                // Ignore Assigned Site properties
                var parent = expression.FindParent<Assignment>();
                if (parent != null)
                {
                    // Expressions that are the target of an assignment keep the Site Property.
                    // Only reads are redirected to the local structure.
                    if (parent.Variable == expression)
                    {
                        continue;
                    }
                }

                // Ignore Site Properties within Action calls in the callback (we can't really convert these)
                // This includes simple references and references withing Refresh On Parameters that are in the callback
                if (IsActionCallArgument(expression))
                {
                    continue;
                }

                // Foreach Site Property attribute
                foreach (var sitePropertyRef in expression.ReferedObjects.OfType<SiteProperty>().ToArray())
                {
                    // Don't modify the Expressions with secret Site Properties by convention
                    if (sitePropertyRef.IsSecretByConvention())
                    {
                        continue;
                    }

                    // The local variable and its structure are created lazily. A target with no
                    // convertible Site Property reference gets no "SiteProperties" local at all.
                    if (common == null)
                    {
                         structure = new AnonymousStructure(target.OwnerESpace);
                         common = new LocalVariable(target, "SiteProperties") { Type = structure };
                    }
                    // Get corresponding Structure Attribute (create new if inexistent)
                    if (!sitePropertyAttribute.TryGetValue(sitePropertyRef, out attribute))
                    {
                        attribute = new AnonymousStructureAttribute(structure, sitePropertyRef.Name) { Type = sitePropertyRef.Type };
                        sitePropertyAttribute.Add(sitePropertyRef, attribute);
                        structure.Attributes.Add(attribute);
                    }

                    // Replace reference
                    expression.ReplaceSitePropertiesAndSessionVariablesWithLocalVariableAttribute(sitePropertyRef, attribute, common.Name);
                }
            }
        }

        /// <summary>
        /// Verifies if an <see cref="AbstractExpression"/> is inside an Action Call Argument.
        /// </summary>
        /// <param name="expression">The <see cref="AbstractExpression"/> to check</param>
        /// <returns>true if the expression is in an Argument of an ActionCall node or a Callback Call node, false otherwise</returns>
        private static bool IsActionCallArgument(AbstractExpression expression)
        {
            // This returns true for any Argument that has an Execute Action anywhere above it, not
            // only for direct arguments.
            var parent = expression.FindParent<Argument>();
            if (parent != null)
            {
                var ancestor = parent.FindParent<AbstractExecuteAction>(); // Checking for any Execute Action's argument

                if (ancestor != null)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Session Variables KSP

        /// <summary>
        /// Replaces <see cref="SessionVariable"/> usages with <see cref="LocalVariable"/> client instances in the
        /// <paramref name="target"/> node flows and collects
        /// them to use in the Reactive SDT.
        /// </summary>
        /// <param name="target">Web node for which to do the replacements.</param>
        internal static void ReplaceSessionVarWithDummy(AbstractWebInteractiveContentNode target)
        {
            AnonymousStructure structure = null;
            LocalVariable common = null;
            foreach (var sessionVar in target.OwnerESpace.SessionVariables.ToArray())
            {
                // Read-only session variables are left out of the substitution.
                if (!sessionVar.IsReadOnlySessionVariable)
                {
                    // Server Db-backed session variables do not need local-variable substitution
                    if (SessionVariableConversion.Classify(sessionVar).Disposition
                        == SessionVariableDisposition.ServerDbBacked)
                    {
                        continue;
                    }

                    // Only parsed, live expressions owned by this target are rewritten. References
                    // from other screens or blocks keep the session variable.
                    var referers = sessionVar.Referers.OfType<AbstractExpression>()
                        .Where(m => m.OwnerCompilationUnit == target && !m.BaseTagName.Equals("NotParsedExpression") && !m.IsZombie).ToArray();

                    // The attribute and the shared "ClientSession" local are created only when at
                    // least one such reference exists.
                    if(referers.Length > 0)
                    {
                        if (common == null)
                        {
                            structure = new AnonymousStructure(target.OwnerESpace);

                            common = new LocalVariable(target, "ClientSession")
                            {
                                Type = structure
                            };
                        }

                        // Create local variable attribute
                        var currAttr = new AnonymousStructureAttribute(structure, sessionVar.Name)
                        {
                            Type = sessionVar.Type
                        };
                        structure.Attributes.Add(currAttr);

                        foreach (AbstractExpression expr in referers)
                        {
                            // Replace reference
                            expr.ReplaceSitePropertiesAndSessionVariablesWithLocalVariableAttribute(sessionVar, currAttr, common.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces enabled Ajax Refresh nodes in the screen actions with Assign nodes.
        /// </summary>
        /// <param name="target">Web node for which to do the replacements.</param>
        internal static void RemoveAjaxRefreshWidgetLogicArrows(AbstractWebInteractiveContentNode target)
        {
            // The collections are snapshotted because `ReplaceNode` changes the screen action's
            // node list during the loop.
            foreach (WebScreenAction screenAction in target.ScreenActions.ToArray())
            {
                foreach (AjaxRefresh ajaxRefresh in screenAction.Nodes.OfType<AjaxRefresh>().ToList())
                {
                    // Disabled Ajax Refresh nodes are kept as they are. Only enabled ones are
                    // swapped for an Assign.
                    if (!ajaxRefresh.IsDisabled)
                    {
                        // The label keeps the refreshed widget's name, so the replaced step can
                        // still be traced in the flow.
                        var assign = new Assign(screenAction) { Label = "Ajax Refresh replacement for widget: " + ajaxRefresh.WidgetOrWebBlock.SafeDisplayName() };

                        ajaxRefresh.ReplaceNode(assign);
                    }
                }
            }
        }

        /// <summary>
        /// Prepares Get actions of static entity records for replacing with correct values
        /// by converting their expression text with regex.
        /// </summary>
        /// <param name="target">Web node for which to do the replacements.</param>
        internal static void PrepareGetStaticEntityValue(AbstractWebInteractiveContentNode target)
        {
            // For "GetRole(Entities.Role.Admin).Record.Label", group 1 is "GetRole", 2 is "Role",
            // 3 is "Admin", 4 is "Record" and 5 is "Label". Group 4 is matched but not used.
            var regex = new Regex(@"(\w+)\s*\(\s*Entities\.(\w+)\.(\w+)\s*\)\.(\w+)\.(\w+)", RegexOptions.Compiled);

            foreach (AbstractExpression expr in target.GetAllChildrenOfType<AbstractExpression>().ToArray())
            {
                foreach (Match match in regex.Matches(expr.DisplayName).ToArray())
                {
                    // Only calls whose name starts with "Get" are inlined. Other functions with
                    // the same argument shape are left alone.
                    if (match.Success && match.Groups[1].Value.StartsWith("Get"))
                    {
                        string entityName = match.Groups[2].Value;
                        string identifierName = match.Groups[3].Value;
                        string attributeName = match.Groups[5].Value;
                        // A static entity of this module takes precedence. Referenced modules are
                        // searched only when no local entity has that name.
                        Entity entity = target.OwnerESpace.Entities?.FirstOrDefault(e => e.Name == entityName);
                        // Could be a static entity from module
                        ReferenceEntity refEntity = entity == null ? target.OwnerESpace.References.SelectMany(r => r.ReferenceEntities)
                            .FirstOrDefault(e => e.Name == entityName) : null;

                        var staticRecord = entity?.GetStaticRecords()?.FirstOrDefault(r => r.Name == identifierName)
                            ?? refEntity?.GetStaticRecords()?.FirstOrDefault(r => r.Name == identifierName);

                        var attribute = staticRecord?.DirectChildren?.FirstOrDefault(a => a.DisplayName == attributeName);
                        if (attribute is IRecordAttributeValueSignature attributeValue)
                        {
                            var text = attributeValue.Value?.Text;
                            // An empty value is skipped, so the call is never replaced with
                            // nothing.
                            if (text != null && !string.IsNullOrEmpty(text))
                            {
                                // The whole matched text, from the function name through the
                                // attribute, is replaced by the record attribute's literal value.
                                UpdateExpressionText(expr, match, text);
                            }
                        }
                    }
                }
            }
        }

        private static void UpdateExpressionText(AbstractExpression expression, Match match, string text)
        {
            // An empty match would make `Replace` fail or do nothing, so the method returns early.
            if (match == null || string.IsNullOrEmpty(match.Value))
            {
                return;
            }

            // A record literal has no single text, so each field value is updated recursively.
            if (expression is RecordLiteralExpression recordLiteral)
            {
                foreach (var field in recordLiteral.Fields)
                {
                    if (field.Value != null)
                    {
                        UpdateExpressionText(field.Value, match, text);
                    }
                }
            }
            else
            {
                IExpression targetExpression = expression;
                var currentText = targetExpression?.Text;
                if (currentText != null)
                {
                    // The replacement is ordinal and covers every occurrence of the matched text
                    // in the expression.
                    targetExpression.Text = currentText.Replace(match.Value, text, StringComparison.Ordinal);
                }
            }
        }

        #endregion Session Variables KSP

        #region Migrate custom                      
        
        /// <summary>
        /// Replaces Notify actions with a custom event named Notify.
        /// </summary>
        /// <param name="target">ScreenTemplate whose actions will be changed.</param>
        internal static void ReplaceAllOnNotifiesWithEvent(WebBlock target)
        {
            WebBlockCustomEvent notifyEvent = null;
            bool classifiedNotify = false;
            foreach (WebScreenAction screenAction in target.ScreenActions.ToArray())
            {
                // Only enabled calls to the referenced server action are replaced. Disabled ones
                // stay in the flow.
                ExecuteAction[] activeNotifyReferences = screenAction.Nodes.OfType<ExecuteAction>().Where(x => (x.Action as ReferenceAction).IsServerActionReferenceOf("M1Tzm3_Szk+LitXHrHDy7Q") && !x.IsDisabled).ToArray();
                // One Notify event is created per block, at the first screen action that has an
                // active call. All later screen actions trigger that same event.
                if (activeNotifyReferences.Length > 0 && !classifiedNotify)
                {
                    notifyEvent = new WebBlockCustomEvent(target, NotifyEventName);
                    classifiedNotify = true;
                }

                foreach (var notifyAction in activeNotifyReferences)
                {
                    // Each replaced call gets its own Trigger Event node bound to the shared
                    // event.
                    var TriggerEvent = new TriggerEvent(screenAction, NotifyEventName);
                    TriggerEvent.Event = notifyEvent;

                    // The incoming and outgoing links move to the Trigger Event before the call is
                    // deleted. Deleting first would drop those links.
                    notifyAction.CopyNodeCoordinates(TriggerEvent, false);
                    notifyAction.ReplaceNode(TriggerEvent, delete: true);
                }
            }

            // Also replace in Preparation when it exists
            if (target.Preparation != null)
            {
                foreach (ExecuteAction notifyAction in target.Preparation.Nodes.OfType<ExecuteAction>().Where(x => (x.Action as ReferenceAction).IsServerActionReferenceOf("M1Tzm3_Szk+LitXHrHDy7Q") && !x.IsDisabled).ToArray())
                {
                    // Preparations do not support "Trigger Event" nodes (only Screens)
                    var assign = new Assign(target.Preparation);
                    assign.Label = "[Convert] Deprecated_Notify Ignored";

                    notifyAction.ReplaceNode(assign);
                    // The reminder is placed 1000 units to the right of the replacement Assign, on
                    // the same row.
                    EspaceUtils.CreateReminder(target.Preparation, "Deprecated_Notify was removed from Preparation", assign.X + 1000, assign.Y, false);
                }
            }
        }
        #endregion Migrate custom
    }
}
