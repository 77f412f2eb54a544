/*
 * Gives a visitor one virtual enter hook and one exit hook per model type for links, nodes,
 * arguments and similar elements. Each hook casts its argument to a more general type and calls
 * that type's hook, so an unhandled object climbs a fixed chain until the AbstractObject overload
 * handles it. A derived visitor overrides only the overloads it cares about, and everything else
 * falls through to the nearest overridden ancestor in the chain. The enter hooks return the
 * VisitorResult from the end of the chain unchanged, while the exit hooks return nothing and only
 * forward.
 */
using System.Diagnostics;

namespace ServiceStudio.Model {
    public abstract partial class RecursiveVisitor {

        /// <summary>
        /// DebuggerNonUserCode makes the debugger treat these forwarding bodies as non-user code,
        /// so stepping with Just My Code on passes through them. An override can show up in the
        /// debugger with or without the attribute, so adding it there is optional.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Assignment obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Assignment obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Argument obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Argument obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(TypeConversion obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(TypeConversion obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AttributeMapping obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(AttributeMapping obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AttributeMappingTarget obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(AttributeMappingTarget obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AttributeMappingSource obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(AttributeMappingSource obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceArgument obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ReferenceArgument obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceParameterArgument obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ReferenceParameterArgument obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(CustomEventHandler obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(CustomEventHandler obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(SwitchCondition obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(SwitchCondition obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// AbstractExtendedProperty sits between the two extended property kinds and
        /// AbstractObject. Overriding it catches both ExtendedProperty and
        /// ReferenceExtendedProperty in one place, unless one of them is also overridden on its
        /// own.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractExtendedProperty obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractExtendedProperty obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Example chain: an ExtendedProperty goes here, then to the AbstractExtendedProperty
        /// overload, then to the AbstractObject one. An override here that still wants the shared
        /// handling must call base.OnEnter(obj), because otherwise the chain stops at the override.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ExtendedProperty obj) { return OnEnter((AbstractExtendedProperty)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ExtendedProperty obj) { OnExit((AbstractExtendedProperty)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ReferenceExtendedProperty obj) { return OnEnter((AbstractExtendedProperty)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ReferenceExtendedProperty obj) { OnExit((AbstractExtendedProperty)obj); }
        /// <summary>
        /// ExtendedEvent is sent straight to AbstractObject and does not go through the
        /// AbstractExtendedProperty level. So an override of that level does not see extended
        /// events.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ExtendedEvent obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ExtendedEvent obj) { OnExit((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Permission obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Permission obj) { OnExit((AbstractObject)obj); }

        /// <summary>
        /// AbstractLink is the shared level for every type under Links. Its overloads forward to
        /// AbstractObject, so overriding this pair is the single place to handle all link kinds
        /// that have no override of their own.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractLink obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractLink obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// ViewDataSourceDependency is cast directly to AbstractObject and skips the AbstractLink
        /// level. A visitor that handles links through the AbstractLink overload will not see it
        /// unless this overload is overridden as well.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(ViewDataSourceDependency obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(ViewDataSourceDependency obj) { OnExit((AbstractObject)obj); }
        /// <summary>
        /// Types under Links are written with the namespace prefix because names such as Comment
        /// also exist under Nodes. Links.Sequence and Nodes.Comment are therefore separate
        /// overloads with separate chains.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.Sequence obj) { return OnEnter((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Links.Sequence obj) { OnExit((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.Navigation obj) { return OnEnter((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Links.Navigation obj) { OnExit((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.Named obj) { return OnEnter((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Links.Named obj) { OnExit((AbstractLink)obj); }
        /// <summary>
        /// Links.Comment goes up the link chain to AbstractLink, while the Nodes.Comment overload
        /// further down goes up the node chain to AbstractNode. Overriding one has no effect on the
        /// other.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.Comment obj) { return OnEnter((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Links.Comment obj) { OnExit((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.True obj) { return OnEnter((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Links.True obj) { OnExit((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.False obj) { return OnEnter((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Links.False obj) { OnExit((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.Cycle obj) { return OnEnter((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Links.Cycle obj) { OnExit((AbstractLink)obj); }
        /// <summary>
        /// AbstractSwitchLink is the level between the switch branch links and AbstractLink.
        /// Overriding it covers both Otherwise and Condition links.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.AbstractSwitchLink obj) { return OnEnter((AbstractLink)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Links.AbstractSwitchLink obj) { OnExit((AbstractLink)obj); }
        /// <summary>
        /// Example chain: a Links.Otherwise goes here, then to AbstractSwitchLink, then to
        /// AbstractLink, and last to AbstractObject. That makes four calls before the generic
        /// handling runs.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.Otherwise obj) { return OnEnter((Links.AbstractSwitchLink)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Links.Otherwise obj) { OnExit((Links.AbstractSwitchLink)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Links.Condition obj) { return OnEnter((Links.AbstractSwitchLink)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Links.Condition obj) { OnExit((Links.AbstractSwitchLink)obj); }

