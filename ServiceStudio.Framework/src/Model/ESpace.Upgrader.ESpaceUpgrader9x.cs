/*
 * Upgrade steps that ESpace runs on older models to bring them to the 9.x format. UpgradesFor_9x
 * applies a fixed sequence of feature-gated conversions. AddOnExceptionFlowToOldRuntime moves each
 * web flow's ErrorHandler nodes into a new "OnException" flow, together with copies of their
 * destinations. The two RecursiveVisitor singletons rewrite expression text, one turning
 * "PermissionAreas." into "Permissions." and the other turning "Permissions." into "Roles.".
 * DateFormatFunctions replaces calls to eight legacy date formatting functions with FormatDateTime
 * calls, then refreshes eSpace-wide caches once if anything changed.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model;

public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICompoundDataTypeProvider, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController, ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities
{
    private static partial class Upgrader
    {
        private static partial class ESpaceUpgrader9x
        {
            /// <summary>
            /// Runs each block, in the order written, only when Upgrader.NeedsFeatureUpgrade
            /// reports that the named feature is still pending for the given version, so one load
            /// can run several of these steps.
            /// </summary>
            public static void UpgradesFor_9x(ESpace eSpace)
            {
                // The templates eSpace and the Service Center eSpace are excluded from the broken
                // system entity update, even when the feature is pending.
                if (Upgrader.NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddTimeoutConfigToError, new Version(8, 99))
                    && eSpace.Key != Constants.TemplatesESpaceKey
                    && eSpace.Key != Constants.ServiceCenterESpaceKey)
                {
                    // limit this upgrade until 8.99
                    UpdateAllBrokenSystemEntities(eSpace);
                }
                if (Upgrader.NeedsFeatureUpgrade(eSpace, UpgraderFeatures.ReplaceCollectionWithList, new Version(8, 99)))
                {
                    UpgradeRESTListDataTypes(eSpace);
                }
                if (Upgrader.NeedsFeatureUpgrade(eSpace, LuvlyFeatures.SimplifyDataTableVariableElement, new Version(8, 99)))
                {
                    // The trace operation brackets the whole conversion. Argument concrete types
                    // are recomputed after the record join, index and combo box conversions
                    // because those steps change the types that arguments refer to. The type
                    // conversion refresh is then flagged on the oml.
                    loaderTraceSwitch.StartOperation("Data: upgrade record joins to anon types");
                    ConvertRecordJoinsToAnonymousStructures(eSpace);
                    UpgradeRecordIndex(eSpace);
                    UpgradeComboBox(eSpace);
                    foreach (var argument in eSpace.GetAllChildrenOfType<Argument>())
                    {
                        argument.UpdateConcreteParameterType();
                    }
                    eSpace.oml.SetNeedsTypeConversionRefresh();
                    loaderTraceSwitch.EndOperation("Data: upgrade record joins to anon types");
                }
                if (Upgrader.NeedsFeatureUpgrade(eSpace, LuvlyFeatures.UseReferenceSignatureHash, new Version(8, 99)))
                {
                    eSpace.RegenerateAllReferenceElementsSignatureHashes();
                }
                if (Upgrader.NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddLastModifiedByCommandToEspaceObjects, new Version(8, 99)))
                {
                    // Only runs when no command id is stored yet. One Guid is generated and
                    // stamped on every merge unit in the tree, so all of them share the same
                    // last-modifying command.
                    if (eSpace.LastModifiedByCommand == Guid.Empty)
                    {
                        var commandId = Guid.NewGuid();
                        eSpace.DoForSelfAndAllChildren(obj =>
                        {
                            if (obj.IsMergeUnit)
                            {
                                obj.UpgradeLastModifiedByCommand(commandId);
                            }
                        });
                    }
                }
                if (Upgrader.NeedsFeatureUpgrade(eSpace, LuvlyFeatures.BrowserFlowEnhancers, new Version(8,99))
                    && eSpace.Key != Constants.TemplatesESpaceKey)
                {
                    // Only eSpaces that reference the RichWidgets eSpace are affected. For every
                    // theme whose base theme is named "London" and uses the 32-column grid, both
                    // London IntelliWarp references are refreshed. The base theme's own base theme
                    // is then renamed to "London" if it carries another name.
                    if (eSpace.References.Any(r => r.ReferenceKey == Constants.RichWidgetsESpaceKey))
                    {
                        var intelliWarpProvider = new RichWidgetsGridIntelliWarpProvider(eSpace);
                        foreach (var theme in eSpace.Themes)
                        {
                            if (theme.BaseTheme != null && theme.BaseTheme.Name == "London" && theme.BaseTheme.UseGrid == GridType.ThirtyTwo)
                            {
                                intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.LondonFixedTheme);
                                intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.LondonTheme);
                                var londonTheme = theme.BaseTheme.BaseTheme;
                                if (londonTheme != null && londonTheme.Name != "London")
                                {
                                    londonTheme.SetName("London");
                                }
                            }
                        }
                    }
                }

                if (Upgrader.NeedsFeatureUpgrade(eSpace, LuvlyFeatures.AddHideCalculatedAttributesType, new Version(8,99)))
                {
                    ESpace.UpgradeHiddenPreviewAttributes(eSpace);
                }

                if (Upgrader.NeedsFeatureUpgrade(eSpace, UpgraderFeatures.AddDatasetIsDynamicProperty, new Version(8, 99)))
                {
                    Upgrader.UpgradeDataSetsIsDynamic(eSpace);
                }

                if (Upgrader.NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeDataSetToSupportRetrieveFromOldDB, new Version(8, 99)))
                {
                    ESpace.UpgradeDataSetRightJoins(eSpace);
                }

                if (Upgrader.NeedsFeatureUpgrade(eSpace, LuvlyFeatures.CryptoToSecureInfoTypes, new Version(9, 1)))
                {
                    Upgrader.SecureInfo.Upgrade(eSpace);
                }

                // Update all queries with datasets
                if (
                    NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeConditionsWithRecordJoins, new Version(8, 99)) ||
                    NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeMaxRecordFunctionDataSets, new Version(8, 99)) ||
                    NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeAggregate, new Version(8, 99)) ||
                    NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeTotalCount, new Version(8, 99)) ||
                    NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeGroup, new Version(8, 99)) ||
                    NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeHaving, new Version(8, 99)) ||
                    NeedsFeatureUpgrade(eSpace, UpgraderFeatures.MoveFilterCondition, new Version(8, 99))
                    )
                {
                    ESpace.UpgradeSimpleQueriesToDataSets(eSpace);
                }

                // Update all queries with hiddenPreview property
                if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpgradeSimpleQueriesToIncludeHiddenPreview, new Version(8, 99)))
                {
                    // This feature only invalidates the self-verify cache, so verification is
                    // recomputed later. No query is rewritten here.
                    eSpace.InvalidateSelfVerifyCache();
                }

                // This check is gated on version 9.0.0.2. When both this flag and one of the
                // earlier query flags are pending, UpgradeSimpleQueriesToDataSets runs twice
                // during the same upgrade.
                if (NeedsFeatureUpgrade(eSpace, UpgraderFeatures.UpdateSimpleQueriesConditionsAndSorts, new Version(9,0,0,2)))
                {
                    ESpace.UpgradeSimpleQueriesToDataSets(eSpace);
                }
            }
        }

        private static partial class AddOnExceptionFlowToOldRuntime
        {
            /// <summary>
            /// Layout for the generated nodes: handlers sit in a row at Y 1000, starting at X 1000
            /// and stepping 3000, and each destination copy sits 3000 lower. For example, the third
            /// handler goes to X 7000 and its destination to Y 4000.
            /// </summary>
            private static readonly int startPositionX = 1000;
            private static readonly int positionY = 1000;
            private static readonly int positionStep = 3000;
            private static readonly int errorHandlerHeight = 3000;

            public static void Upgrade(ESpace eSpace)
            {
                // Models on the new runtime are left unchanged.
                if (eSpace.IsNewRuntime) return;
                InnerUpgrade(eSpace);
            }

            /// <summary>
            /// Builds the key from the original key plus a counter that is post-incremented. The
            /// first call in a flow therefore uses 0, and repeated copies from one flow get
            /// distinct source strings.
            /// </summary>
            private static ObjectKey GenerateNewKey(AbstractObject originalObject, ref int generatedKeysCounter)
            {
                return KeyUpgrader.GetNewKeyFromString(originalObject.Key + " -> OnExceptionFlow Upgrade (" + (generatedKeysCounter++) + ")");
            }

            private static void InnerUpgrade(ESpace eSpace)
            {
                // Enumerates a ToList snapshot of WebFlows, so changes to that collection during
                // the upgrade do not disturb the loop. The key counter and the X position restart
                // for every flow.
                foreach (WebFlow flow in eSpace.WebFlows.ToList())
                {
                    var generatedKeysCounter = 0;
                    var positionX = startPositionX;

                    // Sorting by name, then by key, gives a stable placement order. Each handler
                    // is paired with its single link, or with null when it has zero or more than
                    // one link.
                    var errorHandlersPairsWithLinks = flow.Nodes.Where(node => node is ErrorHandler)
                        .Cast<ErrorHandler>()
                        .OrderBy(node => node.Name)
                        .ThenBy(node => node.Key)
                        .Select(node => Pair.Create(node, node.Links.FirstIfSingleOrDefault()))
                        .ToArray();

                    // Flows without error handlers get no OnException flow.
                    if (!errorHandlersPairsWithLinks.IsEmpty())
                    {
                        // The new flow is public only if some public theme uses this web flow as
                        // its error-handling flow.
                        var onExceptionFlowIsPublic = eSpace.Themes.Any(theme => theme.ErrorHandlingFlow == flow && theme.Public);
                        var onExceptionFlow = new ServerFlowExceptionHandlingFlow(flow, "OnException") { Public = onExceptionFlowIsPublic };

                        foreach (var pair in errorHandlersPairsWithLinks)
                        {
                            var errorHandler = pair.First;
                            var linkToDestination = pair.Second;

                            var destinationNode = linkToDestination == null ? null : linkToDestination.TargetNode;
                            // Clones the handler into the new flow under a freshly generated key,
                            // places it in the row, and then deletes the original.
                            var clonedErrorHandler = ObjectCloner.CloneObject(errorHandler, onExceptionFlow, null, Pair.Create(errorHandler.Key, (IImportAdditionalData)new ImportedObjectNewKeyAdditionalData(GenerateNewKey(errorHandler, ref generatedKeysCounter))).ToEnumerable(), null) as AbstractNode;
                            clonedErrorHandler.X = positionX;
                            clonedErrorHandler.Y = positionY;
                            errorHandler.Delete();

                            // Without a single outgoing link, no destination copy or sequence is
                            // created for the handler.
                            if (linkToDestination != null)
                            {
                                var destinationNodeCopy = new WebDestination(onExceptionFlow, GenerateNewKey(destinationNode, ref generatedKeysCounter));

                                // A GoToWebDestination contributes its own target. Any other node
                                // is used directly as the destination.
                                var goToMaybe = destinationNode as GoToWebDestination;
                                if (goToMaybe != null)
                                {
                                    destinationNodeCopy.Destination = goToMaybe.Destination;
                                }
                                else
                                {
                                    destinationNodeCopy.Destination = (IWebDestination)destinationNode;
                                }

                                // Each mandatory argument of the new destination gets its type's
                                // default value as text. When the type has none, a new local
                                // variable named "Local" plus the parameter name is created and
                                // its name is used, for example "LocalId" for parameter Id.
                                destinationNodeCopy.DirectChildren.OfType<Argument>().Cast<Argument>().Where(arg => arg.Parameter.IsMandatory).Apply(arg =>
                                {
                                    var parameterValue = arg.Type.GetDefaultValueAsString() ?? new LocalVariable(onExceptionFlow, "Local" + arg.Parameter.Name) { Type = arg.Type }.Name;
                                    arg.SetValue(parameterValue);
                                });

                                destinationNodeCopy.X = positionX;
                                destinationNodeCopy.Y = positionY + errorHandlerHeight;

                                // Links the cloned handler to the destination copy, replacing the
                                // link that was lost when the original handler was deleted.
                                var newLinkToDestination = new Sequence(clonedErrorHandler, destinationNodeCopy);

                                // The original GoTo node is deleted only when nothing but comments
                                // still refers to it. Other destination nodes are kept.
                                var hasOnlyCommentReferers = destinationNode.Referers.All(referer => referer is Links.Comment);
                                if (destinationNode is GoToWebDestination && hasOnlyCommentReferers)
                                {
                                    destinationNode.Delete();
                                }
                            }

                            // Moves the next handler one step to the right, e.g. from 1000 to
                            // 4000.
                            positionX += positionStep;
                        }
                    }
                }
            }
        }

        private partial class PermissionAreasToPermissionsExpressionUpgrader : RecursiveVisitor
        {
            /// <summary>
            /// Only this shared instance exists, because the constructor is private.
            /// </summary>
            public static readonly PermissionAreasToPermissionsExpressionUpgrader Instance = new PermissionAreasToPermissionsExpressionUpgrader();
            /// <summary>
            /// Matches "PermissionAreas" as a whole word followed by optional whitespace and a dot,
            /// unless a dot comes before it. For example, "PermissionAreas . Admin" becomes
            /// "Permissions.Admin", while "Other.PermissionAreas.Admin" is left as is.
            /// </summary>
            private static readonly Regex regExp = new Regex(@"(?<!\.\s*)\bPermissionAreas\s*\.", RegexOptions.Compiled);

            private PermissionAreasToPermissionsExpressionUpgrader()
            {
            }

            /// <summary>
            /// If the parsed expression already binds to an element named PermissionAreas, the text
            /// is a real reference and stays untouched. Otherwise the rewritten text is stored back
            /// on the parent's property. Both paths return SkipChildren, so nested expressions are
            /// not visited again.
            /// </summary>
            public override VisitorResult OnEnter(AbstractExpression obj)
            {
                //Make sure the Referring Element is not PermissionAreas
                var parsedExpr = obj as ParsedExpression;
                if (parsedExpr != null && parsedExpr.ReferedObjects.Any(o => o.NameForScope == "PermissionAreas"))
                {
                    return VisitorResult.SkipChildren;
                }
                string origExpression = obj.GetText();

                string replacedExpression = regExp.Replace(origExpression, "Permissions.");

                ParsedExpression.SetExpression(obj.GetParent(), obj.AssociatedProperty, replacedExpression);
                return VisitorResult.SkipChildren;
            }
        }

        private partial class PermissionsToRolesExpressionUpgrader : RecursiveVisitor
        {
            public static readonly PermissionsToRolesExpressionUpgrader Instance = new PermissionsToRolesExpressionUpgrader();
            /// <summary>
            /// Same pattern as the PermissionAreas visitor: "Permissions.Admin" becomes
            /// "Roles.Admin", and "X.Permissions.Admin" is not matched.
            /// </summary>
            private static readonly Regex regExp = new Regex(@"(?<!\.\s*)\bPermissions\s*\.", RegexOptions.Compiled);

            private PermissionsToRolesExpressionUpgrader()
            {
            }

            /// <summary>
            /// Skips expressions that bind to an element named Permissions. Otherwise it replaces
            /// the text and stops descending.
            /// </summary>
            public override VisitorResult OnEnter(AbstractExpression obj)
            {
                //Make sure the Referring Element is not Permissions
                var parsedExpr = obj as ParsedExpression;
                if (parsedExpr != null && parsedExpr.ReferedObjects.Any(o => o.NameForScope == "Permissions"))
                {
                    return VisitorResult.SkipChildren;
                }
                string origExpression = obj.GetText();

                string replacedExpression = regExp.Replace(origExpression, "Roles.");

                ParsedExpression.SetExpression(obj.GetParent(), obj.AssociatedProperty, replacedExpression);
                return VisitorResult.SkipChildren;
            }
        }

        private static partial class DateFormatFunctions
        {
            public static void Upgrade(ESpace eSpace)
            {
                InnerUpgrade(eSpace);
            }

            private static void InnerUpgrade(ESpace eSpace)
            {
                // Records whether any expression changed, so the eSpace-wide refresh at the end
                // runs at most once.
                bool changedExpressions = false;
                eSpace.DoForSelfAndAllChildren(c =>
                {
                    var expression = c as ParsedExpression;
                    if (expression == null)
                    {
                        return;
                    }

                    //An array for the functions we want to upgrade, to facilitate the code below
                    var functionsToUpgrade =
                        new [] { "MonthName", "FormatYearMonthDate", "FormatShortDate", "FormatFullDate",
                            "FormatMonthDayDate", "FormatFullDateTime", "FormatShortDateTime", "FormatTime" };

                    //1. Find all call functions in the expression which are also in the functionsToUpgrade array above.
                    //2. Call ToArray() to freeze this enumerator for the changes we will be making below.
                    var callFunctions = expression.ExpressionElements.OfType<CallFunction>()
                        .Where(x => x.Reference.Type != ExpressionElementReferenceType.Invalid
                            && functionsToUpgrade.Contains(x.Reference.DisplayValue));

                    var changedExpression = false;
                    //Iterate over the list of CallFunctions which we need to upgrade
                    foreach (var callFunction in callFunctions.ToArray())
                    {
                        string functionName = callFunction.Reference.DisplayValue;
                        // hasTranslations is true only when the owner's parent has at least one
                        // text resource marked Translate. A null TextResources compares as null >
                        // 0, which is false. Both values are set per call, before the format
                        // argument is built.
                        hasTranslations = callFunction.OwnerExpression.GetParent().TextResources?.Resources.Count(resource => resource.TranslationBehavior == TranslationBehavior.Translate) > 0;
                        stringOccurrences = CountAllStrings(callFunction.OwnerExpression);

                        // Arguments are first looked up by name; "value" or "dt" identifies the
                        // date argument.
                        var valueArg = callFunction.Arguments.FirstOrDefault(param => param.Reference.DisplayValue == "value" || param.Reference.DisplayValue == "dt") as ArgumentWithValueExpression;
                        var dateSeparatorArg = callFunction.Arguments.FirstOrDefault(param => param.Reference.DisplayValue == "date_separator") as ArgumentWithValueExpression;
                        var timeSeparatorArg = callFunction.Arguments.FirstOrDefault(param => param.Reference.DisplayValue == "time_separator") as ArgumentWithValueExpression;

                        //for all upgraded functions they had either the param 'value' or 'dt', so check the first parameter if we didn't find this params
                        valueArg = valueArg ?? callFunction.Arguments.FirstOrDefault() as ArgumentWithValueExpression;
                        //find the positioned arguments when we couldn't find using the name
                        dateSeparatorArg = dateSeparatorArg ?? callFunction.Arguments.ElementAtOrDefault(1) as ArgumentWithValueExpression;
                        // Unnamed arguments fall back to position: value at index 0, date
                        // separator at 1, time separator at 2.
                        timeSeparatorArg = timeSeparatorArg ?? callFunction.Arguments.ElementAtOrDefault(2) as ArgumentWithValueExpression;
                        //the only case when the timeSeparator is positioned in index 1 is for the FormatTime function
                        if (functionName == "FormatTime")
                        {
                            //in case we still didn't find this argument and is index = 1 as expected
                            timeSeparatorArg = timeSeparatorArg ?? callFunction.Arguments.Second() as ArgumentWithValueExpression;
                        }

                        // Calls without a value argument are left unchanged.
                        if (valueArg != null)
                        {
                            //here we create the first argument for the new FormatDateTime function
                            //here we copy the parameter value from the reference FormatFullDate, for example
                            var dateValueArg = new ArgumentWithValueExpression(expression, valueArg.ArgumentExpressionElement, new ExpressionElementReferenceByName("value"), null);

                            //here we create the second argument for the new FormatDateTime function
                            var formatArgument = BuildFormatArgument(expression, functionName, dateSeparatorArg, timeSeparatorArg);

                            // Puts a single space before the format argument and makes both
                            // arguments positional, so the call reads "FormatDateTime(x, format)".
                            formatArgument.SetFormatting(" ", null);
                            formatArgument.HasName = false;
                            dateValueArg.HasName = false;

                            var callFormatDateTime = new CallFunction(expression, new ExpressionElementReferenceByName("FormatDateTime"), null, new ArgumentExpression[] { dateValueArg, formatArgument });
                            // Carries over the old call's surrounding formatting so the text
                            // around it keeps its spacing.
                            callFormatDateTime.SetFormatting(callFunction.FormattingBefore, callFunction.FormattingAfter);

                            // When the old call is the whole expression, the root is swapped
                            // directly. Otherwise a replacer visitor substitutes it wherever it
                            // sits in the tree.
                            if (expression.RootExpressionElement == callFunction)
                            {
                                callFormatDateTime.OwnerExpression.ChangeRootElement(callFormatDateTime, false, false);
                            }
                            else
                            {
                                //we need to replace the old one with the new one in the previous position
                                var changeOldElementWithNewOneVisitor = new Expressions.Visitors.ReplacerExpressionElementVisitor(callFunction, callFormatDateTime);
                                expression.RootExpressionElement.Accept(changeOldElementWithNewOneVisitor);
                            }

                            //Adding the translations of the format
                            SetTranslations(callFormatDateTime.OwnerExpression);
                            // Marks this expression for a single Rebind after all of its calls
                            // have been replaced.
                            changedExpression = true;
                        }
                    }

                    if (changedExpression)
                    {
                        expression.Rebind();
                        changedExpressions = true;
                    }
                });

                if (changedExpressions)
                {
                    // The cache refresh and referer rebuild run once for the whole eSpace, and
                    // only if some expression was rewritten.
                    eSpace.RefreshAllOutdatedCacheProperties();
                    eSpace.RebuildReferers();
                }
            }
        }
    }
}
