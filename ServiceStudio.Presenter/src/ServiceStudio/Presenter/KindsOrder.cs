/*
 * Builds a fixed table that maps string kind keys to InteractionItemOrder values, each made from a
 * group number and a position inside that group. Every public field gets its value from Register,
 * which creates the value, stores it in the shared Orders dictionary under its key and returns
 * that same instance, so a field and its dictionary entry are one object. Static field
 * initializers run top to bottom during type initialization, so Orders has to exist before the
 * first Register call. The whole table is filled before any outside code can read a field or the
 * dictionary. Callers can reach an order by field or by key string.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Presenter {
    /// <summary>
    /// Being static, the class holds no per-instance state: its only state is the Orders dictionary
    /// and the fields below. These are all set once, during type initialization. Reading any static
    /// field first triggers that initialization, so a caller that starts with Orders still sees
    /// every entry registered below.
    /// </summary>
    public static class KindsOrder {
        /// <summary>
        /// This declaration must stay above every field that calls Register, because initializers
        /// run in declaration order. If it moved below one of them, Register would index a null
        /// reference and type initialization would fail with a TypeInitializationException. The
        /// readonly modifier fixes only the reference; entries can still be added or replaced
        /// through the indexer. The dictionary uses the default string comparer, so lookups are
        /// ordinal and case-sensitive: "KindType.integer" does not find the entry for
        /// "KindType.Integer".
        /// </summary>
        public static readonly Dictionary<string, InteractionItemOrder> Orders = new Dictionary<string, InteractionItemOrder>();

        /// <summary>
        /// Group 1 runs with orders 1 through 25, one value each and no shared positions. For
        /// example, Orders["KindType.Decimal"] returns the very object held in Decimal, built from
        /// group 1 and order 4. Field names and keys are independent, as BasicTypes_Text with key
        /// "KindType.Text" shows. Renaming a field leaves dictionary lookups unchanged, but editing
        /// a key string changes what callers must pass.
        /// </summary>
        public static readonly InteractionItemOrder BasicTypes_Text = Register("KindType.Text", 1, 1);
        public static readonly InteractionItemOrder Integer = Register("KindType.Integer", 1, 2);
        public static readonly InteractionItemOrder LongInteger = Register("KindType.LongInteger", 1, 3);
        public static readonly InteractionItemOrder Decimal = Register("KindType.Decimal", 1, 4);
        public static readonly InteractionItemOrder Boolean = Register("KindType.Boolean", 1, 5);
        /// <summary>
        /// DateTime, Date and Time take orders 6, 7 and 8. Inserting a new kind between them while
        /// keeping distinct positions would mean renumbering every later order in group 1, up to
        /// TextEntityIdentifierGenericType at 25. Otherwise the new entry ends up sharing a pair
        /// with an existing one.
        /// </summary>
        public static readonly InteractionItemOrder DateTime = Register("KindType.DateTime", 1, 6);
        public static readonly InteractionItemOrder Date = Register("KindType.Date", 1, 7);
        public static readonly InteractionItemOrder Time = Register("KindType.Time", 1, 8);
        public static readonly InteractionItemOrder PhoneNumber = Register("KindType.PhoneNumber", 1, 9);
        public static readonly InteractionItemOrder Email = Register("KindType.Email", 1, 10);
        public static readonly InteractionItemOrder BinaryData = Register("KindType.BinaryData", 1, 11);
        public static readonly InteractionItemOrder Object = Register("KindType.Object", 1, 12);
        public static readonly InteractionItemOrder Currency = Register("KindType.Currency", 1, 13);
        /// <summary>
        /// The three keys with the "Unknown" prefix take consecutive orders 14, 15 and 16 and
        /// follow Currency at 13 in the same group.
        /// </summary>
        public static readonly InteractionItemOrder UnknownList = Register("KindType.UnknownList", 1, 14);
        public static readonly InteractionItemOrder UnknownRecord = Register("KindType.UnknownRecord", 1, 15);
        public static readonly InteractionItemOrder UnknownRecordList = Register("KindType.UnknownRecordList", 1, 16);
        /// <summary>
        /// The three entity identifier keys take orders 17 to 19. The six generic-type keys below
        /// repeat the same pattern with a "GenericType" suffix at orders 20 to 25, so the last
        /// basic entry sits at (1, 25).
        /// </summary>
        public static readonly InteractionItemOrder LongIntegerEntityIdentifier = Register("KindType.LongIntegerEntityIdentifier", 1, 17);
        public static readonly InteractionItemOrder EntityIdentifier = Register("KindType.EntityIdentifier", 1, 18);
        public static readonly InteractionItemOrder TextEntityIdentifier = Register("KindType.TextEntityIdentifier", 1, 19);
        /// <summary>
        /// GenericType, RecordGenericType and RecordListGenericType use orders 20, 21 and 22,
        /// mirroring the Unknown, UnknownRecord and UnknownRecordList sequence at 14 to 16.
        /// </summary>
        public static readonly InteractionItemOrder GenericType = Register("KindType.GenericType", 1, 20);
        public static readonly InteractionItemOrder RecordGenericType = Register("KindType.RecordGenericType", 1, 21);
        public static readonly InteractionItemOrder RecordListGenericType = Register("KindType.RecordListGenericType", 1, 22);
        public static readonly InteractionItemOrder LongIntegerEntityIdentifierGenericType = Register("KindType.LongIntegerEntityIdentifierGenericType", 1, 23);
        public static readonly InteractionItemOrder EntityIdentifierGenericType = Register("KindType.EntityIdentifierGenericType", 1, 24);
        public static readonly InteractionItemOrder TextEntityIdentifierGenericType = Register("KindType.TextEntityIdentifierGenericType", 1, 25);

        /// <summary>
        /// Group 2 has three entries with orders 1 to 3. The reference key is formed by putting
        /// "KindType.Reference-" in front of the plain key "CoverFlow.GlobalCSS", and here the
        /// reference entry gets its own order 2 instead of sharing order 1 with the plain key.
        /// </summary>
        public static readonly InteractionItemOrder WebStyleSheet = Register("CoverFlow.GlobalCSS", 2, 1);
        public static readonly InteractionItemOrder ReferenceWebStyleSheet = Register("KindType.Reference-CoverFlow.GlobalCSS", 2, 2);
        public static readonly InteractionItemOrder JavaScript = Register("KindType.JavaScript", 2, 3);

        /// <summary>
        /// Group 3 begins with WebFlow and ReferenceWebFlow, which both register (3, 1). Their
        /// group and order are equal, so these two values alone do not place one before the other.
        /// </summary>
        public static readonly InteractionItemOrder WebFlow = Register("KindType.ClientActionFlow", 3, 1);
        /// <summary>
        /// The reference key again prefixes "KindType.Reference-" to the full plain key, giving
        /// "KindType.Reference-KindType.ClientActionFlow". Because the dictionary matches whole
        /// strings, the plain and reference keys are separate entries even though one contains the
        /// other.
        /// </summary>
        public static readonly InteractionItemOrder ReferenceWebFlow = Register("KindType.Reference-KindType.ClientActionFlow", 3, 1);
        /// <summary>
        /// The four "EventsHandlingFor." entries take consecutive orders 2 to 5 in group 3, between
        /// the shared first pair and the block of entries that share order 6.
        /// </summary>
        public static readonly InteractionItemOrder OnApplicationStart = Register("EventsHandlingFor.OnApplicationStart", 3, 2);
        public static readonly InteractionItemOrder OnApplicationResume = Register("EventsHandlingFor.OnApplicationResume", 3, 3);
        public static readonly InteractionItemOrder OnBeginWebRequest = Register("EventsHandlingFor.OnBeginWebRequest", 3, 4);
        public static readonly InteractionItemOrder OnSessionStart = Register("EventsHandlingFor.OnSessionStart", 3, 5);
        public static readonly InteractionItemOrder ClientActionFlow = Register("KindType.WebBlock.Action.NonReference", 3, 6);
        public static readonly InteractionItemOrder ClientActionFlowInsideFolder = Register("KindType.WebBlock.Action.NonReferenceInFolder", 3, 6);
        /// <summary>
        /// UserAction and UserActionInsideFolder use keys "KindType.UserAction" and
        /// "KindType.UserActionInFolder". The folder variant appends "InFolder" with no separator,
        /// so a lookup must use exactly that spelling.
        /// </summary>
        public static readonly InteractionItemOrder UserAction = Register("KindType.UserAction", 3, 6);
        public static readonly InteractionItemOrder UserActionInsideFolder = Register("KindType.UserActionInFolder", 3, 6);
        public static readonly InteractionItemOrder ReferenceClientAction = Register("KindType.Reference-KindType.WebBlock.Action.NonReference", 3, 6);
        public static readonly InteractionItemOrder ReferenceClientActionInsideFolder = Register("KindType.Reference-KindType.WebBlock.Action.NonReferenceInFolder", 3, 6);
        /// <summary>
        /// The reference forms of "KindType.Action" are registered here, but no plain
        /// "KindType.Action" key is registered anywhere in this class. A lookup of
        /// "KindType.Action" therefore finds nothing.
        /// </summary>
        public static readonly InteractionItemOrder ReferenceAction = Register("KindType.Reference-KindType.Action", 3, 6);
        public static readonly InteractionItemOrder ReferenceActionInsideFolder = Register("KindType.Reference-KindType.ActionInFolder", 3, 6);

        /// <summary>
        /// The four keys ending in ".Generic" all register (3, 7), one step after the shared order
        /// 6. Each of these keys is the corresponding order-6 key with ".Generic" appended, for
        /// example "KindType.UserAction" becomes "KindType.UserAction.Generic".
        /// </summary>
        public static readonly InteractionItemOrder ClientActionFlowFolder = Register("KindType.WebBlock.Action.NonReference.Generic", 3, 7);
        public static readonly InteractionItemOrder ReferenceClientActionFolder = Register("KindType.Reference-KindType.WebBlock.Action.NonReference.Generic", 3, 7);
        public static readonly InteractionItemOrder UserActionFolder = Register("KindType.UserAction.Generic", 3, 7);
        public static readonly InteractionItemOrder ReferenceActionFolder = Register("KindType.Reference-KindType.Action.Generic", 3, 7);

        /// <summary>
        /// Group 4 runs from order 1 to 5. TestCase and TestCaseInsideFolder share (4, 3), the
        /// ".Generic" key follows at (4, 4), and TestStub closes the group at (4, 5). The first two
        /// keys join two dotted names with a hyphen, the same separator the reference keys use.
        /// </summary>
        public static readonly InteractionItemOrder Setup = Register("KindType.WebTest-EventsHandlingFor.Setup", 4, 1);
        public static readonly InteractionItemOrder TearDown = Register("KindType.WebTest-EventsHandlingFor.TearDown", 4, 2);
        public static readonly InteractionItemOrder TestCase = Register("KindType.WebTest.TestCase.NonReference", 4, 3);
        public static readonly InteractionItemOrder TestCaseInsideFolder = Register("KindType.WebTest.TestCase.NonReferenceInFolder", 4, 3);
        public static readonly InteractionItemOrder TestCaseFolder = Register("KindType.WebTest.TestCase.NonReference.Generic", 4, 4);
        public static readonly InteractionItemOrder TestStub = Register("KindType.ClientActionStubs", 4, 5);


        /// <summary>
        /// Group 5 starts with two keys sharing (5, 1). The second key repeats the
        /// "KindType.Reference-" prefix twice. Keys with a doubled prefix appear again for inputs,
        /// outputs and structures, and they usually share the pair of their single-prefix form.
        /// </summary>
        public static readonly InteractionItemOrder ReferenceParameter = Register("KindType.Reference-KindType.Parameter", 5, 1);
        public static readonly InteractionItemOrder ReferenceReferenceParameter = Register("KindType.Reference-KindType.Reference-KindType.Parameter", 5, 1);
        public static readonly InteractionItemOrder GenericInputParameter = Register("KindType.Parameter.Input", 5, 2);
        public static readonly InteractionItemOrder ReferenceGenericInputParameter = Register("KindType.Reference-KindType.Parameter.Input", 5, 2);
        public static readonly InteractionItemOrder WebReferenceGenericInputParameter = Register("KindType.Reference-KindType.Reference-KindType.Parameter.Input", 5, 2);
        public static readonly InteractionItemOrder SerializableInputParameter = Register("KindType.Parameter.InputSerializable", 5, 2);
        public static readonly InteractionItemOrder ReferenceSerializableInputParameter = Register("KindType.Reference-KindType.Parameter.InputSerializable", 5, 2);
        public static readonly InteractionItemOrder URLSerializableInputParameter = Register("KindType.Parameter.InputURLSerializable", 5, 2);
        public static readonly InteractionItemOrder ReferenceURLSerializableInputParameter = Register("KindType.Reference-KindType.Parameter.InputURLSerializable", 5, 2);
        public static readonly InteractionItemOrder ConstantDBInputParameter = Register("KindType.Parameter.InputConstant", 5, 2);
        public static readonly InteractionItemOrder ProcessInput = Register("KindType.Process.Parameter.Input", 5, 2);
        public static readonly InteractionItemOrder ReferenceProcessInput = Register("KindType.Reference-KindType.Process.Parameter.Input", 5, 2);
        public static readonly InteractionItemOrder CustomActionInput = Register("KindType.CustomAction.Input", 5, 2);
        public static readonly InteractionItemOrder JSInputParameter = Register("KindType.JS.Input", 5, 2);
        /// <summary>
        /// SyntheticInputParameter alone takes (5, 3). This places it after every input at order 2
        /// and before every output at order 4, although its key uses a "KindType.WebWidgets."
        /// prefix unlike its neighbours.
        /// </summary>
        public static readonly InteractionItemOrder SyntheticInputParameter = Register("KindType.WebWidgets.Parameter.Input", 5, 3);

        public static readonly InteractionItemOrder GenericOutputParameter = Register("KindType.Parameter.Output", 5, 4);
        public static readonly InteractionItemOrder ReferenceGenericOutputParameter = Register("KindType.Reference-KindType.Parameter.Output", 5, 4);
        public static readonly InteractionItemOrder WebReferenceGenericOutputParameter = Register("KindType.Reference-KindType.Reference-KindType.Parameter.Output", 5, 4);
        public static readonly InteractionItemOrder SerializableOutputParameter = Register("KindType.Parameter.OutputSerializable", 5, 4);
        public static readonly InteractionItemOrder ReferenceSerializableOutputParameter = Register("KindType.Reference-KindType.Parameter.OutputSerializable", 5, 4);
        public static readonly InteractionItemOrder ProcessOutput = Register("KindType.Process.Parameter.Output", 5, 4);
        public static readonly InteractionItemOrder ReferenceProcessOutput = Register("KindType.Reference-KindType.Process.Parameter.Output", 5, 4);
        public static readonly InteractionItemOrder ActivityOutput = Register("KindType.Activity.Output", 5, 4);
        public static readonly InteractionItemOrder ReferenceActivityOutput = Register("KindType.Reference-KindType.Activity.Output", 5, 4);
        public static readonly InteractionItemOrder CustomActionOutput = Register("KindType.CustomAction.Output", 5, 4);
        public static readonly InteractionItemOrder ScriptTaskOutputParameter = Register("KindType.ScriptTaskOutput", 5, 4);
        public static readonly InteractionItemOrder JSOutputParameter = Register("KindType.JS.Output", 5, 4);

        /// <summary>
        /// LocalVariable takes (5, 5) alone, while the three runtime property keys that follow all
        /// share (5, 6), including the reference form of the custom one.
        /// </summary>
        public static readonly InteractionItemOrder LocalVariable = Register("KindType.LocalVariable", 5, 5);
        public static readonly InteractionItemOrder RuntimeProperty = Register("KindType.RuntimeProperty", 5, 6);
        public static readonly InteractionItemOrder CustomRuntimeProperty = Register("KindType.CustomRuntimeProperty", 5, 6);
        public static readonly InteractionItemOrder ReferenceCustomRuntimeProperty = Register("KindType.Reference-KindType.CustomRuntimeProperty", 5, 6);
        /// <summary>
        /// The three "Variables." keys take orders 7, 8 and 9 in sequence. Their keys start with
        /// "Variables." rather than "KindType.", so a lookup built by adding "KindType." would miss
        /// them.
        /// </summary>
        public static readonly InteractionItemOrder Variables_ClientVariable = Register("Variables.ClientVariable", 5, 7);
        public static readonly InteractionItemOrder Variables_SessionVariable = Register("Variables.SessionVariable", 5, 8);
        public static readonly InteractionItemOrder Variables_SiteProperty = Register("Variables.SiteProperty", 5, 9);
        /// <summary>
        /// These two entries close group 5 at orders 10 and 11. WebScreenDataSet registers under
        /// "KindType.ClientDataSet", so its field name and key differ.
        /// </summary>
        public static readonly InteractionItemOrder WebScreenDataSet = Register("KindType.ClientDataSet", 5, 10);
        public static readonly InteractionItemOrder DataScreenActionFlow = Register("KindType.DataScreenActionFlow", 5, 11);

        /// <summary>
        /// Group 6 holds four "NRNodes." keys at orders 1 to 4. Keys with the same last segment
        /// appear in group 7 under the "KindType.WebBlock.Node." prefix, but those are separate
        /// dictionary entries with their own pairs.
        /// </summary>
        public static readonly InteractionItemOrder NRNodes_WebScreen = Register("NRNodes.WebScreen", 6, 1);
        public static readonly InteractionItemOrder NRNodes_WebBlock = Register("NRNodes.WebBlock", 6, 2);
        public static readonly InteractionItemOrder NRNodes_EmailScreen = Register("NRNodes.EmailScreen", 6, 3);
        public static readonly InteractionItemOrder NRNodes_WebExternalSite = Register("NRNodes.WebExternalSite", 6, 4);

        /// <summary>
        /// Group 7 runs from order 1 to 59. Only two orders are shared: 4 and 6, each by two keys.
        /// The remaining entries each hold a distinct position, so inserting a new node kind in the
        /// middle means renumbering everything after it.
        /// </summary>
        public static readonly InteractionItemOrder Nodes_Start = Register("KindType.WebBlock.Node.Start", 7, 1);
        public static readonly InteractionItemOrder ProcessNodes_Start = Register("KindType.Process.Node.Start", 7, 2);
        public static readonly InteractionItemOrder NRNodes_JavascriptNode = Register("NRNodes.JavascriptNode", 7, 3);
        /// <summary>
        /// ScriptNodes_Task and ScriptNodes_ExecuteTutorialBlock both register (7, 4). Validation
        /// then follows at order 5.
        /// </summary>
        public static readonly InteractionItemOrder ScriptNodes_Task = Register("ScriptNodes.Task", 7, 4);
        public static readonly InteractionItemOrder ScriptNodes_ExecuteTutorialBlock = Register("ScriptNodes.ExecuteTutorialBlock", 7, 4);
        /// <summary>
        /// The field ScriptNodes_Validate registers under "ScriptNodes.Validation". The key, not
        /// the field name, is what the dictionary matches.
        /// </summary>
        public static readonly InteractionItemOrder ScriptNodes_Validate = Register("ScriptNodes.Validation", 7, 5);
        /// <summary>
        /// Pointer and DragDropPointer share (7, 6), and ClearPointers takes order 7 right after
        /// them.
        /// </summary>
        public static readonly InteractionItemOrder ScriptNodes_Pointer = Register("ScriptNodes.Pointer", 7, 6);
        public static readonly InteractionItemOrder ScriptNodes_DragDropPointer = Register("ScriptNodes.DragDropPointer", 7, 6);
        public static readonly InteractionItemOrder ScriptNodes_ClearPointers = Register("ScriptNodes.ClearPointers", 7, 7);
        public static readonly InteractionItemOrder TestNodes_Assert = Register("TestNodes.Assert", 7, 8);
        public static readonly InteractionItemOrder TestNodes_DataAssert = Register("TestNodes.DataAssert", 7, 9);
        public static readonly InteractionItemOrder TestNodes_ExecuteQuery = Register("TestNodes.ExecuteQuery", 7, 10);
        public static readonly InteractionItemOrder NRNodes_ExecuteClientAction = Register("NRNodes.ExecuteClientAction", 7, 11);
        /// <summary>
        /// This key is "Nodes_ExecuteAction", written with an underscore and without a dotted
        /// prefix. Callers must pass exactly that string; a dotted form such as
        /// "Nodes.ExecuteAction" is a different key and is not registered.
        /// </summary>
        public static readonly InteractionItemOrder Nodes_ExecuteAction = Register("Nodes_ExecuteAction", 7, 12);
        public static readonly InteractionItemOrder ScriptNodes_ExecuteScriptAction = Register("ScriptNodes.ExecuteScriptAction", 7, 13);
        /// <summary>
        /// Nodes_DataSet registers under "KindType.WebBlock.Node.DataAction". The query-related
        /// keys follow at orders 15 to 18 under the shorter "KindType.Node." prefix, without
        /// "WebBlock".
        /// </summary>
        public static readonly InteractionItemOrder Nodes_DataSet = Register("KindType.WebBlock.Node.DataAction", 7, 14);
        public static readonly InteractionItemOrder Nodes_SimpleQuery = Register("KindType.Node.SimpleQuery", 7, 15);
        public static readonly InteractionItemOrder Nodes_AdvancedQuery = Register("KindType.Node.AdvancedQuery", 7, 16);
        public static readonly InteractionItemOrder Nodes_RefreshQuery = Register("KindType.Node.RefreshQuery", 7, 17);
        public static readonly InteractionItemOrder Nodes_AjaxRefresh = Register("KindType.Node.AjaxRefresh", 7, 18);
        /// <summary>
        /// If, Switch and ForEach take consecutive orders 19, 20 and 21, with Assign at 22.
        /// </summary>
        public static readonly InteractionItemOrder Nodes_If = Register("KindType.WebBlock.Node.If", 7, 19);
        public static readonly InteractionItemOrder Nodes_Switch = Register("KindType.WebBlock.Node.Switch", 7, 20);
        public static readonly InteractionItemOrder Nodes_ForEach = Register("KindType.WebBlock.Node.ForEach", 7, 21);
        public static readonly InteractionItemOrder Nodes_Assign = Register("KindType.WebBlock.Node.Assign", 7, 22);
        public static readonly InteractionItemOrder Nodes_RecordListToExcel = Register("KindType.WebBlock.Node.RecordListToExcel", 7, 23);
        public static readonly InteractionItemOrder Nodes_ExcelToRecordList = Register("KindType.WebBlock.Node.ExcelToRecordList", 7, 24);
        public static readonly InteractionItemOrder Nodes_JSONSerialize = Register("KindType.WebBlock.Node.JSONSerialize", 7, 25);
        public static readonly InteractionItemOrder Nodes_JSONDeserialize = Register("KindType.WebBlock.Node.JSONDeserialize", 7, 26);
        public static readonly InteractionItemOrder Nodes_WebEntry = Register("KindType.WebBlock.Node.WebEntry", 7, 27);
        /// <summary>
        /// WebScreen, WebBlock and EmailScreen node keys take orders 28 to 30. Their reference
        /// forms at 31 and 32 get their own orders, unlike group 3 and group 5, where reference
        /// keys share the plain key's pair.
        /// </summary>
        public static readonly InteractionItemOrder Nodes_WebScreen = Register("KindType.WebBlock.Node.WebScreen", 7, 28);
        public static readonly InteractionItemOrder Nodes_WebBlock = Register("KindType.WebBlock.Node.WebBlock", 7, 29);
        public static readonly InteractionItemOrder Nodes_EmailScreen = Register("KindType.WebBlock.Node.EmailScreen", 7, 30);
        public static readonly InteractionItemOrder ReferenceWebScreen = Register("KindType.Reference-KindType.WebBlock.Node.WebScreen", 7, 31);
        public static readonly InteractionItemOrder ReferenceWebBlock = Register("KindType.Reference-KindType.WebBlock.Node.WebBlock", 7, 32);
        /// <summary>
        /// Process node keys from here to order 42 alternate with "KindType.Reference-" forms. Each
        /// reference entry takes the order right after its plain key, for example ConditionalStart
        /// at 33 and its reference at 34.
        /// </summary>
        public static readonly InteractionItemOrder ProcessNodes_ConditionalStart = Register("KindType.Process.Node.If", 7, 33);
        public static readonly InteractionItemOrder ReferenceConditionalStart = Register("KindType.Reference-KindType.Process.Node.If", 7, 34);
        public static readonly InteractionItemOrder ProcessNodes_HumanActivity = Register("KindType.Process.Node.HumanActivity", 7, 35);
        public static readonly InteractionItemOrder ReferenceHumanActivity = Register("KindType.Reference-KindType.Process.Node.HumanActivity", 7, 36);
        public static readonly InteractionItemOrder ProcessNodes_SendEmailActivity = Register("KindType.Process.Node.SendEmailActivity", 7, 37);
        public static readonly InteractionItemOrder ProcessNodes_Activity = Register("KindType.Process.Node.Activity", 7, 38);
        public static readonly InteractionItemOrder ProcessNodes_ExecuteProcess = Register("KindType.Process.Node.ExecuteProcess", 7, 39);
        public static readonly InteractionItemOrder ProcessNodes_WaitActivity = Register("KindType.Process.Node.WaitActivity", 7, 40);
        public static readonly InteractionItemOrder ReferenceWaitActivity = Register("KindType.Reference-KindType.Process.Node.WaitActivity", 7, 41);
        public static readonly InteractionItemOrder ProcessNodes_Decision = Register("KindType.Process.Node.Decision", 7, 42);
        /// <summary>
        /// From order 43 on, WebBlock node keys and "NRNodes." keys are mixed. Their relative
        /// position comes only from these numbers, for example Nodes_Download at 50 and
        /// NRNodes_Download at 51.
        /// </summary>
        public static readonly InteractionItemOrder Nodes_GoToWebDestination = Register("KindType.WebBlock.Node.GoToWebDestination", 7, 43);
        public static readonly InteractionItemOrder Nodes_WebExternalSite = Register("KindType.WebBlock.Node.WebExternalSite", 7, 44);
        public static readonly InteractionItemOrder Nodes_ErrorHandler = Register("KindType.WebBlock.Node.ErrorHandler", 7, 45);
        public static readonly InteractionItemOrder Nodes_RaiseError = Register("KindType.WebBlock.Node.RaiseError", 7, 46);
        /// <summary>
        /// FeedbackMessage and TriggerEvent use "NRNodes." keys yet sit between RaiseError at 46
        /// and WebDestination at 49, so a key prefix does not decide where an entry falls within a
        /// group.
        /// </summary>
        public static readonly InteractionItemOrder NRNodes_FeedbackMessage = Register("NRNodes.FeedbackMessage", 7, 47);
        public static readonly InteractionItemOrder NRNodes_TriggerEvent = Register("NRNodes.TriggerEvent", 7, 48);
        public static readonly InteractionItemOrder Nodes_WebDestination = Register("KindType.WebBlock.Node.WebDestination", 7, 49);
        public static readonly InteractionItemOrder Nodes_Download = Register("KindType.WebBlock.Node.Download", 7, 50);
        public static readonly InteractionItemOrder NRNodes_Download = Register("NRNodes.Download", 7, 51);
        public static readonly InteractionItemOrder Nodes_Comment = Register("KindType.WebBlock.Node.Comment", 7, 52);
        public static readonly InteractionItemOrder Nodes_SendEmail = Register("KindType.WebBlock.Node.SendEmail", 7, 53);
        public static readonly InteractionItemOrder NRNodes_SendEmail = Register("NRNodes.SendEmail", 7, 54);
        public static readonly InteractionItemOrder Nodes_AttachEmailContent = Register("KindType.WebBlock.Node.AttachEmailContent", 7, 55);
        public static readonly InteractionItemOrder Nodes_UpdateScreen = Register("KindType.WebBlock.Node.UpdateScreen", 7, 56);
        /// <summary>
        /// The two End keys take 57 and 58, and Nodes_Outcome at 59 is the highest order in group
        /// 7. A new node kind that should come last would take 60.
        /// </summary>
        public static readonly InteractionItemOrder Nodes_End = Register("KindType.WebBlock.Node.End", 7, 57);
        public static readonly InteractionItemOrder ProcessNodes_End = Register("KindType.Process.Node.End", 7, 58);
        public static readonly InteractionItemOrder Nodes_Outcome = Register("KindType.WebBlock.Node.Outcome", 7, 59);

        /// <summary>
        /// Group 8 runs from 1 to 14, with shared orders at 6 (two keys), 10 (two keys) and 12
        /// (three keys).
        /// </summary>
        public static readonly InteractionItemOrder SimpleQueryParameter = Register("KindType.SimpleQuery.Parameter", 8, 1);
        public static readonly InteractionItemOrder AdvancedQueryParameter = Register("KindType.AdvancedQuery.Parameter", 8, 2);
        public static readonly InteractionItemOrder DataSetImplicitParameter = Register("KindType.DataSet.Parameter", 8, 3);
        public static readonly InteractionItemOrder SimpleQueryRecord = Register("KindType.SimpleQuery.Record", 8, 4);
        public static readonly InteractionItemOrder AdvancedQueryRecord = Register("KindType.AdvancedQuery.Query", 8, 5);
        /// <summary>
        /// The "DataSetOperations.AddSource" key and the "KindType.DataSet.DataSource" key share
        /// (8, 6) even though their prefixes differ.
        /// </summary>
        public static readonly InteractionItemOrder DataSetOperations_AddSource = Register("DataSetOperations.AddSource", 8, 6);
        public static readonly InteractionItemOrder DataSource = Register("KindType.DataSet.DataSource", 8, 6);
        public static readonly InteractionItemOrder QueryCondition = Register("KindType.AdvancedQuery.QueryCondition", 8, 7);
        public static readonly InteractionItemOrder JoinCondition = Register("KindType.AdvancedQuery.JoinCondition", 8, 8);
        public static readonly InteractionItemOrder Filter = Register("KindType.DataSet.Filter", 8, 9);
        /// <summary>
        /// The two order-by keys share (8, 10), and AttributeSort follows alone at 11.
        /// </summary>
        public static readonly InteractionItemOrder QueryOrderByAttribute = Register("KindType.AdvancedQuery.OrderByAttribute", 8, 10);
        public static readonly InteractionItemOrder QueryOrderByParameter = Register("KindType.AdvancedQuery.OrderByParameter", 8, 10);
        public static readonly InteractionItemOrder AttributeSort = Register("KindType.DataSet.AttributeSort", 8, 11);
        /// <summary>
        /// Calculated, group-by and aggregate attribute keys all register (8, 12). The two
        /// "DataSetOperations." keys after them take 13 and 14 and end the group.
        /// </summary>
        public static readonly InteractionItemOrder CalculatedAttribute = Register("KindType.DataSet.CalculatedAttribute", 8, 12);
        public static readonly InteractionItemOrder GroupByAttribute = Register("KindType.DataSet.GroupByAttribute", 8, 12);
        public static readonly InteractionItemOrder AggregateAttribute = Register("KindType.DataSet.AggregateAttribute", 8, 12);
        public static readonly InteractionItemOrder DataSetOperations_CombineSources = Register("DataSetOperations.CombineSources", 8, 13);
        public static readonly InteractionItemOrder DataSetOperations_GroupBy = Register("DataSetOperations.GroupBy", 8, 14);

        /// <summary>
        /// Group 9 has a single entry, Timer at (9, 1). Its related action key
        /// "TimerActions.WakeTimer" sits in group 19, not here.
        /// </summary>
        public static readonly InteractionItemOrder Timer = Register("KindType.Timer", 9, 1);

        /// <summary>
        /// Group 10 puts SystemRole at 1, while Role and ReferenceRole share order 2.
        /// </summary>
        public static readonly InteractionItemOrder SystemRole = Register("KindType.SystemRole", 10, 1);
        public static readonly InteractionItemOrder Role = Register("KindType.Role", 10, 2);
        public static readonly InteractionItemOrder ReferenceRole = Register("KindType.Reference-KindType.Role", 10, 2);

        /// <summary>
        /// Group 11 has only one entry at order 1.
        /// </summary>
        public static readonly InteractionItemOrder ProcessActions_LaunchProcess = Register("ProcessActions.LaunchProcess", 11, 1);

        /// <summary>
        /// Group 12 lists six "EventsHandlingFor." keys at orders 1 to 6 in a fixed sequence, from
        /// OnProcessStart through OnActivitySkip.
        /// </summary>
        public static readonly InteractionItemOrder OnProcessStart = Register("EventsHandlingFor.OnProcessStart", 12, 1);
        public static readonly InteractionItemOrder OnActivityReady = Register("EventsHandlingFor.OnActivityReady", 12, 2);
        public static readonly InteractionItemOrder OnActivityOpen = Register("EventsHandlingFor.OnActivityOpen", 12, 3);
        public static readonly InteractionItemOrder OnActivityStart = Register("EventsHandlingFor.OnActivityStart", 12, 4);
        public static readonly InteractionItemOrder OnActivityClose = Register("EventsHandlingFor.OnActivityClose", 12, 5);
        public static readonly InteractionItemOrder OnActivitySkip = Register("EventsHandlingFor.OnActivitySkip", 12, 6);

        /// <summary>
        /// Group 13 has two "ActivityElementActions." keys at orders 1 and 2.
        /// </summary>
        public static readonly InteractionItemOrder ActivityElementActions_StartActivity = Register("ActivityElementActions.StartActivity", 13, 1);
        public static readonly InteractionItemOrder ActivityElementActions_CloseActivity = Register("ActivityElementActions.CloseActivity", 13, 2);

        /// <summary>
        /// Group 14 uses the prefix "EventsHandling." without "For", so these five keys differ from
        /// the group 12 keys. For example "EventsHandling.OnStart" here and
        /// "EventsHandlingFor.OnActivityStart" there are separate entries with separate pairs.
        /// </summary>
        public static readonly InteractionItemOrder OnReady = Register("EventsHandling.OnReady", 14, 1);
        public static readonly InteractionItemOrder OnOpen = Register("EventsHandling.OnOpen", 14, 2);
        public static readonly InteractionItemOrder OnStart = Register("EventsHandling.OnStart", 14, 3);
        public static readonly InteractionItemOrder OnClose = Register("EventsHandling.OnClose", 14, 4);
        public static readonly InteractionItemOrder OnSkip = Register("EventsHandling.OnSkip", 14, 5);

        /// <summary>
        /// Group 15 runs from 1 to 8. The first seven keys each take their own order, and the two
        /// custom-event keys share order 8.
        /// </summary>
        public static readonly InteractionItemOrder WebPreparation = Register("EventsHandlingFor.WebBlock.WebPreparation", 15, 1);
        public static readonly InteractionItemOrder OnSubmitAction = Register("EventsHandlingFor.WebBlock.OnSubmitAction", 15, 2);
        public static readonly InteractionItemOrder EmailPreparation = Register("EventsHandlingFor.WebBlock.EmailPreparation", 15, 3);
        public static readonly InteractionItemOrder TaskPreparation = Register("EventsHandlingFor.Task.TaskPreparation", 15, 4);
        public static readonly InteractionItemOrder WebScreenAction = Register("EventsHandlingFor.ClientAction.WebScreenAction", 15, 5);
        public static readonly InteractionItemOrder NRFlows_ClientScreenActionFlow = Register("NRFlows.ClientScreenActionFlow", 15, 6);
        public static readonly InteractionItemOrder TaskValidations = Register("EventsHandlingFor.Task.Validations", 15, 7);
        /// <summary>
        /// These two keys use "EventHandling." (singular, no "For"). The reference form inserts
        /// ".Reference." inside the key instead of using the "KindType.Reference-" prefix, so
        /// callers must use this exact spelling.
        /// </summary>
        public static readonly InteractionItemOrder WebBlockCustomEvent = Register("EventHandling.WebBlock.CustomEvent", 15, 8);
        public static readonly InteractionItemOrder ReferenceWebBlockCustomEvent = Register("EventHandling.Reference.WebBlock.CustomEvent", 15, 8);

        /// <summary>
        /// Group 16 runs with orders 1 to 75 and no shared positions. Most reference keys take the
        /// order right after their plain key, for example Container at 1 and its reference at 2.
        /// Adding an entry mid-group without sharing a pair means renumbering everything after it.
        /// </summary>
        public static readonly InteractionItemOrder WebWidgets_Container = Register("KindType.WebWidgets.Container", 16, 1);
        public static readonly InteractionItemOrder WebWidgets_ReferenceContainer = Register("KindType.Reference-KindType.WebWidgets.Container", 16, 2);
        public static readonly InteractionItemOrder WebWidgets_EmailContainer = Register("KindType.EmailContainer", 16, 3);
        public static readonly InteractionItemOrder WebWidgets_ReferenceEmailContainer = Register("KindType.Reference-KindType.EmailContainer", 16, 4);
        public static readonly InteractionItemOrder WebWidgets_Placeholder = Register("KindType.WebWidgets.Placeholder", 16, 5);
        public static readonly InteractionItemOrder WebWidgets_ReferencePlaceholder = Register("KindType.Reference-KindType.WebWidgets.Placeholder", 16, 6);
        /// <summary>
        /// NRWebWidgets_Placeholder at 7 uses the key "NRWebWidgets.Placeholder" without
        /// "KindType.", while the NR If and Text keys at 10 and 12 keep the "KindType." prefix.
        /// Each key must be matched exactly as written.
        /// </summary>
        public static readonly InteractionItemOrder NRWebWidgets_Placeholder = Register("NRWebWidgets.Placeholder", 16, 7);
        public static readonly InteractionItemOrder WebWidgets_If = Register("KindType.WebWidgets.If", 16, 8);
        public static readonly InteractionItemOrder WebWidgets_ReferenceIf = Register("KindType.Reference-KindType.WebWidgets.If", 16, 9);
        public static readonly InteractionItemOrder NRWebWidgets_If = Register("KindType.NRWebWidgets.If", 16, 10);
        /// <summary>
        /// Here the sequence is Text at 11, NRWebWidgets_Text at 12 and the reference Text at 13,
        /// so this reference key is not directly after its plain key.
        /// </summary>
        public static readonly InteractionItemOrder WebWidgets_Text = Register("KindType.WebWidgets.Text", 16, 11);
        public static readonly InteractionItemOrder NRWebWidgets_Text = Register("KindType.NRWebWidgets.Text", 16, 12);
        public static readonly InteractionItemOrder WebWidgets_ReferenceText = Register("KindType.Reference-KindType.WebWidgets.Text", 16, 13);
        public static readonly InteractionItemOrder WebWidgets_InlineExpression = Register("KindType.WebWidgets.InlineExpression", 16, 14);
        public static readonly InteractionItemOrder WebWidgets_ReferenceInlineExpression = Register("KindType.Reference-KindType.WebWidgets.InlineExpression", 16, 15);
        /// <summary>
        /// The reference custom widget key at 16 has no plain "KindType.WebWidgets.CustomWidget"
        /// entry in this class. NREvents_OnAfterFetch at 17 uses the different prefix
        /// "NRWidgets.Events.".
        /// </summary>
        public static readonly InteractionItemOrder WebWidgets_ReferenceCustomWidget = Register("KindType.Reference-KindType.WebWidgets.CustomWidget", 16, 16);
        public static readonly InteractionItemOrder NREvents_OnAfterFetch = Register("NRWidgets.Events.OnAfterFetch", 16, 17);
        public static readonly InteractionItemOrder WebWidgets_TableRecords = Register("KindType.WebWidgets.TableRecords", 16, 18);
        public static readonly InteractionItemOrder WebWidgets_ReferenceTableRecords = Register("KindType.Reference-KindType.WebWidgets.TableRecords", 16, 19);
        public static readonly InteractionItemOrder WebWidgets_ListRecords = Register("KindType.WebWidgets.ListRecords", 16, 20);
        public static readonly InteractionItemOrder WebWidgets_ReferenceListRecords = Register("KindType.Reference-KindType.WebWidgets.ListRecords", 16, 21);
        public static readonly InteractionItemOrder WebWidgets_Link = Register("KindType.WebWidgets.Link", 16, 22);
        public static readonly InteractionItemOrder WebWidgets_ReferenceLink = Register("KindType.Reference-KindType.WebWidgets.Link", 16, 23);
        public static readonly InteractionItemOrder WebWidgets_EmailLink = Register("KindType.WebWidgets.EmailLink", 16, 24);
        public static readonly InteractionItemOrder WebWidgets_ReferenceEmailLink = Register("KindType.Reference-KindType.WebWidgets.EmailLink", 16, 25);
        public static readonly InteractionItemOrder WebWidgets_Button = Register("KindType.WebWidgets.Button", 16, 26);
        public static readonly InteractionItemOrder WebWidgets_ReferenceButton = Register("KindType.Reference-KindType.WebWidgets.Button", 16, 27);
        public static readonly InteractionItemOrder WebWidgets_Input = Register("KindType.WebWidgets.Input", 16, 28);
        public static readonly InteractionItemOrder WebWidgets_ReferenceInput = Register("KindType.Reference-KindType.WebWidgets.Input", 16, 29);
        public static readonly InteractionItemOrder WebWidgets_CheckBox = Register("KindType.WebWidgets.CheckBox", 16, 30);
        public static readonly InteractionItemOrder WebWidgets_ReferenceCheckBox = Register("KindType.Reference-KindType.WebWidgets.CheckBox", 16, 31);
        public static readonly InteractionItemOrder WebWidgets_RadioButton = Register("KindType.WebWidgets.RadioButton", 16, 32);
        public static readonly InteractionItemOrder WebWidgets_ReferenceRadioButton = Register("KindType.Reference-KindType.WebWidgets.RadioButton", 16, 33);
        public static readonly InteractionItemOrder WebWidgets_ComboBox = Register("KindType.WebWidgets.ComboBox", 16, 34);
        public static readonly InteractionItemOrder WebWidgets_ReferenceComboBox = Register("KindType.Reference-KindType.WebWidgets.ComboBox", 16, 35);
        public static readonly InteractionItemOrder WebWidgets_Image = Register("KindType.WebWidgets.Image", 16, 36);
        public static readonly InteractionItemOrder WebWidgets_ReferenceImage = Register("KindType.Reference-KindType.WebWidgets.Image", 16, 37);
        public static readonly InteractionItemOrder WebWidgets_ListBox = Register("KindType.WebWidgets.ListBox", 16, 38);
        public static readonly InteractionItemOrder WebWidgets_ReferenceListBox = Register("KindType.Reference-KindType.WebWidgets.ListBox", 16, 39);
        /// <summary>
        /// The input filename keys spell the last segment "Inputfilename" with a lowercase "f",
        /// unlike the field names. Lookups are case-sensitive, so "InputFilename" would not match.
        /// </summary>
        public static readonly InteractionItemOrder WebWidgets_InputFilename = Register("KindType.WebWidgets.Inputfilename", 16, 40);
        public static readonly InteractionItemOrder WebWidgets_ReferenceInputFilename = Register("KindType.Reference-KindType.WebWidgets.Inputfilename", 16, 41);
        public static readonly InteractionItemOrder WebWidgets_EditRecord = Register("KindType.WebWidgets.EditRecord", 16, 42);
        public static readonly InteractionItemOrder WebWidgets_ReferenceEditRecord = Register("KindType.Reference-KindType.WebWidgets.EditRecord", 16, 43);
        public static readonly InteractionItemOrder WebWidgets_ShowRecord = Register("KindType.WebWidgets.ShowRecord", 16, 44);
        public static readonly InteractionItemOrder WebWidgets_ReferenceShowRecord = Register("KindType.Reference-KindType.WebWidgets.ShowRecord", 16, 45);
        public static readonly InteractionItemOrder WebWidgets_WebBlockInstance = Register("KindType.WebWidgets.WebBlockInstance", 16, 46);
        public static readonly InteractionItemOrder WebWidgets_ReferenceWebBlockInstance = Register("KindType.Reference-KindType.WebWidgets.WebBlockInstance", 16, 47);
        public static readonly InteractionItemOrder WebWidgets_EmailWebBlockInstance = Register("KindType.WebWidgets.EmailWebBlockInstance", 16, 48);
        public static readonly InteractionItemOrder WebWidgets_ReferenceEmailWebBlockInstance = Register("KindType.Reference-KindType.WebWidgets.EmailWebBlockInstance", 16, 49);
        public static readonly InteractionItemOrder NRWebWidgets_WebBlockInstance = Register("KindType.NRWebWidgets.WebBlockInstance", 16, 50);
        /// <summary>
        /// From order 51 to 72, table, row and cell keys follow in plain/reference pairs, each
        /// plain key at an odd order and its reference at the next even one. For example TableRow
        /// is at 53 and its reference at 54.
        /// </summary>
        public static readonly InteractionItemOrder WebWidgets_Table = Register("KindType.WebWidgets.Table", 16, 51);
        public static readonly InteractionItemOrder WebWidgets_ReferenceTable = Register("KindType.Reference-KindType.WebWidgets.Table", 16, 52);
        public static readonly InteractionItemOrder WebWidgets_TableRow = Register("KindType.WebWidgets.TableRow", 16, 53);
        public static readonly InteractionItemOrder WebWidgets_ReferenceTableRow = Register("KindType.Reference-KindType.WebWidgets.TableRow", 16, 54);
        public static readonly InteractionItemOrder WebWidgets_TableRecordsDataRow = Register("KindType.WebWidgets.TableRecordsDataRow", 16, 55);
        public static readonly InteractionItemOrder WebWidgets_ReferenceTableRecordsDataRow = Register("KindType.Reference-KindType.WebWidgets.TableRecordsDataRow", 16, 56);
        public static readonly InteractionItemOrder WebWidgets_ShowRecordRow = Register("KindType.WebWidgets.ShowRecordRow", 16, 57);
        public static readonly InteractionItemOrder WebWidgets_ReferenceShowRecordRow = Register("KindType.Reference-KindType.WebWidgets.ShowRecordRow", 16, 58);
        public static readonly InteractionItemOrder WebWidgets_EditRecordRow = Register("KindType.WebWidgets.EditRecordRow", 16, 59);
        public static readonly InteractionItemOrder WebWidgets_ReferenceEditRecordRow = Register("KindType.Reference-KindType.WebWidgets.EditRecordRow", 16, 60);
        public static readonly InteractionItemOrder WebWidgets_TableRecordsHeaderRow = Register("KindType.WebWidgets.TableRecordsHeaderRow", 16, 61);
        public static readonly InteractionItemOrder WebWidgets_ReferenceTableRecordsHeaderRow = Register("KindType.Reference-KindType.WebWidgets.TableRecordsHeaderRow", 16, 62);
        public static readonly InteractionItemOrder WebWidgets_TableCell = Register("KindType.WebWidgets.TableCell", 16, 63);
        public static readonly InteractionItemOrder WebWidgets_ReferenceTableCell = Register("KindType.Reference-KindType.WebWidgets.TableCell", 16, 64);
        public static readonly InteractionItemOrder WebWidgets_ShowRecordCell = Register("KindType.WebWidgets.ShowRecordCell", 16, 65);
        public static readonly InteractionItemOrder WebWidgets_ReferenceShowRecordCell = Register("KindType.Reference-KindType.WebWidgets.ShowRecordCell", 16, 66);
        public static readonly InteractionItemOrder WebWidgets_EditRecordCell = Register("KindType.WebWidgets.EditRecordCell", 16, 67);
        public static readonly InteractionItemOrder WebWidgets_ReferenceEditRecordCell = Register("KindType.Reference-KindType.WebWidgets.EditRecordCell", 16, 68);
        public static readonly InteractionItemOrder WebWidgets_TableRecordsDataCell = Register("KindType.WebWidgets.TableRecordsDataCell", 16, 69);
        public static readonly InteractionItemOrder WebWidgets_ReferenceTableRecordsDataCell = Register("KindType.Reference-KindType.WebWidgets.TableRecordsDataCell", 16, 70);
        public static readonly InteractionItemOrder WebWidgets_TableRecordsHeaderCell = Register("KindType.WebWidgets.TableRecordsHeaderCell", 16, 71);
        public static readonly InteractionItemOrder WebWidgets_ReferenceTableRecordsHeaderCell = Register("KindType.Reference-KindType.WebWidgets.TableRecordsHeaderCell", 16, 72);
        /// <summary>
        /// The password input pair takes 73 and 74, and WebWidgets_Comment at 75 closes group 16.
        /// </summary>
        public static readonly InteractionItemOrder WebWidgets_InputPassword = Register("KindType.WebWidgets.InputPassword", 16, 73);
        public static readonly InteractionItemOrder WebWidgets_ReferenceInputPassword = Register("KindType.Reference-KindType.WebWidgets.InputPassword", 16, 74);
        public static readonly InteractionItemOrder WebWidgets_Comment = Register("KindType.WebWidgets.Comment", 16, 75);

        /// <summary>
        /// Group 17 holds a single entry at order 1.
        /// </summary>
        public static readonly InteractionItemOrder EntityDiagram = Register("KindType.EntityDiagram", 17, 1);

        /// <summary>
        /// Group 18 puts five entity keys at (18, 1), covering plain, synthetic, meta, reference
        /// and custom forms. The structure keys share 2, the static record keys 3, the attribute
        /// keys 4 and the index keys 5.
        /// </summary>
        public static readonly InteractionItemOrder Entity = Register("KindType.Entity", 18, 1);
        public static readonly InteractionItemOrder SyntheticEntity = Register("KindType.SyntheticEntity", 18, 1);
        public static readonly InteractionItemOrder MetaEntity = Register("KindType.MetaEntity", 18, 1);
        public static readonly InteractionItemOrder ReferenceEntity = Register("KindType.Reference-KindType.Entity", 18, 1);
        public static readonly InteractionItemOrder CustomEntity = Register("KindType.CustomEntity", 18, 1);

        /// <summary>
        /// Five structure keys share (18, 2), including the doubled
        /// "KindType.Reference-KindType.Reference-" form.
        /// </summary>
        public static readonly InteractionItemOrder Structure = Register("KindType.Structure", 18, 2);
        public static readonly InteractionItemOrder ReferenceStructure = Register("KindType.Reference-KindType.Structure", 18, 2);
        public static readonly InteractionItemOrder WebReferenceStructure = Register("KindType.Reference-KindType.Reference-KindType.Structure", 18, 2);
        public static readonly InteractionItemOrder SystemActionStructure = Register("KindType.SystemActionStructure", 18, 2);
        public static readonly InteractionItemOrder CustomStructure = Register("KindType.CustomStructure", 18, 2);

        public static readonly InteractionItemOrder StaticRecord = Register("KindType.StaticRecord", 18, 3);
        public static readonly InteractionItemOrder ReferenceStaticRecord = Register("KindType.Reference-KindType.StaticRecord", 18, 3);



        public static readonly InteractionItemOrder EntityAttribute = Register("KindType.EntityAttribute", 18, 4);
        public static readonly InteractionItemOrder ReferenceEntityAttribute = Register("KindType.Reference-KindType.EntityAttribute", 18, 4);
        public static readonly InteractionItemOrder StructureAttribute = Register("KindType.StructureAttribute", 18, 4);
        public static readonly InteractionItemOrder ReferenceStructureAttribute = Register("KindType.Reference-KindType.StructureAttribute", 18, 4);
        public static readonly InteractionItemOrder WebReferenceStructureAttribute = Register("KindType.Reference-KindType.Reference-KindType.StructureAttribute", 18, 4);
        public static readonly InteractionItemOrder SystemActionStructureAttribute = Register("KindType.SystemActionStructureAttribute", 18, 4);
        public static readonly InteractionItemOrder CustomStructureAttribute = Register("KindType.CustomStructureAttribute", 18, 4);
        public static readonly InteractionItemOrder CustomEntityAttribute = Register("KindType.CustomEntityAttribute", 18, 4);

        /// <summary>
        /// EntityIndex and its reference form share (18, 5), the last order in group 18.
        /// </summary>
        public static readonly InteractionItemOrder EntityIndex = Register("KindType.EntityIndex", 18, 5);
        public static readonly InteractionItemOrder ReferenceEntityIndex = Register("KindType.Reference-KindType.EntityIndex", 18, 5);

        /// <summary>
        /// Group 19 counts from 1 to 12 across three key prefixes: the eight "EntityActions." keys
        /// take 1 to 8, then the timer and role actions continue the same numbering in the same
        /// group.
        /// </summary>
        public static readonly InteractionItemOrder EntityActions_CreateEntity = Register("EntityActions.CreateEntity", 19, 1);
        public static readonly InteractionItemOrder EntityActions_CreateOrUpdateEntity = Register("EntityActions.CreateOrUpdateEntity", 19, 2);
        public static readonly InteractionItemOrder EntityActions_UpdateEntity = Register("EntityActions.UpdateEntity", 19, 3);
        public static readonly InteractionItemOrder EntityActions_GetEntity = Register("EntityActions.GetEntity", 19, 4);
        public static readonly InteractionItemOrder EntityActions_GetEntityForUpdate = Register("EntityActions.GetEntityForUpdate", 19, 5);
        public static readonly InteractionItemOrder EntityActions_DeleteEntity = Register("EntityActions.DeleteEntity", 19, 6);
        public static readonly InteractionItemOrder EntityActions_CreateOrUpdateAllEntity = Register("EntityActions.CreateOrUpdateAllEntity", 19, 7);
        public static readonly InteractionItemOrder EntityActions_DeleteAllEntity = Register("EntityActions.DeleteAllEntity", 19, 8);

        /// <summary>
        /// TimerActions_WakeTimer at 9 continues the group 19 numbering rather than starting a new
        /// group.
        /// </summary>
        public static readonly InteractionItemOrder TimerActions_WakeTimer = Register("TimerActions.WakeTimer", 19, 9);

        /// <summary>
        /// The three "RoleActions." keys take 10, 11 and 12 and end group 19.
        /// </summary>
        public static readonly InteractionItemOrder RoleActions_CheckRole = Register("RoleActions.CheckRole", 19, 10);
        public static readonly InteractionItemOrder RoleActions_GrantRole = Register("RoleActions.GrantRole", 19, 11);
        public static readonly InteractionItemOrder RoleActions_RevokeRole = Register("RoleActions.RevokeRole", 19, 12);

        /// <summary>
        /// Group 20 has SystemException and UserException sharing order 1, then RoleException at 2
        /// and UserRaisableSystemException at 3.
        /// </summary>
        public static readonly InteractionItemOrder SystemException = Register("KindType.SystemException", 20, 1);
        public static readonly InteractionItemOrder UserException = Register("KindType.UserException", 20, 1);
        public static readonly InteractionItemOrder RoleException = Register("KindType.RoleException", 20, 2);
        public static readonly InteractionItemOrder UserRaisableSystemException = Register("KindType.UserRaisableSystemException", 20, 3);

        /// <summary>
        /// The field ReferenceParameterArgument registers under "KindType.ParameterArgument", with
        /// no "Reference-" segment. Group 21 then runs Argument at 2 and CustomEventHandler at 3.
        /// </summary>
        public static readonly InteractionItemOrder ReferenceParameterArgument = Register("KindType.ParameterArgument", 21, 1);
        public static readonly InteractionItemOrder Argument = Register("KindType.Argument", 21, 2);
        public static readonly InteractionItemOrder CustomEventHandler = Register("KindType.CustomEventHandler", 21, 3);

        /// <summary>
        /// Group 22 lists nine "Link." keys at orders 1 to 9 with no shared positions. The field
        /// prefix "Links_" differs from the key prefix "Link.".
        /// </summary>
        public static readonly InteractionItemOrder Links_Sequence = Register("Link.Sequence", 22, 1);
        public static readonly InteractionItemOrder Links_Navigation = Register("Link.Navigation", 22, 2);
        public static readonly InteractionItemOrder Links_Named = Register("Link.Named", 22, 3);
        public static readonly InteractionItemOrder Links_Comment = Register("Link.Comment", 22, 4);
        public static readonly InteractionItemOrder Links_True = Register("Link.True", 22, 5);
        public static readonly InteractionItemOrder Links_False = Register("Link.False", 22, 6);
        public static readonly InteractionItemOrder Links_Cycle = Register("Link.Cycle", 22, 7);
        public static readonly InteractionItemOrder Links_Condition = Register("Link.Condition", 22, 8);
        public static readonly InteractionItemOrder Links_Otherwise = Register("Link.Otherwise", 22, 9);

        /// <summary>
        /// Group 23 runs from 1 to 15. Only order 12 is shared, by SampleRecord and its reference
        /// form.
        /// </summary>
        public static readonly InteractionItemOrder EventFilter = Register("KindType.EventFilter", 23, 1);
        public static readonly InteractionItemOrder Permission = Register("KindType.Permission", 23, 2);
        public static readonly InteractionItemOrder Assignment = Register("KindType.Assignment", 23, 3);
        public static readonly InteractionItemOrder SwitchCondition = Register("KindType.SwitchCondition", 23, 4);
        public static readonly InteractionItemOrder ExtendedProperty = Register("KindType.ExtendedProperty", 23, 5);
        public static readonly InteractionItemOrder ReferenceExtendedProperty = Register("KindType.Reference-KindType.ExtendedProperty", 23, 6);
        public static readonly InteractionItemOrder ExtendedEvents = Register("KindType.ExtendedEvents", 23, 7);
        /// <summary>
        /// The special list entry pair takes 8 and 9, and the two "KindType.Flows." keys take 10
        /// and 11.
        /// </summary>
        public static readonly InteractionItemOrder SpecialListEntry = Register("KindType.SpecialListEntry", 23, 8);
        public static readonly InteractionItemOrder ReferenceSpecialListEntry = Register("KindType.Reference-KindType.SpecialListEntry", 23, 9);
        public static readonly InteractionItemOrder Flows_Activity = Register("KindType.Flows.Activity", 23, 10);
        public static readonly InteractionItemOrder Flows_Decision = Register("KindType.Flows.Decision", 23, 11);
        public static readonly InteractionItemOrder SampleRecord = Register("KindType.SampleRecord", 23, 12);
        public static readonly InteractionItemOrder ReferenceSampleRecord = Register("KindType.Reference-KindType.SampleRecord", 23, 12);
        /// <summary>
        /// The three type keys at 13 to 15 close group 23. These keys differ from the group 1
        /// identifier keys, for example "KindType.EntityIdentifierType" here and
        /// "KindType.EntityIdentifier" there.
        /// </summary>
        public static readonly InteractionItemOrder EntityIdentifierType = Register("KindType.EntityIdentifierType", 23, 13);
        public static readonly InteractionItemOrder RecordType = Register("KindType.RecordType", 23, 14);
        public static readonly InteractionItemOrder RecordListType = Register("KindType.RecordListType", 23, 15);


        /// <summary>
        /// Group 24 puts four image keys at (24, 1), covering plain, localized and both reference
        /// forms. The two theme keys share order 2.
        /// </summary>
        public static readonly InteractionItemOrder Image = Register("KindType.Image", 24, 1);
        public static readonly InteractionItemOrder LocalizedImage = Register("KindType.LocalizedImage", 24, 1);
        public static readonly InteractionItemOrder ReferenceImage = Register("KindType.Reference-KindType.Image", 24, 1);
        public static readonly InteractionItemOrder ReferenceLocalizedImage = Register("KindType.Reference-KindType.LocalizedImage", 24, 1);
        public static readonly InteractionItemOrder Theme = Register("KindType.Theme", 24, 2);
        public static readonly InteractionItemOrder ReferenceTheme = Register("KindType.Reference-KindType.Theme", 24, 2);

        /// <summary>
        /// Group 25 runs from 1 to 10 with no shared orders. WebService takes 3 and its reference
        /// form, held in the field WebReference, takes 4.
        /// </summary>
        public static readonly InteractionItemOrder Process = Register("KindType.Process", 25, 1);
        public static readonly InteractionItemOrder SystemAction = Register("KindType.SystemAction", 25, 2);
        public static readonly InteractionItemOrder WebService = Register("KindType.WebService", 25, 3);
        public static readonly InteractionItemOrder WebReference = Register("KindType.Reference-KindType.WebService", 25, 4);
        public static readonly InteractionItemOrder CustomService = Register("KindType.CustomService", 25, 5);
        public static readonly InteractionItemOrder CustomClient = Register("KindType.CustomClient", 25, 6);
        /// <summary>
        /// ModelFolder registers under "KindType.Folder", and its reference form takes the next
        /// order, 8.
        /// </summary>
        public static readonly InteractionItemOrder ModelFolder = Register("KindType.Folder", 25, 7);
        public static readonly InteractionItemOrder ReferenceModelFolder = Register("KindType.Reference-KindType.Folder", 25, 8);
        /// <summary>
        /// "KindType.Reference" is registered as a key of its own at (25, 9). Many other keys begin
        /// with this text, but the dictionary matches whole strings, so none of them collides with
        /// it.
        /// </summary>
        public static readonly InteractionItemOrder Reference = Register("KindType.Reference", 25, 9);
        public static readonly InteractionItemOrder Locale = Register("KindType.Locale", 25, 10);

        /// <summary>
        /// Group 26 has two entries that share order 1. Flows_CustomActionFlow registers under
        /// "KindType.Flows.ExtensionPoint", so its field name and key differ.
        /// </summary>
        public static readonly InteractionItemOrder Flows_CustomActionFlow = Register("KindType.Flows.ExtensionPoint", 26, 1);
        public static readonly InteractionItemOrder CustomAction = Register("KindType.CustomAction", 26, 1);

        /// <summary>
        /// Register is private, and every call in this class comes from a field initializer, so it
        /// runs only during type initialization. Group is a float; the int literals passed above
        /// convert to float implicitly and exactly. It returns the stored instance so that the
        /// field and Orders refer to the same object. For example, Register("KindType.Integer", 1,
        /// 2) puts that object under "KindType.Integer" and Integer holds it too.
        /// </summary>
        private static InteractionItemOrder Register(string key, float group, int order) {
            // The arguments are passed in the order (group, order), matching Register's own
            // parameter order, so swapping them in a call above would silently place the kind
            // elsewhere.
            InteractionItemOrder item = new InteractionItemOrder(group, order);
            // Assigning through the indexer means a repeated key replaces the earlier entry
            // without an error. The earlier field keeps its own object, and only the later one is
            // reachable by key; Add would throw ArgumentException instead. A null key makes the
            // indexer throw ArgumentNullException, and during initialization that would surface as
            // a TypeInitializationException.
            Orders[key] = item;
            return item;
        }
    }

}