        /// <summary>
        /// AbstractNode is where every node chain in this class ends before AbstractObject, whether
        /// it comes from Nodes or from NRNodes. Overriding this pair therefore sees every node kind
        /// below, except where a more specific override stops the call without calling base.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(AbstractNode obj) { return OnEnter((AbstractObject)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(AbstractNode obj) { OnExit((AbstractObject)obj); }

        /// <summary>
        /// AbstractTerminalNode collects the nodes whose casts point to it: End, Outcome,
        /// UpdateScreen, RaiseError, Download and the destination nodes by way of
        /// AbstractDestinationNode.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractTerminalNode obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractTerminalNode obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// AbstractGoToDestinationNode forwards to AbstractNode directly, not through
        /// AbstractTerminalNode. So the go-to nodes are not seen by a terminal node override, even
        /// though the destination nodes are.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractGoToDestinationNode obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractGoToDestinationNode obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// AbstractDestinationNode adds one level under AbstractTerminalNode. Example: a
        /// WebDestination goes here, then to AbstractTerminalNode, then AbstractNode, then
        /// AbstractObject.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractDestinationNode obj) { return OnEnter((Nodes.AbstractTerminalNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractDestinationNode obj) { OnExit((Nodes.AbstractTerminalNode)obj); }
        /// <summary>
        /// The content node levels form a tree. AbstractContentNode splits into the web branch and
        /// the SMS branch, and each branch splits again below it. Overriding this level catches
        /// screens, blocks and SMS content alike.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractContentNode obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractContentNode obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// The web branch has two steps. EmailScreen joins at AbstractWebContentNode, while
        /// WebScreen and WebBlock join one level lower at AbstractWebInteractiveContentNode. So an
        /// override of the interactive level sees screens and blocks but not email screens.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractWebContentNode obj) { return OnEnter((Nodes.AbstractContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractWebContentNode obj) { OnExit((Nodes.AbstractContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractWebInteractiveContentNode obj) { return OnEnter((Nodes.AbstractWebContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractWebInteractiveContentNode obj) { OnExit((Nodes.AbstractWebContentNode)obj); }
        /// <summary>
        /// The SMS branch splits into non-queue kinds (SMSScreen, InteractiveSMS) and queue kinds
        /// (QueueSMS, QueueBulkSMS). QueueInteractiveSMS is not part of it, because its overload
        /// goes straight to AbstractNode.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractSMSContentNode obj) { return OnEnter((Nodes.AbstractContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractSMSContentNode obj) { OnExit((Nodes.AbstractContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractNonQueueSMSContentNode obj) { return OnEnter((Nodes.AbstractSMSContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractNonQueueSMSContentNode obj) { OnExit((Nodes.AbstractSMSContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractQueueSMSContentNode obj) { return OnEnter((Nodes.AbstractSMSContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractQueueSMSContentNode obj) { OnExit((Nodes.AbstractSMSContentNode)obj); }

