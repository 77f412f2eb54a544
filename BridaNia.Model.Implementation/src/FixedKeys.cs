/*
 * Defines a fixed catalogue of identifier keys. Each key is built once from a literal when the
 * class is first used, and some keys are then grouped into lookup sets. Most keys come from
 * ObjectKey.NewKey over a Guid parsed from dashed hex text; some come from ObjectKey.Parse over a
 * string, two from Base64.GuidFromBase64, and a few values are LocalKeyValue integers. The sets at
 * the bottom read fields declared above them, so they rely on C# running static initializers in
 * text order. Callers compare their own keys against these fields or test membership in the sets,
 * which depends on ObjectKey's equality and hash code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation {
	/// <summary>
	/// Static catalogue of fixed identifiers. Each field is built once, when the type is first
	/// touched, and is read-only after that. C# runs static field initializers in the order they
	/// appear in the text. If any initializer throws, every later access to this class fails with a
	/// TypeInitializationException, so each literal below must stay parseable by the call that
	/// reads it.
	/// </summary>
	public static class FixedKeys {

		/*-Basic Types----------*/
		public readonly static ObjectKey TextType = ObjectKey.NewKey(new Guid("d44e4c52-1e28-4fa5-842b-40512b75795d"));
		/// <summary>
		/// Each basic type key is only its value. Other parts of the program and every set at the
		/// bottom of this class hold the same key. Changing the value changes what all of them see,
		/// and it also changes how a key already stored elsewhere lines up with this field.
		/// </summary>
		public readonly static ObjectKey IntegerType = ObjectKey.NewKey(new Guid("65b11e2c-3722-485c-8360-00755463d7d7"));
		/// <summary>
		/// The Guid string constructor expects 32 hex digits, here in groups of 8, 4, 4, 4 and 12
		/// joined by dashes. A wrong digit count, a misplaced dash or a non-hex character makes it
		/// throw FormatException. That exception escapes the static initializer and turns every
		/// later use of the class into a TypeInitializationException, so one bad literal takes down
		/// every key, not just its own field.
		/// </summary>
		public readonly static ObjectKey LongIntegerType = ObjectKey.NewKey(new Guid("562f69d3-fb65-4a60-bd94-1f09207925cd"));
		/// <summary>
		/// The class has no static constructor, so the runtime may run these initializers at any
		/// point before the first static field is read. Type initialization runs once, and other
		/// threads that touch the class wait until it finishes. No set below lists a basic type
		/// key, so these fields are reached only by direct reference.
		/// </summary>
		public readonly static ObjectKey DecimalType = ObjectKey.NewKey(new Guid("101cc8e8-0aec-4998-92dd-a671a0c98baf"));
		/// <summary>
		/// BooleanType and the keys around it are plain values with no link between them in this
		/// class. Whether one type counts as compatible with another is not decided here.
		/// </summary>
		public readonly static ObjectKey BooleanType = ObjectKey.NewKey(new Guid("9a42153a-fd0f-4d19-89e3-c3666222de3f"));
		/// <summary>
		/// DateTimeType is its own key, separate from DateType and TimeType further down. A check
		/// against DateTimeType alone matches neither of them.
		/// </summary>
		public readonly static ObjectKey DateTimeType = ObjectKey.NewKey(new Guid("8e87d822-9e80-42d2-9d17-340ab9290f7b"));
		public readonly static ObjectKey BinaryDataType = ObjectKey.NewKey(new Guid("0ee23618-ebc6-430d-8312-447a60448c4c"));
        /// <summary>
        /// PhoneNumberType, EmailType and CurrencyType are grouped with the basic types but have
        /// their own values. A test for TextType or DecimalType does not match them, so code that
        /// treats them as text or a number must name them explicitly.
        /// </summary>
        public readonly static ObjectKey PhoneNumberType = ObjectKey.NewKey(new Guid("8812b764-e3a7-4864-bea6-33ecf8771a07"));
        public readonly static ObjectKey EmailType = ObjectKey.NewKey(new Guid("7a6cc80a-5ae7-4d06-ad99-7af57c7cd5bf"));
        public readonly static ObjectKey CurrencyType = ObjectKey.NewKey(new Guid("c8e59101-636b-4947-b23e-9b7913aa0fc7"));
        /// <summary>
        /// DateType and TimeType split what DateTimeType holds into two keys. Code that switches on
        /// type keys needs a case for each of the three.
        /// </summary>
        public readonly static ObjectKey DateType = ObjectKey.NewKey(new Guid("dd9c63d7-9f88-4407-9a11-4d18e7eec4c9"));
        /// <summary>
        /// Indentation changes from tabs to spaces here. Layout has no effect on values or on
        /// initialization order; only the textual order of declarations matters.
        /// </summary>
        public readonly static ObjectKey TimeType = ObjectKey.NewKey(new Guid("0cf380ca-310b-4146-8398-6297b8a7b8a0"));

        /*GENERIC TYPES*/
        public readonly static ObjectKey ObjectType = ObjectKey.NewKey(new Guid("269c5ca3-10f5-44cc-899a-8fee45a3a29d"));
        /// <summary>
        /// Three entity identifier flavours follow. They differ only by the name of the key and its
        /// value; the shown code attaches no other data to them.
        /// </summary>
        public readonly static ObjectKey EntityIdentifier = ObjectKey.NewKey(new Guid("31a36f8b-0198-4385-a257-ff6e823de5ae"));
        /// <summary>
        /// Each identifier flavour has a counterpart in the First… generic family below, for
        /// example LongIntegerEntityIdentifier and FirstLongIntegerEntityIdentifierGenericType. The
        /// link exists only by name; their literals differ.
        /// </summary>
        public readonly static ObjectKey LongIntegerEntityIdentifier = ObjectKey.NewKey(new Guid("930aff68-9a25-422c-87d7-7b16fd68d2a3"));
        /// <summary>
        /// TextEntityIdentifier is the third flavour. Like the other two, it belongs to no set in
        /// this class.
        /// </summary>
        public readonly static ObjectKey TextEntityIdentifier = ObjectKey.NewKey(new Guid("9c34288e-33ca-4d3c-abcc-7bb19f2dc279"));
        /*Unknown*/
        public readonly static ObjectKey UnknownRecordType = ObjectKey.NewKey(new Guid("eacb2d15-91a8-45b0-995b-f1a002b9640f"));
        /// <summary>
        /// UnknownRecordListType, UnknownRecordType and UnknownListType further down are three
        /// distinct values. Code that recognises an unknown type must check whichever of them
        /// applies, because none stands for the others.
        /// </summary>
        public readonly static ObjectKey UnknownRecordListType = ObjectKey.NewKey(new Guid("4be678c0-3a68-4111-9dc6-9d47917ce9b1"));
        /*GENERIC TYPES*/
        public readonly static ObjectKey FirstGenericType = ObjectKey.NewKey(new Guid("33257096-3e4f-479e-9646-26fc985ec75b"));
        /// <summary>
        /// The First… family has a plain generic key and record, record-list and identifier
        /// variants, each with its own literal. Nothing here groups them, so code that must handle
        /// every variant has to list each key.
        /// </summary>
        public readonly static ObjectKey FirstRecordGenericType = ObjectKey.NewKey(new Guid("8202a52c-2b01-47c0-ad05-d562c5130409"));
        /// <summary>
        /// FirstRecordListGenericType is distinct from both FirstRecordGenericType and
        /// UnknownRecordListType, even though their names overlap.
        /// </summary>
        public readonly static ObjectKey FirstRecordListGenericType = ObjectKey.NewKey(new Guid("e9f4e009-f3a6-4df2-9004-c5df7c7c2b9a"));
        /// <summary>
        /// The three identifier variants of the First family follow, one per identifier flavour
        /// declared above.
        /// </summary>
        public readonly static ObjectKey FirstLongIntegerEntityIdentifierGenericType = ObjectKey.NewKey(new Guid("c9132b40-4f9a-4a23-9fc9-d25ab6a51cc2"));
        public readonly static ObjectKey FirstEntityIdentifierGenericType = ObjectKey.NewKey(new Guid("54346e47-ebdd-48de-95fe-8204e8b84687"));
        /// <summary>
        /// FirstTextEntityIdentifierGenericType ends the First family; the next declaration returns
        /// to the Unknown keys.
        /// </summary>
        public readonly static ObjectKey FirstTextEntityIdentifierGenericType = ObjectKey.NewKey(new Guid("403c917a-e453-4d13-9358-cdedaaa3c730"));
        /*Unknown*/
        public readonly static ObjectKey UnknownListType = ObjectKey.NewKey(new Guid("fb622ec0-8d04-4237-9c20-6767d83647bc"));

        /// <summary>
        /// This key has no record, list or identifier variants in this class, unlike the "First"
        /// family above.
        /// </summary>
        public readonly static ObjectKey SecondGenericType = ObjectKey.NewKey(new Guid("fcbaaaf8-5047-499a-a32d-a8c1b4b98a24"));

        /*-------------------------------------------------------------------------------------------------------*/

        /*SESSION VARIABLES*/
        public readonly static ObjectKey Session_ExceptionMessage = ObjectKey.NewKey(new Guid("36ca7cbf-f88e-472c-bdb9-350804ecddaa"));
        /// <summary>
        /// All five Session_ keys are members of NonReferenceInitialObjects. A new Session_ key
        /// stays out of that set unless it is also added to the set's initializer at the bottom.
        /// </summary>
        public readonly static ObjectKey Session_MobilePhone = ObjectKey.NewKey(new Guid("1c2c46a6-8cf5-410f-8f50-c4808bae614e"));
        /// <summary>
        /// Session_TerminalType and its neighbours are matched only by key value. Their names play
        /// no part in lookups.
        /// </summary>
        public readonly static ObjectKey Session_TerminalType = ObjectKey.NewKey(new Guid("700cdf3e-ca6c-4f7c-8419-15fbe6a69f78"));
        public readonly static ObjectKey Session_UserId = ObjectKey.NewKey(new Guid("e21e0156-73fa-4023-85ba-c31cf52241ed"));
        /// <summary>
        /// Session_Username is a variable key, separate from the User_Username attribute and the
        /// GetUsername function keys further down.
        /// </summary>
        public readonly static ObjectKey Session_Username = ObjectKey.NewKey(new Guid("66dee8c3-eccd-47d3-94b9-a96eed0551f6"));

        /// <summary>
        /// The Site_ keys share NonReferenceInitialObjects with the Session_ keys, even though
        /// their prefix differs.
        /// </summary>
        public readonly static ObjectKey Site_TenantId = ObjectKey.NewKey(new Guid("4fdb55a1-820b-48f3-ad44-4426dd9e649d"));
        /// <summary>
        /// Site_TenantName and Site_TenantId are separate values from Tenant_Id among the
        /// attributes and from the TenantCreate_ parameter keys, even though the names overlap.
        /// </summary>
        public readonly static ObjectKey Site_TenantName = ObjectKey.NewKey(new Guid("11466126-acb5-4a98-85a2-6c3346301656"));
        /// <summary>
        /// This literal is in upper case. The Guid constructor ignores case, so the value is the
        /// same as it would be in lower case.
        /// </summary>
        public readonly static ObjectKey ServiceCenterReference = ObjectKey.NewKey(new Guid("6C15B1AD-271E-4dcb-8388-2ABEFD34960E"));
        

        /*SPECIAL TYPES*/
        public readonly static ObjectKey Templates = ObjectKey.NewKey(new Guid("2F3E71F3-34D5-4c7f-8B74-BA9534D6C7E7"));
        /// <summary>
        /// PlatformLogData is not a member of PlatformLogTables, which holds only Log_ keys, so a
        /// membership test on that set is false for it.
        /// </summary>
        public readonly static ObjectKey PlatformLogData = ObjectKey.NewKey(new Guid("9A040E8E-F0D9-4776-8785-95EF20FF89B2"));
        /// <summary>
        /// UnknownReference stands apart from the Unknown…Type keys above and belongs to no set.
        /// </summary>
        public readonly static ObjectKey UnknownReference = ObjectKey.NewKey(new Guid("811b0e66-9931-47ec-86cc-b0a96e7d6a85"));

        /// <summary>
        /// Anonymous and Registered are the first two entries of NonReferenceInitialObjects.
        /// </summary>
        public readonly static ObjectKey Anonymous = ObjectKey.NewKey(new Guid("324d4fd4-329f-4f4e-8f84-9600e79a5dbd"));
        /// <summary>
        /// A HashSet keeps no order. Being listed first in NonReferenceInitialObjects gives
        /// Anonymous and Registered no priority in lookups; membership is simply true or false.
        /// </summary>
        public readonly static ObjectKey Registered = ObjectKey.NewKey(new Guid("5163efbb-6ab7-41c7-9c8c-bc88e61a83e9"));


        /*SPECIAL TYPES - EXCEPTION*/
        public readonly static ObjectKey AllExceptions = ObjectKey.NewKey(new Guid("5dee9d8c-f666-47b5-8d60-15c4dcd92bc4"));

        /// <summary>
        /// The exception keys below are plain values. The shown code builds no hierarchy between
        /// them and AllExceptions.
        /// </summary>
        public readonly static ObjectKey UserException = ObjectKey.NewKey(new Guid("adb3f9a2-7fad-4efa-850f-5370d1d2bc31"));
        /// <summary>
        /// DatabaseException and the internal MalformedDatabaseException have different literals. A
        /// check against DatabaseException does not match the malformed variant, and code outside
        /// this assembly cannot name the malformed key at all.
        /// </summary>
        public readonly static ObjectKey DatabaseException = ObjectKey.NewKey(new Guid("28f0048c-eb3b-431a-94d1-b8857b0db15c"));
        /// <summary>
        /// This key is internal, so it is visible only inside this assembly, while its siblings are
        /// public.
        /// </summary>
        internal readonly static ObjectKey MalformedDatabaseException = ObjectKey.NewKey(new Guid("dd667e81-84c8-44d9-93d3-52b738591aeb"));
        /// <summary>
        /// SecurityException, InvalidLoginException and NotRegisteredException are three separate
        /// values. A handler keyed on SecurityException does not cover the other two unless they
        /// are listed as well.
        /// </summary>
        public readonly static ObjectKey SecurityException = ObjectKey.NewKey(new Guid("bc3c16b9-cbc3-424f-93ee-cb78518be87d"));
        public readonly static ObjectKey InvalidLoginException = ObjectKey.NewKey(new Guid("1761daf0-a8e6-4c71-ad27-25580c04cc6e"));
        public readonly static ObjectKey NotRegisteredException = ObjectKey.NewKey(new Guid("b493fb84-c68d-4d23-acea-27cd11438ca1"));
        /// <summary>
        /// AbortActivityChangeException and CommunicationException are the last exception keys.
        /// None of the exception keys is in any of the sets at the bottom.
        /// </summary>
        public readonly static ObjectKey AbortActivityChangeException = ObjectKey.NewKey(new Guid("42a5879d-4a2c-45b4-80ae-01ee9a2a5b21"));
        public readonly static ObjectKey CommunicationException = ObjectKey.NewKey(new Guid("e3c4c2a7-c481-4e8b-8c3c-5702a64805c3"));

        #region System Objects
        /*SYSTEM OBJECTS*/

        /*ACTIONS - System objects that you cannot add to the model*/
        public readonly static ObjectKey Login = ObjectKey.NewKey(new Guid("f850f13f-b3db-4715-8c33-1cb82781cf49"));
        /// <summary>
        /// Action parameters are named Action_Parameter, and each is written as its own literal
        /// rather than computed from the action's key. Login_UserId and Login share no value.
        /// </summary>
        public readonly static ObjectKey Login_UserId = ObjectKey.NewKey(new Guid("6c0a76f4-211b-4a2f-b915-abc7c6c2a46d"));
        /// <summary>
        /// Login_Persistent is a separate key from LoginPassword_Persistent below, although both
        /// carry the same parameter name.
        /// </summary>
        public readonly static ObjectKey Login_Persistent = ObjectKey.NewKey(new Guid("47822207-5263-429c-a231-87521318cb47"));
        /// <summary>
        /// LoginPassword is an action of its own, not a variant of Login. Both are in
        /// BuiltinActions, while none of their parameter keys is.
        /// </summary>
        public readonly static ObjectKey LoginPassword = ObjectKey.NewKey(new Guid("608379d2-3174-4567-9aa3-3d91bc11c3ad"));
        public readonly static ObjectKey LoginPassword_UserId = ObjectKey.NewKey(new Guid("840285cf-fd65-417e-a54f-0df3bfc6d0f2"));
        /// <summary>
        /// LoginPassword_Password is only the identifier of a parameter. This class stores no
        /// credential value.
        /// </summary>
        public readonly static ObjectKey LoginPassword_Password = ObjectKey.NewKey(new Guid("c8d4f49a-cbb4-4dfe-84f9-805cc682b962"));
        public readonly static ObjectKey LoginPassword_Persistent = ObjectKey.NewKey(new Guid("95e9d59e-7bf4-43e3-89ad-a94ece17d86c"));
        /// <summary>
        /// Logout has no parameter keys in this class and is listed in BuiltinActions.
        /// </summary>
        public readonly static ObjectKey Logout = ObjectKey.NewKey(new Guid("ede99ffd-f255-492b-ae4a-c56ab4f77f58"));
        /// <summary>
        /// TenantCreate has three parameter keys following it. TenantCreate, TenantDeploy and
        /// TenantInvalidateCache are in BuiltinActions; their parameter keys are not.
        /// </summary>
        public readonly static ObjectKey TenantCreate = ObjectKey.NewKey(new Guid("fe716888-1239-421c-8b34-4b1012fe10e8"));
        /// <summary>
        /// TenantCreate_eSpaceName keeps the lower-case prefix it is declared with. Field names are
        /// case-sensitive in C#, so references must match it exactly.
        /// </summary>
        public readonly static ObjectKey TenantCreate_eSpaceName = ObjectKey.NewKey(new Guid("822e20d2-4627-4e0c-9116-8a93c9c70304"));
        public readonly static ObjectKey TenantCreate_TenantName = ObjectKey.NewKey(new Guid("7b201336-a77c-4ffb-a957-fbce2926779a"));
        public readonly static ObjectKey TenantCreate_TenantId = ObjectKey.NewKey(new Guid("f540dd57-e5ef-4aec-825d-916cc3d61461"));
        /// <summary>
        /// TenantDeploy takes only a TenantId parameter, with a key distinct from the TenantId
        /// parameters of TenantCreate and TenantInvalidateCache.
        /// </summary>
        public readonly static ObjectKey TenantDeploy = ObjectKey.NewKey(new Guid("b53b6917-ca7a-4d53-9c2d-c685764c42b6"));
        public readonly static ObjectKey TenantDeploy_TenantId = ObjectKey.NewKey(new Guid("3e2e0064-88ea-49a5-a056-17bc90cbb633"));
        public readonly static ObjectKey TenantInvalidateCache = ObjectKey.NewKey(new Guid("a017d35e-4008-43ef-a606-900174f1142f"));
        public readonly static ObjectKey TenantInvalidateCache_TenantId = ObjectKey.NewKey(new Guid("de34bf7c-5a5a-49b6-9408-ae9355a1e537"));
        /// <summary>
        /// EspaceInvalidateCache takes both an EspaceId and a TenantId, whereas
        /// TenantInvalidateCache takes only a TenantId. Each of those TenantId parameters has its
        /// own key.
        /// </summary>
        public readonly static ObjectKey EspaceInvalidateCache = ObjectKey.NewKey(new Guid("709b4f42-73b9-432e-ab6d-d72c0e2ab3e4"));
        public readonly static ObjectKey EspaceInvalidateCache_EspaceId = ObjectKey.NewKey(new Guid("979b234b-cc23-4c10-b328-0e2e17b8b365"));
        public readonly static ObjectKey EspaceInvalidateCache_TenantId = ObjectKey.NewKey(new Guid("6beaa96b-9636-40c4-874c-ea86ad7a3a1b"));
        /// <summary>
        /// TenantSwitch is in BuiltinActions, yet no parameter key is declared for it in this
        /// class.
        /// </summary>
        public readonly static ObjectKey TenantSwitch = ObjectKey.NewKey(new Guid("cc70873c-99ff-4309-9c9a-e15d928bb6dd"));
        /// <summary>
        /// This key is written as a string for ObjectKey.Parse rather than as a Guid. Both forms
        /// are used throughout this file, and the text is kept exactly as written.
        /// </summary>
        public readonly static ObjectKey GenerateGuid = ObjectKey.Parse("SyIACmepzEaGRkUKu-vc7Q");
        /// <summary>
        /// CommitTransaction and AbortTransaction are both in BuiltinActions and have no parameter
        /// keys here.
        /// </summary>
        public readonly static ObjectKey CommitTransaction = ObjectKey.NewKey(new Guid("49890ea5-baea-42ff-8d27-94fccc8ab8b4"));
        public readonly static ObjectKey AbortTransaction = ObjectKey.NewKey(new Guid("ec64a7d9-970b-4a99-961d-324604f75a4e"));
        /// <summary>
        /// LogMessage has a client-side twin, ClientSide_LogMessage. The action and both parameters
        /// have different literals on each side.
        /// </summary>
        public readonly static ObjectKey LogMessage = ObjectKey.NewKey(new Guid("d3cf9fb5-6e9f-4f49-bd29-1ef0e4c8e3ce"));
        public readonly static ObjectKey LogMessage_Message = ObjectKey.NewKey(new Guid("62cec038-4788-4054-bd8c-17e3d3e0d3fa"));
        /// <summary>
        /// LogMessage_ModuleName differs from ClientSide_LogMessage_ModuleName, so a parameter
        /// lookup must use the key of the side being handled.
        /// </summary>
        public readonly static ObjectKey LogMessage_ModuleName = ObjectKey.NewKey(new Guid("90818a9f-6a43-4b93-87bb-d90fcaada689"));
        /// <summary>
        /// The server-side list actions from here to ListDistinct have client-side twins further
        /// down with the prefix ClientSide_. Each twin has a different key value, so a server key
        /// never matches its client twin.
        /// </summary>
        public readonly static ObjectKey ListAppend = ObjectKey.NewKey(new Guid("b30cb16e-0764-4aaa-ab23-079eb16010e2"));
        /// <summary>
        /// Each list action has its own record-list parameter key. ListAppend_RecordList and
        /// ListInsert_RecordList are different literals and never stand for the same parameter.
        /// </summary>
        public readonly static ObjectKey ListAppend_RecordList = ObjectKey.NewKey(new Guid("c4e41f5b-2cc1-475d-bbf9-c232ae374e4d"));
        public readonly static ObjectKey ListAppend_Record = ObjectKey.NewKey(new Guid("7cada353-9489-4eef-9da2-8f2c5cc2427e"));
        /// <summary>
        /// ListInsert takes a record list, a record and a position. ListRemove below takes a list
        /// and a position but no record.
        /// </summary>
        public readonly static ObjectKey ListInsert = ObjectKey.NewKey(new Guid("1c89765c-d8fa-4c1a-bab7-bdfe2b156dc8"));
        public readonly static ObjectKey ListInsert_RecordList = ObjectKey.NewKey(new Guid("6343ee46-fae1-42d4-9b54-e176ec1ff8b4"));
        public readonly static ObjectKey ListInsert_Record = ObjectKey.NewKey(new Guid("8ccbafd8-e713-49c6-a26c-ba9f21b7dfc1"));
        /// <summary>
        /// ListInsert_Position and ListRemove_Position are distinct keys, although both name a
        /// position in a list.
        /// </summary>
        public readonly static ObjectKey ListInsert_Position = ObjectKey.NewKey(new Guid("d271079e-5f09-455c-9bf2-ebebcc17e537"));
        public readonly static ObjectKey ListRemove = ObjectKey.NewKey(new Guid("6d7f8298-e993-496a-81d7-3d409a033931"));
        public readonly static ObjectKey ListRemove_RecordList = ObjectKey.NewKey(new Guid("89d24473-9b89-43f8-99dc-f8a9e9fc15f9"));
        /// <summary>
        /// ListRemove_Position ends the ListRemove group; the ListClear group that follows uses
        /// Parse instead of NewKey.
        /// </summary>
        public readonly static ObjectKey ListRemove_Position = ObjectKey.NewKey(new Guid("678cb741-14c0-4da8-a81c-f663dd35bea6"));
        /// <summary>
        /// ListClear and ListAppendAll are given to Parse, some as short strings and some as dashed
        /// Guid text. Parse must accept both forms for this type to load.
        /// </summary>
        public readonly static ObjectKey ListClear = ObjectKey.Parse("CXjPDOuG8kifISxWku12mA");
        /// <summary>
        /// ListClear has a single parameter, the record list to empty.
        /// </summary>
        public readonly static ObjectKey ListClear_RecordList = ObjectKey.Parse("bc5bfbeb-e19d-4fa1-9b3a-bb8f24bf4b91");
        public readonly static ObjectKey ListAppendAll = ObjectKey.Parse("YyRMk1KQFEC20CxNcT_zjQ");
        /// <summary>
        /// ListAppendAll has two parameters, the target list and the records to append, each with
        /// its own key.
        /// </summary>
        public readonly static ObjectKey ListAppendAll_RecordList = ObjectKey.Parse("86e95b02-f7a0-423b-af1d-355d9e4d5829");
        public readonly static ObjectKey ListAppendAll_RecordsToAppend = ObjectKey.Parse("facb4fce-66b9-4ad4-a589-744af1ddceb4");
        /// <summary>
        /// ListFilter and its parameters return to the NewKey form. ListFilter_FilteredList is the
        /// output of ListFilter; List_Filter further down is a separate action with its own keys.
        /// </summary>
        public readonly static ObjectKey ListFilter = ObjectKey.NewKey(new Guid("28732846-ed30-4cbf-ba9a-3097e65f99eb"));
        public readonly static ObjectKey ListFilter_SourceList = ObjectKey.NewKey(new Guid("bf33db72-b1c1-4985-80e9-97a75fd44e27"));
        public readonly static ObjectKey ListFilter_Condition = ObjectKey.NewKey(new Guid("5762be0e-5a1c-4846-8ccb-7c31d75342c3"));
        public readonly static ObjectKey ListFilter_FilteredList = ObjectKey.NewKey(new Guid("34cb512f-cb5c-445d-a8b8-c8dd8255d563"));
        /// <summary>
        /// ListSort has a By parameter and a separate Ascending parameter, so the sort direction is
        /// a key of its own rather than part of By.
        /// </summary>
        public readonly static ObjectKey ListSort = ObjectKey.NewKey(new Guid("c05f4f61-a084-41a5-bfbe-1053e9d2a811"));
        public readonly static ObjectKey ListSort_List = ObjectKey.NewKey(new Guid("94a8ecbb-fd37-45af-9792-08d0d74ae763"));
        public readonly static ObjectKey ListSort_By = ObjectKey.NewKey(new Guid("c22bfc77-9521-44bd-bca3-eec7a3646f56"));
        public readonly static ObjectKey ListSort_Ascending = ObjectKey.NewKey(new Guid("14297ff3-8fea-428a-8992-07e89f934f37"));
        /// <summary>
        /// ListAll, ListAny and ListIndexOf share a List and Condition shape, but every parameter
        /// has its own literal. ListAll_Result and ListAny_Result are therefore different keys.
        /// </summary>
        public readonly static ObjectKey ListAll = ObjectKey.NewKey(new Guid("945138b0-4b8f-4891-81bf-8541d999ee1c"));
        public readonly static ObjectKey ListAll_List = ObjectKey.NewKey(new Guid("f110dcca-a65e-4f83-a955-0720e3339dd8"));
        public readonly static ObjectKey ListAll_Condition = ObjectKey.NewKey(new Guid("4cfed73f-23aa-4333-bb94-7c98ab590657"));
        public readonly static ObjectKey ListAll_Result = ObjectKey.NewKey(new Guid("4a45f0b7-929c-4de4-8e2c-f7461228df7a"));
        public readonly static ObjectKey ListAny = ObjectKey.NewKey(new Guid("3b0f8c7a-00d6-4b1a-a56e-76bcd38baa4d"));
        public readonly static ObjectKey ListAny_List = ObjectKey.NewKey(new Guid("e598cf8b-f8f1-4f01-b0aa-21c9811ef47c"));
        public readonly static ObjectKey ListAny_Condition = ObjectKey.NewKey(new Guid("a2753369-33b0-4229-8faa-98e8ebac7a2e"));
        public readonly static ObjectKey ListAny_Result = ObjectKey.NewKey(new Guid("03168c06-27bc-4c72-90a6-1c23aaf997ac"));
        /// <summary>
        /// ListIndexOf returns a Position output, distinct from the Position inputs of ListInsert
        /// and ListRemove.
        /// </summary>
        public readonly static ObjectKey ListIndexOf = ObjectKey.NewKey(new Guid("554e7b84-0137-4eb2-a166-80b9563599e9"));
        public readonly static ObjectKey ListIndexOf_List = ObjectKey.NewKey(new Guid("50e017e8-6aba-440c-8b63-87a26b16ec81"));
        public readonly static ObjectKey ListIndexOf_Condition = ObjectKey.NewKey(new Guid("f05277d6-e784-4f1a-8964-e6c884fefca8"));
        public readonly static ObjectKey ListIndexOf_Position = ObjectKey.NewKey(new Guid("efa36fd0-a571-46ab-bbe0-0314b2634d72"));
        /// <summary>
        /// ListDuplicate is in both BuiltinActions and ListOperationServerActions. Its output is
        /// DuplicatedList.
        /// </summary>
        public readonly static ObjectKey ListDuplicate = ObjectKey.NewKey(new Guid("ab97bbc1-2533-41c6-ae7f-9caaa5beaed5"));
        public readonly static ObjectKey ListDuplicate_SourceList = ObjectKey.NewKey(new Guid("9e212396-6539-45fd-945d-9d910afd9b98"));
        public readonly static ObjectKey ListDuplicate_DuplicatedList = ObjectKey.NewKey(new Guid("63f1ebe8-3c49-428c-9af6-aa317fdd89e0"));
        /// <summary>
        /// ListDistinct is in BuiltinActions but not in ListOperationServerActions. Code that
        /// treats membership of that set as marking a server list operation leaves ListDistinct
        /// out.
        /// </summary>
        public readonly static ObjectKey ListDistinct = ObjectKey.NewKey(new Guid("915f7a2c-e3d6-469a-ad23-756b5fdc070a"));
        public readonly static ObjectKey ListDistinct_SourceList = ObjectKey.NewKey(new Guid("561dff94-b62c-4b9b-bcf1-59c7bf7bdb35"));
        public readonly static ObjectKey ListDistinct_DistinctList = ObjectKey.NewKey(new Guid("43bf5109-8ee1-4ec0-8245-8abcf4138fb8"));
        /// <summary>
        /// Both integrated-security actions, CheckRole and GetDetails, are in BuiltinActions; their
        /// parameter keys are not.
        /// </summary>
        public readonly static ObjectKey IntegratedSecurityCheckRole = ObjectKey.NewKey(new Guid("a62eb8c9-881e-40b4-95f7-8f71217f4e1a"));
        public readonly static ObjectKey IntegratedSecurityCheckRole_RoleName = ObjectKey.NewKey(new Guid("5878b643-c19c-4415-955b-729b96100f8c"));
        public readonly static ObjectKey IntegratedSecurityCheckRole_Belongs = ObjectKey.NewKey(new Guid("db548f2b-1260-4ed4-8f8b-98c894d6e02a"));
        /// <summary>
        /// IntegratedSecurityGetDetails has one input, Username, and several boolean outputs, each
        /// with its own key.
        /// </summary>
        public readonly static ObjectKey IntegratedSecurityGetDetails = ObjectKey.NewKey(new Guid("df9081fb-043f-4c73-a538-8d515b7b6434"));
        public readonly static ObjectKey IntegratedSecurityGetDetails_Username = ObjectKey.NewKey(new Guid("bec8919c-6d29-4b8a-b3ec-bdb90b90e6f3"));
        /// <summary>
        /// isGuest, isSystem, isAnonymous and isAuthenticated are distinct keys, written in lower
        /// camel case. Field references must keep that case.
        /// </summary>
        public readonly static ObjectKey IntegratedSecurityGetDetails_isGuest = ObjectKey.NewKey(new Guid("8e625d79-83a8-40ce-8865-e8ccc34079b6"));
        public readonly static ObjectKey IntegratedSecurityGetDetails_isSystem = ObjectKey.NewKey(new Guid("5d11bb5e-44f6-47c1-960f-9c56b069c3bb"));
        public readonly static ObjectKey IntegratedSecurityGetDetails_isAnonymous = ObjectKey.NewKey(new Guid("ff27ff8f-6da8-482e-9bf1-c32a0b6ef2b3"));
        public readonly static ObjectKey IntegratedSecurityGetDetails_isAuthenticated = ObjectKey.NewKey(new Guid("16a88d42-2543-4ed8-81b1-9c34fc5e8e4d"));
        /// <summary>
        /// InboundSmsGetDetails is in BuiltinActions and also in ObjectsNonAvailableInNewRuntime.
        /// Code consulting both sets sees it as built-in yet marked unavailable in the new runtime.
        /// </summary>
        public readonly static ObjectKey InboundSmsGetDetails = ObjectKey.NewKey(new Guid("b4faf5fe-84cd-43f5-861e-8346e3542cd3"));
        /// <summary>
        /// The InboundSmsGetDetails parameters run from MSISDN through Custom3. None of them is in
        /// any set, so membership tests apply only to the action key.
        /// </summary>
        public readonly static ObjectKey InboundSmsGetDetails_MSISDN = ObjectKey.NewKey(new Guid("e58d2cd7-c96b-4bd9-9ff6-4e5e4809a5a8"));
        public readonly static ObjectKey InboundSmsGetDetails_LargeAccount = ObjectKey.NewKey(new Guid("7674fe83-ab18-4e4f-b991-905b84e39e36"));
        public readonly static ObjectKey InboundSmsGetDetails_Message = ObjectKey.NewKey(new Guid("5ab79364-e319-4175-8b58-641d45ce2615"));
        public readonly static ObjectKey InboundSmsGetDetails_BinaryMessage = ObjectKey.NewKey(new Guid("56e46900-2401-455e-96b3-b23b1f051f8a"));
        public readonly static ObjectKey InboundSmsGetDetails_UDH = ObjectKey.NewKey(new Guid("64e16f8b-8d33-427f-9266-8e50ada72e7d"));
        public readonly static ObjectKey InboundSmsGetDetails_MessageId = ObjectKey.NewKey(new Guid("dc9d1eba-1af8-466c-848a-a9a51db43de4"));
        public readonly static ObjectKey InboundSmsGetDetails_Priority = ObjectKey.NewKey(new Guid("0d0e0c54-c8fd-40f8-a232-4188b3d690b5"));
        public readonly static ObjectKey InboundSmsGetDetails_Encoding = ObjectKey.NewKey(new Guid("86c32fa5-30e3-49cd-9d1b-749b3187f8d8"));
        public readonly static ObjectKey InboundSmsGetDetails_Connection = ObjectKey.NewKey(new Guid("c1900ece-8072-4610-a27d-353d87071e3b"));
        public readonly static ObjectKey InboundSmsGetDetails_OperatorCode = ObjectKey.NewKey(new Guid("40b97470-5170-4618-8d75-89875c94f860"));
        public readonly static ObjectKey InboundSmsGetDetails_Sent = ObjectKey.NewKey(new Guid("7f6d850f-9710-427a-a49d-12f730a56ed7"));
        /// <summary>
        /// Custom1, Custom2 and Custom3 are three independent keys with no numbering relation
        /// between their values.
        /// </summary>
        public readonly static ObjectKey InboundSmsGetDetails_Custom1 = ObjectKey.NewKey(new Guid("1cc7dc82-58da-4af5-8299-e3c96042c693"));
        public readonly static ObjectKey InboundSmsGetDetails_Custom2 = ObjectKey.NewKey(new Guid("155b50da-70d7-403e-a105-211b7466fbe1"));
        public readonly static ObjectKey InboundSmsGetDetails_Custom3 = ObjectKey.NewKey(new Guid("b0b56a19-507c-434b-90da-8c498066ba7f"));

        /// <summary>
        /// ClientCertificateGetDetails and ClientCertificateValue are both in BuiltinActions. Their
        /// parameter keys are in no set.
        /// </summary>
        public readonly static ObjectKey ClientCertificateGetDetails = ObjectKey.NewKey(new Guid("70cf1186-5bf5-496a-93f6-52cbb772c6b1"));
        /// <summary>
        /// Each certificate detail, from cookie to validUntil, has its own output key, written in
        /// lower camel case.
        /// </summary>
        public readonly static ObjectKey ClientCertificateGetDetails_cookie = ObjectKey.NewKey(new Guid("da0de0f0-7daf-4b4d-a7ce-75819201527b"));
        public readonly static ObjectKey ClientCertificateGetDetails_flags = ObjectKey.NewKey(new Guid("d342fb17-77b7-406d-aab5-e4e71d9b8df7"));
        public readonly static ObjectKey ClientCertificateGetDetails_isPresent = ObjectKey.NewKey(new Guid("2090e24c-1cac-4c08-970f-fd08be20f64c"));
        public readonly static ObjectKey ClientCertificateGetDetails_issuer = ObjectKey.NewKey(new Guid("f8026e69-4be9-4b2a-81da-8d2bd5682f3a"));
        public readonly static ObjectKey ClientCertificateGetDetails_isValid = ObjectKey.NewKey(new Guid("51e8de1c-400b-431d-910d-310ce50c4e76"));
        public readonly static ObjectKey ClientCertificateGetDetails_serialNumber = ObjectKey.NewKey(new Guid("cf209ad9-e3fa-4841-884b-c688c2265bfb"));
        /// <summary>
        /// serverIssuer and serverSubject are separate keys from issuer and subject, so the
        /// certificate's own fields and the server-side fields never share a key.
        /// </summary>
        public readonly static ObjectKey ClientCertificateGetDetails_serverIssuer = ObjectKey.NewKey(new Guid("ed7ef49b-7b8a-48f0-b525-f11473876c86"));
        public readonly static ObjectKey ClientCertificateGetDetails_serverSubject = ObjectKey.NewKey(new Guid("20cb484f-7ddd-4ddc-ad3e-10412ce90aec"));
        public readonly static ObjectKey ClientCertificateGetDetails_subject = ObjectKey.NewKey(new Guid("8948c500-d852-43d8-97da-38625e2bcd43"));
        public readonly static ObjectKey ClientCertificateGetDetails_validFrom = ObjectKey.NewKey(new Guid("223fce79-d3e2-4cc1-9d31-2a07f5de3e71"));
        public readonly static ObjectKey ClientCertificateGetDetails_validUntil = ObjectKey.NewKey(new Guid("49885973-4c4c-48b8-9583-4dbf9d7c3e3e"));
        /// <summary>
        /// ClientCertificateValue takes a key parameter and returns a value parameter. Both differ
        /// from every GetDetails output key.
        /// </summary>
        public readonly static ObjectKey ClientCertificateValue = ObjectKey.NewKey(new Guid("8b343b90-3b87-4843-9ae8-4e4616b41f98"));
        public readonly static ObjectKey ClientCertificateValue_key = ObjectKey.NewKey(new Guid("66403b14-4526-40ba-9818-b0b22595025c"));
        public readonly static ObjectKey ClientCertificateValue_value = ObjectKey.NewKey(new Guid("9d9a233a-16bf-4c54-9e3f-f3b3cea5d97d"));
        /// <summary>
        /// SetCurrentLocale has a client-side twin, ClientSide_SetCurrentLocale, and the two locale
        /// parameters have different keys.
        /// </summary>
        public readonly static ObjectKey SetCurrentLocale = ObjectKey.NewKey(new Guid("ce003f85-978a-418a-8a96-73c86ff2153a"));
        public readonly static ObjectKey SetCurrentLocale_Locale = ObjectKey.NewKey(new Guid("4f738326-da25-4b81-9081-1dc6f7da67cf"));
        #region DEPRECATED AFTER 8.5
        /// <summary>
        /// The three Deprecated_ action keys are in BuiltinActions and also in
        /// ObjectsNonAvailableInNewRuntime. Their _Message parameter keys are in neither set.
        /// </summary>
        public readonly static ObjectKey Deprecated_NotifyWidget = ObjectKey.NewKey(new Guid("56ba1142-b019-46fe-b726-c54d2b89e055"));
        public readonly static ObjectKey Deprecated_NotifyWidget_Message = ObjectKey.NewKey(new Guid("705f83bf-51d7-4a70-abf3-156cb55b82ac"));
        /// <summary>
        /// Deprecated_Notify and its parameter use Parse while their neighbours use Guid literals.
        /// Which sets a key joins depends only on the key each call produces.
        /// </summary>
        public readonly static ObjectKey Deprecated_Notify = ObjectKey.Parse("YUC7Aj9nW0-jBGnWB2HV7g");
        public readonly static ObjectKey Deprecated_Notify_Message = ObjectKey.Parse("g1hB4F-wPUyshPIdoI96jA");
        /// <summary>
        /// Deprecated_NotifyGetMessage returns its Message through its own parameter key, separate
        /// from the Message parameters of the other two deprecated actions.
        /// </summary>
        public readonly static ObjectKey Deprecated_NotifyGetMessage = ObjectKey.NewKey(new Guid("bfae339c-e948-40df-a3fa-de9b01b6b014"));
        public readonly static ObjectKey Deprecated_NotifyGetMessage_Message = ObjectKey.NewKey(new Guid("e801ce3e-d931-4afb-b076-af7492da37f1"));
        #endregion
        #region Silk UI
        /// <summary>
        /// The keys in this region appear in none of the sets below.
        /// </summary>
        public readonly static ObjectKey HttpRequestHandlerExtension = ObjectKey.NewKey(new Guid("bb3b9350-b9fe-475b-b26c-05d7246db543"));
        /// <summary>
        /// HttpRequestHandlerRunJavasript must be referenced with the field name exactly as
        /// declared.
        /// </summary>
        public readonly static ObjectKey HttpRequestHandlerRunJavasript = ObjectKey.NewKey(new Guid("a4cc6c46-5a48-436f-83f8-1f335398cfc4"));
        
        /// <summary>
        /// The SilkUIFramework keys name an eSpace and several elements. Nothing in this class ties
        /// the element keys to SilkUIFrameworkEspace beyond their names.
        /// </summary>
        public readonly static ObjectKey SilkUIFrameworkEspace = ObjectKey.NewKey(new Guid("bf5360c1-8845-41cf-92b7-33fc7c93dcf6"));
        public readonly static ObjectKey SilkUIFrameworkHtmlWebBlock = ObjectKey.NewKey(new Guid("c74571af-35a9-49da-9e99-1b06578c1fbc"));
        public readonly static ObjectKey SilkUIFrameworkjQueryWebBlock = ObjectKey.NewKey(new Guid("dc7f7a62-30de-4b5f-9dda-c4bd7ae33107"));
        public readonly static ObjectKey SilkUIFrameworkJsWebBlock = ObjectKey.NewKey(new Guid("4db034cd-3baa-4930-a2c2-a7269b3cffdb"));
        /// <summary>
        /// SilkUIFrameworkScriptAction and SilkUIFrameworkReadyAction are separate keys, so code
        /// matching one does not match the other.
        /// </summary>
        public readonly static ObjectKey SilkUIFrameworkScriptAction = ObjectKey.NewKey(new Guid("9fc39135-2860-42e1-996e-5ac6292a421a"));
        public readonly static ObjectKey SilkUIFrameworkReadyAction = ObjectKey.NewKey(new Guid("b44b5298-ad36-4f9f-b1f9-fa79c4a4aa9a"));
        #endregion
        #region Authentication (LDAP) Extension
        /// <summary>
        /// The Ldap keys come in pairs of an action key and its filter parameter key.
        /// LdapFilterEncodeActionKey is the exception and has no parameter key here.
        /// </summary>
        public readonly static ObjectKey LdapSearchActionKey = ObjectKey.NewKey(new Guid("9f4e5a08-5b0e-4b37-8d9a-93b2ae60292e")); // chosen: the tree holds no value for this
        public readonly static ObjectKey LdapSearchFilterParameterKey = ObjectKey.NewKey(new Guid("1f4e5903-989c-4cbc-b924-73a9a0847fdc")); // chosen: the tree holds no value for this
        public readonly static ObjectKey LdapSearchWithAuthenticationTypeActionKey = ObjectKey.NewKey(new Guid("0fa20c58-c71d-4f58-aeeb-a7fd1d4aa01d")); // chosen: the tree holds no value for this
        public readonly static ObjectKey LdapSearchWithAuthenticationTypeFilterParameterKey = ObjectKey.NewKey(new Guid("71de50c4-ba39-445e-b21a-19a0dd2270b6")); // chosen: the tree holds no value for this
        /// <summary>
        /// LdapLoginActionKey is unrelated by value to Login and LoginPassword above. A check
        /// against those does not match it.
        /// </summary>
        public readonly static ObjectKey LdapLoginActionKey = ObjectKey.NewKey(new Guid("a5c3c871-d32f-4cf5-9428-02528c791199")); // chosen: the tree holds no value for this
        public readonly static ObjectKey LdapLoginFilterParameterKey = ObjectKey.NewKey(new Guid("7cd1ec9c-fee7-4a4f-a6a8-a3222e6fa226")); // chosen: the tree holds no value for this
        public readonly static ObjectKey LdapFilterEncodeActionKey = ObjectKey.NewKey(new Guid("c4e760c2-bc32-422f-8c9e-34c8095e6fa3")); // chosen: the tree holds no value for this
        #endregion
        #region Workflow Management
        /// <summary>
        /// The workflow actions in this region, apart from TenantSwitch further up, are all listed
        /// in BuiltinActions. ProcessTerminate is listed there too.
        /// </summary>
        public readonly static ObjectKey ActivityOpen = ObjectKey.NewKey(new Guid("5f576d42-fe9c-4752-9a10-61899522274e"));
        /// <summary>
        /// ActivityOpen returns a HandlingUrl. ActivityGetUrl below has the same two parameter
        /// names, each under a different key.
        /// </summary>
        public readonly static ObjectKey ActivityOpen_ActivityId = ObjectKey.NewKey(new Guid("6faa3035-e65b-4130-b78c-b5b8cc364b97"));
        public readonly static ObjectKey ActivityOpen_HandlingUrl = ObjectKey.NewKey(new Guid("4e96bb00-0aa5-4c64-8be9-4cb064de2ecb"));
        public readonly static ObjectKey ActivityGetUrl = ObjectKey.NewKey(new Guid("0eb65316-bfb9-4243-87f3-dbcc05eb5c77"));
        public readonly static ObjectKey ActivityGetUrl_ActivityId = ObjectKey.NewKey(new Guid("1f70a599-7b61-4ba9-8826-a3a53c0f1714"));
        public readonly static ObjectKey ActivityGetUrl_HandlingUrl = ObjectKey.NewKey(new Guid("1cb79dc5-6048-4b85-b56d-d5ba87203390"));
        /// <summary>
        /// ActivityReset takes a ResetActivityUser flag as well as the activity id.
        /// </summary>
        public readonly static ObjectKey ActivityReset = ObjectKey.NewKey(new Guid("f2a27764-7085-4a79-9c57-ce65a3f60b00"));
        public readonly static ObjectKey ActivityReset_ResetActivityUser = ObjectKey.NewKey(new Guid("57f0f21d-0594-4ac9-9705-462731190010"));
        public readonly static ObjectKey ActivityReset_ActivityId = ObjectKey.NewKey(new Guid("7decbf44-8d94-4d9e-891c-801db2e651a0"));
        /// <summary>
        /// ActivitySetGroup takes a GroupId. That key is separate from Activity_GroupId among the
        /// attributes and from the Group entity key.
        /// </summary>
        public readonly static ObjectKey ActivitySetGroup = ObjectKey.NewKey(new Guid("ec607b5f-19c3-4bf2-abcb-f1dc531cb9c0"));
        public readonly static ObjectKey ActivitySetGroup_GroupId = ObjectKey.NewKey(new Guid("b7291954-2cc0-4f0c-b2a8-d24550e181ac"));
        public readonly static ObjectKey ActivitySetGroup_ActivityId = ObjectKey.NewKey(new Guid("da4d0ac7-b54d-454f-b1ad-bbe2d46df99b"));
        /// <summary>
        /// ActivityStart, ActivityClose and ActivitySkip each have an ActivityId input and a
        /// NextHumanActivityId output, with every one of those keys distinct.
        /// </summary>
        public readonly static ObjectKey ActivityStart = ObjectKey.NewKey(new Guid("6d74d366-99ab-4f04-b490-a238b1e25ca6"));
        public readonly static ObjectKey ActivityStart_ActivityId = ObjectKey.NewKey(new Guid("1e1e6e90-183c-436e-8aaf-ad894e870166"));
        public readonly static ObjectKey ActivityStart_NextHumanActivityId = ObjectKey.NewKey(new Guid("80af15ec-2298-4b09-92f2-e5f821c6578d"));
        public readonly static ObjectKey ActivityClose = ObjectKey.NewKey(new Guid("6c11c854-29ab-4b73-b3d7-ce183c2853de"));
        public readonly static ObjectKey ActivityClose_ActivityId = ObjectKey.NewKey(new Guid("de82b498-a195-4936-8999-f31933d1b65b"));
        public readonly static ObjectKey ActivityClose_NextHumanActivityId = ObjectKey.NewKey(new Guid("245a4453-5a16-4b4e-818b-184b467f5dca"));
        public readonly static ObjectKey ActivitySkip = ObjectKey.NewKey(new Guid("bb4c27e9-6340-4dd0-a0ae-ced8f05a12be"));
        public readonly static ObjectKey ActivitySkip_ActivityId = ObjectKey.NewKey(new Guid("8ce72f74-e2e4-4e1f-a972-a78eecf700ec"));
        public readonly static ObjectKey ActivitySkip_NextHumanActivityId = ObjectKey.NewKey(new Guid("8fcf73d2-c436-466f-9ce2-3cf893a11a93"));
        /// <summary>
        /// ActivitySchedule takes a StartDate alongside the activity id.
        /// </summary>
        public readonly static ObjectKey ActivitySchedule = ObjectKey.NewKey(new Guid("9a95d9b3-4caa-424b-be32-147dbddf127e"));
        public readonly static ObjectKey ActivitySchedule_ActivityId = ObjectKey.NewKey(new Guid("297c39b1-7e50-4b58-bc16-763ff73d2b0a"));
        public readonly static ObjectKey ActivitySchedule_StartDate = ObjectKey.NewKey(new Guid("418c0444-18ec-4bb3-9c41-486320ca647f"));
        /// <summary>
        /// ProcessTerminate_ProcessId is distinct from both Process_Id and LaunchProcess_Id further
        /// down; LaunchProcess_Id is a LocalKeyValue, not an ObjectKey.
        /// </summary>
        public readonly static ObjectKey ProcessTerminate = ObjectKey.NewKey(new Guid("51cf8c62-a3ef-4d04-a844-8dab4940a757"));
        public readonly static ObjectKey ProcessTerminate_ProcessId = ObjectKey.NewKey(new Guid("7a5f394f-f5f8-4f34-8be1-036c9af0dd71"));
        #endregion
        /// <summary>
        /// Client-side list actions: each has a different key from its server twin above.
        /// ListOperationClientActions below lists the eleven core operations.
        /// ClientSide_ListDistinct is in BuiltinActions but not in ListOperationClientActions.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListAppend = ObjectKey.Parse("36SGlFa8NEO0FzozGjNCcg");
        /// <summary>
        /// Each ClientSide_ parameter key differs from the matching server parameter key; for
        /// example, ClientSide_ListAppend_RecordList and ListAppend_RecordList have different
        /// literals.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListAppend_RecordList = ObjectKey.Parse("eac0e540-6e15-423e-9502-7d1b8bc41f77");
        public readonly static ObjectKey ClientSide_ListAppend_Record = ObjectKey.Parse("b6bffcfc-0e37-48fb-ba85-79c28ef98a2b");
        /// <summary>
        /// ClientSide_ListAppendAll is written as dashed Guid text, while the server ListAppendAll
        /// is a short Parse string. The written form does not decide which set a key is placed in.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListAppendAll = ObjectKey.Parse("718ecbc4-bac8-41f3-9e7d-e464a840e381");
        public readonly static ObjectKey ClientSide_ListAppendAll_RecordList = ObjectKey.Parse("8c175539-d8d6-4c88-accc-3fe2a4a76705");
        public readonly static ObjectKey ClientSide_ListAppendAll_RecordsToAppend = ObjectKey.Parse("2c2fe916-5882-43d9-80d4-bf875a883554");
        /// <summary>
        /// ClientSide_ListClear takes only its record list, like its server twin.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListClear = ObjectKey.Parse("ltppbFjmMU-Y80bFgEPe2w");
        public readonly static ObjectKey ClientSide_ListClear_RecordList = ObjectKey.Parse("9edd476b-b0f7-45f3-8d00-12669f8e31e9");
        public readonly static ObjectKey ClientSide_ListDuplicate = ObjectKey.Parse("UzLwkVmM7kO5DS3AeE_3qw");
        public readonly static ObjectKey ClientSide_ListDuplicate_SourceList = ObjectKey.Parse("cfcd59e4-3bb9-4d4a-b9a0-9a8f54a593a4");
        public readonly static ObjectKey ClientSide_ListDuplicate_DuplicatedList = ObjectKey.Parse("2892d185-d079-40d7-afdc-934ecb98ce22");
        /// <summary>
        /// The server ListDistinct is handled the same way: it is in BuiltinActions but outside
        /// ListOperationServerActions, so both sides stay consistent.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListDistinct = ObjectKey.NewKey(new Guid("f278584c-dde0-4026-85d5-be16e373afd0"));
        public readonly static ObjectKey ClientSide_ListDistinct_SourceList = ObjectKey.NewKey(new Guid("82646df8-0572-4a98-9c24-16cb8aaaa602"));
        public readonly static ObjectKey ClientSide_ListDistinct_DistinctList = ObjectKey.NewKey(new Guid("4a85842d-6bf4-4736-8cab-370a76afae93"));
        /// <summary>
        /// ClientSide_ListInsert takes a list, a record and a position, each with its own key, like
        /// the server ListInsert.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListInsert = ObjectKey.Parse("JxuYP6HOmkWnFUbZdblZ0Q");
        public readonly static ObjectKey ClientSide_ListInsert_RecordList = ObjectKey.Parse("5a7e78fa-9e04-44ef-8ef9-b9517dc66f08");
        public readonly static ObjectKey ClientSide_ListInsert_Record = ObjectKey.Parse("e1769d40-1fea-4e06-8a8b-699098c185ae");
        public readonly static ObjectKey ClientSide_ListInsert_Position = ObjectKey.Parse("ff4dec5c-8487-4594-8975-f025adee4506");
        /// <summary>
        /// ClientSide_ListRemove takes a list and a position; its position key differs from
        /// ClientSide_ListInsert_Position.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListRemove = ObjectKey.Parse("uIeggfO4NUyjYrfvIFr5sw");
        public readonly static ObjectKey ClientSide_ListRemove_RecordList = ObjectKey.Parse("bac806d4-4236-49b7-98d3-0b51103dc2c4");
        public readonly static ObjectKey ClientSide_ListRemove_Position = ObjectKey.Parse("c848f9bd-4a8a-4e01-9005-ab088ab68cc3");
        /// <summary>
        /// ClientSide_ListFilter mirrors ListFilter with SourceList, Condition and FilteredList,
        /// all under different keys from the server side.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListFilter = ObjectKey.NewKey(new Guid("7e1dd177-17f1-4800-9f99-76b340220177"));
        public readonly static ObjectKey ClientSide_ListFilter_SourceList = ObjectKey.NewKey(new Guid("98bbebc8-ff25-4434-810c-a689c579923f"));
        public readonly static ObjectKey ClientSide_ListFilter_Condition = ObjectKey.NewKey(new Guid("f8742700-4416-4764-8cc4-360feabf4d8f"));
        public readonly static ObjectKey ClientSide_ListFilter_FilteredList = ObjectKey.NewKey(new Guid("b0f6feb2-c3d8-47bd-a9e2-35953a9789c2"));
        /// <summary>
        /// ClientSide_ListSort keeps the server's split between the By parameter and the Ascending
        /// parameter.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListSort = ObjectKey.NewKey(new Guid("5f57f26e-9c95-4a54-b8ba-2019a022b690"));
        public readonly static ObjectKey ClientSide_ListSort_List = ObjectKey.NewKey(new Guid("2c5a5cbe-9df2-4e05-a642-c48441878178"));
        public readonly static ObjectKey ClientSide_ListSort_By = ObjectKey.NewKey(new Guid("bb68dd04-9751-4c6f-a68a-ac778543082f"));
        public readonly static ObjectKey ClientSide_ListSort_Ascending = ObjectKey.NewKey(new Guid("33669b75-320c-492c-9d0a-bb800bc3f792"));
        /// <summary>
        /// ClientSide_ListAll and ClientSide_ListAny each take a List and a Condition and return a
        /// Result, and no key is shared between the two.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListAll = ObjectKey.NewKey(new Guid("8f00b849-a316-4fa4-a3cd-a23e4faa4eaa"));
        public readonly static ObjectKey ClientSide_ListAll_List = ObjectKey.NewKey(new Guid("1fc281e6-0064-46c9-a051-7c62eb845fc2"));
        public readonly static ObjectKey ClientSide_ListAll_Condition = ObjectKey.NewKey(new Guid("9db20931-8e8d-4fe9-9bb3-3e07787cd2ea"));
        public readonly static ObjectKey ClientSide_ListAll_Result = ObjectKey.NewKey(new Guid("4405b37d-5cfe-4be0-8e83-9d8a93ef4a4b"));
        public readonly static ObjectKey ClientSide_ListAny = ObjectKey.NewKey(new Guid("bce9c953-b667-4c6a-8eaa-63a89bfd573c"));
        public readonly static ObjectKey ClientSide_ListAny_List = ObjectKey.NewKey(new Guid("2b13ec24-7d32-4d30-a91e-d1e15194298c"));
        /// <summary>
        /// ClientSide_ListAny_Condition is the condition input of the client ListAny, sitting
        /// between its List input and Result output.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListAny_Condition = ObjectKey.NewKey(new Guid("8b45f48a-5d1d-4dc3-9ea2-5983937af0f9")); // chosen: the tree holds no value for this (it held the non-hex "…afRF9", which threw in FixedKeys' class constructor)
        public readonly static ObjectKey ClientSide_ListAny_Result = ObjectKey.NewKey(new Guid("b53d3b67-6fb5-4208-8046-0e94585d94a9"));
        /// <summary>
        /// ClientSide_ListIndexOf_Position is an output, distinct from the Position inputs of the
        /// client insert and remove actions.
        /// </summary>
        public readonly static ObjectKey ClientSide_ListIndexOf = ObjectKey.NewKey(new Guid("11e48858-6347-4d24-8c1c-0528bf101df3"));
        public readonly static ObjectKey ClientSide_ListIndexOf_List = ObjectKey.NewKey(new Guid("e289bbb4-d853-418d-8cca-f713996e09d2"));
        public readonly static ObjectKey ClientSide_ListIndexOf_Condition = ObjectKey.NewKey(new Guid("13ad7ba1-1bd7-426f-b66a-4c1bbf593575"));
        public readonly static ObjectKey ClientSide_ListIndexOf_Position = ObjectKey.NewKey(new Guid("d5d7f493-a245-4538-a5a8-f8ad1073e993"));
        /// <summary>
        /// The client-side log, require-script and locale actions are listed in BuiltinActions but
        /// in neither list-operation set.
        /// </summary>
        public readonly static ObjectKey ClientSide_LogMessage = ObjectKey.Parse("8gmvGPTCkkayvA11aF5VgA");
        /// <summary>
        /// The client LogMessage parameters are separate keys from LogMessage_Message and
        /// LogMessage_ModuleName on the server side.
        /// </summary>
        public readonly static ObjectKey ClientSide_LogMessage_Message = ObjectKey.Parse("a7597a88-1201-498b-bf29-3418b0915e54");
        public readonly static ObjectKey ClientSide_LogMessage_ModuleName = ObjectKey.Parse("6daf483b-c9ee-487f-82b7-cb46e92749ba");
        /// <summary>
        /// ClientSide_RequireScript has a single Url parameter and, unlike most client actions
        /// here, no server twin.
        /// </summary>
        public readonly static ObjectKey ClientSide_RequireScript = ObjectKey.Parse("FusNoL_GNUCTvAGzOgFY3w");
        public readonly static ObjectKey ClientSide_RequireScript_Url = ObjectKey.Parse("6f6079f3-ef09-40d5-9405-fc84f2cb54a2");
        /// <summary>
        /// BuiltinActions lists both ClientSide_SetCurrentLocale and
        /// ClientSide_SetCurrentLocale_Locale, so a membership test on that set is true for this
        /// parameter key as well.
        /// </summary>
        public readonly static ObjectKey ClientSide_SetCurrentLocale = ObjectKey.Parse("lW_EAg_xCUqCNf8zILZHKQ");
        public readonly static ObjectKey ClientSide_SetCurrentLocale_Locale = ObjectKey.Parse("0972f5b4-6ff8-43ca-bb9e-b4c8fc23405c");
        /// <summary>
        /// This was removed from O11, it should be replaced by the public JS API
        /// </summary>
        [Obsolete("This was removed from O11, it should be replaced by the public JS API")]
        public readonly static ObjectKey ClientSide_ScreenReachedFromHistory = ObjectKey.Parse("7ywtgx9E90qfarfXMSBQkQ");
        //Used by the list_filter lambda function
        public readonly static ObjectKey List_Filter = ObjectKey.NewKey(new Guid("450f3d75-f1fa-435b-9448-4b73dd3ec8f1"));
        /// <summary>
        /// List_Filter_RecordList and List_Filter_FilteredRecordList differ from
        /// ListFilter_SourceList and ListFilter_FilteredList. List_Filter belongs to no set.
        /// </summary>
        public readonly static ObjectKey List_Filter_RecordList = ObjectKey.NewKey(new Guid("103ed78c-bce1-4e1d-9f3b-e3ad2d7d32c5"));
        public readonly static ObjectKey List_Filter_FilteredRecordList = ObjectKey.NewKey(new Guid("1df9e236-e1c9-4fe4-94d8-366da46239b4"));

        /*FUNCTIONS - System objects that you cannot add to the model*/
        public readonly static ObjectKey GetInteractionItem = ObjectKey.NewKey(new Guid("864432fa-062b-45f4-a99f-4aa91449b076"));
        /// <summary>
        /// GetInteractionItem takes Name, InteractionType, Target, TargetFolder and TargetProperty
        /// and returns InteractionItem. The InteractionType and InteractionItem entity keys further
        /// down are separate values.
        /// </summary>
        public readonly static ObjectKey GetInteractionItem_Name = ObjectKey.NewKey(new Guid("cb5fe2a2-895f-4f34-8246-84dc0bc02511"));
        public readonly static ObjectKey GetInteractionItem_InteractionType = ObjectKey.NewKey(new Guid("8df970f9-8640-4eb1-bc29-8c70ef04c268"));
        public readonly static ObjectKey GetInteractionItem_Target = ObjectKey.NewKey(new Guid("0007448f-cb1b-4a5e-b29a-0abdfee5c35d"));
        public readonly static ObjectKey GetInteractionItem_TargetFolder = ObjectKey.NewKey(new Guid("b8e7f5e9-b91b-4fea-b654-4c16c0b34b83"));
        public readonly static ObjectKey GetInteractionItem_TargetProperty = ObjectKey.NewKey(new Guid("f5478b93-6b85-4952-a105-dc084129a992"));
        public readonly static ObjectKey GetInteractionItem_InteractionItem = ObjectKey.NewKey(new Guid("6f9fdf08-f214-4752-8b80-fd161f886f29"));
        /// <summary>
        /// Functions over an eSpace element each declare their own ESpaceElement parameter key, so
        /// GetChildren_ESpaceElement, GetParent_ESpaceElement and GetIndexInParent_ESpaceElement
        /// are all different.
        /// </summary>
        public readonly static ObjectKey GetChildren = ObjectKey.NewKey(new Guid("c7927bcd-e360-4c3c-84a7-cd2473e06419"));
        public readonly static ObjectKey GetChildren_ESpaceElement = ObjectKey.NewKey(new Guid("40efb907-bf04-4c2e-b47d-7495d507a9d9"));
        /// <summary>
        /// IncludeIndirectChildren is the second input of GetChildren, and Children is its output.
        /// </summary>
        public readonly static ObjectKey GetChildren_IncludeIndirectChildren = ObjectKey.NewKey(new Guid("11166c8e-325b-45dc-8bd8-f0cb1770b301"));
        public readonly static ObjectKey GetChildren_Children = ObjectKey.NewKey(new Guid("f8dfb2d2-24e3-441f-8505-8dc7934da4d8"));
        public readonly static ObjectKey GetParent = ObjectKey.NewKey(new Guid("cb00e99e-a426-42b0-80fc-2361d27bc376"));
        public readonly static ObjectKey GetParent_ESpaceElement = ObjectKey.NewKey(new Guid("4d5989e3-a3c2-4a0e-9e47-7d0e0655aad2"));
        public readonly static ObjectKey GetParent_Parent = ObjectKey.NewKey(new Guid("2004d748-744b-404e-9616-30e3ad3f5f24"));
        public readonly static ObjectKey GetIndexInParent = ObjectKey.NewKey(new Guid("f0ff271c-9cca-4734-ba97-42f89c9e6078"));
        public readonly static ObjectKey GetIndexInParent_ESpaceElement = ObjectKey.NewKey(new Guid("940d9a26-1ea2-4cbd-94ce-c81399343fba"));
        public readonly static ObjectKey GetIndexInParent_Index = ObjectKey.NewKey(new Guid("9f9aac81-3bc0-444d-877f-06fde5d741ff"));
        /// <summary>
        /// GetProperties returns Properties, a key separate from GetOpenedProperties_Properties
        /// further down.
        /// </summary>
        public readonly static ObjectKey GetProperties = ObjectKey.NewKey(new Guid("a3288ea7-a4e6-4bc3-8d9b-345ce7b12286"));
        public readonly static ObjectKey GetProperties_ESpaceElement = ObjectKey.NewKey(new Guid("2f397477-ae44-4ff6-9bad-d255b034e624"));
        public readonly static ObjectKey GetProperties_Properties = ObjectKey.NewKey(new Guid("8d2954ff-c45e-46a5-b459-bfa933906ced"));
        /// <summary>
        /// GetScopeTreeNode takes FullName and Property and returns ScopeTreeNode. The
        /// ScopeTreeNode entity key below is a different value.
        /// </summary>
        public readonly static ObjectKey GetScopeTreeNode = ObjectKey.NewKey(new Guid("d01772a1-508b-4323-ab27-5bc3d34bd8fe"));
        public readonly static ObjectKey GetScopeTreeNode_FullName = ObjectKey.NewKey(new Guid("57ba2c47-7360-44b1-a47b-81c9aa468b28"));
        public readonly static ObjectKey GetScopeTreeNode_Property = ObjectKey.NewKey(new Guid("5422cfa0-9729-4804-9cdc-9c32e8b0b194"));
        public readonly static ObjectKey GetScopeTreeNode_ScopeTreeNode = ObjectKey.NewKey(new Guid("a9122471-2776-41bc-8a1a-fbb2584b1f6d"));
        /// <summary>
        /// GetESpaceReference returns an ESpaceReference, which IsESpaceReferenceChecked below
        /// takes as input. Each function uses its own key for that parameter.
        /// </summary>
        public readonly static ObjectKey GetESpaceReference = ObjectKey.NewKey(new Guid("13070df7-a641-4a36-9cf7-789de9b58960"));
        public readonly static ObjectKey GetESpaceReference_ESpace = ObjectKey.NewKey(new Guid("978520cf-59ec-450d-8b40-ca2cc7e0609f"));
        public readonly static ObjectKey GetESpaceReference_Element = ObjectKey.NewKey(new Guid("240059cc-4f9a-49dd-9c8a-4da3e5ae2ad5"));
        public readonly static ObjectKey GetESpaceReference_ESpaceReference = ObjectKey.NewKey(new Guid("4141cb25-0976-4bc3-9fa4-bba13f6ffc5d"));
        /// <summary>
        /// GetSystemExceptionElement takes a Name and returns an Element. It does not refer to the
        /// exception keys above by value.
        /// </summary>
        public readonly static ObjectKey GetSystemExceptionElement = ObjectKey.NewKey(new Guid("aa9577e2-fbac-4e75-adb3-8a70ee26a801"));
        public readonly static ObjectKey GetSystemExceptionElement_Name = ObjectKey.NewKey(new Guid("16502312-bba7-4fcb-ad9d-26f32a41afe7"));
        public readonly static ObjectKey GetSystemExceptionElement_Element = ObjectKey.NewKey(new Guid("d678c953-793c-457f-a762-f505fbcb8567"));
        public readonly static ObjectKey IsESpaceReferenceChecked = ObjectKey.NewKey(new Guid("8e6a4f37-50fe-4958-92cf-938f72ca11cc"));
        public readonly static ObjectKey IsESpaceReferenceChecked_ESpaceReference = ObjectKey.NewKey(new Guid("a3f28acf-7707-44a5-be27-bb68aa2a75ca"));
        public readonly static ObjectKey IsESpaceReferenceChecked_IsChecked = ObjectKey.NewKey(new Guid("8778b5a5-27f7-4125-8a30-aa5ab7de84bf"));
        /// <summary>
        /// GetOwner takes a Property and returns its Owner.
        /// </summary>
        public readonly static ObjectKey GetOwner = ObjectKey.NewKey(new Guid("c04aa30a-0981-49e6-843d-3cd98095a7d3"));
        public readonly static ObjectKey GetOwner_Property = ObjectKey.NewKey(new Guid("e8447906-b3f6-4a01-a407-56bd0eff40b1"));
        public readonly static ObjectKey GetOwner_Owner = ObjectKey.NewKey(new Guid("21c670b3-7333-4c64-9c85-e528282f6b1b"));
        /// <summary>
        /// GetPropertyValueAsText and GetPropertyValueAsESpaceElement read the same kind of input
        /// but return the value in different forms, each with its own Property and Value keys.
        /// </summary>
        public readonly static ObjectKey GetPropertyValueAsText = ObjectKey.NewKey(new Guid("305ba340-c829-4995-88b6-b3cad5879d06"));
        public readonly static ObjectKey GetPropertyValueAsText_Property = ObjectKey.NewKey(new Guid("fbf55c79-41f8-4bd9-ae82-c64979db4510"));
        public readonly static ObjectKey GetPropertyValueAsText_Value = ObjectKey.NewKey(new Guid("c74ed8b2-12e1-4b58-8fce-f588f4a0bd5c"));
        public readonly static ObjectKey GetPropertyValueAsESpaceElement = ObjectKey.NewKey(new Guid("26f01dc9-d682-4b1d-a0fe-d77ce7aa1912"));
        public readonly static ObjectKey GetPropertyValueAsESpaceElement_Property = ObjectKey.NewKey(new Guid("11cb1dc4-4cd5-470e-9378-6d6bfb252f52"));
        public readonly static ObjectKey GetPropertyValueAsESpaceElement_Value = ObjectKey.NewKey(new Guid("4e13ce67-8496-4f93-8b52-509d304ef153"));
        /// <summary>
        /// GetText takes a TextWidget and returns Text.
        /// </summary>
        public readonly static ObjectKey GetText = ObjectKey.NewKey(new Guid("f19c7749-a083-4d6f-9549-9bd694435302"));
        public readonly static ObjectKey GetText_TextWidget = ObjectKey.NewKey(new Guid("5e15fcb9-e9e8-45ee-a0d9-4c549aa3203a"));
        public readonly static ObjectKey GetText_Text = ObjectKey.NewKey(new Guid("4ff64e16-5540-4b12-9aad-e005f9818900"));
        /// <summary>
        /// GetConnectorTarget takes a Connector and returns its Target, a key distinct from
        /// GetInteractionItem_Target.
        /// </summary>
        public readonly static ObjectKey GetConnectorTarget = ObjectKey.NewKey(new Guid("1b63ba69-73dc-419d-99eb-287270a29266"));
        public readonly static ObjectKey GetConnectorTarget_Connector = ObjectKey.NewKey(new Guid("92c65444-45e3-4e6b-8192-4ee9f03ea622"));
        public readonly static ObjectKey GetConnectorTarget_Target = ObjectKey.NewKey(new Guid("9e3b15b0-b194-4419-afc0-0e6b4aa8c4dc"));
        /// <summary>
        /// GetX and GetY return one coordinate each. Their X and Y outputs are distinct from the
        /// tutorial window X and Y keys further down.
        /// </summary>
        public readonly static ObjectKey GetX = ObjectKey.NewKey(new Guid("3e5f9cf8-d9da-4226-bfa3-83dd69bc55b9"));
        public readonly static ObjectKey GetX_ESpaceElement = ObjectKey.NewKey(new Guid("46023f71-62d8-4f7b-a2e4-ebb333ec4ca7"));
        public readonly static ObjectKey GetX_X = ObjectKey.NewKey(new Guid("06e57b41-fde9-4a45-9076-087882605220"));
        public readonly static ObjectKey GetY = ObjectKey.NewKey(new Guid("92b1ecce-4fda-423b-ab3a-e89aebc1a10d"));
        public readonly static ObjectKey GetY_ESpaceElement = ObjectKey.NewKey(new Guid("d8aa5fb4-e193-46b3-a127-5ebe93dab04b"));
        public readonly static ObjectKey GetY_Y = ObjectKey.NewKey(new Guid("c4a834bc-07d3-4f6d-9603-ff054373215e"));
        /// <summary>
        /// GetDiagramEntityEntity maps a DiagramEntity to an Entity; its Entity output is not the
        /// Entity entity key.
        /// </summary>
        public readonly static ObjectKey GetDiagramEntityEntity = ObjectKey.NewKey(new Guid("c96a58b1-b646-4cb0-bfb6-ca295b47d28c"));
        public readonly static ObjectKey GetDiagramEntityEntity_DiagramEntity = ObjectKey.NewKey(new Guid("520930f6-1fa4-4a33-a682-7f5f6ffdae3e"));
        public readonly static ObjectKey GetDiagramEntityEntity_Entity = ObjectKey.NewKey(new Guid("b024f1a7-e53a-44b2-901b-f88a6522bb02"));
        /// <summary>
        /// GetSelectedESpaceElement and GetSelectedESpaceElementFolder both output an ESpaceElement
        /// under different keys, and the folder variant adds a FolderName.
        /// </summary>
        public readonly static ObjectKey GetSelectedESpaceElement = ObjectKey.NewKey(new Guid("9f92f848-ae1c-4e15-85a9-b9b1b6b614ae"));
        public readonly static ObjectKey GetSelectedESpaceElement_ESpaceElement = ObjectKey.NewKey(new Guid("b8dadd1e-4a2e-482f-93f0-e4dde8a5540c"));
        public readonly static ObjectKey GetSelectedESpaceElementFolder = ObjectKey.NewKey(new Guid("302a2ac9-bbbb-4b8d-8540-d50c2e0614df"));
        public readonly static ObjectKey GetSelectedESpaceElementFolder_ESpaceElement = ObjectKey.NewKey(new Guid("676f9b47-036f-45e1-a3e1-628cb8132ad0"));
        public readonly static ObjectKey GetSelectedESpaceElementFolder_FolderName = ObjectKey.NewKey(new Guid("d5daef35-fd06-4abe-8690-6c3b0686f631"));
        /// <summary>
        /// GetOpenedESpaceElements returns a plural ESpaceElements key, unlike the single-element
        /// outputs above.
        /// </summary>
        public readonly static ObjectKey GetOpenedESpaceElements = ObjectKey.NewKey(new Guid("14ef63be-e2c1-4270-9020-ab2881138fea"));
        public readonly static ObjectKey GetOpenedESpaceElements_ESpaceElements = ObjectKey.NewKey(new Guid("5a8461bb-81d7-4a26-978b-3cabdc3e2235"));
        public readonly static ObjectKey GetSelectedProperty = ObjectKey.NewKey(new Guid("21cbe2c5-6e49-4494-8f30-0f04c2eda11b"));
        public readonly static ObjectKey GetSelectedProperty_Property = ObjectKey.NewKey(new Guid("fde6d349-0d2b-49fe-b2e2-7f59eb3ba2c2"));
        /// <summary>
        /// GetCurrentESpace has only an output parameter.
        /// </summary>
        public readonly static ObjectKey GetCurrentESpace = ObjectKey.NewKey(new Guid("1d73e8f3-03ba-4e58-886d-93b47f0ae07a"));
        public readonly static ObjectKey GetCurrentESpace_ESpace = ObjectKey.NewKey(new Guid("af76f25f-9aca-416a-8e3f-30e141b1a3ee"));
        /// <summary>
        /// GetApplicationKind outputs Kind, a different key from the Kind entity and from the
        /// ApplicationKind attribute further down.
        /// </summary>
        public readonly static ObjectKey GetApplicationKind = ObjectKey.NewKey(new Guid("54a4843e-b08c-4b1a-8521-92a98f7b11a9"));
        public readonly static ObjectKey GetApplicationKind_Kind = ObjectKey.NewKey(new Guid("25335d75-0e06-4377-a927-e23102155a57"));
        public readonly static ObjectKey GetApplicationIsNew = ObjectKey.NewKey(new Guid("4777e7c5-594d-4139-9fe5-34e37987436f"));
        public readonly static ObjectKey GetApplicationIsNew_Application = ObjectKey.NewKey(new Guid("5e5432d1-76ec-4ba6-9199-ed1a9fb5ac12"));
        /// <summary>
        /// IsApplicationDialogReady takes a ClassName and returns Bool. IsCreatingModule_Bool below
        /// is a separate key with the same parameter name.
        /// </summary>
        public readonly static ObjectKey IsApplicationDialogReady = ObjectKey.NewKey(new Guid("56c587b9-8750-46e9-9210-0cb91705c313"));
        public readonly static ObjectKey IsApplicationDialogReady_Bool = ObjectKey.NewKey(new Guid("fc04a32c-6cb3-4d05-8d69-12e155dc2494"));
        public readonly static ObjectKey IsApplicationDialogReady_ClassName = ObjectKey.NewKey(new Guid("04b7e3ef-3ad6-43ac-a987-952e3ea750ea"));
        /// <summary>
        /// GetCurrentApplicationName and GetActiveDialogName each have a single output key.
        /// </summary>
        public readonly static ObjectKey GetCurrentApplicationName = ObjectKey.NewKey(new Guid("7a14abc9-14e9-4b26-8c66-7b47c7d85979"));
        public readonly static ObjectKey GetCurrentApplicationName_Application = ObjectKey.NewKey(new Guid("9bc3c75a-b9e0-41d3-89d8-65e174a8d6ea"));
        public readonly static ObjectKey GetActiveDialogName = ObjectKey.NewKey(new Guid("b003d0b4-569a-4cdf-b843-e99e1438d045"));
        public readonly static ObjectKey GetActiveDialogName_DialogName = ObjectKey.NewKey(new Guid("32c2319e-5c95-4fbf-bca4-c7ef35785180"));
        /// <summary>
        /// GetUIElement and GetUIElementValue each take an Id with its own key. SetUIElementValue
        /// further down uses a third Id and Value pair.
        /// </summary>
        public readonly static ObjectKey GetUIElement = ObjectKey.NewKey(new Guid("3c71148f-235e-47b1-b2dd-20ab143a11cf"));
        public readonly static ObjectKey GetUIElement_Id = ObjectKey.NewKey(new Guid("d08c2836-d853-400a-96dd-fda7c5c6aa8c"));
        public readonly static ObjectKey GetUIElement_UIElement = ObjectKey.NewKey(new Guid("c97ded73-ae05-4fe6-8f03-61d66b44746c"));
        public readonly static ObjectKey GetUIElementValue = ObjectKey.NewKey(new Guid("0098c02d-b670-40f6-874b-b27a121aeb27"));
        public readonly static ObjectKey GetUIElementValue_Id = ObjectKey.NewKey(new Guid("70710ad8-e92c-4b90-9b83-a119f3c5b5d9"));
        public readonly static ObjectKey GetUIElementValue_Value = ObjectKey.NewKey(new Guid("accf016d-238b-4d08-be4c-ec2f2f806a80"));
        /// <summary>
        /// GetFeatureToggleValue and GetModelFeatureToggleValue have the same Id and Value shape
        /// but separate keys, so a caller must pick the function that matches the toggle it reads.
        /// </summary>
        public readonly static ObjectKey GetFeatureToggleValue = ObjectKey.NewKey(new Guid("e659a789-f66c-4ff3-b628-7d6b802347a4"));
        public readonly static ObjectKey GetFeatureToggleValue_Id = ObjectKey.NewKey(new Guid("5b90fadc-2215-4b83-944a-cac577b0490a"));
        public readonly static ObjectKey GetFeatureToggleValue_Value = ObjectKey.NewKey(new Guid("8e8030c4-457b-434c-b4c9-5e3272b007f2"));
        public readonly static ObjectKey GetModelFeatureToggleValue = ObjectKey.NewKey(new Guid("bc7285dc-085b-40c7-b4c4-b8fbe9d9b2a1"));
        public readonly static ObjectKey GetModelFeatureToggleValue_Id = ObjectKey.NewKey(new Guid("503a234f-fc12-40e1-80a5-8d4e6f152b75"));
        public readonly static ObjectKey GetModelFeatureToggleValue_Value = ObjectKey.NewKey(new Guid("7c03baa0-9bec-40b7-b2f1-e2f289c7fe03"));
        public readonly static ObjectKey GetModuleNameTextBox = ObjectKey.NewKey(new Guid("a47b354a-ea2a-40ed-b9e1-01260b7623c8"));
        public readonly static ObjectKey GetModuleNameTextBox_Text = ObjectKey.NewKey(new Guid("ff61aad1-5a5c-45fc-ad06-eb36e3d0b98d"));
        /// <summary>
        /// IsCreatingModule has only an output flag.
        /// </summary>
        public readonly static ObjectKey IsCreatingModule = ObjectKey.NewKey(new Guid("ba6cca4f-a89f-43bf-82a6-90e5cbf80269"));
        public readonly static ObjectKey IsCreatingModule_Bool = ObjectKey.NewKey(new Guid("0f05c263-61bc-46a1-a5e1-25ecd63c6737"));
        public readonly static ObjectKey GetServiceStudioResourcesPath = ObjectKey.NewKey(new Guid("2e46b2f4-34df-410d-82fa-a0acda55918f"));
        public readonly static ObjectKey GetServiceStudioResourcesPath_Path = ObjectKey.NewKey(new Guid("f02b0cc3-d11a-4437-b39e-51218ab26aa2"));
        /// <summary>
        /// IsESpaceModified takes an ESpace and returns IsModified.
        /// </summary>
        public readonly static ObjectKey IsESpaceModified = ObjectKey.NewKey(new Guid("9feac070-ba01-48d5-821a-a8b406bbc4ba"));
        public readonly static ObjectKey IsESpaceModified_ESpace = ObjectKey.NewKey(new Guid("85afefc3-94a3-45d0-a266-7282fef51153"));
        public readonly static ObjectKey IsESpaceModified_IsModified = ObjectKey.NewKey(new Guid("e46f014b-85a2-4cc0-b018-aa535ecdd42c"));
        /// <summary>
        /// IsFileDialogOpen, GetWebEditorDeviceSize and GetOpenedProperties each have a single
        /// output key.
        /// </summary>
        public readonly static ObjectKey IsFileDialogOpen = ObjectKey.NewKey(new Guid("f8facc27-6516-4bb3-96bc-6530f53c2b1f"));
        public readonly static ObjectKey IsFileDialogOpen_IsOpen = ObjectKey.NewKey(new Guid("6c425f87-0d6f-494e-9bd7-af0b6db6342f"));
        public readonly static ObjectKey GetWebEditorDeviceSize = ObjectKey.NewKey(new Guid("bad37aac-e10d-4ef5-b096-d0548cb0bc9a"));
        public readonly static ObjectKey GetWebEditorDeviceSize_WebEditorDeviceSize = ObjectKey.NewKey(new Guid("4527d1ed-f3be-4aae-98a0-c0d1a9484bab"));
        /// <summary>
        /// IsESpaceTreeNodeExpanded takes an ESpaceElement and returns IsExpanded.
        /// ExpandTreeElement further down is the matching action, with its own keys.
        /// </summary>
        public readonly static ObjectKey IsESpaceTreeNodeExpanded = ObjectKey.NewKey(new Guid("c2048b76-4bb6-4efb-828a-37a8a5f3b7c4"));
        public readonly static ObjectKey IsESpaceTreeNodeExpanded_ESpaceElement = ObjectKey.NewKey(new Guid("5c234368-dad3-457f-bf09-7e23e2c1b982"));
        public readonly static ObjectKey IsESpaceTreeNodeExpanded_IsExpanded = ObjectKey.NewKey(new Guid("166d95e7-83d3-4299-ada6-cb06210a2315"));
        public readonly static ObjectKey GetOpenedProperties = ObjectKey.NewKey(new Guid("b6b1e864-222d-477e-ba9d-2c3feccce525"));
        public readonly static ObjectKey GetOpenedProperties_Properties = ObjectKey.NewKey(new Guid("e7b6c09c-b607-47c8-b99a-8e38dd3d90af"));
        /// <summary>
        /// GetMessages takes an ESpaceElement and returns Messages. Its items relate to the Message
        /// entity keys below only by name.
        /// </summary>
        public readonly static ObjectKey GetMessages = ObjectKey.NewKey(new Guid("6284130f-87ee-4d09-87ec-f49e8ed25376"));
        public readonly static ObjectKey GetMessages_ESpaceElement = ObjectKey.NewKey(new Guid("9fb61d79-f059-419f-affa-59984fb7e676"));
        public readonly static ObjectKey GetMessages_Messages = ObjectKey.NewKey(new Guid("44bed6db-0a5c-45bd-979d-81b60928fdec"));
        /// <summary>
        /// GetFindResults returns FindResults, whose fields are the FindResult_ keys among the
        /// entities.
        /// </summary>
        public readonly static ObjectKey GetFindResults = ObjectKey.NewKey(new Guid("bc07e857-5327-4d93-9b52-dddd6a16e8d8"));
        public readonly static ObjectKey GetFindResults_FindResults = ObjectKey.NewKey(new Guid("da8d2c8f-1125-4e9d-b0dd-dd04297040cf"));

        /// <summary>
        /// The four server-operation function groups share parameter names such as
        /// ServerOperationId, but each parameter has its own key.
        /// </summary>
        public readonly static ObjectKey GetCurrentServerOperation = ObjectKey.NewKey(new Guid("b9e8928f-2d25-43fd-a873-8de3aa05b7ef"));
        /// <summary>
        /// ServerOperationType is both an output name here and an entity key below, and the two are
        /// distinct values.
        /// </summary>
        public readonly static ObjectKey GetCurrentServerOperation_ServerOperationType = ObjectKey.NewKey(new Guid("96da2d93-136a-47a0-9ea1-d9d049dd24e6"));
        public readonly static ObjectKey GetCurrentServerOperation_ServerOperationId = ObjectKey.NewKey(new Guid("ef2df9d4-9b0e-48ff-8783-2e458ee2354a"));

        /// <summary>
        /// GetLastServerOperation has the same two outputs as GetCurrentServerOperation, under
        /// different keys.
        /// </summary>
        public readonly static ObjectKey GetLastServerOperation = ObjectKey.NewKey(new Guid("c43141f1-074b-4a4c-a976-3e31ed25dbb5"));
        public readonly static ObjectKey GetLastServerOperation_ServerOperationType = ObjectKey.NewKey(new Guid("1c6ba92a-c482-4136-980a-c56e3ee98049"));
        public readonly static ObjectKey GetLastServerOperation_ServerOperationId = ObjectKey.NewKey(new Guid("7a072c25-344f-46a8-9965-ae5855ddec6c"));

        /// <summary>
        /// GetServerOperationState takes a ServerOperationId and returns a state.
        /// </summary>
        public readonly static ObjectKey GetServerOperationState = ObjectKey.NewKey(new Guid("535a9c5c-8364-4010-bae9-0ac9e10b7fe1"));
        public readonly static ObjectKey GetServerOperationState_ServerOperationId = ObjectKey.NewKey(new Guid("a0b5133e-e74a-4fb1-9417-f967fbf08a80"));
        public readonly static ObjectKey GetServerOperationState_ServerOperationState = ObjectKey.NewKey(new Guid("67bc2725-20bf-4d0a-9c16-178c57473f58"));

        /// <summary>
        /// Inner state and state are separate functions with separate outputs.
        /// GetServerOperationInnerState_ServerOperationInnerState does not match the
        /// ServerOperationInnerState entity key.
        /// </summary>
        public readonly static ObjectKey GetServerOperationInnerState = ObjectKey.NewKey(new Guid("dd6a738f-5533-466b-bb41-6571d2b949e1"));
        public readonly static ObjectKey GetServerOperationInnerState_ServerOperationId = ObjectKey.NewKey(new Guid("473c6a81-40e0-4462-bbf7-3535d7fea03c"));
        public readonly static ObjectKey GetServerOperationInnerState_ServerOperationInnerState = ObjectKey.NewKey(new Guid("10d1dea5-eb18-4147-8909-087d37bc01da"));

        /// <summary>
        /// DebugMessageBox takes only a Text parameter.
        /// </summary>
        public readonly static ObjectKey DebugMessageBox = ObjectKey.NewKey(new Guid("165acde4-db6a-41a4-bd87-c3a6b3bb6061"));
        public readonly static ObjectKey DebugMessageBox_Text = ObjectKey.NewKey(new Guid("142a3832-57f4-46f9-9fb9-145951dddf2d"));

        /// <summary>
        /// GetHostName and GetUsername each have a single output. GetUsername_Username differs from
        /// Session_Username and from User_Username.
        /// </summary>
        public readonly static ObjectKey GetHostName = ObjectKey.NewKey(new Guid("53f6e00e-d7f4-4f5d-bbb2-37feb8f4c8a0"));
        public readonly static ObjectKey GetHostName_HostName = ObjectKey.NewKey(new Guid("ac7463b4-f070-4c74-a211-d090c69679b6"));
        public readonly static ObjectKey GetUsername = ObjectKey.NewKey(new Guid("0f16257a-9b47-44ad-a7f9-ec2da0ce1483"));
        public readonly static ObjectKey GetUsername_Username = ObjectKey.NewKey(new Guid("b27d4717-dcb3-4225-afd1-98bf6ee04260"));
        /// <summary>
        /// IsBridaNiaTabSelected and IsServerTabSelected each return their own Selected key.
        /// </summary>
        public readonly static ObjectKey IsBridaNiaTabSelected = ObjectKey.NewKey(new Guid("1863f883-b466-4c01-9678-3bdd775b5be9"));
        public readonly static ObjectKey IsBridaNiaTabSelected_Selected = ObjectKey.NewKey(new Guid("fb9d2526-d6fe-4214-b225-afd682d28b37"));
        public readonly static ObjectKey IsServerTabSelected = ObjectKey.NewKey(new Guid("6d548246-2fb3-4a39-9d16-e1ba016828cc"));
        public readonly static ObjectKey IsServerTabSelected_Selected = ObjectKey.NewKey(new Guid("ade6eb21-b141-4b42-a028-e317efbac867"));
        /// <summary>
        /// The HTML element functions take an element or lookup text and return HtmlElement or
        /// HtmlElements. Their outputs relate to the HtmlElement entity key below only by name.
        /// </summary>
        public readonly static ObjectKey GetHtmlElementById = ObjectKey.NewKey(new Guid("d912d23b-ad7f-444a-90b4-6af5fa2e4994"));
        public readonly static ObjectKey GetHtmlElementById_Id = ObjectKey.NewKey(new Guid("7095a646-d817-4308-97b5-0a26248f0f45"));
        public readonly static ObjectKey GetHtmlElementById_HtmlElement = ObjectKey.NewKey(new Guid("22905ff6-cd26-4b03-a597-2e9f0ad3e3c2"));
        /// <summary>
        /// GetHtmlElementsByClassName takes both a TagName and a ClassName.
        /// </summary>
        public readonly static ObjectKey GetHtmlElementsByClassName = ObjectKey.NewKey(new Guid("e963e2c1-ea1c-4c68-82c5-a173dcf0110b"));
        public readonly static ObjectKey GetHtmlElementsByClassName_TagName = ObjectKey.NewKey(new Guid("ae5e5774-dca6-417b-8d32-687cb89146a1"));
        public readonly static ObjectKey GetHtmlElementsByClassName_ClassName = ObjectKey.NewKey(new Guid("7dbee416-a43e-445c-b279-c0b4ee9184a4"));
        public readonly static ObjectKey GetHtmlElementsByClassName_HtmlElements = ObjectKey.NewKey(new Guid("be0b7e30-69e6-4a6d-b966-78b9c822f36d"));
        /// <summary>
        /// GetHtmlElementsBySelector takes one Selector string, and its HtmlElements output is a
        /// different key from the class-name variant's.
        /// </summary>
        public readonly static ObjectKey GetHtmlElementsBySelector = ObjectKey.NewKey(new Guid("c79b4915-8695-464d-a691-4f93e25024f8"));
        public readonly static ObjectKey GetHtmlElementsBySelector_Selector = ObjectKey.NewKey(new Guid("8e00d920-0c30-4049-9a1a-980355040505"));
        public readonly static ObjectKey GetHtmlElementsBySelector_HtmlElements = ObjectKey.NewKey(new Guid("19a45105-143d-4dc4-8bb7-ae8226914496"));
        /// <summary>
        /// GetChildElements and GetChildElementsByTagName both output ChildElements, under two
        /// different keys.
        /// </summary>
        public readonly static ObjectKey GetChildElements = ObjectKey.NewKey(new Guid("d2c00c50-ce62-4c44-8cea-6a03a8da2d54"));
        public readonly static ObjectKey GetChildElements_HtmlElement = ObjectKey.NewKey(new Guid("0f7371ca-2027-4c29-bc19-e59ea67c763d"));
        public readonly static ObjectKey GetChildElements_ChildElements = ObjectKey.NewKey(new Guid("2035f152-d44f-47af-93fe-b1281dc99c4f"));
        public readonly static ObjectKey GetChildElementsByTagName = ObjectKey.NewKey(new Guid("607f321b-0c75-42aa-8929-7ac4c389e735"));
        public readonly static ObjectKey GetChildElementsByTagName_HtmlElement = ObjectKey.NewKey(new Guid("29e0b25d-7535-42f6-8df2-99bbab433e3e"));
        public readonly static ObjectKey GetChildElementsByTagName_TagName = ObjectKey.NewKey(new Guid("11718029-dbb5-4963-a7b6-c9faf608be60"));
        public readonly static ObjectKey GetChildElementsByTagName_ChildElements = ObjectKey.NewKey(new Guid("ef869960-a235-4dce-aab5-21e99a2fe70e"));
        /// <summary>
        /// GetAttributeValue takes an HtmlElement and an AttributeName and returns AttributeValue.
        /// </summary>
        public readonly static ObjectKey GetAttributeValue = ObjectKey.NewKey(new Guid("996a50bb-6a83-4f39-aa6e-2750da5e28a6"));
        public readonly static ObjectKey GetAttributeValue_HtmlElement = ObjectKey.NewKey(new Guid("c354eafd-df4d-4619-9ed3-bbb090f03619"));
        public readonly static ObjectKey GetAttributeValue_AttributeName = ObjectKey.NewKey(new Guid("fed33fea-e342-4772-9838-bb8fa8b6ec1b"));
        public readonly static ObjectKey GetAttributeValue_AttributeValue = ObjectKey.NewKey(new Guid("8a351397-42bc-4c98-9663-1a378db8914e"));
        /// <summary>
        /// GetContent returns Content for an HtmlElement.
        /// </summary>
        public readonly static ObjectKey GetContent = ObjectKey.NewKey(new Guid("63e11bdc-7749-4e59-99ae-eeb38228d7cd"));
        public readonly static ObjectKey GetContent_HtmlElement = ObjectKey.NewKey(new Guid("1e150d21-8930-4450-8b7a-f66e0f9d30a4"));
        public readonly static ObjectKey GetContent_Content = ObjectKey.NewKey(new Guid("f73cada4-68b1-424a-9bfb-c5b622b7c258"));
        /// <summary>
        /// GetSelectedESpaceTreeTab has one output key. SelectTreeTab further down is the action
        /// that changes the tab.
        /// </summary>
        public readonly static ObjectKey GetSelectedESpaceTreeTab = ObjectKey.NewKey(new Guid("9f14251f-6003-4aa2-88b0-ad298bba7720"));
        public readonly static ObjectKey GetSelectedESpaceTreeTab_SelectedESpaceTreeTab = ObjectKey.NewKey(new Guid("031d27d3-cd99-434c-844a-d9a4d1331311"));
        /// <summary>
        /// GetTutorialWindowPosition outputs X and Y, and MoveTutorialWindow takes X and Y inputs
        /// with separate keys.
        /// </summary>
        public readonly static ObjectKey GetTutorialWindowPosition = ObjectKey.NewKey(new Guid("7a25bdd2-ccc3-49c4-a13e-2b2c69a16975"));
        public readonly static ObjectKey GetTutorialWindowPosition_X = ObjectKey.NewKey(new Guid("f6a954a6-c776-49ca-8f88-fc196f5b1af3"));
        public readonly static ObjectKey GetTutorialWindowPosition_Y = ObjectKey.NewKey(new Guid("207c4056-bed9-4ca3-b403-fd49d6a956ee"));
        public readonly static ObjectKey MoveTutorialWindow = ObjectKey.NewKey(new Guid("dbb39ef8-0a32-4c05-9cf3-c98e4881c881"));
        public readonly static ObjectKey MoveTutorialWindow_X = ObjectKey.NewKey(new Guid("1ad1be12-78de-4e12-bc90-067bf0338670"));
        /// <summary>
        /// This parameter key is a Parse string while its sibling MoveTutorialWindow_X uses a Guid.
        /// Both are kept in the form written.
        /// </summary>
        public readonly static ObjectKey MoveTutorialWindow_Y = ObjectKey.Parse("gawRdh-n7E-KblIAsJidyg");
        /// <summary>
        /// MoveTutorialAggregator is built with Parse, while its TabId parameter is built from a
        /// Guid.
        /// </summary>
        public readonly static ObjectKey MoveTutorialAggregator = ObjectKey.Parse("wpd4Rr41tEKWsD18pSdiWw");
        public readonly static ObjectKey MoveTutorialAggregator_TabId= ObjectKey.NewKey(new Guid("4e66aadd-e78c-4984-936d-113c8a93960d"));
        /// <summary>
        /// IsSuggestionsProviderAvailable and SelectTreeTab follow the same pattern: Parse for the
        /// function key and NewKey for its parameters.
        /// </summary>
        public readonly static ObjectKey IsSuggestionsProviderAvailable = ObjectKey.Parse("FCLVRmk0HUqQue34Ak-z8A");
        public readonly static ObjectKey IsSuggestionsProviderAvailable_Target = ObjectKey.NewKey(new Guid("1291a98d-aa48-442f-8be6-23fc475512ba"));
        public readonly static ObjectKey IsSuggestionsProviderAvailable_IsAvailable = ObjectKey.NewKey(new Guid("fb2fbbdd-ea77-41ea-a1a1-b93707f0b2a3"));
        public readonly static ObjectKey SelectTreeTab = ObjectKey.Parse("gl8lpzmcDU6ByNEB_FjlBA");
        public readonly static ObjectKey SelectTreeTab_TreeTabId = ObjectKey.NewKey(new Guid("61df5714-15a6-4ef8-9f6c-04ad9d353f46"));
        /// <summary>
        /// ExpandTreeElement, SetScreenAsAnonymous, OpenTreeElement and SelectObject each take a
        /// single ESpaceElement parameter with its own key.
        /// </summary>
        public readonly static ObjectKey ExpandTreeElement = ObjectKey.NewKey(new Guid("71ed2114-91fa-4e73-8fdb-3110f3544909"));
        public readonly static ObjectKey ExpandTreeElement_ESpaceElement = ObjectKey.NewKey(new Guid("2df70e9c-c113-4877-84a4-ecdef9296cad"));
        public readonly static ObjectKey SetScreenAsAnonymous = ObjectKey.NewKey(new Guid("2482bc27-93c7-444c-8410-3e040ebf9cd9"));
        public readonly static ObjectKey SetScreenAsAnonymous_ESpaceElement = ObjectKey.NewKey(new Guid("223ee208-719d-4592-a6fe-af44e04b3fab"));
        public readonly static ObjectKey OpenTreeElement = ObjectKey.NewKey(new Guid("34263cba-6d9f-4f74-901b-b5ad743147aa"));
        public readonly static ObjectKey OpenTreeElement_ESpaceElement = ObjectKey.NewKey(new Guid("02650296-0979-4942-be27-a2800b93f018"));
        /// <summary>
        /// SetUIElementValue writes a Value to the element named by Id. Its keys differ from the
        /// GetUIElementValue pair.
        /// </summary>
        public readonly static ObjectKey SetUIElementValue = ObjectKey.NewKey(new Guid("444f7cb5-b90b-48cf-9abf-9338ec791939"));
        public readonly static ObjectKey SetUIElementValue_Id = ObjectKey.NewKey(new Guid("3928c235-90aa-4837-804c-1ce6f2b7de21"));
        public readonly static ObjectKey SetUIElementValue_Value = ObjectKey.NewKey(new Guid("7023f8f8-b891-41be-a01f-f5b85ac30c77"));
        /// <summary>
        /// OpenApplicationWizard, CreateModule and OpenScreenTemplates have no parameter keys here.
        /// </summary>
        public readonly static ObjectKey OpenApplicationWizard = ObjectKey.NewKey(new Guid("443a23ef-44fb-41b7-8216-9b20803cf05c"));
        public readonly static ObjectKey CreateModule = ObjectKey.NewKey(new Guid("145aac22-8b89-447d-a367-e19771560b28"));
        public readonly static ObjectKey OpenScreenTemplates = ObjectKey.NewKey(new Guid("605233b0-af8a-414d-b1c8-b1f2f72a33b1"));
        public readonly static ObjectKey SelectObject = ObjectKey.NewKey(new Guid("ec34a3f5-1c55-4ded-ac29-e43ce6da9c81"));
        public readonly static ObjectKey SelectObject_ESpaceElement = ObjectKey.NewKey(new Guid("f612f90c-2f30-44c2-8163-8c3e34fa720b"));
        /// <summary>
        /// GetNewAppInfo outputs an AppTemplateKey and an AppKind. The TemplateKey attribute below
        /// is a separate key.
        /// </summary>
        public readonly static ObjectKey GetNewAppInfo = ObjectKey.NewKey(new Guid("591dd939-0784-45ac-b92e-731542338032"));
        public readonly static ObjectKey GetNewAppInfo_AppTemplateKey = ObjectKey.NewKey(new Guid("2d711a7f-d6ed-401c-9acd-fe63609040ee"));
        public readonly static ObjectKey GetNewAppInfo_AppKind = ObjectKey.NewKey(new Guid("91c14db9-1c23-48f2-a40a-44d4dfcf4f2f"));
        /// <summary>
        /// GetUserIndustry has three outputs, CompanyIndustry, ApplicationType and AppUseCase, each
        /// with its own key.
        /// </summary>
        public readonly static ObjectKey GetUserIndustry = ObjectKey.NewKey(new Guid("62277293-05e0-497f-a5c2-e01c61750693"));
        public readonly static ObjectKey GetUserIndustry_CompanyIndustry = ObjectKey.NewKey(new Guid("69452881-b275-4ec0-85e5-0109eaaeca17"));
        public readonly static ObjectKey GetUserIndustry_ApplicationType = ObjectKey.NewKey(new Guid("612f7fc9-f8b6-4dcf-a6cf-00b71de0e8f9"));
        public readonly static ObjectKey GetUserIndustry_AppUseCase = ObjectKey.NewKey(new Guid("09176c0b-c9b3-4b8b-a08f-5a787f31f646"));
        #endregion // System Objects
        
        /*ENTITIES*/
        public readonly static ObjectKey Tenant = ObjectKey.NewKey(new Guid("d7fdf61c-70b7-40f3-9d5e-dbbd2b2af68d"));
        /// <summary>
        /// User and UserMT are separate entity keys, each with its own attribute keys below, so
        /// User_ and UserMT_ fields never share a literal.
        /// </summary>
        public readonly static ObjectKey User = ObjectKey.NewKey(new Guid("24e7e7ee-ceb1-4598-9818-6eb1fd65167e"));
        /// <summary>
        /// None of the entity keys from Tenant to ReportSlowTimer is in any set at the bottom of
        /// the class.
        /// </summary>
        public readonly static ObjectKey UserMT = ObjectKey.NewKey(new Guid("64558397-35c5-4e1b-b94c-a637da0108cd"));
        /// <summary>
        /// ServiceCenter_Role and Role are distinct keys. Only ServiceCenter_Role has an
        /// External_Id attribute key in this class.
        /// </summary>
        public readonly static ObjectKey ServiceCenter_Role = ObjectKey.NewKey(new Guid("9eb24c96-fc78-4151-abb5-0c324a25c36b"));
        public readonly static ObjectKey UserEffectivePermission = ObjectKey.NewKey(new Guid("086edc6c-daf1-4cb6-bcbd-d5c6862ec0d8"));
        public readonly static ObjectKey EspaceTenant = ObjectKey.NewKey(new Guid("4eeea745-f3ab-47b9-91c8-734b25e88d9b"));
        /// <summary>
        /// The Activity and Process entity keys relate to the workflow actions above only by name.
        /// </summary>
        public readonly static ObjectKey Activity = ObjectKey.NewKey(new Guid("8f1ac832-44d5-449b-98a3-bcc9fffc2fe0"));
        public readonly static ObjectKey Process = ObjectKey.NewKey(new Guid("d7e2b2bd-66c3-46af-b79c-1323714ce3c0"));
        public readonly static ObjectKey SentEmail = ObjectKey.NewKey(new Guid("2c39edd3-3a77-4c6a-86fb-d807a5a96569"));
        public readonly static ObjectKey Role = ObjectKey.NewKey(new Guid("399a52ec-28f5-4c19-bc78-4fe27aebad98"));
        public readonly static ObjectKey Entity = ObjectKey.NewKey(new Guid("d339a185-a38e-436d-bef1-3c1aecdbb28d"));
        /// <summary>
        /// Group is a Parse key among Guid keys. It differs from ActivitySetGroup_GroupId and from
        /// Activity_GroupId.
        /// </summary>
        public readonly static ObjectKey Group = ObjectKey.Parse("jSOaA4TrZUy7A7GJgyUa9Q");
        public readonly static ObjectKey Espace = ObjectKey.NewKey(new Guid("5df34ef3-9e29-4205-9054-f4b537f72d49"));
        public readonly static ObjectKey Zone = ObjectKey.NewKey(new Guid("afc2e1ee-40cb-4b93-aac4-6edbdc292a91"));
        public readonly static ObjectKey ZoneServer = ObjectKey.NewKey(new Guid("8505caf3-f021-4fa3-b728-27ee99252b71"));
        /// <summary>
        /// RuntimeKind has an attribute key, RuntimeKind_Id, further down.
        /// </summary>
        public readonly static ObjectKey RuntimeKind = ObjectKey.NewKey(new Guid("34f41a77-b811-4cd3-8c45-b6a6181880e0"));
        /// <summary>
        /// TestCase and ReportSlowTimer are Parse keys that end the entity group.
        /// </summary>
        public readonly static ObjectKey TestCase = ObjectKey.Parse("c_KfwyDyNUmytbnMaa6ogA");
        public readonly static ObjectKey ReportSlowTimer = ObjectKey.Parse("oOQ8827ZeUWwawf9fZD9fw");


        /////////OLD LOGS
        public readonly static ObjectKey Old_Log_Screen_Previous = ObjectKey.NewKey(new Guid("F64C16A6-B260-43fc-8B85-4A7630504350"));
        public readonly static ObjectKey Old_Log_Web_Reference_Previous = ObjectKey.NewKey(new Guid("C9F13A80-B025-4278-AF2E-ABAA58147181"));
        public readonly static ObjectKey Old_Log_Mobile_Request_Detail_Previous = ObjectKey.Parse("5ifH4rZb3EyujeYb0cK7PA");
        /// <summary>
        /// Old_Log_Integration is listed in OldRemovedSystemLogTables, like most Old_Log_ keys.
        /// </summary>
        public readonly static ObjectKey Old_Log_Integration = ObjectKey.NewKey(new Guid("A856F89B-6065-4ad2-B611-4E43C5F178FC"));
        public readonly static ObjectKey Old_Log_Mobile_Request_Previous = ObjectKey.NewKey(new Guid("6879A33B-33C8-4dae-B509-BE8B397E1965"));
        public readonly static ObjectKey Old_Log_Extension_Previous = ObjectKey.NewKey(new Guid("C2F52FFC-6C2A-4182-AF81-930CD7E3759F"));
        /// <summary>
        /// Old_Log_Web_Service pairs with Old_Log_Web_Service_Previous further down, and both are
        /// in the set.
        /// </summary>
        public readonly static ObjectKey Old_Log_Web_Service = ObjectKey.NewKey(new Guid("972C19A4-9C60-4183-BBB3-6B9F320BC629"));

        /// <summary>
        /// These Old_Log_ entries mix Parse strings with Guid values. Membership in the set depends
        /// only on the resulting key.
        /// </summary>
        public readonly static ObjectKey Old_Log_General_Previous = ObjectKey.Parse("VVMKPjvpO067TlYxHb1o8g");
        public readonly static ObjectKey Old_Log_Integration_Previous = ObjectKey.Parse("d7d4ySpzlU-JWMjZ5sSYUg");
        public readonly static ObjectKey Old_Log_General = ObjectKey.Parse("zU-5llUNtUG4fg2tETVGFQ");
        public readonly static ObjectKey Old_Log_Integration_Detail_Previous = ObjectKey.Parse("LCvMdh710EaKn300BOKFFQ");
        public readonly static ObjectKey Old_Log_Sms_Previous = ObjectKey.NewKey(new Guid("4855B4EA-18C7-493d-8AE6-C954F4FA0FC6"));
        public readonly static ObjectKey Old_Log_Web_Reference = ObjectKey.NewKey(new Guid("25BDE847-92BF-4973-9AED-E1FEF300A6AF"));
        public readonly static ObjectKey Old_Log_Cyclic_Job_Previous = ObjectKey.NewKey(new Guid("D2A66F1B-88ED-450f-9E10-5970138634EC"));
        public readonly static ObjectKey Old_Log_Web_Service_Previous = ObjectKey.NewKey(new Guid("D3AEC280-3B35-4f8b-9754-FA8ADE04160B"));
        /// <summary>
        /// Old_Log_Sms is one of the two Old_Log_ keys outside OldRemovedSystemLogTables, so
        /// membership tests on that set are false for it.
        /// </summary>
        public readonly static ObjectKey Old_Log_Sms = ObjectKey.NewKey(new Guid("EFF796C5-DD27-424f-9AC1-3E3948311782"));
        public readonly static ObjectKey Old_Log_Mobile_Request = ObjectKey.Parse("SXffm1bvgEGIG4HXDTwThg");
        public readonly static ObjectKey Old_Log_Mobile_Request_Detail = ObjectKey.Parse("WLKVm08brE-OXV3ORhZTPw");
        public readonly static ObjectKey Old_Log_Cyclic_Job = ObjectKey.Parse("LSPJ_2_sqkOlhL5iDbf8tg");
        public readonly static ObjectKey Old_Log_Error = ObjectKey.NewKey(new Guid("3B68A1C3-CA24-45f7-BF55-B98504666C06"));
        /// <summary>
        /// Old_Log_Error_Previous uses Parse while Old_Log_Error uses a Guid. Both are set members.
        /// </summary>
        public readonly static ObjectKey Old_Log_Error_Previous = ObjectKey.Parse("l25WD7w6iEGePATTZbJ7Hw");
        public readonly static ObjectKey Old_Log_Screen = ObjectKey.NewKey(new Guid("584EDDE6-47AD-4b62-A1CD-D15F41AFFC07"));
        public readonly static ObjectKey Old_Log_Extension = ObjectKey.NewKey(new Guid("251115fd-c7df-4c72-b6ad-cca24d8a95a0"));
        public readonly static ObjectKey Old_Log_Integration_Detail = ObjectKey.NewKey(new Guid("20c3996b-40f4-4392-b3e2-d992f20dbded"));
        /// <summary>
        /// Each RequestEvent and ServiceAPI log key has a _Previous twin, and all of them are
        /// members of OldRemovedSystemLogTables.
        /// </summary>
        public readonly static ObjectKey Old_Log_RequestEvent = ObjectKey.NewKey(new Guid("d5ae0caa-16a0-4ae8-827c-9fb7f48c53a5"));
        public readonly static ObjectKey Old_Log_RequestEvent_Previous = ObjectKey.Parse("RlBmy4DMj0y_4B7_2aN_3A");
        public readonly static ObjectKey Old_Log_ServiceAPI_Detail = ObjectKey.NewKey(new Guid("5f544e65-06a1-47a6-be75-9f49a923795a"));
        public readonly static ObjectKey Old_Log_ServiceAPI = ObjectKey.NewKey(new Guid("c16a9b1f-bb49-450d-9d66-9701f9d2f56a"));
        public readonly static ObjectKey Old_Log_ServiceAPI_Detail_Previous = ObjectKey.Parse("aZPwKmtRBEK1VYw6ozVc8g");
        public readonly static ObjectKey Old_Log_ServiceAPI_Previous = ObjectKey.Parse("MFpx4C_T_0eMamL16eg_ew");

        ////////LOGS
        public readonly static ObjectKey Log_Mobile_Request_Detail = ObjectKey.NewKey(new Guid("CDF5D3E3-ADC6-4dcb-B038-2A8CB99C74FB"));
        /// <summary>
        /// Log_Sms and Log_Sms_Previous are declared but are not in PlatformLogTables, which holds
        /// every other Log_ key.
        /// </summary>
        public readonly static ObjectKey Log_Sms = ObjectKey.NewKey(new Guid("845D53DF-813E-4106-9EF4-6146A98D1BB9"));
        public readonly static ObjectKey Log_Screen = ObjectKey.NewKey(new Guid("170C1728-BDE7-437a-BBE6-02D7797B2B96"));
        public readonly static ObjectKey Log_Cyclic_Job = ObjectKey.NewKey(new Guid("0B654CEB-5A79-44fc-A56D-B24A18FF0DE5"));
        public readonly static ObjectKey Log_Extension = ObjectKey.NewKey(new Guid("6dfdd9a1-edb6-4a51-be9b-b40a43bd7b7b"));
        /// <summary>
        /// The Log_ keys are not in suffix order; only membership in PlatformLogTables matters, not
        /// the order of declaration.
        /// </summary>
        public readonly static ObjectKey Log_Error_Previous = ObjectKey.NewKey(new Guid("02B8D545-1DA3-4f3c-8CC3-811FCAC2AFE3"));
        public readonly static ObjectKey Log_Integration_Detail_Previous = ObjectKey.NewKey(new Guid("C27EAE09-45A8-45a8-9738-536351A249DF"));
        public readonly static ObjectKey Log_RequestEvent = ObjectKey.NewKey(new Guid("6297a895-933f-41bd-8c3d-d83b0a0be76c"));
        public readonly static ObjectKey Log_General_Previous = ObjectKey.NewKey(new Guid("4543A2CD-09EA-4219-9508-0F1F293F60A0"));
        public readonly static ObjectKey Log_ServiceAPI_Detail = ObjectKey.NewKey(new Guid("1387ba61-d444-4b42-8c35-a2b2d7cf1fc0"));
        public readonly static ObjectKey Log_Web_Reference = ObjectKey.NewKey(new Guid("F812044A-1AAA-478c-8F42-A7ED8A3B3F9C"));
        public readonly static ObjectKey Log_ServiceAPI_Detail_Previous = ObjectKey.NewKey(new Guid("66f99dda-8fed-4308-8be5-4595375b2fd7"));
        public readonly static ObjectKey Log_Mobile_Request_Previous = ObjectKey.NewKey(new Guid("86D7234B-DCA9-460f-88A1-63921C562F28"));
        public readonly static ObjectKey Log_Extension_Previous = ObjectKey.NewKey(new Guid("3caaca64-007d-4a18-8243-19903815ab89"));
        public readonly static ObjectKey Log_Mobile_Request = ObjectKey.NewKey(new Guid("12E00136-7DD7-4469-9FF6-344864EC8B02"));
        public readonly static ObjectKey Log_ServiceAPI = ObjectKey.NewKey(new Guid("9ec99cc6-615c-4bf0-9c96-0b89a1f5340a"));
        public readonly static ObjectKey Log_Web_Service_Previous = ObjectKey.NewKey(new Guid("E0C15FDC-B3F9-46d2-B702-EC73B4F4FCA2"));
        public readonly static ObjectKey Log_ServiceAPI_Previous = ObjectKey.NewKey(new Guid("a000eb78-fca3-483b-92a6-391846fc4c78"));
        public readonly static ObjectKey Log_Error = ObjectKey.NewKey(new Guid("77EED763-1C3E-4129-8CB5-5B05DB1B53EA"));
        public readonly static ObjectKey Log_Integration_Detail = ObjectKey.NewKey(new Guid("d673fd43-a894-4821-9f9d-8c0933f39639"));
        public readonly static ObjectKey Log_Web_Service = ObjectKey.NewKey(new Guid("CD97C3E3-DAB9-447a-95C3-D66F3E0690E8"));
        public readonly static ObjectKey Log_Mobile_Request_Detail_Previous = ObjectKey.NewKey(new Guid("C5E8DACB-4759-4502-9C30-DC87A6C851F4"));
        public readonly static ObjectKey Log_RequestEvent_Previous = ObjectKey.NewKey(new Guid("c0b41841-85cf-4f9b-bad6-1f8ccab8bb79"));
        public readonly static ObjectKey Log_Integration_Previous = ObjectKey.NewKey(new Guid("6c828c40-59f4-417c-a64e-51c121646789"));
        public readonly static ObjectKey Log_Screen_Previous = ObjectKey.NewKey(new Guid("3657bfe4-8d2f-48bf-a0d2-0664fe87fbaf"));
        /// <summary>
        /// Log_General is the only Log_ key built with Parse. In PlatformLogTables it counts the
        /// same as the Guid-built keys.
        /// </summary>
        public readonly static ObjectKey Log_General = ObjectKey.Parse("ffCf3kmR8U-YCYmTqgRzFA");
        public readonly static ObjectKey Log_Integration = ObjectKey.NewKey(new Guid("7c283c6d-ef01-484f-8858-22c659ed64e1"));
        /// <summary>
        /// Log_Sms_Previous is the second Log_ key outside PlatformLogTables.
        /// </summary>
        public readonly static ObjectKey Log_Sms_Previous = ObjectKey.NewKey(new Guid("5d1e17e8-8c4a-4b48-b31a-0436222fb86a"));
        public readonly static ObjectKey Log_Web_Reference_Previous = ObjectKey.NewKey(new Guid("FCD28344-5605-4aa4-9822-445D735134D2"));
        public readonly static ObjectKey Log_Cyclic_Job_Previous = ObjectKey.NewKey(new Guid("180951eb-b415-4085-9d3e-0ec76152781e"));

        //ATTRIBUTES
        public readonly static ObjectKey Tenant_Id = ObjectKey.NewKey(new Guid("fac68f61-5292-4a6f-9b22-165c8fd0226e"));
        /// <summary>
        /// UserMT_Id and Tenant_Id are attribute keys, separate from the Session_UserId and
        /// Site_TenantId variables above.
        /// </summary>
        public readonly static ObjectKey UserMT_Id = ObjectKey.NewKey(new Guid("0daf2f82-80a5-463b-8f91-6cacce3ee13e"));
        public readonly static ObjectKey UserMT_Is_Active = ObjectKey.NewKey(new Guid("5062e446-4e62-4700-8f0a-919e578cf278"));
        /// <summary>
        /// The value here goes through Base64.GuidFromBase64, unlike the neighbouring fields. The
        /// literal is kept exactly as written.
        /// </summary>
        public readonly static ObjectKey UserMT_MobilePhone = ObjectKey.NewKey(Base64.GuidFromBase64("7B27DF81-758C-4232-8DE0-BBB603DDCA9A"));
        public readonly static ObjectKey UserMT_External_Id = ObjectKey.NewKey(new Guid("e83df994-89d5-437c-ad8d-30386bb20e24"));
        /// <summary>
        /// UserMT_MobilePhone and UserMT_Email are the only fields built through
        /// Base64.GuidFromBase64. If that call rejects its text, the type initializer fails just as
        /// it does for a bad Guid literal.
        /// </summary>
        public readonly static ObjectKey UserMT_Email = ObjectKey.NewKey(Base64.GuidFromBase64("3429DDDE-818C-4e10-B3B7-ED39C8E58A60"));

        /// <summary>
        /// The User_ attributes mirror several UserMT_ ones, such as Id, MobilePhone, Email,
        /// External_Id and Is_Active, but with separate keys.
        /// </summary>
        public readonly static ObjectKey User_Id = ObjectKey.NewKey(new Guid("35c56fca-6dec-47c2-933f-4310a97c30ff"));
        public readonly static ObjectKey User_Name = ObjectKey.NewKey(new Guid("388b9f89-592c-42f4-b86f-d97eb1be462b"));
        public readonly static ObjectKey User_Username = ObjectKey.NewKey(new Guid("f8c7a554-b9fd-458c-a8d9-cbeebdcc3ef3"));
        /// <summary>
        /// User_Password identifies an attribute; no value is held here.
        /// </summary>
        public readonly static ObjectKey User_Password = ObjectKey.NewKey(new Guid("3699cf80-f012-4079-bd02-0a246b627afa"));
        public readonly static ObjectKey User_Email = ObjectKey.NewKey(new Guid("78d36b87-6f84-4deb-907b-75239c00afd4"));
        public readonly static ObjectKey User_MobilePhone = ObjectKey.NewKey(new Guid("656354d2-7c0f-444c-a1ba-e8ac7de57a9e"));
        public readonly static ObjectKey User_External_Id = ObjectKey.NewKey(new Guid("a2f4dbea-b59f-4080-9763-d64f979d14fc"));
        /// <summary>
        /// User_Creation_Date and User_Last_Login are date attributes with no UserMT_ counterparts
        /// in this class.
        /// </summary>
        public readonly static ObjectKey User_Creation_Date = ObjectKey.NewKey(new Guid("ab3937f5-bb65-4e5b-9168-2bc15256442d"));
        public readonly static ObjectKey User_Last_Login = ObjectKey.NewKey(new Guid("3cb216fc-5396-4569-851c-3f4e857fc22a"));
        public readonly static ObjectKey User_Is_Active = ObjectKey.NewKey(new Guid("b7266662-87d8-4f9b-98ea-7d522edb036c"));

        /// <summary>
        /// ServiceCenter_Role_External_Id is the only attribute key declared for
        /// ServiceCenter_Role.
        /// </summary>
        public readonly static ObjectKey ServiceCenter_Role_External_Id = ObjectKey.NewKey(new Guid("19720b35-7e12-4f36-9ce1-d838563b18bb"));
        /// <summary>
        /// This is an index key kept among the attributes. It is not an attribute value itself.
        /// </summary>
        public readonly static ObjectKey User_UsernameIndex = ObjectKey.NewKey(new Guid("8ae47a06-c0d2-4e5c-8a16-4aebd899456d"));
        /// <summary>
        /// Activity_Id and Process_Id are tied to the Activity and Process entity keys only by
        /// name.
        /// </summary>
        public readonly static ObjectKey Activity_Id = ObjectKey.NewKey(new Guid("6fc6e050-7c80-41e6-9ee5-f941578e1e7f"));
        public readonly static ObjectKey Process_Id = ObjectKey.NewKey(new Guid("3a29e2d4-f6c8-43c2-8e35-74553d3972c8"));
        /// <summary>
        /// The local key of the ProcessId output of a Launch Process action (the value its
        /// signature is built with); joined to the action's key it gives the output's key.
        /// </summary>
        public readonly static LocalKeyValue LaunchProcess_Id = (LocalKeyValue)317;
        /// <summary>
        /// Activity_GroupId is a Parse key, separate from ActivitySetGroup_GroupId, which is a
        /// parameter rather than an attribute.
        /// </summary>
        public readonly static ObjectKey Activity_GroupId = ObjectKey.Parse("q8MK9CQ0RkmWyR8tjYt__w");
        public readonly static ObjectKey RuntimeKind_Id = ObjectKey.NewKey(new Guid("aa167f78-c369-4a2c-9b44-3e4143a7e1b7"));
        /// <summary>
        /// Is_Locked and Locked_Date have no entity prefix, unlike most attribute keys here.
        /// </summary>
        public readonly static ObjectKey Is_Locked = ObjectKey.Parse("WTlCCu4uM0uqIMR2kkd11w");
        public readonly static ObjectKey Locked_Date = ObjectKey.NewKey(new Guid("5e022229-4506-48d3-b723-cad55d967526"));
        /// <summary>
        /// EspaceKind, ZoneId and ApplicationKind are also unprefixed. ApplicationKind differs from
        /// the GetApplicationKind_Kind output key.
        /// </summary>
        public readonly static ObjectKey EspaceKind = ObjectKey.NewKey(new Guid("1db4cf8e-72ca-43cd-a86c-44f107f87359"));
        public readonly static ObjectKey ZoneId = ObjectKey.NewKey(new Guid("853f9b23-52d8-4b08-93ba-930be40f3439"));
        public readonly static ObjectKey ApplicationKind = ObjectKey.NewKey(new Guid("2f5cf90a-446c-435e-9456-6ed00196ad41"));
        /// <summary>
        /// TemplateKey and PrimaryColor are Parse keys, and TemplateKey differs from
        /// GetNewAppInfo_AppTemplateKey.
        /// </summary>
        public readonly static ObjectKey TemplateKey = ObjectKey.Parse("s1x4Dd8K0kmsjjtOPP-AIQ");
        public readonly static ObjectKey PrimaryColor = ObjectKey.Parse("oLfRTKpnx0uyN0fn-y6RYw");

        /// <summary>
        /// The Entity_ keys name attributes of the Entity entity key. Entity_SS_Key,
        /// Entity_PrimaryKey_SS_Key and Entity_Multilingual_SS_Key are three distinct values.
        /// </summary>
        public readonly static ObjectKey Entity_LogicalDatabase = ObjectKey.NewKey(new Guid("d0b70d48-9b13-4fdc-8c1c-4d95e8b2ee9c"));
        public readonly static ObjectKey Entity_Label_Attribute = ObjectKey.NewKey(new Guid("47faccf7-ec95-4fd4-9a04-0c3369fc3978"));
        public readonly static ObjectKey Entity_PrimaryKey_SS_Key = ObjectKey.NewKey(new Guid("24f05b15-e66f-4297-aab8-04a7b8b046c9"));
        public readonly static ObjectKey Entity_Order_By_Attribute = ObjectKey.NewKey(new Guid("6eb8945d-18bc-4b75-9d39-e5762d6e799f"));
        public readonly static ObjectKey Entity_SS_Key = ObjectKey.NewKey(new Guid("cdb3be27-9c02-4353-8da8-3484f53f0f7d"));
        /// <summary>
        /// Entity_Multilingual, Entity_Multilingual_Table_Name and Entity_Multilingual_SS_Key are
        /// separate keys with no shared value.
        /// </summary>
        public readonly static ObjectKey Entity_Multilingual = ObjectKey.NewKey(new Guid("1aa09436-0d92-4deb-a6aa-8bb35e8d1003"));
        public readonly static ObjectKey Entity_Is_Active_Attribute = ObjectKey.NewKey(new Guid("553a50d8-2714-4dcf-9e59-4de565cb096c"));
        public readonly static ObjectKey Entity_Extension_Id = ObjectKey.NewKey(new Guid("d53b8f9f-a9df-4706-ba16-51be72d0efb2"));
        public readonly static ObjectKey Entity_Data_Kind = ObjectKey.NewKey(new Guid("0bf23fa8-eae8-4b5e-87ac-ce5ffae55f71"));
        public readonly static ObjectKey Entity_Multilingual_Table_Name = ObjectKey.NewKey(new Guid("6b1cdf1c-0e7d-4d62-ba3d-e8c591c58cc7"));
        public readonly static ObjectKey Entity_Multilingual_SS_Key = ObjectKey.NewKey(new Guid("05a4a358-5fb7-457b-90d1-117813873202"));
        /// <summary>
        /// Entity_Expose_Process_Events, Entity_Event_Table_Name and Entity_Base_View_Name are
        /// Parse keys, while the rest of the Entity_ group uses Guids.
        /// </summary>
        public readonly static ObjectKey Entity_Expose_Process_Events = ObjectKey.Parse("v9ck4ZNNeUKHo8Ni3aymMw");
        public readonly static ObjectKey Entity_Event_Table_Name = ObjectKey.Parse("C-n_LipLNkqvrJQzTKd1_w");
        public readonly static ObjectKey Entity_Base_View_Name = ObjectKey.Parse("RBwCHMFrV0iDQp0WmbK9yg");
        public readonly static ObjectKey Entity_Espace_Id = ObjectKey.NewKey(new Guid("9b17b102-d851-4000-9f7a-55f3aeebf4e4"));
        /// <summary>
        /// DbCatalog_Id and Espace_DbCatalogId are separate keys, the first tied by name to
        /// DbCatalog and the second to Espace.
        /// </summary>
        public readonly static ObjectKey DbCatalog = ObjectKey.NewKey(new Guid("04f8a90b-9f20-4f98-98ba-a453daa1571f"));
        public readonly static ObjectKey DbCatalog_Id = ObjectKey.NewKey(new Guid("922a7cb6-3dd7-48ff-8190-bc36425270a9"));
        public readonly static ObjectKey Espace_DbCatalogId = ObjectKey.NewKey(new Guid("7b904814-ab3d-4898-89aa-ed4476d9f8ca"));
        /// <summary>
        /// Kind and PropertyName each come with an _Id key, and Property has DisplayName and Group
        /// keys.
        /// </summary>
        public readonly static ObjectKey Kind = ObjectKey.NewKey(new Guid("4d751d6f-160e-4a75-8b92-d4117f8e110b"));
        public readonly static ObjectKey Kind_Id = ObjectKey.NewKey(new Guid("d518d3cd-b9aa-433e-9cc6-369eed994533"));
        public readonly static ObjectKey Kind_DisplayName = ObjectKey.NewKey(new Guid("a9078cac-1a94-4b8a-9ff7-824188c3bb83"));
        public readonly static ObjectKey PropertyName = ObjectKey.NewKey(new Guid("da4ac555-5aef-46e3-83a1-06d47b5660c7"));
        public readonly static ObjectKey PropertyName_Id = ObjectKey.NewKey(new Guid("ca30a43f-b070-4570-8866-3d906aacd2cc"));
        public readonly static ObjectKey Property = ObjectKey.NewKey(new Guid("5e240218-3a3d-44fa-8a51-b3eefd72a0c2"));
        public readonly static ObjectKey Property_DisplayName = ObjectKey.NewKey(new Guid("a421f0d3-404b-4ee5-9f63-806d5238e774"));
        public readonly static ObjectKey Property_Group = ObjectKey.NewKey(new Guid("cd5ea8ab-cb8f-4406-8010-903d76da3db4"));

        /// <summary>
        /// The helper entities and attributes from here on serve the function keys above, such as
        /// ScopeTreeNode for GetScopeTreeNode. The tie between them exists only by name.
        /// </summary>
        public readonly static ObjectKey ScopeTreeNode = ObjectKey.NewKey(new Guid("38cc2a4a-d482-4e91-863d-5202ef066f97"));
        /// <summary>
        /// ESpaceReference here is the entity key. GetESpaceReference_ESpaceReference and
        /// IsESpaceReferenceChecked_ESpaceReference are parameter keys with other values.
        /// </summary>
        public readonly static ObjectKey ESpaceReference = ObjectKey.NewKey(new Guid("943f095c-1c26-44c8-b01a-1003ac2bea9b"));
        public readonly static ObjectKey InteractionType = ObjectKey.NewKey(new Guid("d3890454-31ce-4a3b-9554-c815fb6f9dd4"));
        public readonly static ObjectKey InteractionType_Id = ObjectKey.NewKey(new Guid("102d1002-8aa0-4a9d-9072-b8ff89080e27"));
        /// <summary>
        /// ServerOperation, ServerOperationType, ServerOperationState and ServerOperationInnerState
        /// each pair with an _Id key.
        /// </summary>
        public readonly static ObjectKey ServerOperation = ObjectKey.NewKey(new Guid("880df7dc-2d96-4cdf-890f-c28157d4c349"));
        public readonly static ObjectKey ServerOperation_Id = ObjectKey.NewKey(new Guid("2f90ce06-3bea-49ec-ac85-110c7382febe"));
        public readonly static ObjectKey ServerOperationType = ObjectKey.NewKey(new Guid("a988de59-773e-462d-81bb-7cb459256800"));
        public readonly static ObjectKey ServerOperationType_Id = ObjectKey.NewKey(new Guid("2d4d6944-a7a6-4e30-bbad-717a19277129"));
        public readonly static ObjectKey ServerOperationState = ObjectKey.NewKey(new Guid("93b147df-bd4d-4346-8f1e-4b138d6d6ee2"));
        public readonly static ObjectKey ServerOperationState_Id = ObjectKey.NewKey(new Guid("10460946-3dc1-4eff-808d-f05c4bec563e"));
        public readonly static ObjectKey ServerOperationInnerState = ObjectKey.NewKey(new Guid("5dd1b7ae-bdfd-4e8d-b16a-4251dd0748db"));
        public readonly static ObjectKey ServerOperationInnerState_Id = ObjectKey.NewKey(new Guid("f29f0dfd-feaa-43b4-801b-3f4ef3ce1b57"));
        /// <summary>
        /// ESpaceElement has Id and Kind keys. ESpaceElement_Kind is separate from the Kind entity
        /// and from Kind_Id.
        /// </summary>
        public readonly static ObjectKey ESpaceElement = ObjectKey.NewKey(new Guid("1a2f7abe-d653-40f1-90b4-a8a0b4cfa7b3"));
        public readonly static ObjectKey ESpaceElement_Id = ObjectKey.NewKey(new Guid("26f2eb68-13f8-4365-9bdf-348f7e0f6d57"));
        public readonly static ObjectKey ESpaceElement_Kind = ObjectKey.NewKey(new Guid("8eae2db8-a523-4aa0-9251-3fa7c3495f08"));
        /// <summary>
        /// HtmlElement has Id and TagName keys, distinct from the TagName inputs of the HTML
        /// functions above.
        /// </summary>
        public readonly static ObjectKey HtmlElement = ObjectKey.NewKey(new Guid("c7eb1cf2-8c7c-4d8a-ad15-2b3dd76c4add"));
        public readonly static ObjectKey HtmlElement_Id = ObjectKey.NewKey(new Guid("57e37aae-b435-4c68-8259-bbec8ecab498"));
        public readonly static ObjectKey HtmlElement_TagName = ObjectKey.NewKey(new Guid("a0ba5649-0edf-474a-a6af-260b48689eb0"));
        /// <summary>
        /// AutomationElement and WorkspaceElement each have only an Id key in this class.
        /// </summary>
        public readonly static ObjectKey AutomationElement = ObjectKey.NewKey(new Guid("ab65e409-c1b8-4bb6-a17a-3de8bbeb56bb"));
        public readonly static ObjectKey AutomationElement_Id = ObjectKey.NewKey(new Guid("a48d7a9b-1516-4a67-9eeb-f3c86647f673"));
        /// <summary>
        /// InteractionItem_Type is separate from the InteractionType entity key.
        /// </summary>
        public readonly static ObjectKey InteractionItem = ObjectKey.NewKey(new Guid("e1b61ffd-2309-404a-8da0-3b8250087550"));
        public readonly static ObjectKey InteractionItem_Type = ObjectKey.NewKey(new Guid("9b4dc2bd-ed4b-4e5a-b204-62f4fb102a14"));
        /// <summary>
        /// Message_Type and MessageType_Id are separate keys, and Message carries Type, Title and
        /// Detail.
        /// </summary>
        public readonly static ObjectKey MessageType = ObjectKey.NewKey(new Guid("7b1e88f2-49da-4cd3-805f-1a7f14931cf1"));
        public readonly static ObjectKey MessageType_Id = ObjectKey.NewKey(new Guid("5720cbaf-21dd-4ff1-8299-e2c525e665c7"));
        public readonly static ObjectKey Message = ObjectKey.NewKey(new Guid("ecd81309-372b-4658-94a0-33b72976ce83"));
        public readonly static ObjectKey Message_Type = ObjectKey.NewKey(new Guid("faa0a7a4-1920-4f56-aa9a-3603f85f8677"));
        public readonly static ObjectKey Message_Title = ObjectKey.NewKey(new Guid("c87aad03-a55c-472b-bb3e-57bc91975f73"));
        public readonly static ObjectKey Message_Detail = ObjectKey.NewKey(new Guid("c0670945-b0fa-4990-8995-88dd77ae4a9e"));
        /// <summary>
        /// FindResult's Location, SelectionStart and SelectionLength sit beside Element and
        /// Property. GetFindResults_FindResults relates to them only by name.
        /// </summary>
        public readonly static ObjectKey FindResult = ObjectKey.NewKey(new Guid("0deb2855-79b5-44d5-a466-74053f12970f"));
        public readonly static ObjectKey FindResult_Element = ObjectKey.NewKey(new Guid("18d99a4e-52ed-4bd7-9eb1-ae70befde2d3"));
        public readonly static ObjectKey FindResult_Property = ObjectKey.NewKey(new Guid("ff756386-23b2-4f67-87ce-838047ae5f87"));
        public readonly static ObjectKey FindResult_Location = ObjectKey.NewKey(new Guid("8edd8a8e-b7e8-4645-ba3a-9d2e8394fc00"));
        public readonly static ObjectKey FindResult_SelectionStart = ObjectKey.NewKey(new Guid("c605e8f2-0472-4b0f-b0c8-6d16e7415ce7"));
        public readonly static ObjectKey FindResult_SelectionLength = ObjectKey.NewKey(new Guid("130a775e-5db2-42bd-89a0-51d481c8fe27"));
        public readonly static ObjectKey WorkspaceElement = ObjectKey.NewKey(new Guid("16b3935f-59c5-4bcb-add4-7c0af339e177"));
        public readonly static ObjectKey WorkspaceElement_Id = ObjectKey.NewKey(new Guid("cabb9579-b5e8-45dd-8c88-203e0d3df050"));
        /// <summary>
        /// The tutorial and UI keys from here to RichWidgetsGetOrderByFunction are in none of the
        /// sets below.
        /// </summary>
        public readonly static ObjectKey FirstTutorial = ObjectKey.NewKey(new Guid("afa2e973-3683-44d9-8cc8-13ec5ab6b0e6"));
        /// <summary>
        /// The three FirstTutorial keys are distinct values, so a check for one variant does not
        /// match the others.
        /// </summary>
        public readonly static ObjectKey FirstTutorialNewRuntime = ObjectKey.NewKey(new Guid("1559c56a-8f9f-4e7f-8a87-6b72952a85af"));
        public readonly static ObjectKey FirstTutorialNewRuntimeShort = ObjectKey.NewKey(new Guid("dd9c57f3-56e3-426f-85da-4be4fb57f473"));
        public readonly static ObjectKey ExternalWebPortalTutorial = ObjectKey.NewKey(new Guid("c81be161-4592-439e-9a80-0c01aa338984"));
        public readonly static ObjectKey FirstTutorialEspaceAndAppKey = ObjectKey.NewKey(new Guid("20af73ee-db0b-4014-96cd-1e6907fcbe65"));
        /// <summary>
        /// CommunityTutorial and the Key_ fields are built with Parse.
        /// </summary>
        public readonly static ObjectKey CommunityTutorial = ObjectKey.Parse("n13UMlNCOE20y_LaZsAbFQ");
        public readonly static ObjectKey Key_New = ObjectKey.Parse("IZ6amjIASUm-5svWaPU0_g");
        public readonly static ObjectKey Key_Checkout = ObjectKey.Parse("lrER_V4OC0aIF6LFmjXWVQ");
        public readonly static ObjectKey Key_InstallApplication = ObjectKey.Parse("oFXQS06jykaLu6cwGkH2IA");
        /// <summary>
        /// AddESpaceButton and Key_AnonymousTypesRootESpace are plain keys with no parameters.
        /// </summary>
        public readonly static ObjectKey AddESpaceButton = ObjectKey.Parse("zcpS-yG_YkShQ5EwQjzkZQ");
        public readonly static ObjectKey Key_AnonymousTypesRootESpace = ObjectKey.Parse("PfKut5YakU2pmk8cPGiqFg");
        /// <summary>
        /// RichWidgetsEspaceKey and RichWidgetsGetOrderByFunction are separate keys, linked only by
        /// name.
        /// </summary>
        public readonly static ObjectKey RichWidgetsEspaceKey = ObjectKey.Parse("UXb5Z3i_KUO-_CFh3lIyWQ");
        public readonly static ObjectKey RichWidgetsGetOrderByFunction = ObjectKey.Parse("zOJZnbxHnEKcCkA4fFS3tA");

        /// <summary>
        /// The eight attachment keys are all gathered in SystemStructureObjectKeys.
        /// </summary>
        public readonly static ObjectKey Attachment = ObjectKey.Parse("yPiouph_SkmYzajyHodwJg");
        /// <summary>
        /// AttachmentList and the Anonymous variants are distinct from Attachment, so each needs
        /// its own entry in SystemStructureObjectKeys.
        /// </summary>
        public readonly static ObjectKey AttachmentList = ObjectKey.Parse("2L6CtIcbZ02Bt9GnHkne8w");
        public readonly static ObjectKey AttachmentFileName = ObjectKey.Parse("0k-oQ6BFOEKIOF0nY160Dg");
        public readonly static ObjectKey AttachmentFileContent = ObjectKey.Parse("Velyhs4-KEG0sgRDhPyKAQ");
        public readonly static ObjectKey AttachmentMimeType = ObjectKey.Parse("mlojBWdJ9U-UB7tIFGl-NQ");
        /// <summary>
        /// AttachmentAnonymous, its attribute and its list form a second group next to the named
        /// attachment keys.
        /// </summary>
        public readonly static ObjectKey AttachmentAnonymous = ObjectKey.Parse("gfjUMZi5dkOShlkm0bv-fA");
        public readonly static ObjectKey AttachmentAnonymousAttribute = ObjectKey.Parse("KYzyumPzhU-XzvTKfaSABA");
        public readonly static ObjectKey AttachmentAnonymousList = ObjectKey.Parse("DALskHpAn0yRTTsXwCjWAQ");

        /// <summary>
        /// This set must stay below every field it names. Static initializers run in text order, so
        /// a field declared later would still hold its default value when the set is built. A
        /// HashSet drops duplicate entries silently, so adding a key twice does not raise an error.
        /// </summary>
        public readonly static HashSet<ObjectKey> BuiltinActions = new HashSet<ObjectKey>() {	//HashSet with all builtin actions in the RunTime ( C# )
																AbortTransaction, ActivityClose, ActivityGetUrl,
																ActivityOpen, ActivityReset, ActivitySetGroup, ActivitySchedule,
																ActivityStart, ActivitySkip, LogMessage, ClientCertificateGetDetails,
																ClientCertificateValue, CommitTransaction, EspaceInvalidateCache,
																GenerateGuid, InboundSmsGetDetails, 
																IntegratedSecurityCheckRole, IntegratedSecurityGetDetails,
																ListAppend, ListDuplicate, ListDistinct, ListInsert, ListRemove, ListClear, 
																ListAppendAll, ListFilter, ListAll, ListAny, ListSort, ListIndexOf, Login, 
																LoginPassword, Logout, Deprecated_NotifyWidget, Deprecated_NotifyGetMessage, Deprecated_Notify,
																ProcessTerminate, SetCurrentLocale,
																TenantCreate, TenantDeploy, TenantInvalidateCache,
																TenantSwitch,
																ClientSide_ListAppend, ClientSide_ListAppendAll, ClientSide_ListClear, ClientSide_ListDuplicate, ClientSide_ListDistinct, 
																ClientSide_ListInsert, ClientSide_ListRemove, ClientSide_ListFilter, ClientSide_ListSort, ClientSide_ListAll, 
																ClientSide_ListAny, ClientSide_ListIndexOf, ClientSide_RequireScript, ClientSide_LogMessage,
																ClientSide_SetCurrentLocale, ClientSide_SetCurrentLocale_Locale
		};

		/*Actions that are runtime list operations server-side*/
		public readonly static HashSet<ObjectKey> ListOperationServerActions = new HashSet<ObjectKey>() {
																					ListAll, ListAny, ListAppend, ListAppendAll, ListClear,
																					ListDuplicate, ListFilter, ListIndexOf, ListInsert,
																					ListRemove,	ListSort
		};

		/*Actions that are runtime list operations client-side*/
		public readonly static HashSet<ObjectKey> ListOperationClientActions = new HashSet<ObjectKey>() {
																					ClientSide_ListAll, ClientSide_ListAny, ClientSide_ListAppend, ClientSide_ListAppendAll, ClientSide_ListClear,
																					ClientSide_ListDuplicate, ClientSide_ListFilter, ClientSide_ListIndexOf, ClientSide_ListInsert,
																					ClientSide_ListRemove, ClientSide_ListSort
		};

		/// <summary>
		/// These are the initial objects listed as non-reference: the two role keys plus the
		/// session and site variables. Lookups are by key equality only.
		/// </summary>
		public readonly static HashSet<ObjectKey> NonReferenceInitialObjects = new HashSet<ObjectKey>() {
																				Anonymous, Registered,
																				Session_ExceptionMessage, Session_MobilePhone, Session_TerminalType, 
																				Session_UserId, Session_Username,
																				Site_TenantId, Site_TenantName
		};
		/// <summary>
		/// This set holds LocalKeyValue entries cast from integers, seven consecutive values from
		/// 363 to 369. It is a different set type from the ObjectKey sets.
		/// </summary>
		public readonly static HashSet<LocalKeyValue> FixedLocalKeys = new HashSet<LocalKeyValue>() {
			(LocalKeyValue)363, (LocalKeyValue)364,
			(LocalKeyValue)365, (LocalKeyValue)366,
			(LocalKeyValue)367, (LocalKeyValue)368, (LocalKeyValue)369
																		};

		/// <summary>
		/// This set lists the built-in actions marked as unavailable in the new runtime. All four
		/// members are also in BuiltinActions.
		/// </summary>
		public readonly static HashSet<ObjectKey> ObjectsNonAvailableInNewRuntime = new HashSet<ObjectKey>() {
																				InboundSmsGetDetails, Deprecated_Notify, Deprecated_NotifyGetMessage, Deprecated_NotifyWidget
		};


		/// <summary>
		/// List of special system tables that are used in platformLog, that shouldn't be exported to pages
		/// </summary>
		public readonly static HashSet<ObjectKey> PlatformLogTables = new HashSet<ObjectKey>() {
			Log_Screen_Previous, Log_Web_Reference_Previous, Log_Mobile_Request_Detail_Previous, Log_Integration, Log_Mobile_Request_Previous,
			Log_Extension_Previous, Log_Web_Service, Log_General_Previous, Log_Integration_Previous, Log_General,
			Log_Integration_Detail_Previous, Log_Web_Reference, Log_Cyclic_Job_Previous, Log_Web_Service_Previous, Log_Mobile_Request,
			Log_Mobile_Request_Detail, Log_Cyclic_Job, Log_Error, Log_Error_Previous, Log_Screen, Log_Extension,
			Log_Integration_Detail, Log_RequestEvent, Log_RequestEvent_Previous, Log_ServiceAPI_Detail, Log_ServiceAPI,
			Log_ServiceAPI_Detail_Previous, Log_ServiceAPI_Previous
		};

		/// <summary>
		/// This set mirrors PlatformLogTables one for one, using the Old_Log_ keys. Both sets hold
		/// 28 entries, so a log name added to one family usually needs its twin added to the other.
		/// </summary>
		public readonly static HashSet<ObjectKey> OldRemovedSystemLogTables = new HashSet<ObjectKey>() {
			Old_Log_Screen_Previous, Old_Log_Web_Reference_Previous, Old_Log_Mobile_Request_Detail_Previous, Old_Log_Integration, Old_Log_Mobile_Request_Previous,
			Old_Log_Extension_Previous, Old_Log_Web_Service, Old_Log_General_Previous, Old_Log_Integration_Previous, Old_Log_General,
			Old_Log_Integration_Detail_Previous, Old_Log_Web_Reference, Old_Log_Cyclic_Job_Previous, Old_Log_Web_Service_Previous, Old_Log_Mobile_Request,
			Old_Log_Mobile_Request_Detail, Old_Log_Cyclic_Job, Old_Log_Error, Old_Log_Error_Previous, Old_Log_Screen, Old_Log_Extension,
			Old_Log_Integration_Detail, Old_Log_RequestEvent, Old_Log_RequestEvent_Previous, Old_Log_ServiceAPI_Detail, Old_Log_ServiceAPI,
			Old_Log_ServiceAPI_Detail_Previous, Old_Log_ServiceAPI_Previous
		};
		
		/// <summary>
		/// These are the attachment structure, list and attribute keys. The set order does not
		/// matter, because a HashSet has no order.
		/// </summary>
		public readonly static HashSet<ObjectKey> SystemStructureObjectKeys = new HashSet<ObjectKey>() {
			Attachment, AttachmentList, AttachmentAnonymous, AttachmentAnonymousAttribute, AttachmentAnonymousList, AttachmentFileName, 
			AttachmentFileContent, AttachmentMimeType
		};
	}
}
