/*
 * Creates or refreshes an eSpace's system reference with nine platform entities, fifteen server
 * actions and twelve client actions with their parameters. Each object is looked up first, by key
 * or, for attributes, by name, and built only when missing and allowed; most of its properties are
 * then rewritten through null-conditional writes, so repeat calls update in place instead of
 * adding copies. An object that may not be created leaves a null local, which turns its writes and
 * its children's lookups into no-ops. Within each entity block, isNew feeds the name and Hidden
 * assignments, and Hidden then gates attribute and index creation, so that order must hold.
 */
using System.Linq;
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model.Signatures
{
    /// <summary>
    /// Builds the system reference that every module carries, holding the built-in user entity,
    /// other platform entities, and the server and client actions with their parameters.
    /// </summary>
    public static partial class References
    {
        /// <summary>
        /// Create eSpace's definitions for references
        /// </summary>
#pragma warning disable CA1502 // Avoid excessive complexity
        public static void Create(ESpace eSpace)
        {
            //Reference Service Center
            Reference serviceCenterReference = eSpace.References.FirstOrDefault(reference => reference.Key == FixedKeys.ServiceCenterReference || reference.ReferenceKey == Constants.ServiceCenterESpaceKey);
            // The match accepts either the fixed key or a reference that already points at the
            // system eSpace key, so a system reference stored under another key is reused instead
            // of being added a second time.
            if (serviceCenterReference == null)
                serviceCenterReference = new Reference(eSpace, FixedKeys.ServiceCenterReference, "(System)");
            // These properties are rewritten on every call, so whatever was stored for the
            // reference is reset to these values each time.
            serviceCenterReference?.Description = "System Objects";
            // ReferenceKey is set to the same system eSpace key that the lookup above accepts, so
            // from the second call on the reference matches on either condition of that lookup.
            serviceCenterReference?.ReferenceKey = Constants.ServiceCenterESpaceKey;
            // The reference kind is forced to PRODUCTION on each call, so a kind stored on the
            // reference by an earlier load does not survive Create.
            serviceCenterReference?.ReferenceKind = BridaNia.MetaModel.Enumerations.ReferenceKind.PRODUCTION;
            // Setting the version explicitly, rather than leaving it unset, is what makes the
            // jQuery package get deployed.
            serviceCenterReference?.JQueryVersion = JQueryVersion.JQUERY_3_7_1; //Force to have 3.7.1 explicitly so we deploy jQuery package
            // The reference type and the eSpace type are both set to SYSTEM. Like the lines above,
            // they are reapplied even when the reference already existed and was found by the
            // lookup.
            serviceCenterReference?.ReferenceType = BridaNia.MetaModel.Enumerations.SegmentationKind.SYSTEM;
            serviceCenterReference?.EspaceType = BridaNia.MetaModel.Enumerations.SegmentationKind.SYSTEM;



            // Entities are matched by OriginalKey, not by name, so an entity the developer renamed
            // is still found and is not duplicated.
            ReferenceEntity referenceUserEntity = serviceCenterReference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.User);
            // isNew is true only for an entity created on this call; it controls which settings
            // apply only on creation.
            bool isNew = false;
            // When no entity carries the User key, a new one is built against
            // serviceCenterReference with the name, key and original name all set to User. No
            // separate add step follows the constructor here.
            if (referenceUserEntity == null)
            {
                // isNew records that this call made the entity. Later lines use it so that the
                // name and the Hidden flag are written once at creation and not on every load.
                isNew = true;
                referenceUserEntity = new ReferenceEntity(serviceCenterReference, "User", FixedKeys.User, "User");
            }
            // The name is set only on creation, so a name the developer gave an existing User
            // entity is kept.
            if (referenceUserEntity != null && isNew) referenceUserEntity.SetName("User");
            // From here on the properties are written whether the entity was found or created.
            // Edits to multitenancy, original name, original key, description or the two Expose
            // flags on User therefore do not last past the next call to Create.
            referenceUserEntity?.IsMultitenant = BooleanWithInheritance.Yes;
            referenceUserEntity?.OriginalName = "User";
            // OriginalKey is written back with the same key the lookup used, which keeps the
            // FirstOrDefault match on the next call pointing at this entity even after a rename.
            referenceUserEntity?.OriginalKey = FixedKeys.User;
            referenceUserEntity?.Description = "End-user of the applications. Shared between eSpaces with the same user provider (defined in Service Studio).";
            // Process events stay exposed on User on every call, even if the stored entity had
            // them turned off before this call.
            referenceUserEntity?.ExposeProcessEvents = true;
            // Writing false on each call means a read-only flag stored on User is cleared again
            // whenever Create runs.
            referenceUserEntity?.ExposeReadOnly = false; // Relevant only for Activity entity
            // Visibility is decided only on creation. The new User entity starts hidden only in a
            // library eSpace, and an existing one keeps whatever Hidden value it already has.
            if (isNew) referenceUserEntity.Hidden = eSpace.IsLibraryEspace;


            // Attributes are matched by Name, unlike entities, which are matched by key. An
            // attribute whose stored name differs from "Id" is therefore not found by this lookup.
            ReferenceEntityAttribute referenceUserEntityAttr = referenceUserEntity.Attributes.FirstOrDefault(attr => attr.Name == "Id");
            // Missing attributes are created only while the entity is visible. On a hidden entity
            // a missing attribute stays null and the assignments below it do nothing.
            if (referenceUserEntityAttr == null && !referenceUserEntity.Hidden)
            {
                // A new Id attribute is built only when the name lookup failed and the entity is
                // visible. It gets the name Id and the User_Id key together, so the next call
                // finds it by that name.
                referenceUserEntityAttr = new ReferenceEntityAttribute(referenceUserEntity, "Id", FixedKeys.User_Id);
            }
            // The name written here is the name the lookup matched on, so the attribute stays
            // findable by the same lookup on the next call, whether it was found or just created.
            referenceUserEntityAttr?.SetName("Id");
            // Id is made mandatory on every call, replacing whatever value was stored on the
            // attribute.
            referenceUserEntityAttr?.IsMandatory = true;
            // The type is resolved against this eSpace on each call and cast to
            // AbstractDatabaseType. If Resolve returned an object of another type the explicit
            // cast would throw InvalidCastException, while a null result passes through the cast
            // as null.
            referenceUserEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace);
            // Auto-numbering is paired with the Integer type resolved just above. RuntimeKind
            // further down writes AutoNumber.No on its own Text identifier instead.
            referenceUserEntityAttr?.IsAutoNumber = AutoNumber.Yes;
            // The label is rewritten on each call and equals the attribute name for Id.
            referenceUserEntityAttr?.Label = "Id";
            // OriginalKey is rewritten only while the entity is visible; on a hidden entity a
            // found attribute keeps its stored key.
            if (!referenceUserEntity.Hidden)
                referenceUserEntityAttr?.OriginalKey = FixedKeys.User_Id;
            // The description is reapplied on each call, so a stored description on this attribute
            // is replaced.
            referenceUserEntityAttr?.Description = "Unique identifier of the user.";
            // Id becomes the entity identifier. When the entity is hidden and has no Id attribute,
            // null is assigned here.
            referenceUserEntity.Identifier = referenceUserEntityAttr;


            // The same local is reused for every User attribute. Identifier already holds the Id
            // attribute from the line above, so overwriting the local here leaves the identifier
            // untouched.
            referenceUserEntityAttr = referenceUserEntity.Attributes.FirstOrDefault(attr => attr.Name == "Name");
            // As with Id, a missing Name attribute is created only while the entity is visible. On
            // a hidden entity the local stays null and every null-conditional line below it for
            // Name does nothing.
            if (referenceUserEntityAttr == null && !referenceUserEntity.Hidden)
            {
                // The new Name attribute receives the User_Name key, which the OriginalKey line
                // further down writes again while the entity is visible.
                referenceUserEntityAttr = new ReferenceEntityAttribute(referenceUserEntity, "Name", FixedKeys.User_Name);
            }
            // The name passed equals the name searched for, so the lookup above keeps matching
            // this attribute on the next call.
            referenceUserEntityAttr?.SetName("Name");
            // Lengths are passed as text. Name and Password take 256, Username and Email take 250,
            // MobilePhone takes 20 and External_Id takes 36.
            referenceUserEntityAttr?.SetLength("256");
            // Name is resolved as Text and cast to the database type, the same way as the other
            // text attributes of User.
            referenceUserEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            // The label Name matches the attribute name and is reapplied on each call.
            referenceUserEntityAttr?.Label = "Name";
            if (!referenceUserEntity.Hidden)
                referenceUserEntityAttr?.OriginalKey = FixedKeys.User_Name;
            // The description is written even on a hidden entity when the Name attribute was found
            // there.
            referenceUserEntityAttr?.Description = "Full name of the user.";
            // The Name attribute is used as the entity label.
            referenceUserEntity.Label = referenceUserEntityAttr;

            // Username is also the attribute that the Username index further down pulls in by
            // name, so the index step depends on this attribute keeping the name Username.
            referenceUserEntityAttr = referenceUserEntity.Attributes.FirstOrDefault(attr => attr.Name == "Username");
            // Creation stays gated on visibility, so on a hidden User without a Username attribute
            // nothing is created and the index step later also skips creating anything.
            if (referenceUserEntityAttr == null && !referenceUserEntity.Hidden)
            {
                referenceUserEntityAttr = new ReferenceEntityAttribute(referenceUserEntity, "Username", FixedKeys.User_Username);
            }
            // Reapplying the name keeps both this lookup and the later index lookup, which also
            // search for Username, matching the same attribute.
            referenceUserEntityAttr?.SetName("Username");
            referenceUserEntityAttr?.SetLength("250");
            // Username is Text; its length of 250 was written just above, before the type.
            referenceUserEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            referenceUserEntityAttr?.Label = "Username";
            if (!referenceUserEntity.Hidden)
                referenceUserEntityAttr?.OriginalKey = FixedKeys.User_Username;
            referenceUserEntityAttr?.Description = "Login name of the user.";

            // Password follows the same find-or-create steps: lookup by name, creation only on a
            // visible entity, then properties written through null-conditional access so nothing
            // happens when it is absent.
            referenceUserEntityAttr = referenceUserEntity.Attributes.FirstOrDefault(attr => attr.Name == "Password");
            if (referenceUserEntityAttr == null && !referenceUserEntity.Hidden)
            {
                // A new Password attribute is built with the User_Password key, matching the
                // OriginalKey written further down.
                referenceUserEntityAttr = new ReferenceEntityAttribute(referenceUserEntity, "Password", FixedKeys.User_Password);
            }
            referenceUserEntityAttr?.SetName("Password");
            // Password takes the same length of 256 as Name.
            referenceUserEntityAttr?.SetLength("256");
            // Password is stored as Text, resolved against this eSpace like the other text
            // attributes.
            referenceUserEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            referenceUserEntityAttr?.Label = "Password";
            if (!referenceUserEntity.Hidden)
                referenceUserEntityAttr?.OriginalKey = FixedKeys.User_Password;
            // The description is reapplied on each call when the attribute exists.
            referenceUserEntityAttr?.Description = "Login password of the user.";

            // Email is looked up and created in the same way as the attributes above, but its type
            // below resolves TypeKind.Email instead of Text.
            referenceUserEntityAttr = referenceUserEntity.Attributes.FirstOrDefault(attr => attr.Name == "Email");
            if (referenceUserEntityAttr == null && !referenceUserEntity.Hidden)
            {
                // A new Email attribute is created only on a visible entity, with the User_Email
                // key.
                referenceUserEntityAttr = new ReferenceEntityAttribute(referenceUserEntity, "Email", FixedKeys.User_Email);
            }
            referenceUserEntityAttr?.SetName("Email");
            // The length of 250 is set before the type, in the same order used for the Text
            // attributes.
            referenceUserEntityAttr?.SetLength("250");
            // The Email type kind is used here, so this attribute is not resolved as plain Text.
            referenceUserEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Email, eSpace);
            referenceUserEntityAttr?.Label = "Email";
            if (!referenceUserEntity.Hidden)
                referenceUserEntityAttr?.OriginalKey = FixedKeys.User_Email;
            referenceUserEntityAttr?.Description = "Email contact of the user.";

            // MobilePhone is handled like the other attributes: lookup by name, creation only
            // while the entity is visible.
            referenceUserEntityAttr = referenceUserEntity.Attributes.FirstOrDefault(attr => attr.Name == "MobilePhone");
            if (referenceUserEntityAttr == null && !referenceUserEntity.Hidden)
            {
                // The new attribute is named MobilePhone with no space, and the name lookup above
                // depends on that exact spelling.
                referenceUserEntityAttr = new ReferenceEntityAttribute(referenceUserEntity, "MobilePhone", FixedKeys.User_MobilePhone);
            }
            referenceUserEntityAttr?.SetName("MobilePhone");
            // A length of 20 is set for the phone number before its type is resolved.
            referenceUserEntityAttr?.SetLength("20");
            // The PhoneNumber type kind is used, so this attribute is not resolved as plain Text.
            referenceUserEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.PhoneNumber, eSpace);
            // The label, Mobile Phone, has a space while the attribute name MobilePhone does not;
            // only the name is used by the lookup.
            referenceUserEntityAttr?.Label = "Mobile Phone";
            if (!referenceUserEntity.Hidden)
                referenceUserEntityAttr?.OriginalKey = FixedKeys.User_MobilePhone;
            referenceUserEntityAttr?.Description = "Mobile phone number of the user.";

            // External_Id is looked up by its full name with the underscore, so a change to that
            // spelling would make the lookup miss.
            referenceUserEntityAttr = referenceUserEntity.Attributes.FirstOrDefault(attr => attr.Name == "External_Id");
            if (referenceUserEntityAttr == null && !referenceUserEntity.Hidden)
            {
                // A new External_Id attribute receives the User_External_Id key and is created
                // only on a visible entity.
                referenceUserEntityAttr = new ReferenceEntityAttribute(referenceUserEntity, "External_Id", FixedKeys.User_External_Id);
            }
            referenceUserEntityAttr?.SetName("External_Id");
            // External_Id is given a length of 36 before its Text type is resolved.
            referenceUserEntityAttr?.SetLength("36");
            referenceUserEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            // The label is External, shorter than the attribute name External_Id; the lookup uses
            // only the name.
            referenceUserEntityAttr?.Label = "External";
            if (!referenceUserEntity.Hidden)
                referenceUserEntityAttr?.OriginalKey = FixedKeys.User_External_Id;
            // The description is reapplied on each call when the attribute exists.
            referenceUserEntityAttr?.Description = "The user identifier in an external system to the Platform.";

            // Creation_Date is found by name like the others, and a missing one is created only
            // while the entity is visible.
            referenceUserEntityAttr = referenceUserEntity.Attributes.FirstOrDefault(attr => attr.Name == "Creation_Date");
            if (referenceUserEntityAttr == null && !referenceUserEntity.Hidden)
            {
                // The new attribute takes the User_Creation_Date key, which is written again below
                // on a visible entity.
                referenceUserEntityAttr = new ReferenceEntityAttribute(referenceUserEntity, "Creation_Date", FixedKeys.User_Creation_Date);
            }
            referenceUserEntityAttr?.SetName("Creation_Date");
            // Creation_Date is mandatory, while Last_Login below is not, so a user can exist
            // without ever having logged in.
            referenceUserEntityAttr?.IsMandatory = true;
            // Creation_Date is a LocalDateTime and no SetLength call is made for it, unlike the
            // text-based attributes above.
            referenceUserEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.LocalDateTime, eSpace);
            // The label has a space where the attribute name has an underscore; only the name is
            // used by the lookup.
            referenceUserEntityAttr?.Label = "Creation Date";
            if (!referenceUserEntity.Hidden)
                referenceUserEntityAttr?.OriginalKey = FixedKeys.User_Creation_Date;
            referenceUserEntityAttr?.Description = "The date the user was created.";

            // Last_Login is found by name and created only on a visible entity, like the
            // attributes before it.
            referenceUserEntityAttr = referenceUserEntity.Attributes.FirstOrDefault(attr => attr.Name == "Last_Login");
            if (referenceUserEntityAttr == null && !referenceUserEntity.Hidden)
            {
                // The new attribute receives the User_Last_Login key.
                referenceUserEntityAttr = new ReferenceEntityAttribute(referenceUserEntity, "Last_Login", FixedKeys.User_Last_Login);
            }
            // No IsMandatory line follows for Last_Login, so the attribute keeps whatever
            // mandatory value it already has or was created with.
            referenceUserEntityAttr?.SetName("Last_Login");
            // Last_Login uses the same LocalDateTime type as Creation_Date and has no length set.
            referenceUserEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.LocalDateTime, eSpace);
            referenceUserEntityAttr?.Label = "Last Login";
            if (!referenceUserEntity.Hidden)
                referenceUserEntityAttr?.OriginalKey = FixedKeys.User_Last_Login;
            // The description is reapplied on each call when the attribute exists.
            referenceUserEntityAttr?.Description = "Last time the user logged in the application.";

            // Is_Active is the last User attribute; it is found by name and created only while the
            // entity is visible.
            referenceUserEntityAttr = referenceUserEntity.Attributes.FirstOrDefault(attr => attr.Name == "Is_Active");
            if (referenceUserEntityAttr == null && !referenceUserEntity.Hidden)
            {
                // The new Is_Active attribute receives the User_Is_Active key.
                referenceUserEntityAttr = new ReferenceEntityAttribute(referenceUserEntity, "Is_Active", FixedKeys.User_Is_Active);
            }
            referenceUserEntityAttr?.SetName("Is_Active");
            // Is_Active is made mandatory on every call.
            referenceUserEntityAttr?.IsMandatory = true;
            // The default is given as the literal text "True", and the attribute is also
            // mandatory.
            referenceUserEntityAttr?.SetDefaultValue("True");
            // The Boolean type is resolved after the default value "True" has been written,
            // whereas ListSort's Ascending parameter writes its type before its default.
            referenceUserEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace);
            // The label, Is Active, has a space where the attribute name has an underscore.
            referenceUserEntityAttr?.Label = "Is Active";
            if (!referenceUserEntity.Hidden)
                referenceUserEntityAttr?.OriginalKey = FixedKeys.User_Is_Active;
            // The description is reapplied on each call when the attribute exists.
            referenceUserEntityAttr?.Description = "Indicates if the user is still active.";
            // Is_Active is registered as the entity's active flag.
            referenceUserEntity.IsActive = referenceUserEntityAttr;


            // The index is matched by its fixed key, while the attribute inside it is matched by
            // name.
            ReferenceEntityIndex referenceUserEntityIndex = referenceUserEntity.EntityIndices.FirstOrDefault(index => index.OriginalKey == FixedKeys.User_UsernameIndex);
            // The index uses the same visibility gate as the attributes. On a hidden User with no
            // stored index, the local stays null and every index line below does nothing.
            if (referenceUserEntityIndex == null && !referenceUserEntity.Hidden)
            {
                // A new index is named Username and keyed with User_UsernameIndex, the key the
                // lookup above searches for.
                referenceUserEntityIndex = new ReferenceEntityIndex(referenceUserEntity, "Username", FixedKeys.User_UsernameIndex);
            }
            // SetName and OriginalKey are written again for a found index, and the key written is
            // the one the lookup used, so the next call finds the same index.
            referenceUserEntityIndex?.SetName("Username");
            referenceUserEntityIndex?.OriginalKey = FixedKeys.User_UsernameIndex;

            // The lookup yields null when the index itself is null, and in that case no index
            // attribute is created.
            ReferenceEntityIndexAttribute referenceUserEntityIndexAttr = referenceUserEntityIndex?.IndexAttributes.FirstOrDefault(indexAttr => indexAttr.Attribute.Name == "Username");
            // An index attribute is added only when none refers to an attribute named Username,
            // the index exists, and the entity is visible. A found index attribute is left as it
            // is, with nothing written to it.
            if (referenceUserEntityIndexAttr == null && referenceUserEntityIndex != null && !referenceUserEntity.Hidden)
            {
                // Single throws when there is no attribute named "Username" or more than one. The
                // Username attribute is created above under the same visibility condition, so it
                // is normally present here.
                _ = new ReferenceEntityIndexAttribute(referenceUserEntityIndex, referenceUserEntityIndex.Parent.Attributes.Single(attr => attr.Name == "Username"));
            }


            // isNew is reset before each entity so a value left over from the previous entity
            // cannot leak into this one.
            ReferenceEntity referenceTenantEntity = serviceCenterReference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Tenant);
            isNew = false;
            // The Tenant block repeats the User pattern without attributes: lookup by key,
            // creation when missing, name set once, then original name, key and description
            // written on every call.
            if (referenceTenantEntity == null)
            {
                // isNew turns true only in this branch, so the later name and Hidden writes apply
                // only to a Tenant created on this call.
                isNew = true;
                // The new Tenant entity gets Tenant as its name and as its original name, with the
                // Tenant key.
                referenceTenantEntity = new ReferenceEntity(serviceCenterReference, "Tenant", FixedKeys.Tenant, "Tenant");
            }
            // A Tenant the developer renamed keeps its name, because the name is set only on
            // creation, while OriginalName on the next line is still reset to Tenant.
            if (referenceTenantEntity != null && isNew) referenceTenantEntity.SetName("Tenant");
            referenceTenantEntity?.OriginalName = "Tenant";
            // The key written equals the lookup key, keeping the next lookup pointed at this
            // entity.
            referenceTenantEntity?.OriginalKey = FixedKeys.Tenant;
            referenceTenantEntity?.Description = "Disjoint set of users, processes, and application data. Tenants are shared across modules " +
                "with the same user provider (defined in Service Studio). Used to segment data, users, and processes in a multi-tenant scenario.";
            // Unlike User, a newly created Tenant is always hidden, whatever kind of eSpace this
            // is. The same applies to the other platform entities below.
            if (isNew) referenceTenantEntity.Hidden = true;


            //Activity Entity
            ReferenceEntity referenceActivityEntity = serviceCenterReference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Activity);
            // Worked case: if Activity is found, isNew stays false, so the name and Hidden writes
            // are skipped and only OriginalName, OriginalKey, Description and ExposeReadOnly are
            // rewritten.
            isNew = false;
            if (referenceActivityEntity == null)
            {
                isNew = true;
                // The new Activity entity uses Activity for its name and its original name.
                referenceActivityEntity = new ReferenceEntity(serviceCenterReference, "Activity", FixedKeys.Activity, "Activity");
            }
            // The name is written only for a newly created Activity, so a renamed one keeps its
            // name.
            if (referenceActivityEntity != null && isNew) referenceActivityEntity.SetName("Activity");
            referenceActivityEntity?.OriginalName = "Activity";
            referenceActivityEntity?.OriginalKey = FixedKeys.Activity;
            // The description is reapplied on each call.
            referenceActivityEntity?.Description = "Process activity instance";
            // Activity is exposed read-only, the opposite of the ExposeReadOnly = false set on
            // User.
            referenceActivityEntity?.ExposeReadOnly = true; // Entirely readonly since it the process' event log
            // Because Hidden is written only when isNew is true, an existing Activity entity that
            // is visible in the eSpace stays visible across calls.
            if (isNew) referenceActivityEntity.Hidden = true;


            //Role Entity
            ReferenceEntity referenceRoleEntity = serviceCenterReference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Role);
            // isNew is cleared before the Role lookup so that the Activity outcome does not carry
            // over into Role.
            isNew = false;
            if (referenceRoleEntity == null)
            {
                isNew = true;
                // A new Role entity is built with Role as name and original name and the Role key.
                referenceRoleEntity = new ReferenceEntity(serviceCenterReference, "Role", FixedKeys.Role, "Role");
            }
            // The name is written only at creation, so a renamed Role keeps its name.
            if (referenceRoleEntity != null && isNew) referenceRoleEntity.SetName("Role");
            referenceRoleEntity?.OriginalName = "Role";
            referenceRoleEntity?.OriginalKey = FixedKeys.Role;
            // The description is reapplied on every call.
            referenceRoleEntity?.Description = "Module specific roles as defined in Service Studio. Old roles are kept as inactive.";
            // Role and User are the entities here that expose process events.
            referenceRoleEntity?.ExposeProcessEvents = true;
            // A newly created Role starts hidden; an existing Role keeps its stored Hidden value.
            if (isNew) referenceRoleEntity.Hidden = true;


            //Sent email Entity
            ReferenceEntity referenceSentEmailEntity = serviceCenterReference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.SentEmail);
            // isNew is cleared again before the Sent_Email lookup.
            isNew = false;
            if (referenceSentEmailEntity == null)
            {
                isNew = true;
                // The entity name Sent_Email, with an underscore, is passed both as name and as
                // original name.
                referenceSentEmailEntity = new ReferenceEntity(serviceCenterReference, "Sent_Email", FixedKeys.SentEmail, "Sent_Email");
            }
            // The name is written only at creation, so a renamed Sent_Email keeps its name.
            if (referenceSentEmailEntity != null && isNew) referenceSentEmailEntity.SetName("Sent_Email");
            referenceSentEmailEntity?.OriginalName = "Sent_Email";
            referenceSentEmailEntity?.OriginalKey = FixedKeys.SentEmail;
            referenceSentEmailEntity?.Description = "Emails pending and sent by the platform.";
            // Only a Sent_Email created on this call is hidden; a found one keeps its visibility.
            if (isNew) referenceSentEmailEntity.Hidden = true;


            //Group Entity
            ReferenceEntity referenceGroupEntity = serviceCenterReference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Group);
            // isNew is cleared before the Group lookup.
            isNew = false;
            if (referenceGroupEntity == null)
            {
                isNew = true;
                // A new Group entity uses Group for its name and original name.
                referenceGroupEntity = new ReferenceEntity(serviceCenterReference, "Group", FixedKeys.Group, "Group");
            }
            // The name is written only at creation, so a renamed Group keeps its name.
            if (referenceGroupEntity != null && isNew) referenceGroupEntity.SetName("Group");
            referenceGroupEntity?.OriginalName = "Group";
            referenceGroupEntity?.OriginalKey = FixedKeys.Group;
            referenceGroupEntity?.Description = "Set of users managed in runtime. ";
            // Only a Group created on this call is hidden.
            if (isNew) referenceGroupEntity.Hidden = true;


            //Process Entity
            ReferenceEntity referenceProcessEntity = serviceCenterReference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Process);
            // isNew is cleared before the Process lookup.
            isNew = false;
            if (referenceProcessEntity == null)
            {
                isNew = true;
                // A new Process entity uses Process for its name and original name.
                referenceProcessEntity = new ReferenceEntity(serviceCenterReference, "Process", FixedKeys.Process, "Process");
            }
            // The name is written only at creation, so a renamed Process keeps its name.
            if (referenceProcessEntity != null && isNew) referenceProcessEntity.SetName("Process");
            referenceProcessEntity?.OriginalName = "Process";
            referenceProcessEntity?.OriginalKey = FixedKeys.Process;
            referenceProcessEntity?.Description = "Process instances.";

            // Only a Process created on this call is hidden; a found one keeps its stored value.
            if (isNew) referenceProcessEntity.Hidden = true;


            //Espace Entity
            ReferenceEntity referenceEspaceEntity = serviceCenterReference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.Espace);
            // isNew is cleared before the Espace lookup.
            isNew = false;
            if (referenceEspaceEntity == null)
            {
                isNew = true;
                // A new Espace entity uses Espace for its name and original name.
                referenceEspaceEntity = new ReferenceEntity(serviceCenterReference, "Espace", FixedKeys.Espace, "Espace");
            }
            // The name is written only at creation, so a renamed Espace keeps its name.
            if (referenceEspaceEntity != null && isNew) referenceEspaceEntity.SetName("Espace");
            referenceEspaceEntity?.OriginalName = "Espace";
            referenceEspaceEntity?.OriginalKey = FixedKeys.Espace;
            referenceEspaceEntity?.Description = "Modules defined in Service Studio. Older and deleted modules are kept as inactive.";
            // Only an Espace created on this call is hidden.
            if (isNew) referenceEspaceEntity.Hidden = true;

            //RuntimeKind
            ReferenceEntity referenceRuntimeKindEntity = serviceCenterReference.ReferenceEntities.FirstOrDefault(entity => entity.OriginalKey == FixedKeys.RuntimeKind);
            // isNew is cleared before the RuntimeKind lookup, the last entity in this method.
            isNew = false;
            if (referenceRuntimeKindEntity == null)
            {
                isNew = true;
                // A new RuntimeKind entity uses RuntimeKind for its name and original name.
                referenceRuntimeKindEntity = new ReferenceEntity(serviceCenterReference, "RuntimeKind", FixedKeys.RuntimeKind, "RuntimeKind");
            }
            // The name is written only at creation, so a renamed RuntimeKind keeps its name.
            if (referenceRuntimeKindEntity != null && isNew) referenceRuntimeKindEntity.SetName("RuntimeKind");
            referenceRuntimeKindEntity?.OriginalName = "RuntimeKind";
            referenceRuntimeKindEntity?.OriginalKey = FixedKeys.RuntimeKind;
            // Hidden is set before the Id attribute lookup, so a newly created RuntimeKind skips
            // attribute creation right away.
            if (isNew) referenceRuntimeKindEntity.Hidden = true;
            // RuntimeKind is marked as a static entity on every call, not only when it is created.
            referenceRuntimeKindEntity?.IsStaticEntity = true;

            // RuntimeKind gets a single attribute, Id, found by name like the User attributes and
            // created only while the entity is visible.
            ReferenceEntityAttribute referenceRuntimeKindEntityAttr = referenceRuntimeKindEntity.Attributes.FirstOrDefault(attr => attr.Name == "Id");
            if (referenceRuntimeKindEntityAttr == null && !referenceRuntimeKindEntity.Hidden)
            {
                // The new Id attribute receives the RuntimeKind_Id key, which the OriginalKey line
                // further down writes again on a visible entity.
                referenceRuntimeKindEntityAttr = new ReferenceEntityAttribute(referenceRuntimeKindEntity, "Id", FixedKeys.RuntimeKind_Id);
            }
            // The name written equals the name searched for, so the lookup keeps matching on the
            // next call.
            referenceRuntimeKindEntityAttr?.SetName("Id");
            // The identifier is made mandatory on every call.
            referenceRuntimeKindEntityAttr?.IsMandatory = true;
            // The identifier is Text and not auto-numbered, unlike the Integer auto-number Id of
            // User.
            referenceRuntimeKindEntityAttr?.Type = (AbstractDatabaseType)ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            // AutoNumber.No is written on every call, so an auto-number setting stored on this
            // attribute is cleared.
            referenceRuntimeKindEntityAttr?.IsAutoNumber = AutoNumber.No;
            // The label Id matches the attribute name.
            referenceRuntimeKindEntityAttr?.Label = "Id";
            if (!referenceRuntimeKindEntity.Hidden)
                referenceRuntimeKindEntityAttr?.OriginalKey = FixedKeys.RuntimeKind_Id;
            // Records referenced through this identifier cannot be deleted.
            referenceRuntimeKindEntityAttr?.DeleteRule = DeleteRule.DO_NOT_ALLOW_DELETE;
            // When the entity is hidden and has no Id attribute, null is assigned as the
            // identifier.
            referenceRuntimeKindEntity.Identifier = referenceRuntimeKindEntityAttr;


            // Reference AbortTransaction
            ReferenceAction referenceActionAbortTransaction = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.AbortTransaction));
            // A server action is created only when the eSpace is loading or is registered. In the
            // new runtime it is also created only if its key is not listed in
            // ObjectsNonAvailableInNewRuntime. An existing action is reused and updated even when
            // these conditions are not met.
            if (referenceActionAbortTransaction == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.AbortTransaction)))
                referenceActionAbortTransaction = new ReferenceAction(serviceCenterReference, "AbortTransaction", FixedKeys.AbortTransaction);
            // Unlike entities, actions get their name reapplied on every call, so a stored name is
            // reset to the canonical one.
            referenceActionAbortTransaction?.SetName("AbortTransaction");
            // OriginalName and OriginalKey are written as they are for entities; the key equals
            // the one used in the lookup, so repeat calls find this action again and do not build
            // a second AbortTransaction.
            referenceActionAbortTransaction?.OriginalName = "AbortTransaction";
            referenceActionAbortTransaction?.OriginalKey = FixedKeys.AbortTransaction;
            // AbortTransaction has no parameters and no Image here, so only its name, original
            // name, key and description are maintained.
            referenceActionAbortTransaction?.Description = "Issues a database ROLLBACK command that undoes all changes performed on the database since the last commit.";

            // Reference LogMessage
            ReferenceAction referenceActionLogMessage = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.LogMessage));
            // Because of && short-circuiting, IsLoading, IsUnregisteredESpace and the new-runtime
            // list are consulted only when no LogMessage action was found.
            if (referenceActionLogMessage == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.LogMessage)))
                referenceActionLogMessage = new ReferenceAction(serviceCenterReference, "LogMessage", FixedKeys.LogMessage);
            // The name is reapplied on every call, so a renamed LogMessage is reset to LogMessage.
            referenceActionLogMessage?.SetName("LogMessage");
            referenceActionLogMessage?.OriginalName = "LogMessage";
            referenceActionLogMessage?.OriginalKey = FixedKeys.LogMessage;
            // The server LogMessage has no Image, unlike the list actions further down.
            referenceActionLogMessage?.Description = "Registers information that can be presented in Service Center in the module general log.";

            // Parameters are matched by key within their parent action. They are created only when
            // that action exists and the eSpace is loading or registered; the new-runtime list is
            // not checked at this level.
            ReferenceGenericInputParameter referenceActionLogMessageParameterMessage = referenceActionLogMessage?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.LogMessage_Message);
            // Worked case: if LogMessage was not created because its key is in the new-runtime
            // list, the action is null, the lookup above yields null, the != null test here fails,
            // and both parameters are skipped.
            if (referenceActionLogMessageParameterMessage == null && referenceActionLogMessage != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionLogMessageParameterMessage = new ReferenceGenericInputParameter(referenceActionLogMessage, "Message", FixedKeys.LogMessage_Message);
            // The first parameter leaves Index unset, and the next one uses 1.
            referenceActionLogMessageParameterMessage?.OriginalKey = FixedKeys.LogMessage_Message;
            // Parameters are matched by key, so writing the name here resets a renamed parameter
            // without affecting how it is found.
            referenceActionLogMessageParameterMessage?.SetName("Message");
            // Message is mandatory on every call.
            referenceActionLogMessageParameterMessage?.IsMandatory = true;
            // Parameter types take the Resolve result as it is, with no cast, unlike the entity
            // attributes, which cast to AbstractDatabaseType.
            referenceActionLogMessageParameterMessage?.Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            // The description is reapplied on each call when the parameter exists.
            referenceActionLogMessageParameterMessage?.Description = "The message to add to the module general log.";

            // The variable is reused here for the second parameter.
            referenceActionLogMessageParameterMessage = referenceActionLogMessage?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.LogMessage_ModuleName);
            // The ModuleName parameter uses the same gate as Message: the parent action must exist
            // and the eSpace must be loading or registered.
            if (referenceActionLogMessageParameterMessage == null && referenceActionLogMessage != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionLogMessageParameterMessage = new ReferenceGenericInputParameter(referenceActionLogMessage, "ModuleName", FixedKeys.LogMessage_ModuleName);
            // The key is written first and equals the lookup key, so a later call finds this
            // ModuleName parameter again.
            referenceActionLogMessageParameterMessage?.OriginalKey = FixedKeys.LogMessage_ModuleName;
            // Index orders the parameters. Message comes first and ModuleName second.
            referenceActionLogMessageParameterMessage?.Index = 1;
            referenceActionLogMessageParameterMessage?.SetName("ModuleName");
            // ModuleName is mandatory, so both LogMessage parameters must be supplied.
            referenceActionLogMessageParameterMessage?.IsMandatory = true;
            // ModuleName is Text, the same as Message.
            referenceActionLogMessageParameterMessage?.Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            referenceActionLogMessageParameterMessage?.Description = "The name of the module to be associated with the log message.";

            // Reference CommitTransaction
            ReferenceAction referenceActionCommitTransaction = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.CommitTransaction));
            // CommitTransaction goes through the same three-part creation gate as
            // AbortTransaction.
            if (referenceActionCommitTransaction == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.CommitTransaction)))
                referenceActionCommitTransaction = new ReferenceAction(serviceCenterReference, "CommitTransaction", FixedKeys.CommitTransaction);
            // The name is reapplied on every call, resetting a renamed CommitTransaction.
            referenceActionCommitTransaction?.SetName("CommitTransaction");
            referenceActionCommitTransaction?.OriginalName = "CommitTransaction";
            referenceActionCommitTransaction?.OriginalKey = FixedKeys.CommitTransaction;
            // CommitTransaction, like AbortTransaction, has no parameters and no Image here.
            referenceActionCommitTransaction?.Description = "Issues a database COMMIT command that makes effective all changes done on the database since the last commit.";

            // Reference ListAppend
            ReferenceAction referenceActionListAppend = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListAppend));
            // ListAppend is created under the same conditions as the other server actions; an
            // existing one is always updated below.
            if (referenceActionListAppend == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListAppend)))
                referenceActionListAppend = new ReferenceAction(serviceCenterReference, "ListAppend", FixedKeys.ListAppend);
            // The name is reapplied on each call.
            referenceActionListAppend?.SetName("ListAppend");
            referenceActionListAppend?.OriginalName = "ListAppend";
            referenceActionListAppend?.OriginalKey = FixedKeys.ListAppend;
            // The description is reapplied on each call.
            referenceActionListAppend?.Description = "Adds an element to the end of a list.";
            // The icon path must match an embedded resource name, or no image is loaded.
            referenceActionListAppend?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAppend.ico");

            // The List parameter is matched by the ListAppend_RecordList key, so its displayed
            // name List can differ from its key without affecting the match.
            ReferenceGenericInputParameter referenceActionListAppendListParam = referenceActionListAppend?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAppend_RecordList);
            if (referenceActionListAppendListParam == null && referenceActionListAppend != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListAppendListParam = new ReferenceGenericInputParameter(referenceActionListAppend, "List", FixedKeys.ListAppend_RecordList);
            // The key written equals the lookup key.
            referenceActionListAppendListParam?.OriginalKey = FixedKeys.ListAppend_RecordList;
            referenceActionListAppendListParam?.SetName("List");
            // The list argument is mandatory.
            referenceActionListAppendListParam?.IsMandatory = true;
            // List parameters use the generic record list type. Element parameters use the generic
            // record type, so any record list can be passed.
            referenceActionListAppendListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            // The description is reapplied on each call when the parameter exists.
            referenceActionListAppendListParam?.Description = "The list to add the element to.";

            // Element is found by its own key in the same InputParameters collection as List.
            ReferenceGenericInputParameter referenceActionListAppendElementParam = referenceActionListAppend?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAppend_Record);
            if (referenceActionListAppendElementParam == null && referenceActionListAppend != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListAppendElementParam = new ReferenceGenericInputParameter(referenceActionListAppend, "Element", FixedKeys.ListAppend_Record);
            referenceActionListAppendElementParam?.OriginalKey = FixedKeys.ListAppend_Record;
            // Element sits at Index 1, after List, so the list is passed first and the element
            // second.
            referenceActionListAppendElementParam?.Index = 1;
            referenceActionListAppendElementParam?.SetName("Element");
            // The element is mandatory, like the list.
            referenceActionListAppendElementParam?.IsMandatory = true;
            referenceActionListAppendElementParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceActionListAppendElementParam?.Description = "The element to be added to the end of the list.";

            // Reference ListAppendAll
            ReferenceAction referenceActionListAppendAll = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListAppendAll));
            // ListAppendAll is created under the same gate as the other server actions.
            if (referenceActionListAppendAll == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListAppendAll)))
                referenceActionListAppendAll = new ReferenceAction(serviceCenterReference, "ListAppendAll", FixedKeys.ListAppendAll);
            // The name is reapplied on each call.
            referenceActionListAppendAll?.SetName("ListAppendAll");
            referenceActionListAppendAll?.OriginalName = "ListAppendAll";
            referenceActionListAppendAll?.OriginalKey = FixedKeys.ListAppendAll;
            referenceActionListAppendAll?.Description = "Adds the elements of the source list to the end of the destination list.";
            // Each list action loads its icon from the embedded resources on every call, including
            // when the action already existed.
            referenceActionListAppendAll?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAppendAll.ico");

            // The destination list comes first and the source list has Index 1, so the appended
            // elements come from the second argument.
            ReferenceGenericInputParameter referenceActionListAppendAllDestinationListParam = referenceActionListAppendAll?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAppendAll_RecordList);
            // The destination parameter is created with the name List and the
            // ListAppendAll_RecordList key.
            if (referenceActionListAppendAllDestinationListParam == null && referenceActionListAppendAll != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListAppendAllDestinationListParam = new ReferenceGenericInputParameter(referenceActionListAppendAll, "List", FixedKeys.ListAppendAll_RecordList);
            referenceActionListAppendAllDestinationListParam?.OriginalKey = FixedKeys.ListAppendAll_RecordList;
            referenceActionListAppendAllDestinationListParam?.SetName("List");
            // The destination list is mandatory.
            referenceActionListAppendAllDestinationListParam?.IsMandatory = true;
            // The destination is typed as the generic record list.
            referenceActionListAppendAllDestinationListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListAppendAllDestinationListParam?.Description = "The destination List.";

            // The source parameter is keyed ListAppendAll_RecordsToAppend but named SourceList; it
            // is matched by the key, not the name.
            ReferenceGenericInputParameter referenceActionListAppendAllOriginListParam = referenceActionListAppendAll?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAppendAll_RecordsToAppend);
            if (referenceActionListAppendAllOriginListParam == null && referenceActionListAppendAll != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListAppendAllOriginListParam = new ReferenceGenericInputParameter(referenceActionListAppendAll, "SourceList", FixedKeys.ListAppendAll_RecordsToAppend);
            referenceActionListAppendAllOriginListParam?.OriginalKey = FixedKeys.ListAppendAll_RecordsToAppend;
            // Index 1 places SourceList after the destination List.
            referenceActionListAppendAllOriginListParam?.Index = 1;
            referenceActionListAppendAllOriginListParam?.SetName("SourceList");
            // The source list is mandatory too.
            referenceActionListAppendAllOriginListParam?.IsMandatory = true;
            // The source is also a generic record list, so both arguments share the same generic
            // type.
            referenceActionListAppendAllOriginListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListAppendAllOriginListParam?.Description = "The list whose elements will be added.";

            // Reference ListClear
            ReferenceAction referenceActionListClear = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListClear));
            // ListClear goes through the same creation gate as the other server actions.
            if (referenceActionListClear == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListClear)))
                referenceActionListClear = new ReferenceAction(serviceCenterReference, "ListClear", FixedKeys.ListClear);
            // The name is reapplied on each call.
            referenceActionListClear?.SetName("ListClear");
            referenceActionListClear?.OriginalName = "ListClear";
            referenceActionListClear?.OriginalKey = FixedKeys.ListClear;
            // The description is reapplied on each call.
            referenceActionListClear?.Description = "Removes all elements from a list.";
            referenceActionListClear?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListClear.ico");

            // ListClear has a single parameter, so no Index is written for it, as with the first
            // parameter of the other actions.
            ReferenceGenericInputParameter referenceActionListClearRecordListParam = referenceActionListClear?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListClear_RecordList);
            if (referenceActionListClearRecordListParam == null && referenceActionListClear != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListClearRecordListParam = new ReferenceGenericInputParameter(referenceActionListClear, "List", FixedKeys.ListClear_RecordList);
            referenceActionListClearRecordListParam?.OriginalKey = FixedKeys.ListClear_RecordList;
            referenceActionListClearRecordListParam?.SetName("List");
            // The list to clear is mandatory.
            referenceActionListClearRecordListParam?.IsMandatory = true;
            referenceActionListClearRecordListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListClearRecordListParam?.Description = "The list to remove the elements from.";

            // Reference ListFilter
            ReferenceAction referenceActionListFilter = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListFilter));
            // ListFilter goes through the same creation gate; when it is missing and may not be
            // created, its two inputs and its output are all skipped.
            if (referenceActionListFilter == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListFilter)))
                referenceActionListFilter = new ReferenceAction(serviceCenterReference, "ListFilter", FixedKeys.ListFilter);
            // The name is reapplied on each call.
            referenceActionListFilter?.SetName("ListFilter");
            referenceActionListFilter?.OriginalName = "ListFilter";
            referenceActionListFilter?.OriginalKey = FixedKeys.ListFilter;
            // The description is reapplied on each call.
            referenceActionListFilter?.Description = "Returns a new list with the elements from the List parameter satisfying the given condition.";
            referenceActionListFilter?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListFilter.ico");

            // SourceList is the first input and is keyed ListFilter_SourceList, so it leaves Index
            // unset.
            ReferenceGenericInputParameter referenceActionListFilterParameterList = referenceActionListFilter?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListFilter_SourceList);
            if (referenceActionListFilterParameterList == null && referenceActionListFilter != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListFilterParameterList = new ReferenceGenericInputParameter(referenceActionListFilter, "SourceList", FixedKeys.ListFilter_SourceList);
            referenceActionListFilterParameterList?.OriginalKey = FixedKeys.ListFilter_SourceList;
            referenceActionListFilterParameterList?.SetName("SourceList");
            // The source list is mandatory.
            referenceActionListFilterParameterList?.IsMandatory = true;
            referenceActionListFilterParameterList?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListFilterParameterList?.Description = "The list that contains the elements to which to apply the condition.";

            // Condition is found by the ListFilter_Condition key in the same input collection.
            ReferenceGenericInputParameter referenceActionListFilterParameterCondition = referenceActionListFilter?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListFilter_Condition);
            if (referenceActionListFilterParameterCondition == null && referenceActionListFilter != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListFilterParameterCondition = new ReferenceGenericInputParameter(referenceActionListFilter, "Condition", FixedKeys.ListFilter_Condition);
            referenceActionListFilterParameterCondition?.OriginalKey = FixedKeys.ListFilter_Condition;
            // Condition is the second input, at Index 1.
            referenceActionListFilterParameterCondition?.Index = 1;
            referenceActionListFilterParameterCondition?.SetName("Condition");
            // The condition must be supplied.
            referenceActionListFilterParameterCondition?.IsMandatory = true;
            // LambdaParameterType makes Condition an expression evaluated once per list element of
            // the generic record type, and Type Boolean is the type of its result.
            referenceActionListFilterParameterCondition?.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceActionListFilterParameterCondition?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceActionListFilterParameterCondition?.Description = "The boolean expression to check for on each element of the list.";

            // The output is searched in OutputParameters, a collection separate from the inputs,
            // and a missing one is created as a ReferenceGenericOutputParameter.
            ReferenceGenericOutputParameter referenceActionListFilterParameterFilteredList = referenceActionListFilter?.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListFilter_FilteredList);
            if (referenceActionListFilterParameterFilteredList == null && referenceActionListFilter != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListFilterParameterFilteredList = new ReferenceGenericOutputParameter(referenceActionListFilter, "FilteredList", FixedKeys.ListFilter_FilteredList);
            // The key written equals the lookup key, so the next call finds this output again.
            referenceActionListFilterParameterFilteredList?.OriginalKey = FixedKeys.ListFilter_FilteredList;
            // Output indexes continue after the inputs. Here the two inputs use 0 and 1, so the
            // output gets 2.
            referenceActionListFilterParameterFilteredList?.Index = 2;
            referenceActionListFilterParameterFilteredList?.SetName("FilteredList");
            // The filtered result has the same generic record list type as the source list.
            referenceActionListFilterParameterFilteredList?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListFilterParameterFilteredList?.Description = "A new list with the elements that satisfy the condition.";


            // Reference ListSort
            ReferenceAction referenceActionListSort = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListSort));
            // ListSort goes through the same creation gate as the other server actions.
            if (referenceActionListSort == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListSort)))
                referenceActionListSort = new ReferenceAction(serviceCenterReference, "ListSort", FixedKeys.ListSort);
            // The name is reapplied on each call.
            referenceActionListSort?.SetName("ListSort");
            referenceActionListSort?.OriginalName = "ListSort";
            referenceActionListSort?.OriginalKey = FixedKeys.ListSort;
            // The description is reapplied on each call.
            referenceActionListSort?.Description = "Sorts the elements of the List parameter by the given criteria.";
            referenceActionListSort?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListSort.ico");

            //List
            ReferenceGenericInputParameter referenceActionListSortParam = referenceActionListSort?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListSort_List);
            // One local serves all three ListSort parameters; each reassignment starts a fresh
            // lookup by a different key, after all writes for the previous parameter are done.
            if (referenceActionListSortParam == null && referenceActionListSort != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListSortParam = new ReferenceGenericInputParameter(referenceActionListSort, "List", FixedKeys.ListSort_List);
            referenceActionListSortParam?.OriginalKey = FixedKeys.ListSort_List;
            referenceActionListSortParam?.SetName("List");
            // The list to sort is mandatory.
            referenceActionListSortParam?.IsMandatory = true;
            referenceActionListSortParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListSortParam?.Description = "The list that contains the elements to sort by the given criteria.";

            //By
            referenceActionListSortParam = referenceActionListSort?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListSort_By);
            // The By parameter is created under the same gate, with the ListSort_By key.
            if (referenceActionListSortParam == null && referenceActionListSort != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListSortParam = new ReferenceGenericInputParameter(referenceActionListSort, "By", FixedKeys.ListSort_By);
            referenceActionListSortParam?.OriginalKey = FixedKeys.ListSort_By;
            // By takes Index 1, after List.
            referenceActionListSortParam?.Index = 1;
            referenceActionListSortParam?.SetName("By");
            // The sort criterion is mandatory.
            referenceActionListSortParam?.IsMandatory = true;
            // By takes a generic record as its lambda parameter, like the condition parameters, so
            // it is given per list element.
            referenceActionListSortParam?.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            // The type is resolved as a generic signature with the extra argument 2, instead of
            // the Boolean used by the condition parameters.
            referenceActionListSortParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.Generic, 2, eSpace);
            referenceActionListSortParam?.Description = "The criteria by which to order the elements of the list.";

            //Ascending
            referenceActionListSortParam = referenceActionListSort?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListSort_Ascending);
            // Ascending is created under the same gate, with the ListSort_Ascending key.
            if (referenceActionListSortParam == null && referenceActionListSort != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListSortParam = new ReferenceGenericInputParameter(referenceActionListSort, "Ascending", FixedKeys.ListSort_Ascending);
            referenceActionListSortParam?.OriginalKey = FixedKeys.ListSort_Ascending;
            // Ascending takes Index 2, the last ListSort input.
            referenceActionListSortParam?.Index = 2;
            referenceActionListSortParam?.SetName("Ascending");
            // Ascending is the only optional parameter. When it is omitted, "True" applies and the
            // sort is ascending.
            referenceActionListSortParam?.IsMandatory = false;
            // The type Boolean is written before the default value here, whereas Is_Active on User
            // writes its default before its type.
            referenceActionListSortParam?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            // The default is given as the literal text True.
            referenceActionListSortParam?.SetDefaultValue("True");
            referenceActionListSortParam?.Description = "The boolean expression to indicate if the elements are sorted ascending(True) or descending(False) according to the By parameter. The default value is ascending(True).";


            // Reference ListAll
            ReferenceAction referenceActionListAll = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListAll));
            // ListAll goes through the same creation gate as the other server actions.
            if (referenceActionListAll == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListAll)))
                referenceActionListAll = new ReferenceAction(serviceCenterReference, "ListAll", FixedKeys.ListAll);
            // The name is reapplied on each call.
            referenceActionListAll?.SetName("ListAll");
            referenceActionListAll?.OriginalName = "ListAll";
            referenceActionListAll?.OriginalKey = FixedKeys.ListAll;
            // The description is reapplied on each call.
            referenceActionListAll?.Description = "Determines if all the elements in the list satisfy the given condition.";
            referenceActionListAll?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAll.ico");

            // List is the first input and leaves Index unset.
            ReferenceGenericInputParameter referenceActionListAllParameterList = referenceActionListAll?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAll_List);
            if (referenceActionListAllParameterList == null && referenceActionListAll != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListAllParameterList = new ReferenceGenericInputParameter(referenceActionListAll, "List", FixedKeys.ListAll_List);
            referenceActionListAllParameterList?.OriginalKey = FixedKeys.ListAll_List;
            referenceActionListAllParameterList?.SetName("List");
            // The list is mandatory.
            referenceActionListAllParameterList?.IsMandatory = true;
            referenceActionListAllParameterList?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListAllParameterList?.Description = "The list that contains the elements to which to apply the condition.";

            // Condition is matched by the ListAll_Condition key.
            ReferenceGenericInputParameter referenceActionListAllParameterCondition = referenceActionListAll?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAll_Condition);
            if (referenceActionListAllParameterCondition == null && referenceActionListAll != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListAllParameterCondition = new ReferenceGenericInputParameter(referenceActionListAll, "Condition", FixedKeys.ListAll_Condition);
            referenceActionListAllParameterCondition?.OriginalKey = FixedKeys.ListAll_Condition;
            // Condition takes Index 1, after List.
            referenceActionListAllParameterCondition?.Index = 1;
            referenceActionListAllParameterCondition?.SetName("Condition");
            referenceActionListAllParameterCondition?.IsMandatory = true;
            // The condition takes a generic record as its lambda parameter, as in ListFilter.
            referenceActionListAllParameterCondition?.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            // The condition yields Boolean.
            referenceActionListAllParameterCondition?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceActionListAllParameterCondition?.Description = "The boolean expression to check for on each element of the list.";

            // Result is looked up among the outputs and created as an output parameter when
            // missing.
            ReferenceGenericOutputParameter referenceActionListAllResult = referenceActionListAll?.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAll_Result);
            if (referenceActionListAllResult == null && referenceActionListAll != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListAllResult = new ReferenceGenericOutputParameter(referenceActionListAll, "Result", FixedKeys.ListAll_Result);
            referenceActionListAllResult?.OriginalKey = FixedKeys.ListAll_Result;
            // Result takes Index 2, following the two inputs.
            referenceActionListAllResult?.Index = 2;
            referenceActionListAllResult?.SetName("Result");
            // The ListAll result is Boolean.
            referenceActionListAllResult?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceActionListAllResult?.Description = "True if every element of the List satisfies the condition; otherwise, False.";


            // Reference ListAny
            ReferenceAction referenceActionListAny = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListAny));
            // ListAny goes through the same creation gate as the other server actions.
            if (referenceActionListAny == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListAny)))
                referenceActionListAny = new ReferenceAction(serviceCenterReference, "ListAny", FixedKeys.ListAny);
            // The name is reapplied on each call.
            referenceActionListAny?.SetName("ListAny");
            referenceActionListAny?.OriginalName = "ListAny";
            referenceActionListAny?.OriginalKey = FixedKeys.ListAny;
            // The description is reapplied on each call.
            referenceActionListAny?.Description = "Determines if any of the elements in the list satisfies the given condition.";
            referenceActionListAny?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAny.ico");

            // List is the first ListAny input and leaves Index unset.
            ReferenceGenericInputParameter referenceActionListAnyParameterList = referenceActionListAny?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAny_List);
            if (referenceActionListAnyParameterList == null && referenceActionListAny != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListAnyParameterList = new ReferenceGenericInputParameter(referenceActionListAny, "List", FixedKeys.ListAny_List);
            referenceActionListAnyParameterList?.OriginalKey = FixedKeys.ListAny_List;
            referenceActionListAnyParameterList?.SetName("List");
            // The list is mandatory.
            referenceActionListAnyParameterList?.IsMandatory = true;
            referenceActionListAnyParameterList?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListAnyParameterList?.Description = "The list that contains the elements to which to apply the condition.";

            // Condition is matched by the ListAny_Condition key.
            ReferenceGenericInputParameter referenceActionListAnyParameterCondition = referenceActionListAny?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAny_Condition);
            if (referenceActionListAnyParameterCondition == null && referenceActionListAny != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListAnyParameterCondition = new ReferenceGenericInputParameter(referenceActionListAny, "Condition", FixedKeys.ListAny_Condition);
            referenceActionListAnyParameterCondition?.OriginalKey = FixedKeys.ListAny_Condition;
            // Condition takes Index 1.
            referenceActionListAnyParameterCondition?.Index = 1;
            referenceActionListAnyParameterCondition?.SetName("Condition");
            referenceActionListAnyParameterCondition?.IsMandatory = true;
            // The condition takes a generic record as its lambda parameter.
            referenceActionListAnyParameterCondition?.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceActionListAnyParameterCondition?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceActionListAnyParameterCondition?.Description = "The boolean expression to check for on each element of the list.";

            // Result is searched among the outputs and created as an output when missing.
            ReferenceGenericOutputParameter referenceActionListAnyResult = referenceActionListAny?.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListAny_Result);
            if (referenceActionListAnyResult == null && referenceActionListAny != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListAnyResult = new ReferenceGenericOutputParameter(referenceActionListAny, "Result", FixedKeys.ListAny_Result);
            referenceActionListAnyResult?.OriginalKey = FixedKeys.ListAny_Result;
            // Result takes Index 2, after the two inputs.
            referenceActionListAnyResult?.Index = 2;
            referenceActionListAnyResult?.SetName("Result");
            // The ListAny result is Boolean, like ListAll's.
            referenceActionListAnyResult?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceActionListAnyResult?.Description = "True if there is an element of the List satisfying the condition; otherwise, False.";


            // Reference ListIndexOf
            ReferenceAction referenceActionListIndexOf = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListIndexOf));
            // ListIndexOf goes through the same creation gate as the other server actions.
            if (referenceActionListIndexOf == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListIndexOf)))
                referenceActionListIndexOf = new ReferenceAction(serviceCenterReference, "ListIndexOf", FixedKeys.ListIndexOf);
            // The name is reapplied on each call.
            referenceActionListIndexOf?.SetName("ListIndexOf");
            referenceActionListIndexOf?.OriginalName = "ListIndexOf";
            referenceActionListIndexOf?.OriginalKey = FixedKeys.ListIndexOf;
            // A position of -1 means no element satisfied the condition.
            referenceActionListIndexOf?.Description = "Returns the position of the first element of the List parameter that satisfies the given condition, or -1 if no element satisfying the condition was found.";
            // The icon is loaded from the embedded resources on every call.
            referenceActionListIndexOf?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListIndexOf.ico");

            // List is the first ListIndexOf input and leaves Index unset.
            ReferenceGenericInputParameter referenceActionListIndexOfParameterList = referenceActionListIndexOf?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListIndexOf_List);
            if (referenceActionListIndexOfParameterList == null && referenceActionListIndexOf != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListIndexOfParameterList = new ReferenceGenericInputParameter(referenceActionListIndexOf, "List", FixedKeys.ListIndexOf_List);
            referenceActionListIndexOfParameterList?.OriginalKey = FixedKeys.ListIndexOf_List;
            referenceActionListIndexOfParameterList?.SetName("List");
            // The list is mandatory.
            referenceActionListIndexOfParameterList?.IsMandatory = true;
            referenceActionListIndexOfParameterList?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListIndexOfParameterList?.Description = "The list that contains the elements to which to apply the condition.";

            // Condition is matched by the ListIndexOf_Condition key.
            ReferenceGenericInputParameter referenceActionListIndexOfParameterCondition = referenceActionListIndexOf?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListIndexOf_Condition);
            if (referenceActionListIndexOfParameterCondition == null && referenceActionListIndexOf != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListIndexOfParameterCondition = new ReferenceGenericInputParameter(referenceActionListIndexOf, "Condition", FixedKeys.ListIndexOf_Condition);
            referenceActionListIndexOfParameterCondition?.OriginalKey = FixedKeys.ListIndexOf_Condition;
            // Condition takes Index 1.
            referenceActionListIndexOfParameterCondition?.Index = 1;
            referenceActionListIndexOfParameterCondition?.SetName("Condition");
            referenceActionListIndexOfParameterCondition?.IsMandatory = true;
            // The condition takes a generic record as its lambda parameter.
            referenceActionListIndexOfParameterCondition?.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceActionListIndexOfParameterCondition?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceActionListIndexOfParameterCondition?.Description = "The boolean expression to check for on each element of the list.";

            // The Position output is keyed ListIndexOf_Position and searched among the outputs.
            ReferenceGenericOutputParameter referenceActionListIndexOfResult = referenceActionListIndexOf?.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListIndexOf_Position);
            if (referenceActionListIndexOfResult == null && referenceActionListIndexOf != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListIndexOfResult = new ReferenceGenericOutputParameter(referenceActionListIndexOf, "Position", FixedKeys.ListIndexOf_Position);
            referenceActionListIndexOfResult?.OriginalKey = FixedKeys.ListIndexOf_Position;
            // Position takes Index 2, after the two inputs.
            referenceActionListIndexOfResult?.Index = 2;
            referenceActionListIndexOfResult?.SetName("Position");
            // The Integer type leaves room for -1 as the not-found result named in the
            // description.
            referenceActionListIndexOfResult?.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace); // Integer
            referenceActionListIndexOfResult?.Description = "The position of the first element of the list that satisfies the given condition; -1 if no element satisfying the condition was found.";

            // Reference ListDuplicate
            ReferenceAction referenceActionListDuplicate = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListDuplicate));
            // ListDuplicate goes through the same creation gate as the other server actions.
            if (referenceActionListDuplicate == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListDuplicate)))
                referenceActionListDuplicate = new ReferenceAction(serviceCenterReference, "ListDuplicate", FixedKeys.ListDuplicate);
            // The name is reapplied on each call.
            referenceActionListDuplicate?.SetName("ListDuplicate");
            referenceActionListDuplicate?.OriginalName = "ListDuplicate";
            referenceActionListDuplicate?.OriginalKey = FixedKeys.ListDuplicate;
            // ListDuplicate is the only action here marked as a function.
            referenceActionListDuplicate?.IsFunction = true;
            // The description is reapplied on each call.
            referenceActionListDuplicate?.Description = "Duplicates the elements of a list into another list.";
            referenceActionListDuplicate?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListDuplicate.ico");

            // SourceList is the only ListDuplicate input, so it leaves Index unset.
            ReferenceGenericInputParameter referenceActionListDuplicateListParam = referenceActionListDuplicate?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListDuplicate_SourceList);
            if (referenceActionListDuplicateListParam == null && referenceActionListDuplicate != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListDuplicateListParam = new ReferenceGenericInputParameter(referenceActionListDuplicate, "SourceList", FixedKeys.ListDuplicate_SourceList);
            referenceActionListDuplicateListParam?.OriginalKey = FixedKeys.ListDuplicate_SourceList;
            referenceActionListDuplicateListParam?.SetName("SourceList");
            // The source list is mandatory.
            referenceActionListDuplicateListParam?.IsMandatory = true;
            referenceActionListDuplicateListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListDuplicateListParam?.Description = "The list to duplicate.";

            // DuplicatedList is searched among the outputs and created as an output when missing.
            ReferenceGenericOutputParameter referenceActionListDuplicateResult = referenceActionListDuplicate?.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListDuplicate_DuplicatedList);
            if (referenceActionListDuplicateResult == null && referenceActionListDuplicate != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListDuplicateResult = new ReferenceGenericOutputParameter(referenceActionListDuplicate, "DuplicatedList", FixedKeys.ListDuplicate_DuplicatedList);
            referenceActionListDuplicateResult?.OriginalKey = FixedKeys.ListDuplicate_DuplicatedList;
            // ListDuplicate has one input, so its output takes Index 1.
            referenceActionListDuplicateResult?.Index = 1;
            // The name is reapplied on each call.
            referenceActionListDuplicateResult?.SetName("DuplicatedList");
            // The duplicate has the same generic record list type as the source.
            referenceActionListDuplicateResult?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListDuplicateResult?.Description = "The duplicate list.";


            // Reference ListInsert
            ReferenceAction referenceActionListInsert = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListInsert));
            // ListInsert goes through the same creation gate as the other server actions.
            if (referenceActionListInsert == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListInsert)))
                referenceActionListInsert = new ReferenceAction(serviceCenterReference, "ListInsert", FixedKeys.ListInsert);
            // The name is reapplied on each call.
            referenceActionListInsert?.SetName("ListInsert");
            referenceActionListInsert?.OriginalName = "ListInsert";
            referenceActionListInsert?.OriginalKey = FixedKeys.ListInsert;
            // The description is reapplied on each call.
            referenceActionListInsert?.Description = "Inserts an element in a specific position of a list.";
            referenceActionListInsert?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListInsert.ico");

            // List is the first ListInsert input and leaves Index unset.
            ReferenceGenericInputParameter referenceActionListInsertListParam = referenceActionListInsert?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListInsert_RecordList);
            if (referenceActionListInsertListParam == null && referenceActionListInsert != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListInsertListParam = new ReferenceGenericInputParameter(referenceActionListInsert, "List", FixedKeys.ListInsert_RecordList);
            referenceActionListInsertListParam?.OriginalKey = FixedKeys.ListInsert_RecordList;
            referenceActionListInsertListParam?.SetName("List");
            // The list is mandatory.
            referenceActionListInsertListParam?.IsMandatory = true;
            referenceActionListInsertListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListInsertListParam?.Description = "The list to add the element to.";

            // Element is matched by the ListInsert_Record key.
            ReferenceGenericInputParameter referenceActionListInsertElementParam = referenceActionListInsert?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListInsert_Record);
            if (referenceActionListInsertElementParam == null && referenceActionListInsert != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListInsertElementParam = new ReferenceGenericInputParameter(referenceActionListInsert, "Element", FixedKeys.ListInsert_Record);
            referenceActionListInsertElementParam?.OriginalKey = FixedKeys.ListInsert_Record;
            // Element takes Index 1, between List and Position.
            referenceActionListInsertElementParam?.Index = 1;
            referenceActionListInsertElementParam?.SetName("Element");
            referenceActionListInsertElementParam?.IsMandatory = true;
            // The element is typed as a generic record, like ListAppend's Element.
            referenceActionListInsertElementParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceActionListInsertElementParam?.Description = "The element to insert in the list.";

            // Position is matched by the ListInsert_Position key.
            ReferenceGenericInputParameter referenceActionListInsertPositionParam = referenceActionListInsert?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListInsert_Position);
            if (referenceActionListInsertPositionParam == null && referenceActionListInsert != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListInsertPositionParam = new ReferenceGenericInputParameter(referenceActionListInsert, "Position", FixedKeys.ListInsert_Position);
            referenceActionListInsertPositionParam?.OriginalKey = FixedKeys.ListInsert_Position;
            // Position follows List and Element, so it gets Index 2.
            referenceActionListInsertPositionParam?.Index = 2;
            referenceActionListInsertPositionParam?.SetName("Position");
            // The position is mandatory.
            referenceActionListInsertPositionParam?.IsMandatory = true;
            // Position is an Integer; ListRemove's Position and the ListIndexOf result use the
            // same type.
            referenceActionListInsertPositionParam?.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace); // Integer
            referenceActionListInsertPositionParam?.Description = "The position where the element is inserted.";


            // Reference ListRemove
            ReferenceAction referenceActionListRemove = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ListRemove));
            // ListRemove goes through the same creation gate as the other server actions.
            if (referenceActionListRemove == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.ListRemove)))
                referenceActionListRemove = new ReferenceAction(serviceCenterReference, "ListRemove", FixedKeys.ListRemove);
            // The name is reapplied on each call.
            referenceActionListRemove?.SetName("ListRemove");
            referenceActionListRemove?.OriginalName = "ListRemove";
            referenceActionListRemove?.OriginalKey = FixedKeys.ListRemove;
            // The description is reapplied on each call.
            referenceActionListRemove?.Description = "Removes an element from a specific position of a list.";
            referenceActionListRemove?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListRemove.ico");

            // List is the first ListRemove input and leaves Index unset.
            ReferenceGenericInputParameter referenceActionListRemoveListParam = referenceActionListRemove?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListRemove_RecordList);
            if (referenceActionListRemoveListParam == null && referenceActionListRemove != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListRemoveListParam = new ReferenceGenericInputParameter(referenceActionListRemove, "List", FixedKeys.ListRemove_RecordList);
            referenceActionListRemoveListParam?.OriginalKey = FixedKeys.ListRemove_RecordList;
            referenceActionListRemoveListParam?.SetName("List");
            // The list is mandatory.
            referenceActionListRemoveListParam?.IsMandatory = true;
            referenceActionListRemoveListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceActionListRemoveListParam?.Description = "The list that the element is removed from.";

            // Position is matched by the ListRemove_Position key.
            ReferenceGenericInputParameter referenceActionListRemovePositionParam = referenceActionListRemove?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ListRemove_Position);
            if (referenceActionListRemovePositionParam == null && referenceActionListRemove != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionListRemovePositionParam = new ReferenceGenericInputParameter(referenceActionListRemove, "Position", FixedKeys.ListRemove_Position);
            referenceActionListRemovePositionParam?.OriginalKey = FixedKeys.ListRemove_Position;
            // Position takes Index 1 because ListRemove has no Element parameter between List and
            // Position.
            referenceActionListRemovePositionParam?.Index = 1;
            referenceActionListRemovePositionParam?.SetName("Position");
            referenceActionListRemovePositionParam?.IsMandatory = true;
            // The position is an Integer, as in ListInsert.
            referenceActionListRemovePositionParam?.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace); // Integer
            referenceActionListRemovePositionParam?.Description = "Position of the element to be removed.";

            // SetCurrentLocale passes through the same creation conditions as the other server
            // actions.
            ReferenceAction referenceActionSetCurrentLocale = serviceCenterReference.ReferenceActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.SetCurrentLocale));
            // Because of short-circuiting, an existing SetCurrentLocale never triggers the
            // registration or new-runtime checks.
            if (referenceActionSetCurrentLocale == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && (!eSpace.IsNewRuntime || !FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(FixedKeys.SetCurrentLocale)))
                referenceActionSetCurrentLocale = new ReferenceAction(serviceCenterReference, "SetCurrentLocale", FixedKeys.SetCurrentLocale);
            // The name is reapplied on each call.
            referenceActionSetCurrentLocale?.SetName("SetCurrentLocale");
            referenceActionSetCurrentLocale?.OriginalName = "SetCurrentLocale";
            referenceActionSetCurrentLocale?.OriginalKey = FixedKeys.SetCurrentLocale;
            // No Image is written for SetCurrentLocale, as with the transaction and log actions,
            // unlike the list actions.
            referenceActionSetCurrentLocale?.Description = "Sets the language locale of the user session to change the application presentation language.";

            ReferenceGenericInputParameter referenceActionSetCurrentLocaleLocaleParam = referenceActionSetCurrentLocale?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.SetCurrentLocale_Locale);
            // Locale is created only when the action exists and the eSpace is loading or
            // registered.
            if (referenceActionSetCurrentLocaleLocaleParam == null && referenceActionSetCurrentLocale != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceActionSetCurrentLocaleLocaleParam = new ReferenceGenericInputParameter(referenceActionSetCurrentLocale, "Locale", FixedKeys.SetCurrentLocale_Locale);
            // This parameter is given no description.
            referenceActionSetCurrentLocaleLocaleParam?.OriginalKey = FixedKeys.SetCurrentLocale_Locale;
            // The name is reapplied on each call.
            referenceActionSetCurrentLocaleLocaleParam?.SetName("Locale");
            // Locale is mandatory.
            referenceActionSetCurrentLocaleLocaleParam?.IsMandatory = true;
            // Locale is Text and, being the only parameter, leaves Index unset.
            referenceActionSetCurrentLocaleLocaleParam?.Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);


            // Client actions are gated by IsAllowedIn on this reference instead of the new-runtime
            // list, on top of the loading or registered check. Their keys are separate from the
            // server actions of the same name.
            ReferenceClientAction referenceClientActionListAppend = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListAppend));
            // IsAllowedIn is asked of a shared Kind instance with this reference as argument, and
            // it is evaluated last: only when the action is missing and the eSpace is loading or
            // registered.
            if (referenceClientActionListAppend == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListAppend = new ReferenceClientAction(serviceCenterReference, "ListAppend", FixedKeys.ClientSide_ListAppend);
            // The name is reapplied on each call, as for server actions.
            referenceClientActionListAppend?.SetName("ListAppend");
            referenceClientActionListAppend?.OriginalName = "ListAppend";
            referenceClientActionListAppend?.OriginalKey = FixedKeys.ClientSide_ListAppend;
            referenceClientActionListAppend?.Description = "Adds an element to the end of a list.";
            // Client actions load their own icons, whose resource names start with Client, not the
            // server icons.
            referenceClientActionListAppend?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAppend.ico");

            // Client parameters use the same gate as server ones: the parent must exist and the
            // eSpace must be loading or registered. IsAllowedIn is not asked again at this level.
            ReferenceGenericInputParameter referenceClientActionListAppendListParam = referenceClientActionListAppend?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAppend_RecordList);
            if (referenceClientActionListAppendListParam == null && referenceClientActionListAppend != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListAppendListParam = new ReferenceGenericInputParameter(referenceClientActionListAppend, "List", FixedKeys.ClientSide_ListAppend_RecordList);
            referenceClientActionListAppendListParam?.OriginalKey = FixedKeys.ClientSide_ListAppend_RecordList;
            referenceClientActionListAppendListParam?.SetName("List");
            // The list is mandatory, as on the server.
            referenceClientActionListAppendListParam?.IsMandatory = true;
            referenceClientActionListAppendListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListAppendListParam?.Description = "The list to add the element to.";

            // Element is matched by the client key ClientSide_ListAppend_Record.
            ReferenceGenericInputParameter referenceClientActionListAppendElementParam = referenceClientActionListAppend?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAppend_Record);
            if (referenceClientActionListAppendElementParam == null && referenceClientActionListAppend != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListAppendElementParam = new ReferenceGenericInputParameter(referenceClientActionListAppend, "Element", FixedKeys.ClientSide_ListAppend_Record);
            referenceClientActionListAppendElementParam?.OriginalKey = FixedKeys.ClientSide_ListAppend_Record;
            // Element takes Index 1, after List, as on the server.
            referenceClientActionListAppendElementParam?.Index = 1;
            referenceClientActionListAppendElementParam?.SetName("Element");
            referenceClientActionListAppendElementParam?.IsMandatory = true;
            // The element is typed as a generic record.
            referenceClientActionListAppendElementParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceClientActionListAppendElementParam?.Description = "The element to be added to the end of the list.";

            // The client ListAppendAll is looked up among ReferenceClientActions by its own client
            // key.
            ReferenceClientAction referenceClientActionListAppendAll = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListAppendAll));
            // It is created under the loading-or-registered condition plus IsAllowedIn.
            if (referenceClientActionListAppendAll == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListAppendAll = new ReferenceClientAction(serviceCenterReference, "ListAppendAll", FixedKeys.ClientSide_ListAppendAll);
            // The name is reapplied on each call.
            referenceClientActionListAppendAll?.SetName("ListAppendAll");
            referenceClientActionListAppendAll?.OriginalName = "ListAppendAll";
            referenceClientActionListAppendAll?.OriginalKey = FixedKeys.ClientSide_ListAppendAll;
            referenceClientActionListAppendAll?.Description = "Adds the elements of the source list to the end of the destination list.";
            // The client icon is loaded on every call.
            referenceClientActionListAppendAll?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAppendAll.ico");

            // The destination parameter is matched by the client RecordList key.
            ReferenceGenericInputParameter referenceClientActionListAppendAllDestinationListParam = referenceClientActionListAppendAll?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAppendAll_RecordList);
            if (referenceClientActionListAppendAllDestinationListParam == null && referenceClientActionListAppendAll != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListAppendAllDestinationListParam = new ReferenceGenericInputParameter(referenceClientActionListAppendAll, "List", FixedKeys.ClientSide_ListAppendAll_RecordList);
            referenceClientActionListAppendAllDestinationListParam?.OriginalKey = FixedKeys.ClientSide_ListAppendAll_RecordList;
            referenceClientActionListAppendAllDestinationListParam?.SetName("List");
            // The destination list is mandatory.
            referenceClientActionListAppendAllDestinationListParam?.IsMandatory = true;
            referenceClientActionListAppendAllDestinationListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            // This description is the one used for the list-append destination, not the "The
            // destination List." text of the server version.
            referenceClientActionListAppendAllDestinationListParam?.Description = "The list to add the element to.";

            // The source parameter is keyed RecordsToAppend and named SourceList, as on the
            // server.
            ReferenceGenericInputParameter referenceClientActionListAppendAllOriginListParam = referenceClientActionListAppendAll?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAppendAll_RecordsToAppend);
            if (referenceClientActionListAppendAllOriginListParam == null && referenceClientActionListAppendAll != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListAppendAllOriginListParam = new ReferenceGenericInputParameter(referenceClientActionListAppendAll, "SourceList", FixedKeys.ClientSide_ListAppendAll_RecordsToAppend);
            referenceClientActionListAppendAllOriginListParam?.OriginalKey = FixedKeys.ClientSide_ListAppendAll_RecordsToAppend;
            // SourceList takes Index 1, after the destination.
            referenceClientActionListAppendAllOriginListParam?.Index = 1;
            referenceClientActionListAppendAllOriginListParam?.SetName("SourceList");
            // The source list is mandatory.
            referenceClientActionListAppendAllOriginListParam?.IsMandatory = true;
            referenceClientActionListAppendAllOriginListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListAppendAllOriginListParam?.Description = "The list whose elements will be added.";

            // The client ListFilter is looked up by its client key.
            ReferenceClientAction referenceClientActionListFilter = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListFilter));
            // It is created only when missing, when the eSpace is loading or registered, and when
            // IsAllowedIn holds.
            if (referenceClientActionListFilter == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListFilter = new ReferenceClientAction(serviceCenterReference, "ListFilter", FixedKeys.ClientSide_ListFilter);
            // The name is reapplied on each call.
            referenceClientActionListFilter?.SetName("ListFilter");
            referenceClientActionListFilter?.OriginalName = "ListFilter";
            referenceClientActionListFilter?.OriginalKey = FixedKeys.ClientSide_ListFilter;
            referenceClientActionListFilter?.Description = "Returns a new list with the elements from the List parameter satisfying the given condition.";
            // The client icon is loaded on every call.
            referenceClientActionListFilter?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListFilter.ico");

            // SourceList is the first input and leaves Index unset.
            ReferenceGenericInputParameter referenceClientActionListFilterParameterList = referenceClientActionListFilter?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListFilter_SourceList);
            if (referenceClientActionListFilterParameterList == null && referenceClientActionListFilter != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListFilterParameterList = new ReferenceGenericInputParameter(referenceClientActionListFilter, "SourceList", FixedKeys.ClientSide_ListFilter_SourceList);
            referenceClientActionListFilterParameterList?.OriginalKey = FixedKeys.ClientSide_ListFilter_SourceList;
            referenceClientActionListFilterParameterList?.SetName("SourceList");
            // The source list is mandatory.
            referenceClientActionListFilterParameterList?.IsMandatory = true;
            referenceClientActionListFilterParameterList?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListFilterParameterList?.Description = "The list that contains the elements to which to apply the condition.";

            // Condition is matched by the client condition key.
            ReferenceGenericInputParameter referenceClientActionListFilterParameterCondition = referenceClientActionListFilter?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListFilter_Condition);
            if (referenceClientActionListFilterParameterCondition == null && referenceClientActionListFilter != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListFilterParameterCondition = new ReferenceGenericInputParameter(referenceClientActionListFilter, "Condition", FixedKeys.ClientSide_ListFilter_Condition);
            referenceClientActionListFilterParameterCondition?.OriginalKey = FixedKeys.ClientSide_ListFilter_Condition;
            // Condition takes Index 1.
            referenceClientActionListFilterParameterCondition?.Index = 1;
            referenceClientActionListFilterParameterCondition?.SetName("Condition");
            referenceClientActionListFilterParameterCondition?.IsMandatory = true;
            // The condition takes a generic record as its lambda parameter, as in the server
            // ListFilter.
            referenceClientActionListFilterParameterCondition?.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceClientActionListFilterParameterCondition?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceClientActionListFilterParameterCondition?.Description = "The boolean expression to check for on each element of the list.";

            // FilteredList is searched among the client action's outputs.
            ReferenceGenericOutputParameter referenceClientActionListFilterParameterFilteredList = referenceClientActionListFilter?.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListFilter_FilteredList);
            if (referenceClientActionListFilterParameterFilteredList == null && referenceClientActionListFilter != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListFilterParameterFilteredList = new ReferenceGenericOutputParameter(referenceClientActionListFilter, "FilteredList", FixedKeys.ClientSide_ListFilter_FilteredList);
            referenceClientActionListFilterParameterFilteredList?.OriginalKey = FixedKeys.ClientSide_ListFilter_FilteredList;
            // The output takes Index 2, after the two inputs.
            referenceClientActionListFilterParameterFilteredList?.Index = 2;
            referenceClientActionListFilterParameterFilteredList?.SetName("FilteredList");
            // The filtered result is a generic record list.
            referenceClientActionListFilterParameterFilteredList?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListFilterParameterFilteredList?.Description = "A new list with the elements that satisfy the condition.";


            // The client ListSort is looked up by its client key.
            ReferenceClientAction referenceClientActionListSort = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListSort));
            // It is created under the client gate: missing, loading or registered, and allowed.
            if (referenceClientActionListSort == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListSort = new ReferenceClientAction(serviceCenterReference, "ListSort", FixedKeys.ClientSide_ListSort);
            // The name is reapplied on each call.
            referenceClientActionListSort?.SetName("ListSort");
            referenceClientActionListSort?.OriginalName = "ListSort";
            referenceClientActionListSort?.OriginalKey = FixedKeys.ClientSide_ListSort;
            referenceClientActionListSort?.Description = "Sorts the elements of the List parameter by the given criteria.";
            // The client icon is loaded on every call.
            referenceClientActionListSort?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListSort.ico");

            // One local serves the three client ListSort parameters, as in the server version.
            ReferenceGenericInputParameter referenceClientActionListSortParam = referenceClientActionListSort?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListSort_List);
            if (referenceClientActionListSortParam == null && referenceClientActionListSort != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListSortParam = new ReferenceGenericInputParameter(referenceClientActionListSort, "List", FixedKeys.ClientSide_ListSort_List);
            referenceClientActionListSortParam?.OriginalKey = FixedKeys.ClientSide_ListSort_List;
            referenceClientActionListSortParam?.SetName("List");
            // The list is mandatory.
            referenceClientActionListSortParam?.IsMandatory = true;
            referenceClientActionListSortParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListSortParam?.Description = "The list that contains the elements to sort by the given criteria.";

            // By is matched by the client By key.
            referenceClientActionListSortParam = referenceClientActionListSort?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListSort_By);
            if (referenceClientActionListSortParam == null && referenceClientActionListSort != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListSortParam = new ReferenceGenericInputParameter(referenceClientActionListSort, "By", FixedKeys.ClientSide_ListSort_By);
            referenceClientActionListSortParam?.OriginalKey = FixedKeys.ClientSide_ListSort_By;
            // By takes Index 1.
            referenceClientActionListSortParam?.Index = 1;
            referenceClientActionListSortParam?.SetName("By");
            referenceClientActionListSortParam?.IsMandatory = true;
            // By takes a generic record as its lambda parameter.
            referenceClientActionListSortParam?.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            // By's type is the same generic signature with argument 2 used on the server side.
            referenceClientActionListSortParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.Generic, 2, eSpace);
            referenceClientActionListSortParam?.Description = "The criteria by which to order the elements of the list.";

            // Ascending is matched by the client Ascending key.
            referenceClientActionListSortParam = referenceClientActionListSort?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListSort_Ascending);
            if (referenceClientActionListSortParam == null && referenceClientActionListSort != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListSortParam = new ReferenceGenericInputParameter(referenceClientActionListSort, "Ascending", FixedKeys.ClientSide_ListSort_Ascending);
            referenceClientActionListSortParam?.OriginalKey = FixedKeys.ClientSide_ListSort_Ascending;
            // Ascending takes Index 2.
            referenceClientActionListSortParam?.Index = 2;
            referenceClientActionListSortParam?.SetName("Ascending");
            // Ascending is the one optional client ListSort parameter.
            referenceClientActionListSortParam?.IsMandatory = false;
            referenceClientActionListSortParam?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            // Omitting Ascending falls back to the literal text True.
            referenceClientActionListSortParam?.SetDefaultValue("True");
            referenceClientActionListSortParam?.Description = "The boolean expression to indicate if the elements are sorted ascending(True) or descending(False) according to the By parameter. The default value is ascending(True).";


            // The client ListAll is looked up by its client key.
            ReferenceClientAction referenceClientActionListAll = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListAll));
            // It is created under the client gate.
            if (referenceClientActionListAll == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListAll = new ReferenceClientAction(serviceCenterReference, "ListAll", FixedKeys.ClientSide_ListAll);
            // The name is reapplied on each call.
            referenceClientActionListAll?.SetName("ListAll");
            referenceClientActionListAll?.OriginalName = "ListAll";
            referenceClientActionListAll?.OriginalKey = FixedKeys.ClientSide_ListAll;
            referenceClientActionListAll?.Description = "Determines if all the elements in the list satisfy the given condition.";
            // The client icon is loaded on every call.
            referenceClientActionListAll?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAll.ico");

            // List is the first input and leaves Index unset.
            ReferenceGenericInputParameter referenceClientActionListAllParameterList = referenceClientActionListAll?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAll_List);
            if (referenceClientActionListAllParameterList == null && referenceClientActionListAll != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListAllParameterList = new ReferenceGenericInputParameter(referenceClientActionListAll, "List", FixedKeys.ClientSide_ListAll_List);
            referenceClientActionListAllParameterList?.OriginalKey = FixedKeys.ClientSide_ListAll_List;
            referenceClientActionListAllParameterList?.SetName("List");
            // The list is mandatory.
            referenceClientActionListAllParameterList?.IsMandatory = true;
            referenceClientActionListAllParameterList?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListAllParameterList?.Description = "The list that contains the elements to which to apply the condition.";

            // Condition is matched by the client condition key.
            ReferenceGenericInputParameter referenceClientActionListAllParameterCondition = referenceClientActionListAll?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAll_Condition);
            if (referenceClientActionListAllParameterCondition == null && referenceClientActionListAll != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListAllParameterCondition = new ReferenceGenericInputParameter(referenceClientActionListAll, "Condition", FixedKeys.ClientSide_ListAll_Condition);
            referenceClientActionListAllParameterCondition?.OriginalKey = FixedKeys.ClientSide_ListAll_Condition;
            // Condition takes Index 1.
            referenceClientActionListAllParameterCondition?.Index = 1;
            referenceClientActionListAllParameterCondition?.SetName("Condition");
            referenceClientActionListAllParameterCondition?.IsMandatory = true;
            // The condition takes a generic record as its lambda parameter.
            referenceClientActionListAllParameterCondition?.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceClientActionListAllParameterCondition?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceClientActionListAllParameterCondition?.Description = "The boolean expression to check for on each element of the list.";

            // Result is searched among the outputs.
            ReferenceGenericOutputParameter referenceClientActionListAllResult = referenceClientActionListAll?.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAll_Result);
            if (referenceClientActionListAllResult == null && referenceClientActionListAll != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListAllResult = new ReferenceGenericOutputParameter(referenceClientActionListAll, "Result", FixedKeys.ClientSide_ListAll_Result);
            referenceClientActionListAllResult?.OriginalKey = FixedKeys.ClientSide_ListAll_Result;
            // Result takes Index 2.
            referenceClientActionListAllResult?.Index = 2;
            referenceClientActionListAllResult?.SetName("Result");
            // The result is Boolean.
            referenceClientActionListAllResult?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceClientActionListAllResult?.Description = "True if every element of the List satisfies the condition; otherwise, False.";


            // The client ListAny is looked up by its client key.
            ReferenceClientAction referenceClientActionListAny = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListAny));
            // It is created under the client gate.
            if (referenceClientActionListAny == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListAny = new ReferenceClientAction(serviceCenterReference, "ListAny", FixedKeys.ClientSide_ListAny);
            // The name is reapplied on each call.
            referenceClientActionListAny?.SetName("ListAny");
            referenceClientActionListAny?.OriginalName = "ListAny";
            referenceClientActionListAny?.OriginalKey = FixedKeys.ClientSide_ListAny;
            referenceClientActionListAny?.Description = "Determines if any of the elements in the list satisfies the given condition.";
            // The client icon is loaded on every call.
            referenceClientActionListAny?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAny.ico");

            // List is the first input and leaves Index unset.
            ReferenceGenericInputParameter referenceClientActionListAnyParameterList = referenceClientActionListAny?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAny_List);
            if (referenceClientActionListAnyParameterList == null && referenceClientActionListAny != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListAnyParameterList = new ReferenceGenericInputParameter(referenceClientActionListAny, "List", FixedKeys.ClientSide_ListAny_List);
            referenceClientActionListAnyParameterList?.OriginalKey = FixedKeys.ClientSide_ListAny_List;
            referenceClientActionListAnyParameterList?.SetName("List");
            // The list is mandatory.
            referenceClientActionListAnyParameterList?.IsMandatory = true;
            referenceClientActionListAnyParameterList?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListAnyParameterList?.Description = "The list that contains the elements to which to apply the condition.";

            // Condition is matched by the client condition key.
            ReferenceGenericInputParameter referenceClientActionListAnyParameterCondition = referenceClientActionListAny?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAny_Condition);
            if (referenceClientActionListAnyParameterCondition == null && referenceClientActionListAny != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListAnyParameterCondition = new ReferenceGenericInputParameter(referenceClientActionListAny, "Condition", FixedKeys.ClientSide_ListAny_Condition);
            referenceClientActionListAnyParameterCondition?.OriginalKey = FixedKeys.ClientSide_ListAny_Condition;
            // Condition takes Index 1.
            referenceClientActionListAnyParameterCondition?.Index = 1;
            referenceClientActionListAnyParameterCondition?.SetName("Condition");
            referenceClientActionListAnyParameterCondition?.IsMandatory = true;
            // The condition takes a generic record as its lambda parameter.
            referenceClientActionListAnyParameterCondition?.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceClientActionListAnyParameterCondition?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceClientActionListAnyParameterCondition?.Description = "The boolean expression to check for on each element of the list.";

            // Result is searched among the outputs.
            ReferenceGenericOutputParameter referenceClientActionListAnyResult = referenceClientActionListAny?.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListAny_Result);
            if (referenceClientActionListAnyResult == null && referenceClientActionListAny != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListAnyResult = new ReferenceGenericOutputParameter(referenceClientActionListAny, "Result", FixedKeys.ClientSide_ListAny_Result);
            referenceClientActionListAnyResult?.OriginalKey = FixedKeys.ClientSide_ListAny_Result;
            // Result takes Index 2.
            referenceClientActionListAnyResult?.Index = 2;
            referenceClientActionListAnyResult?.SetName("Result");
            // The result is Boolean.
            referenceClientActionListAnyResult?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceClientActionListAnyResult?.Description = "True if there is an element of the List satisfying the condition; otherwise, False.";


            // The client ListIndexOf is looked up by its client key.
            ReferenceClientAction referenceClientActionListIndexOf = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListIndexOf));
            // It is created under the client gate.
            if (referenceClientActionListIndexOf == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListIndexOf = new ReferenceClientAction(serviceCenterReference, "ListIndexOf", FixedKeys.ClientSide_ListIndexOf);
            // The name is reapplied on each call.
            referenceClientActionListIndexOf?.SetName("ListIndexOf");
            referenceClientActionListIndexOf?.OriginalName = "ListIndexOf";
            referenceClientActionListIndexOf?.OriginalKey = FixedKeys.ClientSide_ListIndexOf;
            referenceClientActionListIndexOf?.Description = "Returns the position of the first element of the List parameter that satisfies the given condition, or -1 if no element satisfying the condition was found.";
            // The client icon is loaded on every call.
            referenceClientActionListIndexOf?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListIndexOf.ico");

            // List is the first input and leaves Index unset.
            ReferenceGenericInputParameter referenceClientActionListIndexOfParameterList = referenceClientActionListIndexOf?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListIndexOf_List);
            if (referenceClientActionListIndexOfParameterList == null && referenceClientActionListIndexOf != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListIndexOfParameterList = new ReferenceGenericInputParameter(referenceClientActionListIndexOf, "List", FixedKeys.ClientSide_ListIndexOf_List);
            referenceClientActionListIndexOfParameterList?.OriginalKey = FixedKeys.ClientSide_ListIndexOf_List;
            referenceClientActionListIndexOfParameterList?.SetName("List");
            // The list is mandatory.
            referenceClientActionListIndexOfParameterList?.IsMandatory = true;
            referenceClientActionListIndexOfParameterList?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListIndexOfParameterList?.Description = "The list that contains the elements to which to apply the condition.";

            // Condition is matched by the client condition key.
            ReferenceGenericInputParameter referenceClientActionListIndexOfParameterCondition = referenceClientActionListIndexOf?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListIndexOf_Condition);
            if (referenceClientActionListIndexOfParameterCondition == null && referenceClientActionListIndexOf != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListIndexOfParameterCondition = new ReferenceGenericInputParameter(referenceClientActionListIndexOf, "Condition", FixedKeys.ClientSide_ListIndexOf_Condition);
            referenceClientActionListIndexOfParameterCondition?.OriginalKey = FixedKeys.ClientSide_ListIndexOf_Condition;
            // Condition takes Index 1.
            referenceClientActionListIndexOfParameterCondition?.Index = 1;
            referenceClientActionListIndexOfParameterCondition?.SetName("Condition");
            referenceClientActionListIndexOfParameterCondition?.IsMandatory = true;
            // The condition takes a generic record as its lambda parameter.
            referenceClientActionListIndexOfParameterCondition?.LambdaParameterType = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceClientActionListIndexOfParameterCondition?.Type = ConstantTypeSignature.Resolve(TypeKind.Boolean, eSpace); // Boolean
            referenceClientActionListIndexOfParameterCondition?.Description = "The boolean expression to check for on each element of the list.";

            // Position is searched among the outputs.
            ReferenceGenericOutputParameter referenceClientActionListIndexOfResult = referenceClientActionListIndexOf?.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListIndexOf_Position);
            if (referenceClientActionListIndexOfResult == null && referenceClientActionListIndexOf != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListIndexOfResult = new ReferenceGenericOutputParameter(referenceClientActionListIndexOf, "Position", FixedKeys.ClientSide_ListIndexOf_Position);
            referenceClientActionListIndexOfResult?.OriginalKey = FixedKeys.ClientSide_ListIndexOf_Position;
            // Position takes Index 2.
            referenceClientActionListIndexOfResult?.Index = 2;
            referenceClientActionListIndexOfResult?.SetName("Position");
            // The Integer type holds -1 when nothing matches, as the description states.
            referenceClientActionListIndexOfResult?.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace); // Integer
            referenceClientActionListIndexOfResult?.Description = "The position of the first element of the list that satisfies the given condition; -1 if no element satisfying the condition was found.";


            // The client ListClear is looked up by its client key.
            ReferenceClientAction referenceClientActionListClear = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListClear));
            // It is created under the client gate.
            if (referenceClientActionListClear == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListClear = new ReferenceClientAction(serviceCenterReference, "ListClear", FixedKeys.ClientSide_ListClear);
            // The name is reapplied on each call.
            referenceClientActionListClear?.SetName("ListClear");
            referenceClientActionListClear?.OriginalName = "ListClear";
            referenceClientActionListClear?.OriginalKey = FixedKeys.ClientSide_ListClear;
            referenceClientActionListClear?.Description = "Removes all elements from a list.";
            // The client icon is loaded on every call.
            referenceClientActionListClear?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListClear.ico");

            // ListClear has a single parameter, so no Index is written.
            ReferenceGenericInputParameter referenceClientActionListClearRecordListParam = referenceClientActionListClear?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListClear_RecordList);
            if (referenceClientActionListClearRecordListParam == null && referenceClientActionListClear != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListClearRecordListParam = new ReferenceGenericInputParameter(referenceClientActionListClear, "List", FixedKeys.ClientSide_ListClear_RecordList);
            referenceClientActionListClearRecordListParam?.OriginalKey = FixedKeys.ClientSide_ListClear_RecordList;
            referenceClientActionListClearRecordListParam?.SetName("List");
            // The list is mandatory.
            referenceClientActionListClearRecordListParam?.IsMandatory = true;
            referenceClientActionListClearRecordListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListClearRecordListParam?.Description = "The list to remove the elements from.";


            // The client ListDuplicate is looked up by its client key.
            ReferenceClientAction referenceClientActionListDuplicate = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListDuplicate));
            // It is created under the client gate.
            if (referenceClientActionListDuplicate == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListDuplicate = new ReferenceClientAction(serviceCenterReference, "ListDuplicate", FixedKeys.ClientSide_ListDuplicate);
            // The name is reapplied on each call.
            referenceClientActionListDuplicate?.SetName("ListDuplicate");
            referenceClientActionListDuplicate?.OriginalName = "ListDuplicate";
            referenceClientActionListDuplicate?.OriginalKey = FixedKeys.ClientSide_ListDuplicate;
            // As on the server side, the client ListDuplicate is marked as a function.
            referenceClientActionListDuplicate?.IsFunction = true;
            referenceClientActionListDuplicate?.Description = "Duplicates the elements of a list into another list.";
            // The client icon is loaded on every call.
            referenceClientActionListDuplicate?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListDuplicate.ico");

            // SourceList is the only input and leaves Index unset.
            ReferenceGenericInputParameter referenceClientActionListDuplicateListParam = referenceClientActionListDuplicate?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListDuplicate_SourceList);
            if (referenceClientActionListDuplicateListParam == null && referenceClientActionListDuplicate != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListDuplicateListParam = new ReferenceGenericInputParameter(referenceClientActionListDuplicate, "SourceList", FixedKeys.ClientSide_ListDuplicate_SourceList);
            referenceClientActionListDuplicateListParam?.OriginalKey = FixedKeys.ClientSide_ListDuplicate_SourceList;
            referenceClientActionListDuplicateListParam?.SetName("SourceList");
            // The source list is mandatory.
            referenceClientActionListDuplicateListParam?.IsMandatory = true;
            referenceClientActionListDuplicateListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListDuplicateListParam?.Description = "The list to duplicate.";

            // DuplicatedList is searched among the outputs.
            ReferenceGenericOutputParameter referenceClientActionListDuplicateResult = referenceClientActionListDuplicate?.OutputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListDuplicate_DuplicatedList);
            if (referenceClientActionListDuplicateResult == null && referenceClientActionListDuplicate != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListDuplicateResult = new ReferenceGenericOutputParameter(referenceClientActionListDuplicate, "DuplicatedList", FixedKeys.ClientSide_ListDuplicate_DuplicatedList);
            referenceClientActionListDuplicateResult?.OriginalKey = FixedKeys.ClientSide_ListDuplicate_DuplicatedList;
            // With one input, the output takes Index 1.
            referenceClientActionListDuplicateResult?.Index = 1;
            referenceClientActionListDuplicateResult?.SetName("DuplicatedList");
            // The duplicate shares the generic record list type of the source.
            referenceClientActionListDuplicateResult?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListDuplicateResult?.Description = "The duplicate list.";



            // The client ListInsert is looked up by its client key.
            ReferenceClientAction referenceClientActionListInsert = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListInsert));
            // It is created under the client gate.
            if (referenceClientActionListInsert == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListInsert = new ReferenceClientAction(serviceCenterReference, "ListInsert", FixedKeys.ClientSide_ListInsert);
            // The name is reapplied on each call.
            referenceClientActionListInsert?.SetName("ListInsert");
            referenceClientActionListInsert?.OriginalName = "ListInsert";
            referenceClientActionListInsert?.OriginalKey = FixedKeys.ClientSide_ListInsert;
            referenceClientActionListInsert?.Description = "Inserts an element in a specific position of a list.";
            // The client icon is loaded on every call.
            referenceClientActionListInsert?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListInsert.ico");

            // List is the first input and leaves Index unset.
            ReferenceGenericInputParameter referenceClientActionListInsertListParam = referenceClientActionListInsert?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListInsert_RecordList);
            if (referenceClientActionListInsertListParam == null && referenceClientActionListInsert != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListInsertListParam = new ReferenceGenericInputParameter(referenceClientActionListInsert, "List", FixedKeys.ClientSide_ListInsert_RecordList);
            referenceClientActionListInsertListParam?.OriginalKey = FixedKeys.ClientSide_ListInsert_RecordList;
            referenceClientActionListInsertListParam?.SetName("List");
            // The list is mandatory.
            referenceClientActionListInsertListParam?.IsMandatory = true;
            referenceClientActionListInsertListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListInsertListParam?.Description = "The list to add the element to.";

            // Element is matched by the client Record key.
            ReferenceGenericInputParameter referenceClientActionListInsertElementParam = referenceClientActionListInsert?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListInsert_Record);
            if (referenceClientActionListInsertElementParam == null && referenceClientActionListInsert != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListInsertElementParam = new ReferenceGenericInputParameter(referenceClientActionListInsert, "Element", FixedKeys.ClientSide_ListInsert_Record);
            referenceClientActionListInsertElementParam?.OriginalKey = FixedKeys.ClientSide_ListInsert_Record;
            // Element takes Index 1, between List and Position.
            referenceClientActionListInsertElementParam?.Index = 1;
            referenceClientActionListInsertElementParam?.SetName("Element");
            referenceClientActionListInsertElementParam?.IsMandatory = true;
            // The element is typed as a generic record.
            referenceClientActionListInsertElementParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecord, eSpace); // Generic Record
            referenceClientActionListInsertElementParam?.Description = "The element to insert in the list.";

            // Position is matched by the client Position key.
            ReferenceGenericInputParameter referenceClientActionListInsertPositionParam = referenceClientActionListInsert?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListInsert_Position);
            if (referenceClientActionListInsertPositionParam == null && referenceClientActionListInsert != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListInsertPositionParam = new ReferenceGenericInputParameter(referenceClientActionListInsert, "Position", FixedKeys.ClientSide_ListInsert_Position);
            referenceClientActionListInsertPositionParam?.OriginalKey = FixedKeys.ClientSide_ListInsert_Position;
            // Position takes Index 2.
            referenceClientActionListInsertPositionParam?.Index = 2;
            referenceClientActionListInsertPositionParam?.SetName("Position");
            referenceClientActionListInsertPositionParam?.IsMandatory = true;
            // The position is an Integer.
            referenceClientActionListInsertPositionParam?.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace); // Integer
            referenceClientActionListInsertPositionParam?.Description = "The position where the element is inserted.";


            // The client ListRemove is looked up by its client key.
            ReferenceClientAction referenceClientActionListRemove = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_ListRemove));
            // It is created under the client gate.
            if (referenceClientActionListRemove == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionListRemove = new ReferenceClientAction(serviceCenterReference, "ListRemove", FixedKeys.ClientSide_ListRemove);
            // The name is reapplied on each call.
            referenceClientActionListRemove?.SetName("ListRemove");
            referenceClientActionListRemove?.OriginalName = "ListRemove";
            referenceClientActionListRemove?.OriginalKey = FixedKeys.ClientSide_ListRemove;
            referenceClientActionListRemove?.Description = "Removes an element from a specific position of a list.";
            // The client icon is loaded on every call.
            referenceClientActionListRemove?.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListRemove.ico");

            // List is the first input and leaves Index unset.
            ReferenceGenericInputParameter referenceClientActionListRemoveListParam = referenceClientActionListRemove?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListRemove_RecordList);
            if (referenceClientActionListRemoveListParam == null && referenceClientActionListRemove != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListRemoveListParam = new ReferenceGenericInputParameter(referenceClientActionListRemove, "List", FixedKeys.ClientSide_ListRemove_RecordList);
            referenceClientActionListRemoveListParam?.OriginalKey = FixedKeys.ClientSide_ListRemove_RecordList;
            referenceClientActionListRemoveListParam?.SetName("List");
            // The list is mandatory.
            referenceClientActionListRemoveListParam?.IsMandatory = true;
            referenceClientActionListRemoveListParam?.Type = ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.GenericRecordList, eSpace); // Generic Record List
            referenceClientActionListRemoveListParam?.Description = "The list that the element is removed from.";

            // Position is matched by the client Position key.
            ReferenceGenericInputParameter referenceClientActionListRemovePositionParam = referenceClientActionListRemove?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_ListRemove_Position);
            if (referenceClientActionListRemovePositionParam == null && referenceClientActionListRemove != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionListRemovePositionParam = new ReferenceGenericInputParameter(referenceClientActionListRemove, "Position", FixedKeys.ClientSide_ListRemove_Position);
            referenceClientActionListRemovePositionParam?.OriginalKey = FixedKeys.ClientSide_ListRemove_Position;
            // With no Element parameter, Position takes Index 1.
            referenceClientActionListRemovePositionParam?.Index = 1;
            referenceClientActionListRemovePositionParam?.SetName("Position");
            referenceClientActionListRemovePositionParam?.IsMandatory = true;
            // The position is an Integer.
            referenceClientActionListRemovePositionParam?.Type = ConstantTypeSignature.Resolve(TypeKind.Integer, eSpace); // Integer
            referenceClientActionListRemovePositionParam?.Description = "Position of the element to be removed.";

            // Client LogMessage mirrors the server action, with Message first and ModuleName at
            // Index 1.
            ReferenceClientAction referenceClientActionLogMessage = serviceCenterReference.ReferenceClientActions.FirstOrDefault(action => action.OriginalKey == (FixedKeys.ClientSide_LogMessage));
            // The client LogMessage is created under the client gate, not the new-runtime list the
            // server LogMessage uses.
            if (referenceClientActionLogMessage == null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)) && AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance.IsAllowedIn(serviceCenterReference))
                referenceClientActionLogMessage = new ReferenceClientAction(serviceCenterReference, "LogMessage", FixedKeys.ClientSide_LogMessage);
            // The name is reapplied on each call.
            referenceClientActionLogMessage?.SetName("LogMessage");
            referenceClientActionLogMessage?.OriginalName = "LogMessage";
            referenceClientActionLogMessage?.OriginalKey = FixedKeys.ClientSide_LogMessage;
            // The client LogMessage has no Image, unlike the client list actions.
            referenceClientActionLogMessage?.Description = "Registers information that can be presented in Service Center in the module general log.";

            // Message is matched by the client Message key and leaves Index unset.
            ReferenceGenericInputParameter referenceClientActionLogMessageParameterMessage = referenceClientActionLogMessage?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_LogMessage_Message);
            if (referenceClientActionLogMessageParameterMessage == null && referenceClientActionLogMessage != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionLogMessageParameterMessage = new ReferenceGenericInputParameter(referenceClientActionLogMessage, "Message", FixedKeys.ClientSide_LogMessage_Message);
            referenceClientActionLogMessageParameterMessage?.OriginalKey = FixedKeys.ClientSide_LogMessage_Message;
            referenceClientActionLogMessageParameterMessage?.SetName("Message");
            // Message is mandatory.
            referenceClientActionLogMessageParameterMessage?.IsMandatory = true;
            referenceClientActionLogMessageParameterMessage?.Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            referenceClientActionLogMessageParameterMessage?.Description = "The message to add to the module general log.";

            // The same local is reused for ModuleName, after all writes for Message are done.
            referenceClientActionLogMessageParameterMessage = referenceClientActionLogMessage?.InputParameters.FirstOrDefault(param => param.OriginalKey == FixedKeys.ClientSide_LogMessage_ModuleName);
            if (referenceClientActionLogMessageParameterMessage == null && referenceClientActionLogMessage != null && (eSpace.IsLoading || !ESpaceInstances.IsUnregisteredESpace(eSpace)))
                referenceClientActionLogMessageParameterMessage = new ReferenceGenericInputParameter(referenceClientActionLogMessage, "ModuleName", FixedKeys.ClientSide_LogMessage_ModuleName);
            referenceClientActionLogMessageParameterMessage?.OriginalKey = FixedKeys.ClientSide_LogMessage_ModuleName;
            // ModuleName takes Index 1, after Message.
            referenceClientActionLogMessageParameterMessage?.Index = 1;
            referenceClientActionLogMessageParameterMessage?.SetName("ModuleName");
            referenceClientActionLogMessageParameterMessage?.IsMandatory = true;
            // ModuleName is Text, like Message.
            referenceClientActionLogMessageParameterMessage?.Type = ConstantTypeSignature.Resolve(TypeKind.Text, eSpace);
            referenceClientActionLogMessageParameterMessage?.Description = "The name of the module to be associated with the log message.";

        }
#pragma warning restore CA1502 // Avoid excessive complexity
    }
}