        /// <summary>
        /// AbstractQuery is the shared level for SimpleQuery, AdvancedQuery and the data set kinds.
        /// Overriding it handles all of them at once.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractQuery obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractQuery obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.SimpleQuery obj) { return OnEnter((Nodes.AbstractQuery)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.SimpleQuery obj) { OnExit((Nodes.AbstractQuery)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AdvancedQuery obj) { return OnEnter((Nodes.AbstractQuery)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AdvancedQuery obj) { OnExit((Nodes.AbstractQuery)obj); }
        /// <summary>
        /// AbstractDataSet adds one more level under AbstractQuery. Example chain: DataSet goes to
        /// AbstractDataSet, then AbstractQuery, then AbstractNode, then AbstractObject, so it
        /// passes through four overloads before the generic one.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractDataSet obj) { return OnEnter((Nodes.AbstractQuery)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractDataSet obj) { OnExit((Nodes.AbstractQuery)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.DataSet obj) { return OnEnter((Nodes.AbstractDataSet)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.DataSet obj) { OnExit((Nodes.AbstractDataSet)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.ViewEntityDataDataSet obj) { return OnEnter((Nodes.AbstractDataSet)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.ViewEntityDataDataSet obj) { OnExit((Nodes.AbstractDataSet)obj); }

        /// <summary>
        /// The nodes from here down to WaitForMessage are mostly flat. Most of them forward
        /// straight to AbstractNode, and only the casts that name a middle type
        /// (AbstractTerminalNode, AbstractGoToDestinationNode, AbstractDestinationNode,
        /// AbstractExecuteAction) add a level.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.ApplicationPhone obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.ApplicationPhone obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.WebEntry obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.WebEntry obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.GoToWebDestination obj) { return OnEnter((Nodes.AbstractGoToDestinationNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.GoToWebDestination obj) { OnExit((Nodes.AbstractGoToDestinationNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.GoToSMSDestination obj) { return OnEnter((Nodes.AbstractGoToDestinationNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.GoToSMSDestination obj) { OnExit((Nodes.AbstractGoToDestinationNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.WebDestination obj) { return OnEnter((Nodes.AbstractDestinationNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.WebDestination obj) { OnExit((Nodes.AbstractDestinationNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.SMSDestination obj) { return OnEnter((Nodes.AbstractDestinationNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.SMSDestination obj) { OnExit((Nodes.AbstractDestinationNode)obj); }
        /// <summary>
        /// Download is routed to AbstractTerminalNode, while WebExternalSite just below goes to
        /// AbstractNode. Which of these base overrides sees a node depends only on the cast in its
        /// own overload.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.Download obj) { return OnEnter((Nodes.AbstractTerminalNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.Download obj) { OnExit((Nodes.AbstractTerminalNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.WebExternalSite obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.WebExternalSite obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.Start obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.Start obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.End obj) { return OnEnter((Nodes.AbstractTerminalNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.End obj) { OnExit((Nodes.AbstractTerminalNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.Outcome obj) { return OnEnter((Nodes.AbstractTerminalNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.Outcome obj) { OnExit((Nodes.AbstractTerminalNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.UpdateScreen obj) { return OnEnter((Nodes.AbstractTerminalNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.UpdateScreen obj) { OnExit((Nodes.AbstractTerminalNode)obj); }
        /// <summary>
        /// AbstractExecuteAction is reached both from Nodes.ExecuteAction and from
        /// NRNodes.ExecuteClientAction. Overriding it covers both kinds of action call.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AbstractExecuteAction obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AbstractExecuteAction obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.ExecuteAction obj) { return OnEnter((Nodes.AbstractExecuteAction)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.ExecuteAction obj) { OnExit((Nodes.AbstractExecuteAction)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.SendEmail obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.SendEmail obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AttachEmailContent obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AttachEmailContent obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// If, Switch and ForEach each go straight to AbstractNode. A visitor that needs to tell
        /// them apart must override their own overloads.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.If obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.If obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.Switch obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.Switch obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.ForEach obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.ForEach obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.Assign obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.Assign obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.QueueInteractiveSMS obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.QueueInteractiveSMS obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// RaiseError is sent up the terminal node chain, so an AbstractTerminalNode override sees
        /// it together with End and Outcome. ErrorHandler, just below, goes to AbstractNode
        /// instead.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.RaiseError obj) { return OnEnter((Nodes.AbstractTerminalNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.RaiseError obj) { OnExit((Nodes.AbstractTerminalNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.ErrorHandler obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.ErrorHandler obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.AjaxRefresh obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.AjaxRefresh obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.RefreshQuery obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.RefreshQuery obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.RecordListToExcel obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.RecordListToExcel obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.ExcelToRecordList obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.ExcelToRecordList obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.JSONSerialize obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.JSONSerialize obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.JSONDeserialize obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.JSONDeserialize obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// Nodes.Comment is a node and goes up to AbstractNode. It is a separate overload from
        /// Links.Comment, and overriding one does not change the other.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.Comment obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.Comment obj) { OnExit((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.WaitForMessage obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.WaitForMessage obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// Example chain: a WebScreen goes here, then AbstractWebInteractiveContentNode,
        /// AbstractWebContentNode, AbstractContentNode, AbstractNode and finally AbstractObject.
        /// That is five forwarding calls when none of them is overridden.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.WebScreen obj) { return OnEnter((Nodes.AbstractWebInteractiveContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.WebScreen obj) { OnExit((Nodes.AbstractWebInteractiveContentNode)obj); }
        /// <summary>
        /// EmailScreen skips the interactive level and goes straight to AbstractWebContentNode,
        /// which is the difference from WebScreen and WebBlock.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.EmailScreen obj) { return OnEnter((Nodes.AbstractWebContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.EmailScreen obj) { OnExit((Nodes.AbstractWebContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.WebBlock obj) { return OnEnter((Nodes.AbstractWebInteractiveContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.WebBlock obj) { OnExit((Nodes.AbstractWebInteractiveContentNode)obj); }
        /// <summary>
        /// Example chain: an SMSScreen goes to AbstractNonQueueSMSContentNode, then
        /// AbstractSMSContentNode, AbstractContentNode, AbstractNode and AbstractObject.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.SMSScreen obj) { return OnEnter((Nodes.AbstractNonQueueSMSContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.SMSScreen obj) { OnExit((Nodes.AbstractNonQueueSMSContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.InteractiveSMS obj) { return OnEnter((Nodes.AbstractNonQueueSMSContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.InteractiveSMS obj) { OnExit((Nodes.AbstractNonQueueSMSContentNode)obj); }
        /// <summary>
        /// QueueSMS and QueueBulkSMS share the AbstractQueueSMSContentNode level, which then joins
        /// the non-queue kinds at AbstractSMSContentNode.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.QueueSMS obj) { return OnEnter((Nodes.AbstractQueueSMSContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.QueueSMS obj) { OnExit((Nodes.AbstractQueueSMSContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(Nodes.QueueBulkSMS obj) { return OnEnter((Nodes.AbstractQueueSMSContentNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(Nodes.QueueBulkSMS obj) { OnExit((Nodes.AbstractQueueSMSContentNode)obj); }

