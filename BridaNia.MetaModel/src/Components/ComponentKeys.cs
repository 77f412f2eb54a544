/*
 * Holds fixed identifiers for system modules, extensions, applications and solutions as static
 * readonly ObjectKey fields. Most are built by calling ObjectKey.Parse on a literal string, and a
 * few copy an earlier field. There are no methods: callers in this assembly read a field and
 * compare it with keys they already hold. The class's static initializer sets every field once, in
 * declaration order, no later than the first access to any of them. Keys are written either as
 * hyphenated 36-character GUID text or as a shorter 22-character text, and both kinds go to the
 * same Parse call.
 */
using BridaNia.ObjectKeys;

namespace BridaNia.MetaModel.Components {
	/// <summary>
	/// Being static, the class has no instances. Being internal, its fields are visible only inside
	/// this assembly and any assembly it grants access to its internals. The fields are readonly
	/// rather than const, so their values exist only at run time: they cannot serve as case labels,
	/// default parameter values or attribute arguments, and no assignment outside the static
	/// initializer compiles. If Parse throws for any one string, the type initializer fails, and
	/// every later read of any field in the class throws TypeInitializationException, not only the
	/// read of the key that failed.
	/// </summary>
	internal static class ComponentKeys {
		#region Public constants 
		
		//
		// SystemEspace 
		//
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey3 = ObjectKey.Parse("36a767f4-bc86-46dd-973e-59775831498f");
		/// <summary>
		/// The numeric suffixes are just part of each identifier; nothing in the class maps a
		/// number to a key. Adding a key therefore means declaring a new field with an unused
		/// suffix, and a repeated name fails to compile. The ProtectedNonRefereneable,
		/// ProtectedRefereneable and ReadOnlyRefereneable prefixes split these system module keys
		/// into three families. All of them share the ObjectKey type, so only the name tells the
		/// families apart.
		/// </summary>
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey4 = ObjectKey.Parse("e9132789-06ed-430e-8f54-dfdddb2644f3");
		/// <summary>
		/// The runtime runs the static initializer once, even if several threads touch the class at
		/// the same moment, so every reader sees all keys already parsed. The cost is that the
		/// first read of any single key parses every literal in the class.
		/// </summary>
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey5 = ObjectKey.Parse("c5f9b236-ec5b-487b-8b6b-1e7a4e1afbf8");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey6 = ObjectKey.Parse("9bf4fb78-2bf4-4730-a69d-262c3acf91e1");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey7 = ObjectKey.Parse("d4fffbe6-e085-4a57-a6f1-91d8ba421eeb");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey8 = ObjectKey.Parse("1142ba86-5331-4385-b7aa-a2804dcd5e9d");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey9 = ObjectKey.Parse("25b7b8e4-e3b9-473b-87db-f2c68744b481");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey10 = ObjectKey.Parse("34f95851-2cb3-4f9c-854d-4a67c0120a97");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey11 = ObjectKey.Parse("cdfb1aaf-44f0-48ea-b761-1946299c6f80");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey12 = ObjectKey.Parse("a0692d7e-25fc-4566-8c04-7919dcea5847");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey13 = ObjectKey.Parse("725fd027-aa4c-4a04-9568-e369943eb944");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey14 = ObjectKey.Parse("0b560946-6a41-4bb4-b7cf-2192ac27b610");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey15 = ObjectKey.Parse("8afb416b-1877-47a8-af2b-17dac4ec78b0");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey16 = ObjectKey.Parse("68473542-5ac1-4f58-9dde-660f63f56978");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey17 = ObjectKey.Parse("7e6a134a-64c2-44c9-8efc-3274bf0198de");
		public static readonly ObjectKey ProtectedNonRefereneableSystemEspaceKey18 = ObjectKey.Parse("8d34ac36-832e-4a2f-bf52-17e049337973");
		/// <summary>
		/// This family also starts at suffix 3 but runs to 19, one further than the
		/// ProtectedNonRefereneable run above, which ends at 18. Code that pairs the two families
		/// by suffix would find Key19 with no partner.
		/// </summary>
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey3 = ObjectKey.Parse("24154bcc-aa66-4d10-a98b-0f3e4bda7a01");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey4 = ObjectKey.Parse("1c916c1a-13e0-4bd7-b839-28e375af9ab8");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey5 = ObjectKey.Parse("4df5cff1-14a0-45ee-943e-e72add8e4480");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey6 = ObjectKey.Parse("3e420f11-aea0-4399-b712-6081e584aa46");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey7 = ObjectKey.Parse("6bfa4a80-380c-4de0-9d76-78dc600128b5");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey8 = ObjectKey.Parse("f13ede7f-a6f6-4206-869e-d9bcfc77bbbd");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey9 = ObjectKey.Parse("8037d0c8-2e01-4a0e-a020-66ecd15067ac");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey10 = ObjectKey.Parse("8586bb75-a5af-4611-bcff-d223aa33e823");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey11 = ObjectKey.Parse("241432c4-c2f3-4ebd-a964-c0105c2f7369");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey12 = ObjectKey.Parse("398fe79e-d2ea-468a-8c6d-2ba6f4bbdc6b");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey13 = ObjectKey.Parse("13583cc9-c43a-4312-af53-5f88f46b04e0");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey14 = ObjectKey.Parse("4d18624c-8480-4f13-a636-e96f9eec8c88");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey15 = ObjectKey.Parse("33e68386-6972-48fd-99ab-8d54eb5502ff");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey16 = ObjectKey.Parse("3eb09005-40db-4604-a8ab-cd5ff066bd31");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey17 = ObjectKey.Parse("6a804889-e538-4b94-9a9d-9f7cf86c6291");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey18 = ObjectKey.Parse("4bcc1ead-2b9b-4e7c-9e29-ac48733e213a");
		public static readonly ObjectKey ProtectedRefereneableSystemEspaceKey19 = ObjectKey.Parse("2141967a-8eca-412f-9bcb-0029a1c57e9d");
		/// <summary>
		/// Numbering for this family starts at 0, so it holds nineteen keys, suffixes 0 through 18.
		/// </summary>
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey0 = ObjectKey.Parse("acf20bcb-0221-4585-a6fc-5d98608e3e79");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey1 = ObjectKey.Parse("e64d615f-5a4b-415b-9c0c-5c8af85e640a");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey2 = ObjectKey.Parse("01a463a5-4112-4b3e-8289-01b461f5a0f1");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey3 = ObjectKey.Parse("06300fd0-00b1-41a2-88a5-d40edcf3263e");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey4 = ObjectKey.Parse("0acc4d3b-ec4b-49d4-938a-d22fe9992aad");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey5 = ObjectKey.Parse("3651d5b4-2d6f-4748-893e-ce9985325725");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey6 = ObjectKey.Parse("1bc3cb1a-c87d-493c-a7db-dd4c4a18f7c7");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey7 = ObjectKey.Parse("12cde38c-c640-46e1-bbb3-431cca7abbcd");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey8 = ObjectKey.Parse("b12acdc6-004e-46a9-9ffd-dc7917903d69");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey9 = ObjectKey.Parse("0bbe2e8b-cfec-449a-940b-4e1c483c0827");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey10 = ObjectKey.Parse("2c552277-b089-48c3-bfeb-7b352e301a78");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey11 = ObjectKey.Parse("1ed6a117-08ed-4a25-aeed-efa5b07f938d");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey12 = ObjectKey.Parse("18701607-c88a-4c19-a690-e03f75980a1c");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey13 = ObjectKey.Parse("b73aa38b-e8c2-41a0-92c7-f3901e44a9bd");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey14 = ObjectKey.Parse("95891e73-777b-40f6-8766-53a0cf2ec2ec");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey15 = ObjectKey.Parse("f17c21ce-392a-47cf-b893-bccaea7a0728");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey16 = ObjectKey.Parse("daffe202-5092-406f-920a-3a5ac5cb0c10");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey17 = ObjectKey.Parse("f03fb4cf-4e0c-4922-9a91-aa577403e400");
		public static readonly ObjectKey ReadOnlyRefereneableSystemEspaceKey18 = ObjectKey.Parse("5c528a0a-0646-412d-ba90-97a72ce97bb3");
		/// <summary>
		/// These extension keys, suffixes 1 through 6 and 8, are written in uppercase hexadecimal,
		/// while the rest of the family from suffix 9 on uses lowercase. Each literal is handed to
		/// Parse exactly as written, so whether case matters is decided inside ObjectKey.
		/// </summary>
		public static readonly ObjectKey NonReferenceableSystemExtensionKey1 = ObjectKey.Parse("F1F0A05A-2E31-4682-93BE-5D5B3C5BA59E");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey2 = ObjectKey.Parse("CCEB8E72-1E08-4FEB-BFAC-D951658245FC");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey3 = ObjectKey.Parse("62B4A7E7-31B3-4F5B-81BF-0A0BFD0DA88B");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey4 = ObjectKey.Parse("B4B6DAC9-D9CB-47FB-8D0D-21B2C0BF869A");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey5 = ObjectKey.Parse("643A0942-2D4C-40D2-A8A5-5215017AA521");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey6 = ObjectKey.Parse("66F937BB-0BC3-48EB-B6EE-065FA75668AE");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey8 = ObjectKey.Parse("7BB6D37D-B091-48BC-AC92-C1EED445D551");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey9 = ObjectKey.Parse("19a1ca5d-a8bc-4f99-8b9b-01b4712d8a0e");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey10 = ObjectKey.Parse("d3e21f83-aa21-4cad-b9f1-ce1e4ccfd16d");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey11 = ObjectKey.Parse("b61194b2-8a0d-46ba-8c90-44ffc0d0033a");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey12 = ObjectKey.Parse("129b6520-b9b3-4428-b75c-84a35900be4e");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey13 = ObjectKey.Parse("ac429fcf-477a-4295-8c5d-0bb7b24ccf45");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey14 = ObjectKey.Parse("6c249077-32d7-4af3-a66c-29b394d1dc91");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey15 = ObjectKey.Parse("54fa08e3-4563-4cba-8758-b99aa33c07ee");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey16 = ObjectKey.Parse("914e3a58-4fea-4ada-bebd-822a3a8156c7");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey17 = ObjectKey.Parse("e7adee2e-bdf3-4363-bbc9-a2dffed4213a");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey18 = ObjectKey.Parse("1930e3e3-2543-4ffb-8335-698ff3947c0d");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey19 = ObjectKey.Parse("8ff037be-e5a6-422e-a708-804cd75f6191");
		public static readonly ObjectKey NonReferenceableSystemExtensionKey20 = ObjectKey.Parse("72ba323a-413d-4253-b828-567cf94804cb");
		/// <summary>
		/// ReferenceableSystemExtension keys run from 0 to 18, nineteen fields, while the
		/// NonReferenceable extension run above ends at 20. Nothing in this class links equal
		/// suffixes across families.
		/// </summary>
		public static readonly ObjectKey ReferenceableSystemExtensionKey0 = ObjectKey.Parse("3d5837fb-01df-4477-b002-01570fcbd320");
		public static readonly ObjectKey ReferenceableSystemExtensionKey1 = ObjectKey.Parse("bfa4ea5b-67fc-499c-bb31-13c1273f50be");
		public static readonly ObjectKey ReferenceableSystemExtensionKey2 = ObjectKey.Parse("79936b22-a875-4384-8b46-e81af4778e5a");
		public static readonly ObjectKey ReferenceableSystemExtensionKey3 = ObjectKey.Parse("525e9ce3-5dcd-42d6-b6cd-ee86becd711c");
		public static readonly ObjectKey ReferenceableSystemExtensionKey4 = ObjectKey.Parse("05fed514-405e-4775-995f-92d29729a325");
		public static readonly ObjectKey ReferenceableSystemExtensionKey5 = ObjectKey.Parse("c5211412-b8df-4454-989a-c49ef13ce954");
		public static readonly ObjectKey ReferenceableSystemExtensionKey6 = ObjectKey.Parse("551ae772-ed1b-47d7-9a69-5bd1fa38e2a0");
		public static readonly ObjectKey ReferenceableSystemExtensionKey7 = ObjectKey.Parse("59f56066-6b31-440f-affd-dda30097253b");
		public static readonly ObjectKey ReferenceableSystemExtensionKey8 = ObjectKey.Parse("7f88bbba-ff94-45dd-a41e-e80725c4b96e");
		public static readonly ObjectKey ReferenceableSystemExtensionKey9 = ObjectKey.Parse("d1e3e5a9-c6d0-4e24-98e2-4dce927c2b4f");
		public static readonly ObjectKey ReferenceableSystemExtensionKey10 = ObjectKey.Parse("86f2bd09-ab1d-4ff9-a0d7-ffccd06792b0");
		public static readonly ObjectKey ReferenceableSystemExtensionKey11 = ObjectKey.Parse("69888788-f336-4822-8957-fa8b6536fb44");
		public static readonly ObjectKey ReferenceableSystemExtensionKey12 = ObjectKey.Parse("8d33bcc4-6fb5-4d32-bb6a-d525ed0dd337");
		public static readonly ObjectKey ReferenceableSystemExtensionKey13 = ObjectKey.Parse("a86da763-9ace-4c5b-adda-7c6d208d1057");
		public static readonly ObjectKey ReferenceableSystemExtensionKey14 = ObjectKey.Parse("70d35c58-04ea-445f-aa9e-3852927a3d0b");
		public static readonly ObjectKey ReferenceableSystemExtensionKey15 = ObjectKey.Parse("acf1b6ae-8203-4f57-bea9-46227fd6ecc1");
		public static readonly ObjectKey ReferenceableSystemExtensionKey16 = ObjectKey.Parse("f755e16a-0bb5-443c-a8ea-f9b22319e7e4");
		public static readonly ObjectKey ReferenceableSystemExtensionKey17 = ObjectKey.Parse("8c6a20d1-eb42-43a1-81c3-9ebf79ddfd1e");
		public static readonly ObjectKey ReferenceableSystemExtensionKey18 = ObjectKey.Parse("94c06659-8fb9-49d6-a399-9d8b09d17d69");
		/// <summary>
		/// SystemApplicationKey fields name applications rather than modules, yet they share the
		/// ObjectKey type with every module and extension key. The compiler therefore accepts any
		/// of them where another is expected, and the field name is the only thing keeping an
		/// application key out of a module lookup. Suffixes here run from 1 to 10; the first is
		/// lowercase text, while 2 to 4 are uppercase.
		/// </summary>
		public static readonly ObjectKey SystemApplicationKey1 = ObjectKey.Parse("9645a3d8-fbe7-4c76-8109-5b2b99273ccc");
		public static readonly ObjectKey SystemApplicationKey2 = ObjectKey.Parse("47275CA7-02B6-455D-9965-57143EA3A90D");
		public static readonly ObjectKey SystemApplicationKey3 = ObjectKey.Parse("54E874A0-EDD4-4C00-A205-C088A0A02046");
		public static readonly ObjectKey SystemApplicationKey4 = ObjectKey.Parse("921408C0-EC6F-4E0F-9274-2AAF388422B7");
		public static readonly ObjectKey SystemApplicationKey5 = ObjectKey.Parse("5f45cd3c-805f-450f-8693-1f06ba320606");
		public static readonly ObjectKey SystemApplicationKey6 = ObjectKey.Parse("869231ca-9f06-4cff-9e08-fcd75a24b423");
		public static readonly ObjectKey SystemApplicationKey7 = ObjectKey.Parse("5a7dfad1-3990-4a88-8740-f84c8ea7b8fa");
		public static readonly ObjectKey SystemApplicationKey8 = ObjectKey.Parse("3e37fea8-a9da-46b6-aa75-45eb663f58cc");
		public static readonly ObjectKey SystemApplicationKey9 = ObjectKey.Parse("84fe91c2-f441-49fd-9802-d8d5e8144a65");
		public static readonly ObjectKey SystemApplicationKey10 = ObjectKey.Parse("f5dcc4d7-ebf0-4fdc-901c-6c79d7fe89fa");
		//
		// Dev Central
		//
		public static readonly ObjectKey IntegrationStudioExtensionKey = ObjectKey.Parse("F64F9B64-79E5-4112-B983-BC116D158283");
		/// <summary>
		/// Each key sits under a heading comment naming the feature it serves. Neither the grouping
		/// nor the order of fields has any run-time effect, except for the fields that copy another
		/// field, which must come after their source.
		/// </summary>
		public static readonly ObjectKey OMLProcessorExtensionKey = ObjectKey.Parse("3d6b8c34-6d6c-41fd-a624-0343eaa9e8a9");
		//
		// Service Center
		//
		public static readonly ObjectKey ServiceCenterESpaceKey = ObjectKey.Parse("478870B9-2D60-4F73-9EB3-7CD8B994A737");
		/// <summary>
		/// ServiceCenterESpaceKey and ServiceCenterApplicationKey are parsed from different
		/// strings, so a test against one never matches the other.
		/// </summary>
		public static readonly ObjectKey ServiceCenterApplicationKey = ObjectKey.Parse("463836d2-9aea-42ff-9f58-a1e78e163c11");
		
