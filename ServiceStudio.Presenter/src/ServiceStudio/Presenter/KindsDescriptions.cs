/*
 * Maps tag names to description strings in a table built once, when the type is first used, and
 * also exposes each description as a named read-only field. The static constructor creates the
 * dictionary and then calls Register once for each of the 150 public fields. Register stores the
 * tag and description pair and hands back the description, so one statement fills both the field
 * and the table entry. GetDescription reads the table by tag name. Tag names and descriptions both
 * come from StringResources at initialization, and many tags share one description id, so several
 * fields hold equal strings.
 */
namespace ServiceStudio.Presenter{
	/// <summary>
	/// The class has an explicit static constructor, so the runtime runs it before the first access
	/// to any field or to GetDescription. If any lookup or Register call inside it throws, every
	/// later access to the type fails with TypeInitializationException.
	/// </summary>
	public static class KindsDescriptions
	{
		/// <summary>
		/// Keyed by tag name and valued by description. In the shown code only Register writes to
		/// it, during the static constructor, and callers read it through GetDescription.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<string,string> descriptions;
		/// <summary>
		/// Each field holds the description text registered for its tag, not the tag name itself,
		/// which is kept only as the dictionary key. Readonly lets the static constructor assign
		/// each field exactly once.
		/// </summary>
		public static readonly string Variables_ClientVariable;
		public static readonly string Variables_SessionVariable;
		public static readonly string Variables_SiteProperty;
		/// <summary>
		/// Several NR, plain and Reference fields are registered under different tag names but
		/// given the same description id. Their values then compare equal, so field equality cannot
		/// tell those kinds apart.
		/// </summary>
		public static readonly string NRNodes_WebScreen;
		public static readonly string NRNodes_WebBlock;
		public static readonly string NRNodes_EmailScreen;
		public static readonly string NRNodes_WebExternalSite;
		public static readonly string Nodes_Start;
		public static readonly string ProcessNodes_Start;
		public static readonly string NRNodes_JavascriptNode;
		public static readonly string NRNodes_ExecuteClientAction;
		public static readonly string Nodes_ExecuteAction;
		public static readonly string Nodes_DataSet;
		public static readonly string Nodes_SimpleQuery;
		public static readonly string Nodes_AdvancedQuery;
		public static readonly string Nodes_RefreshQuery;
		public static readonly string Nodes_AjaxRefresh;
		public static readonly string Nodes_If;
		public static readonly string Nodes_Switch;
		public static readonly string Nodes_ForEach;
		public static readonly string Nodes_Assign;
		public static readonly string Nodes_RecordListToExcel;
		public static readonly string Nodes_ExcelToRecordList;
		public static readonly string Nodes_JSONSerialize;
		public static readonly string Nodes_JSONDeserialize;
		public static readonly string Nodes_WebEntry;
		public static readonly string Nodes_WebScreen;
		public static readonly string Nodes_WebBlock;
		public static readonly string Nodes_EmailScreen;
		public static readonly string ProcessNodes_ConditionalStart;
		public static readonly string ReferenceConditionalStart;
		public static readonly string ProcessNodes_HumanActivity;
		public static readonly string ReferenceHumanActivity;
		public static readonly string ProcessNodes_SendEmailActivity;
		public static readonly string ProcessNodes_Activity;
		public static readonly string ProcessNodes_ExecuteProcess;
		public static readonly string ProcessNodes_WaitActivity;
		public static readonly string ReferenceWaitActivity;
		public static readonly string ProcessNodes_Decision;
		public static readonly string Nodes_GoToWebDestination;
		public static readonly string Nodes_WebExternalSite;
		public static readonly string Nodes_ErrorHandler;
		public static readonly string Nodes_RaiseError;
		public static readonly string NRNodes_FeedbackMessage;
		public static readonly string NRNodes_TriggerEvent;
		public static readonly string Nodes_WebDestination;
		public static readonly string Nodes_Download;
		public static readonly string NRNodes_Download;
		public static readonly string Nodes_Comment;
		public static readonly string Nodes_SendEmail;
		public static readonly string NRNodes_SendEmail;
		public static readonly string Nodes_AttachEmailContent;
		public static readonly string Nodes_UpdateScreen;
		public static readonly string Nodes_End;
		public static readonly string ProcessNodes_End;
		public static readonly string Nodes_Outcome;
		public static readonly string ProcessActions_LaunchProcess;
		public static readonly string WebWidgets_Container;
		public static readonly string WebWidgets_ReferenceContainer;
		public static readonly string WebWidgets_EmailContainer;
		public static readonly string WebWidgets_ReferenceEmailContainer;
		public static readonly string WebWidgets_Placeholder;
		public static readonly string WebWidgets_ReferencePlaceholder;
		public static readonly string NRWebWidgets_Placeholder;
		public static readonly string WebWidgets_If;
		public static readonly string WebWidgets_ReferenceIf;
		public static readonly string NRWebWidgets_If;
		public static readonly string WebWidgets_Text;
		public static readonly string NRWebWidgets_Text;
		public static readonly string WebWidgets_ReferenceText;
		public static readonly string WebWidgets_InlineExpression;
		public static readonly string WebWidgets_ReferenceInlineExpression;
		public static readonly string NREvents_OnAfterFetch;
		public static readonly string WebWidgets_TableRecords;
		public static readonly string WebWidgets_ReferenceTableRecords;
		public static readonly string WebWidgets_ListRecords;
		public static readonly string WebWidgets_ReferenceListRecords;
		public static readonly string WebWidgets_Link;
		public static readonly string WebWidgets_ReferenceLink;
		public static readonly string WebWidgets_EmailLink;
		public static readonly string WebWidgets_ReferenceEmailLink;
		public static readonly string WebWidgets_Button;
		public static readonly string WebWidgets_ReferenceButton;
		public static readonly string WebWidgets_Input;
		public static readonly string WebWidgets_ReferenceInput;
		public static readonly string WebWidgets_CheckBox;
		public static readonly string WebWidgets_ReferenceCheckBox;
		public static readonly string WebWidgets_RadioButton;
		public static readonly string WebWidgets_ReferenceRadioButton;
		public static readonly string WebWidgets_ComboBox;
		public static readonly string WebWidgets_ReferenceComboBox;
		public static readonly string WebWidgets_Image;
		public static readonly string WebWidgets_ReferenceImage;
		public static readonly string WebWidgets_ListBox;
		public static readonly string WebWidgets_ReferenceListBox;
		public static readonly string WebWidgets_InputFilename;
		public static readonly string WebWidgets_ReferenceInputFilename;
		public static readonly string WebWidgets_EditRecord;
		public static readonly string WebWidgets_ReferenceEditRecord;
		public static readonly string WebWidgets_ShowRecord;
		public static readonly string WebWidgets_ReferenceShowRecord;
		public static readonly string WebWidgets_WebBlockInstance;
		public static readonly string WebWidgets_ReferenceWebBlockInstance;
		public static readonly string WebWidgets_EmailWebBlockInstance;
		public static readonly string WebWidgets_ReferenceEmailWebBlockInstance;
		public static readonly string NRWebWidgets_WebBlockInstance;
		public static readonly string WebWidgets_Table;
		public static readonly string WebWidgets_ReferenceTable;
		public static readonly string WebWidgets_TableRow;
		public static readonly string WebWidgets_ReferenceTableRow;
		public static readonly string WebWidgets_TableRecordsDataRow;
		public static readonly string WebWidgets_ReferenceTableRecordsDataRow;
		public static readonly string WebWidgets_ShowRecordRow;
		public static readonly string WebWidgets_ReferenceShowRecordRow;
		public static readonly string WebWidgets_EditRecordRow;
		public static readonly string WebWidgets_ReferenceEditRecordRow;
		public static readonly string WebWidgets_TableRecordsHeaderRow;
		public static readonly string WebWidgets_ReferenceTableRecordsHeaderRow;
		public static readonly string WebWidgets_TableCell;
		public static readonly string WebWidgets_ReferenceTableCell;
		public static readonly string WebWidgets_ShowRecordCell;
		public static readonly string WebWidgets_ReferenceShowRecordCell;
		public static readonly string WebWidgets_EditRecordCell;
		public static readonly string WebWidgets_ReferenceEditRecordCell;
		public static readonly string WebWidgets_TableRecordsDataCell;
		public static readonly string WebWidgets_ReferenceTableRecordsDataCell;
		public static readonly string WebWidgets_TableRecordsHeaderCell;
		public static readonly string WebWidgets_ReferenceTableRecordsHeaderCell;
		public static readonly string WebWidgets_InputPassword;
		public static readonly string WebWidgets_ReferenceInputPassword;
		public static readonly string WebWidgets_Comment;
		/// <summary>
		/// Entity, Structure and their two attribute fields each receive a description id of their
		/// own, unlike the widget families above, whose variants share one.
		/// </summary>
		public static readonly string Entity;
		public static readonly string Structure;
		public static readonly string EntityAttribute;
		public static readonly string StructureAttribute;
		public static readonly string EntityActions_CreateEntity;
		public static readonly string EntityActions_CreateOrUpdateEntity;
		public static readonly string EntityActions_UpdateEntity;
		public static readonly string EntityActions_GetEntity;
		public static readonly string EntityActions_GetEntityForUpdate;
		public static readonly string EntityActions_DeleteEntity;
		public static readonly string EntityActions_CreateOrUpdateAllEntity;
		public static readonly string EntityActions_DeleteAllEntity;
		public static readonly string TimerActions_WakeTimer;
		public static readonly string RoleActions_CheckRole;
		public static readonly string RoleActions_GrantRole;
		public static readonly string RoleActions_RevokeRole;
		public static readonly string Image;
		public static readonly string Theme;
		public static readonly string WebReference;
		/// <summary>
		/// Returning the description lets each assignment in the static constructor also fill the
		/// table. If a tag name repeats, the table keeps the later description while the earlier
		/// field keeps its own value, so that field and GetDescription for its tag could then
		/// differ.
		/// </summary>
		private static string Register( string tagName, string description ) { descriptions[tagName] = description; return description; }
		/// <summary>
		/// Looks up by tag name only and, unlike the two-argument ESpaceTreeFoldersOrder.GetOrder,
		/// has no fallback to a base tag; an unregistered tag yields whatever GetValueOrDefault
		/// gives for a missing key.
		/// </summary>
		public static string GetDescription( string tagName ) => BridaNia.RuntimeCommon.CollectionsExtensions.GetValueOrDefault( descriptions, tagName );
		/// <summary>
		/// Runs once per application domain; the assignments below are the only writes to their
		/// fields, and readonly permits them only here.
		/// </summary>
		static KindsDescriptions()
		{
			// Must run before the first Register call, since Register indexes into this
			// dictionary; the field has no initializer, so without this line the first Register
			// would throw NullReferenceException.
			descriptions = new System.Collections.Generic.Dictionary<string,string>();
			// Each statement looks up two resource strings, first the tag name and then the
			// description, registers them and assigns the description to the field. For example,
			// Variables_ClientVariable ends up equal to the text of resource 105428, and
			// GetDescription returns that same string when given the text of resource 105421.
			Variables_ClientVariable=Register(global::StringResources.LookupString(105421),global::StringResources.LookupString(105428));
			Variables_SessionVariable=Register(global::StringResources.LookupString(105030),global::StringResources.LookupString(105068));
			Variables_SiteProperty=Register(global::StringResources.LookupString(105202),global::StringResources.LookupString(103707));
			NRNodes_WebScreen=Register(global::StringResources.LookupString(103785),global::StringResources.LookupString(103807));
			NRNodes_WebBlock=Register(global::StringResources.LookupString(103849),global::StringResources.LookupString(103864));
			NRNodes_EmailScreen=Register(global::StringResources.LookupString(103905),global::StringResources.LookupString(103925));
			NRNodes_WebExternalSite=Register(global::StringResources.LookupString(103463),global::StringResources.LookupString(103503));
			Nodes_Start=Register(global::StringResources.LookupString(103509),global::StringResources.LookupString(103521));
			ProcessNodes_Start=Register(global::StringResources.LookupString(103555),global::StringResources.LookupString(103568));
			NRNodes_JavascriptNode=Register(global::StringResources.LookupString(103643),global::StringResources.LookupString(103660));
			NRNodes_ExecuteClientAction=Register(global::StringResources.LookupString(104197),global::StringResources.LookupString(104225));
			Nodes_ExecuteAction=Register(global::StringResources.LookupString(104262),global::StringResources.LookupString(104298));
			Nodes_DataSet=Register(global::StringResources.LookupString(104335),global::StringResources.LookupString(104345));
			Nodes_SimpleQuery=Register(global::StringResources.LookupString(104364),global::StringResources.LookupString(104370));
			Nodes_AdvancedQuery=Register(global::StringResources.LookupString(103959),global::StringResources.LookupString(103995));
			Nodes_RefreshQuery=Register(global::StringResources.LookupString(104056),global::StringResources.LookupString(104077));
			Nodes_AjaxRefresh=Register(global::StringResources.LookupString(104129),global::StringResources.LookupString(104151));
			Nodes_If=Register(global::StringResources.LookupString(102681),global::StringResources.LookupString(102672));
			Nodes_Switch=Register(global::StringResources.LookupString(102723),global::StringResources.LookupString(102750));
			Nodes_ForEach=Register(global::StringResources.LookupString(102792),global::StringResources.LookupString(102810));
			Nodes_Assign=Register(global::StringResources.LookupString(102862),global::StringResources.LookupString(102873));
			Nodes_RecordListToExcel=Register(global::StringResources.LookupString(102907),global::StringResources.LookupString(102403));
			Nodes_ExcelToRecordList=Register(global::StringResources.LookupString(102475),global::StringResources.LookupString(102483));
			Nodes_JSONSerialize=Register(global::StringResources.LookupString(102555),global::StringResources.LookupString(102575));
			Nodes_JSONDeserialize=Register(global::StringResources.LookupString(102623),global::StringResources.LookupString(102625));
			Nodes_WebEntry=Register(global::StringResources.LookupString(103185),global::StringResources.LookupString(103202));
			Nodes_WebScreen=Register(global::StringResources.LookupString(103288),global::StringResources.LookupString(103304));
			// Reuses the description id of NRNodes_WebBlock, so Nodes_WebBlock and
			// NRNodes_WebBlock hold equal strings and GetDescription answers the same text for
			// either tag.
			Nodes_WebBlock=Register(global::StringResources.LookupString(103355),global::StringResources.LookupString(103864));
			// Same pattern as the line above for the email screen: the description id matches
			// NRNodes_EmailScreen and only the tag differs.
			Nodes_EmailScreen=Register(global::StringResources.LookupString(103348),global::StringResources.LookupString(103925));
			ProcessNodes_ConditionalStart=Register(global::StringResources.LookupString(103386),global::StringResources.LookupString(103396));
			// This Reference kind shares its description id with the process node on the line
			// above. ReferenceHumanActivity and ReferenceWaitActivity below pair the same way with
			// their process nodes.
			ReferenceConditionalStart=Register(global::StringResources.LookupString(102932),global::StringResources.LookupString(103396));
			ProcessNodes_HumanActivity=Register(global::StringResources.LookupString(102962),global::StringResources.LookupString(103007));
			ReferenceHumanActivity=Register(global::StringResources.LookupString(103031),global::StringResources.LookupString(103007));
			// This description id is reused by Nodes_SendEmail and NRNodes_SendEmail further down,
			// so three different tags map to one text.
			ProcessNodes_SendEmailActivity=Register(global::StringResources.LookupString(103064),global::StringResources.LookupString(103097));
			ProcessNodes_Activity=Register(global::StringResources.LookupString(103127),global::StringResources.LookupString(103161));
			ProcessNodes_ExecuteProcess=Register(global::StringResources.LookupString(101684),global::StringResources.LookupString(101712));
			ProcessNodes_WaitActivity=Register(global::StringResources.LookupString(101776),global::StringResources.LookupString(101822));
			ReferenceWaitActivity=Register(global::StringResources.LookupString(101863),global::StringResources.LookupString(101822));
			ProcessNodes_Decision=Register(global::StringResources.LookupString(101385),global::StringResources.LookupString(101395));
			Nodes_GoToWebDestination=Register(global::StringResources.LookupString(101490),global::StringResources.LookupString(101529));
			// Takes the description id already used by NRNodes_WebExternalSite, pairing the plain
			// and NR external-site nodes.
			Nodes_WebExternalSite=Register(global::StringResources.LookupString(102158),global::StringResources.LookupString(103503));
			Nodes_ErrorHandler=Register(global::StringResources.LookupString(102160),global::StringResources.LookupString(102181));
			Nodes_RaiseError=Register(global::StringResources.LookupString(102226),global::StringResources.LookupString(102241));
			NRNodes_FeedbackMessage=Register(global::StringResources.LookupString(102395),global::StringResources.LookupString(101891));
			NRNodes_TriggerEvent=Register(global::StringResources.LookupString(101923),global::StringResources.LookupString(101942));
			Nodes_WebDestination=Register(global::StringResources.LookupString(101988),global::StringResources.LookupString(102031));
			Nodes_Download=Register(global::StringResources.LookupString(102049),global::StringResources.LookupString(102066));
			// Shares the description of Nodes_Download on the line above; the NR and plain
			// download nodes differ only in their tag.
			NRNodes_Download=Register(global::StringResources.LookupString(102113),global::StringResources.LookupString(102066));
			// Node comments use a different description id from WebWidgets_Comment, so the two
			// comment kinds can have distinct texts.
			Nodes_Comment=Register(global::StringResources.LookupString(102128),global::StringResources.LookupString(100610));
			Nodes_SendEmail=Register(global::StringResources.LookupString(100680),global::StringResources.LookupString(103097));
			NRNodes_SendEmail=Register(global::StringResources.LookupString(100696),global::StringResources.LookupString(103097));
			Nodes_AttachEmailContent=Register(global::StringResources.LookupString(100718),global::StringResources.LookupString(100725));
			Nodes_UpdateScreen=Register(global::StringResources.LookupString(100752),global::StringResources.LookupString(100773));
			// Reuses the description id of Nodes_UpdateScreen on the line above, while
			// ProcessNodes_End has its own, so Nodes_End equals Nodes_UpdateScreen but need not
			// equal ProcessNodes_End.
			Nodes_End=Register(global::StringResources.LookupString(100813),global::StringResources.LookupString(100773));
			ProcessNodes_End=Register(global::StringResources.LookupString(100827),global::StringResources.LookupString(100842));
			Nodes_Outcome=Register(global::StringResources.LookupString(100378),global::StringResources.LookupString(100372));
			ProcessActions_LaunchProcess=Register(global::StringResources.LookupString(100420),global::StringResources.LookupString(100455));
			// The four container tags (plain, Reference, Email and Reference Email) all take
			// description 100516. The widget registrations below repeatedly reuse one description
			// id across a widget's variants in this way.
			WebWidgets_Container=Register(global::StringResources.LookupString(100497),global::StringResources.LookupString(100516));
			WebWidgets_ReferenceContainer=Register(global::StringResources.LookupString(100598),global::StringResources.LookupString(100516));
			WebWidgets_EmailContainer=Register(global::StringResources.LookupString(101136),global::StringResources.LookupString(100516));
			WebWidgets_ReferenceEmailContainer=Register(global::StringResources.LookupString(101182),global::StringResources.LookupString(100516));
			WebWidgets_Placeholder=Register(global::StringResources.LookupString(101203),global::StringResources.LookupString(101220));
			WebWidgets_ReferencePlaceholder=Register(global::StringResources.LookupString(101296),global::StringResources.LookupString(101220));
			// Three placeholder tags, including the NR variant, share one description id. The If
			// and Text widgets that follow use the same three-way sharing.
			NRWebWidgets_Placeholder=Register(global::StringResources.LookupString(101328),global::StringResources.LookupString(101220));
			WebWidgets_If=Register(global::StringResources.LookupString(101375),global::StringResources.LookupString(100873));
			WebWidgets_ReferenceIf=Register(global::StringResources.LookupString(100898),global::StringResources.LookupString(100873));
			NRWebWidgets_If=Register(global::StringResources.LookupString(100939),global::StringResources.LookupString(100873));
			WebWidgets_Text=Register(global::StringResources.LookupString(100955),global::StringResources.LookupString(100971));
			NRWebWidgets_Text=Register(global::StringResources.LookupString(101006),global::StringResources.LookupString(100971));
			WebWidgets_ReferenceText=Register(global::StringResources.LookupString(101020),global::StringResources.LookupString(100971));
			WebWidgets_InlineExpression=Register(global::StringResources.LookupString(101051),global::StringResources.LookupString(101063));
			WebWidgets_ReferenceInlineExpression=Register(global::StringResources.LookupString(99609),global::StringResources.LookupString(101063));
			// The OnAfterFetch event has a description id of its own, not reused by any other
			// registration.
			NREvents_OnAfterFetch=Register(global::StringResources.LookupString(99644),global::StringResources.LookupString(99654));
			WebWidgets_TableRecords=Register(global::StringResources.LookupString(99731),global::StringResources.LookupString(99771));
			// Table records and, two lines down, list records are each registered twice, plainly
			// and as a Reference variant, with the description id repeated.
			WebWidgets_ReferenceTableRecords=Register(global::StringResources.LookupString(99806),global::StringResources.LookupString(99771));
			WebWidgets_ListRecords=Register(global::StringResources.LookupString(99837),global::StringResources.LookupString(99334));
			WebWidgets_ReferenceListRecords=Register(global::StringResources.LookupString(99378),global::StringResources.LookupString(99334));
			WebWidgets_Link=Register(global::StringResources.LookupString(99410),global::StringResources.LookupString(99426));
			WebWidgets_ReferenceLink=Register(global::StringResources.LookupString(99525),global::StringResources.LookupString(99426));
			// Email links take the plain link description, so four link tags (plain, Reference,
			// Email and Reference Email) resolve to one text.
			WebWidgets_EmailLink=Register(global::StringResources.LookupString(99564),global::StringResources.LookupString(99426));
			WebWidgets_ReferenceEmailLink=Register(global::StringResources.LookupString(99575),global::StringResources.LookupString(99426));
			// From Button through ShowRecord, each widget is registered twice, once plainly and
			// once as its Reference variant, and each pair repeats one description id.
			WebWidgets_Button=Register(global::StringResources.LookupString(100113),global::StringResources.LookupString(100135));
			WebWidgets_ReferenceButton=Register(global::StringResources.LookupString(100219),global::StringResources.LookupString(100135));
			WebWidgets_Input=Register(global::StringResources.LookupString(100224),global::StringResources.LookupString(100247));
			WebWidgets_ReferenceInput=Register(global::StringResources.LookupString(100296),global::StringResources.LookupString(100247));
			WebWidgets_CheckBox=Register(global::StringResources.LookupString(100310),global::StringResources.LookupString(100346));
			WebWidgets_ReferenceCheckBox=Register(global::StringResources.LookupString(99873),global::StringResources.LookupString(100346));
			WebWidgets_RadioButton=Register(global::StringResources.LookupString(99916),global::StringResources.LookupString(99925));
			WebWidgets_ReferenceRadioButton=Register(global::StringResources.LookupString(100014),global::StringResources.LookupString(99925));
			WebWidgets_ComboBox=Register(global::StringResources.LookupString(100046),global::StringResources.LookupString(100050));
			WebWidgets_ReferenceComboBox=Register(global::StringResources.LookupString(98584),global::StringResources.LookupString(100050));
			WebWidgets_Image=Register(global::StringResources.LookupString(98619),global::StringResources.LookupString(98634));
			WebWidgets_ReferenceImage=Register(global::StringResources.LookupString(98657),global::StringResources.LookupString(98634));
			WebWidgets_ListBox=Register(global::StringResources.LookupString(98703),global::StringResources.LookupString(98716));
			WebWidgets_ReferenceListBox=Register(global::StringResources.LookupString(98784),global::StringResources.LookupString(98716));
			WebWidgets_InputFilename=Register(global::StringResources.LookupString(98316),global::StringResources.LookupString(98347));
			WebWidgets_ReferenceInputFilename=Register(global::StringResources.LookupString(98431),global::StringResources.LookupString(98347));
			WebWidgets_EditRecord=Register(global::StringResources.LookupString(98461),global::StringResources.LookupString(98471));
			WebWidgets_ReferenceEditRecord=Register(global::StringResources.LookupString(98521),global::StringResources.LookupString(98471));
			WebWidgets_ShowRecord=Register(global::StringResources.LookupString(98554),global::StringResources.LookupString(99084));
			WebWidgets_ReferenceShowRecord=Register(global::StringResources.LookupString(99089),global::StringResources.LookupString(99084));
			// Five web block instance tags (plain, Reference, Email, Reference Email and NR)
			// resolve to the single description 99166.
			WebWidgets_WebBlockInstance=Register(global::StringResources.LookupString(99122),global::StringResources.LookupString(99166));
			WebWidgets_ReferenceWebBlockInstance=Register(global::StringResources.LookupString(99186),global::StringResources.LookupString(99166));
			WebWidgets_EmailWebBlockInstance=Register(global::StringResources.LookupString(99221),global::StringResources.LookupString(99166));
			WebWidgets_ReferenceEmailWebBlockInstance=Register(global::StringResources.LookupString(99252),global::StringResources.LookupString(99166));
			NRWebWidgets_WebBlockInstance=Register(global::StringResources.LookupString(99298),global::StringResources.LookupString(99166));
			WebWidgets_Table=Register(global::StringResources.LookupString(98828),global::StringResources.LookupString(98835));
			WebWidgets_ReferenceTable=Register(global::StringResources.LookupString(98869),global::StringResources.LookupString(98835));
			// Description 98919 is shared by eight row tags, from TableRow through
			// ReferenceEditRecordRow, so all eight of those fields are equal strings.
			WebWidgets_TableRow=Register(global::StringResources.LookupString(98899),global::StringResources.LookupString(98919));
			WebWidgets_ReferenceTableRow=Register(global::StringResources.LookupString(98935),global::StringResources.LookupString(98919));
			WebWidgets_TableRecordsDataRow=Register(global::StringResources.LookupString(98962),global::StringResources.LookupString(98919));
			WebWidgets_ReferenceTableRecordsDataRow=Register(global::StringResources.LookupString(98995),global::StringResources.LookupString(98919));
			WebWidgets_ShowRecordRow=Register(global::StringResources.LookupString(99051),global::StringResources.LookupString(98919));
			WebWidgets_ReferenceShowRecordRow=Register(global::StringResources.LookupString(99058),global::StringResources.LookupString(98919));
			WebWidgets_EditRecordRow=Register(global::StringResources.LookupString(163088),global::StringResources.LookupString(98919));
			WebWidgets_ReferenceEditRecordRow=Register(global::StringResources.LookupString(163135),global::StringResources.LookupString(98919));
			// Header rows differ from the other rows: both header-row tags take 163196 instead of
			// 98919.
			WebWidgets_TableRecordsHeaderRow=Register(global::StringResources.LookupString(163165),global::StringResources.LookupString(163196));
			WebWidgets_ReferenceTableRecordsHeaderRow=Register(global::StringResources.LookupString(163205),global::StringResources.LookupString(163196));
			// All ten cell tags, from TableCell through ReferenceTableRecordsHeaderCell, share
			// 163270; unlike rows, header cells get no separate description.
			WebWidgets_TableCell=Register(global::StringResources.LookupString(163251),global::StringResources.LookupString(163270));
			WebWidgets_ReferenceTableCell=Register(global::StringResources.LookupString(163285),global::StringResources.LookupString(163270));
			WebWidgets_ShowRecordCell=Register(global::StringResources.LookupString(163319),global::StringResources.LookupString(163270));
			WebWidgets_ReferenceShowRecordCell=Register(global::StringResources.LookupString(162845),global::StringResources.LookupString(163270));
			WebWidgets_EditRecordCell=Register(global::StringResources.LookupString(162866),global::StringResources.LookupString(163270));
			WebWidgets_ReferenceEditRecordCell=Register(global::StringResources.LookupString(162904),global::StringResources.LookupString(163270));
			WebWidgets_TableRecordsDataCell=Register(global::StringResources.LookupString(162941),global::StringResources.LookupString(163270));
			WebWidgets_ReferenceTableRecordsDataCell=Register(global::StringResources.LookupString(162973),global::StringResources.LookupString(163270));
			WebWidgets_TableRecordsHeaderCell=Register(global::StringResources.LookupString(162996),global::StringResources.LookupString(163270));
			WebWidgets_ReferenceTableRecordsHeaderCell=Register(global::StringResources.LookupString(163050),global::StringResources.LookupString(163270));
			// The password input follows the plain and Reference pairing, with description 163630
			// repeated on the next line.
			WebWidgets_InputPassword=Register(global::StringResources.LookupString(163591),global::StringResources.LookupString(163630));
			WebWidgets_ReferenceInputPassword=Register(global::StringResources.LookupString(163648),global::StringResources.LookupString(163630));
			WebWidgets_Comment=Register(global::StringResources.LookupString(163686),global::StringResources.LookupString(163723));
			// Entity, Structure and both attribute kinds use four distinct description ids, so
			// these four fields are not tied to one another the way the widget variants are.
			Entity=Register(global::StringResources.LookupString(163792),global::StringResources.LookupString(163817));
			Structure=Register(global::StringResources.LookupString(163333),global::StringResources.LookupString(163347));
			EntityAttribute=Register(global::StringResources.LookupString(163429),global::StringResources.LookupString(163445));
			StructureAttribute=Register(global::StringResources.LookupString(163504),global::StringResources.LookupString(163525));
			// The eight entity action kinds each receive a separate description id, with no two of
			// them sharing one.
			EntityActions_CreateEntity=Register(global::StringResources.LookupString(162117),global::StringResources.LookupString(162146));
			EntityActions_CreateOrUpdateEntity=Register(global::StringResources.LookupString(162181),global::StringResources.LookupString(162234));
			EntityActions_UpdateEntity=Register(global::StringResources.LookupString(161836),global::StringResources.LookupString(161865));
			EntityActions_GetEntity=Register(global::StringResources.LookupString(161905),global::StringResources.LookupString(161945));
			EntityActions_GetEntityForUpdate=Register(global::StringResources.LookupString(161990),global::StringResources.LookupString(162021));
			EntityActions_DeleteEntity=Register(global::StringResources.LookupString(162656),global::StringResources.LookupString(162701));
			EntityActions_CreateOrUpdateAllEntity=Register(global::StringResources.LookupString(162726),global::StringResources.LookupString(162776));
			EntityActions_DeleteAllEntity=Register(global::StringResources.LookupString(162369),global::StringResources.LookupString(162403));
			// Timer and role actions also each have their own description id, so none of these
			// four fields equals another by construction.
			TimerActions_WakeTimer=Register(global::StringResources.LookupString(162458),global::StringResources.LookupString(162467));
			RoleActions_CheckRole=Register(global::StringResources.LookupString(162501),global::StringResources.LookupString(162543));
			RoleActions_GrantRole=Register(global::StringResources.LookupString(161034),global::StringResources.LookupString(161052));
			RoleActions_RevokeRole=Register(global::StringResources.LookupString(161083),global::StringResources.LookupString(161100));
			// The widget image and this Image kind are registered under different resource ids.
			// Like every earlier statement, this registration overwrites rather than fails if its
			// tag text matches an already registered tag.
			Image=Register(global::StringResources.LookupString(161134),global::StringResources.LookupString(161120));
			Theme=Register(global::StringResources.LookupString(161209),global::StringResources.LookupString(161203));
			WebReference=Register(global::StringResources.LookupString(160903),global::StringResources.LookupString(160914));
		}
	}
}
