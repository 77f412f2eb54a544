/*
 * Upgrade steps that bring an older ESpace model up to date, each a private static method that
 * changes the module in place. The style guide upgrade checks that the menu entities and the
 * Common flow's Header, Footer and Menu blocks exist, merges the template's StyleGuide_5_1 web
 * flow into the module, and assigns the theme's page layouts from the merged blocks. A comparer
 * orders query records. The other steps reschedule join checks, recreate fixed session variables,
 * site properties and references, shrink oversized decimals, resync record widget types, and fix
 * lengths and an index on user-related reference entities.
 */
using System;
using System.Linq;
using System.Collections.Generic;

// Model
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

// Core
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Merge;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Expressions;


namespace ServiceStudio.Model {

    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
        ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty,
        ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICompoundDataTypeProvider,
        ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies,
        ServiceStudio.Model.Interfaces.IObjectWithClientEntities, ServiceStudio.Model.Interfaces.IObjectWithClientVariables,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities
    {
        // Workarounds
        private static partial class Upgrader {
            // Style guide upgrade.
            private static void UpgradeOldStyleGuide(ESpace eSpace) {
                // Everything below depends on the default theme; with no theme the method does
                // nothing.
                AbstractTheme theme = eSpace.DefaultTheme;

                // Runs only when the theme has none of its five layout or menu slots set, so a
                // theme that already has any of them is left untouched.
                if (theme != null && theme.NormalPageLayout == null && theme.InfoBalloonPageLayout == null && theme.PopupEditorPageLayout == null && theme.EmailLayout == null && theme.MenuWebBlock == null) {
                    // Starts false and is only ever set to true below, so any missing prerequisite
                    // makes the merge keep just the popup layout and skips the full-layout wiring.
                    bool shouldRemoveWidgets = false;
                    // SingleOrDefault throws if two entities match MENU_ITEM ignoring case; a miss
                    // falls back to the name MenuItem.
                    AbstractEntity menuEntity = eSpace.GetAllChildrenOfType<AbstractEntity>().SingleOrDefault(ent => ent.Name.EqualsIgnoreCase("MENU_ITEM"));
                    if (menuEntity == null) {
                        menuEntity = eSpace.GetAllChildrenOfType<AbstractEntity>().FirstIfSingleOrDefault(ent => ent.Name.EqualsIgnoreCase("MenuItem"));
                    }
                    
                    // The menu entity must exist and be static; otherwise the full layouts cannot
                    // be wired.
                    if (menuEntity == null || !menuEntity.IsStaticEntity) {
                        shouldRemoveWidgets = true;
                    }

                    // Same lookup as the menu entity, with MENU_SUB_ITEM first and MenuSubItem as
                    // the fallback, but here both lookups use SingleOrDefault.
                    AbstractEntity subMenuEntity = eSpace.GetAllChildrenOfType<AbstractEntity>().SingleOrDefault(ent => ent.Name.EqualsIgnoreCase("MENU_SUB_ITEM"));
                    if (subMenuEntity == null) {
                        subMenuEntity = eSpace.GetAllChildrenOfType<AbstractEntity>().SingleOrDefault(ent => ent.Name.EqualsIgnoreCase("MenuSubItem"));
                    }

                    // A sub-menu entity that is missing or not static fails the check.
                    if (subMenuEntity == null || !subMenuEntity.IsStaticEntity) {
                        shouldRemoveWidgets = true;
                    }
                    else {
                        // The attribute that links a sub item to its parent item is matched by
                        // name ignoring case.
                        AbstractEntityAttribute parentMenuItemIdAttr = subMenuEntity.EntityAttributes.SingleOrDefault(attr => attr.Name.EqualsIgnoreCase("ParentMenuItemId"));

                        // The parent link only counts when its type is the menu entity's
                        // identifier type; a null menu entity also fails here.
                        if (parentMenuItemIdAttr == null || menuEntity == null || parentMenuItemIdAttr.Type != menuEntity.IdentifierType) {
                            shouldRemoveWidgets = true;
                        }
                    }

                    // Looks for a flow named exactly Common ignoring case; if none, falls back to
                    // a flow whose lowercased name ends with "common".
                    IScreenFlow commonScreenFlow = eSpace.GetAllChildrenOfType<IScreenFlow>().SingleOrDefault(flow => flow.AsAbstractObject.Name.EqualsIgnoreCase("Common")) ?? eSpace.GetAllChildrenOfType<IScreenFlow>().FirstIfSingleOrDefault(flow => flow.AsAbstractObject.Name.ToLower().EndsWith("common"));
                    if (commonScreenFlow == null) {
                        shouldRemoveWidgets = true;
                    }

                    // The null-conditional makes a missing Common flow give a null header rather
                    // than throw, and that null sets the flag.
                    IWebBlock headerWidget = commonScreenFlow?.AsAbstractObject.GetDirectChildrenOfType<IWebBlock>().SingleOrDefault(wb => wb.AsAbstractObject.Name.EqualsIgnoreCase("Header"));
                    if (headerWidget == null) {
                        shouldRemoveWidgets = true;
                    }

                    // A Footer block is required but not kept; only its presence is checked.
                    if (commonScreenFlow?.AsAbstractObject.GetDirectChildrenOfType<IWebBlock>().SingleOrDefault(wb => wb.AsAbstractObject.Name.EqualsIgnoreCase("Footer")) == null) {
                        shouldRemoveWidgets = true;
                    }
                    
                    // Menu is looked up among server web blocks, unlike Header and Footer.
                    IServerWebBlock menuWidget = commonScreenFlow?.AsAbstractObject.GetDirectChildrenOfType<IServerWebBlock>().SingleOrDefault(wb => wb.AsAbstractObject.Name.EqualsIgnoreCase("Menu"));
                    if (menuWidget == null) {
                        shouldRemoveWidgets = true;
                    }
                    else {
                        // The menu block is assigned to the theme even if another check has
                        // already failed.
                        theme.MenuWebBlock = menuWidget;
                    }

                    // Single throws unless the templates ESpace holds exactly one web flow named
                    // StyleGuide_5_1.
                    WebFlow oldStyleGuideFlow = theme.GetIntelliWarpProvider().GetTemplatesESpace().WebFlows.Single(flow => flow.Name == "StyleGuide_5_1");

                    // The merge tree pairs this module with the template flow's parent and is
                    // disposed after the merge.
                    using (MatchTree mtree = new MatchTree(eSpace, oldStyleGuideFlow.Parent) {
                        IsProgrammaticMerge = true,
                    }) {
                        // Marks the template flow as checked so the merge brings it in.
                        oldStyleGuideFlow.Match.SetIsChecked(true, true, true);

                        // When a prerequisite is missing, the template blocks are unchecked so
                        // that the failing layouts are not copied.
                        if (shouldRemoveWidgets) {
                            foreach (var flow in oldStyleGuideFlow.GetDirectChildrenOfType<WebBlock>()) {
                                // Layout_Popup stays checked in every case, because the popup
                                // layouts below are always assigned.
                                if (flow.Name != "Layout_Popup") {
                                    flow.Match.SetIsChecked(false, false, true);
                                }
                            }
                        }

                        // Copies the checked template elements into the module; the lookups that
                        // follow rely on this having run.
                        mtree.Merge();
                    }

                    // Single throws unless the merge produced exactly one StyleGuide_5_1 flow in
                    // the module.
                    WebFlow newStyleGuideFlow = eSpace.WebFlows.Single(flow => flow.Name == "StyleGuide_5_1");

                    // One popup block serves both the info balloon and the popup editor layout.
                    theme.InfoBalloonPageLayout = newStyleGuideFlow.GetDirectChildrenOfType<WebBlock>().Single(wb => wb.Name == "Layout_Popup");
                    // Both theme slots refer to the same block, so changing one layout changes the
                    // other.
                    theme.PopupEditorPageLayout = theme.InfoBalloonPageLayout;

                    // Reaching this branch means every check passed, so the menu entities, Common
                    // flow and Header block used below are all non-null.
                    if (!shouldRemoveWidgets) {
                        // Layout_Normal is only assigned here, so with missing prerequisites the
                        // theme keeps no normal layout.
                        theme.NormalPageLayout = newStyleGuideFlow.GetDirectChildrenOfType<WebBlock>().Single(wb => wb.Name == "Layout_Normal");

                        // These name checks are case-sensitive, unlike the earlier lookups; both
                        // EmailHeader and EmailFooter must be present.
                        if (commonScreenFlow.AsAbstractObject.GetDirectChildrenOfType<IWebBlock>().Any(wb => wb.AsAbstractObject.Name == "EmailHeader")
                            && commonScreenFlow.AsAbstractObject.GetDirectChildrenOfType<IWebBlock>().Any(wb => wb.AsAbstractObject.Name == "EmailFooter")) {
                            // With both email blocks present, the merged Layout_Email becomes the
                            // theme's email layout.
                            theme.EmailLayout = newStyleGuideFlow.GetDirectChildrenOfType<WebBlock>().Single(wb => wb.Name == "Layout_Email");
                        }
                        else {
                            // Without both email blocks, the merged Layout_Email is deleted from
                            // the module instead of being left unused.
                            newStyleGuideFlow.GetDirectChildrenOfType<WebBlock>().Single(wb => wb.Name == "Layout_Email").Delete();
                        }

                        // One variable holds, in turn, the names to restore for each entity and
                        // parameter below.
                        string name;
                        // The entity ends with the name it started with; the two intermediate
                        // SetName calls run whatever a rename does for the names Menu_Item and
                        // MenuItem before the original is restored.
                        name = menuEntity.Name;
                        ((IObjectWithWritableName)menuEntity).SetName("Menu_Item");
                        ((IObjectWithWritableName)menuEntity).SetName("MenuItem");
                        ((IObjectWithWritableName)menuEntity).SetName(name);

                        // Same three-step rename for the sub-menu entity, through Menu_Sub_Item
                        // and MenuSubItem and back to its own name.
                        name = subMenuEntity.Name;
                        ((IObjectWithWritableName)subMenuEntity).SetName("Menu_Sub_Item");
                        ((IObjectWithWritableName)subMenuEntity).SetName("MenuSubItem");
                        ((IObjectWithWritableName)subMenuEntity).SetName(name);

                        // Each Header parameter is matched to the layout by type; a parameter of
                        // any other type is left alone.
                        foreach (IInputOrReferenceParameter inputParameter in headerWidget.Parameters) {
                            // A parameter typed as the menu identifier goes through a rename to
                            // ActiveTopMenuId and back.
                            if (inputParameter.Type == menuEntity.IdentifierType) {
                                // The parameter's name is saved so the rename can be undone right
                                // after.
                                name = inputParameter.AsAbstractObject.Name;
                                ((IObjectWithWritableName)inputParameter).SetName("ActiveTopMenuId");
                                ((IObjectWithWritableName)inputParameter).SetName(name);
                                // Single throws if Layout_Normal lacks an ActiveTopMenuId
                                // parameter; if two Header parameters have this type, the layout
                                // parameter is set twice to the same type.
                                theme.NormalPageLayout.Parameters.Single(input => input.Name == "ActiveTopMenuId").Type = inputParameter.Type;
                            }
                            else if (inputParameter.Type == subMenuEntity.IdentifierType) {
                                // Same save, rename and restore as above, through ActiveSubMenuId.
                                name = inputParameter.AsAbstractObject.Name;
                                ((IObjectWithWritableName)inputParameter).SetName("ActiveSubMenuId");
                                ((IObjectWithWritableName)inputParameter).SetName(name);
                                // The layout's ActiveSubMenuId parameter takes the sub-menu
                                // identifier type; Single throws if the layout lacks it.
                                theme.NormalPageLayout.Parameters.Single(input => input.Name == "ActiveSubMenuId").Type = inputParameter.Type;
                            }
                        }
                    }
                }
            }

            // Useful for creating queries in a consistent order when upgrading from March and none is persisted.
            private static int OldQueryRecordCompare(SimpleQueryRecord queryRecord1, SimpleQueryRecord queryRecord2) {

                // Holds the result of comparing the two record kinds' Order values.
                int nameRes;
                // Query records that have a Record sort before those without one.
                if (queryRecord1.Record != null) {
                    if (queryRecord2.Record != null) {
                        // Two records are ordered by their kind's Order; for example Orders 1 and
                        // 3 give a negative result, so the first record sorts earlier.
                        nameRes = queryRecord1.Record.AbstractObjectKind.Order.CompareTo(queryRecord2.Record.AbstractObjectKind.Order);

                        // Equal Orders fall through to the display name comparison.
                        if (nameRes != 0) {
                            return nameRes;
                        }
                    }
                    else {
                        // Only the first record has a Record, so it sorts first.
                        return -1;
                    }
                }
                else if (queryRecord2.Record != null) {
                    // Only the second record has a Record, so it sorts first.
                    return 1;
                }

                // Ties on kind, and pairs where neither has a Record, are ordered by display name.
                return queryRecord1.DisplayName.CompareTo(queryRecord2.DisplayName);
            }


            /// <remarks>
            /// Rule used for CR# 2582
            /// </remarks>
            private static void RecalculateSimpleQueryJoinTypes(ESpace eSpace) {
                // Schedule join calculation.
                eSpace.GetAllChildrenOfType<SimpleQuery>().SelectMany(query => query.QueryConditions).Apply(cond => cond.CheckJoinCondition());
            }

            /// <remarks>
            /// The only internal entities/structures that become read-only is ~Session/~Site.
            /// </remarks>
            private static void UpdateInitialObjects(ESpace eSpace, Version eSpaceVersion) {
                // Session variables are only rebuilt for modules that are not on the new runtime;
                // site properties below are rebuilt in both cases.
                if (!eSpace.IsNewRuntime) {    // For some reason we can't update this for new runtime
                    // Remove read-only session variables.
                    foreach (SessionVariable sessionVar in eSpace.SessionVariables.Where(session => session.IsReadOnlySessionVariable).ToArray()) {
                        // The read-only variables were copied to an array first, so deleting them
                        // does not change the collection being looped over.
                        sessionVar.Delete();
                    }

                    // Recreates the fixed session variables for the given module version after the
                    // old read-only ones are gone.
                    Signatures.SessionVariables.Create(eSpace, eSpaceVersion);
                    // UserId is added with its fixed key, and the trailing true presumably marks
                    // it read-only, the kind the loop above deletes, so each upgrade run replaces
                    // it rather than adding a second one.
                    SessionVariable sessionVar2 = new SessionVariable(eSpace, FixedKeys.Session_UserId, "UserId", true);
                    // The type comes from the UserId constant signature resolved against this
                    // module.
                    sessionVar2.Type = (AbstractSerializableType)ConstantTypeSignature.Resolve(Model.Signatures.ConstantTypeSignature.SignatureType.UserId, eSpace);
                    // The description is fixed text and is set on every upgrade.
                    sessionVar2.Description = "If the user is logged in the application, it contains the User Identifier, otherwise, contains the Null Identifier.";
                }

                // Remove read-only site properties.
                foreach (SiteProperty siteProperty in eSpace.SiteProperties.Where(session => session.IsReadOnlySiteProperty).ToArray()) {
                    // Same snapshot-then-delete pattern as the session variables; every read-only
                    // site property is removed before the fixed ones are created again.
                    siteProperty.Delete();
                }

                // Add new fixed site properties.
                Signatures.SiteProperties.Create(eSpace);

                // Modules for which IsServiceCenter is true skip the reference refresh and
                // pruning.
                if (!eSpace.IsServiceCenter) {
                    // Let's add the possibly missing service studio created references with the same original keys and make sure they are up to date.
                    Signatures.References.Create(eSpace);

                    // Let's remove pre-defined reference actions that are not being used.
                    foreach (AbstractReferenceAction refAction in ModelExtensions.GetAllChildrenOfType<AbstractReferenceAction>(eSpace.ServiceCenterReference).ToArray()) {
                        // A built-in action is deleted only when its original key is not in
                        // alwaysPresentBuiltinActions and nothing refers to it, so any action
                        // still in use is kept.
                        if (!alwaysPresentBuiltinActions.Contains(refAction.OriginalKey) && !refAction.HasReferers) {
                            refAction.Delete();
                        }
                    }

                    // Update the signatures of the pre-defined references.
                    eSpace.RegenerateAllReferenceElementsSignatureHashes();
                }
            }

            /// <summary>
            /// Upgrader for the "Illegal float" bug: if a structure attribute is a decimal with int part's size of 23,
            /// it will be automatically corrected into the correct size of 20. This problem is more visible on a 32bit OS.
            /// </summary>
            private static void FixOversizedDecimals(ESpace eSpace) {
                // Covers attributes of the module's own structures and of structures in every
                // reference.
                IEnumerable<AbstractStructureAttribute> abstractStructureAttributes = eSpace.Structures.SelectMany(structure => structure.StructureAttributes)
                                .Concat(eSpace.References.SelectMany(@ref => @ref.ReferenceStructures).SelectMany(refStruct => refStruct.StructureAttributes));

                // Each attribute corrects its own decimal size; per the summary, an integer part
                // of 23 becomes 20.
                abstractStructureAttributes.Apply(attr => attr.FixOversizedDecimals());
            }

            /// <remarks>
            /// Originally added to fix missing references to the EUDs in the Record Definition Stack Overflow exception.
            /// </remarks>
            private static void SynchronizeRecordDefinitions(ESpace eSpace) {
                // Only record and record-list composite widgets are resynced; other composite
                // widgets are skipped.
                eSpace.GetAllChildrenOfType<ICompositeWidget>().Apply(widget => {
                    if (widget is IRecordCompositeWidget compositeWidget) {
                        // Resyncs the record type of a single-record widget.
                        ServiceStudio.Scope.ScopeUtils.SyncronizeType(compositeWidget);
                    }
                    else if (widget is IRecordListCompositeWidget compositeListWidget) {
                        // Resyncs the record type of a record-list widget.
                        ServiceStudio.Scope.ScopeUtils.SyncronizeType(compositeListWidget);
                    }
                });
            }

            /// <remarks>
            /// Originally added to update to 256 the 'User Name' attribute of the 'User' entity and the new 'Username' attribute and index.
            /// </remarks>
            private static void UpgradeUserReferenceEntityNameLengthAndUsernameIndex(ESpace eSpace) {
                // Without a ServiceCenter reference the method does nothing.
                Reference serviceCenterReference = eSpace.ServiceCenterReference;
                if (serviceCenterReference != null) {
                    // Only a visible User entity, matched by its fixed key, is upgraded; a hidden
                    // one is skipped.
                    ReferenceEntity userReferenceEntity = serviceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalKey == FixedKeys.User && !e.Hidden);
                    if (userReferenceEntity != null) {
                        // The User_Name length is set to 256 every time, whatever its current
                        // value.
                        userReferenceEntity.Attributes.SingleOrDefault(ra => ra.OriginalKey == FixedKeys.User_Name).SetLength("256");
                        ReferenceEntityIndex userReferenceEntityIndex = userReferenceEntity.EntityIndices.SingleOrDefault(ei => ei.OriginalKey == FixedKeys.User_UsernameIndex);
                        // The Username index is only created when missing, so running the upgrade
                        // again adds no duplicate.
                        if (userReferenceEntityIndex == null) {
                            // New index named Username, keyed by the fixed key that the lookup
                            // above searches for.
                            userReferenceEntityIndex = new ReferenceEntityIndex(userReferenceEntity, "Username", FixedKeys.User_UsernameIndex);
                            // The index gets one attribute, the User_Username attribute; Single
                            // throws unless the entity has exactly one.
                            new ReferenceEntityIndexAttribute(userReferenceEntityIndex, userReferenceEntityIndex.Parent.Attributes.Single(attr => attr.OriginalKey == FixedKeys.User_Username));
                        }
                    }
                }
            }

            /// <remarks>
            /// Originally added to update to 36 chars from the 'External ID' attribute of the 'User' entity.
            /// </remarks>
            private static void UpgradeUserReferenceEntityExternalId(ESpace eSpace) {
                // Like the User name upgrade, this needs a ServiceCenter reference and a visible
                // User entity.
                Reference serviceCenterReference = eSpace.ServiceCenterReference;
                if (serviceCenterReference != null) {
                    ReferenceEntity userReferenceEntity = serviceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalKey == FixedKeys.User && !e.Hidden);
                    if (userReferenceEntity != null) {
                        // The External ID attribute is found by its fixed key on the User entity.
                        ReferenceEntityAttribute externalId = userReferenceEntity.Attributes.SingleOrDefault(ra => ra.OriginalKey == FixedKeys.User_External_Id);
                        // The length is compared as text, so only a value other than "36" is
                        // changed.
                        if (externalId.Length.GetText() != "36") {
                            externalId.SetLength("36");
                            // Reference signature hashes are regenerated only when the length
                            // really changed.
                            eSpace.RegenerateAllReferenceElementsSignatureHashes();
                        }

                        // Inputs tied by an expression to External ID get max length 36 only when
                        // it is 16 or 32; any other value, such as 50, is kept.
                        externalId.Referers.OfType<AbstractExpression>().Select(exp => exp.FindParent<WebWidgets.AbstractInput>()).Where(input => input != null)
                            .Where(input => input.GetMaxLength() == 16 || input.GetMaxLength() == 32)
                            .Apply(input => input.SetMaxLength(36));
                    }
                }
            }