		//
		// End-users Experience Tracking
		//
		public static readonly ObjectKey ECT_ControllerExtensionKey		= ObjectKey.Parse("sc+LLyfgN0+HSb5XIo3Xeg");
		/// <summary>
		/// This key and the ExtensionKey above use the 22-character form. It contains characters
		/// such as '+' that never occur in hyphenated GUID text, so when searching for or copying
		/// one of these keys, use the exact text shown.
		/// </summary>
		public static readonly ObjectKey ECT_PageRetrieverExtensionKey	= ObjectKey.Parse("uKPckNLPuUKl+cuC+7z2QQ");
		/// <summary>
		/// ECTProviderESpaceKey is parsed here and then reused below as AppFeedbackAppkey, so it
		/// has to stay above that field.
		/// </summary>
		public static readonly ObjectKey ECTProviderESpaceKey			= ObjectKey.Parse("50957770-1dd0-42bf-9fcb-c57953b87ce1");
		//
		// App Feedback
		//
		public static readonly ObjectKey AppFeedbackAppkey			 	= ECTProviderESpaceKey;
		/// <summary>
		/// AppFeedbackAppkey, just above, copies ECTProviderESpaceKey instead of parsing its own
		/// text. The two names hold one and the same value, so an equality test or a dictionary
		/// lookup cannot tell them apart, and adding both to a Dictionary with Add throws on the
		/// duplicate key.
		/// </summary>
		public static readonly ObjectKey AppFeedbackApiESpaceKey	 	= ObjectKey.Parse("f9e2151c-de52-40f4-80e4-a407c10f73d8");
		public static readonly ObjectKey AppFeedbackPluginESpaceKey	 	= ObjectKey.Parse("8bdb0828-2518-493a-b431-daba58db49ec");
		/// <summary>
		/// AppFeedbackMobileAppKey and the two module keys above it are each parsed from their own
		/// text, so unlike AppFeedbackAppkey none of them is tied to another field.
		/// </summary>
		public static readonly ObjectKey AppFeedbackMobileAppKey	 	= ObjectKey.Parse("2b9fb31c-705b-4686-af25-8e7e447542ed");
		//
		// Embedded Process Automation
		//
		public static readonly ObjectKey EPATaskboxESpaceKey 					= ObjectKey.Parse("460089c7-af3d-437a-ab33-a93fa9d39bab");
		/// <summary>
		/// EPA_Taskbox copies EPATaskboxESpaceKey. Static field initializers run in textual order,
		/// so moving this line above the field it copies would still compile. It would then read
		/// that field before assignment and receive the default value for ObjectKey, which is null
		/// if ObjectKey is a class.
		/// </summary>
		public static readonly ObjectKey EPA_Taskbox					= EPATaskboxESpaceKey;
		/// <summary>
		/// A third name for the same value: with EPA_Taskbox and EPATaskboxESpaceKey, this makes
		/// three fields that every comparison treats as one key. EPA_TaskboxExtensionExtensionKey
		/// further down is parsed from different text and does not match them.
		/// </summary>
		public static readonly ObjectKey EmbeddedProcessAutomationAppKey= EPATaskboxESpaceKey;

