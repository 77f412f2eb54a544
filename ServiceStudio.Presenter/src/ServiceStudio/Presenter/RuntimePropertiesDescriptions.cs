/*
 * Registers display text for runtime property names in a static dictionary, then looks that text
 * up by bare name or by owner tag plus name. Each public field at the bottom calls MakeDescription
 * as its initializer, so the dictionary is filled as a side effect of static initialization. Both
 * GetDescription overloads read Descriptions, which forces that initialization before the first
 * lookup. The keys and their order match RuntimePropertiesOrder entry for entry.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public static class RuntimePropertiesDescriptions
    {
        /// <summary>
        /// Must stay declared above the fields that call MakeDescription: static initializers run
        /// in textual order, and a dictionary declared below them would still be null when the
        /// first MakeDescription call writes to it.
        /// </summary>
        private static readonly Dictionary<string, string> Descriptions = new Dictionary<string, string>();

        /// <summary>
        /// Uses the indexer rather than Add, so registering the same name twice keeps the later
        /// text instead of throwing during type initialization. Returns the text, so the calling
        /// field holds the description, not the key.
        /// </summary>
        private static string MakeDescription(string name, string description)
        {
            Descriptions[name] = description;

            return description;
        }

        /// <summary>
        /// The key is matched with the dictionary's default ordinal, case-sensitive comparer, so
        /// "valid" does not find "Valid".
        /// </summary>
        public static string GetDescription(string name)
        {
            return CollectionsExtensions.GetValueOrDefault(Descriptions, name);
        }

        /// <summary>
        /// Same lookup order as RuntimePropertiesOrder.GetOrder: first the "Owner_Name" key (dots
        /// of the tag replaced by '_'), then the bare name. Concrete custom object tags are first
        /// mapped to their owner.
        /// </summary>
        public static string GetDescription(string ownerTagName, string name)
        {
            // When the tag is a concrete custom object tag, the owner reported by
            // IsConcreteCustomObjectTag replaces it, so all concrete tags of one owner share that
            // owner's entries; the second out value is ignored.
            if (ownerTagName.IsConcreteCustomObjectTag(out var owner, out _))
            {
                ownerTagName = owner;
            }

            // Owner and name are joined with no separator after dots become underscores: owner
            // "WebWidgets.CheckBox" with name "Valid" builds "WebWidgets_CheckBoxValid", which
            // yields "No Selection Allowed".
            var description = CollectionsExtensions.GetValueOrDefault(Descriptions, ownerTagName.Replace('.', '_') + name);

            // Only a null result from the qualified lookup falls through. Owner "Nodes.SendEmail"
            // with name "Valid" has no "Nodes_SendEmailValid" key, so the bare "Valid" entry
            // supplies "Valid".
            return description ?? CollectionsExtensions.GetValueOrDefault(Descriptions, name);
        }

        /// <summary>
        /// Each key matches its field name, while the field holds the display text, which can
        /// differ: Indexer holds "# Indexer" but is registered under "Indexer".
        /// </summary>
        public static readonly string Current                   = MakeDescription("Current", "Current");
        public static readonly string Indexer                   = MakeDescription("Indexer", "# Indexer");
        public static readonly string EOF                       = MakeDescription("EOF", "EOF");
        public static readonly string BOF                       = MakeDescription("BOF", "BOF");
        public static readonly string CurrentRowNumber          = MakeDescription("CurrentRowNumber", "CurrentRowNumber");
        public static readonly string Length                    = MakeDescription("Length", "Length");
        public static readonly string Empty                     = MakeDescription("Empty", "Empty");
        public static readonly string Id                        = MakeDescription("Id", "Id");
        /// <summary>
        /// Owner-qualified keys like this one are reached through the two-argument overload, here
        /// with owner "Nodes.WebBlock" and name "RuntimeId". No bare "RuntimeId" key exists, so
        /// other owners have no fallback entry for that name.
        /// </summary>
        public static readonly string Nodes_WebBlockRuntimeId   = MakeDescription("Nodes_WebBlockRuntimeId", "Block Runtime Id");
        public static readonly string List                      = MakeDescription("List", "<List of>");
        public static readonly string Nodes_SimpleQueryList     = MakeDescription("Nodes_SimpleQueryList", "<List of>");
        public static readonly string Nodes_AdvancedQueryList   = MakeDescription("Nodes_AdvancedQueryList", "Advanced Query List");
        public static readonly string Count                     = MakeDescription("Count", "Count");
        public static readonly string IsDataFetched             = MakeDescription("IsDataFetched", "Is Data Fetched");
        public static readonly string HasFetchError             = MakeDescription("HasFetchError", "Has Fetch Error");
        /// <summary>
        /// Three owners map "Record" to the same text under separate keys. There is no bare
        /// "Record" key, so only these owners find a description for it.
        /// </summary>
        public static readonly string WebWidgets_EditRecordRecord= MakeDescription("WebWidgets_EditRecordRecord", "Record");
        public static readonly string WebWidgets_ShowRecordRecord= MakeDescription("WebWidgets_ShowRecordRecord", "Record");
        public static readonly string WebWidgets_CustomWidgetRecord= MakeDescription("WebWidgets_CustomWidgetRecord", "Record");
        public static readonly string LineCount                 = MakeDescription("LineCount", "Line Count");
        public static readonly string StartIndex                = MakeDescription("StartIndex", "Start Index");
        public static readonly string TypedValue                = MakeDescription("TypedValue", "Typed Value");
        public static readonly string SpecialListValue          = MakeDescription("SpecialListValue", "SpecialListValue");
        /// <summary>
        /// The bare "Valid" entry is the fallback for owners without their own key. The next six
        /// keys override it for specific owners; for example, owner "WebWidgets.ListBox" gets "No
        /// Selection Allowed (Single)".
        /// </summary>
        public static readonly string Valid                     = MakeDescription("Valid", "Valid");
        public static readonly string Nodes_WebBlockValid       = MakeDescription("Nodes_WebBlockValid", "Nodes_Valid");
        public static readonly string WebWidgets_CheckBoxValid  = MakeDescription("WebWidgets_CheckBoxValid", "No Selection Allowed");
        public static readonly string WebWidgets_ComboBoxValid  = MakeDescription("WebWidgets_ComboBoxValid", "No Selection Allowed");
        public static readonly string WebWidgets_ListBoxValid   = MakeDescription("WebWidgets_ListBoxValid", "No Selection Allowed (Single)");
        public static readonly string WebWidgets_EditRecordValid= MakeDescription("WebWidgets_EditRecordValid", "No Setting Allowed");
        public static readonly string WebWidgets_CustomWidgetValid = MakeDescription("WebWidgets_CustomWidgetValid", "No Setting Allowed");
        public static readonly string ValidationMessage         = MakeDescription("ValidationMessage", "Validation Message");
        public static readonly string ActivityId                = MakeDescription("ActivityId", "Activity Id");
        public static readonly string ProcessId                 = MakeDescription("ProcessId", "Process Id");
        public static readonly string StartedBy                 = MakeDescription("StartedBy", "Started By");
        public static readonly string StartedInstant            = MakeDescription("StartedInstant", "Started Instant");
        public static readonly string ClosedBy                  = MakeDescription("ClosedBy", "Closed By");
        public static readonly string ClosedInstant             = MakeDescription("ClosedInstant", "Closed Instant");
        public static readonly string Skipped                   = MakeDescription("Skipped", "Skipped");
        public static readonly string Expired                   = MakeDescription("Expired", "Expired");
        public static readonly string Nodes_SendEmailEmailId    = MakeDescription("Nodes_SendEmailEmailId", "Email Id");
        public static readonly string Data                      = MakeDescription("Data", "Data");
        public static readonly string JSON                      = MakeDescription("JSON", "JSON");
        public static readonly string Content                   = MakeDescription("Content", "Content");
        public static readonly string Type                      = MakeDescription("Type", "Type");
        public static readonly string Filename                  = MakeDescription("Filename", "Filename");
        public static readonly string ImageURL                  = MakeDescription("ImageURL", "Image URL");
        public static readonly string ResourceURL               = MakeDescription("ResourceURL", "Resource URL");
        public static readonly string ScriptURL                 = MakeDescription("ScriptURL", "Script URL");
        public static readonly string Schedule                  = MakeDescription("Schedule", "Schedule");
        public static readonly string NextRun                   = MakeDescription("NextRun", "Next Run");
        public static readonly string LastRun                   = MakeDescription("LastRun", "Last Run");
        public static readonly string Nodes_ErrorHandlerExceptionMessage = MakeDescription("Nodes_ErrorHandlerExceptionMessage", "Exception Message");

    }
}
