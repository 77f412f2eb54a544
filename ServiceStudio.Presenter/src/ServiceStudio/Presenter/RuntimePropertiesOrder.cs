/*
 * Gives each runtime property name a fixed sort position in a static dictionary, then looks
 * positions up by bare name or by owner tag plus name. The public fields call MakeOrder as their
 * initializers, so the dictionary fills during static initialization, before GetOrder or any read
 * of Orders sees it. Tag numbers run from 1 to 51 in declaration order. The keys mirror
 * RuntimePropertiesDescriptions one for one.
 */
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public static class RuntimePropertiesOrder
    {
        /// <summary>
        /// Public and also read by GetOrder. Like the descriptions dictionary, it must stay above
        /// the initializers that write to it, or the first MakeOrder call would find it null.
        /// </summary>
        public static readonly Dictionary<string, InteractionItemOrder> Orders = new Dictionary<string, InteractionItemOrder>();

        /// <summary>
        /// Every entry gets -1 as its first constructor argument and the caller's number as its
        /// second, so entries differ only by tag number. The indexer overwrites a duplicate name
        /// rather than throwing.
        /// </summary>
        private static InteractionItemOrder MakeOrder(string name, int tagNum)
        {
            var order = new InteractionItemOrder(-1, tagNum);

            Orders[name] = order;

            return order;
        }

        /// <summary>
        /// The key is matched ordinally and case-sensitively; owner-qualified keys such as
        /// "Nodes_WebBlockValid" can also be passed here directly.
        /// </summary>
        public static InteractionItemOrder GetOrder(string name)
        {
            return CollectionsExtensions.GetValueOrDefault(Orders, name);
        }

        /// <summary>
        /// Tries the owner-qualified key first, then falls back to the bare name. For example,
        /// owner "X.Y" with name "Valid" looks up "X_YValid" (dots of the tag replaced by '_') and, when
        /// that is missing, "Valid", which gives tag 23.
        /// </summary>
        public static InteractionItemOrder GetOrder(string ownerTagName, string name)
        {
            // Concrete custom object tags are folded to their owner first, so they share that
            // owner's positions.
            if (ownerTagName.IsConcreteCustomObjectTag(out var owner, out _))
            {
                ownerTagName = owner;
            }

            // With owner "WebWidgets.ListBox" and name "Valid" this builds
            // "WebWidgets_ListBoxValid", which gives tag 27 and places the property after the
            // generic Valid at 23.
            var order = CollectionsExtensions.GetValueOrDefault(Orders, ownerTagName.Replace('.', '_') + name);

            // A miss is recognised by equality with the default InteractionItemOrder rather than
            // by null. Only then does the bare name decide; if that is missing too, the result is
            // whatever GetValueOrDefault yields.
            return order.Equals(default(InteractionItemOrder)) ? CollectionsExtensions.GetValueOrDefault(Orders, name) : order;
        }

        /// <summary>
        /// Tag numbers rise by one in declaration order with no gaps. Inserting a property means
        /// renumbering the ones after it so each tag stays unique, and adding the matching entry in
        /// RuntimePropertiesDescriptions.
        /// </summary>
        public static readonly InteractionItemOrder Current           = MakeOrder("Current", 1);
        public static readonly InteractionItemOrder Indexer           = MakeOrder("Indexer", 2);
        public static readonly InteractionItemOrder EOF               = MakeOrder("EOF", 3);
        public static readonly InteractionItemOrder BOF               = MakeOrder("BOF", 4);
        public static readonly InteractionItemOrder CurrentRowNumber  = MakeOrder("CurrentRowNumber", 5);
        public static readonly InteractionItemOrder Length            = MakeOrder("Length", 6);
        public static readonly InteractionItemOrder Empty             = MakeOrder("Empty", 7);
        public static readonly InteractionItemOrder Id                = MakeOrder("Id", 8);
        public static readonly InteractionItemOrder Nodes_WebBlockRuntimeId = MakeOrder("Nodes_WebBlockRuntimeId", 9);
        public static readonly InteractionItemOrder List              = MakeOrder("List", 10);
        public static readonly InteractionItemOrder Nodes_SimpleQueryList = MakeOrder("Nodes_SimpleQueryList", 11);
        public static readonly InteractionItemOrder Nodes_AdvancedQueryList = MakeOrder("Nodes_AdvancedQueryList", 12);
        public static readonly InteractionItemOrder Count             = MakeOrder("Count", 13);
        public static readonly InteractionItemOrder IsDataFetched     = MakeOrder("IsDataFetched", 14);
        public static readonly InteractionItemOrder HasFetchError     = MakeOrder("HasFetchError", 15);
        public static readonly InteractionItemOrder WebWidgets_EditRecordRecord = MakeOrder("WebWidgets_EditRecordRecord", 16);
        public static readonly InteractionItemOrder WebWidgets_ShowRecordRecord = MakeOrder("WebWidgets_ShowRecordRecord", 17);
        public static readonly InteractionItemOrder WebWidgets_CustomWidgetRecord = MakeOrder("WebWidgets_CustomWidgetRecord", 18);
        public static readonly InteractionItemOrder LineCount         = MakeOrder("LineCount", 19);
        public static readonly InteractionItemOrder StartIndex        = MakeOrder("StartIndex", 20);
        public static readonly InteractionItemOrder TypedValue        = MakeOrder("TypedValue", 21);
        public static readonly InteractionItemOrder SpecialListValue  = MakeOrder("SpecialListValue", 22);
        /// <summary>
        /// Shared fallback position for owners without their own Valid key; tags 24 to 29 give six
        /// owners their own slots right after it.
        /// </summary>
        public static readonly InteractionItemOrder Valid             = MakeOrder("Valid", 23);
        public static readonly InteractionItemOrder Nodes_WebBlockValid = MakeOrder("Nodes_WebBlockValid", 24);
        public static readonly InteractionItemOrder WebWidgets_CheckBoxValid = MakeOrder("WebWidgets_CheckBoxValid", 25);
        public static readonly InteractionItemOrder WebWidgets_ComboBoxValid = MakeOrder("WebWidgets_ComboBoxValid", 26);
        public static readonly InteractionItemOrder WebWidgets_ListBoxValid = MakeOrder("WebWidgets_ListBoxValid", 27);
        public static readonly InteractionItemOrder WebWidgets_EditRecordValid = MakeOrder("WebWidgets_EditRecordValid", 28);
        public static readonly InteractionItemOrder WebWidgets_CustomWidgetValid = MakeOrder("WebWidgets_CustomWidgetValid", 29);
        public static readonly InteractionItemOrder ValidationMessage = MakeOrder("ValidationMessage", 30);
        public static readonly InteractionItemOrder ActivityId        = MakeOrder("ActivityId", 31);
        public static readonly InteractionItemOrder ProcessId          = MakeOrder("ProcessId", 32);
        public static readonly InteractionItemOrder StartedBy         = MakeOrder("StartedBy", 33);
        public static readonly InteractionItemOrder StartedInstant    = MakeOrder("StartedInstant", 34);
        public static readonly InteractionItemOrder ClosedBy          = MakeOrder("ClosedBy", 35);
        public static readonly InteractionItemOrder ClosedInstant     = MakeOrder("ClosedInstant", 36);
        public static readonly InteractionItemOrder Skipped           = MakeOrder("Skipped", 37);
        public static readonly InteractionItemOrder Expired           = MakeOrder("Expired", 38);
        public static readonly InteractionItemOrder Nodes_SendEmailEmailId = MakeOrder("Nodes_SendEmailEmailId", 39);
        public static readonly InteractionItemOrder Data              = MakeOrder("Data", 40);
        public static readonly InteractionItemOrder JSON              = MakeOrder("JSON", 41);
        public static readonly InteractionItemOrder Content           = MakeOrder("Content", 42);
        public static readonly InteractionItemOrder Type              = MakeOrder("Type", 43);
        public static readonly InteractionItemOrder Filename          = MakeOrder("Filename", 44);
        public static readonly InteractionItemOrder ImageURL          = MakeOrder("ImageURL", 45);
        public static readonly InteractionItemOrder ResourceURL       = MakeOrder("ResourceURL", 46);
        public static readonly InteractionItemOrder ScriptURL         = MakeOrder("ScriptURL", 47);
        public static readonly InteractionItemOrder Schedule          = MakeOrder("Schedule", 48);
        public static readonly InteractionItemOrder NextRun           = MakeOrder("NextRun", 49);
        public static readonly InteractionItemOrder LastRun           = MakeOrder("LastRun", 50);
        /// <summary>
        /// Highest tag, 51; a property appended after it would take 52.
        /// </summary>
        public static readonly InteractionItemOrder Nodes_ErrorHandlerExceptionMessage = MakeOrder("Nodes_ErrorHandlerExceptionMessage", 51);

    }
}