		//
		// Traceability
		//
		public static readonly ObjectKey BPT_APIExtensionKey			= ObjectKey.Parse("UKHPBWDFVUGqBdpEcwU_YQ");

		//
		// Platform Administration
		//
		public static readonly ObjectKey DBCleanerAPIESpaceKey					= ObjectKey.Parse("35feff20-6a70-4e63-8eac-74dc1c008405");
		public static readonly ObjectKey IncludeJavascript_APIExtensionKey		= ObjectKey.Parse("3d77ca3b-2b0e-4e04-a97d-8475c164fd20");
		/// <summary>
		/// RuntimeAPIExtensionKey near the end of the class is parsed from different text than
		/// PlatformRuntime_APIExtensionKey, so the two never match each other.
		/// </summary>
		public static readonly ObjectKey PlatformRuntime_APIExtensionKey		= ObjectKey.Parse("9fb462dc-4b47-419d-a15f-cf4b1298dcf5");
		
		//
		// Extensibility Configurations
		//

		// Platform Extensibility App
		public static readonly ObjectKey PlatformExtensibilityAppKey = ObjectKey.Parse("c5ae913a-f28e-4e33-b4ae-cb5243adb1fd");

		// ADAuthProvider - Active Directory Provider
		public static readonly ObjectKey ADAuthProviderESpaceKey				= ObjectKey.Parse("9e6b0cab-40f1-4b62-a5ed-48fc45859c50");

