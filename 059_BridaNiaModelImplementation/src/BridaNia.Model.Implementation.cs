namespace BridaNia.Model.Implementation {
	/// <summary>
	/// Each member's number, not its position, identifies the collection, so members may be listed
	/// in any order; the numbers are neither contiguous nor sorted.
	/// </summary>
	public enum CollectionIndex : ushort {
		/// <summary>
		/// Zero is the default value of the enum, so an unset field or default(CollectionIndex)
		/// reads as None.
		/// </summary>
		None = 0,
		TextResources = 123,
		ReferenceStyleSheetImages = 155,
		ReferenceStyleSheetResources = 156,
		JavaScript = 134,
		InvisibleStyleSheet = 137,
		Processes = 124,
		WebFlows = 6,
		NRWebFlows = 371,
		SMSFlows = 7,
		UserActions = 8,
		ServiceAPIMethods = 399,
		ClientActionFlows = 10,
		SystemActions = 12,
		SystemClientActions = 13,
		WebServices = 27,
		WebReferences = 28,
		Entities = 1,
		Structures = 3,
		ClientVariables = 14,
		SessionVariables = 15,
		SiteProperties = 16,
		Timers = 17,
		Roles = 18,
		SystemRoles = 19,
		UserExceptions = 4,
		RoleExceptions = 5,
		Images = 20,
		Locales = 26,
		Resources = 21,
		Scripts = 24,
		References = 29,
		AnonymousStructures = 46,
		ListTypes = 49,
		OriginalReferences = 394,
		OriginalAnonymousStructures = 395,
		OriginalListTypes = 396,
		EntityDiagrams = 140,
		UserScriptActions = 143,
		BuiltinScriptActions = 144,
		MetaEntities = 145,
		Tutorials = 146,
		TutorialBlocks = 147,
		ContextualTutorials = 148,
		Themes = 153,
		NRThemes = 375,
		TestCases = 158,
		TestCaseFolders = 159,
		TestStubs = 160,
		CustomClients = 178,
		CustomServices = 179,
		PreviousScreen = 388,
		Sentinel = 393,
		ScriptDependencies = 25,
		EspaceConfigurations = 274,
		Folders = 401,
		DatabaseViews = 403,
		InitialMetadata = 45,
		BasicTypes = 121,
		StructureTypes = 407,
		SystemExceptions = 122,
		Metadata = 398,
		Setup = 164,
		TearDown = 165,
		InputParameters = 85,
		TestAttributeValues = 157,
		CustomProperties = 185,
		Attributes = 54,
		ViewData = 58,
		EntityActions = 52,
		IdentifierType = 53,
		EntityIndices = 55,
		SampleRecord = 59,
		StaticRecords = 56,
		AttributeValues = 60,
		IndexAttributes = 61,
		ReferenceProcesses = 62,
		ReferenceWebFlows = 63,
		ReferenceNRWebFlows = 372,
		ReferenceActions = 64,
		ReferenceServiceAPIMethods = 400,
		ReferenceClientActions = 66,
		ReferenceEntities = 68,
		ReferenceStructures = 70,
		ReferenceRoles = 71,
		ReferenceImages = 72,
		ReferenceExtensionContent = 73,
		ReferenceThemes = 154,
		NRReferenceThemes = 376,
		ReferenceScripts = 23,
		ReferenceResources = 22,
		ReferenceFolders = 402,
		ReferenceDatabaseViews = 404,
		WebReferenceMethods = 76,
		WebReferenceStructures = 77,
		Imports = 141,
		ExternalSchemas = 142,
		WebServiceMethods = 78,
		CustomActions = 180,
		CustomCallbackFlows = 182,
		CustomStructures = 183,
		CustomEntities = 184,
		ExtendedProperties = 108,
		CustomActionFlows = 181,
		OutputParameters = 87,
		TimerActions = 79,
		Arguments = 80,
		RoleActions = 81,
		TableOperations = 39,
		AttributesInPreview = 43,
		Sources = 33,
		Joins = 36,
		CalculatedAttributes = 35,
		Filters = 37,
		Sorts = 38,
		GroupByAttributes = 41,
		AggregateAttributes = 42,
		DetailsAttribute = 40,
		LocalizedImages = 82,
		PatternTokens = 97,
		NodesShownInESpaceTree = 83,
		NodesNotShownInESpaceTree = 84,
		LocalVariables = 86,
		FlowExceptionHandler = 378,
		ProcessCallbacks = 131,
		ProcessActions = 125,
		ProcessEntities = 126,
		OnAfterFetch = 384,
		ViewDataDependencies = 405,
		ReferenceActivities = 74,
		ReferenceWebScreens = 90,
		ReferenceWebBlocks = 89,
		SyntheticInputParameters = 132,
		Fields = 192,
		Items = 152,
		ValueTypeConversion = 187,
		AttributesMappings = 188,
		TargetValue = 189,
		SourceValue = 190,
		Links = 91,
		ReferenceParameters = 168,
		CustomRuntimeProperties = 171,
		Widgets = 95,
		Preparation = 92,
		ScreenActions = 94,
		ScreenExtendedProperties = 106,
		Permissions = 105,
		SMSPatterns = 96,
		StyleSheet = 136,
		QueryParameters = 99,
		QueryRecords = 98,
		QueryConditions = 100,
		QueryOrderItems = 101,
		OutputStructure = 102,
		Table = 32,
		ImplicitParameters = 191,
		Conditions = 103,
		Assignments = 104,
		AttributeSelection = 139,
		ValidRuntimeProperty = 109,
		OnSubmitAction = 93,
		OnRenderJavascript = 273,
		CustomEvents = 166,
		JSInputParameters = 379,
		JSOutputParameters = 380,
		OnInitialize = 299,
		OnReady = 300,
		OnRender = 301,
		OnDestroy = 303,
		ScreenDataSets = 383,
		DataActions = 387,
		ClientActions = 374,
		OnParametersChanged = 302,
		AttachmentsTypeConversion = 409,
		ActivityOutputParameters = 88,
		ActivityCallbacks = 130,
		ActivityActions = 129,
		Flow = 127,
		EventFilters = 133,
		ReferenceWidgets = 107,
		ChildWidgets = 112,
		ChildPlaceholders = 275,
		EventHandlers = 120,
		OnChange = 110,
		OnClick = 113,
		Cells = 115,
		Branches = 114,
		Rows = 111,
		HeaderRow = 116,
		DataRow = 117,
		SpecialList = 118,
		PlaceholderArguments = 170,
		ReferenceParameterArguments = 169,
		OnNotify = 119,
		CustomEventHandlers = 167,
		ExtendedEvents = 385,
		AppliesTo = 163,
		Callback = 149,
		TaskValidations = 151,
		InteractionScript = 162,
		SubTasks = 150,
		ThemeValues = 135,
		ExpectedRecords = 161,
		Value = 198,
		DefaultValue = 193,
		Variable = 202,
		TestValue = 195,
		OriginalDefaultValue = 194,
		Length = 196,
		Decimals = 197,
		ValueExpression = 199,
		Condition = 200,
		OriginalAttribute = 276,
		InboxDetail = 201,
		MaxRecords = 203,
		StartIndex = 212,
		Content = 204,
		Filename = 205,
		MimeType = 206,
		From = 207,
		To = 208,
		CC = 209,
		BCC = 210,
		RecordList = 211,
		Maximum = 214,
		MSISDN = 339,
		Message = 354,
		RowNumber = 215,
		File = 216,
		SheetName = 217,
		Record = 320,
		JSON = 279,
		Title = 269,
		Subject = 243,
		MSISDNList = 218,
		TitleExpression = 270,
		Attachments = 408,
		ActivationInstant = 244,
		User = 246,
		InboxLabel = 245,
		DueDate = 249,
		Timeout = 237,
		ConfirmationMessage = 219,
		Visible = 220,
		Enabled = 221,
		Mandatory = 222,
		Display = 223,
		SourceRecord = 224,
		SourceRecordList = 225,
		EmptyMessage = 272,
		LineCount = 213,
		NullValue = 226,
		Prompt = 268,
		SelectedValue = 227,
		SpecialVariable = 228,
		Label = 229,
		URL = 230,
		EntityIdentifier = 231,
		Width = 232,
		Height = 233,
		Style = 234,
		Target = 251,
		TextPosition = 256,
		FolderName = 259,
		TargetX = 252,
		TargetY = 253,
		CustomObjectKindName = 262,
		PropertyValue = 267,
		DragSourceTarget = 254,
		DragSourceTextPosition = 257,
		DragSourceCustomObjectKindName = 263,
		DragSourceFolderName = 260,
		DropTargetTarget = 255,
		DropTargetTextPosition = 258,
		DropTargetFolderName = 261,
		DropTargetX = 264,
		DropTargetY = 265,
		ToolTip = 250,
		Source = 314,
		CustomLabel = 266,
		Obtained = 271,
		SQL = 281,
		JavascriptSource = 381,
		CssSource = 389,
		FinalCssSource = 390,
		UserCssSource = 391,
		GeneratedCssSource = 392,
		JsSource = 382,
		ExtensionResourceReferences = 366,
		PluginDescriptors = 369,
		ViewRendererSharedDependencies = 386,
		// Used by ModelElementsOrder and Oml (GetHeaderElement) and missing from this list; numbers
		// chosen past the highest one in use.
		ActionAggregate = 410,
		ExceptionHandlers = 411,
		PlatformDllLinks = 412,
		ScreenProperties = 413,
		ScreenExtendedPropertyValues = 414,
		EntityExtendedPropertyValues = 415,
		// Used by ServiceStudio.Framework (003) under these names and missing from this list; numbers
		// continue past the highest one in use and stay clear of LocalKeyValue's own values (1000 and up).
		ACTION_FLOW_PARAMETERS = 416,
		AbstractWebInteractiveContentNodeClientScript = 417,
		Actions = 418,
		Actions_key = 419,
		Activities = 420,
		All_AbstractReferenceTopLevelWidget = 421,
		All_ReferenceExtendedProperty = 422,
		AnyFirstIndex = 423,
		Any_Metadata_BaseCollectionForUnion = 424,
		ChildNodes = 425,
		Children = 426,
		CommunicationList = 427,
		CustomObject_Properties = 428,
		CustomServiceActionFlows = 429,
		CustomServiceActions = 430,
		CustomServiceCallbackFlows = 431,
		CustomServiceProperties = 432,
		CustomWidget_SelectableProperties = 433,
		Data = 434,
		ESpaceTableRecordsAndAttributsWithUsegeInfo = 435,
		ESpace_Composites = 436,
		Elements = 437,
		EntityDiagram_key = 438,
		EvaluationOrder = 439,
		Expression = 440,
		ExtendedPropertyIndex = 441,
		GKTypes = 442,
		GenericInputValues = 443,
		INTERFACE_ACTIONS = 444,
		IfBranch = 445,
		InlineExpressionExpression = 446,
		InlineExpressionWidget_Expression = 447,
		LIST_DATA_ENTITIES = 448,
		LocalizedImage_Elements = 449,
		MetadataFromStructure = 450,
		ModelMetadataList = 451,
		ModuleEntityDiagramFlows = 452,
		Module_ServiceAPILogicMethods = 453,
		NRWebWidgets_IfBranch = 454,
		Nodes = 455,
		NonQueueSMSPreparationIndex = 456,
		OrderedLeftRightCollection1 = 457,
		OrderedLeftRightCollection3 = 458,
		OrderedLeftRightCollection4 = 459,
		OrderedLeftRightCollection5 = 460,
		OrderedLeftRightCollection6 = 461,
		PLACEHOLDERS = 462,
		Placeholders = 463,
		Properties = 464,
		QueueBulkSMS_MSISDNListExpression = 465,
		RecordTypes_key = 466,
		ReferenceEntityAttribute = 467,
		ReferenceProcessInputOutputParameter = 468,
		ReferenceProcessOutputOutputParameter = 469,
		ReferenceProcessProcessAction = 470,
		ReferenceProcessReferenceActivity = 471,
		ReferenceSerializableOutputParametersWithUsages = 472,
		ReferenceWidgetPlaceholders = 473,
		RichJavaScript_List = 474,
		SCREEN_FLOW_PARAMETERS = 475,
		SUB_ELEMENTS_INDEX = 476,
		SYSTEM_ENTITIES = 477,
		SYSTEM_INSTALLED_PLUGINS = 478,
		SYSTEM_ONLINE_USERS = 479,
		SerializableInputParameter_All = 480,
		ServerActions = 481,
		Vars = 482,
		WebMethods = 483,
		Widget_Events = 484,
		collidx7f3ae02aa4eb4b5bbe5f59ac092fb14f = 485,
		collidxb8e556ad1bad4e0d86cef9910d9d1ad1 = 486,
		RowList = 487,
		WebReference_WebReferenceExternalSchemaVariables = 488,
		WebReference_WebReferenceImportVariables = 489,
		WebReference_WebReferenceMethodVariables = 490,
		WebReference_WebReferenceStructureVariables = 491,
		Unknown = 492,
		ReferencePlaceholder = 493,
		// chosen: the tree holds no value for these two; 044's email-screen/web-screen conversions map one to the other.
		XGen__0004_0068_0076_0079_0067_0061_0065_0077_0067_006D_0066_0028_006F_0076_000C_006D_0006_0000_0000_006F_0076_000D_0067_0029_0029_007A_009B_0000_0000__JustBeforeFile = 494,
		BundleServicesAssets = 495,
		/// <summary>
		/// Stands for the whole module element rather than a child collection (Oml.GetHeaderElement).
		/// </summary>
		Last = ushort.MaxValue,
	}

	/// <summary>
	/// Marks an enumerable whose element count is known without enumerating it.
	/// </summary>
	public interface IFiniteEnumerable : System.Collections.IEnumerable {
		int Count { get; }
	}

	/// <summary>
	/// Typed counterpart of IFiniteEnumerable.
	/// </summary>
	public interface IFiniteEnumerable<T> : IFiniteEnumerable, System.Collections.Generic.IEnumerable<T> {
	}

	/// <summary>
	/// Non-generic view that lets a collection be queried and edited by ObjectKey without knowing
	/// its element type.
	/// </summary>
	public interface IKeyedCollection : IFiniteEnumerable, System.Collections.IEnumerable {
		bool IsReadOnly { get; }
		/// <summary>
		/// The result tells whether an element with this key was present and removed.
		/// </summary>
		bool Remove(BridaNia.ObjectKeys.ObjectKey key);
		bool Contains(BridaNia.ObjectKeys.ObjectKey key);
	}

	/// <summary>
	/// Typed keyed collection that also satisfies both the C5 and the System collection contracts,
	/// so it can be passed to code written against either.
	/// </summary>
	public interface IKeyedCollection<Type> : IKeyedCollection, IFiniteEnumerable, System.Collections.IEnumerable, IFiniteEnumerable<Type>, System.Collections.Generic.IEnumerable<Type>, C5.ICollection<Type>, C5.IExtensible<Type>, C5.ICollectionValue<Type>, C5.IShowable, System.IFormattable, System.ICloneable, System.Collections.Generic.ICollection<Type> {
		/// <summary>
		/// Redeclared with new because Count is inherited from several base interfaces; this single
		/// member removes the ambiguity when called through this type.
		/// </summary>
		new int Count { get; }
		/// <summary>
		/// Direct lookup by key; use TryGetValue where the key may be absent.
		/// </summary>
		Type this[BridaNia.ObjectKeys.ObjectKey key] { get; }
		/// <summary>
		/// Reports through the return value whether the key was found, with item holding the
		/// element only when it was.
		/// </summary>
		bool TryGetValue(BridaNia.ObjectKeys.ObjectKey key, out Type item);
	}

	/// <summary>
	/// Keyed collection whose elements also have positions.
	/// </summary>
	public interface IKeyedSequence : IKeyedCollection, IFiniteEnumerable, System.Collections.IEnumerable {
		/// <summary>
		/// Searches from the front, while LastIndexOf searches from the back; the two differ only
		/// if a key can occur more than once.
		/// </summary>
		int IndexOf(BridaNia.ObjectKeys.ObjectKey key);
		int LastIndexOf(BridaNia.ObjectKeys.ObjectKey key);
	}

	/// <summary>
	/// Ordered counterpart of IKeyedCollection&lt;Type&gt;, combining C5 and System list contracts.
	/// </summary>
	public interface IKeyedSequence<Type> : IKeyedSequence, IKeyedCollection, IFiniteEnumerable, System.Collections.IEnumerable, IFiniteEnumerable<Type>, System.Collections.Generic.IEnumerable<Type>, C5.IList<Type>, C5.IIndexed<Type>, C5.ISequenced<Type>, C5.ICollection<Type>, C5.IExtensible<Type>, C5.ICollectionValue<Type>, C5.IShowable, System.IFormattable, System.ICloneable, System.Collections.Generic.ICollection<Type>, C5.IDirectedCollectionValue<Type>, C5.IDirectedEnumerable<Type>, System.IDisposable, System.Collections.Generic.IList<Type>, System.Collections.IList, System.Collections.ICollection, IKeyedCollection<Type> {
		/// <summary>
		/// Count, IsReadOnly and the int indexer are inherited from several base interfaces; each
		/// is redeclared with new to give one unambiguous member.
		/// </summary>
		new int Count { get; }
		new bool IsReadOnly { get; }
		new Type this[int index] { get; set; }
		/// <summary>
		/// Like the keyed TryGetValue, but also returns the element's position, saving a separate
		/// IndexOf search.
		/// </summary>
		bool TryGetValue(BridaNia.ObjectKeys.ObjectKey key, out Type item, out int index);
	}
}
