/*
 * Defines a closed set of message identifiers for the runtime's MessageId interface, each a static
 * instance holding one string key. The private constructor means the static fields are the only
 * instances there are. Parse maps a key string back to the field of the same name, and equality
 * and hashing compare only the key. Every instance reports the same constant resource base name,
 * plus its own key as its id inside that base. Adding an identifier takes both a new static field
 * and a matching case in Parse; without the case, Parse returns null for the new key.
 */
namespace ServiceStudio.Commands
{
	using global::System;

	using BridaNia.RuntimeCommon;

	/// <summary>
	/// Sealed, so no subclass can add instances beyond the static fields below, and the `as` test
	/// in Equals only ever matches this exact type.
	/// </summary>
	public sealed class CommandMessageId : MessageId
	{
		/// <summary>
		/// The key is set once in the constructor and never changes. It is never null for the
		/// shipped instances, since each one passes a string literal.
		/// </summary>
		private readonly string messageId;

		/// <summary>
		/// Id exposes the raw key, e.g. "WarningsInPaste" for WarningsInPaste. This is the same
		/// text Parse accepts, so Parse(x.Id) returns x for every static instance declared here.
		/// </summary>
		public string Id => messageId;

		/// <summary>
		/// Private, so callers get instances only by naming a static field or through Parse.
		/// </summary>
		private CommandMessageId (string messageId)
		{
			this.messageId = messageId;
		}

		public override string ToString ()
		{
			// Prefixes the type name, e.g. SelectConversion prints
			// "CommandMessageId.SelectConversion".
			return $"{nameof(CommandMessageId)}.{messageId}";
		}

		public override int GetHashCode ()
		{
			// Hashes the key alone, matching Equals, so instances behave consistently as
			// dictionary or set keys.
			return messageId.GetHashCode();
		}

		public override bool Equals (Object obj)
		{
			// `as` yields null for a null argument or any other type, so Equals returns false for
			// those rather than throwing.
			CommandMessageId commandMessageId = obj as CommandMessageId;
			// Compares keys with ordinal, case-sensitive string equality. Each key has exactly one
			// static instance, so for the shipped set this gives the same answer as reference
			// equality.
			return commandMessageId != null && messageId == commandMessageId.messageId;
		}

		/// <summary>
		/// An explicit interface implementation, reachable only through a MessageId reference and
		/// not as a member of CommandMessageId.
		/// </summary>
		string MessageId.IdInResourceBaseName
		{
			get
			{
				// Returns the bare key, without the type-name prefix that ToString adds.
				return messageId;
			}
		}