		// Asynchronous Logging
		public static readonly ObjectKey AsynchronousLoggingExtensionKey		= ObjectKey.Parse("66d0f7d0-1e17-4daf-a67c-347282fcd61a");

		// Binary Data
		public static readonly ObjectKey BinaryDataExtensionKey					= ObjectKey.Parse("2torJQ8gwkSTKSWw2t38Yw");

		// Charting Services
		public static readonly ObjectKey ChartingServicesESpaceKey				= ObjectKey.Parse("AA9F7EFD-14A7-431F-8A9A-4D5CB73EC446");

		// Device Database
		public static readonly ObjectKey DeviceDatabaseEspaceKey				= ObjectKey.Parse("82dd5f8c-1c3d-41a7-80d7-779651fe6914");

		// Device Detection with WURFL
		public static readonly ObjectKey DeviceDetectionWithWURFLExtensionKey	= ObjectKey.Parse("d0d7eff0-bf4a-4600-8319-cabb9c369b47");

		// Enhanced Web References
		public static readonly ObjectKey EnhancedWebReferencesExtensionKey		= ObjectKey.Parse("mKFuwBQF1Eqwd3gQIoXdtw");

		// EPA_Taskbox
		public static readonly ObjectKey EPA_TaskboxExtensionExtensionKey		= ObjectKey.Parse("Hzeqrn3Hg0mQkB0_V+cOGA");

		// HTML Renderer
		public static readonly ObjectKey HtmlRendererExtensionKey				= ObjectKey.Parse("nS+za6hi7kK+w0yojmazXg");

		// HTTPRequestHandler
		public static readonly ObjectKey HTTPRequestHandlerExtensionKey			= ObjectKey.Parse("ayHvsX_WTkWfAafwJ0YI1g");

		// LDAPAuthProvider
		public static readonly ObjectKey LDAPAuthProviderESpaceKey				= ObjectKey.Parse("2813b865-3527-43a8-b198-90cd7dffc21b");

		// Native App Builder Configuration
		public static readonly ObjectKey NativeAppBuilderESpaceKey				= ObjectKey.Parse("28f21196-030a-4be2-8241-5a4888fb3ca5");

		// Performance Probe
		public static readonly ObjectKey PerformanceProbeEspaceKey				= ObjectKey.Parse("d5ed390b-6ced-4f50-99cc-f6ea0f2e37cd");

		// Platform Password Utils
		public static readonly ObjectKey PlatformPasswordUtilsExtensionKey		= ObjectKey.Parse("ciQjGiKvKkiS_5yVP7Hbvw");

		// Preview In Devices
		public static readonly ObjectKey PreviewInDevicesESpaceKey				= ObjectKey.Parse("0ea09e7f-1650-476f-b19d-d35f9e3a2e2d");

		// REST Development Service Configuration
		public static readonly ObjectKey RESTDevServiceEspacekey				= ObjectKey.Parse("a7eefcfa-9a68-4e75-8478-16259ab96730");
		/// <summary>
		/// This module key ends in a lowercase 'key', as do the matching fields in the next two
		/// groups. C# names are case-sensitive, so references must match that spelling exactly. In
		/// all three groups, the module key and the extension key beside it are separately parsed
		/// and hold different values.
		/// </summary>
		public static readonly ObjectKey RESTDevServiceExtensionExtensionKey	= ObjectKey.Parse("1bc6fc6e-3ae0-4079-a1f2-e5ee80d3407d");

		// RichMail
		public static readonly ObjectKey RichMailExtensionKey					= ObjectKey.Parse("cJGQKG3upkes3JafyBQfPA");

		// Rich Widgets
		public static readonly ObjectKey RichWidgetsESpaceKey				    = ObjectKey.Parse("83a014b3-10da-4246-8a97-22af7b3aa32a");
		
		// Sanitization Library
		public static readonly ObjectKey SanitizationExtensionKey				= ObjectKey.Parse("c36e9646-0caf-4510-ad35-28a8b97c28b8");

		// SAP Development Service Configuration
		public static readonly ObjectKey SAPDevServiceEspacekey					= ObjectKey.Parse("262558c3-89cf-4784-9a16-caa89d8aa547");
		/// <summary>
		/// As in the group above, the module key and the extension key are distinct values. Here
		/// the extension text is uppercase and the module text lowercase, and each is parsed as
		/// written.
		/// </summary>
		public static readonly ObjectKey SAPDevServiceExtensionExtensionKey		= ObjectKey.Parse("F8023913-1B82-403E-9EA4-37C0D8F21146");

		// Security Utils
		public static readonly ObjectKey SecurityUtilsEspaceKey					= ObjectKey.Parse("8965217a-12ad-4119-a15b-3d4a434e9d67");

		// SOAP Development Service Configuration
		public static readonly ObjectKey SOAPDevServiceEspacekey				= ObjectKey.Parse("38eb1f7b-595a-4982-a6cc-55cbd7888afe");
		/// <summary>
		/// This is the third module-and-extension pair of the same shape. Keep the lowercase 'key'
		/// spelling of the field above when referring to it.
		/// </summary>
		public static readonly ObjectKey SOAPDevServiceExtensionExtensionKey	= ObjectKey.Parse("4989fc76-2b27-43fe-8608-34f5fd534eb8");
		
		// Templates Manager
		public static readonly ObjectKey TemplatesManagerESpaceKey				= ObjectKey.Parse("f75c728e-5b38-4bea-b60e-4812d09b42d1");

		// Text
		public static readonly ObjectKey TextExtensionKey						= ObjectKey.Parse("d6CatvSs3Eu81Z3vgdfdzQ");

		// Text Dictionary
		public static readonly ObjectKey TextDictionaryExtensionKey				= ObjectKey.Parse("90c93b77-9154-4539-bd3f-6a7c08893f4c");

