/*
 * Builds or refreshes a module's system reference: nine entities, fifteen server and twelve client
 * actions, plus their attributes and parameters. Create runs one block per element; each finds the
 * element in its parent's collection, constructs it only when missing and allowed, then rewrites
 * its fixed settings. Entities, actions and parameters are matched by original key, entity
 * attributes by name. New actions need a loading or registered module and a runtime or client-kind
 * check, new parameters need their action and the same module test, and new attributes need a
 * visible entity. Client actions match the mapping tables declared alongside.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using System.Linq;

namespace ServiceStudio.Model.Signatures
{
    /// <summary>
    /// Builds or refreshes a module's reference to the built-in system module. Every element is
    /// looked up by its fixed key first and created only if missing, so running this again on an
    /// existing module updates the element in place and adds no duplicates.
    /// </summary>
    public static partial class ReferencesV12
    {
        /// <summary>
        /// Runs on both new and loaded modules. Each block reapplies the fixed name, key, type and
        /// description, so a changed platform definition reaches stored references. The only
        /// exceptions are entity names and Hidden, which are left alone on entities that already
        /// exist.
        /// </summary>
        public static void Create(ESpace eSpace)
        {
            // System Reference
            Reference reference = eSpace.References.FirstOrDefault(reference => reference.Key == FixedKeys.ServiceCenterReference || reference.ReferenceKey == Constants.ServiceCenterESpaceKey);
            // The system reference is matched by its own fixed key or by the target module key.
            // This way a reference stored under either identity is reused rather than added a
            // second time.
            if (reference == null)
                reference = new Reference(eSpace, FixedKeys.ServiceCenterReference, "(System)");
            // Create needs a non-null eSpace, because the lookup above already reads
            // eSpace.References. From here the local holds either the first reference the lookup
            // matched or a newly built one. Either way each guarded assignment in this group runs,
            // so the description, target key, kind, jQuery version and both segmentation types are
            // rewritten on every call. If two stored references both match, only the first one in
            // the collection's order is refreshed.
            if (reference != null)
                reference.Description = "System Objects";
            // Writing the target module key here also matters for a reference that was found only
            // by its own fixed key. After this line it satisfies both halves of the lookup
            // condition, so the next run matches it either way.
            if (reference != null)
                reference.ReferenceKey = Constants.ServiceCenterESpaceKey;
            // ReferenceKind is forced to Dynamic on each call, so a stored reference that carries
            // another kind is overwritten.
            if (reference != null)
                reference.ReferenceKind = ReferenceKind.Dynamic;
            // The value is whatever JQueryVersion.Current holds when Create runs. A module
            // refreshed after that value changes therefore takes the newer one, and the stored
            // value is replaced.
            if (reference != null)
                reference.JQueryVersion = JQueryVersion.Current;
            // ReferenceType and EspaceType receive the same segmentation kind. They are two
            // separate assignments, and nothing in this method derives one from the other, so a
            // change to one must be made to both lines on purpose.
            if (reference != null)
                reference.ReferenceType = SegmentationKind.BridaNia;
            // The entity lookups that follow search reference.ReferenceEntities, so they only see
            // entities of the reference chosen above. Entities held under any other reference of
            // the module are never matched or touched here.
            if (reference != null)
                reference.EspaceType = SegmentationKind.BridaNia;

            // User Entity
            ReferenceEntity referenceEntity = reference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.User);
            // This flag separates a freshly built entity from one already stored in the module.
            // Name and Hidden are set only on fresh entities, so a user's rename or visibility
            // choice survives a refresh.
            bool isEntityNewlyCreated = false;
            // Example: on the first run against a module with no User entity, the lookup returns
            // null, this branch builds the entity and the flag turns true. On the second run the
            // lookup finds that entity by FixedKeys.User, the branch is skipped and the flag stays
            // false.
            if (referenceEntity == null)
            {
                // Later steps test this flag instead of repeating the lookup. Once the constructor
                // below has run the entity exists, so a second lookup could no longer tell a new
                // entity from a stored one.
                isEntityNewlyCreated = true;
                // The lookup goes by the fixed original key, not by name. A renamed User entity is
                // therefore still found and not created again.
                referenceEntity = new ReferenceEntity(reference, "User", FixedKeys.User, "User", false, false);
            }
            // The name is applied only on creation, for the same reason as the flag above.
            if (referenceEntity != null && isEntityNewlyCreated)
                referenceEntity.SetName("User");
            // Of the nine entities built here, only User is given a multitenancy setting. The
            // others keep whatever IsMultitenant value they already carry.
            if (referenceEntity != null)
                referenceEntity.IsMultitenant = BooleanWithInheritance.Yes;
            // OriginalName is rewritten on every run even though SetName above only runs on
            // creation. On a renamed stored entity, the displayed name and the original name can
            // therefore differ, and that difference is kept.
            if (referenceEntity != null)
                referenceEntity.OriginalName = "User";
            // For a found entity this writes back the key the lookup just matched, so nothing
            // changes. For a new entity it repeats the key passed to the constructor, so the key
            // ends as FixedKeys.User in both cases.
            if (referenceEntity != null)
                referenceEntity.OriginalKey = FixedKeys.User;
            // The description is overwritten on every call, so text edited on a stored User entity
            // is replaced by this one at the next refresh.
            if (referenceEntity != null)
                referenceEntity.Description = "The end user of the applications. Shared between modules with the same user provider.";
            // ExposeProcessEvents is forced off on every run, unlike the name and Hidden, which
            // are written only when the entity is new.
            if (referenceEntity != null)
                referenceEntity.ExposeProcessEvents = false;
            // ExposeReadOnly is turned on on every run, so switching it off on a stored User
            // entity does not survive a refresh. Activity, Group, Process and Module get the same
            // setting further down, while Tenant, Role, Email and RuntimeType do not.
            if (referenceEntity != null)
                referenceEntity.ExposeReadOnly = true;
            // Only a new User entity starts hidden, and only in library modules. An existing
            // entity keeps whatever visibility it already has.
            if (isEntityNewlyCreated)
                referenceEntity.Hidden = eSpace.IsLibraryEspace;
            // UpdateBehavior is set only on User in this method, and it is reapplied on every run.
            // The other eight entities keep whatever update behaviour they already have.
            if (referenceEntity != null)
                referenceEntity.UpdateBehavior = UpdateEntityBehaviorType.OnlyStaticAndExternal;

            // User Entity attributes
            ReferenceEntityAttribute referenceAttribute = referenceEntity.Attributes.FirstOrDefault(attr => attr.Name == "Id");
            // Attributes are not created on a hidden entity. In that case every setter below is
            // skipped, and the entity's role properties are assigned null.
            if (referenceAttribute == null && !referenceEntity.Hidden)
                referenceAttribute = new ReferenceEntityAttribute(referenceEntity, "Id", FixedKeys.User_Id);
            // The lookup matched the name Id, so SetName leaves a found attribute's name unchanged
            // and only matters for a new one. When the entity is hidden but an Id attribute
            // already exists, the lookup still returns it and each null-guarded setter below still
            // runs; only creation and the key stamp are skipped. Because the match is by name, an
            // Id attribute renamed elsewhere is not found, and a new one is built while the entity
            // is visible.
            if (referenceAttribute != null)
                referenceAttribute.SetName("Id");
            // Lengths are passed as text. Id gets 100 characters, Name 256, Username and Email
            // 250, Phone 20 and ExternalId 36; IsActive gets no length at all.
            if (referenceAttribute != null)
                referenceAttribute.SetLength("100");
            // Among the User attributes, only Id and IsActive are forced mandatory. The other five
            // leave IsMandatory as it already is on a stored attribute.
            if (referenceAttribute != null)
                referenceAttribute.IsMandatory = true;
            // The cast goes through object so the compiler accepts the conversion from the
            // resolved signature to AbstractDatabaseType. At run time it throws
            // InvalidCastException if Resolve returns something that is not an
            // AbstractDatabaseType. The same pattern types every entity attribute in this method:
            // Text for Id, Name, Username and ExternalId, Boolean for IsActive, Email for Email
            // and PhoneNumber for Phone.
            if (referenceAttribute != null)
                referenceAttribute.Type = (AbstractDatabaseType)(object)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            // AutoNumber.No is reapplied on every run, so the text identifier is never switched to
            // auto-numbering by a stored setting surviving a refresh. RuntimeType's Id gets the
            // same value further down.
            if (referenceAttribute != null)
                referenceAttribute.IsAutoNumber = AutoNumber.No;
            // The label is the caption, separate from the name. For Id the two are equal, while
            // IsActive and ExternalId get captions that differ from their names: Is Active and
            // External.
            if (referenceAttribute != null)
                referenceAttribute.Label = "Id";
            // The fixed key is stamped only while the entity is visible. An attribute found by
            // name on a hidden entity keeps the key it already has.
            if (referenceAttribute != null && !referenceEntity.Hidden)
                referenceAttribute.OriginalKey = FixedKeys.User_Id;
            // The description is written even on a found attribute of a hidden entity, because
            // this setter only checks for null.
            if (referenceAttribute != null)
                referenceAttribute.Description = "Unique identifier of the user.";
            // Runs even when the attribute is null, so on a hidden entity with no Id attribute the
            // identifier is cleared. Keep this after the attribute setup so the identifier points
            // at the configured attribute.
            referenceEntity.Identifier = referenceAttribute;

            // The same local is reused for each attribute. Reassigning it drops nothing, because
            // the Id attribute is already held by referenceEntity.Identifier.
            referenceAttribute = referenceEntity.Attributes.FirstOrDefault(attr => attr.Name == "Name");
            // Example: a library module on its first run. User was just created with Hidden set to
            // true, so this test fails and no Name attribute is built. The setters below are then
            // skipped and Label ends up null.
            if (referenceAttribute == null && !referenceEntity.Hidden)
                referenceAttribute = new ReferenceEntityAttribute(referenceEntity, "Name", FixedKeys.User_Name);
            if (referenceAttribute != null)
                referenceAttribute.SetName("Name");
            // Name gets 256 characters, while Username and Email get 250. Each length is set on
            // its own, so changing one does not change the others.
            if (referenceAttribute != null)
                referenceAttribute.SetLength("256");
            // The type is resolved against this module on every call, so an existing Name
            // attribute is retyped to whatever Text resolves to in eSpace.
            if (referenceAttribute != null)
                referenceAttribute.Type = (AbstractDatabaseType)(object)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            if (referenceAttribute != null)
                referenceAttribute.Label = "Name";
            // On a hidden entity with a found Name attribute, this skip keeps the key the
            // attribute already has. Its name, length, type, label and description are still
            // refreshed.
            if (referenceAttribute != null && !referenceEntity.Hidden)
                referenceAttribute.OriginalKey = FixedKeys.User_Name;
            if (referenceAttribute != null)
                referenceAttribute.Description = "Full name of the user.";
            // Name serves as the entity's label attribute. It is subject to the same null case as
            // the identifier.
            referenceEntity.Label = referenceAttribute;

            // Username takes no role on the entity. Unlike Id, Name and IsActive, it is not
            // assigned to an entity property after its setup.
            referenceAttribute = referenceEntity.Attributes.FirstOrDefault(attr => attr.Name == "Username");
            // The constructor receives FixedKeys.User_Username. On a visible entity, the stamp
            // further down writes the same key again.
            if (referenceAttribute == null && !referenceEntity.Hidden)
                referenceAttribute = new ReferenceEntityAttribute(referenceEntity, "Username", FixedKeys.User_Username);
            if (referenceAttribute != null)
                referenceAttribute.SetName("Username");
            // Username gets 250 characters, the same length Email receives below.
            if (referenceAttribute != null)
                referenceAttribute.SetLength("250");
            if (referenceAttribute != null)
                referenceAttribute.Type = (AbstractDatabaseType)(object)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            if (referenceAttribute != null)
                referenceAttribute.Label = "Username";
            // Username ends its block without a mandatory flag, so it keeps whatever IsMandatory
            // value a stored attribute has.
            if (referenceAttribute != null && !referenceEntity.Hidden)
                referenceAttribute.OriginalKey = FixedKeys.User_Username;
            if (referenceAttribute != null)
                referenceAttribute.Description = "Login name of the user.";

            // IsActive is the only User attribute here with a Boolean type and a default value. It
            // also has no length.
            referenceAttribute = referenceEntity.Attributes.FirstOrDefault(attr => attr.Name == "IsActive");
            if (referenceAttribute == null && !referenceEntity.Hidden)
                referenceAttribute = new ReferenceEntityAttribute(referenceEntity, "IsActive", FixedKeys.User_Is_Active);
            // As with the other attributes, SetName rewrites the name the lookup matched. It only
            // changes anything on an attribute created in this call.
            if (referenceAttribute != null)
                referenceAttribute.SetName("IsActive");
            if (referenceAttribute != null)
                referenceAttribute.IsMandatory = true;
            // The default is given as the text True and reapplied on every run, replacing any
            // other default stored on the attribute.
            if (referenceAttribute != null)
                referenceAttribute.SetDefaultValue("True");
            // TypeKind.Boolean is the same kind used further down for the Condition parameters and
            // for the Result outputs of the list actions.
            if (referenceAttribute != null)
                referenceAttribute.Type = (AbstractDatabaseType)(object)ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            // The caption Is Active has a space that the attribute name does not.
            if (referenceAttribute != null)
                referenceAttribute.Label = "Is Active";
            if (referenceAttribute != null && !referenceEntity.Hidden)
                referenceAttribute.OriginalKey = FixedKeys.User_Is_Active;
            if (referenceAttribute != null)
                referenceAttribute.Description = "Indicates if the user is still active.";
            // IsActive is both an attribute and the entity's active-flag role. Its default of True
            // makes new users active unless a value is given.
            referenceEntity.IsActive = referenceAttribute;

            // Email is the fifth User attribute. Like Username it takes no entity role, so nothing
            // is assigned to the entity after its setup.
            referenceAttribute = referenceEntity.Attributes.FirstOrDefault(attr => attr.Name == "Email");
            // The attribute is named Email and keyed FixedKeys.User_Email. It is separate from the
            // Email entity built later under FixedKeys.SentEmail.
            if (referenceAttribute == null && !referenceEntity.Hidden)
                referenceAttribute = new ReferenceEntityAttribute(referenceEntity, "Email", FixedKeys.User_Email);
            if (referenceAttribute != null)
                referenceAttribute.SetName("Email");
            // Email gets 250 characters, the same as Username.
            if (referenceAttribute != null)
                referenceAttribute.SetLength("250");
            // The type comes from TypeKind.Email rather than Text, so this attribute carries the
            // email type while keeping its text length of 250.
            if (referenceAttribute != null)
                referenceAttribute.Type = (AbstractDatabaseType)(object)ConstantTypeSignature.Resolve(TypeKind.Email, eSpace);
            if (referenceAttribute != null)
                referenceAttribute.Label = "Email";
            // The stamp is skipped on a hidden entity, as for every User attribute. A found Email
            // attribute then keeps its current key.
            if (referenceAttribute != null && !referenceEntity.Hidden)
                referenceAttribute.OriginalKey = FixedKeys.User_Email;
            if (referenceAttribute != null)
                referenceAttribute.Description = "Email address of the user.";

            // The attribute is named Phone but keyed to the mobile phone key. Keep the name and
            // key pairing as it stands, because lookups use the name and the stamp uses the key.
            referenceAttribute = referenceEntity.Attributes.FirstOrDefault(attr => attr.Name == "Phone");
            // A later run finds this attribute again by the name Phone. The key passed here,
            // FixedKeys.User_MobilePhone, plays no part in that reuse.
            if (referenceAttribute == null && !referenceEntity.Hidden)
                referenceAttribute = new ReferenceEntityAttribute(referenceEntity, "Phone", FixedKeys.User_MobilePhone);
            if (referenceAttribute != null)
                referenceAttribute.SetName("Phone");
            // Phone gets 20 characters, the shortest length among the User attributes.
            if (referenceAttribute != null)
                referenceAttribute.SetLength("20");
            // Phone uses TypeKind.PhoneNumber rather than Text, so it is the only User attribute
            // typed as a phone number.
            if (referenceAttribute != null)
                referenceAttribute.Type = (AbstractDatabaseType)(object)ConstantTypeSignature.Resolve(TypeKind.PhoneNumber, eSpace);
            if (referenceAttribute != null)
                referenceAttribute.Label = "Phone";
            // The mobile phone key is stamped only while User is visible, the same rule as the
            // other attributes.
            if (referenceAttribute != null && !referenceEntity.Hidden)
                referenceAttribute.OriginalKey = FixedKeys.User_MobilePhone;
            if (referenceAttribute != null)
                referenceAttribute.Description = "Phone number of the user.";

            // ExternalId is the last User attribute. After it, the referenceEntity local is reused
            // for Tenant, so nothing later in the method touches User.
            referenceAttribute = referenceEntity.Attributes.FirstOrDefault(attr => attr.Name == "ExternalId");
            // The 36-character length of ExternalId fits a textual identifier from another system.
            if (referenceAttribute == null && !referenceEntity.Hidden)
                referenceAttribute = new ReferenceEntityAttribute(referenceEntity, "ExternalId", FixedKeys.User_External_Id);
            // SetName rewrites ExternalId on a found attribute, which the name lookup has already
            // matched.
            if (referenceAttribute != null)
                referenceAttribute.SetName("ExternalId");
            if (referenceAttribute != null)
                referenceAttribute.SetLength("36");
            // ExternalId is typed as Text, like Id, Name and Username.
            if (referenceAttribute != null)
                referenceAttribute.Type = (AbstractDatabaseType)(object)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            // The caption is External, shorter than the attribute name ExternalId.
            if (referenceAttribute != null)
                referenceAttribute.Label = "External";
            // The key written here is FixedKeys.User_External_Id, the same one passed to the
            // constructor above.
            if (referenceAttribute != null && !referenceEntity.Hidden)
                referenceAttribute.OriginalKey = FixedKeys.User_External_Id;
            // ExternalId takes no entity role. Its block ends with the description, and no entity
            // property points at it.
            if (referenceAttribute != null)
                referenceAttribute.Description = "The user identifier in an external system to the BridaNia Platform.";

            // Tenant Entity
            referenceEntity = reference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Tenant);
            // The flag must be reset before each entity block, otherwise the previous entity's
            // state would leak into this one.
            isEntityNewlyCreated = false;
            // Tenant reuses the entity local and the flag from the User block. Its lookup again
            // goes by original key, here FixedKeys.Tenant.
            if (referenceEntity == null)
            {
                // The flag set here is read only by the SetName and Hidden steps of the Tenant
                // block, since the next block resets it.
                isEntityNewlyCreated = true;
                // All nine entities are built with the same argument pattern: parent reference,
                // name, fixed key, original name, then two false arguments.
                referenceEntity = new ReferenceEntity(reference, "Tenant", FixedKeys.Tenant, "Tenant", false, false);
            }
            // A found Tenant keeps its current name, even if it was renamed; only a Tenant built
            // in this call is named here.
            if (referenceEntity != null && isEntityNewlyCreated)
                referenceEntity.SetName("Tenant");
            // OriginalName is rewritten on every run, even on a renamed Tenant, so it always reads
            // Tenant after this line.
            if (referenceEntity != null)
                referenceEntity.OriginalName = "Tenant";
            // Rewriting the key the lookup matched keeps a found Tenant unchanged and confirms
            // FixedKeys.Tenant on a new one.
            if (referenceEntity != null)
                referenceEntity.OriginalKey = FixedKeys.Tenant;
            // Tenant gets no ExposeReadOnly, ExposeProcessEvents or multitenancy setting. Its
            // block only refreshes the name, key and description, then hides a new entity.
            if (referenceEntity != null)
                referenceEntity.Description = "[Internal] Disjoint set of users, processes, and application data. Tenants are shared across modules with the same user provider (defined in Service Studio). Used to segment data, users, and processes in a multi-tenant scenario.";
            // Tenant is hidden only when first created. Unlike User, this does not depend on the
            // module being a library.
            if (isEntityNewlyCreated)
                referenceEntity.Hidden = true;

            // Activity Entity
            referenceEntity = reference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Activity);
            // Example: if Tenant was just created, the flag is true. Without this reset, an
            // Activity that already exists would be renamed and hidden as if it were new.
            isEntityNewlyCreated = false;
            // Activity is searched by FixedKeys.Activity in the same reference's entities.
            if (referenceEntity == null)
            {
                isEntityNewlyCreated = true;
                // Activity's name and original name are both Activity, the same as its key's name.
                referenceEntity = new ReferenceEntity(reference, "Activity", FixedKeys.Activity, "Activity", false, false);
            }
            // The name is written only on creation, so a user rename of Activity survives later
            // runs.
            if (referenceEntity != null && isEntityNewlyCreated)
                referenceEntity.SetName("Activity");
            if (referenceEntity != null)
                referenceEntity.OriginalName = "Activity";
            if (referenceEntity != null)
                referenceEntity.OriginalKey = FixedKeys.Activity;
            // The description is rewritten on every run, as for every entity here.
            if (referenceEntity != null)
                referenceEntity.Description = "Process activity instance.";
            // ExposeReadOnly is forced on for Activity on every run, as it is for User, Group,
            // Process and Module.
            if (referenceEntity != null)
                referenceEntity.ExposeReadOnly = true;
            // Every entity after User is hidden on creation whatever the module kind. A user can
            // unhide Activity, and later runs keep that choice.
            if (isEntityNewlyCreated)
                referenceEntity.Hidden = true;

            // Role Entity
            referenceEntity = reference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Role);
            // Role starts with the flag cleared, so its Hidden and name steps depend only on
            // whether Role itself was just built.
            isEntityNewlyCreated = false;
            // Role is found by FixedKeys.Role, so a renamed Role is still matched and refreshed.
            if (referenceEntity == null)
            {
                isEntityNewlyCreated = true;
                // Role is built with name and original name Role.
                referenceEntity = new ReferenceEntity(reference, "Role", FixedKeys.Role, "Role", false, false);
            }
            // Only a new Role is named; a stored one keeps its current name.
            if (referenceEntity != null && isEntityNewlyCreated)
                referenceEntity.SetName("Role");
            if (referenceEntity != null)
                referenceEntity.OriginalName = "Role";
            if (referenceEntity != null)
                referenceEntity.OriginalKey = FixedKeys.Role;
            // The description is rewritten on every run.
            if (referenceEntity != null)
                referenceEntity.Description = "Module specific roles as defined in Service Studio. Only active roles are retained.";
            // Role shares the forced ExposeProcessEvents off with User, but gets no ExposeReadOnly
            // setting.
            if (referenceEntity != null)
                referenceEntity.ExposeProcessEvents = false;
            // A Role created in any module starts hidden. An existing one keeps its visibility.
            if (isEntityNewlyCreated)
                referenceEntity.Hidden = true;

            // SentEmail Entity
            referenceEntity = reference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.SentEmail);
            // The flag is cleared before the Email entity's lookup, for the same reason as in each
            // earlier block.
            isEntityNewlyCreated = false;
            // The Email entity is searched by FixedKeys.SentEmail, so its lookup does not depend
            // on its name.
            if (referenceEntity == null)
            {
                isEntityNewlyCreated = true;
                // This entity is keyed as SentEmail but named Email. It is a different element
                // from the User Email attribute above.
                referenceEntity = new ReferenceEntity(reference, "Email", FixedKeys.SentEmail, "Email", false, false);
            }
            // Only a newly built Email entity is named; a stored one keeps its current name.
            if (referenceEntity != null && isEntityNewlyCreated)
                referenceEntity.SetName("Email");
            // OriginalName is Email on every run, even though the key is SentEmail.
            if (referenceEntity != null)
                referenceEntity.OriginalName = "Email";
            // FixedKeys.SentEmail is written back, matching the key the lookup used.
            if (referenceEntity != null)
                referenceEntity.OriginalKey = FixedKeys.SentEmail;
            // The description is rewritten on every run.
            if (referenceEntity != null)
                referenceEntity.Description = "[Internal] Emails pending and sent by the platform.";
            // Email is hidden on creation in any module. It gets no expose settings in this block.
            if (isEntityNewlyCreated)
                referenceEntity.Hidden = true;

            // Group Entity
            referenceEntity = reference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Group);
            // Group is found by FixedKeys.Group.
            isEntityNewlyCreated = false;
            if (referenceEntity == null)
            {
                isEntityNewlyCreated = true;
                // Group is built with name and original name Group.
                referenceEntity = new ReferenceEntity(reference, "Group", FixedKeys.Group, "Group", false, false);
            }
            // Only a new Group is named; a renamed stored one keeps its name.
            if (referenceEntity != null && isEntityNewlyCreated)
                referenceEntity.SetName("Group");
            if (referenceEntity != null)
                referenceEntity.OriginalName = "Group";
            if (referenceEntity != null)
                referenceEntity.OriginalKey = FixedKeys.Group;
            // The description is rewritten on every run.
            if (referenceEntity != null)
                referenceEntity.Description = "Set of users managed in runtime.";
            // ExposeReadOnly is forced on for Group on every run.
            if (referenceEntity != null)
                referenceEntity.ExposeReadOnly = true;
            // A new Group starts hidden in any module.
            if (isEntityNewlyCreated)
                referenceEntity.Hidden = true;

            // Process Entity
            referenceEntity = reference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Process);
            // Process is found by FixedKeys.Process.
            isEntityNewlyCreated = false;
            if (referenceEntity == null)
            {
                isEntityNewlyCreated = true;
                // Process is built with name and original name Process.
                referenceEntity = new ReferenceEntity(reference, "Process", FixedKeys.Process, "Process", false, false);
            }
            // Only a new Process is named.
            if (referenceEntity != null && isEntityNewlyCreated)
                referenceEntity.SetName("Process");
            if (referenceEntity != null)
                referenceEntity.OriginalName = "Process";
            if (referenceEntity != null)
                referenceEntity.OriginalKey = FixedKeys.Process;
            // The description is rewritten on every run.
            if (referenceEntity != null)
                referenceEntity.Description = "Process instances.";
            // ExposeReadOnly is forced on for Process on every run.
            if (referenceEntity != null)
                referenceEntity.ExposeReadOnly = true;
            // A new Process starts hidden in any module.
            if (isEntityNewlyCreated)
                referenceEntity.Hidden = true;

            // Module Entity
            referenceEntity = reference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Espace);
            // The Module entity is found by FixedKeys.Espace. Its name and its key's name differ,
            // so only the key ties a stored entity to this block.
            isEntityNewlyCreated = false;
            if (referenceEntity == null)
            {
                isEntityNewlyCreated = true;
                // The entity is named Module but keyed FixedKeys.Espace.
                referenceEntity = new ReferenceEntity(reference, "Module", FixedKeys.Espace, "Module", false, false);
            }
            // Only a Module entity built in this call is named.
            if (referenceEntity != null && isEntityNewlyCreated)
                referenceEntity.SetName("Module");
            // OriginalName is Module on every run.
            if (referenceEntity != null)
                referenceEntity.OriginalName = "Module";
            // The key written back is FixedKeys.Espace, the key the lookup used.
            if (referenceEntity != null)
                referenceEntity.OriginalKey = FixedKeys.Espace;
            // The description is rewritten on every run.
            if (referenceEntity != null)
                referenceEntity.Description = "Modules defined in Service Studio. Only active modules are retained.";
            // ExposeReadOnly is forced on for Module on every run.
            if (referenceEntity != null)
                referenceEntity.ExposeReadOnly = true;
            // A new Module entity starts hidden in any module.
            if (isEntityNewlyCreated)
                referenceEntity.Hidden = true;

            // RuntimeType Entity
            referenceEntity = reference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.RuntimeKind);
            // RuntimeType is found by FixedKeys.RuntimeKind. Like Module, its entity name and key
            // name differ.
            isEntityNewlyCreated = false;
            if (referenceEntity == null)
            {
                isEntityNewlyCreated = true;
                // The entity is named RuntimeType but keyed FixedKeys.RuntimeKind.
                referenceEntity = new ReferenceEntity(reference, "RuntimeType", FixedKeys.RuntimeKind, "RuntimeType", false, false);
            }
            // Only a RuntimeType built in this call is named.
            if (referenceEntity != null && isEntityNewlyCreated)
                referenceEntity.SetName("RuntimeType");
            // OriginalName is RuntimeType on every run.
            if (referenceEntity != null)
                referenceEntity.OriginalName = "RuntimeType";
            // The key written back is FixedKeys.RuntimeKind.
            if (referenceEntity != null)
                referenceEntity.OriginalKey = FixedKeys.RuntimeKind;
            // The description is rewritten on every run.
            if (referenceEntity != null)
                referenceEntity.Description = "Module and application type.";
            // On creation this hides the entity, and that stops its Id attribute from being built
            // further down in the same run.
            if (isEntityNewlyCreated)
                referenceEntity.Hidden = true;
            // RuntimeType is marked static on every run, not only on creation.
            if (referenceEntity != null)
                referenceEntity.IsStaticEntity = true;

            // RuntimeType Entity attributes
            referenceAttribute = referenceEntity.Attributes.FirstOrDefault(attr => attr.Name == "Id");
            // Example: on the first run RuntimeType was just created and hidden, so this test
            // fails and no Id attribute exists; the setters are skipped and Identifier is set to
            // null. On a later run after a user has unhidden RuntimeType, the lookup still fails
            // but this creation runs, and Identifier gets the new attribute.
            if (referenceAttribute == null && !referenceEntity.Hidden)
                referenceAttribute = new ReferenceEntityAttribute(referenceEntity, "Id", FixedKeys.RuntimeKind_Id);
            // SetName rewrites the name Id, which the lookup has already matched.
            if (referenceAttribute != null)
                referenceAttribute.SetName("Id");
            // This Id is forced mandatory, but unlike the User Id it gets no length from this
            // method.
            if (referenceAttribute != null)
                referenceAttribute.IsMandatory = true;
            // The Id is typed as Text, with the same cast through object used for the User
            // attributes.
            if (referenceAttribute != null)
                referenceAttribute.Type = (AbstractDatabaseType)(object)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            // AutoNumber.No is reapplied on every run, as for the User Id.
            if (referenceAttribute != null)
                referenceAttribute.IsAutoNumber = AutoNumber.No;
            // The caption Id matches the name.
            if (referenceAttribute != null)
                referenceAttribute.Label = "Id";
            // The key is stamped only while RuntimeType is visible; a found Id on a hidden entity
            // keeps its current key.
            if (referenceAttribute != null && !referenceEntity.Hidden)
                referenceAttribute.OriginalKey = FixedKeys.RuntimeKind_Id;
            // Protect stops deletion of rows that other records still point at through this
            // identifier.
            if (referenceAttribute != null)
                referenceAttribute.DeleteRule = DeleteRule.Protect;
            // As for User, this can assign null when the entity is hidden and has no Id attribute
            // yet.
            referenceEntity.Identifier = referenceAttribute;

            // Database Actions
            // AbortTransaction Action
            ReferenceAction referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.AbortTransaction);
            // Server actions are searched by original key in reference.ReferenceActions.
            // AbortTransaction is the first of fifteen server action blocks built this way.
            if (referenceAction == null)
            {
                // Actions are created only while the module is loading or is registered. An
                // unregistered module that is not loading gets no new actions, but existing ones
                // are still refreshed below.
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // On the new runtime, actions listed as unavailable there are not created. On
                    // other runtimes they always are.
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.AbortTransaction))
                    {
                        // Example: a registered module that is not loading, on the new runtime,
                        // where the unavailable list contains AbortTransaction. The first test
                        // passes and the second fails, so the action stays null and every setter
                        // below is skipped.
                        referenceAction = new ReferenceAction(reference, "AbortTransaction", FixedKeys.AbortTransaction);
                    }
                }
            }

            // Every setter checks for null because creation may have been skipped by the gates
            // above.
            if (referenceAction != null)
                referenceAction.SetName("AbortTransaction");
            // For actions, SetName above runs on found elements too. A renamed action is therefore
            // renamed back on each run, unlike entities, whose names are only written on creation.
            if (referenceAction != null)
                referenceAction.OriginalName = "AbortTransaction";
            // Rewriting the key the lookup matched leaves a found action unchanged and confirms it
            // on a new one.
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.AbortTransaction;
            // AbortTransaction has no parameters and no image, so its block ends with the
            // description.
            if (referenceAction != null)
                referenceAction.Description = "Issues a database ROLLBACK command that undoes all changes performed on the database since the last commit.";

            // LogMessage Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.LogMessage);
            // LogMessage is the only server action in the mapping tables that is not a list
            // action.
            if (referenceAction == null)
            {
                // Example: an unregistered module that is not loading fails this test, so no
                // LogMessage is created. An existing LogMessage is still refreshed by the setters
                // below.
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // When the module is not on the new runtime, the first operand is true and the
                    // unavailable list is not consulted.
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.LogMessage))
                    {
                        // The new action is attached to the reference with the name LogMessage and
                        // FixedKeys.LogMessage.
                        referenceAction = new ReferenceAction(reference, "LogMessage", FixedKeys.LogMessage);
                    }
                }
            }

            // From here the action may still be null. Each setter checks for it, and the parameter
            // lookups below use the conditional operator for the same reason.
            if (referenceAction != null)
                referenceAction.SetName("LogMessage");
            // OriginalName is rewritten on every run.
            if (referenceAction != null)
                referenceAction.OriginalName = "LogMessage";
            // The key written back is FixedKeys.LogMessage, the key the lookup used.
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.LogMessage;
            // LogMessage gets no image, unlike the list actions further down.
            if (referenceAction != null)
                referenceAction.Description = "Registers information that can be presented in Service Center in the module general log.";

            // LogMessage Action parameters
            ReferenceGenericInputParameter actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.LogMessage_Message);
            // The parameter is looked up in the action's InputParameters by its own key,
            // FixedKeys.LogMessage_Message, so a renamed Message parameter is still found.
            if (actionAttribute == null && referenceAction != null)
            {
                // Parameters use the same loading and registration gate as actions, but no runtime
                // availability check. They only exist under an action that passed that check.
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The new parameter is attached to the action passed as its first argument.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Message", FixedKeys.LogMessage_Message);
                }
            }

            // The key is re-stamped on existing parameters too, so a parameter keeps its fixed
            // identity after a refresh.
            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.LogMessage_Message;
            // SetName runs on found parameters too, so a renamed Message parameter gets its name
            // back on each run.
            if (actionAttribute != null)
                actionAttribute.SetName("Message");
            // IsMandatory is forced on for Message on every run.
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // Parameter types are assigned straight from Resolve, without the cast through object
            // that entity attributes need.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            // The description is rewritten on every run.
            if (actionAttribute != null)
                actionAttribute.Description = "The message to add to the module general log.";

            // The same local is reused for the second input. Its lookup key is
            // FixedKeys.LogMessage_ModuleName.
            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.LogMessage_ModuleName);
            // If LogMessage was not created above, referenceAction is null, the lookup yields null
            // and this branch is skipped, so ModuleName stays absent as well.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // ModuleName is created under the same action as Message.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "ModuleName", FixedKeys.LogMessage_ModuleName);
                }
            }

            // The key written back is FixedKeys.LogMessage_ModuleName.
            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.LogMessage_ModuleName;
            // Index sets the parameter order: 0 for the first input, counting up. The first
            // parameter of each action keeps the default index.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            // ModuleName is renamed back on every run, like Message.
            if (actionAttribute != null)
                actionAttribute.SetName("ModuleName");
            // IsMandatory is forced on on every run.
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // Both LogMessage inputs are mandatory Text.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            // The description is rewritten on every run.
            if (actionAttribute != null)
                actionAttribute.Description = "The name of the module to be associated with the log message.";

            // CommitTransaction Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.CommitTransaction);
            // CommitTransaction goes through the same two creation gates as AbortTransaction. Like
            // it, it has no parameters, no image and no entry in the mapping tables.
            if (referenceAction == null)
            {
                // A module that is loading passes this gate even when it is unregistered.
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.CommitTransaction))
                    {
                        // The action is built under the reference with
                        // FixedKeys.CommitTransaction.
                        referenceAction = new ReferenceAction(reference, "CommitTransaction", FixedKeys.CommitTransaction);
                    }
                }
            }

            // A renamed CommitTransaction is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("CommitTransaction");
            if (referenceAction != null)
                referenceAction.OriginalName = "CommitTransaction";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.CommitTransaction;
            // The description is rewritten on every run; it is the last step of this block.
            if (referenceAction != null)
                referenceAction.Description = "Issues a database COMMIT command that makes effective all changes done on the database since the last commit.";

            // List Actions
            // ListAppend Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListAppend);
            // From ListAppend on, the list action blocks add an icon and type their list and
            // element parameters with generic signatures instead of fixed type kinds.
            if (referenceAction == null)
            {
                // The same module gate applies here as to every server action.
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The runtime check uses FixedKeys.ListAppend, so only this action's entry in
                    // the unavailable list matters here.
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListAppend))
                    {
                        // The action is built with the name ListAppend and FixedKeys.ListAppend.
                        referenceAction = new ReferenceAction(reference, "ListAppend", FixedKeys.ListAppend);
                    }
                }
            }

            // A renamed ListAppend is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListAppend");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListAppend";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListAppend;
            // The description is rewritten on every run.
            if (referenceAction != null)
                referenceAction.Description = "Adds an element to the end of a list.";
            // The icon is the embedded resource named by this path and is reloaded on every run.
            // The server list actions use Images/ListX.ico, while their client twins use
            // Images/ClientListX.ico.
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAppend.ico");

            // ListAppend Action parameters

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAppend_RecordList);
            // When ListAppend was not created, actionAttribute is null and referenceAction is
            // null, so this branch is skipped.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The parameter is named List but keyed ListAppend_RecordList. The lookup uses
                    // the key, so the name plays no part in reuse.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "List", FixedKeys.ListAppend_RecordList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListAppend_RecordList;
            // A renamed List parameter is renamed back on each run.
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // List is typed with the GenericRecordList signature, and Element below with
            // GenericRecord.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list to add the element to.";

            // The second input is found by FixedKeys.ListAppend_Record.
            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAppend_Record);
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The parameter is named Element, keyed ListAppend_Record.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Element", FixedKeys.ListAppend_Record);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListAppend_Record;
            // Index 1 puts Element after List, which keeps the default index.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Element");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // Element resolves to the GenericRecord signature.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The element to be added to the end of the list.";

            // ListAppendAll Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListAppendAll);
            // ListAppendAll follows the same pattern, with two list inputs and no output.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListAppendAll))
                    {
                        // The action is built with FixedKeys.ListAppendAll.
                        referenceAction = new ReferenceAction(reference, "ListAppendAll", FixedKeys.ListAppendAll);
                    }
                }
            }

            // A renamed ListAppendAll is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListAppendAll");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListAppendAll";
            // The key written back is FixedKeys.ListAppendAll.
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListAppendAll;
            if (referenceAction != null)
                referenceAction.Description = "Adds the elements of the source list to the end of the destination list.";
            // Icons are loaded from embedded resources on every run. A renamed or missing icon
            // resource breaks the action's image.
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAppendAll.ico");

            // ListAppendAll Action parameters

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAppendAll_RecordList);
            // The first input is found by FixedKeys.ListAppendAll_RecordList.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The destination is named List, as in ListAppend.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "List", FixedKeys.ListAppendAll_RecordList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListAppendAll_RecordList;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // Both ListAppendAll inputs resolve from the same GenericRecordList signature.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The destination List.";

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAppendAll_RecordsToAppend);
            // The second input is found by FixedKeys.ListAppendAll_RecordsToAppend, a different
            // key from its name.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The parameter is named SourceList but keyed RecordsToAppend.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "SourceList", FixedKeys.ListAppendAll_RecordsToAppend);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListAppendAll_RecordsToAppend;
            // SourceList sits at index 1, after List.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("SourceList");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // SourceList is typed as GenericRecordList, like List.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list whose elements will be added.";

            // ListClear Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListClear);
            // ListClear has one input and no output, so no Index is set in its block.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListClear))
                    {
                        // The action is built with FixedKeys.ListClear.
                        referenceAction = new ReferenceAction(reference, "ListClear", FixedKeys.ListClear);
                    }
                }
            }

            // A renamed ListClear is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListClear");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListClear";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListClear;
            if (referenceAction != null)
                referenceAction.Description = "Removes all elements from a list.";
            // ListClear's icon comes from Images/ListClear.ico.
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListClear.ico");

            // ListClear Action parameters
            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListClear_RecordList);
            // The single input is found by FixedKeys.ListClear_RecordList.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The parameter is named List.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "List", FixedKeys.ListClear_RecordList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListClear_RecordList;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // List is typed as GenericRecordList.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list to remove the elements from.";

            // ListFilter Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListFilter);
            // ListFilter is the first action with an output parameter: two inputs at 0 and 1, and
            // one result.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListFilter))
                    {
                        // The action is built with FixedKeys.ListFilter.
                        referenceAction = new ReferenceAction(reference, "ListFilter", FixedKeys.ListFilter);
                    }
                }
            }

            // A renamed ListFilter is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListFilter");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListFilter";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListFilter;
            // The description is rewritten on every run.
            if (referenceAction != null)
                referenceAction.Description = "Returns a new list with the elements from the List parameter satisfying the given condition.";
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListFilter.ico");

            // ListFilter Action parameters

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListFilter_SourceList);
            // The first input is found by FixedKeys.ListFilter_SourceList.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // This input is named SourceList here, not List as in ListAppend.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "SourceList", FixedKeys.ListFilter_SourceList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListFilter_SourceList;
            if (actionAttribute != null)
                actionAttribute.SetName("SourceList");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // SourceList is typed as GenericRecordList.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that contains the elements to which to apply the condition.";

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListFilter_Condition);
            // The second input is found by FixedKeys.ListFilter_Condition.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The parameter is named Condition.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Condition", FixedKeys.ListFilter_Condition);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListFilter_Condition;
            // Condition sits at index 1, after SourceList.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Condition");
            // Condition is mandatory, so ListFilter needs both of its inputs.
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // The condition is a lambda evaluated per element. Its parameter is the generic record
            // and its value must be Boolean.
            if (actionAttribute != null)
                actionAttribute.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The boolean expression to check for on each element of the list.";

            // ListFilter Action results
            ReferenceGenericOutputParameter actionResult = referenceAction == null ? null : referenceAction.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListFilter_FilteredList);
            // Outputs are searched in OutputParameters, a separate collection from the inputs, by
            // FixedKeys.ListFilter_FilteredList.
            if (actionResult == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The output is built as a ReferenceGenericOutputParameter under the same
                    // action.
                    actionResult = new ReferenceGenericOutputParameter(referenceAction, "FilteredList", FixedKeys.ListFilter_FilteredList);
                }
            }

            // The key written back is FixedKeys.ListFilter_FilteredList.
            if (actionResult != null)
                actionResult.OriginalKey = FixedKeys.ListFilter_FilteredList;
            // Output indexes continue after the inputs. With two inputs at 0 and 1, the first
            // output is at 2.
            if (actionResult != null)
                actionResult.Index = 2;
            // A renamed FilteredList is renamed back on each run.
            if (actionResult != null)
                actionResult.SetName("FilteredList");
            // The result uses the same GenericRecordList signature as SourceList.
            if (actionResult != null)
                actionResult.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionResult != null)
                actionResult.Description = "A new list with the elements that satisfy the condition.";

            // ListSort Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListSort);
            // ListSort has three inputs at 0, 1 and 2 and no output.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListSort))
                    {
                        // The action is built with FixedKeys.ListSort.
                        referenceAction = new ReferenceAction(reference, "ListSort", FixedKeys.ListSort);
                    }
                }
            }

            // A renamed ListSort is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListSort");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListSort";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListSort;
            if (referenceAction != null)
                referenceAction.Description = "Sorts the elements of the List parameter by the given criteria.";
            // ListSort's icon comes from Images/ListSort.ico.
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListSort.ico");

            // ListSort Action parameters

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListSort_List);
            // The first input is found by FixedKeys.ListSort_List.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "List", FixedKeys.ListSort_List);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListSort_List;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // List is typed as GenericRecordList.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that contains the elements to sort by the given criteria.";

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListSort_By);
            // The second input is found by FixedKeys.ListSort_By.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The parameter is named By.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "By", FixedKeys.ListSort_By);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListSort_By;
            // By sits at index 1, after List.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("By");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // By is a lambda over each record, like Condition, but its value type below is not
            // Boolean.
            if (actionAttribute != null)
                actionAttribute.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            // The By criterion resolves to a second generic slot, distinct from the record
            // generic. This lets the sort key have its own type.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.Generic, 2, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The criteria by which to order the elements of the list.";

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListSort_Ascending);
            // The third input is found by FixedKeys.ListSort_Ascending.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The parameter is named Ascending.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Ascending", FixedKeys.ListSort_Ascending);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListSort_Ascending;
            // Ascending sits at index 2, after List (0) and By (1).
            if (actionAttribute != null)
                actionAttribute.Index = 2;
            if (actionAttribute != null)
                actionAttribute.SetName("Ascending");
            // Ascending is optional and defaults to True, so leaving it out sorts in ascending
            // order.
            if (actionAttribute != null)
                actionAttribute.IsMandatory = false;
            // Ascending is typed as Boolean.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            // The default is the text True, reapplied on every run.
            if (actionAttribute != null)
                actionAttribute.SetDefaultValue("True");
            if (actionAttribute != null)
                actionAttribute.Description = "The boolean expression to indicate if the elements are sorted ascending(True) or descending(False) according to the By parameter. The default value is ascending(True).";

            // ListAll Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListAll);
            // ListAll has two inputs at 0 and 1 and one Boolean output at 2.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListAll))
                    {
                        // The action is built with FixedKeys.ListAll.
                        referenceAction = new ReferenceAction(reference, "ListAll", FixedKeys.ListAll);
                    }
                }
            }

            // A renamed ListAll is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListAll");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListAll";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListAll;
            if (referenceAction != null)
                referenceAction.Description = "Determines if all the elements in the list satisfy the given condition.";
            // ListAll's icon comes from Images/ListAll.ico.
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAll.ico");

            // ListAll Action parameters

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAll_List);
            // The first input is found by FixedKeys.ListAll_List.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "List", FixedKeys.ListAll_List);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListAll_List;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // List is typed as GenericRecordList.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that contains the elements to which to apply the condition.";

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAll_Condition);
            // The second input is found by FixedKeys.ListAll_Condition.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Condition", FixedKeys.ListAll_Condition);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListAll_Condition;
            // Condition sits at index 1.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Condition");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // The lambda parameter is the GenericRecord signature, as for ListFilter.
            if (actionAttribute != null)
                actionAttribute.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            // The condition's value is Boolean.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The boolean expression to check for on each element of the list.";

            // ListAll Action results
            actionResult = referenceAction == null ? null : referenceAction.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAll_Result);
            // The result is found by FixedKeys.ListAll_Result in OutputParameters.
            if (actionResult == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionResult = new ReferenceGenericOutputParameter(referenceAction, "Result", FixedKeys.ListAll_Result);
                }
            }

            if (actionResult != null)
                actionResult.OriginalKey = FixedKeys.ListAll_Result;
            // Result sits at index 2, after List (0) and Condition (1).
            if (actionResult != null)
                actionResult.Index = 2;
            if (actionResult != null)
                actionResult.SetName("Result");
            // ListAll returns a Boolean, not a list like ListFilter.
            if (actionResult != null)
                actionResult.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionResult != null)
                actionResult.Description = "True if every element of the List satisfies the condition; otherwise, False.";

            // ListAny Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListAny);
            // ListAny has the same shape as ListAll: two inputs and one Boolean output.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListAny))
                    {
                        // The action is built with FixedKeys.ListAny.
                        referenceAction = new ReferenceAction(reference, "ListAny", FixedKeys.ListAny);
                    }
                }
            }

            // A renamed ListAny is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListAny");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListAny";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListAny;
            if (referenceAction != null)
                referenceAction.Description = "Determines if any of the elements in the list satisfies the given condition.";
            // ListAny's icon comes from Images/ListAny.ico.
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAny.ico");

            // ListAny Action parameters

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAny_List);
            // The first input is found by FixedKeys.ListAny_List.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "List", FixedKeys.ListAny_List);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListAny_List;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that contains the elements to which to apply the condition.";

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAny_Condition);
            // The second input is found by FixedKeys.ListAny_Condition.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Condition", FixedKeys.ListAny_Condition);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListAny_Condition;
            // Condition sits at index 1.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Condition");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // The lambda parameter is the GenericRecord signature.
            if (actionAttribute != null)
                actionAttribute.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The boolean expression to check for on each element of the list.";

            // ListAny Action results
            actionResult = referenceAction == null ? null : referenceAction.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAny_Result);
            // The result is found by FixedKeys.ListAny_Result.
            if (actionResult == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionResult = new ReferenceGenericOutputParameter(referenceAction, "Result", FixedKeys.ListAny_Result);
                }
            }

            if (actionResult != null)
                actionResult.OriginalKey = FixedKeys.ListAny_Result;
            // Result sits at index 2.
            if (actionResult != null)
                actionResult.Index = 2;
            if (actionResult != null)
                actionResult.SetName("Result");
            // The result is Boolean, as for ListAll.
            if (actionResult != null)
                actionResult.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionResult != null)
                actionResult.Description = "True if there is an element of the List satisfying the condition; otherwise, False.";

            // ListIndexOf Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListIndexOf);
            // ListIndexOf has two inputs and one Integer output.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListIndexOf))
                    {
                        // The action is built with FixedKeys.ListIndexOf.
                        referenceAction = new ReferenceAction(reference, "ListIndexOf", FixedKeys.ListIndexOf);
                    }
                }
            }

            // A renamed ListIndexOf is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListIndexOf");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListIndexOf";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListIndexOf;
            if (referenceAction != null)
                referenceAction.Description = "Returns the position of the first element of the List parameter that satisfies the given condition, or -1 if no element satisfying the condition was found.";
            // ListIndexOf's icon comes from Images/ListIndexOf.ico.
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListIndexOf.ico");

            // ListIndexOf Action parameters

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListIndexOf_List);
            // The first input is found by FixedKeys.ListIndexOf_List.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "List", FixedKeys.ListIndexOf_List);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListIndexOf_List;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that contains the elements to which to apply the condition.";

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListIndexOf_Condition);
            // The second input is found by FixedKeys.ListIndexOf_Condition.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Condition", FixedKeys.ListIndexOf_Condition);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListIndexOf_Condition;
            // Condition sits at index 1.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Condition");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // The lambda parameter is the GenericRecord signature.
            if (actionAttribute != null)
                actionAttribute.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The boolean expression to check for on each element of the list.";

            // ListIndexOf Action results
            actionResult = referenceAction == null ? null : referenceAction.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListIndexOf_Position);
            // The result is found by FixedKeys.ListIndexOf_Position.
            if (actionResult == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The output is named Position.
                    actionResult = new ReferenceGenericOutputParameter(referenceAction, "Position", FixedKeys.ListIndexOf_Position);
                }
            }

            if (actionResult != null)
                actionResult.OriginalKey = FixedKeys.ListIndexOf_Position;
            // Position sits at index 2, after the two inputs.
            if (actionResult != null)
                actionResult.Index = 2;
            if (actionResult != null)
                actionResult.SetName("Position");
            if (actionResult != null)
                actionResult.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace);
            // The Position result is an integer. A value of -1 means no element matched.
            if (actionResult != null)
                actionResult.Description = "The position of the first element of the list that satisfies the given condition; -1 if no element satisfying the condition was found.";

            // ListDuplicate Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListDuplicate);
            // ListDuplicate has one input and one output.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListDuplicate))
                    {
                        // The action is built with FixedKeys.ListDuplicate.
                        referenceAction = new ReferenceAction(reference, "ListDuplicate", FixedKeys.ListDuplicate);
                    }
                }
            }

            // A renamed ListDuplicate is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListDuplicate");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListDuplicate";
            // The key written back is FixedKeys.ListDuplicate.
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListDuplicate;
            // ListDuplicate is flagged as a function and is re-flagged on every run.
            if (referenceAction != null)
                referenceAction.IsFunction = true;
            if (referenceAction != null)
                referenceAction.Description = "Duplicates the elements of a list into another list.";
            // ListDuplicate's icon comes from Images/ListDuplicate.ico.
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListDuplicate.ico");

            // ListDuplicate Action parameters

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListDuplicate_SourceList);
            // The single input is found by FixedKeys.ListDuplicate_SourceList.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The input is named SourceList and keeps the default index.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "SourceList", FixedKeys.ListDuplicate_SourceList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListDuplicate_SourceList;
            if (actionAttribute != null)
                actionAttribute.SetName("SourceList");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // SourceList is typed as GenericRecordList.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list to duplicate.";

            // ListDuplicate Action results
            actionResult = referenceAction == null ? null : referenceAction.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListDuplicate_DuplicatedList);
            // The result is found by FixedKeys.ListDuplicate_DuplicatedList.
            if (actionResult == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The output is named DuplicatedList.
                    actionResult = new ReferenceGenericOutputParameter(referenceAction, "DuplicatedList", FixedKeys.ListDuplicate_DuplicatedList);
                }
            }

            if (actionResult != null)
                actionResult.OriginalKey = FixedKeys.ListDuplicate_DuplicatedList;
            // With one input at 0, the output index is 1, following the order rule above.
            if (actionResult != null)
                actionResult.Index = 1;
            if (actionResult != null)
                actionResult.SetName("DuplicatedList");
            // DuplicatedList uses the same GenericRecordList signature as its input.
            if (actionResult != null)
                actionResult.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionResult != null)
                actionResult.Description = "The duplicate list.";

            // ListInsert Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListInsert);
            // ListInsert has three inputs and no output.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListInsert))
                    {
                        // The action is built with FixedKeys.ListInsert.
                        referenceAction = new ReferenceAction(reference, "ListInsert", FixedKeys.ListInsert);
                    }
                }
            }

            // A renamed ListInsert is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListInsert");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListInsert";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListInsert;
            if (referenceAction != null)
                referenceAction.Description = "Inserts an element in a specific position of a list.";
            // ListInsert's icon comes from Images/ListInsert.ico.
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListInsert.ico");

            // ListInsert Action parameters

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListInsert_RecordList);
            // The first input is found by FixedKeys.ListInsert_RecordList.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "List", FixedKeys.ListInsert_RecordList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListInsert_RecordList;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list to add the element to.";

            // The second input is found by FixedKeys.ListInsert_Record.
            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListInsert_Record);
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Element", FixedKeys.ListInsert_Record);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListInsert_Record;
            // Element sits at index 1.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Element");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // Element resolves to the GenericRecord signature.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The element to insert in the list.";

            // The third input is found by FixedKeys.ListInsert_Position.
            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListInsert_Position);
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Position", FixedKeys.ListInsert_Position);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListInsert_Position;
            // Position follows List (0) and Element (1) as the third input.
            if (actionAttribute != null)
                actionAttribute.Index = 2;
            if (actionAttribute != null)
                actionAttribute.SetName("Position");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // Position is Integer, the same type ListIndexOf returns.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The position where the element is inserted.";

            // ListRemove Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ListRemove);
            // ListRemove has two inputs and no output.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListRemove))
                    {
                        // The action is built with FixedKeys.ListRemove.
                        referenceAction = new ReferenceAction(reference, "ListRemove", FixedKeys.ListRemove);
                    }
                }
            }

            // A renamed ListRemove is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("ListRemove");
            if (referenceAction != null)
                referenceAction.OriginalName = "ListRemove";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.ListRemove;
            if (referenceAction != null)
                referenceAction.Description = "Removes an element from a specific position of a list.";
            // ListRemove's icon comes from Images/ListRemove.ico.
            if (referenceAction != null)
                referenceAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListRemove.ico");

            // ListRemove Action parameters

            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListRemove_RecordList);
            // The first input is found by FixedKeys.ListRemove_RecordList.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "List", FixedKeys.ListRemove_RecordList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListRemove_RecordList;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that the element is removed from.";

            // The second input is found by FixedKeys.ListRemove_Position.
            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListRemove_Position);
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Position", FixedKeys.ListRemove_Position);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ListRemove_Position;
            // Position is the second input here, because ListRemove takes no element.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Position");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // Position is typed as Integer.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "Position of the element to be removed.";

            // SetCurrentLocale Action
            referenceAction = reference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.SetCurrentLocale);
            // SetCurrentLocale is the last server action. It has no entry in the mapping tables,
            // so no client action is built for it below.
            if (referenceAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (!eSpace.IsNewRuntime ||
                        !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.SetCurrentLocale))
                    {
                        // The action is built with FixedKeys.SetCurrentLocale.
                        referenceAction = new ReferenceAction(reference, "SetCurrentLocale", FixedKeys.SetCurrentLocale);
                    }
                }
            }

            // A renamed SetCurrentLocale is renamed back on each run.
            if (referenceAction != null)
                referenceAction.SetName("SetCurrentLocale");
            if (referenceAction != null)
                referenceAction.OriginalName = "SetCurrentLocale";
            if (referenceAction != null)
                referenceAction.OriginalKey = FixedKeys.SetCurrentLocale;
            // SetCurrentLocale gets no image.
            if (referenceAction != null)
                referenceAction.Description = "Sets the language locale of the user session to change the application presentation language.";

            // SetCurrentLocale parameters
            actionAttribute = referenceAction == null ? null : referenceAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.SetCurrentLocale_Locale);
            // The single input is found by FixedKeys.SetCurrentLocale_Locale.
            if (actionAttribute == null && referenceAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The Locale parameter is given no description, unlike the other parameters.
                    actionAttribute = new ReferenceGenericInputParameter(referenceAction, "Locale", FixedKeys.SetCurrentLocale_Locale);
                }
            }

            // The key written back is FixedKeys.SetCurrentLocale_Locale.
            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.SetCurrentLocale_Locale;
            if (actionAttribute != null)
                actionAttribute.SetName("Locale");
            // Locale is forced mandatory on every run.
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // No Index is set, so Locale keeps the default index as the only input.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);

            // Client actions

            // ListAppend Client Action
            ReferenceClientAction referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListAppend);
            // Client actions are searched in reference.ReferenceClientActions, a separate
            // collection from the server actions, by their ClientSide_ keys. A server and a client
            // action with the same name therefore never match each other's lookup.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // Client actions are created only where the client action kind is allowed in
                    // this reference. This check replaces the runtime availability check used for
                    // server actions.
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // Example: a loading module where IsAllowedIn returns false for this
                        // reference. The outer test passes and the inner one fails, so the client
                        // action stays null and so do all its parameters. An existing client
                        // action would still be refreshed by the setters below.
                        referenceClientAction = new ReferenceClientAction(reference, "ListAppend", FixedKeys.ClientSide_ListAppend);
                    }
                }
            }

            // A renamed client action is renamed back on each run, as for server actions.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListAppend");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListAppend";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListAppend;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Adds an element to the end of a list.";
            // Client icons are loaded from the ClientListX.ico resources.
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAppend.ico");

            // ListAppend Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAppend_RecordList);
            // The first input is found by FixedKeys.ClientSide_ListAppend_RecordList.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // Client action parameters hang off the client action, so they are skipped
                    // when it was not created.
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "List", FixedKeys.ClientSide_ListAppend_RecordList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListAppend_RecordList;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // List is typed as GenericRecordList.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list to add the element to.";

            // The second input is found by FixedKeys.ClientSide_ListAppend_Record.
            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAppend_Record);
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "Element", FixedKeys.ClientSide_ListAppend_Record);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListAppend_Record;
            // Element sits at index 1.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Element");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The element to be added to the end of the list.";

            // ListAppendAll Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListAppendAll);
            // Client ListAppendAll has two list inputs and no output, like the server one.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_ListAppendAll.
                        referenceClientAction = new ReferenceClientAction(reference, "ListAppendAll", FixedKeys.ClientSide_ListAppendAll);
                    }
                }
            }

            // A renamed client ListAppendAll is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListAppendAll");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListAppendAll";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListAppendAll;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Adds the elements of the source list to the end of the destination list.";
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAppendAll.ico");

            // ListAppendAll Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAppendAll_RecordList);
            // The first input is found by FixedKeys.ClientSide_ListAppendAll_RecordList.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "List", FixedKeys.ClientSide_ListAppendAll_RecordList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListAppendAll_RecordList;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list to add the element to.";

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAppendAll_RecordsToAppend);
            // The second input is found by FixedKeys.ClientSide_ListAppendAll_RecordsToAppend.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "SourceList", FixedKeys.ClientSide_ListAppendAll_RecordsToAppend);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListAppendAll_RecordsToAppend;
            // SourceList sits at index 1.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("SourceList");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list whose elements will be added.";


            // ListFilter Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListFilter);
            // Client ListFilter has two inputs and one output, like the server one.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_ListFilter.
                        referenceClientAction = new ReferenceClientAction(reference, "ListFilter", FixedKeys.ClientSide_ListFilter);
                    }
                }
            }

            // A renamed client ListFilter is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListFilter");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListFilter";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListFilter;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Returns a new list with the elements from the List parameter satisfying the given condition.";
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListFilter.ico");

            // ListFilter Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListFilter_SourceList);
            // The first input is found by FixedKeys.ClientSide_ListFilter_SourceList.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "SourceList", FixedKeys.ClientSide_ListFilter_SourceList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListFilter_SourceList;
            if (actionAttribute != null)
                actionAttribute.SetName("SourceList");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that contains the elements to which to apply the condition.";

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListFilter_Condition);
            // The second input is found by FixedKeys.ClientSide_ListFilter_Condition.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "Condition", FixedKeys.ClientSide_ListFilter_Condition);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListFilter_Condition;
            // Condition sits at index 1.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Condition");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // The lambda parameter is the GenericRecord signature.
            if (actionAttribute != null)
                actionAttribute.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The boolean expression to check for on each element of the list.";

            // ListFilter Client Action results
            actionResult = referenceClientAction == null ? null : referenceClientAction.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListFilter_FilteredList);
            // The result is found by FixedKeys.ClientSide_ListFilter_FilteredList in
            // OutputParameters.
            if (actionResult == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionResult = new ReferenceGenericOutputParameter(referenceClientAction, "FilteredList", FixedKeys.ClientSide_ListFilter_FilteredList);
                }
            }

            if (actionResult != null)
                actionResult.OriginalKey = FixedKeys.ClientSide_ListFilter_FilteredList;
            // FilteredList sits at index 2, after the two inputs.
            if (actionResult != null)
                actionResult.Index = 2;
            if (actionResult != null)
                actionResult.SetName("FilteredList");
            if (actionResult != null)
                actionResult.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionResult != null)
                actionResult.Description = "A new list with the elements that satisfy the condition.";

            // ListSort Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListSort);
            // Client ListSort has three inputs and no output.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_ListSort.
                        referenceClientAction = new ReferenceClientAction(reference, "ListSort", FixedKeys.ClientSide_ListSort);
                    }
                }
            }

            // A renamed client ListSort is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListSort");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListSort";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListSort;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Sorts the elements of the List parameter by the given criteria.";
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListSort.ico");

            // ListSort Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListSort_List);
            // The first input is found by FixedKeys.ClientSide_ListSort_List.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "List", FixedKeys.ClientSide_ListSort_List);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListSort_List;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that contains the elements to sort by the given criteria.";

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListSort_By);
            // The second input is found by FixedKeys.ClientSide_ListSort_By.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "By", FixedKeys.ClientSide_ListSort_By);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListSort_By;
            // By sits at index 1.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("By");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            // The client sort uses the same second generic slot for By as the server version.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.Generic, 2, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The criteria by which to order the elements of the list.";

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListSort_Ascending);
            // The third input is found by FixedKeys.ClientSide_ListSort_Ascending.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "Ascending", FixedKeys.ClientSide_ListSort_Ascending);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListSort_Ascending;
            // Ascending sits at index 2.
            if (actionAttribute != null)
                actionAttribute.Index = 2;
            if (actionAttribute != null)
                actionAttribute.SetName("Ascending");
            // Ascending is optional, and its default comes from the text True below.
            if (actionAttribute != null)
                actionAttribute.IsMandatory = false;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            // The default is reapplied on every run.
            if (actionAttribute != null)
                actionAttribute.SetDefaultValue("True");
            if (actionAttribute != null)
                actionAttribute.Description = "The boolean expression to indicate if the elements are sorted ascending(True) or descending(False) according to the By parameter. The default value is ascending(True).";

            // ListAll Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListAll);
            // Client ListAll has two inputs and one Boolean output.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_ListAll.
                        referenceClientAction = new ReferenceClientAction(reference, "ListAll", FixedKeys.ClientSide_ListAll);
                    }
                }
            }

            // A renamed client ListAll is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListAll");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListAll";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListAll;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Determines if all the elements in the list satisfy the given condition.";
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAll.ico");

            // ListAll Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAll_List);
            // The first input is found by FixedKeys.ClientSide_ListAll_List.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "List", FixedKeys.ClientSide_ListAll_List);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListAll_List;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that contains the elements to which to apply the condition.";

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAll_Condition);
            // The second input is found by FixedKeys.ClientSide_ListAll_Condition.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "Condition", FixedKeys.ClientSide_ListAll_Condition);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListAll_Condition;
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Condition");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The boolean expression to check for on each element of the list.";

            // ListAll Client Action results
            actionResult = referenceClientAction == null ? null : referenceClientAction.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAll_Result);
            // The result is found by FixedKeys.ClientSide_ListAll_Result.
            if (actionResult == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionResult = new ReferenceGenericOutputParameter(referenceClientAction, "Result", FixedKeys.ClientSide_ListAll_Result);
                }
            }

            if (actionResult != null)
                actionResult.OriginalKey = FixedKeys.ClientSide_ListAll_Result;
            // Result sits at index 2.
            if (actionResult != null)
                actionResult.Index = 2;
            if (actionResult != null)
                actionResult.SetName("Result");
            if (actionResult != null)
                actionResult.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionResult != null)
                actionResult.Description = "True if every element of the List satisfies the condition; otherwise, False.";

            // ListAny Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListAny);
            // Client ListAny has two inputs and one Boolean output.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_ListAny.
                        referenceClientAction = new ReferenceClientAction(reference, "ListAny", FixedKeys.ClientSide_ListAny);
                    }
                }
            }

            // A renamed client ListAny is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListAny");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListAny";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListAny;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Determines if any of the elements in the list satisfies the given condition.";
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAny.ico");

            // ListAny Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAny_List);
            // The first input is found by FixedKeys.ClientSide_ListAny_List.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "List", FixedKeys.ClientSide_ListAny_List);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListAny_List;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that contains the elements to which to apply the condition.";

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAny_Condition);
            // The second input is found by FixedKeys.ClientSide_ListAny_Condition.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "Condition", FixedKeys.ClientSide_ListAny_Condition);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListAny_Condition;
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Condition");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The boolean expression to check for on each element of the list.";

            // ListAny Client Action results
            actionResult = referenceClientAction == null ? null : referenceClientAction.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAny_Result);
            // The result is found by FixedKeys.ClientSide_ListAny_Result.
            if (actionResult == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionResult = new ReferenceGenericOutputParameter(referenceClientAction, "Result", FixedKeys.ClientSide_ListAny_Result);
                }
            }

            if (actionResult != null)
                actionResult.OriginalKey = FixedKeys.ClientSide_ListAny_Result;
            // Result sits at index 2.
            if (actionResult != null)
                actionResult.Index = 2;
            if (actionResult != null)
                actionResult.SetName("Result");
            if (actionResult != null)
                actionResult.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionResult != null)
                actionResult.Description = "True if there is an element of the List satisfying the condition; otherwise, False.";

            // ListIndexOf Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListIndexOf);
            // Client ListIndexOf has two inputs and one Integer output.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_ListIndexOf.
                        referenceClientAction = new ReferenceClientAction(reference, "ListIndexOf", FixedKeys.ClientSide_ListIndexOf);
                    }
                }
            }

            // A renamed client ListIndexOf is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListIndexOf");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListIndexOf";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListIndexOf;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Returns the position of the first element of the List parameter that satisfies the given condition, or -1 if no element satisfying the condition was found.";
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListIndexOf.ico");

            // ListIndexOf Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListIndexOf_List);
            // The first input is found by FixedKeys.ClientSide_ListIndexOf_List.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "List", FixedKeys.ClientSide_ListIndexOf_List);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListIndexOf_List;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that contains the elements to which to apply the condition.";

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListIndexOf_Condition);
            // The second input is found by FixedKeys.ClientSide_ListIndexOf_Condition.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "Condition", FixedKeys.ClientSide_ListIndexOf_Condition);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListIndexOf_Condition;
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Condition");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The boolean expression to check for on each element of the list.";

            // ListIndexOf Client Action results
            actionResult = referenceClientAction == null ? null : referenceClientAction.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListIndexOf_Position);
            // The result is found by FixedKeys.ClientSide_ListIndexOf_Position.
            if (actionResult == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionResult = new ReferenceGenericOutputParameter(referenceClientAction, "Position", FixedKeys.ClientSide_ListIndexOf_Position);
                }
            }

            if (actionResult != null)
                actionResult.OriginalKey = FixedKeys.ClientSide_ListIndexOf_Position;
            // Position sits at index 2.
            if (actionResult != null)
                actionResult.Index = 2;
            if (actionResult != null)
                actionResult.SetName("Position");
            // Position is Integer, with -1 meaning no match.
            if (actionResult != null)
                actionResult.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace);
            if (actionResult != null)
                actionResult.Description = "The position of the first element of the list that satisfies the given condition; -1 if no element satisfying the condition was found.";

            // ListClear Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListClear);
            // Client ListClear comes after ListIndexOf, while the server one follows
            // ListAppendAll. Each block stands on its own, so this order has no effect on the
            // result.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_ListClear.
                        referenceClientAction = new ReferenceClientAction(reference, "ListClear", FixedKeys.ClientSide_ListClear);
                    }
                }
            }

            // A renamed client ListClear is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListClear");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListClear";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListClear;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Removes all elements from a list.";
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListClear.ico");

            // ListClear Client Action parameters
            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListClear_RecordList);
            // The single input is found by FixedKeys.ClientSide_ListClear_RecordList; no Index is
            // set.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "List", FixedKeys.ClientSide_ListClear_RecordList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListClear_RecordList;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list to remove the elements from.";

            // ListDuplicate Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListDuplicate);
            // Client ListDuplicate has one input and one output.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_ListDuplicate.
                        referenceClientAction = new ReferenceClientAction(reference, "ListDuplicate", FixedKeys.ClientSide_ListDuplicate);
                    }
                }
            }

            // A renamed client ListDuplicate is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListDuplicate");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListDuplicate";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListDuplicate;
            // The client ListDuplicate is flagged as a function on every run, as the server one
            // is.
            if (referenceClientAction != null)
                referenceClientAction.IsFunction = true;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Duplicates the elements of a list into another list.";
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListDuplicate.ico");

            // ListDuplicate Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListDuplicate_SourceList);
            // The single input is found by FixedKeys.ClientSide_ListDuplicate_SourceList.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "SourceList", FixedKeys.ClientSide_ListDuplicate_SourceList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListDuplicate_SourceList;
            if (actionAttribute != null)
                actionAttribute.SetName("SourceList");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list to duplicate.";

            // ListDuplicate Client Action results
            actionResult = referenceClientAction == null ? null : referenceClientAction.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListDuplicate_DuplicatedList);
            // The result is found by FixedKeys.ClientSide_ListDuplicate_DuplicatedList.
            if (actionResult == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The output index is 1 because the only input sits at 0.
                    actionResult = new ReferenceGenericOutputParameter(referenceClientAction, "DuplicatedList", FixedKeys.ClientSide_ListDuplicate_DuplicatedList);
                }
            }

            if (actionResult != null)
                actionResult.OriginalKey = FixedKeys.ClientSide_ListDuplicate_DuplicatedList;
            // DuplicatedList sits at index 1.
            if (actionResult != null)
                actionResult.Index = 1;
            if (actionResult != null)
                actionResult.SetName("DuplicatedList");
            if (actionResult != null)
                actionResult.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionResult != null)
                actionResult.Description = "The duplicate list.";

            // ListInsert Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListInsert);
            // Client ListInsert has three inputs and no output.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_ListInsert.
                        referenceClientAction = new ReferenceClientAction(reference, "ListInsert", FixedKeys.ClientSide_ListInsert);
                    }
                }
            }

            // A renamed client ListInsert is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListInsert");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListInsert";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListInsert;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Inserts an element in a specific position of a list.";
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListInsert.ico");

            // ListInsert Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListInsert_RecordList);
            // The first input is found by FixedKeys.ClientSide_ListInsert_RecordList.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "List", FixedKeys.ClientSide_ListInsert_RecordList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListInsert_RecordList;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list to add the element to.";

            // The second input is found by FixedKeys.ClientSide_ListInsert_Record.
            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListInsert_Record);
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "Element", FixedKeys.ClientSide_ListInsert_Record);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListInsert_Record;
            // Element sits at index 1.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Element");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The element to insert in the list.";

            // The third input is found by FixedKeys.ClientSide_ListInsert_Position.
            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListInsert_Position);
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "Position", FixedKeys.ClientSide_ListInsert_Position);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListInsert_Position;
            // Position sits at index 2, after List and Element.
            if (actionAttribute != null)
                actionAttribute.Index = 2;
            if (actionAttribute != null)
                actionAttribute.SetName("Position");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // Position is typed as Integer.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The position where the element is inserted.";

            // ListRemove Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_ListRemove);
            // Client ListRemove has two inputs and no output.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_ListRemove.
                        referenceClientAction = new ReferenceClientAction(reference, "ListRemove", FixedKeys.ClientSide_ListRemove);
                    }
                }
            }

            // A renamed client ListRemove is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("ListRemove");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "ListRemove";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_ListRemove;
            if (referenceClientAction != null)
                referenceClientAction.Description = "Removes an element from a specific position of a list.";
            if (referenceClientAction != null)
                referenceClientAction.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListRemove.ico");

            // ListRemove Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListRemove_RecordList);
            // The first input is found by FixedKeys.ClientSide_ListRemove_RecordList.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "List", FixedKeys.ClientSide_ListRemove_RecordList);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListRemove_RecordList;
            if (actionAttribute != null)
                actionAttribute.SetName("List");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The list that the element is removed from.";

            // The second input is found by FixedKeys.ClientSide_ListRemove_Position.
            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListRemove_Position);
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "Position", FixedKeys.ClientSide_ListRemove_Position);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_ListRemove_Position;
            // Position sits at index 1.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("Position");
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            // Position is typed as Integer.
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "Position of the element to be removed.";

            // LogMessage Client Action
            referenceClientAction = reference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == FixedKeys.ClientSide_LogMessage);
            // Client LogMessage is the last block. It pairs with the server LogMessage through the
            // mapping tables.
            if (referenceClientAction == null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    // The client LogMessage action mirrors the server one but has its own keys.
                    // Changes must be made to both to keep them aligned.
                    if (AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(reference))
                    {
                        // The action is built with FixedKeys.ClientSide_LogMessage.
                        referenceClientAction = new ReferenceClientAction(reference, "LogMessage", FixedKeys.ClientSide_LogMessage);
                    }
                }
            }

            // A renamed client LogMessage is renamed back on each run.
            if (referenceClientAction != null)
                referenceClientAction.SetName("LogMessage");
            if (referenceClientAction != null)
                referenceClientAction.OriginalName = "LogMessage";
            if (referenceClientAction != null)
                referenceClientAction.OriginalKey = FixedKeys.ClientSide_LogMessage;
            // Client LogMessage gets no image, matching the server action.
            if (referenceClientAction != null)
                referenceClientAction.Description = "Registers information that can be presented in Service Center in the module general log.";

            // LogMessage Client Action parameters

            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_LogMessage_Message);
            // The first input is found by FixedKeys.ClientSide_LogMessage_Message.
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "Message", FixedKeys.ClientSide_LogMessage_Message);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_LogMessage_Message;
            if (actionAttribute != null)
                actionAttribute.SetName("Message");
            // Message is forced mandatory on every run.
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            if (actionAttribute != null)
                actionAttribute.Description = "The message to add to the module general log.";


            // The second input is found by FixedKeys.ClientSide_LogMessage_ModuleName.
            actionAttribute = referenceClientAction == null ? null : referenceClientAction.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_LogMessage_ModuleName);
            if (actionAttribute == null && referenceClientAction != null)
            {
                if (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace))
                {
                    actionAttribute = new ReferenceGenericInputParameter(referenceClientAction, "ModuleName", FixedKeys.ClientSide_LogMessage_ModuleName);
                }
            }

            if (actionAttribute != null)
                actionAttribute.OriginalKey = FixedKeys.ClientSide_LogMessage_ModuleName;
            // ModuleName is the second input, after Message.
            if (actionAttribute != null)
                actionAttribute.Index = 1;
            if (actionAttribute != null)
                actionAttribute.SetName("ModuleName");
            // ModuleName is forced mandatory on every run.
            if (actionAttribute != null)
                actionAttribute.IsMandatory = true;
            if (actionAttribute != null)
                actionAttribute.Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            // This is the last step of Create. The method returns nothing, and all its effects are
            // on the elements it created or refreshed in eSpace.
            if (actionAttribute != null)
                actionAttribute.Description = "The name of the module to be associated with the log message.";
        }
    }
}
