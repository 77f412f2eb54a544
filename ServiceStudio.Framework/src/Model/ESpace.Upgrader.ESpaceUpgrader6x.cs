/*
 * Brings a loaded eSpace model up to the 6.x format by running a chain of upgrade steps, each
 * guarded by Upgrader.NeedsVersionUpgrade with its own four-part version, so the eSpace gets every
 * step whose guard holds, in the order written here. The steps rename ServiceCenter entities,
 * attributes, session variables and action parameters from the permission-area and permission
 * naming to the role naming, and rewrite expressions through the shared expression upgrader
 * instances. Other steps refresh rich widget references, recreate or remove hidden reference
 * entities, and invalidate cached verification and name-clash data so it is computed again. Most
 * steps branch on IsServiceCenter: the ServiceCenter eSpace edits its own Entities, while any
 * other eSpace edits the matching entries in its ServiceCenterReference. The recoverMode flag only
 * affects the placeholder argument synchronization step, which it forces to run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using C5;
using GoldParser;
using ServiceStudio.Clone;
using global::ServiceStudio.Commands;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using global::ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using global::ServiceStudio.UserSettings;
using global::BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    sealed partial class ESpace
    {
        static partial class Upgrader
        {
            static partial class ESpaceUpgrader6x
            {
                /// <summary>
                /// Perform the upgrades needed by this eSpace
                /// </summary>
                public static void UpgradesFor_6x (ESpace eSpace, bool recoverMode)
                {
                    // perform global name clash operation for objects of version < 6.0.0
                    if (eSpace.oml.NeedsGlobalNameClashing) {
                        // The operation is wrapped in Start/EndOperation on loaderTraceSwitch so
                        // its duration is traced under the given label.
                        loaderTraceSwitch.StartOperation("NameClashing all objects");
                        // The argument passed is false; every object of the eSpace goes through
                        // name clashing in one pass.
                        eSpace.NameClashAllObjects(false);
                        loaderTraceSwitch.EndOperation("NameClashing all objects");

                        // The model is marked as done only after clashing has run, so
                        // NeedsGlobalNameClashing stops triggering this pass on a later load.
                        eSpace.oml.GlobalNameClashingDone();
                        // Rebinds queued while names were changed are run now, before any later
                        // step looks objects up by their new names.
                        eSpace.RunPendingRebinds(null);
                    }

                    // Permission-area renaming step: attribute lengths, display names and
                    // parameter casing are aligned on both the ServiceCenter eSpace and the
                    // references other eSpaces hold to it.
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 3))) {

                        // The ServiceCenter eSpace owns the real entities and changes them
                        // directly; other eSpaces take the else branch and patch their reference
                        // copies.
                        if (eSpace.IsServiceCenter) {
                            // User and UserMT are read with the indexer and treated as present,
                            // while Sent Email and Role below use GetValueOrDefault and are
                            // skipped when absent.
                            Entity user = eSpace.Entities[FixedKeys.User];
                            // The length is given as the string "250", not as a number.
                            user.Attributes[FixedKeys.User_Email].SetLength("250");
                            EntityAttribute user_MobilePhone = user.Attributes[FixedKeys.User_MobilePhone];
                            user_MobilePhone.SetName("MobilePhone");
                            user_MobilePhone.Label = "Mobile Phone";

                            // UserMT gets the same two changes as User: the Email length and the
                            // MobilePhone name and label.
                            Entity userMT = eSpace.Entities[FixedKeys.UserMT];
                            userMT.Attributes[FixedKeys.UserMT_Email].SetLength("250");
                            EntityAttribute userMT_MobilePhone = userMT.Attributes[FixedKeys.UserMT_MobilePhone];
                            userMT_MobilePhone.SetName("MobilePhone");
                            userMT_MobilePhone.Label = "Mobile Phone";

                            // Entities looked up here by fixed key are renamed only when they
                            // exist in this eSpace.
                            Entity sentEmail = eSpace.Entities.GetValueOrDefault(FixedKeys.SentEmail);
                            if (sentEmail != null) {
                                sentEmail.SetName("Sent_Email");
                            }

                            Entity role = eSpace.Entities.GetValueOrDefault(FixedKeys.Role);
                            if (role != null) {
                                role.SetName("Role");
                            }
                            // These entities are found by their current Name, so one already
                            // renamed by the user is not matched and keeps its attributes
                            // unchanged.
                            Entity activityDefPermission = eSpace.Entities.FirstOrDefault(ent => (ent.Name == "Activity_Def_Permission"));
                            if (activityDefPermission != null) {
                                // SingleOrDefault gives null when no attribute has that name and
                                // throws if more than one does.
                                EntityAttribute permissionId = activityDefPermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Area_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Permission_Id");
                                    permissionId.Label = "Permission";
                                }
                            }

                            // Same Permission_Area_Id to Permission_Id rename as above, applied to
                            // User_Permission.
                            Entity userPermission = eSpace.Entities.FirstOrDefault(ent => (ent.Name == "User_Permission"));
                            if (userPermission != null) {
                                EntityAttribute permissionId = userPermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Area_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Permission_Id");
                                    permissionId.Label = "Permission";
                                }
                            }
                        }
                        else {
                            // All reference edits below go through the ServiceCenter reference;
                            // entities are matched by OriginalKey where a fixed key exists,
                            // otherwise by OriginalName.
                            Reference reference = eSpace.ServiceCenterReference;

                            // Unlike the ServiceCenter branch, each reference entity and attribute
                            // may be missing and is checked for null before it is changed.
                            ReferenceEntity user = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalKey == FixedKeys.User);
                            if (user != null) {
                                ReferenceEntityAttribute user_Email = user.Attributes.FirstOrDefault(attr => attr.OriginalKey == FixedKeys.User_Email);
                                if (user_Email != null) {
                                    user_Email.SetLength("250");
                                }
                                ReferenceEntityAttribute user_MobilePhone = user.Attributes.FirstOrDefault(attr => attr.OriginalKey == FixedKeys.User_MobilePhone);
                                if (user_MobilePhone != null) {
                                    user_MobilePhone.SetName("MobilePhone");
                                    user_MobilePhone.Label = "Mobile Phone";
                                }
                            }

                            // UserMT reference entity gets the same Email length and MobilePhone
                            // rename as User.
                            ReferenceEntity userMT = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalKey == FixedKeys.UserMT);
                            if (userMT != null) {
                                ReferenceEntityAttribute userMT_Email = userMT.Attributes.FirstOrDefault(attr => attr.OriginalKey == FixedKeys.UserMT_Email);
                                if (userMT_Email != null) {
                                    userMT_Email.SetLength("250");
                                }
                                ReferenceEntityAttribute userMT_MobilePhone = userMT.Attributes.FirstOrDefault(attr => attr.OriginalKey == FixedKeys.UserMT_MobilePhone);
                                if (userMT_MobilePhone != null) {
                                    userMT_MobilePhone.SetName("MobilePhone");
                                    userMT_MobilePhone.Label = "Mobile Phone";
                                }
                            }

                            // Sent Email is matched by its fixed OriginalKey, not by name.
                            ReferenceEntity sentEmail = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalKey == FixedKeys.SentEmail);
                            if (sentEmail != null) {
                                // The visible name changes only while it still equals
                                // OriginalName, so a local rename by the user is kept;
                                // OriginalName is updated either way so later comparisons use the
                                // new name.
                                if (sentEmail.Name.Equals(sentEmail.OriginalName)) {
                                    sentEmail.SetName("Sent_Email");
                                }
                                sentEmail.OriginalName = "Sent_Email";
                            }

                            // Same rule as Sent Email: rename only when not locally renamed, and
                            // always record the new OriginalName.
                            ReferenceEntity role = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalKey == FixedKeys.Role);
                            if (role != null) {
                                if (role.Name.Equals(role.OriginalName)) {
                                    role.SetName("Role");
                                }
                                role.OriginalName = "Role";
                            }

                            // These two are matched by OriginalName, while their attribute is
                            // matched by current Name, so an attribute the user renamed is left
                            // alone.
                            ReferenceEntity activityDefPermission = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalName == "Activity_Def_Permission");
                            if (activityDefPermission != null) {
                                ReferenceEntityAttribute permissionId = activityDefPermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Area_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Permission_Id");
                                    permissionId.Label = "Permission";
                                }
                            }

                            // Same attribute rename as for Activity_Def_Permission, applied to the
                            // User_Permission reference entity.
                            ReferenceEntity userPermission = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalName == "User_Permission");
                            if (userPermission != null) {
                                ReferenceEntityAttribute permissionId = userPermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Area_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Permission_Id");
                                    permissionId.Label = "Permission";
                                }
                            }
                        }

                        // Session variables are read with the indexer, so all three fixed keys are
                        // expected to exist in every eSpace reaching this step.
                        eSpace.SessionVariables[FixedKeys.Session_UserId].SetName("UserId");
                        eSpace.SessionVariables[FixedKeys.Session_Username].SetName("Username");
                        eSpace.SessionVariables[FixedKeys.Session_MobilePhone].SetName("MobilePhone");

                        // upgrade expressions that contain PermissionAreas
                        eSpace.Accept(Upgrader.PermissionAreasToPermissionsExpressionUpgrader.Instance);

                        // upgrade names of AbstractEntityActions output parameters
                        foreach (AbstractEntity abstractEntity in eSpace.GetAllChildrenOfType<AbstractEntity>()) {
                            // Only an action with exactly one output parameter can be renamed;
                            // SingleOrDefault gives null for none and throws for more than one.
                            foreach (AbstractEntityAction entityAction in abstractEntity.EntityActions) {
                                Variables.GenericOutputParameter outputParameter = entityAction.OutputParameters.SingleOrDefault();
                                // The check is case sensitive: "ID" becomes "Id", any other name
                                // is left as is.
                                if (outputParameter != null && outputParameter.Name == "ID") {
                                    outputParameter.SetName("Id");
                                }
                            }
                        }

                        // upgrade names of CheckRole output parameters
                        foreach (AbstractRole abstractRole in eSpace.GetAllChildrenOfType<AbstractRole>()) {
                            // Each role must have exactly one CheckRole action with exactly one
                            // output parameter; Single throws otherwise.
                            Variables.GenericOutputParameter checkRoleOuput = abstractRole.RoleActions.OfType<RoleActions.CheckRole>().Single().OutputParameters.Single();
                            if (checkRoleOuput.Name == "hasPermission") {
                                checkRoleOuput.SetName("HasPermission");
                            }
                        }
                    }

                    // Remove hidden references
                    // This should not be run in the recover mode to detect cases where the upgrade has not been perform due to error
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 4)) && !eSpace.IsServiceCenter) {
                        // For a non-ServiceCenter eSpace whose User reference entity is hidden,
                        // every attribute except the identifier is removed.
                        ReferenceEntity userEntity = eSpace.ServiceCenterReference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalKey == FixedKeys.User);
                        if ((userEntity != null) && (userEntity.Hidden)) {
                            // The attributes are copied into an array first so deleting them does
                            // not change the sequence being walked.
                            userEntity.Attributes.Where(attr => attr != userEntity.Identifier).ToArray().Apply(attr => attr.Delete());
                        }
                    }

                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 5))) {
                        // upgrade names of AbstractEntityActions input parameters
                        foreach (AbstractEntity abstractEntity in eSpace.GetAllChildrenOfType<AbstractEntity>()) {
                            foreach (AbstractEntityAction entityAction in abstractEntity.EntityActions) {
                                // As with outputs, only actions with a single input parameter are
                                // considered, and more than one makes SingleOrDefault throw.
                                Variables.GenericInputParameter inputParameter = entityAction.InputParameters.SingleOrDefault();
                                if (inputParameter != null && inputParameter.Name == "ID") {
                                    inputParameter.SetName("Id");
                                }
                            }
                        }

                        // upgrade names of "GrantRole" and "RevokeRole" input parameters
                        foreach (AbstractRole abstractRole in eSpace.GetAllChildrenOfType<AbstractRole>().Where(r => !(r is SystemRole))) {
                            RoleActions.GrantRole grantRole = abstractRole.RoleActions.OfType<RoleActions.GrantRole>().Single();
                            // The parameter becomes mandatory, so existing calls that passed
                            // nothing are filled in on the next line.
                            grantRole.InputParameters.Single().IsMandatory = true;
                            // Only arguments whose Value is null get "Session.UserId"; arguments
                            // already holding an expression keep it.
                            grantRole.InputParameters.Single().ReferersOfType<Argument>().Where(arg => arg.Value == null).ToArray().Apply(arg => arg.SetValue("Session.UserId"));

                            RoleActions.RevokeRole revokeRole = abstractRole.RoleActions.OfType<RoleActions.RevokeRole>().Single();
                            revokeRole.InputParameters.Single().IsMandatory = true;
                            // RevokeRole receives the same mandatory flag and Session.UserId
                            // default as GrantRole.
                            revokeRole.InputParameters.Single().ReferersOfType<Argument>().Where(arg => arg.Value == null).ToArray().Apply(arg => arg.SetValue("Session.UserId"));
                        }
                    }

                    // Remove hidden references and rich widgets references
                    // This should not be run in the recover mode to detect cases where the upgrade has not been perform due to error
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 7))) {
                        // The provider is bound to this eSpace and gives access to its rich
                        // widgets reference, flow and feedback message action.
                        RichWidgetsNoGridIntelliWarpProvider richWidgetsProvider = new RichWidgetsNoGridIntelliWarpProvider(eSpace);

                        // Sets the new value to MessageType
                        AbstractReferenceAction feedbackMessage = richWidgetsProvider.TryGetFeedbackMessage();
                        // A feedback message action with anything other than two input parameters
                        // is treated as the older form and is refreshed to the version from the
                        // templates eSpace.
                        if (feedbackMessage != null && feedbackMessage.InputParameters.Count != 2) {
                            // The templates eSpace provider is cast to
                            // LegacyIntelliWarpProviderRichWidgets; a provider of another type
                            // makes the cast throw.
                            LegacyIntelliWarpProviderRichWidgets newRichWidgetsProviderWithNewFunction = (LegacyIntelliWarpProviderRichWidgets)richWidgetsProvider.GetTemplatesESpace().GetIntelliWarpProvider();
                            AbstractReferenceAction feedbackMessageWithNewVersion = newRichWidgetsProviderWithNewFunction.TryGetFeedbackMessage();
                            // The local reference action is refreshed from the templates version,
                            // after which its second input parameter is the one used as the
                            // message type below.
                            feedbackMessage.RefreshReference(feedbackMessageWithNewVersion, false, true);

                            // Both the local and the templates rich widgets references must hold
                            // exactly one entity with OriginalName "MessageType"; Single throws
                            // otherwise.
                            ReferenceEntity feedbackMessageMessageType = richWidgetsProvider.GetRichWidgetsReference().ReferenceEntities.Single(ent => ent.OriginalName == "MessageType");
                            ReferenceEntity feedbackMessageMessageTypeNewVersion = newRichWidgetsProviderWithNewFunction.GetRichWidgetsReference().ReferenceEntities.Single(ent => ent.OriginalName == "MessageType");
                            feedbackMessageMessageType.UpgradeHiddenReference(feedbackMessageMessageTypeNewVersion, false);

                            // Updates the arguments that were calling the deprecated function with new arguments
                            foreach (Nodes.AbstractExecuteAction abstractExecuteAction in feedbackMessage.ReferersOfType<Nodes.AbstractExecuteAction>()) {
                                // Stays null until one of the three patterns below builds an
                                // expression.
                                string toArgument = null;

                                // AbstractExecuteAction with 1 argument (SI provided)
                                Argument siArg = abstractExecuteAction.Arguments.FirstOrDefault(arg => arg.Parameter == null && arg.Value != null && arg.Value.GetText() == "True");
                                if (siArg != null) {
                                    toArgument = "Entities." + feedbackMessageMessageType.Name + "." + siArg.PreviousParameterValue.PreviousName;
                                }
                                else {
                                    // Two-argument case: when one unbound argument is the negation
                                    // of the other, an If picks between their two previous names.
                                    Argument[] specialArgs = abstractExecuteAction.Arguments.Where(a => a.Parameter == null).ToArray();
                                    if (specialArgs.Length == 2) {
                                        // AbstractExecuteAction with 2 arguments (Boolean or not)
                                        string fromArgument = specialArgs[0].Value.GetText().Trim();
                                        string otherArgument = specialArgs[1].Value.GetText().Trim();
                                        // Example: fromArgument "IsOk", otherArgument "not IsOk",
                                        // previous names Success and Error give "If(IsOk,
                                        // Entities.MessageType.Success,
                                        // Entities.MessageType.Error)".
                                        if (otherArgument == ("not " + fromArgument)) {
                                            toArgument = "If(" + fromArgument + ", Entities." + feedbackMessageMessageType.Name + "." + specialArgs[0].PreviousParameterValue.PreviousName + ", Entities." + feedbackMessageMessageType.Name + "." + specialArgs[1].PreviousParameterValue.PreviousName + ")";
                                        }
                                        else if (fromArgument == ("not " + otherArgument)) {
                                            toArgument = "If(" + otherArgument + ", Entities." + feedbackMessageMessageType.Name + "." + specialArgs[1].PreviousParameterValue.PreviousName + ", Entities." + feedbackMessageMessageType.Name + "." + specialArgs[0].PreviousParameterValue.PreviousName + ")";
                                        }
                                    }

                                    // Reached when no pattern matched, including two arguments
                                    // that are not negations of each other.
                                    if (toArgument == null) {
                                        // AbstractExecuteAction with any other combination of arguments (Generic)
                                        toArgument = "NullIdentifier()";
                                        // Each argument wraps the previous result, so the last
                                        // argument ends up outermost and is tested first. With a
                                        // (name X) then b (name Y): "If(b, Entities.MessageType.Y,
                                        // If(a, Entities.MessageType.X, NullIdentifier()))".
                                        foreach (Argument arg in abstractExecuteAction.Arguments.Where(a => a.Parameter == null)) {
                                            toArgument = "If(" + arg.Value.GetText().Trim() + ", Entities." + feedbackMessageMessageType.Name + "." + arg.PreviousParameterValue.PreviousName + ", " + toArgument + ")";
                                        }
                                    }
                                }

                                // Exactly one argument must bind to the second input parameter of
                                // the refreshed action; Single throws otherwise.
                                Argument messageTypeArgument = abstractExecuteAction.Arguments.Single(arg => arg.Parameter == feedbackMessage.InputParameters[1]);
                                messageTypeArgument.SetValue(toArgument);

                                // The unbound arguments are deleted only after their text has been
                                // read into toArgument; deleting first would lose the values the
                                // expression is built from.
                                abstractExecuteAction.Arguments.Where(arg => arg.Parameter == null).ToArray().Apply(arg => arg.Delete());
                            }
                        }

                        // Scripts_Header cleanup runs whether or not the feedback message was
                        // upgraded, and only when the rich widgets flow is present.
                        ReferenceWebFlow richWidgetsFlow = richWidgetsProvider.GetRichWidgetsFlow();
                        if (richWidgetsFlow != null) {
                            //Removed deprecated widgets with apply in Scripts_Header
                            ReferenceWebBlock scriptsHeaderWebBlock = richWidgetsFlow.ReferenceWebBlocks.FirstOrDefault(block => block.OriginalName == "Scripts_Header");
                            if (scriptsHeaderWebBlock != null) {
                                // Instances of the block are deleted before the block itself, and
                                // copied to an array first because deleting them changes the
                                // referers being walked.
                                scriptsHeaderWebBlock.ReferersOfType<IWebBlockInstanceWidget>().ToArray().Apply(blockInstance => blockInstance.AsAbstractObject.Delete());
                                scriptsHeaderWebBlock.Delete();
                            }
                        }
                    }

                    // Remove hidden references and update placeholder Initial object
                    // This should not be run in the recover mode to detect cases where the upgrade has not been perform due to error
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 9))) {

                        // Delete EntityDiagrams without nodes or name changed
                        Flows.EntityDiagram entityDiagram = eSpace.EntityDiagrams.FirstIfSingleOrDefault();
                        if (entityDiagram != null) {
                            // A diagram without nodes is deleted; a diagram with nodes but an
                            // empty name has its name set to null instead.
                            if (entityDiagram.Nodes.IsEmpty()) {
                                entityDiagram.Delete();
                            }
                            else if (entityDiagram.Name.IsEmpty()) {
                                entityDiagram.SetName((string) null);
                            }
                        }


                        // The initial-object update and the Group_Id attribute apply only to
                        // eSpaces that reference ServiceCenter, not to ServiceCenter itself.
                        if (!eSpace.IsServiceCenter) {
                            Upgrader.UpdateInitialObjects(eSpace, new Version(5, 9, 9, 9));

                            // Add GroupId hidden attribute to Activity Entity
                            ReferenceEntity activityEntity = eSpace.ServiceCenterReference.ReferenceEntities.SingleOrDefault(ent => ent.OriginalKey == FixedKeys.Activity);
                            // The attribute is added only when Activity is present, not hidden,
                            // and has no attribute with the Group_Id key yet, so running the step
                            // twice adds nothing more.
                            if (activityEntity != null && !activityEntity.Hidden &&
                                activityEntity.Attributes.SingleOrDefault(attr => attr.OriginalKey == FixedKeys.Activity_GroupId) == null) {
                                // The new attribute is created with activityEntity as its owner
                                // and the fixed Group_Id key as its original key.
                                ReferenceEntityAttribute groupIdAttribute = new ReferenceEntityAttribute(activityEntity, "Group_Id", FixedKeys.Activity_GroupId);
                                // Its type is the identifier type of the Group reference entity,
                                // which must exist exactly once or Single throws.
                                groupIdAttribute.Type = eSpace.ServiceCenterReference.ReferenceEntities.Single(ent => ent.OriginalKey == FixedKeys.Group).IdentifierType;
                            }
                        }
                    }

                    // Remove duplicated attribute values of sample records
                    // This should not be run in the recover mode to detect cases where the upgrade has not been perform due to error
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(6, 0, 0, 99))) {
                        ESpace.RemoveDuplicateSampleRecordAttributeValues(eSpace);
                    }

                    // Update all the "old-styled" style guides to the new format
                    // This should not be run in the recover mode to detect cases where the upgrade has not been perform due to error
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 13))) {
                        Upgrader.UpdateInitialObjects(eSpace, new Version(5, 9, 9, 13));
                        Upgrader.UpgradeOldStyleGuide(eSpace);
                    }
                    // In recover mode the synchronization runs regardless of version; it is the
                    // only step here that recoverMode affects.
                    if (recoverMode || Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 17))) {
                        // synchronize all the placeholders arguments with original parameters and default input values
                        loaderTraceSwitch.StartOperation("Synchronizing all placeholder arguments");
                        eSpace.SynchronizeAllPlaceholderArguments();
                        loaderTraceSwitch.EndOperation("Synchronizing all placeholder arguments");
                    }

                    // Recreate the entity references whose hidden identifier is not their only attribute
                    // This should not be run in the recover mode to detect cases where the upgrade has not been perform due to error
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 22))) {
                        // Selects reference entities whose identifier is hidden while the entity
                        // has more than one attribute.
                        ReferenceEntity[] entitiesToDelete = eSpace.GetAllChildrenOfType<ReferenceEntity>().Where(entity => (entity.Identifier != null) && ((entity.Identifier.IsHiddenIdentifier) && (!entity.EntityAttributes.IsSingle()))).ToArray();
                        // Hidden ones have the flag set to false and back to true, so any work the
                        // Hidden setter does on a change runs again; as they end up hidden, the
                        // filter below skips them.
                        entitiesToDelete.Where(ent => ent.Hidden).ToArray().Apply(ent => {
                                ent.Hidden = false;
                                ent.Hidden = true;
                            });
                        // Visible ones are rebuilt attribute by attribute; the attribute list is
                        // copied first because each pass adds a clone and deletes the original.
                        entitiesToDelete.Where(ent => !ent.Hidden).ToArray().Apply(ent => {
                            ent.Attributes.ToArray().Apply(attr => {
                                // The name is saved before cloning and applied only after the
                                // original is deleted, so the clone and the original never hold
                                // the name at the same time.
                                string finalName = attr.Name;
                                ReferenceEntityAttribute newAttribute = (ReferenceEntityAttribute) ObjectCloner.CloneObject(attr, ent);
                                if (attr.IsIdentifierAttribute) {
                                    // When the replaced attribute was the identifier, the entity's
                                    // Identifier is pointed at the clone before the original goes
                                    // away.
                                    ent.Identifier = newAttribute;
                                }
                                attr.Delete();
                                newAttribute.SetName(finalName);
                            });
                        });

                        // Runs after the rebuild so the remaining hidden references are counted in
                        // their final state.
                        ESpace.RemoveHiddenReferencesInExcess(eSpace);
                    }

                    // force a recalculate of ThisOrAncestorIsAjaxRefreshed on all placeholders
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 25))) {
                        // Every placeholder drops its cached value so it is computed again on next
                        // use.
                        eSpace.GetAllChildrenOfType<WebWidgets.Placeholder>().Apply(widget => widget.InvalidateThisOrAncestorIsAjaxRefreshed());
                    }

                    // Permission to role renaming step, following the earlier permission-area to
                    // permission step.
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 27))) {

                        // Expressions are rewritten before the entity and attribute renames below.
                        eSpace.Accept(Upgrader.PermissionsToRolesExpressionUpgrader.Instance);

                        // ServiceCenter renames its own entities and sets TableNameOverride on
                        // each; other eSpaces update OriginalName on their reference copies
                        // instead.
                        if (eSpace.IsServiceCenter) {
                            Entity role = eSpace.Entities.GetValueOrDefault(FixedKeys.Role);
                            if (role != null) {
                                role.SetName("Role");
                                // The table name is set explicitly alongside the rename, with the
                                // value written here.
                                role.TableNameOverride = "ossys_Role";
                            }

                            // Found by current Name, so an entity the user has already renamed is
                            // not matched.
                            Entity userPermission = eSpace.Entities.FirstOrDefault(ent => (ent.Name == "User_Permission"));
                            if (userPermission != null) {
                                if (userPermission.Name.Equals("User_Permission")) {
                                    userPermission.SetName("User_Role");
                                }
                                // The override is set whether or not the rename on the line above
                                // happened.
                                userPermission.TableNameOverride = "ossys_User_Role";
                                EntityAttribute permissionId = userPermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Role_Id");
                                    permissionId.Label = "Role";
                                }
                            }

                            // Renamed without checking the name again, since the lookup already
                            // matched on it.
                            Entity userEffectivePermission = eSpace.Entities.FirstOrDefault(ent => (ent.Name == "User_Effective_Permission"));
                            if (userEffectivePermission != null) {
                                userEffectivePermission.SetName("User_Effective_Role");
                                userEffectivePermission.TableNameOverride = "ossys_User_Effective_Role";
                                EntityAttribute permissionId = userEffectivePermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Role_Id");
                                    permissionId.Label = "Role";
                                }
                            }

                            // Group_Permission gets the same rename, table override and Role_Id
                            // attribute change.
                            Entity groupPermission = eSpace.Entities.FirstOrDefault(ent => (ent.Name == "Group_Permission"));
                            if (groupPermission != null) {
                                groupPermission.SetName("Group_Role");
                                groupPermission.TableNameOverride = "ossys_Group_Role";
                                EntityAttribute permissionId = groupPermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Role_Id");
                                    permissionId.Label = "Role";
                                }
                            }

                            // Activity_Def_Permission becomes Activity_Def_Role with the ossys_BPM
                            // table override.
                            Entity activityDefPermission = eSpace.Entities.FirstOrDefault(ent => (ent.Name == "Activity_Def_Permission"));
                            if (activityDefPermission != null) {
                                if (activityDefPermission.Name.Equals("Activity_Def_Permission")) {
                                    activityDefPermission.SetName("Activity_Def_Role");
                                }
                                activityDefPermission.TableNameOverride = "ossys_BPM_Activity_Def_Role";
                                EntityAttribute permissionId = activityDefPermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Role_Id");
                                    permissionId.Label = "Role";
                                }
                            }

                        }
                        else {
                            // Reference-side mirror of the ServiceCenter renames; entities other
                            // than Role are matched by OriginalName.
                            Reference reference = eSpace.ServiceCenterReference;

                            ReferenceEntity role = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalKey == FixedKeys.Role);
                            if (role != null) {
                                // Visible name changes only when not locally renamed; OriginalName
                                // is always brought up to date.
                                if (role.Name.Equals(role.OriginalName)) {
                                    role.SetName("Role");
                                }
                                role.OriginalName = "Role";
                            }

                            ReferenceEntity userPermission = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalName == "User_Permission");
                            if (userPermission != null) {
                                // Renamed only while the visible name is still "User_Permission";
                                // a user-chosen name is kept, but OriginalName still moves to
                                // User_Role.
                                if (userPermission.Name.Equals("User_Permission")) {
                                    userPermission.SetName("User_Role");
                                }
                                userPermission.OriginalName = "User_Role";
                                ReferenceEntityAttribute permissionId = userPermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Role_Id");
                                    permissionId.Label = "Role";
                                }
                            }

                            ReferenceEntity userEffectivePermission = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalName == "User_Effective_Permission");
                            if (userEffectivePermission != null) {
                                // This one and Group_Permission below are renamed unconditionally,
                                // unlike User_Permission and Activity_Def_Permission.
                                userEffectivePermission.SetName("User_Effective_Role");
                                userEffectivePermission.OriginalName = "User_Effective_Role";
                                ReferenceEntityAttribute permissionId = userEffectivePermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Role_Id");
                                    permissionId.Label = "Role";
                                }
                            }

                            // Group_Permission reference gets the same unconditional rename and
                            // Role_Id attribute change.
                            ReferenceEntity groupPermission = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalName == "Group_Permission");
                            if (groupPermission != null) {
                                groupPermission.SetName("Group_Role");
                                groupPermission.OriginalName = "Group_Role";
                                ReferenceEntityAttribute permissionId = groupPermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Role_Id");
                                    permissionId.Label = "Role";
                                }
                            }

                            // Activity_Def_Permission is renamed only while its visible name is
                            // unchanged; OriginalName is always updated.
                            ReferenceEntity activityDefPermission = reference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalName == "Activity_Def_Permission");
                            if (activityDefPermission != null) {
                                if (activityDefPermission.Name.Equals("Activity_Def_Permission")) {
                                    activityDefPermission.SetName("Activity_Def_Role");
                                }
                                activityDefPermission.OriginalName = "Activity_Def_Role";
                                ReferenceEntityAttribute permissionId = activityDefPermission.Attributes.SingleOrDefault(attr => attr.Name == "Permission_Id");
                                if (permissionId != null) {
                                    permissionId.SetName("Role_Id");
                                    permissionId.Label = "Role";
                                }
                            }
                        }

                        // upgrade names of CheckRole output parameters
                        foreach (AbstractRole abstractRole in eSpace.GetAllChildrenOfType<AbstractRole>()) {
                            Variables.GenericOutputParameter checkRoleOuput = abstractRole.RoleActions.OfType<RoleActions.CheckRole>().Single().OutputParameters.Single();
                            if (checkRoleOuput.Name == "HasPermission") {
                                checkRoleOuput.SetName("HasRole");
                            }
                        }
                    }

                    // Handles a ServiceCenter reference holding both a Role-key entity whose
                    // OriginalName is not "Role" and one whose OriginalName is "Role".
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 29)) && !eSpace.IsServiceCenter) {
                        Reference serviceCenterReference = eSpace.ServiceCenterReference;
                        // SingleOrDefault throws if more than one such leftover entity exists.
                        ReferenceEntity upgradedTestRoleEntity = serviceCenterReference.ReferenceEntities.SingleOrDefault(ent => (ent.OriginalName != "Role") && (ent.OriginalKey == FixedKeys.Role));
                        if (upgradedTestRoleEntity != null) {
                            // some features may have old "role" reference and a hidden one: remove old "role" reference and change usages to hidden one
                            ReferenceEntity roleEntity = serviceCenterReference.ReferenceEntities.Single(ent => (ent.OriginalName == "Role") && (ent.OriginalKey == FixedKeys.Role));
                            // Usages are moved to roleEntity before the leftover is deleted, so
                            // nothing is left pointing at a removed entity.
                            upgradedTestRoleEntity.ReplaceAllReferences(roleEntity);
                            upgradedTestRoleEntity.Delete();
                        }
                    }
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 32))) {
                        // Initial objects are updated first, then extended properties, exception
                        // message writes and attribute properties are upgraded.
                        Upgrader.UpdateInitialObjects(eSpace, new Version(5, 9, 9, 32));
                        Upgrader.UpgradeExtendedPropertiesToInputType(eSpace);
                        Upgrader.UpgradeExceptionMessageWrites(eSpace);
                        // Every attribute in the eSpace drops properties it considers invalid.
                        eSpace.GetAllChildrenOfType<AbstractAttribute>().Apply(attr => attr.RemoveInvalidProperties());
                    }
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 34))) {
                        // Here the prompt upgrade runs before the initial objects are updated, the
                        // reverse of the order used in other blocks.
                        ESpace.UpgradeInput_SetPrompt(eSpace);
                        Upgrader.UpdateInitialObjects(eSpace, new Version(5, 9, 9, 34));
                    }
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(5, 9, 9, 36))) {
                        ESpace.UpgradeCurvyCornersCondition(eSpace);
                    }
                    // Refreshes two rich widget references and fills in a missing email validator
                    // message.
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(6, 0, 0, 0))) {
                        RichWidgetsNoGridIntelliWarpProvider richWidgetsProvider = new RichWidgetsNoGridIntelliWarpProvider(eSpace);

                        // The templates eSpace is skipped, since it is the source the references
                        // are refreshed from.
                        if (eSpace.Key != BridaNia.RuntimeCommon.Constants.TemplatesESpaceKey) {
                            // Refresh InputCalendar and ContainerRound references
                            richWidgetsProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.InputCalendar);
                            richWidgetsProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.ContainerRound);
                        }

                        // Only a null message is replaced with the default; an existing value,
                        // even one the user edited, is kept.
                        if (eSpace.EmailValidatorMsg == null) {
                            // upgrade of EmailValidatorMsg default value for espaces of version <6.0.0
                            eSpace.EmailValidatorMsg = eSpace.EmailValidatorMsgDefaultValue;
                        }

                    }

                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(6, 0, 0, 1))) {

                        // remove weakreferences between nodes that do not belong to the same flow
                        foreach (AbstractLink link in eSpace.GetAllChildrenOfType<AbstractNode>().SelectMany(node => node.Links).Where(link => link.SourceNode.GetParent() != link.TargetNode.GetParent()).ToArray()) {
                            link.Delete();
                        }

                        // force a recalculate of HasJavascriptEvents on all textual buttons
                        eSpace.GetAllChildrenOfType<WebWidgets.Button>().Apply(w => w.InvalidateSelfVerifyCache());

                        // delete userid synchronization assigns on EPA taskboxes
                        if (eSpace.Key == BridaNia.RuntimeCommon.Constants.EPATaskboxESpaceKey) {
                            // Only in the EPA taskbox eSpace: assignments whose variable text is
                            // exactly "Session.UserId" after trimming are removed.
                            eSpace.GetAllChildrenOfType<Nodes.Assign>().SelectMany(node => node.Assignments).Where(assign => assign.Variable != null && assign.Variable.GetText().Trim() == "Session.UserId").ToArray().Apply(assign => assign.Delete());
                        }
                    }

                    // Clears cached verification results and reruns name-change hooks so these
                    // values are computed again under the new rules.
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(6, 0, 0, 6))) {
                        // force a recalculate of the self verify cache on combo boxes
                        eSpace.GetAllChildrenOfType<WebWidgets.ComboBox>().Apply(w => w.InvalidateSelfVerifyCache());
                        // force a recalculate of the self verify cache on ForEach nodes
                        eSpace.GetAllChildrenOfType<Nodes.ForEach>().Apply(w => w.InvalidateSelfVerifyCache());
                        // force a recalculate of HasJavascriptEvents on textual buttons
                        eSpace.GetAllChildrenOfType<WebWidgets.Button>().Apply(w => w.InvalidateSelfVerifyCache());
                        // force a recompute of NameClashing on Entities
                        eSpace.GetAllChildrenOfType<AbstractEntity>().Apply(ent => ent.CallOnBeforeNameChange(ent.Name, ent.Name, SetReason.PropertyChanged));
                        // force a recompute of NameClashing on Attributes
                        eSpace.GetAllChildrenOfType<AbstractAttribute>().Apply(ent => ent.CallOnBeforeNameChange(ent.Name, ent.Name, SetReason.PropertyChanged));
                    }

                    // Boolean site properties with no default value get "True" as their default
                    // expression.
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(6, 0, 0, 7))) {
                        // Set the value of Boolean site properties without default value to True (this may happen with site properties imported from older extensions)
                        foreach (Variables.SiteProperty siteProperty in eSpace.GetAllChildrenOfType<Variables.SiteProperty>().Where(sp => sp.Type is BasicTypes.Boolean)) {
                            // Properties that already have a default value, True or False, are
                            // left unchanged.
                            if (siteProperty.DefaultValue == null) {
                                AbstractExpression.SetExpression(siteProperty, Variables.AbstractGlobalVariable.DefaultValuePropertyDescriptor, "True");
                            }
                        }
                    }

                    // Checks an assumption about web reference parameters and attributes, then
                    // clears stored previous values of name-referred properties.
                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(6, 0, 0, 98))) {
                        // validate presuposition that attributes with no min/max occurs will not have deprecated default values
                        DebugExtensions.MustBeFalse(eSpace.GetAllChildrenOfType<Variables.WebReferenceGenericInputParameter>().Cast<IWebReferenceObjectWithSerializationAttributes>().Concat(eSpace.GetAllChildrenOfType<WebReferenceStructureAttribute>().Cast<IWebReferenceObjectWithSerializationAttributes>())
                            .Any(attr => attr.MinOccurs == null && attr.MaxOccurs == null && (int)attr.DefaultValueBehavior != 0)
                        );

                        // fix false-positive detection of user modifications within the backup set by PropertyDescriptor.SetValue performed in IReferedByNamePropertyDescriptor.RebindProperty
                        foreach (IObjectWithPropertiesReferedByName objWithPropertiesReferedByName in eSpace.GetAllChildrenOfType<IObjectWithPropertiesReferedByName>(ESpace.ReferencesCollectionMetadata)) {
                            foreach (IReferedByNamePropertyDescriptor pd in objWithPropertiesReferedByName.AsAbstractObject.Properties.OfType<IReferedByNamePropertyDescriptor>()) {
                                PropertyDescriptors.PropertyDescriptor prop = pd.AsPropertyDescriptor;
                                // Only properties with a stored previous value are touched; those
                                // already without one are left alone.
                                if (pd.GetPreviousValue(objWithPropertiesReferedByName) != null) {
                                    // The value is set to null inside DisableRestrictionsIn, so
                                    // restrictions that would otherwise block the write do not
                                    // apply.
                                    prop.DisableRestrictionsIn(() => prop.SetValue(objWithPropertiesReferedByName, null));
                                    // Asserts the previous value is gone after the write.
                                    DebugExtensions.MustNotBeSet(pd.GetPreviousValue(objWithPropertiesReferedByName));
                                }
                            }
                        }
                    }

                    if (Upgrader.NeedsVersionUpgrade(eSpace, new Version(6, 0, 1, 2)) && eSpace.Key != BridaNia.RuntimeCommon.Constants.TemplatesESpaceKey) {
                        RichWidgetsNoGridIntelliWarpProvider richWidgetsProvider = new RichWidgetsNoGridIntelliWarpProvider(eSpace);
                        richWidgetsProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.AutoComplete);
                        // AutoComplete and PopupEditor are each refreshed only when
                        // RefreshReferenceIfNeeded finds it needed.
                        richWidgetsProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.PopupEditor);
                    }
                }
            }
        }
    }
}