		// XML
		public static readonly ObjectKey XmlExtensionKey						= ObjectKey.Parse("LKcSRcvo_U+zOMFWVZkA1Q");

		// Zip
		public static readonly ObjectKey ZipExtensionKey						= ObjectKey.Parse("X+oqN1bQrUqnUEI4hv+shg");

		// System Components
		public static readonly ObjectKey SystemComponentsAppKey					= ObjectKey.Parse("95af914d-681a-4adc-b2bd-f546de23e411");

		// Factory Extensions
		public static readonly ObjectKey UsersSecurityExtensionKey				= ObjectKey.Parse("E60CA4E9-1A56-45EA-8F15-5C6B9F7D1A56");
		
		// AuthenticationSAMLExtension
		public static readonly ObjectKey AuthenticationSAMLExtensionKey			= ObjectKey.Parse("95599efb-4e52-4ed9-8b1d-7539f7e4ffe6");
		/// <summary>
		/// AuthenticationExtensionKey uses the 22-character form, while
		/// AuthenticationSAMLExtensionKey above uses hyphenated text. They are separate values, so
		/// code recognising either extension must compare with each field.
		/// </summary>
		public static readonly ObjectKey AuthenticationExtensionKey				= ObjectKey.Parse("mlRiGtj7jU6jeV11hyWxvA");

		//
		// User Management
		//
		public static readonly ObjectKey UsersESpaceKey							= ObjectKey.Parse("65106059-0439-4BE5-B011-2F01FBA4AFA6");
		/// <summary>
		/// UsersAppKey copies UsersESpaceKey, so the users module and its application share one
		/// value. It must stay below UsersESpaceKey for the textual-order initialization to give it
		/// a parsed key. UsersServicesEspaceKey, UsersLibraryEspaceKey and
		/// UsersLibraryApplicationKey further down are separately parsed and do not match it.
		/// </summary>
		public static readonly ObjectKey UsersAppKey							= UsersESpaceKey;
		
		/// <summary>
		/// This key sits among module keys and uses the 22-character form. Its type is the same
		/// ObjectKey, so nothing but the name stops it being compared against module keys.
		/// </summary>
		public static readonly ObjectKey Users_UserGetUnifiedLogoutURLActionKey	= ObjectKey.Parse("rn7hrVvwh0mNnJcoVFNAdA");
		
		//
		// BridaNiaUI Sanitization
		//
		public static readonly ObjectKey Sanitization_BuildSafeIntegerListKey	= ObjectKey.Parse("6Q6eeyZOrkWFAb9bc59c_w");
		/// <summary>
		/// These two Sanitization_ keys are separate from SanitizationExtensionKey and from the
		/// deprecated sanitization keys near the end of the class; all of them are parsed from
		/// different text.
		/// </summary>
		public static readonly ObjectKey Sanitization_BuildSafeTextListKey		= ObjectKey.Parse("6rdA_wxWr0yLYgzn_W0nuA");
		//
		// Charts
		//
		public static readonly ObjectKey ChartsESpaceKey						= ObjectKey.Parse("61ec01b9-b03d-42c2-99d7-0acddcf2227d");
		/// <summary>
		/// ChartsESpaceKey, ChartsWebAppKey and MobileChartsESpaceKey are three distinct values, as
		/// is BridaNiaChartsAppKey below, and ChartingServicesESpaceKey above is yet another. A
		/// charting check must list exactly the ones it means.
		/// </summary>
		public static readonly ObjectKey ChartsWebAppKey						= ObjectKey.Parse("2077842e-3ec3-4d0e-95d0-f84baf58509b");
		public static readonly ObjectKey MobileChartsESpaceKey					= ObjectKey.Parse("38b70e23-50fc-4710-80cf-3682a9dc998a");
		public static readonly ObjectKey BridaNiaChartsAppKey					= ObjectKey.Parse("73dd23b5-64a0-4c90-a7ff-1b4d4234090e");
		/// <summary>
		/// SilkMobile and Template_Universal drop the Key suffix that most fields carry, but they
		/// are ObjectKey values like the rest.
		/// </summary>
		public static readonly ObjectKey SilkMobile                             = ObjectKey.Parse("8be17f2a-431c-4958-b894-c77b988a7271");
        public static readonly ObjectKey Template_Universal                     = ObjectKey.Parse("7675a511-af4b-4a4c-90b6-33542f91b247");
        //
        // BridaNiaUI
        //
        public static readonly ObjectKey BridaNiaUIAppKey						= ObjectKey.Parse("992ce6c4-c3c4-4021-930a-ecd2a103cead");
		/// <summary>
		/// OSWebPatterns, Template_LeftMenu and Template_TopMenu likewise omit the Key suffix.
		/// BridaNiaUIAppKey and BridaNiaUIWebAppKey are parsed from different text, so they are
		/// separate keys.
		/// </summary>
		public static readonly ObjectKey OSWebPatterns							= ObjectKey.Parse("be2edb7e-e089-460d-bc5b-00c77fbf74be");
		public static readonly ObjectKey Template_LeftMenu						= ObjectKey.Parse("91f738fd-6dae-4312-8fd3-6259a6e660ce");
		public static readonly ObjectKey Template_TopMenu						= ObjectKey.Parse("06de7dba-aa9d-4812-b0b0-23588ba47866");
		public static readonly ObjectKey BridaNiaUIWebAppKey					= ObjectKey.Parse("1339bda5-a4d2-4808-9dc8-9b93c33087a1");
		//
		// SampleData
		//
		public static readonly ObjectKey SampleData								= ObjectKey.Parse("692b3541-9232-4264-90c6-e6ecb04cf478");
		/// <summary>
		/// SampleData and SampleData_DB are separate values, and BridaNiaSampleDataAppKey below is
		/// a third; none of them copies another.
		/// </summary>
		public static readonly ObjectKey SampleData_DB							= ObjectKey.Parse("47a79537-db1b-4dab-bfba-354f95935ad0");
		public static readonly ObjectKey BridaNiaSampleDataAppKey				= ObjectKey.Parse("06db52a2-ce3e-4dd2-b507-176ed1364889");
		//
		// TemplatesWeb
		//
		public static readonly ObjectKey TemplateScreensWeb						= ObjectKey.Parse("47f72ba1-2e17-46d3-811b-2ff2ef0c904b");
		/// <summary>
		/// The web screen templates module and its application key differ, so a test against one
		/// does not cover the other.
		/// </summary>
		public static readonly ObjectKey BridaNiaScreensTemplatesWebAppKey	= ObjectKey.Parse("f4c9c457-ffb0-4263-8bf0-bf5c77b3c3af");
		//
		// TemplatesMobile
		//
		public static readonly ObjectKey TemplateScreensMobile					= ObjectKey.Parse("fceb3a15-9562-48be-9133-791eef241b73");
		/// <summary>
		/// Template_Phone and Template_Tablet are parsed separately from TemplateScreensMobile, so
		/// a test for that module matches neither of them.
		/// </summary>
		public static readonly ObjectKey Template_Phone							= ObjectKey.Parse("6c2bf74b-47e8-4573-aefd-46facf344dba");
		public static readonly ObjectKey Template_Tablet						= ObjectKey.Parse("0015dcd0-69b6-4dc5-8249-5c9d6dc6646b");
		public static readonly ObjectKey BridaNiaTemplateMobileAppKey			= ObjectKey.Parse("ce1cdfa9-9176-4373-8c30-42ad8323c746");
		//
		// TemplatesReactive
		//
		public static readonly ObjectKey TemplateScreensReactive				= ObjectKey.Parse("fc169d6e-fab8-4724-8d60-ebd1d3db993b");
		public static readonly ObjectKey Template_Reactive						= ObjectKey.Parse("57b4b95a-7266-4ab2-8cec-aa1b46893be7");
		/// <summary>
		/// BridaNiaTemplatesReactiveAppKey is written in uppercase, while its neighbours are
		/// lowercase; Parse receives the text unchanged. The email templates module and its
		/// application below are two more separate keys.
		/// </summary>
		public static readonly ObjectKey BridaNiaTemplatesReactiveAppKey		= ObjectKey.Parse("71B8D61B-9E5E-4483-BEF4-B7BA3D3EDF56");
		public static readonly ObjectKey EmailsTemplatesReactive				= ObjectKey.Parse("30cd1a47-796b-4a5f-bf07-9ff533367025");
		public static readonly ObjectKey BridaNiaEmailTemplatesAppKey			= ObjectKey.Parse("561f5153-3b9d-48d0-9b4e-f673c4ddfc20");
		//
		// Applications for the React platform
		//
		public static readonly ObjectKey BridaNiaReactiveAppTemplatesAppKey	= ObjectKey.Parse("49cef8d0-156f-41c4-b22a-e829354c4547");
		//
		// Application templates for BridaNia Reactive, BridaNia Mobile (deprecated), BridaNia Tablet (deprecated) and BridaNia Traditional Web (deprecated) apps
		//
		public static readonly ObjectKey BridaNiaMobileAppTemplatesAppKey		= ObjectKey.Parse("2acd6a40-d1ff-4797-9a66-eb02051e7d40");
		public static readonly ObjectKey BridaNiaTabletAppTemplatesAppKey		= ObjectKey.Parse("14aaca27-010d-4b9b-b4b3-25cb9e3c6eae");
		/// <summary>
		/// These two keys, together with BridaNiaMobileAppTemplatesAppKey and
		/// BridaNiaReactiveAppTemplatesAppKey, are four distinct values. The deprecated wording in
		/// the heading has no effect in code, so these keys remain fully usable.
		/// </summary>
		public static readonly ObjectKey BridaNiaTraditionalAppTemplatesAppKey= ObjectKey.Parse("c8cb5b99-b4dd-41e8-be3b-7718ab1d982a");

