/*
 * Defines a fixed set of message ids, each a single shared object keyed by a string. The
 * constructor is private, so the static fields below are the only instances. Parse maps a key
 * string back to the matching field, and equality and hashing compare only the key. GetMessage
 * hands the id and its arguments to MessageDefinition, and the explicit MessageId members supply a
 * resource base name and the key.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    /// <summary>
    /// These are the different messages ids that can be returned by Service Studio when
    /// something goes wrong. Each id has a corresponding resource identifier in the
    /// generated model message resources.
    /// </summary>
    public sealed class ModelMessageId : MessageId
    {
        /// <summary>
        /// Set once in the constructor, and every instance here is built from a non-null literal,
        /// so the hashing and equality below never see null.
        /// </summary>
        private readonly string messageId;

        /// <summary>
        /// Private, so callers cannot create new ids and must use the static fields or Parse.
        /// </summary>
        private ModelMessageId(string messageId)
        {
            this.messageId = messageId;
        }

        /// <summary>
        /// Exposes the raw key, e.g. "FileLockedError" for FileLockedError, without the prefix that
        /// ToString adds.
        /// </summary>
        public string Id => messageId;

        /// <summary>
        /// Prefixes the key for display, so FileLockedError prints as
        /// "ModelMessageId.FileLockedError".
        /// </summary>
        public override string ToString()
        {
            return "ModelMessageId." + messageId;
        }

        /// <summary>
        /// Hashes the key alone, which matches Equals, so two ids with the same key give the same
        /// hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return messageId.GetHashCode();
        }

        /// <summary>
        /// Equal only to another ModelMessageId with the same key under ordinal string comparison;
        /// the as cast turns null or any other type into a false result.
        /// </summary>
        public override bool Equals(object obj)
        {
            ModelMessageId otherMessageId = obj as ModelMessageId;
            return otherMessageId != null && messageId == otherMessageId.messageId;
        }

        /// <summary>
        /// Explicit implementation, reachable only through a MessageId reference, and it returns
        /// the same key as Id.
        /// </summary>
        string MessageId.IdInResourceBaseName => messageId;

        /// <summary>
        /// Returns the same base name for every instance, so only the key tells one id from another
        /// through this interface.
        /// </summary>
        string MessageId.ResourcesBaseName => "ServiceStudio.Framework.Model.Generated.ModelMessageIdResources.Generated";

        /// <summary>
        /// The message of this id with the arguments put in its placeholders.
        /// </summary>
        public MessageDefinition GetMessage(params string[] args)
        {
            // Passes this id and the arguments on unchanged; when called with no arguments, params
            // supplies an empty array.
            return MessageDefinition.GetMessage(this, args);
        }

        /// <summary>
        /// Matches the exact, case-sensitive key and returns the shared static field, so
        /// Parse("FileLockedError") is the same object as FileLockedError. An input of
        /// "filelockederror", an unknown key or null falls to default and returns null. Each static
        /// field below has a case here, so a new field needs a matching case or Parse will return
        /// null for it.
        /// </summary>
        public static ModelMessageId Parse(string messageId)
        {
            switch (messageId)
            {
                // Each case returns the existing field rather than constructing a new one, which
                // keeps one object per key.
                case "UDFOutputRequiredWhenSetting": return UDFOutputRequiredWhenSetting;

                case "UDFOneOutputOnlyWhenSetting": return UDFOneOutputOnlyWhenSetting;

                case "StaticEntityAutoNumberLost": return StaticEntityAutoNumberLost;

                case "Image_UnsupportedFormat": return Image_UnsupportedFormat;

                case "Image_UnsupportedFormatWithName": return Image_UnsupportedFormatWithName;

                case "Image_MultipleImagesWithUnsupportedFormat": return Image_MultipleImagesWithUnsupportedFormat;

                case "LangResource_ErrorMaxLength": return LangResource_ErrorMaxLength;

                case "LangResource_UnmatchedRows": return LangResource_UnmatchedRows;

                // IPP messages
                case "IPPErrorNotConnected": return IPPErrorNotConnected;

                case "IPPErrorServicesAvailable": return IPPErrorServicesAvailable;

                case "IPPErrorServicesUnavailable": return IPPErrorServicesUnavailable;

                case "LicenseViolated": return LicenseViolated;

                // WSDL import
                case "WSDL_ImportError": return WSDL_ImportError;

                case "WSDL_ImportWarning": return WSDL_ImportWarning;

                case "WSDL_ImportError_NoServices": return WSDL_ImportError_NoServices;

                case "WSDL_CodeDomImportError": return WSDL_CodeDomImportError;

                case "WSDL_RecursiveType": return WSDL_RecursiveType;

                case "WSDL_UnsupportedType": return WSDL_UnsupportedType;

                case "WSDL_UnsupportedParameterType": return WSDL_UnsupportedParameterType;

                case "WSDL_NotConnectedToEnvironment": return WSDL_NotConnectedToEnvironment;

                case "WSDL_LicenseWithoutSAP": return WSDL_LicenseWithoutSAP;

                case "InvalidType": return InvalidType;

                case "InvalidScaffoldOperation": return InvalidScaffoldOperation;

                case "UnableToScaffoldEntityWithoutScreenTemplates": return UnableToScaffoldEntityWithoutScreenTemplates;

                case "UnableToScaffoldEntityWhileScreenTemplatesAreLoading": return UnableToScaffoldEntityWhileScreenTemplatesAreLoading;

                case "ErrorScaffoldOperation": return ErrorScaffoldOperation;

                case "UnableToScaffoldEntityWithoutId": return UnableToScaffoldEntityWithoutId;

                case "UnableToScaffoldStaticEntities": return UnableToScaffoldStaticEntities;

                case "UnableToScaffoldEntitiesFromExtensions": return UnableToScaffoldEntitiesFromExtensions;

                case "FileGenericReadError": return FileGenericReadError;

                case "FileLockedError": return FileLockedError;

                case "FileLockedErrorRetry": return FileLockedErrorRetry;

                case "FileAccessDeniedError": return FileAccessDeniedError;

                case "FileGenericWriteError": return FileGenericWriteError;

                case "InvalidTemplate": return InvalidTemplate;

                case "HasNotificationsChangeMessageAdded": return HasNotificationsChangeMessageAdded;

                case "HasNotificationsChangeMessageRemoved": return HasNotificationsChangeMessageRemoved;

                case "HasInputsChangeMessage": return HasInputsChangeMessage;

                case "IndexerSuggestionNewObjectsNeeded": return IndexerSuggestionNewObjectsNeeded;

                case "IndexerSuggestionNewObjectNeeded": return IndexerSuggestionNewObjectNeeded;

                case "Load_HigherLUVRequired": return Load_HigherLUVRequired;

                case "Load_UnsupportedModelFeatures": return Load_UnsupportedModelFeatures;

                case "Move_Paste_EmailToFlowWithLargeTheme": return Move_Paste_EmailToFlowWithLargeTheme;

                case "ChangeThemeOfFlowWithEmails_Incompatible": return ChangeThemeOfFlowWithEmails_Incompatible;

                case "SetSitePropertyAsSecret": return SetSitePropertyAsSecret;

                case "SetSitePropertyAsNonSecret": return SetSitePropertyAsNonSecret;
                
                // Unknown keys give null rather than an exception, so callers must check the
                // result.
                default: return null;
            }
        }

        /// <summary>
        /// Each field passes its own name as the key, so the field name, the Parse case and
        /// IdInResourceBaseName all hold the same text; static initialization sets these fields
        /// before Parse first reads them.
        /// </summary>
        public static readonly ModelMessageId UDFOutputRequiredWhenSetting = new ModelMessageId("UDFOutputRequiredWhenSetting");
        public static readonly ModelMessageId UDFOneOutputOnlyWhenSetting = new ModelMessageId("UDFOneOutputOnlyWhenSetting");
        public static readonly ModelMessageId StaticEntityAutoNumberLost = new ModelMessageId("StaticEntityAutoNumberLost");
        public static readonly ModelMessageId Image_UnsupportedFormat = new ModelMessageId("Image_UnsupportedFormat");
        public static readonly ModelMessageId Image_UnsupportedFormatWithName = new ModelMessageId("Image_UnsupportedFormatWithName");
        public static readonly ModelMessageId Image_MultipleImagesWithUnsupportedFormat = new ModelMessageId("Image_MultipleImagesWithUnsupportedFormat");
        public static readonly ModelMessageId LangResource_ErrorMaxLength = new ModelMessageId("LangResource_ErrorMaxLength");
        public static readonly ModelMessageId LangResource_UnmatchedRows = new ModelMessageId("LangResource_UnmatchedRows");

        // IPP messages
        public static readonly ModelMessageId IPPErrorNotConnected = new ModelMessageId("IPPErrorNotConnected");
        /// <summary>
        /// Like the others, this is a single shared object, so reference comparison and Equals
        /// agree, because Parse returns this same field.
        /// </summary>
        public static readonly ModelMessageId IPPErrorServicesAvailable = new ModelMessageId("IPPErrorServicesAvailable");
        public static readonly ModelMessageId IPPErrorServicesUnavailable = new ModelMessageId("IPPErrorServicesUnavailable");
        public static readonly ModelMessageId LicenseViolated = new ModelMessageId("LicenseViolated");

        // WSDL import
        public static readonly ModelMessageId WSDL_ImportError = new ModelMessageId("WSDL_ImportError");
        /// <summary>
        /// Parse and Equals use the key, not the field's position in this group, so reordering
        /// these fields changes nothing.
        /// </summary>
        public static readonly ModelMessageId WSDL_ImportWarning = new ModelMessageId("WSDL_ImportWarning");
        public static readonly ModelMessageId WSDL_ImportError_NoServices = new ModelMessageId("WSDL_ImportError_NoServices");
        public static readonly ModelMessageId WSDL_CodeDomImportError = new ModelMessageId("WSDL_CodeDomImportError");
        public static readonly ModelMessageId WSDL_RecursiveType = new ModelMessageId("WSDL_RecursiveType");
        public static readonly ModelMessageId WSDL_UnsupportedType = new ModelMessageId("WSDL_UnsupportedType");
        public static readonly ModelMessageId WSDL_UnsupportedParameterType = new ModelMessageId("WSDL_UnsupportedParameterType");
        public static readonly ModelMessageId WSDL_NotConnectedToEnvironment = new ModelMessageId("WSDL_NotConnectedToEnvironment");
        public static readonly ModelMessageId WSDL_LicenseWithoutSAP = new ModelMessageId("WSDL_LicenseWithoutSAP");

        /// <summary>
        /// Renaming the field alone leaves its key, its Parse case string and its resource key as
        /// the old text.
        /// </summary>
        public static readonly ModelMessageId InvalidType = new ModelMessageId("InvalidType");

        /// <summary>
        /// Key strings are case-sensitive input to Parse: "InvalidScaffoldOperation" resolves, and
        /// any other casing returns null.
        /// </summary>
        public static readonly ModelMessageId InvalidScaffoldOperation = new ModelMessageId("InvalidScaffoldOperation");
        public static readonly ModelMessageId UnableToScaffoldEntityWithoutScreenTemplates = new ModelMessageId("UnableToScaffoldEntityWithoutScreenTemplates");
        public static readonly ModelMessageId UnableToScaffoldEntityWhileScreenTemplatesAreLoading = new ModelMessageId("UnableToScaffoldEntityWhileScreenTemplatesAreLoading");
        public static readonly ModelMessageId ErrorScaffoldOperation = new ModelMessageId("ErrorScaffoldOperation");
        public static readonly ModelMessageId UnableToScaffoldEntityWithoutId = new ModelMessageId("UnableToScaffoldEntityWithoutId");
        public static readonly ModelMessageId UnableToScaffoldStaticEntities = new ModelMessageId("UnableToScaffoldStaticEntities");
        public static readonly ModelMessageId UnableToScaffoldEntitiesFromExtensions = new ModelMessageId("UnableToScaffoldEntitiesFromExtensions");
        // The help topic linked from the scaffolding failure (a help id for Documentation.GetHelpUrl;
        // 0 opens the help home page). chosen: the tree holds no value for this
        public const int ErrorCreatingScaffoldScreen = 0;

        /// <summary>
        /// Parse("FileLockedErrorRetry") returns the retry field, not FileLockedError, because the
        /// switch matches whole strings.
        /// </summary>
        public static readonly ModelMessageId FileGenericReadError = new ModelMessageId("FileGenericReadError");
        public static readonly ModelMessageId FileLockedError = new ModelMessageId("FileLockedError");
        public static readonly ModelMessageId FileLockedErrorRetry = new ModelMessageId("FileLockedErrorRetry");
        public static readonly ModelMessageId FileAccessDeniedError = new ModelMessageId("FileAccessDeniedError");
        public static readonly ModelMessageId FileGenericWriteError = new ModelMessageId("FileGenericWriteError");

        public static readonly ModelMessageId InvalidTemplate = new ModelMessageId("InvalidTemplate");

        /// <summary>
        /// The Added and Removed variants differ only in their key, so Equals treats them as
        /// distinct ids.
        /// </summary>
        public static readonly ModelMessageId HasNotificationsChangeMessageAdded = new ModelMessageId("HasNotificationsChangeMessageAdded");
        public static readonly ModelMessageId HasNotificationsChangeMessageRemoved = new ModelMessageId("HasNotificationsChangeMessageRemoved");
        public static readonly ModelMessageId HasInputsChangeMessage = new ModelMessageId("HasInputsChangeMessage");

        /// <summary>
        /// Keys that differ by one letter, Objects versus Object, are still different ids for
        /// Parse, Equals and hashing.
        /// </summary>
        public static readonly ModelMessageId IndexerSuggestionNewObjectsNeeded = new ModelMessageId("IndexerSuggestionNewObjectsNeeded");
        public static readonly ModelMessageId IndexerSuggestionNewObjectNeeded = new ModelMessageId("IndexerSuggestionNewObjectNeeded");

        /// <summary>
        /// The field is static readonly, so the reference cannot be reassigned after type
        /// initialization.
        /// </summary>
        public static readonly ModelMessageId Load_HigherLUVRequired = new ModelMessageId("Load_HigherLUVRequired");

        public static readonly ModelMessageId Load_UnsupportedModelFeatures = new ModelMessageId("Load_UnsupportedModelFeatures");

        public static readonly ModelMessageId Move_Paste_EmailToFlowWithLargeTheme = new ModelMessageId("Move_Paste_EmailToFlowWithLargeTheme");

        public static readonly ModelMessageId ChangeThemeOfFlowWithEmails_Incompatible = new ModelMessageId("ChangeThemeOfFlowWithEmails_Incompatible");

        /// <summary>
        /// Paired with SetSitePropertyAsNonSecret below, and each of the two has its own Parse case
        /// and resource key.
        /// </summary>
        public static readonly ModelMessageId SetSitePropertyAsSecret = new ModelMessageId("SetSitePropertyAsSecret");

        /// <summary>
        /// To add another id, declare a new field here with its string equal to its name, and add a
        /// matching case in Parse.
        /// </summary>
        public static readonly ModelMessageId SetSitePropertyAsNonSecret = new ModelMessageId("SetSitePropertyAsNonSecret");
    }
}