            /// <remarks>
            /// Originally added to update to 36 chars from the 'External ID' attribute of the 'UserMT' entity.
            /// </remarks>
            private static void UpgradeUserMTReferenceEntityExternalId(ESpace eSpace) {
                // Same steps as the User upgrade, for the UserMT entity and its External ID key.
                Reference serviceCenterReference = eSpace.ServiceCenterReference;
                if (serviceCenterReference != null) {
                    ReferenceEntity userReferenceEntity = serviceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalKey == FixedKeys.UserMT && !e.Hidden);
                    if (userReferenceEntity != null) {
                        ReferenceEntityAttribute externalId = userReferenceEntity.Attributes.SingleOrDefault(ra => ra.OriginalKey == FixedKeys.UserMT_External_Id);
                        if (externalId.Length.GetText() != "36") {
                            // Sets the new length, and the next line regenerates the signature
                            // hashes only after an actual change.
                            externalId.SetLength("36");
                            eSpace.RegenerateAllReferenceElementsSignatureHashes();
                        }
                        
                        // For UserMT only inputs with max length 16 are widened to 36; 32 is left
                        // as it is.
                        externalId.Referers.OfType<AbstractExpression>().Select(exp => exp.FindParent<WebWidgets.AbstractInput>()).Where(input => input != null)
                            .Where(input => input.GetMaxLength() == 16)
                            .Apply(input => input.SetMaxLength(36));
                    }
                }
            }

            /// <remarks>
            /// Originally added to update to 36 chars from the 'External ID' attribute of the 'ServiceCenter_Role' entity.
            /// </remarks>
            private static void UpgradeServiceCenterRoleReferenceEntityExternalId(ESpace eSpace) {
                // Same steps again, for the ServiceCenter_Role entity.
                Reference serviceCenterReference = eSpace.ServiceCenterReference;
                if (serviceCenterReference != null) {
                    ReferenceEntity serviceCenterRoleReferenceEntity = serviceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalKey == FixedKeys.ServiceCenter_Role && !e.Hidden);
                    if (serviceCenterRoleReferenceEntity != null) {
                        ReferenceEntityAttribute externalId = serviceCenterRoleReferenceEntity.Attributes.SingleOrDefault(ra => ra.OriginalKey == FixedKeys.ServiceCenter_Role_External_Id);
                        // Already 36 means no change and no hash regeneration.
                        if (externalId.Length.GetText() != "36") {
                            externalId.SetLength("36");
                            eSpace.RegenerateAllReferenceElementsSignatureHashes();
                        }

                        // As for UserMT, only inputs with max length 16 are widened to 36.
                        externalId.Referers.OfType<AbstractExpression>().Select(exp => exp.FindParent<WebWidgets.AbstractInput>()).Where(input => input != null)
                            .Where(input => input.GetMaxLength() == 16)
                            .Apply(input => input.SetMaxLength(36));
                    }
                }
            }
        }
    }
}