		//
		// BridaNia Now
		//
		public static readonly ObjectKey BridaNiaNowESpaceKey					= ObjectKey.Parse("59936caf-f5d8-40d3-81c1-e25e93bd8b96");
		public static readonly ObjectKey BridaNiaNowServiceESpaceKey			= ObjectKey.Parse("be46048d-9c7c-40e9-bee5-d32d704ea792");
		/// <summary>
		/// The BridaNia Now module, service module and application are three separately parsed
		/// keys.
		/// </summary>
		public static readonly ObjectKey BridaNiaNowAppKey					= ObjectKey.Parse("cddf7f64-fed4-4c53-af58-c07ef5ad9565");

		//
		// BridaNia LifeTime
		//
		public static readonly ObjectKey LifeTimeESpaceKey						= ObjectKey.Parse("73d26bb2-45bc-4baa-9f69-52fe883adc0c");
		/// <summary>
		/// lifetimeapiEspaceKey starts in lowercase, unlike its neighbours. References must use
		/// that exact casing because C# names are case-sensitive.
		/// </summary>
		public static readonly ObjectKey lifetimeapiEspaceKey					= ObjectKey.Parse("26e40e33-7768-4c26-9887-2a2aadb3ce1c");
		public static readonly ObjectKey LifeTimeEngineEspaceKey				= ObjectKey.Parse("57e9b0d1-d974-440d-ade6-7ac040fc11f4");
		public static readonly ObjectKey LifeTimeServicesEspaceKey				= ObjectKey.Parse("4d051ea7-96c7-45d2-8b88-880bdb378c71");
		/// <summary>
		/// The LT-prefixed fields name modules alongside the LifeTime-prefixed ones.
		/// LifeTimeApplicationKey, at the end of this group, is the group's only application key.
		/// </summary>
		public static readonly ObjectKey LTDeploymentsEspaceKey					= ObjectKey.Parse("dfde6ace-d327-4ba7-9384-039558c03c30");
		public static readonly ObjectKey LTEnvironmentsEspaceKey				= ObjectKey.Parse("70975fe3-7dc4-4e6c-b1f2-6d65d9a8ccf4");
		public static readonly ObjectKey LTUserManagementEspaceKey				= ObjectKey.Parse("e6da8e90-f788-4926-bed8-0e8364c4a8e0");
		public static readonly ObjectKey LTVersioningEspaceKey					= ObjectKey.Parse("9691ae39-6245-43de-a948-f0498a1a69f9");
		public static readonly ObjectKey LifeTimeApplicationKey					= ObjectKey.Parse("919ead4e-d374-456b-a200-92b8dc6fea0b");
		//
		// Performance Monitoring
		//
		public static readonly ObjectKey PerformanceMonitoringV2EspaceKey		= ObjectKey.Parse("c5718cd3-e284-4606-9971-0b3c3ff1fd23");
		/// <summary>
		/// The V1 and V2 monitoring modules have separate keys, and the application key below is a
		/// third. Nothing here links the two versions, so a check that should accept either must
		/// compare against both.
		/// </summary>
		public static readonly ObjectKey PerformanceMonitoringV1EspaceKey		= ObjectKey.Parse("073ab7cf-07e7-447c-93a9-5c9b2ce54c20");
		public static readonly ObjectKey LifeTimePerformanceMonitorAppKey		= ObjectKey.Parse("d6148c07-bcfd-4c52-8bef-c6271ba75665");
		//
		// LifeTimeSDK
		//
		public static readonly ObjectKey LifeTimeAuditEspaceKey					= ObjectKey.Parse("9c9e1b5d-4268-42fe-a2ac-464e00f5c5b0");
		public static readonly ObjectKey LifeTimeCoreESpaceKey					= ObjectKey.Parse("afe8a05e-761f-4668-91c7-1fe538a783d9");
		public static readonly ObjectKey LifeTimeMonitoringEspaceKey			= ObjectKey.Parse("e1d9fec6-7a7c-4cae-9077-943558c17dea");
		public static readonly ObjectKey LifeTimeSDKEspaceKey					= ObjectKey.Parse("53808920-d162-40f8-a6b1-07913b3df876");
		/// <summary>
		/// LifeTimeUtilsExtensionKey is the only extension key in this group. The rest name
		/// modules, except LifeTimeSDKAppKey, the group's application key.
		/// </summary>
		public static readonly ObjectKey LifeTimeUtilsExtensionKey				= ObjectKey.Parse("c9e58413-94aa-454a-828d-9d22c72da3c7");
		public static readonly ObjectKey LTResourcesEspaceKey					= ObjectKey.Parse("37d7ed20-269e-4760-a7fb-54f28fff8086");
		public static readonly ObjectKey LifeTimeSDKAppKey						= ObjectKey.Parse("9d9803cc-3579-4d53-8da3-41bef2f8a30a");

