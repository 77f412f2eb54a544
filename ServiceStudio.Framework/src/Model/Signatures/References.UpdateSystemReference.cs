/*
 * Rewrites the display metadata of an eSpace's Service Center reference so that its entities,
 * attributes, one index, server actions, client actions and their parameters get fixed names,
 * descriptions, lengths and icons. UpdateSystemReference picks the first reference flagged as the
 * Service Center reference and then runs a long series of lookup-and-assign blocks against it.
 * Each block searches every descendant of one element type for a single OriginalKey from
 * FixedKeys, and edits that element only if it is found. No block reads what another block writes,
 * and no lookup matches on Name, so the blocks can be reordered, removed or added one at a time.
 */
using System.Linq;
using ServiceStudio.Common;
using static ServiceStudio.Model.Variables;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.Signatures {
	public static partial class References {
		/// <summary>
		/// Changes the eSpace's model objects in place and returns nothing, so callers see the
		/// result only through the edited elements. If the eSpace has no Service Center reference,
		/// nothing changes. If the reference lacks some keyed elements, those blocks are skipped
		/// and this method raises no error for them.
		/// </summary>
		public static void UpdateSystemReference(ESpace eSpace) {
			// FirstOrDefault stops at the first match. For example, with three references where
			// the second and third are both flagged, only the second is edited and the third keeps
			// its old names and texts.
			var reference = eSpace.References.FirstOrDefault(r => r.IsServiceCenterReference);
			// Every block below dereferences reference, so this return must come before any of
			// them. Without it, the first GetAllChildrenOfType call would fail on an eSpace that
			// has no Service Center reference.
			if (reference == null) {
				return;
			}

			// The match is on OriginalKey, which this method never changes, so the User entity is
			// still found after an earlier run has renamed things. Description gets the same
			// literal on every call, so running the method again gives the same texts.
			var user = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User);
			if (user != null) {
				user.Description = "End-user of the applications. Shared between eSpaces with the same user provider (defined in Service Studio).";
			}

			// Attributes are searched across the whole reference rather than under the User entity
			// found above. The key alone identifies the attribute, and this block still runs when
			// user is null.
			var user_Id = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_Id);
			if (user_Id != null) {
				user_Id.SetName("Id");
				user_Id.Description = "Unique identifier of the user.";

			}

			// SetLength takes the length as a string, not a number. Name gets "256" here, while
			// Username below gets "250", so the two limits are separate literals and must be
			// edited separately.
			var user_Name = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_Name);
			if (user_Name != null) {
				user_Name.SetName("Name");
				user_Name.Description = "Full name of the user.";
				user_Name.SetLength("256");

			}

			// Username and Email both use "250", but each is a separate literal. Changing one
			// leaves the other as it is.
			var user_Username = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_Username);
			if (user_Username != null) {
				user_Username.SetName("Username");
				user_Username.Description = "Login name of the user.";
				user_Username.SetLength("250");

			}

			// Password gets the same "256" as Name. Like the other attributes, only its name,
			// description and length are set, and no other property is touched.
			var user_Password = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_Password);
			if (user_Password != null) {
				user_Password.SetName("Password");
				user_Password.Description = "Login password of the user.";
				user_Password.SetLength("256");

			}

			// Email is renamed to its plain name and limited to "250", the same width as Username.
			var user_Email = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_Email);
			if (user_Email != null) {
				user_Email.SetName("Email");
				user_Email.Description = "Email contact of the user.";
				user_Email.SetLength("250");

			}

			// MobilePhone gets "20", the shortest length assigned anywhere in this method.
			var user_MobilePhone = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_MobilePhone);
			if (user_MobilePhone != null) {
				user_MobilePhone.SetName("MobilePhone");
				user_MobilePhone.Description = "Mobile phone number of the user.";
				user_MobilePhone.SetLength("20");

			}

			// The new name keeps the underscore, "External_Id", and the length is "36". Display
			// names here are literal strings, not derived from the key.
			var user_External_Id = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_External_Id);
			if (user_External_Id != null) {
				user_External_Id.SetName("External_Id");
				user_External_Id.Description = "The user identifier in an external system to the Platform.";
				user_External_Id.SetLength("36");

			}

			// Creation_Date, Last_Login, Is_Active and Id get no SetLength call, so whatever
			// length they already had stays unchanged.
			var user_Creation_Date = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_Creation_Date);
			if (user_Creation_Date != null) {
				user_Creation_Date.SetName("Creation_Date");
				user_Creation_Date.Description = "The date the user was created.";

			}

			// Only the name and description change here. No length applies, so the attribute's
			// other settings are left alone.
			var user_Last_Login = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_Last_Login);
			if (user_Last_Login != null) {
				user_Last_Login.SetName("Last_Login");
				user_Last_Login.Description = "Last time the user logged in the application.";

			}

			// Same pattern as Last_Login: rename and describe, with no length.
			var user_Is_Active = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_Is_Active);
			if (user_Is_Active != null) {
				user_Is_Active.SetName("Is_Active");
				user_Is_Active.Description = "Indicates if the user is still active.";

			}

			// The index is found by the ReferenceEntityIndex type and its own key,
			// User_UsernameIndex, so it is a different lookup from the Username attribute above
			// even though both end up named "Username". The index gets a name only, with no
			// description.
			var user_UsernameIdx = reference.GetAllChildrenOfType<ReferenceEntityIndex>().FirstOrDefault(o => o.OriginalKey == FixedKeys.User_UsernameIndex);
			if (user_UsernameIdx != null) {
				user_UsernameIdx.SetName("Username");

			}

			// From here to the RuntimeKind block only entity descriptions change. Tenant,
			// Activity, Role, SentEmail, Group, Process and Espace keep their current names.
			var tenant = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == FixedKeys.Tenant);
			if (tenant != null) {
				tenant.Description = "Disjoint set of users, processes, and application data. Tenants are shared across modules with the same user provider (defined in Service Studio). Used to segment data, users, and processes in a multi-tenant scenario.";
			}

			// Entity lookups use ReferenceEntity. A key that belongs to a different element type
			// would make FirstOrDefault return null, and the block would be skipped without
			// notice.
			var activity = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == FixedKeys.Activity);
			if (activity != null) {
				activity.Description = "Process activity instance";
			}

			// Role gets its description only, with no rename.
			var role = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == FixedKeys.Role);
			if (role != null) {
				role.Description = "Module specific roles as defined in Service Studio. Old roles are kept as inactive.";
			}

			// SentEmail also gets its description only. The text is plain data shown to users and
			// has no effect on behaviour.
			var sentEmail = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == FixedKeys.SentEmail);
			if (sentEmail != null) {
				sentEmail.Description = "Emails pending and sent by the platform.";
			}

			// Group gets its description assigned as written. The literal is kept exactly,
			// including its spacing.
			var group = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == FixedKeys.Group);
			if (group != null) {
				group.Description = "Set of users managed in runtime. ";
			}

			// Process entity: description only.
			var process = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == FixedKeys.Process);
			if (process != null) {
				process.Description = "Process instances.";
			}

			// The Espace entity's key is FixedKeys.Espace. The variable name espace differs from
			// the eSpace parameter only by case, so edits here must keep the two apart.
			var espace = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == FixedKeys.Espace);
			if (espace != null) {
				espace.Description = "Modules defined in Service Studio. Older and deleted modules are kept as inactive.";
			}

			var runtimeKind = reference.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(o => o.OriginalKey == FixedKeys.RuntimeKind);
			// Of the RuntimeKind elements, only the Id attribute is changed. It is renamed "Id"
			// and gets no description or length.
			var runtimeKind_Id = reference.GetAllChildrenOfType<ReferenceEntityAttribute>().FirstOrDefault(o => o.OriginalKey == FixedKeys.RuntimeKind_Id);
			if (runtimeKind_Id != null) {
				runtimeKind_Id.SetName("Id");
			}

			// Transaction actions are found as ReferenceAction children. They get a description
			// but no Image, unlike the list actions further down.
			var abortTransaction = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.AbortTransaction);
			if (abortTransaction != null) {
				abortTransaction.Description = "Issues a database ROLLBACK command that undoes all changes performed on the database since the last commit.";
			}

			// The server LogMessage action gets a description and no icon. Its two parameters
			// follow in separate blocks with their own keys.
			var logMessage = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.LogMessage);
			if (logMessage != null) {
				logMessage.Description = "Registers information that can be presented in Service Center in the module general log.";
			}

			// Parameters, like attributes, are searched across the whole reference by key, not
			// under the logMessage action. A parameter is therefore renamed even if its action was
			// not found.
			var logMessage_Message = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.LogMessage_Message);
			if (logMessage_Message != null) {
				logMessage_Message.SetName("Message");
				logMessage_Message.Description = "The message to add to the module general log.";
			}

			// ModuleName is the second LogMessage parameter. The order of these blocks does not
			// affect the parameter order, because this method only renames and describes.
			var logMessage_ModuleName = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.LogMessage_ModuleName);
			if (logMessage_ModuleName != null) {
				logMessage_ModuleName.SetName("ModuleName");
				logMessage_ModuleName.Description = "The name of the module to be associated with the log message.";
			}

			// CommitTransaction gets its description and no icon, the same treatment as
			// AbortTransaction.
			var commitTransaction = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.CommitTransaction);
			if (commitTransaction != null) {
				commitTransaction.Description = "Issues a database COMMIT command that makes effective all changes done on the database since the last commit.";
			}

			// The list actions are the only server elements here that get an Image as well as a
			// description.
			var listAppend = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAppend);
			if (listAppend != null) {
				listAppend.Description = "Adds an element to the end of a list.";
				// GetIconBinary receives the literal resource path, which must match an embedded
				// .ico. Server icons use the bare action name, while the client icons further down
				// add a "Client" prefix to the file name.
				listAppend.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAppend.ico");
			}

			// Key names and display names differ. ListAppend_RecordList becomes "List" and
			// ListAppend_Record becomes "Element", so searching the source for the display name
			// will not find the key.
			var listAppend_RecordList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAppend_RecordList);
			if (listAppend_RecordList != null) {
				listAppend_RecordList.SetName("List");
				listAppend_RecordList.Description = "The list to add the element to.";
			}

			// Element is the second ListAppend input. The lookup type is
			// ReferenceGenericInputParameter, the same as for the list parameter.
			var listAppend_Record = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAppend_Record);
			if (listAppend_Record != null) {
				listAppend_Record.SetName("Element");
				listAppend_Record.Description = "The element to be added to the end of the list.";
			}

			// ListAppendAll takes a destination list and a source list. Both are renamed below to
			// the same display names the other list actions use.
			var listAppendAll = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAppendAll);
			if (listAppendAll != null) {
				listAppendAll.Description = "Adds the elements of the source list to the end of the destination list.";
				listAppendAll.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAppendAll.ico");
			}

			// The destination parameter becomes "List", the name ListAppend gives its first
			// parameter, so the two actions show the same parameter name.
			var listAppendAll_RecordList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAppendAll_RecordList);
			if (listAppendAll_RecordList != null) {
				listAppendAll_RecordList.SetName("List");
				listAppendAll_RecordList.Description = "The destination List.";
			}

			// The key RecordsToAppend becomes "SourceList", the display name also used by the
			// source parameters of ListFilter and ListDuplicate.
			var listAppendAll_RecordsToAppend = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAppendAll_RecordsToAppend);
			if (listAppendAll_RecordsToAppend != null) {
				listAppendAll_RecordsToAppend.SetName("SourceList");
				listAppendAll_RecordsToAppend.Description = "The list whose elements will be added.";
			}

			// ListClear has one parameter, handled in the next block.
			var listClear = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListClear);
			if (listClear != null) {
				listClear.Description = "Removes all elements from a list.";
				listClear.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListClear.ico");
			}

			// The only ListClear input is renamed "List" and given its description.
			var listClear_RecordList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListClear_RecordList);
			if (listClear_RecordList != null) {
				listClear_RecordList.SetName("List");
				listClear_RecordList.Description = "The list to remove the elements from.";
			}

			// ListFilter is the first action here with an output parameter. Its output block
			// searches a different element type from its input blocks.
			var listFilter = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListFilter);
			if (listFilter != null) {
				listFilter.Description = "Returns a new list with the elements from the List parameter satisfying the given condition.";
				listFilter.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListFilter.ico");
			}

			// The ListFilter source keeps the display name "SourceList", while most other list
			// actions call their first input "List".
			var listFilter_SourceList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListFilter_SourceList);
			if (listFilter_SourceList != null) {
				listFilter_SourceList.SetName("SourceList");
				listFilter_SourceList.Description = "The list that contains the elements to which to apply the condition.";
			}

			// Condition appears under ListFilter, ListAll, ListAny and ListIndexOf with the same
			// description, but each uses its own key, so each must be edited in its own block.
			var listFilter_Condition = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListFilter_Condition);
			if (listFilter_Condition != null) {
				listFilter_Condition.SetName("Condition");
				listFilter_Condition.Description = "The boolean expression to check for on each element of the list.";
			}

			// The output is looked up as ReferenceGenericOutputParameter. The type argument must
			// match the element's kind, because a wrong type makes FirstOrDefault return null and
			// the block is skipped silently.
			var listFilter_FilteredList = reference.GetAllChildrenOfType<ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListFilter_FilteredList);
			if (listFilter_FilteredList != null) {
				listFilter_FilteredList.SetName("FilteredList");
				listFilter_FilteredList.Description = "A new list with the elements that satisfy the condition.";
			}

			// ListSort has three inputs, List, By and Ascending, and no output parameter is
			// handled for it here.
			var listSort = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListSort);
			if (listSort != null) {
				listSort.Description = "Sorts the elements of the List parameter by the given criteria.";
				listSort.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListSort.ico");
			}

			// The ListSort list parameter is renamed "List", matching most of the list actions.
			var listSort_List = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListSort_List);
			if (listSort_List != null) {
				listSort_List.SetName("List");
				listSort_List.Description = "The list that contains the elements to sort by the given criteria.";
			}

			// By is renamed and described. The sort criteria themselves are not set or checked by
			// this method.
			var listSort_By = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListSort_By);
			if (listSort_By != null) {
				listSort_By.SetName("By");
				listSort_By.Description = "The criteria by which to order the elements of the list.";
			}

			// The description mentions a default of True, but this method sets only the name and
			// the text. No default value is assigned here.
			var listSort_Ascending = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListSort_Ascending);
			if (listSort_Ascending != null) {
				listSort_Ascending.SetName("Ascending");
				listSort_Ascending.Description = "The boolean expression to indicate if the elements are sorted ascending(True) or descending(False) according to the By parameter. The default value is ascending(True).";
			}

			// ListAll returns a boolean. Its Result output gets its own block after the two
			// inputs.
			var listAll = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAll);
			if (listAll != null) {
				listAll.Description = "Determines if all the elements in the list satisfy the given condition.";
				listAll.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAll.ico");
			}

			// The ListAll list input gets the same description text as the List inputs of ListAny
			// and ListIndexOf.
			var listAll_List = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAll_List);
			if (listAll_List != null) {
				listAll_List.SetName("List");
				listAll_List.Description = "The list that contains the elements to which to apply the condition.";
			}

			// The ListAll Condition block follows the same pattern as the ListFilter Condition
			// block.
			var listAll_Condition = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAll_Condition);
			if (listAll_Condition != null) {
				listAll_Condition.SetName("Condition");
				listAll_Condition.Description = "The boolean expression to check for on each element of the list.";
			}

			// The output is named "Result", the same display name ListAny's output gets. Each key
			// is still distinct.
			var listAll_Result = reference.GetAllChildrenOfType<ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAll_Result);
			if (listAll_Result != null) {
				listAll_Result.SetName("Result");
				listAll_Result.Description = "True if every element of the List satisfies the condition; otherwise, False.";
			}

			// ListAny follows the same three-block layout as ListAll: list, condition, result.
			var listAny = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAny);
			if (listAny != null) {
				listAny.Description = "Determines if any of the elements in the list satisfies the given condition.";
				listAny.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListAny.ico");
			}

			// List input of ListAny: rename and description.
			var listAny_List = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAny_List);
			if (listAny_List != null) {
				listAny_List.SetName("List");
				listAny_List.Description = "The list that contains the elements to which to apply the condition.";
			}

			// The ListAny Condition block is identical in text to the other condition parameters.
			var listAny_Condition = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAny_Condition);
			if (listAny_Condition != null) {
				listAny_Condition.SetName("Condition");
				listAny_Condition.Description = "The boolean expression to check for on each element of the list.";
			}

			// The ListAny Result description differs from ListAll's only in how it words the
			// condition.
			var listAny_Result = reference.GetAllChildrenOfType<ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListAny_Result);
			if (listAny_Result != null) {
				listAny_Result.SetName("Result");
				listAny_Result.Description = "True if there is an element of the List satisfying the condition; otherwise, False.";
			}

			// The description states that -1 signals no match. This method only stores that text
			// and computes no position.
			var listIndexOf = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListIndexOf);
			if (listIndexOf != null) {
				listIndexOf.Description = "Returns the position of the first element of the List parameter that satisfies the given condition, or -1 if no element satisfying the condition was found.";
				listIndexOf.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListIndexOf.ico");
			}

			// The ListIndexOf list input uses the shared "List" name.
			var listIndexOf_List = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListIndexOf_List);
			if (listIndexOf_List != null) {
				listIndexOf_List.SetName("List");
				listIndexOf_List.Description = "The list that contains the elements to which to apply the condition.";
			}

			// Condition input for ListIndexOf.
			var listIndexOf_Condition = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListIndexOf_Condition);
			if (listIndexOf_Condition != null) {
				listIndexOf_Condition.SetName("Condition");
				listIndexOf_Condition.Description = "The boolean expression to check for on each element of the list.";
			}

			// Position is an output here. ListInsert and ListRemove further down also use the name
			// "Position", but for inputs found by the input type.
			var listIndexOf_Position = reference.GetAllChildrenOfType<ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListIndexOf_Position);
			if (listIndexOf_Position != null) {
				listIndexOf_Position.SetName("Position");
				listIndexOf_Position.Description = "The position of the first element of the list that satisfies the given condition; -1 if no element satisfying the condition was found.";
			}

			// ListDuplicate has one input and one output. Both are renamed below.
			var listDuplicate = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListDuplicate);
			if (listDuplicate != null) {
				listDuplicate.Description = "Duplicates the elements of a list into another list.";
				listDuplicate.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListDuplicate.ico");
			}

			// The ListDuplicate source is named "SourceList", matching ListFilter and
			// ListAppendAll.
			var listDuplicate_SourceList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListDuplicate_SourceList);
			if (listDuplicate_SourceList != null) {
				listDuplicate_SourceList.SetName("SourceList");
				listDuplicate_SourceList.Description = "The list to duplicate.";
			}

			// The output becomes "DuplicatedList" and is found among output parameters.
			var listDuplicate_DuplicatedList = reference.GetAllChildrenOfType<ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListDuplicate_DuplicatedList);
			if (listDuplicate_DuplicatedList != null) {
				listDuplicate_DuplicatedList.SetName("DuplicatedList");
				listDuplicate_DuplicatedList.Description = "The duplicate list.";
			}

			// ListInsert has three inputs: the list, the element, and the position.
			var listInsert = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListInsert);
			if (listInsert != null) {
				listInsert.Description = "Inserts an element in a specific position of a list.";
				listInsert.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListInsert.ico");
			}

			// Like ListAppend, the RecordList key is shown as "List".
			var listInsert_RecordList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListInsert_RecordList);
			if (listInsert_RecordList != null) {
				listInsert_RecordList.SetName("List");
				listInsert_RecordList.Description = "The list to add the element to.";
			}

			// Record is shown as "Element", the same name it gets under ListAppend.
			var listInsert_Record = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListInsert_Record);
			if (listInsert_Record != null) {
				listInsert_Record.SetName("Element");
				listInsert_Record.Description = "The element to insert in the list.";
			}

			// Here Position is an input, looked up with ReferenceGenericInputParameter, unlike
			// ListIndexOf's output Position.
			var listInsert_Position = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListInsert_Position);
			if (listInsert_Position != null) {
				listInsert_Position.SetName("Position");
				listInsert_Position.Description = "The position where the element is inserted.";
			}

			// ListRemove takes a list and a position and no element.
			var listRemove = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListRemove);
			if (listRemove != null) {
				listRemove.Description = "Removes an element from a specific position of a list.";
				listRemove.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ListRemove.ico");
			}

			// ListRemove's RecordList becomes "List".
			var listRemove_RecordList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListRemove_RecordList);
			if (listRemove_RecordList != null) {
				listRemove_RecordList.SetName("List");
				listRemove_RecordList.Description = "The list that the element is removed from.";
			}

			// This is the last server list parameter. The client-side blocks that follow repeat
			// the same structure with their own keys.
			var listRemove_Position = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ListRemove_Position);
			if (listRemove_Position != null) {
				listRemove_Position.SetName("Position");
				listRemove_Position.Description = "Position of the element to be removed.";
			}

			// SetCurrentLocale gets a description but no icon.
			var setCurrentLocale = reference.GetAllChildrenOfType<ReferenceAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.SetCurrentLocale);
			if (setCurrentLocale != null) {
				setCurrentLocale.Description = "Sets the language locale of the user session to change the application presentation language.";
			}

			// The Locale parameter is only renamed. It gets no description, so any existing text
			// stays as it is.
			var setCurrentLocale_Locale = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.SetCurrentLocale_Locale);
			if (setCurrentLocale_Locale != null) {
				setCurrentLocale_Locale.SetName("Locale");
			}

			// Client actions are looked up as ReferenceClientAction with ClientSide_ keys. They
			// mirror the server list actions with matching descriptions and parameter names, but
			// because the keys are separate, editing one side's text leaves the other side
			// unchanged.
			var client_listAppend = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAppend);
			if (client_listAppend != null) {
				client_listAppend.Description = "Adds an element to the end of a list.";
				// The client icon path adds a "Client" prefix to the file name, so ListAppend and
				// ClientListAppend load different embedded icons.
				client_listAppend.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAppend.ico");
			}

			// Client parameters are still ReferenceGenericInputParameter, the same type the server
			// parameters use. Only the ClientSide_ key tells them apart.
			var client_listAppend_RecordList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAppend_RecordList);
			if (client_listAppend_RecordList != null) {
				client_listAppend_RecordList.SetName("List");
				client_listAppend_RecordList.Description = "The list to add the element to.";
			}

			// The client Element parameter gets the same name and text as the server one.
			var client_listAppend_Record = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAppend_Record);
			if (client_listAppend_Record != null) {
				client_listAppend_Record.SetName("Element");
				client_listAppend_Record.Description = "The element to be added to the end of the list.";
			}

			// The client ListAppendAll action is described with the same sentence as its server
			// counterpart.
			var client_listAppendAll = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAppendAll);
			if (client_listAppendAll != null) {
				client_listAppendAll.Description = "Adds the elements of the source list to the end of the destination list.";
				client_listAppendAll.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAppendAll.ico");
			}

			// The client destination list is renamed "List". Its description literal is set
			// independently from the server block.
			var client_listAppendAll_RecordList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAppendAll_RecordList);
			if (client_listAppendAll_RecordList != null) {
				client_listAppendAll_RecordList.SetName("List");
				client_listAppendAll_RecordList.Description = "The list to add the element to.";
			}

			// The client RecordsToAppend key also becomes "SourceList".
			var client_listAppendAll_RecordsToAppend = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAppendAll_RecordsToAppend);
			if (client_listAppendAll_RecordsToAppend != null) {
				client_listAppendAll_RecordsToAppend.SetName("SourceList");
				client_listAppendAll_RecordsToAppend.Description = "The list whose elements will be added.";
			}

			// Client ListFilter has two inputs and one output, like the server version.
			var client_listFilter = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListFilter);
			if (client_listFilter != null) {
				client_listFilter.Description = "Returns a new list with the elements from the List parameter satisfying the given condition.";
				client_listFilter.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListFilter.ico");
			}

			// Client SourceList input: rename and description.
			var client_listFilter_SourceList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListFilter_SourceList);
			if (client_listFilter_SourceList != null) {
				client_listFilter_SourceList.SetName("SourceList");
				client_listFilter_SourceList.Description = "The list that contains the elements to which to apply the condition.";
			}

			// Client ListFilter Condition block.
			var client_listFilter_Condition = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListFilter_Condition);
			if (client_listFilter_Condition != null) {
				client_listFilter_Condition.SetName("Condition");
				client_listFilter_Condition.Description = "The boolean expression to check for on each element of the list.";
			}

			// The client filtered-list output is found by the output parameter type, matching the
			// server block.
			var client_listFilter_FilteredList = reference.GetAllChildrenOfType<ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListFilter_FilteredList);
			if (client_listFilter_FilteredList != null) {
				client_listFilter_FilteredList.SetName("FilteredList");
				client_listFilter_FilteredList.Description = "A new list with the elements that satisfy the condition.";
			}

			// Client ListSort has the same three inputs as the server ListSort.
			var client_listSort = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListSort);
			if (client_listSort != null) {
				client_listSort.Description = "Sorts the elements of the List parameter by the given criteria.";
				client_listSort.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListSort.ico");
			}

			// Client sort list input.
			var client_listSort_List = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListSort_List);
			if (client_listSort_List != null) {
				client_listSort_List.SetName("List");
				client_listSort_List.Description = "The list that contains the elements to sort by the given criteria.";
			}

			// Client By input: only the name and text are set.
			var client_listSort_By = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListSort_By);
			if (client_listSort_By != null) {
				client_listSort_By.SetName("By");
				client_listSort_By.Description = "The criteria by which to order the elements of the list.";
			}

			// As on the server, the described default of True is text only, and no value is
			// assigned.
			var client_listSort_Ascending = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListSort_Ascending);
			if (client_listSort_Ascending != null) {
				client_listSort_Ascending.SetName("Ascending");
				client_listSort_Ascending.Description = "The boolean expression to indicate if the elements are sorted ascending(True) or descending(False) according to the By parameter. The default value is ascending(True).";
			}

			// Client ListAll has a list, a condition and a boolean result.
			var client_listAll = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAll);
			if (client_listAll != null) {
				client_listAll.Description = "Determines if all the elements in the list satisfy the given condition.";
				client_listAll.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAll.ico");
			}

			// Client ListAll list input.
			var client_listAll_List = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAll_List);
			if (client_listAll_List != null) {
				client_listAll_List.SetName("List");
				client_listAll_List.Description = "The list that contains the elements to which to apply the condition.";
			}

			// Client ListAll condition input.
			var client_listAll_Condition = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAll_Condition);
			if (client_listAll_Condition != null) {
				client_listAll_Condition.SetName("Condition");
				client_listAll_Condition.Description = "The boolean expression to check for on each element of the list.";
			}

			// Client ListAll Result output.
			var client_listAll_Result = reference.GetAllChildrenOfType<ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAll_Result);
			if (client_listAll_Result != null) {
				client_listAll_Result.SetName("Result");
				client_listAll_Result.Description = "True if every element of the List satisfies the condition; otherwise, False.";
			}

			// Client ListAny mirrors the server ListAny blocks.
			var client_listAny = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAny);
			if (client_listAny != null) {
				client_listAny.Description = "Determines if any of the elements in the list satisfies the given condition.";
				client_listAny.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListAny.ico");
			}

			// Client ListAny list input.
			var client_listAny_List = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAny_List);
			if (client_listAny_List != null) {
				client_listAny_List.SetName("List");
				client_listAny_List.Description = "The list that contains the elements to which to apply the condition.";
			}

			// Client ListAny condition input.
			var client_listAny_Condition = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAny_Condition);
			if (client_listAny_Condition != null) {
				client_listAny_Condition.SetName("Condition");
				client_listAny_Condition.Description = "The boolean expression to check for on each element of the list.";
			}

			// Client ListAny Result output.
			var client_listAny_Result = reference.GetAllChildrenOfType<ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListAny_Result);
			if (client_listAny_Result != null) {
				client_listAny_Result.SetName("Result");
				client_listAny_Result.Description = "True if there is an element of the List satisfying the condition; otherwise, False.";
			}

			// Client ListIndexOf shares the -1 wording with the server description.
			var client_listIndexOf = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListIndexOf);
			if (client_listIndexOf != null) {
				client_listIndexOf.Description = "Returns the position of the first element of the List parameter that satisfies the given condition, or -1 if no element satisfying the condition was found.";
				client_listIndexOf.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListIndexOf.ico");
			}

			// Client ListIndexOf list input.
			var client_listIndexOf_List = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListIndexOf_List);
			if (client_listIndexOf_List != null) {
				client_listIndexOf_List.SetName("List");
				client_listIndexOf_List.Description = "The list that contains the elements to which to apply the condition.";
			}

			// Client ListIndexOf condition input.
			var client_listIndexOf_Condition = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListIndexOf_Condition);
			if (client_listIndexOf_Condition != null) {
				client_listIndexOf_Condition.SetName("Condition");
				client_listIndexOf_Condition.Description = "The boolean expression to check for on each element of the list.";
			}

			// The client Position output is found by the output type. The client ListInsert and
			// ListRemove inputs of the same name are found by the input type.
			var client_listIndexOf_Position = reference.GetAllChildrenOfType<ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListIndexOf_Position);
			if (client_listIndexOf_Position != null) {
				client_listIndexOf_Position.SetName("Position");
				client_listIndexOf_Position.Description = "The position of the first element of the list that satisfies the given condition; -1 if no element satisfying the condition was found.";
			}

			// The client blocks run in a different order from the server blocks, with Clear and
			// Duplicate after IndexOf. The blocks are independent, so this order does not change
			// the result.
			var client_listClear = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListClear);
			if (client_listClear != null) {
				client_listClear.Description = "Removes all elements from a list.";
				client_listClear.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListClear.ico");
			}

			// Client ListClear has one input, renamed "List".
			var client_listClear_RecordList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListClear_RecordList);
			if (client_listClear_RecordList != null) {
				client_listClear_RecordList.SetName("List");
				client_listClear_RecordList.Description = "The list to remove the elements from.";
			}

			// Client ListDuplicate has one input and one output.
			var client_listDuplicate = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListDuplicate);
			if (client_listDuplicate != null) {
				client_listDuplicate.Description = "Duplicates the elements of a list into another list.";
				client_listDuplicate.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListDuplicate.ico");
			}

			// Client duplicate source: "SourceList".
			var client_listDuplicate_SourceList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListDuplicate_SourceList);
			if (client_listDuplicate_SourceList != null) {
				client_listDuplicate_SourceList.SetName("SourceList");
				client_listDuplicate_SourceList.Description = "The list to duplicate.";
			}

			// Client duplicated output: "DuplicatedList".
			var client_listDuplicate_DuplicatedList = reference.GetAllChildrenOfType<ReferenceGenericOutputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListDuplicate_DuplicatedList);
			if (client_listDuplicate_DuplicatedList != null) {
				client_listDuplicate_DuplicatedList.SetName("DuplicatedList");
				client_listDuplicate_DuplicatedList.Description = "The duplicate list.";
			}

			// Client ListInsert has three inputs, like the server version.
			var client_listInsert = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListInsert);
			if (client_listInsert != null) {
				client_listInsert.Description = "Inserts an element in a specific position of a list.";
				client_listInsert.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListInsert.ico");
			}

			// Client ListInsert list input.
			var client_listInsert_RecordList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListInsert_RecordList);
			if (client_listInsert_RecordList != null) {
				client_listInsert_RecordList.SetName("List");
				client_listInsert_RecordList.Description = "The list to add the element to.";
			}

			// Client Element input.
			var client_listInsert_Record = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListInsert_Record);
			if (client_listInsert_Record != null) {
				client_listInsert_Record.SetName("Element");
				client_listInsert_Record.Description = "The element to insert in the list.";
			}

			// Client Position input for insert.
			var client_listInsert_Position = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListInsert_Position);
			if (client_listInsert_Position != null) {
				client_listInsert_Position.SetName("Position");
				client_listInsert_Position.Description = "The position where the element is inserted.";
			}

			// Client ListRemove has a list and a position.
			var client_listRemove = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListRemove);
			if (client_listRemove != null) {
				client_listRemove.Description = "Removes an element from a specific position of a list.";
				client_listRemove.Image = EmbeddedResourcesProvider.GetIconBinary("ServiceStudio.Framework/Images/ClientListRemove.ico");
			}

			// Client ListRemove list input.
			var client_listRemove_RecordList = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListRemove_RecordList);
			if (client_listRemove_RecordList != null) {
				client_listRemove_RecordList.SetName("List");
				client_listRemove_RecordList.Description = "The list that the element is removed from.";
			}

			// This is the last client list parameter. After it, only the client LogMessage blocks
			// remain.
			var client_listRemove_Position = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_ListRemove_Position);
			if (client_listRemove_Position != null) {
				client_listRemove_Position.SetName("Position");
				client_listRemove_Position.Description = "Position of the element to be removed.";
			}
			
			// Client LogMessage gets a description and no icon, like its server counterpart.
			var client_logMessage = reference.GetAllChildrenOfType<ReferenceClientAction>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_LogMessage);
			if (client_logMessage != null) {
				client_logMessage.Description = "Registers information that can be presented in Service Center in the module general log.";
			}


			// Client Message parameter, found by its ClientSide_ key across the whole reference.
			var client_logMessage_Message = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_LogMessage_Message);
			if (client_logMessage_Message != null) {
				client_logMessage_Message.SetName("Message");
				client_logMessage_Message.Description = "The message to add to the module general log.";
			}

			// This is the final block. Client ModuleName gets the same name and text as the server
			// parameter, and the method then ends without further checks.
			var client_logMessage_ModuleName = reference.GetAllChildrenOfType<ReferenceGenericInputParameter>().FirstOrDefault(o => o.OriginalKey == FixedKeys.ClientSide_LogMessage_ModuleName);
			if (client_logMessage_ModuleName != null) {
				client_logMessage_ModuleName.SetName("ModuleName");
				client_logMessage_ModuleName.Description = "The name of the module to be associated with the log message.";
			}
		}
	}
}