        /// <summary>
        /// The NRNodes kinds are kept apart from Nodes by their namespace prefix.
        /// ExecuteClientAction joins the Nodes chain at AbstractExecuteAction, so an override there
        /// handles both action node kinds.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRNodes.ExecuteClientAction obj) { return OnEnter((Nodes.AbstractExecuteAction)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(NRNodes.ExecuteClientAction obj) { OnExit((Nodes.AbstractExecuteAction)obj); }
        /// <summary>
        /// NRNodes.AbstractContentNode forwards to AbstractNode, not to Nodes.AbstractContentNode.
        /// A visitor that overrides Nodes.AbstractContentNode therefore does not see these content
        /// nodes, and only the AbstractNode level sees both kinds.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRNodes.AbstractContentNode obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(NRNodes.AbstractContentNode obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// JavascriptNode goes straight to AbstractNode. It has no middle level of its own to
        /// override in this class.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRNodes.JavascriptNode obj) { return OnEnter((AbstractNode)obj); }
        [DebuggerNonUserCode]
        public virtual void OnExit(NRNodes.JavascriptNode obj) { OnExit((AbstractNode)obj); }
        /// <summary>
        /// FeedbackMessage also forwards its enter hook to AbstractNode, so an AbstractNode
        /// override sees it unless this overload is overridden without calling base.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(NRNodes.FeedbackMessage obj) { return OnEnter((AbstractNode)obj); }
    }
}
