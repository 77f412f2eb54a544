/*
 * Rewrites the display metadata of a fixed set of elements inside one reference of a module, so
 * that each one ends up with set names, descriptions, lengths and icons. UpdateSystemReference
 * picks the first reference of the given ESpace whose IsServiceCenterReference flag is true, and
 * stops at once if there is none. For each target it scans that reference's descendants of one
 * element type and takes the first whose OriginalKey equals a FixedKeys constant. When one is
 * found, it assigns text through SetName, the Description property and SetLength, and assigns
 * icons through the Image property. Every block stands alone, so an element that is missing only
 * skips its own block, and the server list actions and their client-side counterparts are handled
 * in two parallel groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using ServiceStudio.Common;

namespace ServiceStudio.Model.Signatures
{
    public static partial class ReferencesV12
    {
        /// <summary>
        /// Changes the given module in place and returns nothing, so a caller cannot tell which
        /// elements were found and which were skipped. The eSpace argument is dereferenced on the
        /// first line, so a null module throws before anything is changed. Every assignment
        /// overwrites the previous value without checking it, so a second run writes the same
        /// names, descriptions, lengths and icons again. Callers need no particular order of calls
        /// beyond having the references loaded on the module.
        /// </summary>
        public static void UpdateSystemReference(ESpace eSpace)
        {
            // Only the first reference with the flag set is chosen. If a module held two such
            // references, the second would keep its old metadata. Every later lookup in the method
            // goes through this one local, so all changes land inside this single reference and
            // nowhere else in the module.
            Reference reference = eSpace.References.FirstOrDefault(r => r.IsServiceCenterReference);
            // Without the flagged reference there is nothing to update, so the method exits before
            // any child lookup. This is its only early return. Every other miss further down only
            // skips the block it belongs to, and the method then goes on to the next one.
            if (reference == null)
                return;

            #region Identity

            // User
            ReferenceEntity user = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.User);
            // The lookup first filters descendants down to ReferenceEntity and only then compares
            // OriginalKey, so an attribute, action or parameter that shared the key value could
            // not be picked here. Matching is by OriginalKey, not by the element's current name,
            // so the entity is found whatever it is called at the time.
            if (user != null)
            {
                // Only the user entity's description is written here. Its attributes are handled
                // by the blocks that follow, and those look the attributes up from the whole
                // reference on their own rather than through this entity.
                user.Description = "The end user of the applications. Shared between modules with the same user provider.";
            }

            // User's Id
            ReferenceEntityAttribute userId = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.User_Id);
            // Attributes are searched across all of the reference's descendants, not under the
            // user entity found above, so this block still runs when that entity lookup returned
            // null. If several attributes carried this key, only the first one in enumeration
            // order would be updated.
            if (userId != null)
            {
                // The three calls run name first, then description, then length. For example, an
                // attribute whose OriginalKey equals FixedKeys.User_Id ends up named Id, carries
                // the description on the next line and has its length set to the text 100,
                // whatever it held before.
                userId.SetName("Id");
                userId.Description = "Unique identifier of the user.";
                // The length is passed as the string "100", not as a number, and the same holds
                // for every SetLength call in this method.
                userId.SetLength("100");
            }

            // User's Name
            userId = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.User_Name);
            if (userId != null)
            {
                // The name comes only from this literal and not from the key. The attribute found
                // by the User_Name key becomes Name regardless of what it was called before.
                userId.SetName("Name");
                userId.Description = "Full name of the user.";
                // The length text for this attribute is 256, the largest length written in this
                // method.
                userId.SetLength("256");
            }

            // User's Username
            userId = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.User_Username);
            // This is looked up by the User_Username key, so it is a different element from the
            // one handled just above, even though the two names are close.
            if (userId != null)
            {
                userId.SetName("Username");
                userId.Description = "Login name of the user.";
                userId.SetLength("250");
            }

            // User's IsActive
            userId = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.User_Is_Active);
            // Unlike the other user attributes, this one gets no SetLength call, so any length it
            // already has is left untouched. Only its name and description change.
            if (userId != null)
            {
                userId.SetName("IsActive");
                userId.Description = "Indicates if the user is still active.";
            }

            // User's Email
            userId = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.User_Email);
            // The email attribute receives the same length text, 250, as the username attribute
            // above. Each of the two values is written separately, so changing one does not change
            // the other.
            if (userId != null)
            {
                userId.SetName("Email");
                userId.Description = "Email address of the user.";
                userId.SetLength("250");
            }

            // User's Phone
            userId = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.User_MobilePhone);
            // The element found by the User_MobilePhone key is renamed to Phone. The key only
            // locates the element, and the new name comes from the literal, so the two need not
            // agree.
            if (userId != null)
            {
                userId.SetName("Phone");
                userId.Description = "Phone number of the user.";
                // The length text 20 is written as it stands. This method neither checks nor
                // converts it.
                userId.SetLength("20");
            }

            // User's ExternalId
            userId = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.User_External_Id);
            // The external id block follows the same pattern as the user attributes above: find by
            // key, then set the name, the description and the length text 36.
            if (userId != null)
            {
                userId.SetName("ExternalId");
                userId.Description = "The user identifier in an external system to the BridaNia Platform.";
                userId.SetLength("36");
            }

            // Tenant
            ReferenceEntity tenant = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.Tenant);
            // The tenant lookup uses the ReferenceEntity type, like the user lookup, so it cannot
            // match any of the attributes updated above.
            if (tenant != null)
            {
                // The description begins with a bracketed marker that is simply part of the text.
                // This method gives the marker no other meaning, and the same kind of marker
                // appears on the sent-email entity below.
                tenant.Description = "[Internal] Disjoint set of users, processes, and application data. Tenants are shared across modules with the same user provider (defined in Service Studio). Used to segment data, users, and processes in a multi-tenant scenario.";
            }

            #endregion

            #region Process

            // Activity
            ReferenceEntity activity = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.Activity);
            // The process region updates descriptions only. None of its entities is renamed, given
            // a length or given an icon.
            if (activity != null)
            {
                activity.Description = "Process activity instance.";
            }

            // Role
            ReferenceEntity role = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.Role);
            // The text says only active roles are retained, but that is just description text.
            // Nothing in this method filters roles; it only writes the string.
            if (role != null)
            {
                role.Description = "Module specific roles as defined in Service Studio. Only active roles are retained.";
            }

            // Sent Emails
            ReferenceEntity sentEmail = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.SentEmail);
            // If the sent-email entity is absent from this reference, nothing is written, and the
            // group and process blocks below still run.
            if (sentEmail != null)
            {
                sentEmail.Description = "[Internal] Emails pending and sent by the platform.";
            }

            // User Group
            ReferenceEntity group = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.Group);
            // Each of these entity blocks runs its own full scan of the reference's
            // ReferenceEntity descendants, so adding another block adds one more scan.
            if (group != null)
            {
                group.Description = "Set of users managed in runtime.";
            }

            // Process
            ReferenceEntity process = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.Process);
            // This block closes the process region and has no dependency on the entities updated
            // before it.
            if (process != null)
            {
                process.Description = "Process instances.";
            }

            #endregion

            #region RuntimeArchitecture

            //Entities

            // ESpace
            ReferenceEntity eSpace_ = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.Espace);
            // This local cannot be called eSpace because that name is already taken by the method
            // parameter, hence the trailing underscore. It holds an entity found inside the
            // reference, not the module passed in.
            if (eSpace_ != null)
            {
                // Like the role text, this mention of only active modules is description text
                // only. The method makes no check on whether modules are active.
                eSpace_.Description = "Modules defined in Service Studio. Only active modules are retained.";
            }
            
            //RuntimeKind
            ReferenceEntity runtimeArchitecture = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.RuntimeKind);
            // The entity found by the RuntimeKind key is held in a local with a different name.
            // Only the key decides what is matched.
            if (runtimeArchitecture != null)
            {
                runtimeArchitecture.Description = "Module and application type.";
            }
            
            //RuntimeKind.Id
            ReferenceEntityAttribute runtimeArchitectureId = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.RuntimeKind_Id);
            // Only a name is set on this attribute. It receives no description and no length, so
            // any values it already holds for those stay as they are.
            if (runtimeArchitectureId != null)
            {
                runtimeArchitectureId.SetName("Id");
            }

            #endregion

            #region ServerLogic

            // Abort Transaction
            ReferenceAction abortTransaction = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.AbortTransaction);
            // Server actions are looked up as ReferenceAction. The client-side copies later in the
            // method use ReferenceClientAction, so a lookup in one group can never match an
            // element from the other.
            if (abortTransaction != null)
            {
                // The text names the ROLLBACK command, but this method only stores the string. It
                // does not touch any database or transaction.
                abortTransaction.Description = "Issues a database ROLLBACK command that undoes all changes performed on the database since the last commit.";
            }

            // Log Message
            ReferenceAction logMessage = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.LogMessage);
            // The log message action gets a description but, unlike the list actions below, no
            // icon. Its Image is never assigned here.
            if (logMessage != null)
            {
                logMessage.Description = "Registers information that can be presented in Service Center in the module general log.";
            }

            // Log Message Message
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter logMessageParameter = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.LogMessage_Message);
            // Parameters are searched among all ReferenceGenericInputParameter descendants of the
            // reference, not among the children of the action found just above. A parameter is
            // therefore updated even when its action's lookup failed, and parameters are told
            // apart only by their keys.
            if (logMessageParameter != null)
            {
                logMessageParameter.SetName("Message");
                logMessageParameter.Description = "The message to add to the module general log.";
            }

            // Log Message ModuleName
            logMessageParameter = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.LogMessage_ModuleName);
            // The parameter local is reassigned from the previous block, as with the user
            // attributes. Each lookup replaces it before the null test, so the earlier result is
            // never reused.
            if (logMessageParameter != null)
            {
                logMessageParameter.SetName("ModuleName");
                logMessageParameter.Description = "The name of the module to be associated with the log message.";
            }

            // Commit Transaction
            ReferenceAction commitTransaction = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.CommitTransaction);
            // The commit action, like the abort action, receives only a description. It gets
            // neither an icon nor renamed parameters in this method.
            if (commitTransaction != null)
            {
                commitTransaction.Description = "Issues a database COMMIT command that makes effective all changes done on the database since the last commit.";
            }

            // List Append
            ReferenceAction listAppend = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAppend);
            // From here on, each list action is followed by the blocks for its own parameters, but
            // those blocks do not depend on the action having been found.
            if (listAppend != null)
            {
                listAppend.Description = "Adds an element to the end of a list.";
                // The icon is read from an embedded resource path through
                // EmbeddedResourcesProvider.GetIconBinary each time this runs. Whatever that call
                // returns is assigned straight to Image and replaces the previous icon.
                listAppend.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAppend.ico");
            }

            // List Append List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listAppendList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAppend_RecordList);
            // The parameter found by the ListAppend_RecordList key is given the name List. The
            // key's wording and the new name differ, and only the key is used for matching.
            if (listAppendList != null)
            {
                listAppendList.SetName("List");
                listAppendList.Description = "The list to add the element to.";
            }

            // List Append Element
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listAppendElement = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAppend_Record);
            // The ListAppend_Record key maps to the name Element. Renaming by key like this keeps
            // the lookup stable whatever name the parameter held before.
            if (listAppendElement != null)
            {
                listAppendElement.SetName("Element");
                listAppendElement.Description = "The element to be added to the end of the list.";
            }

            // List Append All
            ReferenceAction listAppendAll = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAppendAll);
            if (listAppendAll != null)
            {
                listAppendAll.Description = "Adds the elements of the source list to the end of the destination list.";
                // Each list action has its own icon path. A wrong path affects only the icon of
                // that one action, since the path is not shared with any other block.
                listAppendAll.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAppendAll.ico");
            }

            // List Append All List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listAppendAllList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAppendAll_RecordList);
            if (listAppendAllList != null)
            {
                // The parameter found by the RecordList key becomes List and is described as the
                // destination. The one below, found by the RecordsToAppend key, becomes
                // SourceList.
                listAppendAllList.SetName("List");
                listAppendAllList.Description = "The destination List.";
            }

            // List Append All Record List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listAppendAllRecordList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAppendAll_RecordsToAppend);
            if (listAppendAllRecordList != null)
            {
                // The name SourceList comes only from this literal. Here it lands on the parameter
                // keyed ListAppendAll_RecordsToAppend, which is a different element from the
                // filter's SourceList further down.
                listAppendAllRecordList.SetName("SourceList");
                listAppendAllRecordList.Description = "The list whose elements will be added.";
            }

            // List Clear
            ReferenceAction listClear = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListClear);
            if (listClear != null)
            {
                listClear.Description = "Removes all elements from a list.";
                // The clear action follows the same pattern as append. It gets a description and
                // its own icon, and then has one input parameter renamed.
                listClear.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListClear.ico");
            }

            // List Clear List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listClearList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListClear_RecordList);
            if (listClearList != null)
            {
                listClearList.SetName("List");
                listClearList.Description = "The list to remove the elements from.";
            }

            // List Filter
            ReferenceAction listFilter = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListFilter);
            if (listFilter != null)
            {
                // The filter description speaks of a new list, but only text is stored. Nothing
                // here builds or copies any list.
                listFilter.Description = "Returns a new list with the elements from the List parameter satisfying the given condition.";
                listFilter.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListFilter.ico");
            }

            // List Filter Source List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listFilterSourceList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListFilter_SourceList);
            if (listFilterSourceList != null)
            {
                listFilterSourceList.SetName("SourceList");
                // The filter's input is named SourceList, while the sort, all, any and index-of
                // inputs below are named List. Each name is fixed by its own literal.
                listFilterSourceList.Description = "The list that contains the elements to which to apply the condition.";
            }

            // List Filter Condition
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listFilterCondition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListFilter_Condition);
            if (listFilterCondition != null)
            {
                listFilterCondition.SetName("Condition");
                // The same condition text is written for the filter, all, any and index-of
                // conditions. Each copy is a separate literal, so editing one leaves the others
                // unchanged.
                listFilterCondition.Description = "The boolean expression to check for on each element of the list.";
            }

            // List Filter Filtered List
            global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter listFilterList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListFilter_FilteredList);
            // Output parameters are a separate type, ReferenceGenericOutputParameter, so
            // FilteredList is searched in a different set of descendants from the inputs above. An
            // input with the same key value could not be matched here.
            if (listFilterList != null)
            {
                listFilterList.SetName("FilteredList");
                listFilterList.Description = "A new list with the elements that satisfy the condition.";
            }

            // List Sort
            ReferenceAction listSort = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListSort);
            if (listSort != null)
            {
                listSort.Description = "Sorts the elements of the List parameter by the given criteria.";
                // The sort action's icon and description are set together inside one null check,
                // so a sort action that is found always gets both.
                listSort.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListSort.ico");
            }

            // List Sort List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listSortList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListSort_List);
            if (listSortList != null)
            {
                listSortList.SetName("List");
                listSortList.Description = "The list that contains the elements to sort by the given criteria.";
            }

            // List Sort By
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listSortBy = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListSort_By);
            if (listSortBy != null)
            {
                listSortBy.SetName("By");
                // The parameter keyed ListSort_By is given the name By, and only that key decides
                // which parameter receives it.
                listSortBy.Description = "The criteria by which to order the elements of the list.";
            }

            // List Sort Attribute
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listSortAttribute = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListSort_Ascending);
            if (listSortAttribute != null)
            {
                listSortAttribute.SetName("Ascending");
                // Only the description text mentions a default of True. This block sets no default
                // value on the parameter; it only renames it to Ascending and stores the text.
                listSortAttribute.Description = "The boolean expression to indicate if the elements are sorted ascending(True) or descending(False) according to the By parameter. The default value is ascending(True).";
            }

            // List All
            ReferenceAction listAll = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAll);
            if (listAll != null)
            {
                listAll.Description = "Determines if all the elements in the list satisfy the given condition.";
                // The all and any actions follow the same shape, with two inputs, List and
                // Condition, and one output named Result.
                listAll.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAll.ico");
            }

            // List All List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listAllListRecord = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAll_List);
            if (listAllListRecord != null)
            {
                listAllListRecord.SetName("List");
                listAllListRecord.Description = "The list that contains the elements to which to apply the condition.";
            }

            // List All Condition
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listAllCondition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAll_Condition);
            if (listAllCondition != null)
            {
                listAllCondition.SetName("Condition");
                listAllCondition.Description = "The boolean expression to check for on each element of the list.";
            }

            // List All Result
            global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter listAllResult = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAll_Result);
            // The Result output is found among output parameters, so it is kept apart from the
            // List and Condition inputs even though all three belong to the same action.
            if (listAllResult != null)
            {
                listAllResult.SetName("Result");
                // The wording True and False is part of the stored text. This method evaluates
                // nothing on the list.
                listAllResult.Description = "True if every element of the List satisfies the condition; otherwise, False.";
            }

            // List Any
            ReferenceAction listAny = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAny);
            if (listAny != null)
            {
                listAny.Description = "Determines if any of the elements in the list satisfies the given condition.";
                listAny.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAny.ico");
            }

            // List Any List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listAnyListRecord = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAny_List);
            if (listAnyListRecord != null)
            {
                listAnyListRecord.SetName("List");
                listAnyListRecord.Description = "The list that contains the elements to which to apply the condition.";
            }

            // List Any Condition
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listAnyCondition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAny_Condition);
            if (listAnyCondition != null)
            {
                listAnyCondition.SetName("Condition");
                listAnyCondition.Description = "The boolean expression to check for on each element of the list.";
            }

            // List Any Result
            global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter listAnyResult = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListAny_Result);
            if (listAnyResult != null)
            {
                listAnyResult.SetName("Result");
                // This description for the any result differs from the all result only in its
                // text. Both outputs are renamed to the same name, Result, by their separate keys.
                listAnyResult.Description = "True if there is an element of the List satisfying the condition; otherwise, False.";
            }

            // List Index Of
            ReferenceAction listIndexOf = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListIndexOf);
            if (listIndexOf != null)
            {
                // The -1 appears only in the description text. Nothing in this block computes a
                // position or checks for a match.
                listIndexOf.Description = "Returns the position of the first element of the List parameter that satisfies the given condition, or -1 if no element satisfying the condition was found.";
                listIndexOf.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListIndexOf.ico");
            }

            // List Index Of List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listIndexOfList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListIndexOf_List);
            if (listIndexOfList != null)
            {
                listIndexOfList.SetName("List");
                listIndexOfList.Description = "The list that contains the elements to which to apply the condition.";
            }

            // List Index Of Condition
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listIndexOfCondition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListIndexOf_Condition);
            if (listIndexOfCondition != null)
            {
                listIndexOfCondition.SetName("Condition");
                listIndexOfCondition.Description = "The boolean expression to check for on each element of the list.";
            }

            // List Index Of Position
            global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter listIndexOfPosition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListIndexOf_Position);
            if (listIndexOfPosition != null)
            {
                listIndexOfPosition.SetName("Position");
                // The output found by the ListIndexOf_Position key is named Position, the same
                // name later given to the insert and remove inputs. They are distinct elements,
                // told apart by their keys and types.
                listIndexOfPosition.Description = "The position of the first element of the list that satisfies the given condition; -1 if no element satisfying the condition was found.";
            }

            // List Duplicate
            ReferenceAction listDuplicate = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListDuplicate);
            if (listDuplicate != null)
            {
                listDuplicate.Description = "Duplicates the elements of a list into another list.";
                // The duplicate action's description and icon are set here. Its source input and
                // duplicated output are handled in the next two blocks.
                listDuplicate.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListDuplicate.ico");
            }

            // List Duplicate Source List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listDuplicateSourceList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListDuplicate_SourceList);
            if (listDuplicateSourceList != null)
            {
                listDuplicateSourceList.SetName("SourceList");
                listDuplicateSourceList.Description = "The list to duplicate.";
            }

            // List Duplicate Duplicated List
            global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter listDuplicateDuplicatedList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListDuplicate_DuplicatedList);
            if (listDuplicateDuplicatedList != null)
            {
                listDuplicateDuplicatedList.SetName("DuplicatedList");
                // The output found by the DuplicatedList key is named DuplicatedList, and unlike
                // the inputs above it is searched among output parameters.
                listDuplicateDuplicatedList.Description = "The duplicate list.";
            }

            // List Insert
            ReferenceAction listInsert = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListInsert);
            if (listInsert != null)
            {
                listInsert.Description = "Inserts an element in a specific position of a list.";
                // The insert action has three inputs, List, Element and Position. Each is found
                // and renamed independently, so any one of them can be missing without affecting
                // the other two.
                listInsert.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListInsert.ico");
            }

            // List Insert List 
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listInsertList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListInsert_RecordList);
            if (listInsertList != null)
            {
                listInsertList.SetName("List");
                listInsertList.Description = "The list to add the element to.";
            }

            // List Insert Element 
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listInsertElement = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListInsert_Record);
            if (listInsertElement != null)
            {
                listInsertElement.SetName("Element");
                listInsertElement.Description = "The element to insert in the list.";
            }

            // List Insert Position 
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listInsertPosition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListInsert_Position);
            if (listInsertPosition != null)
            {
                listInsertPosition.SetName("Position");
                // The Position input only has its name and text set. The method places no range or
                // type constraint on it.
                listInsertPosition.Description = "The position where the element is inserted.";
            }

            // List Remove
            ReferenceAction listRemove = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListRemove);
            if (listRemove != null)
            {
                listRemove.Description = "Removes an element from a specific position of a list.";
                // The remove action has two inputs, List and Position, and no Element input, so
                // only two parameter blocks follow it.
                listRemove.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListRemove.ico");
            }

            // List Remove List 
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listRemoveList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListRemove_RecordList);
            if (listRemoveList != null)
            {
                listRemoveList.SetName("List");
                listRemoveList.Description = "The list that the element is removed from.";
            }

            // List Remove Position
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter listRemovePosition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ListRemove_Position);
            if (listRemovePosition != null)
            {
                listRemovePosition.SetName("Position");
                // This is the last list-action parameter in the server group. The locale action
                // that follows gets no icon.
                listRemovePosition.Description = "Position of the element to be removed.";
            }

            // Set Current Locale
            ReferenceAction setCurrentLocale = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.SetCurrentLocale);
            if (setCurrentLocale != null)
            {
                // The locale action gets a description but no icon, in the same way as the abort,
                // commit and log message actions.
                setCurrentLocale.Description = "Sets the language locale of the user session to change the application presentation language.";
            }

            // Set Current Locale Locale
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter setCurrentLocaleLocale = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.SetCurrentLocale_Locale);
            if (setCurrentLocaleLocale != null)
            {
                // Only a name is set for the locale parameter. It receives no description, so any
                // existing description stays as it is.
                setCurrentLocaleLocale.SetName("Locale");
            }

            #endregion

            #region UI

            // Client Actions

            // List Append
            ReferenceClientAction clientListAppend = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAppend);
            // The client group repeats the server list actions, using ClientSide_ keys, the
            // ReferenceClientAction type and icon paths prefixed with Client. A server action and
            // its client counterpart therefore never share a lookup or an icon.
            if (clientListAppend != null)
            {
                clientListAppend.Description = "Adds an element to the end of a list.";
                clientListAppend.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAppend.ico");
            }

            // List Append List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListAppendList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAppend_RecordList);
            // The client parameters are still looked up as ReferenceGenericInputParameter, the
            // same type used for the server ones. Only the ClientSide_ keys keep them from
            // matching the server parameters.
            if (ClientListAppendList != null)
            {
                ClientListAppendList.SetName("List");
                ClientListAppendList.Description = "The list to add the element to.";
            }

            // List Append Element
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListAppendElement = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAppend_Record);
            if (ClientListAppendElement != null)
            {
                ClientListAppendElement.SetName("Element");
                ClientListAppendElement.Description = "The element to be added to the end of the list.";
            }

            // List Append All
            ReferenceClientAction clientListAppendAll = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAppendAll);
            if (clientListAppendAll != null)
            {
                clientListAppendAll.Description = "Adds the elements of the source list to the end of the destination list.";
                clientListAppendAll.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAppendAll.ico");
            }

            // List Append All List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter clientListAppendAllList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAppendAll_RecordList);
            if (clientListAppendAllList != null)
            {
                clientListAppendAllList.SetName("List");
                // This destination parameter is given the name List, just as in the server group,
                // and its description is set from its own literal here.
                clientListAppendAllList.Description = "The list to add the element to.";
            }

            // List Append All Record List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter clientListAppendAllRecordList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAppendAll_RecordsToAppend);
            if (clientListAppendAllRecordList != null)
            {
                clientListAppendAllRecordList.SetName("SourceList");
                // As on the server side, the parameter keyed RecordsToAppend is named SourceList
                // and the one keyed RecordList is named List.
                clientListAppendAllRecordList.Description = "The list whose elements will be added.";
            }

            // List Filter
            ReferenceClientAction clientListFilter = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListFilter);
            if (clientListFilter != null)
            {
                clientListFilter.Description = "Returns a new list with the elements from the List parameter satisfying the given condition.";
                clientListFilter.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListFilter.ico");
            }

            // List Filter Source List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListFilterSourceList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListFilter_SourceList);
            if (ClientListFilterSourceList != null)
            {
                ClientListFilterSourceList.SetName("SourceList");
                ClientListFilterSourceList.Description = "The list that contains the elements to which to apply the condition.";
            }

            // List Filter Condition
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListFilterCondition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListFilter_Condition);
            if (ClientListFilterCondition != null)
            {
                ClientListFilterCondition.SetName("Condition");
                ClientListFilterCondition.Description = "The boolean expression to check for on each element of the list.";
            }

            // List Filter Filtered List
            global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter ClientListFilterList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListFilter_FilteredList);
            // Client outputs use the same ReferenceGenericOutputParameter type as the server
            // outputs, and again only the ClientSide_ key separates them.
            if (ClientListFilterList != null)
            {
                ClientListFilterList.SetName("FilteredList");
                ClientListFilterList.Description = "A new list with the elements that satisfy the condition.";
            }

            // List Sort
            ReferenceClientAction clientListSort = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListSort);
            if (clientListSort != null)
            {
                clientListSort.Description = "Sorts the elements of the List parameter by the given criteria.";
                clientListSort.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListSort.ico");
            }

            // List Sort List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListSortList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListSort_List);
            if (ClientListSortList != null)
            {
                ClientListSortList.SetName("List");
                ClientListSortList.Description = "The list that contains the elements to sort by the given criteria.";
            }

            // List Sort By
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListSortBy = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListSort_By);
            if (ClientListSortBy != null)
            {
                ClientListSortBy.SetName("By");
                ClientListSortBy.Description = "The criteria by which to order the elements of the list.";
            }

            // List Sort Attribute
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListSortAttribute = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListSort_Ascending);
            if (ClientListSortAttribute != null)
            {
                ClientListSortAttribute.SetName("Ascending");
                // As on the server side, the default of True is stated only in text. No value is
                // set on the parameter.
                ClientListSortAttribute.Description = "The boolean expression to indicate if the elements are sorted ascending(True) or descending(False) according to the By parameter. The default value is ascending(True).";
            }

            // List All
            ReferenceClientAction clientListAll = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAll);
            if (clientListAll != null)
            {
                clientListAll.Description = "Determines if all the elements in the list satisfy the given condition.";
                clientListAll.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAll.ico");
            }

            // List All List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListAllList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAll_List);
            if (ClientListAllList != null)
            {
                ClientListAllList.SetName("List");
                ClientListAllList.Description = "The list that contains the elements to which to apply the condition.";
            }

            // List All Condition
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListAllCondition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAll_Condition);
            if (ClientListAllCondition != null)
            {
                ClientListAllCondition.SetName("Condition");
                ClientListAllCondition.Description = "The boolean expression to check for on each element of the list.";
            }

            // List All Result
            global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter ClientListAllResult = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAll_Result);
            // The client all result is named Result, the same name the server all result receives,
            // and the two are kept apart by their keys.
            if (ClientListAllResult != null)
            {
                ClientListAllResult.SetName("Result");
                ClientListAllResult.Description = "True if every element of the List satisfies the condition; otherwise, False.";
            }

            // List Any
            ReferenceClientAction clientListAny = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAny);
            if (clientListAny != null)
            {
                clientListAny.Description = "Determines if any of the elements in the list satisfies the given condition.";
                clientListAny.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAny.ico");
            }

            // List Any List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListAnyList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAny_List);
            if (ClientListAnyList != null)
            {
                ClientListAnyList.SetName("List");
                ClientListAnyList.Description = "The list that contains the elements to which to apply the condition.";
            }

            // List Any Condition
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListAnyCondition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAny_Condition);
            if (ClientListAnyCondition != null)
            {
                ClientListAnyCondition.SetName("Condition");
                ClientListAnyCondition.Description = "The boolean expression to check for on each element of the list.";
            }

            // List Any Result
            global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter ClientListAnyResult = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListAny_Result);
            if (ClientListAnyResult != null)
            {
                ClientListAnyResult.SetName("Result");
                ClientListAnyResult.Description = "True if there is an element of the List satisfying the condition; otherwise, False.";
            }

            // List Index Of
            ReferenceClientAction clientListIndexOf = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListIndexOf);
            // This action local starts with a lowercase letter. The output local declared further
            // down differs from it only in case, and because C# is case-sensitive they are two
            // separate variables.
            if (clientListIndexOf != null)
            {
                clientListIndexOf.Description = "Returns the position of the first element of the List parameter that satisfies the given condition, or -1 if no element satisfying the condition was found.";
                clientListIndexOf.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListIndexOf.ico");
            }

            // List Index Of List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListIndexOfList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListIndexOf_List);
            if (ClientListIndexOfList != null)
            {
                ClientListIndexOfList.SetName("List");
                ClientListIndexOfList.Description = "The list that contains the elements to which to apply the condition.";
            }

            // List Index Of Condition
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListIndexOfCondition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListIndexOf_Condition);
            if (ClientListIndexOfCondition != null)
            {
                ClientListIndexOfCondition.SetName("Condition");
                ClientListIndexOfCondition.Description = "The boolean expression to check for on each element of the list.";
            }

            // List Index Of Position
            global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter ClientListIndexOf = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListIndexOf_Position);
            // This is the output-parameter local, distinct from the client action local of nearly
            // the same name, so this null check tests only the Position parameter lookup.
            if (ClientListIndexOf != null)
            {
                ClientListIndexOf.SetName("Position");
                ClientListIndexOf.Description = "The position of the first element of the list that satisfies the given condition; -1 if no element satisfying the condition was found.";
            }

            // List Clear
            ReferenceClientAction clientListClear = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListClear);
            if (clientListClear != null)
            {
                clientListClear.Description = "Removes all elements from a list.";
                // The client clear action, like every client list action, takes its icon from a
                // Client-prefixed resource path that is separate from the server one.
                clientListClear.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListClear.ico");
            }

            // List Clear List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListClearList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListClear_RecordList);
            if (ClientListClearList != null)
            {
                ClientListClearList.SetName("List");
                ClientListClearList.Description = "The list to remove the elements from.";
            }

            // List Duplicate
            ReferenceClientAction clientListDuplicate = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListDuplicate);
            if (clientListDuplicate != null)
            {
                clientListDuplicate.Description = "Duplicates the elements of a list into another list.";
                clientListDuplicate.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListDuplicate.ico");
            }

            // List Duplicate Source List
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListDuplicateSourceList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListDuplicate_SourceList);
            if (ClientListDuplicateSourceList != null)
            {
                ClientListDuplicateSourceList.SetName("SourceList");
                ClientListDuplicateSourceList.Description = "The list to duplicate.";
            }

            // List Duplicate Duplicated List
            global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter ClientListDuplicateDuplicatedList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListDuplicate_DuplicatedList);
            if (ClientListDuplicateDuplicatedList != null)
            {
                ClientListDuplicateDuplicatedList.SetName("DuplicatedList");
                // The client duplicated output is renamed to DuplicatedList and described with the
                // same text as the server output, each from its own literal.
                ClientListDuplicateDuplicatedList.Description = "The duplicate list.";
            }

            // List Insert
            ReferenceClientAction clientListInsert = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListInsert);
            if (clientListInsert != null)
            {
                clientListInsert.Description = "Inserts an element in a specific position of a list.";
                clientListInsert.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListInsert.ico");
            }

            // List Insert List 
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListInsertList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListInsert_RecordList);
            if (ClientListInsertList != null)
            {
                ClientListInsertList.SetName("List");
                ClientListInsertList.Description = "The list to add the element to.";
            }

            // List Insert Element 
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListInsertElement = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListInsert_Record);
            if (ClientListInsertElement != null)
            {
                ClientListInsertElement.SetName("Element");
                ClientListInsertElement.Description = "The element to insert in the list.";
            }

            // List Insert Position 
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListInsertPosition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListInsert_Position);
            if (ClientListInsertPosition != null)
            {
                ClientListInsertPosition.SetName("Position");
                // The client insert Position input, like the server one, receives only a name and
                // text, with no constraint attached.
                ClientListInsertPosition.Description = "The position where the element is inserted.";
            }

            // List Remove
            ReferenceClientAction ClientListRemove = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListRemove);
            if (ClientListRemove != null)
            {
                // The client remove action and its two inputs mirror the server remove blocks, but
                // all of their lookups are confined to the ClientSide_ keys.
                ClientListRemove.Description = "Removes an element from a specific position of a list.";
                ClientListRemove.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListRemove.ico");
            }

            // List Remove List 
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListRemoveList = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListRemove_RecordList);
            if (ClientListRemoveList != null)
            {
                ClientListRemoveList.SetName("List");
                ClientListRemoveList.Description = "The list that the element is removed from.";
            }

            // List Remove Position
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientListRemovePosition = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_ListRemove_Position);
            if (ClientListRemovePosition != null)
            {
                ClientListRemovePosition.SetName("Position");
                ClientListRemovePosition.Description = "Position of the element to be removed.";
            }

            // Log Message
            ReferenceClientAction clientLogMessage = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_LogMessage);
            if (clientLogMessage != null)
            {
                // The client log message action gets a description but no icon, the same as the
                // server log message action.
                clientLogMessage.Description = "Registers information that can be presented in Service Center in the module general log.";
            }

            // Log Message Message
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientLogMessageMessage = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_LogMessage_Message);
            if (ClientLogMessageMessage != null)
            {
                ClientLogMessageMessage.SetName("Message");
                // The client log parameters are renamed Message and ModuleName by their
                // ClientSide_ keys, so they never overwrite the server log parameters of the same
                // names.
                ClientLogMessageMessage.Description = "The message to add to the module general log.";
            }

            // Log Message ModuleName
            global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter ClientLogMessageModuleName = reference.GetAllChildrenOfType<global::ServiceStudio.Model.Variables.ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == BridaNia.Model.Implementation.FixedKeys.ClientSide_LogMessage_ModuleName);
            if (ClientLogMessageModuleName != null)
            {
                ClientLogMessageModuleName.SetName("ModuleName");
                // This is the final block. Once it runs, or is skipped, the method ends with no
                // result or summary of what was found.
                ClientLogMessageModuleName.Description = "The name of the module to be associated with the log message.";
            }

            #endregion
        }
    }
}
