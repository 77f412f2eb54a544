using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using System.Diagnostics.CodeAnalysis;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, ServiceStudio.Serialization.IXmlSerializable, IDisposable, BridaNia.Model.Applications.IModule
    {
        /// <summary>
        /// Static upgrade steps that each bring one aspect of an older module up to the current
        /// model; most mutate the given ESpace in place and rely on its child collections already
        /// being loaded.
        /// </summary>
        private static partial class Upgrader
        {
            private static void SynchronizeActivityElementActions(ESpace eSpace)
            {
                // Refresh the output of the LaunchProcess actions
                eSpace.Processes.SelectMany(proc => proc.ProcessActions)
                    .OfType<ProcessActions.LaunchProcess>()
                    .Where(launch => !launch.OutputParameters.Any(output => output.Key == FixedKeys.LaunchProcess_Id.ToObjectKey(((IObject)output.Parent).AsAbstractObject.Key)))
                    .ToArray().Apply(launch =>
                        {
                            // Captured before Delete, since the deleted action can no longer be
                            // asked for its parent.
                            var parent = launch.GetParent();
                            // Rename the output from "Id" to "ProcessId"
                            var idParam = launch.OutputParameters.FirstOrDefault(output => output.Name == "Id");
                            if (idParam != null)
                            {
                                idParam.SetName("ProcessId");
                            }
                            // Only LaunchProcess actions whose outputs lack the fixed
                            // LaunchProcess_Id key reach here; deleting them lets the synchronize
                            // call below rebuild them with the current output set.
                            launch.Delete();
                            // This must be invoked because refreshing the action may introduce changes in its parent
                            AbstractProcessAction.SynchronizeProcessActions((IParent<AbstractProcessAction>)parent);
                        });

                // Refresh the ActivityElementActions (ExternalActionRefs and LaunchProcess) of all the processes
                eSpace.Processes.SelectMany(proc => proc.Nodes).OfType<IParent<AbstractActivityElementAction>>().Apply(activity =>
                        {
                            // Force the removal of ActivityElementActions using ToArray
                            ((IObject)activity).AsAbstractObject.GetDirectChildrenOfType<AbstractActivityElementAction>().ToArray().Apply(action => action.Delete());

                            // Runs after the ToArray deletion above, so every activity is rebuilt
                            // from scratch rather than merged with stale actions.
                            AbstractActivityElementAction.SynchronizeActivityElementActions(activity);
                        });
            }

            /// <summary>
            /// Only JavaScript and style sheet text is also trimmed at the end; SQL and expressions
            /// are normalized by their own methods, which may keep trailing whitespace.
            /// </summary>
            private static void NormalizeNewLines(ESpace eSpace)
            {
                eSpace.DoForSelfAndAllChildren(obj =>
                    {
                        if (obj is JavaScript jsEntry && jsEntry.Value != null)
                        {
                            // Null values are skipped so an absent script stays null instead of
                            // becoming an empty string.
                            jsEntry.Value = StringUtils.NormalizeNewLines(jsEntry.Value).TrimEnd();
                        }
                        if (obj is AbstractStyleSheet styleEntry && styleEntry.EffectiveValue != null)
                        {
                            styleEntry.EffectiveValue = StringUtils.NormalizeNewLines(styleEntry.EffectiveValue).TrimEnd();
                        }
                        if (obj is Nodes.AdvancedQuery advancedQuery && advancedQuery.SQL != null)
                        {
                            advancedQuery.SQL.NormalizeNewLines();
                        }
                        if (obj is AbstractExpression exp)
                        {
                            exp.NormalizeNewLines();
                        }
                    });
            }

            private static void RemoveTextResourcesFromReferences(ESpace eSpace)
            {
                // Cannot remove while iterating.  Use a temporary list. 
                foreach (Reference reference in eSpace.References)
                {
                    // A fresh list per reference; deleting inside DoForSelfAndAllChildren would
                    // change the tree being walked.
                    List<TextResources> textResourcesList = new System.Collections.Generic.List<TextResources>();
                    reference.DoForSelfAndAllChildren(obj =>
                        {
                            if (obj is TextResources textResources)
                            {
                                textResourcesList.Add(textResources);
                            }
                        });

                    textResourcesList.Apply(tr => tr.Delete());
                }
            }

            private static void NormalizeScreenSizeProperties(ESpace eSpace)
            {
                // Reference widgets are skipped, so their screen-size properties are left exactly
                // as stored.
                foreach (var widget in eSpace.GetAllChildrenOfType<AbstractWidget>())
                {
                    if (widget is AbstractReferenceWidget)
                    {
                        continue;
                    }

                    foreach (var property in widget.Properties.OfType<IScreenSizePropertyDescriptor>())
                    {
                        property.NormalizeValue(widget);
                    }
                }
            }

            private static void FixTransitiveReferenceImageUsage(ESpace eSpace)
            {
                foreach (var widget in eSpace.GetAllChildrenOfType<AbstractWidget>())
                {
                    // Only image widgets whose ActualImage is a ReferenceImage are repointed; all
                    // other widgets keep their image.
                    if (widget is not WebWidgets.Image imageWidget || imageWidget.ActualImage is not ReferenceImage)
                    {
                        continue;
                    }

                    // In the last ReferenceImage refactoring there was a problem with a client feature
                    // where Image Widgets were referring to external images directly, instead of a duplicate in the module.
                    // We will search for the image that has the same content as the referred reference image,
                    // or refer the image directly transitively.
                    imageWidget.ActualImage = eSpace.Images.FirstOrDefault(img => img.Binary.StartsWith(imageWidget.ActualImage.Binary)) ?? imageWidget.ActualImage;
                }
            }

            private static void FixWebReferenceStructuresProperties(ESpace eSpace)
            {
                foreach (var webReferenceStructure in eSpace.GetAllChildrenOfType<WebReferenceStructure>())
                {
                    webReferenceStructure.FixProperties();
                }
            }

            private static void AssignTypesToReferenceAttributeDefaultValues(ESpace eSpace)
            {
                foreach (Reference reference in eSpace.References)
                {
                    foreach (IObjectWithDefaultValue entity in reference.GetAllChildrenOfType<IObjectWithDefaultValue>())
                    {
                        if ((entity.DefaultValue is ReferenceExpression referenceExpression) &&
                            (referenceExpression.Type == null)) // use get method to avoid forcing resolution !!!
                        {
                            referenceExpression.SetType(new ExpressionTypeReference(entity.Type));
                        }
                    }
                }
            }

            private static void RemoveDuplicateRoleExceptions(ESpace eSpace)
            {
                // EE-14043: there's a bug in the ApplyMasterSurface that can create duplicated RoleExceptions.
                Dictionary<AbstractRole, RoleException> handleDict = [];
                // ToArray lets later duplicates be deleted while looping; the first RoleException
                // seen for each role is the one kept.
                foreach (RoleException roleException in eSpace.RoleExceptions.ToArray())
                {
                    AbstractRole role = roleException.Role;
                    if (!handleDict.TryGetValue(role, out RoleException prevException))
                    {
                        handleDict.Add(role, roleException);
                        continue;
                    }

                    // Referers move to the kept exception before this one is deleted, so nothing
                    // is left pointing at a deleted object.
                    roleException.ReplaceAllReferences(prevException);
                    // Delete needs the verify cache initialised; it is only initialised when the
                    // ESpace does not already hold an entry for this key.
                    if (!eSpace.ContainsVerifyCache(roleException.Key))
                    {
                        // initialize cache so we can correctly delete the element
                        roleException.InitVerifyCache(true);
                    }
                    roleException.Delete();
                }
            }

            private static ReferenceEntity CreateDbCatalogEntity(Reference serviceCenterReference)
            {
                // The entity is hidden, and its only attribute is an auto-number integer Id, typed
                // from the reference's parent module.
                ReferenceEntity dbCatalogEntity = new(serviceCenterReference, "DBCatalog", FixedKeys.DbCatalog, "DBCatalog",
                    false)
                {
                    Hidden = true
                };

                ReferenceEntityAttribute refEntityIdentifier = new(dbCatalogEntity, "Id", FixedKeys.DbCatalog_Id)
                {
                    Type = global::ServiceStudio.Model.BasicTypes.GetIntegerType(serviceCenterReference.Parent)
                };

                // Id of DbCatalog is auto-number
                refEntityIdentifier.TrySetIsAutoNumber(true);
                dbCatalogEntity.Identifier = refEntityIdentifier;
                return dbCatalogEntity;
            }

            private static void UpgradeReferencesMultipleCatalog(ESpace eSpace)
            {
                // The ServiceCenter module itself is never changed by this step.
                if (eSpace.IsServiceCenter)
                {
                    return;
                }

                bool changedSignatures = false;

                // We need to add the new properties to the ServiceCenter reference and to the referenced entity.
                Reference reference = eSpace.ServiceCenterReference;
                // SingleOrDefault throws if more than one visible "Espace" entity exists; when
                // there is none the method only reaches the signature check, which then does
                // nothing.
                ReferenceEntity espaceEntity = reference.ReferenceEntities.SingleOrDefault(e => e.OriginalName == "Espace" && !e.Hidden);
                if (espaceEntity != null)
                {
                    ReferenceEntity dbCatalogEntity = reference.ReferenceEntities.SingleOrDefault(e => e.OriginalKey == FixedKeys.DbCatalog);
                    if (dbCatalogEntity == null)
                    {
                        // The DBCatalog entity does not exist yet: Create it with a single attribute (the Id)
                        dbCatalogEntity = CreateDbCatalogEntity(reference);
                        changedSignatures = true;
                    }

                    // Matching is by OriginalKey, so an attribute the user renamed is still found
                    // and not added twice.
                    ReferenceEntityAttribute dbCatalogAttribute = espaceEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Espace_DbCatalogId);
                    if (dbCatalogAttribute == null)
                    {
                        // The reference to the DBCatalog does not exist yet: Add the reference
                        dbCatalogAttribute = new ReferenceEntityAttribute(espaceEntity, "DBCatalog_Id",
                                                                          FixedKeys.Espace_DbCatalogId)
                        // DBCatalog is mandatory, but since this change is backwards-compatible,
                        // we leave this column outside the usual control (i.e. NOT NULL constraint)
                        {
                            IsMandatory = false,
                            Type = dbCatalogEntity.IdentifierType,
                            Label = "DBCatalog"
                        };
                        changedSignatures = true;
                    }

                    // Restrict is forced even on an existing attribute; every change sets
                    // changedSignatures so signatures are regenerated once at the end.
                    if (dbCatalogAttribute.DeleteRule != DeleteRule.Restrict)
                    {
                        dbCatalogAttribute.DeleteRule = DeleteRule.Restrict;
                        changedSignatures = true;
                    }
                }

                if (changedSignatures)
                {
                    // Just in case... forcing a global refresh of signatures in ServiceCenter
                    eSpace.RegenerateAllReferenceElementsSignatureHashes();
                }
            }

            /// <summary>
            /// Only references with no direct children are deleted; ToArray avoids changing
            /// References while enumerating it.
            /// </summary>
            private static void RemoveEmptyReferences(ESpace eSpace)
            {
                // Remove all empty references from the model
                eSpace.References
                      .Where(reference => reference.DirectChildren.IsEmpty())
                      .ToArray().Apply(reference => reference.Delete());
            }

            private static void SynchronizeEventFilters(ESpace eSpace)
            {
                // Refresh all the event filters
                // Has to be done prior to any verification, as EventFilters don't support ComponentPath.EvaluatePath
                eSpace.GetAllChildrenOfType<ProcessNodes.HumanActivity>().Cast<IEventFiltersConsumer>()
                    .Concat<IEventFiltersConsumer>(eSpace.GetAllChildrenOfType<ProcessNodes.WaitActivity>())
                    .Concat<IEventFiltersConsumer>(eSpace.GetAllChildrenOfType<ProcessNodes.ConditionalStart>())
                    .Apply(consumer => EventFilter.SynchronizeEventFilters(consumer));
            }

            /// <summary>
            /// Sets Ignore on every attribute that references an external entity (record types
            /// excluded), overwriting any delete rule stored before.
            /// </summary>
            private static void UpgradeEspaceSetDeleteRuleToIgnoreOnExternalEntities(ESpace eSpace)
            {
                // ALWAYS INVOKE THIS METHOD BEFORE GenerateSignature!!!
                eSpace.Entities
                    .SelectMany(e => e.Attributes)
                    .Where(a => a.IsReferenceToExternalEntity(false))
                    .Apply(a =>
                    {
                        // If the referenced entity is local, then the delete rule is Restrict by default
                        // If the referenced entity is external, then the delete rule is Ignore because it may not be possible to restrict the remote entity
                        a.DeleteRule = DeleteRule.Ignore;
                    });
            }

            /// <summary>
            /// The begin and end marker comments around each CSS block let upgraded style sheets be
            /// recognised; the text must stay byte-for-byte identical for that to work.
            /// </summary>
            private static readonly string extraCss5100 =
                @"
/* /--Inserted in the upgrade to 5.1.0.0--\ */

.ListRecords {
}

img.RecordPicture {
    display: block;
    float: left;
    width: 120px;
}

div.RecordPicture_Wrapper {
    float: left;
}

div.RecordPicture_Wrapper img.RecordPicture {
    float: none;
}

.TableRecords img.RecordPicture {
    width: auto;
    height: 40px;
    float: none;
}

input.Prompt, textarea.Prompt {
    color: #BBBBBB;
}

/* \--Inserted in the upgrade to 5.1.0.0--/ */
";

            private static readonly string extraCss5101 =
                @"
/* /--Inserted in the upgrade to 5.1.0.1--\ */

img {
    border-width: 0;
}

/* \--Inserted in the upgrade to 5.1.0.1--/ */
";

            private static readonly string extraCss5102 =
                @"
/* /--Inserted in the upgrade to 5.1.0.2--\ */

select.Mandatory {
}

textarea.Mandatory {
}

/* \--Inserted in the upgrade to 5.1.0.2--/ */
";
            private static readonly string oldExtraCss79011 =
                @"/* /--Inserted in the upgrade to 8.0.0.0--\ */
/* keep the same look for List_Counter and List_Pagination widgets*/

div.ListNavigation_Wrapper {
    float: right;
    font-size: 11px;
}

div.Counter_Message {
    font-size: 11px;
    float: right;
}

/* ExcludeFromPickersOutsideBlock: ListNavigation_Wrapper, Counter_Message */

/* \--Inserted in the upgrade to 8.0.0.0--/ */
";

            // this CSS version was introduced in the upgrade to 8.0.0.0
            private static readonly string extraCss79013 =
                @"
/* /--Inserted in the upgrade to 8.0.0.0--\ */

@import url(""/RichWidgets/upgradeTo8000.css"");

/* \--Inserted in the upgrade to 8.0.0.0--/ */
";

            private static readonly string oldExtraCss8003 =
                @"/*-------Feedback_AjaxWait Web Block Start----------*/

div.Feedback_AjaxWait {
    color: white;
    font-size: 11px;
    position: fixed;
    bottom: 0px;
    left: 0px;
    background: url(/RichWidgets/img/Feedback_AjaxWait_Background.png) no-repeat right top;
    padding: 3px 13px 1px 1px;
    z-index: 10000;
    _background: inherit;/* IE6 */
    _filter:progid:DXImageTransform.Microsoft.AlphaImageLoader(src='/RichWidgets/img/Feedback_AjaxWait_Background.png', sizingMethod='scale');  /* IE6 */
    _position:absolute; /* IE6 */
  _top: expression(documentElement.scrollTop+(documentElement.clientHeight-this.clientHeight) ); /* IE6 */
}

/*-------Feedback_AjaxWait Web Block End----------*/";

            /// <summary>
            /// Both marker lines use the opening form, unlike the other blocks; matching code has
            /// to expect exactly this text.
            /// </summary>
            private static readonly string chicagoExtraCss801 =
               @"/* /--Inserted in the upgrade to 8.0.1.0--\ */

.Title {
    margin-bottom: 30px;
}

/* /--Inserted in the upgrade to 8.0.1.0--\ */
";

            /// <summary>
            /// Regenerates reference web block signatures, invalidates local web block signatures,
            /// then renames or removes deprecated notify actions on the ServiceCenter reference and
            /// imports the new Notify action.
            /// </summary>
            private static void UpgradeNewNotifyWidget(ESpace eSpace)
            {
                // update all referenced webblocks from ServiceCenter references
                if (eSpace.IsServiceCenter)
                {
                    return;
                }

                foreach (Reference reference in eSpace.References)
                {
                    // "remove external blocks" 
                    // if a child widget using a JS widget is deleted, it may not correctly remove the JS resources
                    // this will force a re-calculation of all references to JS webblocks > removes all unused references in that case
                    foreach (ReferenceWebFlow group in reference.ReferenceWebFlows)
                    {
                        foreach (ReferenceWebBlock container in group.ReferenceWebBlocks)
                        {
                            eSpace.RegenerateReferenceElementSignatureHash(container);
                        }
                    }
                }

                // update all ESpace webblocks (to update references, e.g. widget deletes)
                HashSet<ITopLevelReferenceableElement> changed = new();
                foreach (Flows.WebFlow group in eSpace.WebFlows)
                {
                    foreach (Nodes.WebBlock webBlock in group.NodesShownInESpaceTree.OfType<Nodes.WebBlock>())
                    {
                        // The changed set is shared across all calls, so a dependent element
                        // reached from several blocks is collected only once.
                        eSpace.signatureManager.InvalidateSignature(webBlock, changed);
                    }
                }

                // Update the NotifyWidget and NotifyGetMessage actions on the Service Center reference
                // and also fix the use of the getMessage built-in action in the model
                if (eSpace.Key == BridaNia.RuntimeCommon.Constants.TemplatesESpaceKey) return;

                Reference scReference = eSpace.References.FirstOrDefault(r => r.IsServiceCenterReference);
                if (scReference == null) return;

                // Possibly updated action on the Service Center
                ReferenceAction notifyGetMessageAction = scReference.ReferenceActions.FirstOrDefault(act => act.OriginalKey == FixedKeys.Deprecated_NotifyGetMessage);
                if (notifyGetMessageAction != null)
                {
                    notifyGetMessageAction.OriginalName = "NotifyGetMessage";
                    notifyGetMessageAction.SetName(notifyGetMessageAction.OriginalName);
                }

                // Remove the old notify widget action
                ReferenceAction notifyWidgetAction = scReference.ReferenceActions.FirstOrDefault(act => act.OriginalKey == FixedKeys.Deprecated_NotifyWidget);
                if (notifyWidgetAction == null) return;

                // An unused deprecated action is deleted; a used one is kept under a deprecated
                // name so existing calls still resolve.
                if (notifyWidgetAction.Referers.IsEmpty())
                {
                    notifyWidgetAction.Delete();
                }
                else
                {
                    notifyWidgetAction.OriginalName = "NotifyWidget_Deprecated";
                    notifyWidgetAction.SetName(notifyWidgetAction.OriginalName);
                }

                // Add new Notify action to the Service Center reference
                ImportNewNotifyAction(eSpace);
            }

            /// <summary>
            /// Moves calls of the deprecated NotifyWidget action to the new Notify action, then
            /// turns calls of the per-module wrapper action back into direct NotifyWidget calls.
            /// </summary>
            private static void UndoOldNotifyWidgetUpgrade(ESpace eSpace)
            {
                // update all referenced webblocks from ServiceCenter references
                if (eSpace.IsServiceCenter)
                {
                    return;
                }

                // This may create the ServiceCenter reference and action, so oldNotifyAction is
                // never null below.
                ReferenceAction oldNotifyAction = GetOrImportDeprecatedNotifyWidgetAction(eSpace);

                if (oldNotifyAction.Referers.Any()) // Update old Notify widget usage
                {
                    // Insert the new notify action on the Service Center reference
                    ReferenceAction newNotifyAction = ImportNewNotifyAction(eSpace);

                    // Revert old notify widget usage to new notify widget
                    foreach (Nodes.AbstractExecuteAction eAction in oldNotifyAction.ReferersOfType<Nodes.AbstractExecuteAction>().ToArray())
                    {
                        Argument oldMessageArgument = (Argument)ArgumentUtils.GetArgumentByParameterKey<IInputParameter>(eAction, FixedKeys.Deprecated_NotifyWidget_Message);
                        // Read before the action is switched, since retargeting rebuilds the
                        // arguments and the old message would be lost.
                        string messageValue = oldMessageArgument.Value == null ? null : oldMessageArgument.Value.GetText();

                        eAction.Action = newNotifyAction;

                        if (messageValue != null)
                        {
                            ((Argument)ArgumentUtils.GetArgumentByParameterKey<IInputParameter>(eAction, FixedKeys.Deprecated_Notify_Message)).SetValue(messageValue);
                        }
                    }
                }

                // Revert usage of wrapper action in the model
                Flows.AbstractUserAction wrapperAction = FindNotifyWidgetWrapperAction(eSpace);

                if (wrapperAction == null)
                {
                    return;
                }

                foreach (Nodes.AbstractExecuteAction executeAction in wrapperAction.ReferersOfType<Nodes.AbstractExecuteAction>().ToArray())
                {
                    // Single throws unless exactly one "Message" argument exists, so this step
                    // assumes the wrapper's known signature.
                    Argument oldArgument = executeAction.Arguments.Single(arg => arg.ParameterName == "Message");
                    string argumentValue = oldArgument.Value == null ? null : oldArgument.Value.GetText();

                    executeAction.Action = oldNotifyAction;

                    if (argumentValue != null)
                    {
                        executeAction.Arguments.Single(arg => arg.ParameterName == "Message").SetValue(argumentValue);
                    }

                    // Remove unnecessary widgetId argument from original action
                    executeAction.Arguments.Single(arg => arg.ParameterName == "WidgetId").Delete();
                }

                // Deleted only after every referer has been retargeted, so no call is left
                // pointing at it.
                wrapperAction.Delete();
            }

            private static ReferenceAction ImportNewNotifyAction(ESpace eSpace)
            {
                // Returns the existing action when present, so calling this more than once does
                // not add duplicates.
                ReferenceAction newNotifyAction = eSpace.ServiceCenterReference.ReferenceActions.FirstOrDefault(ra => ra.OriginalKey == FixedKeys.Deprecated_Notify);
                if (newNotifyAction != null)
                {
                    return newNotifyAction; // Already present in SC
                }

                string actionName = "Notify";
                newNotifyAction = new ReferenceAction(eSpace.ServiceCenterReference, actionName, FixedKeys.Deprecated_Notify);
                newNotifyAction.OriginalName = actionName;

                ReferenceAction templateAction = Runtime.Instance.GetTemplatesESpace().ServiceCenterReference.ReferenceActions.Single(ra => ra.OriginalKey == FixedKeys.Deprecated_Notify);
                newNotifyAction.RefreshReference(templateAction, false, false);

                return newNotifyAction;
            }
        }
    }
}
