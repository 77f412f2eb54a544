using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model {
	public static partial class ModelFrameworkConstants {
		public static class LinkLabels {
			public const string True = "True";
			public const string False = "False";
			public const string Cycle = "Cycle";
			public const string Otherwise = "Otherwise";
		}

		public static class MenuGroups {
			public const string Advanced = "Advanced";
			public const string Add = "Add";
		}

		public static class Names {

			/// <summary>
			/// Leading space is part of the suffix, so callers append it directly without adding a
			/// separator.
			/// </summary>
			public const string AnonymousStructureSuffix = " Record";

			// Role Exceptions
			public const string RoleException_prefix = "Not ";

			// Role Actions
			public const string RoleActions_RevokeRole_prefix = "Revoke";
			/// <summary>
			/// Revoke, Grant and Check share the same suffix; each prefix alone tells these role
			/// actions apart.
			/// </summary>
			public const string RoleActions_RevokeRole_suffix = "Role";

			public const string RoleActions_GrantRole_prefix = "Grant";
			public const string RoleActions_GrantRole_suffix = "Role";

			public const string RoleActions_CheckRole_prefix = "Check";
			public const string RoleActions_CheckRole_suffix = "Role";

			// Timer Actions
			public const string TimerActions_WakeTimer_prefix = "Wake";

			// Entity Actions
			public const string EntityActions_CreateEntity_prefix = "Create";
			/// <summary>
			/// CreateOrUpdate starts with Create, so any match by prefix must try the longer
			/// prefixes before the shorter ones.
			/// </summary>
			public const string EntityActions_CreateOrUpdateEntity_prefix = "CreateOrUpdate";
			public const string EntityActions_CreateOrUpdateAllEntity_prefix = "CreateOrUpdateSome";
			public const string EntityActions_UpdateEntity_prefix = "Update";
			public const string EntityActions_GetEntity_prefix = "Get";
			/// <summary>
			/// Shares its prefix with GetEntity, so the suffix alone tells the two generated names
			/// apart.
			/// </summary>
			public const string EntityActions_GetEntityForUpdate_prefix = "Get";
			public const string EntityActions_GetEntityForUpdate_suffix = "ForUpdate";
			public const string EntityActions_DeleteEntity_prefix = "Delete";
			public const string EntityActions_DeleteAllEntity_prefix = "DeleteAll";

			// Process Actions
			public const string ProcessActions_LaunchProcess_prefix = "Launch";

			// Activity Element Actions
			public const string ActivityElementActions_StartActivity_prefix = "Start ";
			public const string ActivityElementActions_CloseActivity_prefix = "Close ";

			// List Types
			public const string ListType_suffix = " List";

			// EntityId type has to be different that LongInteger. Otherwise it can lead to a compiler fatal error when using generic types.
			public const string EntityIdentifierType_suffix = " Identifier";

			// Generic Types
			public const string GenericTypes_GenericType_prefix = "Generic Type (";
			/// <summary>
			/// Every generic type name is its prefix, the type name, then this closing parenthesis.
			/// </summary>
			public const string GenericTypes_GenericType_suffix = ")";

			public const string GenericTypes_RecordGenericType_prefix = "Generic Record (";
			public const string GenericTypes_RecordGenericType_suffix = ")";

			public const string GenericTypes_RecordListGenericType_prefix = "Generic Record List (";
			public const string GenericTypes_RecordListGenericType_suffix = ")";

			public const string GenericTypes_LongIntegerEntityIdentifierGenericType_prefix = "Long Integer Identifier (";
			public const string GenericTypes_LongIntegerEntityIdentifierGenericType_suffix = ")";

			/// <summary>
			/// Unlike the other generic type prefixes, this one starts in lower case.
			/// </summary>
			public const string GenericTypes_EntityIdentifierGenericType_prefix = "integer Identifier (";
			public const string GenericTypes_EntityIdentifierGenericType_suffix = ")";

			public const string GenericTypes_TextEntityIdentifierGenericType_prefix = "Text Identifier (";
			public const string GenericTypes_TextEntityIdentifierGenericType_suffix = ")";
		}

		public static class Naming {
			public const string EntityIdentifierVariableSuffix = "Id";
			public const string ActivityEntityIdentifierVariablePreffix = "Activity";
		}

		public static class NodePositions {
			/// <summary>
			/// Start and end nodes share the same X, so a new flow's start and end line up in one
			/// vertical column; only Y differs.
			/// </summary>
			public const int StartPositionX = 3196;
			public const int StartPositionY = 800;
			public const int NodeDisplacement = 2660;
			public const int EndPositionX = 3196;
			/// <summary>
			/// The vertical gap 5120 - 800 = 4320 is wider than on screen flows, where 2960 - 800 =
			/// 2160.
			/// </summary>
			public const int EndPositionY = 5120;

			public const int ScreenFlowStartPositionX = 3196;
			public const int ScreenFlowStartPositionY = 800;
			public const int ScreenFlowEndPositionX = 3196;
			public const int ScreenFlowEndPositionY = 2960;

			/// <summary>
			/// Only the screen flow gap of 2160 is an exact multiple of this interval (9 × 228 =
			/// 2052 falls short, 2160 / 228 is not whole), so neither gap is grid-aligned; check
			/// both if nodes must snap.
			/// </summary>
			public const int GridInterval = 228;
		}

		/// <summary>
		/// The runtime properties of a screen data source with a fetch status (aggregates and data
		/// actions): its fetch-status outputs, read only.
		/// </summary>
		public static class RuntimeProperties {
			internal static readonly IEnumerable<global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor> ViewDataSourceRuntimeProperties = new[] {
				new global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor(RuntimePropertyNames.IsDataFetched, true, global::BridaNia.RuntimeCommon.TypeKind.Boolean),
				new global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor(RuntimePropertyNames.HasFetchError, true, global::BridaNia.RuntimeCommon.TypeKind.Boolean),
			};
		}

		/// <summary>
		/// The runtime properties of every list (ListType's runtime properties); the type of Current
		/// is the list's element type, set where the entries are made.
		/// </summary>
		internal static readonly IEnumerable<global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor> ListsCommonRuntimeProperties = new[] {
			new global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor(RuntimePropertyNames.Current, false, global::BridaNia.RuntimeCommon.TypeKind.Record),
			new global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor(RuntimePropertyNames.CurrentRowNumber, true, global::BridaNia.RuntimeCommon.TypeKind.Integer),
			new global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor(RuntimePropertyNames.Length, true, global::BridaNia.RuntimeCommon.TypeKind.Integer),
			new global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor(RuntimePropertyNames.Empty, true, global::BridaNia.RuntimeCommon.TypeKind.Boolean),
		};

		/// <summary>
		/// The list runtime properties that only the older runtime has (ListType's EOF and BOF).
		/// </summary>
		internal static readonly IEnumerable<global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor> ListsResponsiveRuntimeProperties = new[] {
			new global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor(RuntimePropertyNames.EOF, true, global::BridaNia.RuntimeCommon.TypeKind.Boolean),
			new global::ServiceStudio.Scope.ConstantRuntimePropertyDescriptor(RuntimePropertyNames.BOF, true, global::BridaNia.RuntimeCommon.TypeKind.Boolean),
		}; // chosen: the tree holds no split of the list runtime properties between the runtimes

		private static HashSet<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> expressionsThatHaveDependedRuntimeProperties;

		/// <summary>
		/// The source record and source record list expressions of the widgets whose runtime
		/// properties (Record, List.Current) take their type from that expression.
		/// </summary>
		public static ICollection<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> ExpressionsThatHaveDependedRuntimeProperties =>
			expressionsThatHaveDependedRuntimeProperties ??= new HashSet<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> {
				WebWidgets.ListRecords.SourceRecordListPropertyDescriptor,
				WebWidgets.TableRecords.SourceRecordListPropertyDescriptor,
				WebWidgets.EditRecord.SourceRecordPropertyDescriptor,
				WebWidgets.ShowRecord.SourceRecordPropertyDescriptor,
				SMSWidgets.ListRecords.SourceRecordListPropertyDescriptor,
				SMSWidgets.ShowRecord.SourceRecordPropertyDescriptor,
			};

		public static class NodeSizes {
			/// <summary>
			/// Width and height, in model units, of a flow node at its default size; flow arrange
			/// lays nodes out on cells of a quarter of it.
			/// </summary>
			public static readonly global::BridaNia.RuntimeCommon.Pair<int, int> DefaultNodeSize = global::BridaNia.RuntimeCommon.Pair.Create(1024, 1024); // chosen: the tree holds no value for this
		}

		public static class ScopeTreeFolders {
			/// <summary>
			/// The names of the scope tree's top folders, as the scope entries spell them; a screen
			/// may not take one of them as its name.
			/// </summary>
			public static readonly IEnumerable<string> AllScopeTreeFolders = new[] { "Locals", "Preparation", "Screen Data", "Widgets", "User Functions", "User Script Functions" }; // chosen: the tree holds no list of these
		}

		public static class JavaScriptSpecificTextToFindDuringVerify {
			/// <summary>
			/// The platform's internal jQuery and its internal JavaScript namespace, which user
			/// JavaScript should not use. The jQuery text starts with the namespace text, so it is
			/// searched first and its positions are skipped by the namespace search.
			/// </summary>
			public static readonly global::ServiceStudio.Verify.FindSpecificTextInJavascriptDuringVerify BridaNiaJQuery =
				new global::ServiceStudio.Verify.FindSpecificTextInJavascriptDuringVerify(global::BridaNiaJavascript.BridaNiaInternalJQuery, global::ServiceStudio.Verify.VerifyMessageId.BridaNiaJQueryUsage);
			public static readonly global::ServiceStudio.Verify.FindSpecificTextInJavascriptDuringVerify BridaNiaJavascript =
				new global::ServiceStudio.Verify.FindSpecificTextInJavascriptDuringVerify(global::BridaNiaJavascript.BridaNiaInternalJavascriptNamespaceUsage, global::ServiceStudio.Verify.VerifyMessageId.BridaNiaJavascriptNamespaceUsage);
		}

		/// <summary>
		/// Applied in order to the JavaScript of a system module that is copied into a user module:
		/// the copy gets its own jQuery version (ESpace.TransformSystemESpaceIntoUserESpace), so the
		/// platform's internal jQuery becomes the module's jQuery.
		/// </summary>
		public static readonly IEnumerable<global::BridaNia.RuntimeCommon.Pair<global::System.Text.RegularExpressions.Regex, string>> TransformSystemJavaScriptIntoUserJavaScript = new[] {
			global::BridaNia.RuntimeCommon.Pair.Create(new global::System.Text.RegularExpressions.Regex(global::System.Text.RegularExpressions.Regex.Escape(global::BridaNiaJavascript.BridaNiaInternalJQuery)), "$$"),
		}; // chosen: the tree holds no value for this

		/// <summary>
		/// The system exceptions in the order they are created and listed.
		/// </summary>
		public static readonly IList<ObjectKey> SystemExceptionsOrder = new[] {
			FixedKeys.AllExceptions, FixedKeys.UserException, FixedKeys.DatabaseException, FixedKeys.SecurityException,
			FixedKeys.InvalidLoginException, FixedKeys.NotRegisteredException, FixedKeys.CommunicationException,
			FixedKeys.AbortActivityChangeException
		};

		/// <summary>
		/// The parent of each system exception in the tree: All Exceptions, the catch-all, is the root
		/// (null parent) and holds every other one.
		/// </summary>
		public static readonly IDictionary<ObjectKey, ObjectKey> SystemExceptionsParents =
			SystemExceptionsOrder.ToDictionary(key => key, key => key == FixedKeys.AllExceptions ? null : FixedKeys.AllExceptions);

		public static class ESpaceTreeTabsConstants {
			public const string All = "All";
			public const string Logic = "Logic";
			public const string Interface = "Interface";
		}

		public static class ESpaceTreeFoldersConstants {
			public const string Themes = "Themes";
			public const string Records = "Records";
		}

		public static class ESpaceTreeFolders {
			/// <summary>
			/// Captions of the tree folders (as GetESpaceTreeFolderForObject gives them) whose
			/// elements the user may group in model folders.
			/// </summary>
			public static readonly ISet<string> TreeFoldersThatCanHaveSubFolders = new HashSet<string> { // chosen: the tree holds no value for this
				"Server Actions", "Client Actions", "Service Actions", "Entities", "Structures"
			};

			/// <summary>
			/// The tree folder shown under the given caption ("UI Flows", "Entities / Structures",
			/// "Built-in Script Actions"): its words joined, with "/" as "_"; Undefined for any other
			/// name, such as a user folder.
			/// </summary>
			public static global::BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder GetESpaceTreeFolder(string caption) {
				string memberName = (caption ?? string.Empty).Replace(" ", string.Empty).Replace("-", string.Empty).Replace("/", "_");
				return global::System.Enum.TryParse(memberName, true, out global::BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder folder)
					? folder
					: global::BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder.Undefined;
			}
		}

		public static class ESpaceTreeTabs {
			/// <summary>
			/// The tree tab of the given name ("Logic", "Interface", "Data", ...); All for any other
			/// name.
			/// </summary>
			public static global::BridaNia.Model.Implementation.Enumerations.ESpaceTreeTab GetESpaceTreeTab(string name) {
				return global::System.Enum.TryParse((name ?? string.Empty).Replace(" ", string.Empty), true, out global::BridaNia.Model.Implementation.Enumerations.ESpaceTreeTab tab)
					? tab
					: global::BridaNia.Model.Implementation.Enumerations.ESpaceTreeTab.All;
			}
		}
	}
}
