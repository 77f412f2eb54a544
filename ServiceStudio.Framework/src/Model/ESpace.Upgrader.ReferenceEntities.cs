/*
 * These static upgrade steps bring an eSpace's references in line with a newer model. Most of them
 * find a non-hidden reference entity (Entity, Espace or Application) in the ServiceCenter
 * reference. They then add missing attributes, delete obsolete ones, or change lengths and delete
 * rules, and they return early when the eSpace is itself ServiceCenter. One step works on the
 * identifiers of hidden reference entities across all references and unhides or deletes hidden
 * entities in extension references. Another inverts what permissions mean on every node that has
 * them. Apart from that inversion, the steps look an item up before creating it, so running one
 * again adds nothing twice.
 */
using System;
using System.Linq;
using System.Reactive.Linq;

using C5;


using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.MetaModel.Enumerations;

using BridaNia.Model;

using ServiceStudio.Commands;
using static ServiceStudio.Model.BasicTypes;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.JavaScript;
using ServiceStudio.Model.Signatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using ServiceStudio.ExpressionParser;


namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IEspace, ICompoundDataTypeProvider, IReferer, IObjectWithDescription, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithInvisibleWebStyleSheet, IObjectWithDestinationProperty, IObjectWithCustomizableIcon
    {
        private static partial class Upgrader
        {
            #region 11.0.0.6260

            /// <summary>
            /// Works on the reference entity whose OriginalKey is FixedKeys.Entity. It sets the
            /// length of two key attributes to 100 and puts Cascade on the extension and eSpace id
            /// attributes. It then adds any missing metadata attributes and removes the
            /// multilingual SS key attribute.
            /// </summary>
            private static void UpgradeReferenceEntityEntity(ESpace eSpace)
            {
                // The ServiceCenter eSpace is skipped before ServiceCenterReference is read.
                if (eSpace.IsServiceCenter)
                {
                    return;
                }
                
                // SingleOrDefault throws if more than one non-hidden entity carries this key. It
                // yields null when the reference has none, and then nothing below runs.
                ReferenceEntity eEntity = eSpace.ServiceCenterReference.ReferenceEntities.SingleOrDefault(e =>
                   e.OriginalKey == FixedKeys.Entity && !e.Hidden);
                if (eEntity != null)
                {
                    // One variable is reused for four attributes in turn, despite its name.
                    // Lengths are passed as strings, here "100".
                    ReferenceEntityAttribute eEntityPrimaryKey = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_PrimaryKey_SS_Key);
                    eEntityPrimaryKey.SetLength("100");

                    eEntityPrimaryKey = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_SS_Key);
                    eEntityPrimaryKey.SetLength("100");

                    // Only this lookup is followed by a null check, so an eSpace without the
                    // extension id attribute still gets the remaining changes.
                    eEntityPrimaryKey = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_Extension_Id);
                    if (eEntityPrimaryKey != null)
                    {
                        eEntityPrimaryKey.DeleteRule = DeleteRule.Cascade;
                    }

                    // This attribute is dereferenced directly, like the two SS key attributes
                    // above.
                    eEntityPrimaryKey = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_Espace_Id);
                    eEntityPrimaryKey.DeleteRule = DeleteRule.Cascade;
                    
                    // Each block below looks an attribute up by its fixed key and builds it only
                    // when absent, so an existing attribute keeps its current settings. No
                    // separate add call follows, so the constructor, given eEntity as parent, is
                    // what places the new attribute under the entity.
                    ReferenceEntityAttribute isActiveAttr = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_Is_Active_Attribute);
                    if (isActiveAttr == null)
                    {
                        isActiveAttr = new ReferenceEntityAttribute(eEntity, "Is_Active_Attribute", FixedKeys.Entity_Is_Active_Attribute);
                        isActiveAttr.SetLength("50");
                        // The Text type is resolved against this eSpace and cast to
                        // AbstractDatabaseType, the type the Type property takes. The length of 50
                        // was set on the line before.
                        isActiveAttr.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
                        isActiveAttr.Label = "Is Active Attribute";
                        isActiveAttr.Description = "Key to the attribute representing the Is Active property";
                    }

                    var labelAttr = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_Label_Attribute);
                    if (labelAttr == null)
                    {
                        labelAttr = new ReferenceEntityAttribute(eEntity, "Label_Attribute", FixedKeys.Entity_Label_Attribute);
                        labelAttr.SetLength("50");
                        labelAttr.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
                        labelAttr.Label = "Label Attribute";
                        labelAttr.Description = "Key to the attribute representing the Label property";
                    }

                    var orderByAttr = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_Order_By_Attribute);
                    if (orderByAttr == null)
                    {
                        orderByAttr = new ReferenceEntityAttribute(eEntity, "Order_By_Attribute", FixedKeys.Entity_Order_By_Attribute);
                        orderByAttr.SetLength("50");
                        orderByAttr.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
                        orderByAttr.Label = "Order By Attribute";
                        orderByAttr.Description = "Key to the attribute representing the Order By property";
                    }

                    // Unlike the text attributes above, Data_Kind is mandatory and gets a default.
                    // The default is passed as an expression string, hence the escaped quotes
                    // around entity.
                    var dataKindAttr = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_Data_Kind);
                    if (dataKindAttr == null)
                    {
                        dataKindAttr = new ReferenceEntityAttribute(eEntity, "Data_Kind", FixedKeys.Entity_Data_Kind);
                        dataKindAttr.SetLength("20");
                        dataKindAttr.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
                        dataKindAttr.Label = "Data Kind";
                        dataKindAttr.IsMandatory = true;
                        dataKindAttr.SetDefaultValue("\"entity\"");
                        dataKindAttr.Description = "Defines the behavior of the entity";
                    }
                    // This is a Boolean attribute, so no length is set. It is mandatory but is
                    // given no explicit default.
                    var multilinguaAttr = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_Multilingual);
                    if (multilinguaAttr == null)
                    {
                        multilinguaAttr = new ReferenceEntityAttribute(eEntity, "Multilingual", FixedKeys.Entity_Multilingual);
                        multilinguaAttr.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
                        multilinguaAttr.Label = "Multilingual";
                        multilinguaAttr.IsMandatory = true;
                        multilinguaAttr.Description = "Determines if this entity should use a translation table";
                    }
                    // LogicalDatabase and Multilingual_Table_Name get a length, type and label,
                    // but no description.
                    var loggicalDatabaseAttr = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_LogicalDatabase);
                    if (loggicalDatabaseAttr == null)
                    {
                        loggicalDatabaseAttr = new ReferenceEntityAttribute(eEntity, "LogicalDatabase", FixedKeys.Entity_LogicalDatabase);
                        loggicalDatabaseAttr.SetLength("50");
                        loggicalDatabaseAttr.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
                        loggicalDatabaseAttr.Label = "Logical Database";
                    }
                    var multilingualTableNameAttr = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_Multilingual_Table_Name);
                    if (multilingualTableNameAttr == null)
                    {
                        multilingualTableNameAttr = new ReferenceEntityAttribute(eEntity, "Multilingual_Table_Name", FixedKeys.Entity_Multilingual_Table_Name);
                        multilingualTableNameAttr.SetLength("50");
                        multilingualTableNameAttr.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
                        multilingualTableNameAttr.Label = "Multilingual Table Name";
                    }

                    // The multilingual SS key attribute is deleted only when present; if it is
                    // absent, nothing happens.
                    var multilingualSSKeyAttr = eEntity.Attributes.SingleOrDefault(a => a.OriginalKey == FixedKeys.Entity_Multilingual_SS_Key);
                    if (multilingualSSKeyAttr != null)
                    {
                        multilingualSSKeyAttr.Delete();
                    }
                }
            }

            /// <summary>
            /// For every reference, marks the identifier of each hidden reference entity as
            /// mandatory and asks for it not to be auto-number. In extension references it then
            /// makes visible the hidden entities whose identifier is still used, and deletes the
            /// other hidden ones.
            /// </summary>
            private static void UpgradeHiddenEntityIdentifiers(ESpace eSpace)
            {
                // The references are copied with ToArray, so the loop walks a fixed list while
                // entities under them are changed and deleted.
                foreach (Reference reference in eSpace.References.ToArray())
                {
                    reference.ReferenceEntities.Where(refEnt => refEnt.Hidden).Select(refEnt => refEnt.Identifier).Apply(refId =>
                    {
                        refId.IsMandatory = true;
                        // The Try form is used, and no outcome is checked here.
                        refId.TrySetIsAutoNumber(false);
                    });

                    // Only extension references have their hidden entities unhidden or pruned.
                    if (reference.ReferenceKind == ReferenceKind.Extension)
                    {
                        // A hidden entity is kept when at least one EntityIdentifierType child has
                        // referers and none of those referers lies under an
                        // ITopLevelReferenceElement. For example, a child used only by an
                        // attribute outside any reference qualifies. A child used by another
                        // reference entity does not, and neither does a child with no referers.
                        reference.ReferenceEntities.Where(refEnt => refEnt.Hidden).Where(refEnt =>
                            // any child (with referes) which does not reference the parent is kept
                            refEnt.GetDirectChildrenOfType<EntityIdentifierType>().Any(child => !child.Referers.IsEmpty() && !child.Referers.Any(refer => refer.FindParentOrSelf<ITopLevelReferenceElement>() != null))).Apply(refEnt =>
                            {
                                // Unhiding takes the entity out of the Hidden filter used by the
                                // deletion pass that follows, which then calls TryDelete on a
                                // ToArray copy of what stays hidden. Running the deletion first
                                // would remove entities this pass keeps.
                                refEnt.Hidden = false;
                            });
                        
                        // delete all other hiddens
                        reference.ReferenceEntities.Where(refEnt => refEnt.Hidden).ToArray().Apply(refEnt => refEnt.TryDelete());
                    }
                }
            }

            /// <summary>
            /// Adds an optional DateTime attribute, Locked_Date, to the non-hidden Espace reference
            /// entity. Unlike the key-based lookups above, both the entity and the attribute are
            /// found by name.
            /// </summary>
            private static void UpgradeEspaceReferenceEntityLockedDate(ESpace eSpace)
            {
                if (eSpace.IsServiceCenter)
                {
                    return;
                }
                
                ReferenceEntity eEntity = eSpace.ServiceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalName == "Espace" && !e.Hidden);
                if (eEntity != null)
                {
                    if (eEntity.Attributes.Any(a => a.Name == "Locked_Date") == false)
                    {
                        var attribute = new ReferenceEntityAttribute(eEntity, "Locked_Date", FixedKeys.Locked_Date);
                        attribute.IsMandatory = false;
                        attribute.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.DateTime, eSpace);
                        attribute.Label = "Locked Date";
                    }
                }
            }

            /// <summary>
            /// Adds an optional EspaceKind attribute to the Espace reference entity. Its type is
            /// resolved from the RuntimeId signature and its delete rule is Restrict. It is created
            /// only when no attribute of that name exists.
            /// </summary>
            private static void UpgradeEspaceReferenceEntityESpaceKind(ESpace eSpace)
            {
                if (eSpace.IsServiceCenter)
                {
                    return;
                }

                ReferenceEntity eEntity = eSpace.ServiceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalName == "Espace" && !e.Hidden);
                if (eEntity != null)
                {
                    if (eEntity.Attributes.Any(a => a.Name == "EspaceKind") == false)
                    {
                        var attribute = new ReferenceEntityAttribute(eEntity, "EspaceKind", FixedKeys.EspaceKind);
                        attribute.IsMandatory = false;
                        attribute.DeleteRule = DeleteRule.Restrict;
                        attribute.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.RuntimeId, eSpace);
                        attribute.Label = "Espace Kind";
                    }
                }
            }

            /// <summary>
            /// Does for the Application reference entity what the previous step does for Espace,
            /// adding an optional ApplicationKind attribute with a RuntimeId type and the Restrict
            /// rule.
            /// </summary>
            private static void UpgradeApplicationReferenceEntityApplicationKind(ESpace eSpace)
            {
                if (eSpace.IsServiceCenter)
                {
                    return;
                }

                ReferenceEntity eEntity = eSpace.ServiceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalName == "Application" && !e.Hidden);
                if (eEntity != null)
                {
                    if (eEntity.Attributes.Any(a => a.Name == "ApplicationKind") == false)
                    {
                        var attribute = new ReferenceEntityAttribute(eEntity, "ApplicationKind", FixedKeys.ApplicationKind);
                        attribute.IsMandatory = false;
                        attribute.DeleteRule = DeleteRule.Restrict;
                        attribute.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.RuntimeId, eSpace);
                        attribute.Label = "Application Kind";
                    }
                }
            }

            /// <summary>
            /// On the Application reference entity, deletes the WebThemeGlobalKey and
            /// MobileThemeGlobalKey attributes if present. It then adds the optional Text
            /// attributes TemplateKey and PrimaryColor, both with Restrict, when no attribute has
            /// those names.
            /// </summary>
            private static void UpgradeApplicationReferenceEntityTemplate(ESpace eSpace)
            {
                if (eSpace.IsServiceCenter)
                {
                    return;
                }

                ReferenceEntity eEntity = eSpace.ServiceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalName == "Application" && !e.Hidden);
                if (eEntity != null)
                {
                    if (eEntity.Attributes.Any(a => a.Name == "WebThemeGlobalKey"))
                    {
                        // Any guards the lookup, so the attribute is only fetched when it exists.
                        // Single throws if two attributes share the name.
                        eEntity.Attributes.Where(a => a.Name == "WebThemeGlobalKey").Single().Delete();
                    }

                    if (eEntity.Attributes.Any(a => a.Name == "MobileThemeGlobalKey"))
                    {
                        eEntity.Attributes.Where(a => a.Name == "MobileThemeGlobalKey").Single().Delete();
                    }

                    if (eEntity.Attributes.Any(a => a.Name == "TemplateKey") == false)
                    {
                        var attribute = new ReferenceEntityAttribute(eEntity, "TemplateKey", FixedKeys.TemplateKey);
                        attribute.IsMandatory = false;
                        attribute.DeleteRule = DeleteRule.Restrict;
                        attribute.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
                        attribute.Label = "Template Key";
                    }

                    if (eEntity.Attributes.Any(a => a.Name == "PrimaryColor") == false)
                    {
                        var attribute = new ReferenceEntityAttribute(eEntity, "PrimaryColor", FixedKeys.PrimaryColor);
                        attribute.IsMandatory = false;
                        attribute.DeleteRule = DeleteRule.Restrict;
                        attribute.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
                        attribute.Label = "Primary Color";
                    }
                }
            }

            /// <summary>
            /// Creates a hidden, static RuntimeKind reference entity under the ServiceCenter
            /// reference, with a Text identifier and the Restrict rule. Nothing is created when an
            /// entity with that original name already exists.
            /// </summary>
            private static void CreateRuntimeKindReferenceEntity(ESpace eSpace)
            {
                if (eSpace.IsServiceCenter)
                {
                    return;
                }

                // Unlike the other lookups, this one does not filter out hidden entities. Because
                // the entity created below is hidden, a second run finds it and creates no
                // duplicate.
                ReferenceEntity eEntity = eSpace.ServiceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalName == "RuntimeKind");
                if (eEntity == null)
                {
                    var runtimeKindEntity = new ReferenceEntity(eSpace.ServiceCenterReference, "RuntimeKind", FixedKeys.RuntimeKind, "RuntimeKind", false);
                    runtimeKindEntity.Hidden = true;
                    // The identifier is typed through BasicTypes.GetTextType with a
                    // global-qualified name, rather than through ConstantTypeSignature as
                    // elsewhere in this file.
                    runtimeKindEntity.Identifier.Type = global::ServiceStudio.Model.BasicTypes.GetTextType(eSpace);
                    runtimeKindEntity.Identifier.DeleteRule = DeleteRule.Restrict;

                    runtimeKindEntity.IsStaticEntity = true;
                }
            }

            /// <summary>
            /// Adds two optional attributes to the Entity reference entity when no attributes with
            /// those names exist: Expose_Process_Events, a Boolean, and Event_Table_Name, a Text of
            /// length 2000. Each check is separate, so a run where one already exists still adds
            /// the other.
            /// </summary>
            private static void UpgradeEntityReferenceEntityEventTableName(ESpace eSpace)
            {
                if (eSpace.IsServiceCenter)
                {
                    return;
                }

                ReferenceEntity eEntity = eSpace.ServiceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalName == "Entity" && !e.Hidden);
                if (eEntity != null)
                {
                    if (!eEntity.Attributes.Any(a => a.Name == "Expose_Process_Events"))
                    {
                        var attribute = new ReferenceEntityAttribute(eEntity, "Expose_Process_Events", FixedKeys.Entity_Expose_Process_Events);
                        attribute.IsMandatory = false;
                        attribute.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
                        attribute.Label = "Expose Process Events";
                    }

                    if (!eEntity.Attributes.Any(a => a.Name == "Event_Table_Name"))
                    {
                        var attribute = new ReferenceEntityAttribute(eEntity, "Event_Table_Name", FixedKeys.Entity_Event_Table_Name);
                        attribute.IsMandatory = false;
                        attribute.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
                        attribute.Label = "Event Table Name";
                        attribute.SetLength("2000"); //we must increase the table name length for some cases in already existing entities

                    }
                }
            }

            /// <summary>
            /// Adds an optional Text attribute, Base_View_Name, of length 2000 to the non-hidden
            /// Entity reference entity when no attribute of that name exists.
            /// </summary>
            private static void UpgradeEntityReferenceEntityBaseViewName(ESpace eSpace)
            {
                if (eSpace.IsServiceCenter)
                {
                    return;
                }

                ReferenceEntity eEntity = eSpace.ServiceCenterReference.ReferenceEntities.SingleOrDefault(e => e.OriginalName == "Entity" && !e.Hidden);
                if (eEntity != null)
                {
                    if (!eEntity.Attributes.Any(a => a.Name == "Base_View_Name"))
                    {
                        var attribute = new ReferenceEntityAttribute(eEntity, "Base_View_Name", FixedKeys.Entity_Base_View_Name);
                        attribute.IsMandatory = false;
                        attribute.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
                        attribute.Label = "Base View Name";
                        attribute.SetLength("2000"); //we must increase the table name length for some cases in already existing entities

                    }
                }
            }

            /// <summary>
            /// Inverts the meaning of permissions across the eSpace. For each node it records the
            /// roles that hold a permission there, deletes every permission, and adds one for each
            /// eSpace role that was not recorded. For example, with roles A, B and C and a node
            /// that had a permission only for B, the node ends with permissions for A and C.
            /// Running the step again swaps the sets back, since it does not check whether the
            /// inversion was already done.
            /// </summary>
            private static void ReversePermissionsLogic(ESpace eSpace)
            {
                // All roles are collected once, before any permission changes, so every node is
                // compared against the same full list.
                AbstractRole [] allRolesInteration = eSpace.GetAllChildrenOfType<AbstractRole>().ToArray();

                foreach (INodeWithPermissions permissionsNode in eSpace.GetAllChildrenOfType<INodeWithPermissions>())
                {
                    // The roles are copied before the permissions are deleted; read afterwards,
                    // Permissions would no longer list them.
                    AbstractRole [] rolesForThePermission = permissionsNode.Permissions.Select(perm => perm.Role).ToArray();

                    //before the revert (we know this), all existent permission from a role to a thing, means that the user
                    //with the role, does not have access, we delete those and add the permissions only to the ones that have access

                    permissionsNode.Permissions.ToArray().Apply(perm => perm.Delete());

                    foreach (AbstractRole role in allRolesInteration)
                    {
                        // Roles are matched with ==, against the roles recorded for this node
                        // only.
                        if (!rolesForThePermission.Any(r => r == role))
                        {
                            permissionsNode.AddPermissionIfNeeded(role);
                        }
                    }
                }
            }
            #endregion
        }
    }
}