		string MessageId.ResourcesBaseName
		{
			get
			{
				// Every instance returns this same constant; only the key distinguishes one
				// instance from another.
				return "ServiceStudio.BuiltInBehaviors.Commands.Generated.CommandMessageIdResources.Generated";
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive. For example, "invalidpasteversion" or
		/// "InvalidPasteVersion " (with a trailing space) matches no case and returns null.
		/// </summary>
		public static CommandMessageId Parse(String messageId)
		{
			// A null argument matches no case and falls through to default, so Parse(null) returns
			// null instead of throwing.
			switch (messageId)
			{
				// Each case returns the field whose name and key are the same text as the case
				// label. New keys must follow this pattern.
				case "InvalidPasteVersion":
					return InvalidPasteVersion;
				case "InvalidPasteModelFeatures":
					return InvalidPasteModelFeatures;
				case "InvalidPasteElements":
					return InvalidPasteElements;
				case "WarningsInPaste":
					return WarningsInPaste;
				case "SelectConversion":
					return SelectConversion;
				case "SingletonToOverrideInPaste":
					return SingletonToOverrideInPaste;
				case "UDFOneOutputOnlyWhenRemoving":
					return UDFOneOutputOnlyWhenRemoving;
				case "UDFOneOutputOnlyWhenAdding":
					return UDFOneOutputOnlyWhenAdding;
				case "Image_AddingLocalizedImage":
					return Image_AddingLocalizedImage;
				case "Image_AddingLocalizedImageWithName":
					return Image_AddingLocalizedImageWithName;
				case "Image_AddingLocalizedImageToExistingUnlocalized":
					return Image_AddingLocalizedImageToExistingUnlocalized;
				case "Image_AddingLocalizedImageToExistingUnlocalizedWithName":
					return Image_AddingLocalizedImageToExistingUnlocalizedWithName;
				case "Resource_AddingImage":
					return Resource_AddingImage;
				case "Resource_AddingImageWithName":
					return Resource_AddingImageWithName;
				case "Resource_AddingLocalizedImage":
					return Resource_AddingLocalizedImage;
				case "Resource_AddingLocalizedImageWithName":
					return Resource_AddingLocalizedImageWithName;
				case "Resource_AddingLocalizedImageToExistingUnlocalized":
					return Resource_AddingLocalizedImageToExistingUnlocalized;
				case "Resource_AddingLocalizedImageToExistingUnlocalizedWithName":
					return Resource_AddingLocalizedImageToExistingUnlocalizedWithName;
				case "Resource_AddingRepeatedFile":
					return Resource_AddingRepeatedFile;
				case "Resource_AddingRepeatedFileWithName":
					return Resource_AddingRepeatedFileWithName;
				case "Resource_AddingMultipleImages":
					return Resource_AddingMultipleImages;
				case "Resource_AddingMultipleRepeatedFile":
					return Resource_AddingMultipleRepeatedFile;
				case "LangResources_SelectExporter":
					return LangResources_SelectExporter;
				case "LangResources_UnsupportedLanguageResourcesFormat":
					return LangResources_UnsupportedLanguageResourcesFormat;
				case "LangResources_WrongResXFilenameFormat":
					return LangResources_WrongResXFilenameFormat;
				case "LangResources_UnknownCulture":
					return LangResources_UnknownCulture;
				case "LangResources_CorruptedResX":
					return LangResources_CorruptedResX;
				case "LangResource_WrongExcelFormat":
					return LangResource_WrongExcelFormat;
				case "LangResource_ErrorLoadingExcel":
					return LangResource_ErrorLoadingExcel;
				case "LangResource_WrongCultureName":
					return LangResource_WrongCultureName;
				case "LangResource_ErrorSavingExcel":
					return LangResource_ErrorSavingExcel;
				case "LangResource_ErrorSavingResx":
					return LangResource_ErrorSavingResx;
				case "LangResource_FileExported":
					return LangResource_FileExported;
				case "LangResource_FileOverwrite":
					return LangResource_FileOverwrite;
				case "LangResource_MultipleFilesOverwrite":
					return LangResource_MultipleFilesOverwrite;
				case "Excel_Error":
					return Excel_Error;
				case "Excel_Bootstrap":
					return Excel_Bootstrap;
				case "Excel_BootstrapError":
					return Excel_BootstrapError;
				case "ImportNewEntitieFromExcel":
					return ImportNewEntitieFromExcel;
				case "ImportFromExcel_CreateOrUpdate":
					return ImportFromExcel_CreateOrUpdate;
				case "OfflineSync_ReplaceEntityActions":
					return OfflineSync_ReplaceEntityActions;
				case "ExtractToAction_Preparation":
					return ExtractToAction_Preparation;
				case "ExtractToAction_DisallowedNodes":
					return ExtractToAction_DisallowedNodes;
				case "ExtractToAction_NotClosedGraph":
					return ExtractToAction_NotClosedGraph;
				case "ExtractToAction_DisallowedLastNodes":
					return ExtractToAction_DisallowedLastNodes;
				case "MergeAssigns_NotConsecutive":
					return MergeAssigns_NotConsecutive;
				case "EmailWithBigTheme":
					return EmailWithBigTheme;
				// Unknown keys produce null rather than an exception, so callers must check the
				// result before using it.
				default:
					return null;
			}
		}
		
		/// <summary>
		/// Static readonly initializers run before any static member of the class is first used.
		/// Parse therefore never hands back a field that is still null.
		/// </summary>
		public static readonly CommandMessageId InvalidPasteVersion = new CommandMessageId("InvalidPasteVersion");
		public static readonly CommandMessageId InvalidPasteModelFeatures = new CommandMessageId("InvalidPasteModelFeatures");
		public static readonly CommandMessageId InvalidPasteElements = new CommandMessageId("InvalidPasteElements");
		public static readonly CommandMessageId WarningsInPaste = new CommandMessageId("WarningsInPaste");
		public static readonly CommandMessageId SelectConversion = new CommandMessageId("SelectConversion");
		public static readonly CommandMessageId SingletonToOverrideInPaste = new CommandMessageId("SingletonToOverrideInPaste");
		public static readonly CommandMessageId UDFOneOutputOnlyWhenRemoving = new CommandMessageId("UDFOneOutputOnlyWhenRemoving");
		public static readonly CommandMessageId UDFOneOutputOnlyWhenAdding = new CommandMessageId("UDFOneOutputOnlyWhenAdding");
		public static readonly CommandMessageId Image_AddingLocalizedImage = new CommandMessageId("Image_AddingLocalizedImage");
		public static readonly CommandMessageId Image_AddingLocalizedImageWithName = new CommandMessageId("Image_AddingLocalizedImageWithName");
		public static readonly CommandMessageId Image_AddingLocalizedImageToExistingUnlocalized = new CommandMessageId("Image_AddingLocalizedImageToExistingUnlocalized");
		public static readonly CommandMessageId Image_AddingLocalizedImageToExistingUnlocalizedWithName = new CommandMessageId("Image_AddingLocalizedImageToExistingUnlocalizedWithName");
		public static readonly CommandMessageId Resource_AddingImage = new CommandMessageId("Resource_AddingImage");
		public static readonly CommandMessageId Resource_AddingImageWithName = new CommandMessageId("Resource_AddingImageWithName");
		public static readonly CommandMessageId Resource_AddingLocalizedImage = new CommandMessageId("Resource_AddingLocalizedImage");
		public static readonly CommandMessageId Resource_AddingLocalizedImageWithName = new CommandMessageId("Resource_AddingLocalizedImageWithName");
		public static readonly CommandMessageId Resource_AddingLocalizedImageToExistingUnlocalized = new CommandMessageId("Resource_AddingLocalizedImageToExistingUnlocalized");
		public static readonly CommandMessageId Resource_AddingLocalizedImageToExistingUnlocalizedWithName = new CommandMessageId("Resource_AddingLocalizedImageToExistingUnlocalizedWithName");
		public static readonly CommandMessageId Resource_AddingRepeatedFile = new CommandMessageId("Resource_AddingRepeatedFile");
		public static readonly CommandMessageId Resource_AddingRepeatedFileWithName = new CommandMessageId("Resource_AddingRepeatedFileWithName");
		public static readonly CommandMessageId Resource_AddingMultipleImages = new CommandMessageId("Resource_AddingMultipleImages");
		public static readonly CommandMessageId Resource_AddingMultipleRepeatedFile = new CommandMessageId("Resource_AddingMultipleRepeatedFile");
		public static readonly CommandMessageId LangResources_SelectExporter = new CommandMessageId("LangResources_SelectExporter");
		public static readonly CommandMessageId LangResources_UnsupportedLanguageResourcesFormat = new CommandMessageId("LangResources_UnsupportedLanguageResourcesFormat");
		public static readonly CommandMessageId LangResources_WrongResXFilenameFormat = new CommandMessageId("LangResources_WrongResXFilenameFormat");
		public static readonly CommandMessageId LangResources_UnknownCulture = new CommandMessageId("LangResources_UnknownCulture");
		public static readonly CommandMessageId LangResources_CorruptedResX = new CommandMessageId("LangResources_CorruptedResX");
		public static readonly CommandMessageId LangResource_WrongExcelFormat = new CommandMessageId("LangResource_WrongExcelFormat");
		public static readonly CommandMessageId LangResource_ErrorLoadingExcel = new CommandMessageId("LangResource_ErrorLoadingExcel");
		public static readonly CommandMessageId LangResource_WrongCultureName = new CommandMessageId("LangResource_WrongCultureName");
		public static readonly CommandMessageId LangResource_ErrorSavingExcel = new CommandMessageId("LangResource_ErrorSavingExcel");
		public static readonly CommandMessageId LangResource_ErrorSavingResx = new CommandMessageId("LangResource_ErrorSavingResx");
		public static readonly CommandMessageId LangResource_FileExported = new CommandMessageId("LangResource_FileExported");
		public static readonly CommandMessageId LangResource_FileOverwrite = new CommandMessageId("LangResource_FileOverwrite");
		public static readonly CommandMessageId LangResource_MultipleFilesOverwrite = new CommandMessageId("LangResource_MultipleFilesOverwrite");
		public static readonly CommandMessageId Excel_Error = new CommandMessageId("Excel_Error");
		public static readonly CommandMessageId Excel_Bootstrap = new CommandMessageId("Excel_Bootstrap");
		public static readonly CommandMessageId Excel_BootstrapError = new CommandMessageId("Excel_BootstrapError");
		public static readonly CommandMessageId ImportNewEntitieFromExcel = new CommandMessageId("ImportNewEntitieFromExcel");
		public static readonly CommandMessageId ImportFromExcel_CreateOrUpdate = new CommandMessageId("ImportFromExcel_CreateOrUpdate");
		public static readonly CommandMessageId OfflineSync_ReplaceEntityActions = new CommandMessageId("OfflineSync_ReplaceEntityActions");
		public static readonly CommandMessageId ExtractToAction_Preparation = new CommandMessageId("ExtractToAction_Preparation");
		public static readonly CommandMessageId ExtractToAction_DisallowedNodes = new CommandMessageId("ExtractToAction_DisallowedNodes");
		public static readonly CommandMessageId ExtractToAction_NotClosedGraph = new CommandMessageId("ExtractToAction_NotClosedGraph");
		public static readonly CommandMessageId ExtractToAction_DisallowedLastNodes = new CommandMessageId("ExtractToAction_DisallowedLastNodes");
		public static readonly CommandMessageId MergeAssigns_NotConsecutive = new CommandMessageId("MergeAssigns_NotConsecutive");
		public static readonly CommandMessageId EmailWithBigTheme = new CommandMessageId("EmailWithBigTheme");
	}
}