		//
		// BridaNia AI Core
		//
		public static readonly ObjectKey BridaNiaAICoreEspaceKey				= ObjectKey.Parse("1fd73246-7a31-4504-9995-5c43859f010f");
		/// <summary>
		/// The AI core module key and application key are separate values. The application text is
		/// uppercase and is passed to Parse unchanged.
		/// </summary>
		public static readonly ObjectKey BridaNiaAICoreApplicationKey			= ObjectKey.Parse("274F5591-6B1A-460C-9F15-258D46325B77");

		//
		// Workato Connector App
		//
		public static readonly ObjectKey WorkatoConnectorAppKey					= ObjectKey.Parse("10A807A4-34E5-4151-AA26-2A53E13A449C");
		//
		// Unknown ESpace
		public static readonly ObjectKey UnknownESpaceKey						= ObjectKey.Parse("98491838-7683-4e8b-9B69-EB979974F049");
		
		//
		// Tutorials
		//
		public static readonly ObjectKey TutorialsESpaceKey						= ObjectKey.Parse("5DXnj9J7fk64WvubcIOr5g");
		//
		// Templates
		public static readonly ObjectKey TemplatesESpaceKey						= ObjectKey.Parse("eQAQRHe5jUCKAEMBqEcUng");
		//
		// Style Guide
		public static readonly ObjectKey StyleGuideESpaceKey					= ObjectKey.Parse("te6IkOpICkKliUvm6wgOPg");
		//
		// Send SMS
		public static readonly ObjectKey ServiceDefaultTemplateESpaceKey		= ObjectKey.Parse("2JKAuBlv7keucNlFaFEg9A");
		//
		// CloudCenter
		public static readonly ObjectKey CloudCenterESpaceKey					= ObjectKey.Parse("_taF8hv83Eu4e7SeFTbIog");
		//
		// Regression Dashboard
		public static readonly ObjectKey RegressionDashboardESpaceKey			= ObjectKey.Parse("wkXqMedrJ06ontnYSn2cMw");
		//
		// Regression
		public static readonly ObjectKey RegressionESpaceKey					= ObjectKey.Parse("a25a13ff-64c9-4eba-b9e4-27f8fe303f60");
		/// <summary>
		/// RegressionProxyESpaceKey is separate from RegressionESpaceKey and from
		/// RegressionDashboardESpaceKey above, which uses the 22-character form.
		/// </summary>
		public static readonly ObjectKey RegressionProxyESpaceKey				= ObjectKey.Parse("d226939e-756f-4613-bd9b-bcdc142ee760");
		//
		// UserManagementProvider
		public static readonly ObjectKey UserManagementProviderEspaceKey		= ObjectKey.Parse("fca8504f-9b47-48a0-aa9a-4f145aadefa2");
		//
		// BridaNiaBeta
		//
		public static readonly ObjectKey BridaNiaBetaESpaceKey				= ObjectKey.Parse("783bce85-1613-4962-b81a-a9c87651bd6d");
		//
		// BranchingPrototype EAP
		//
		public static readonly ObjectKey BranchingPrototypeEAPESpaceKey			= ObjectKey.Parse("c3e28080-6ef8-48b3-8789-48078e9f7268");

		//
		//  Users
		//
		public static readonly ObjectKey UsersServicesEspaceKey					= ObjectKey.Parse("b9223c3c-3545-4ef5-ba54-6cbabc6f0700");
		/// <summary>
		/// UsersServicesEspaceKey and UsersLibraryEspaceKey are separate from UsersESpaceKey and
		/// UsersAppKey. The library's application key is declared further down, under the Setting
		/// heading, as UsersLibraryApplicationKey.
		/// </summary>
		public static readonly ObjectKey UsersLibraryEspaceKey					= ObjectKey.Parse("17e41b8c-34da-4ad2-a222-2fa592afe17a");
		//
		// insights probe
		//
		public static readonly ObjectKey InsightsProbeEspaceKey					= ObjectKey.Parse("e38e33cf-01db-4546-b877-add026cb0afe");
		/// <summary>
		/// The probe, its tests module and the probe core below are three different keys.
		/// </summary>
		public static readonly ObjectKey InsightsProbeTestsEspaceKey			= ObjectKey.Parse("992678dd-86ad-4948-bdab-72e13d0b99a3");
		//
		// insights probe core
		//
		public static readonly ObjectKey InsightsProbeCoreEspaceKey				= ObjectKey.Parse("a74cc2de-20f0-4842-b10d-6a5a6b8cbb2c");
		//
		// Datagrid Usability Package - BQRR3918
		//
		public static readonly ObjectKey DataGrid								= ObjectKey.Parse("5dda40d8-ddd1-4826-a376-37df13a07902");
		//
		// Custom screen templates
		//
		public static readonly ObjectKey CustomScreenTemplatesMobile			= ObjectKey.Parse("0da659a5-4eab-476b-b030-208100fcfece");
		/// <summary>
		/// The mobile and web custom screen template keys are separate values, so a check for
		/// custom screen templates in general must test both.
		/// </summary>
		public static readonly ObjectKey CustomScreenTemplatesWeb				= ObjectKey.Parse("67f224a6-5051-4f5e-81d1-a055ab678200");
		//
		// LifeTime ESpace for Cloud connection which notices configruation change and connects to cloud
		// 
		public static readonly ObjectKey LifeTimeCloudConnectorEspacekey			= ObjectKey.Parse("8673204d-971e-417a-a47b-dc348db68208");
		/// <summary>
		/// The matching application and solution keys for these modules are declared near the end
		/// of the class: LifeTimeCloudConnectorApplicationKey, CloudConnectAgentApplicationKey, the
		/// two related SolutionKey fields and CloudConnectAgentExtensionKey. None of them copies
		/// another, so each role has its own distinct value.
		/// </summary>
		public static readonly ObjectKey CloudOrchestrationAPIEspaceKey				= ObjectKey.Parse("a5bfde59-0300-4167-8204-0c6c101f80b1");
		public static readonly ObjectKey CloudConnectAgentEspacekey					= ObjectKey.Parse("f8405a1a-8016-4d37-aa2a-b66f5a2b6b9f");
		//
		// AnalyticsCollectorESpaceKey
		//
		public static readonly ObjectKey AnalyticsCollectorEspaceKey			 	= ObjectKey.Parse("322890d8-7cff-4beb-9fec-f4e23c692827");
		//
		// Multi-lingual functionality
		//
		public static readonly ObjectKey MultiLingualComponentESpace	 	= ObjectKey.Parse("cda85184-3315-43f4-84fc-b791cfc54ffd");
		//
		// Read-only demo application
		//
		public static readonly ObjectKey ReadOnlyTestESpaceKey					= ObjectKey.Parse("986b8330-2b38-4c8a-90cd-88cc88e8aaa7");
		/// <summary>
		/// The read-only test module and application keys differ, so recognising this demo by
		/// either identifier requires comparing against both.
		/// </summary>
		public static readonly ObjectKey ReadOnlyTestApplicationKey				= ObjectKey.Parse("d0b22b83-278e-47b6-93f9-c17d51a48159");
		
		
		//Platform runtime espace
		public static readonly ObjectKey RuntimeEntityModelEspaceKey= ObjectKey.Parse("e9932358-973d-4968-b66d-f985fa9f9a95");
		
