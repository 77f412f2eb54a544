/*
 * Maps flow node kinds to short suggestion labels at three levels of detail: basic, targeted and
 * complex. Each level is a private dictionary keyed by the shared kind `Instance` objects. Public
 * getters look a kind up in one dictionary and fall back to the kind's own DisplayName when it is
 * absent. Targeted and complex labels are format templates with placeholders still to be filled,
 * while the fallback name has none.
 */
using System.Collections.Generic;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Suggestions
{
    /// <summary>
    /// Static and stateless apart from three read-only tables, so its getters can be called from
    /// any thread after type initialization.
    /// </summary>
    public static class ConciseSuggestionNames
    {
        /// <summary>
        /// Returns the mapped label when the kind is a key, otherwise kind.DisplayName; for example
        /// Switch is in the basic table but not the complex one, so the complex getter returns
        /// Switch's DisplayName.
        /// </summary>
        private static string GetSuggestionName(this IReadOnlyDictionary<AbstractNodeKind, string> nameDict, AbstractNodeKind kind) 
            => nameDict.TryGetValue(kind, out string name) ? name : kind.DisplayName;


        /// <summary>
        /// Duplicate values are allowed, as UpdateScreen and End both read "End flow", but a
        /// duplicate key would make the collection initializer throw during type initialization.
        /// </summary>
        private static readonly IReadOnlyDictionary<AbstractNodeKind, string> BasicConciseNames = new Dictionary<AbstractNodeKind, string>
        {
            { AbstractExecuteActionKind<ExecuteClientAction.Kind>.Instance, "Client action..." },
            { AbstractExecuteActionKind<ExecuteAction.Kind>.Instance, "Server action..." },
            { AbstractDataSetKind<DataSet.Kind>.Instance, "Get data..." },
            { AbstractQueryKind<AdvancedQuery.Kind>.Instance, "Run custom SQL query..." },
            { AbstractNodeKind<RefreshQuery.Kind>.Instance, "Refresh data..." },
            { AbstractNodeKind<AjaxRefresh.Kind>.Instance, "Refresh widget..." },
            { AbstractNodeKind<If.Kind>.Instance, "Check if..." },
            { AbstractNodeKind<Switch.Kind>.Instance, "Check multiple conditions..." },
            { AbstractNodeKind<ForEach.Kind>.Instance, "For each..." },
            { AbstractNodeKind<Assign.Kind>.Instance, "Set variable..." },
            
            { AbstractNodeKind<RecordListToExcel.Kind>.Instance, "Convert record list to excel..." },
            { AbstractNodeKind<ExcelToRecordList.Kind>.Instance, "Convert excel to record list..." },
            { AbstractNodeKind<JSONSerialize.Kind>.Instance, "Serialize JSON..." },
            { AbstractNodeKind<JSONDeserialize.Kind>.Instance, "Deserialize JSON..." },
            { AbstractNodeKind<JavascriptNode.Kind>.Instance, "Run JavaScript..." },

            { AbstractNodeKind<TriggerEvent.Kind>.Instance,  "Trigger event..." },
            { AbstractNodeKind<FeedbackMessage.Kind>.Instance, "Show message..." },
            { AbstractNodeKind<ErrorHandler.Kind>.Instance, "Handle exception..." },

            { AbstractTerminalNodeKind<RaiseError.Kind>.Instance, "Raise exception..." },
            
            { AbstractDestinationNodeKind<WebDestination.Kind>.Instance, "Go to..." },
            { AbstractTerminalNodeKind<Nodes.Download.Kind>.Instance, "Download file..." },
            { AbstractNodeKind<Nodes.SendEmail.Kind>.Instance, "Send email..." },


            { AbstractTerminalNodeKind<UpdateScreen.Kind>.Instance, "End flow" },
            { AbstractTerminalNodeKind<End.Kind>.Instance, "End flow" },
            { AbstractTerminalNodeKind<Outcome.Kind>.Instance, "End process decision flow" },
        };
        

        /// <summary>
        /// Only RefreshQuery and WebDestination have targeted labels; filling "Go to {0}" with
        /// "Home" would give "Go to Home".
        /// </summary>
        private static readonly IReadOnlyDictionary<AbstractNodeKind, string> TargetedConciseNames = new Dictionary<AbstractNodeKind, string>
        {
            { AbstractNodeKind<RefreshQuery.Kind>.Instance, "Refresh {0}" },
            { AbstractDestinationNodeKind<WebDestination.Kind>.Instance, "Go to {0}" },
        };
        
        /// <summary>
        /// Assign's "{0}{1}" has nothing between its placeholders, so the second value is appended
        /// directly to the first; server and client action calls share "Call {0}".
        /// </summary>
        private static readonly IReadOnlyDictionary<AbstractNodeKind, string> ComplexConciseNames = new Dictionary<AbstractNodeKind, string>
        {
            { AbstractExecuteActionKind<ExecuteAction.Kind>.Instance, "Call {0}" },
            { AbstractExecuteActionKind<ExecuteClientAction.Kind>.Instance, "Call {0}" },
            { AbstractDataSetKind<DataSet.Kind>.Instance, "Get {0}" },
            
            { AbstractNodeKind<If.Kind>.Instance, "Check if {0}" },
            { AbstractNodeKind<Assign.Kind>.Instance, "Set {0}{1}" },
            
            { AbstractNodeKind<FeedbackMessage.Kind>.Instance, "Show {0} message" },

            { AbstractNodeKind<ForEach.Kind>.Instance, "For each {0}" },
        };


        /// <summary>
        /// For any kind missing from a table the result is not a template, so formatting it changes
        /// nothing.
        /// </summary>
        public static string GetBasicConciseName(AbstractNodeKind kind) => BasicConciseNames.GetSuggestionName(kind);
        /// <summary>
        /// Falls back to DisplayName for every kind except the two targeted ones.
        /// </summary>
        public static string GetTargetedConciseName(AbstractNodeKind kind) => TargetedConciseNames.GetSuggestionName(kind);
        /// <summary>
        /// Ifs, sets, gets, action calls, messages and loops get templates; other kinds get
        /// DisplayName.
        /// </summary>
        public static string GetComplexConciseName(AbstractNodeKind kind) => ComplexConciseNames.GetSuggestionName(kind);
    }
}