		/// <summary>
		/// RuntimeAPIExtensionKey uses the 22-character form and differs from
		/// RuntimeEntityModelEspaceKey above and from PlatformRuntime_APIExtensionKey earlier; all
		/// three are distinct values.
		/// </summary>
		public static readonly ObjectKey RuntimeAPIExtensionKey		= ObjectKey.Parse("3GK0n0dLnUGhX89LEpjc9Q") ;
		
		//Platform Log Extension
		public static readonly ObjectKey PlatformLogExtensionKey	= ObjectKey.Parse("15921652-143d-4b42-8257-a4519bfb4f9d");		

		// UDP Log Extension
		public static readonly ObjectKey UDPLogsExtensionKey		= ObjectKey.Parse("120fd32d-3492-4fa8-8bff-0ebcecb080be");		

		// Dependency Analysis
		public static readonly ObjectKey DependencyAnalysisExtensionKey = ObjectKey.Parse("1AC6BFA7-F726-4CD9-A4AB-A7317E1A9658");		

		// Sanitization Library - LEGACY - deprecated in Platform Server 7.8
		public static readonly ObjectKey SanitizationExtensionKeyDeprecated					= ObjectKey.Parse("0E0EA4D5-17B7-45FC-82E6-1FD3140AF3F4");	

		/// <summary>
		/// The deprecated label exists only in names and comments, and these fields are as readable
		/// as any other. Code must choose between SanitizationExtensionKey and
		/// SanitizationExtensionKeyDeprecated itself, because a match against one never matches the
		/// other.
		/// </summary>
		public static readonly ObjectKey SanitizationVerifySqlLiteralKeyDeprecated 			= ObjectKey.Parse("390b1123-d1f3-4437-8102-fb0a452bfaea");		
		/// <summary>
		/// This key and the one above are parsed from their own text and do not coincide with the
		/// Sanitization_ keys declared under the BridaNiaUI Sanitization heading.
		/// </summary>
		public static readonly ObjectKey SanitizationVerifyJavascriptLiteralKeyDeprecated 	= ObjectKey.Parse("d83d20b7-b66b-446a-89f6-67cff49bd151");		

		// LIFETIME_BOOTSTRAP_EXTENSION_KEY_PARSED
		public static readonly ObjectKey SCBootstrapExtensionKey				= ObjectKey.Parse("94BADDE2-0440-4609-A4F9-7B04F6669DE0");

		// CC_AGENT_EXTENSION_KEY_PARSED
		public static readonly ObjectKey CloudConnectAgentExtensionKey			= ObjectKey.Parse("3e203f83-cfad-44ff-90eb-516d4014dd6e");

		// SAPDEVELOPMENTCOMPONENTS_APP_KEY_PARSED
		public static readonly ObjectKey SAPDevelopmentComponentsApplicationKey	= ObjectKey.Parse("b372f363-0cff-497e-bdf5-f6454e3fb93d");

		//
		// Other applications
		//
		public static readonly ObjectKey OthersApplicationKey					= ObjectKey.Parse("00000000-0000-0000-0000-006f74686572");

		//
		// Setting
		//
		public static readonly ObjectKey UserManagement						    = ObjectKey.Parse("DCD2112E-6FD7-48A5-8A97-F2A86DE294A5");
		/// <summary>
		/// UserManagement has no Key suffix. It differs from UserManagementProviderEspaceKey,
		/// LTUserManagementEspaceKey and the users keys, all of which are parsed separately.
		/// </summary>
		public static readonly ObjectKey UsersLibraryApplicationKey				= ObjectKey.Parse("88f52358-edfe-45bb-8376-9dddb21b8f68");
		public static readonly ObjectKey LifeTimeCloudConnectorApplicationKey	= ObjectKey.Parse("a2c93917-83a4-489a-867b-5cc3c5b0d25d");
		/// <summary>
		/// These application keys correspond by name to module keys declared earlier, such as
		/// CloudConnectAgentEspacekey, but none is copied from them. Each is parsed from its own
		/// text, so module and application comparisons stay separate.
		/// </summary>
		public static readonly ObjectKey CloudConnectAgentApplicationKey		= ObjectKey.Parse("e35e075e-42fa-4ffb-b190-5c2b8f7d9d58");
		public static readonly ObjectKey AnalyticsCollectorApplicationKey		= ObjectKey.Parse("e166149a-c27c-4cb9-b8cb-6e5107120a38");
		//
		// Solution keys
		//
		public static readonly ObjectKey LifeTimeCloudConnectorSolutionKey		= ObjectKey.Parse("5d5824e7-2f3a-4988-8168-84403b85bfb2");
		/// <summary>
		/// Solution keys are a further kind of identifier besides module, extension and application
		/// keys, yet they are still typed as ObjectKey, so only the name marks them as solutions.
		/// </summary>
		public static readonly ObjectKey CloudConnectAgentSolutionKey			= ObjectKey.Parse("1848575d-6336-4c2e-afab-4b3e8cf4f380");
		/// <summary>
		/// SystemComponentsSolutionKey differs from SystemComponentsAppKey declared earlier, so a
		/// solution lookup and an application lookup for system components need different fields.
		/// </summary>
		public static readonly ObjectKey SystemComponentsSolutionKey			= ObjectKey.Parse("cb0e2dae-a51f-45a4-9d1d-3fd570106491");

		/// <summary>
		/// EnterpriseManagerESpaceKey is declared outside any heading. Its position has no run-time
		/// effect, because only fields that copy another field depend on declaration order.
		/// </summary>
		public static readonly ObjectKey EnterpriseManagerESpaceKey				= ObjectKey.Parse("3136AC21-3073-405E-85DC-8FBC1E819BD9");

		// Platform 10 - Core with metadata caching
		public static readonly ObjectKey CheckLifetimeCacheMetamodelEspace_RQR1994 = ObjectKey.Parse("28f84ee7-33f3-4ea4-b3f4-9382b3994a91");

		#endregion
	}
}
