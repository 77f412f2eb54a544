/*
 * Builds the starter content of a plugin callback action flow and checks its output rule. When the
 * flow is initialised, OnAfterInit looks at which callback kind it implements
 * (CustomObjectImplKey) and at its Name, then adds a guidance comment. For some callbacks it also
 * splices an Assign node, or a login call for Basic authentication, in front of the flow's End
 * node through InsertNodeBeforeNode. InnerVerify reports REST callbacks whose single output
 * parameter is never assigned. The rest wires the flow into the model's kind, parent and visitor
 * machinery.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Logic.Integrations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Verify;

namespace ServiceStudio.Model;

public static partial class Flows
{
    public partial class CustomCallbackFlow : AbstractCustomActionFlow, IPluginCallback
    {
        /// <summary>
        /// Returns a new ExtendedProperty that wraps this flow each time it is called, so callers
        /// do not share one instance.
        /// </summary>
        BridaNia.Model.IExtendedProperty IPluginCallback.CreateExtendedProperty()
        {
            return new ExtendedProperty(this);
        }

        /// <summary>
        /// Explicit IFlowSignature name: reads go to Name and writes go through SetName.
        /// </summary>
        string BridaNia.Model.IFlowSignature.Name
        {
            get => Name;
            set => SetName(value);
        }

        /// <summary>
        /// The base initialisation runs first. The flow's End node must already exist, because the
        /// assign and login steps look it up with Single. If the implementation key matches none of
        /// the five callback kinds, nothing is added.
        /// </summary>
        public override void OnAfterInit()
        {
            base.OnAfterInit();

            if (CustomObjectImplKey.Equals(RestCallbackActionFlow))
            {
                // A name this REST branch does not list throws, so each new REST callback name
                // needs its own case here.
                switch (Name)
                {
                    case "OnBeforeRequest":
                        AddComment(OnBeforeRequestComment);
                        AddAssignNode("CustomizedRequest = Request");
                        break;
                    case "OnBeforeRequestAdvanced":
                        AddComment(OnBeforeRequestAdvancedComment);
                        break;
                    case "OnAfterResponse":
                        AddComment(OnAfterResponseComment);
                        AddAssignNode("CustomizedResponse = Response");
                        break;
                    case "OnAfterResponseAdvanced":
                        AddComment(OnAfterResponseAdvancedComment);
                        break;
                    // The same throw-on-unknown rule holds for the SAP, authentication and SOAP
                    // branches. The exposed-REST callback branch instead ignores unknown names.
                    default:
                        throw new NotImplementedException($"Missing REST CustomActionFlow automation for {Name}");
                }
            }
            else if (CustomObjectImplKey.Equals(SAPCallbackActionFlow))
            {
                switch (Name)
                {
                    case "OnBeforeConnection":
                        AddComment(OnBeforeSAPConnectionComment);
                        break;
                    case "OnBeforeCall":
                        AddComment(OnBeforeSAPInvokeComment);
                        break;
                    case "OnAfterCall":
                        AddComment(OnAfterSAPInvokeComment);
                        break;
                    default:
                        throw new NotImplementedException($"Missing SAP CustomActionFlow automation for {Name}");
                }
            }
            else if (CustomObjectImplKey.Equals(RestServiceAuthenticationActionFlow))
            {
                switch (Name)
                {
                    case "OnAuthentication__Basic":
                        AddComment(OnBasicAuthenticationExposeRestComment);

                        // The login call is added only when the module's user provider is the
                        // Users module. For any other provider, the flow gets just the comment.
                        if (OwnerESpace.UserProviderESpaceKey == Constants.UsersESpaceKey)
                        {
                            // Asks the IntelliWarp provider to add a reference to the User_Login
                            // action, then searches the module's references for it. If either
                            // lookup finds nothing, no node is added. SingleOrDefault throws if
                            // several entries match.
                            this.GetIntelliWarpProvider()
                                .AddActionReference(LegacyIntelliWarpTemplateItem.User_Login);
                            Reference usersReference = OwnerESpace.References.SingleOrDefault(r => r.ReferenceKey == Constants.UsersESpaceKey);
                            if (usersReference != null)
                            {
                                // Finds the referenced login action by its fixed original key
                                // rather than by name.
                                ReferenceAction loginAction = usersReference.ReferenceActions.SingleOrDefault(r => r.OriginalKey == ObjectKey.Parse("QeWlzbwsP0G7pAhD2cocyw"));
                                if (loginAction != null)
                                {
                                    var executeActionNode = new Nodes.ExecuteAction(this, loginAction.DisplayName);
                                    executeActionNode.Action = loginAction;

                                    // Arguments are matched by display name. Username and Password
                                    // are bound to the callback inputs of the same names,
                                    // RememberLogin is set to False, and any other argument is
                                    // left unset.
                                    foreach (Argument arg in executeActionNode.Arguments)
                                    {
                                        switch (arg.DisplayName)
                                        {
                                            case "Username": arg.SetValue("Username"); break;
                                            case "Password": arg.SetValue("Password"); break;
                                            case "RememberLogin": arg.SetValue("False"); break;
                                        }
                                    }

                                    // Puts the login call directly in front of the flow's only End
                                    // node.
                                    InsertNodeBeforeNode(executeActionNode, this.Nodes.Single(node => node is Nodes.End));
                                }
                            }
                        }

                        break;
                    case "OnAuthentication__Custom":
                        AddComment(OnCustomAuthenticationExposeRestComment);
                        break;
                    default:
                        throw new NotImplementedException($"Missing Expose REST APIs CustomActionFlow automation for {Name}");
                }
            }
            else if (CustomObjectImplKey.Equals(RestServiceCallbackActionFlow))
            {
                switch (Name)
                {
                    case "OnRequest":
                        AddComment(OnRequestExposeRestComment);
                        AddAssignNode("CustomizedRequest = Request");
                        break;
                    case "OnResponse":
                        AddComment(OnResponseExposeRestComment);
                        AddAssignNode("CustomizedResponse = Response");
                        break;
                    default:
                        break;
                }
            }
            else if (CustomObjectImplKey.Equals(SOAPCallbackActionFlow))
            {
                switch (Name)
                {
                    case "OnBeforeRequestAdvanced":
                        AddComment(OnRequestSOAPComment);
                        break;
                    default:
                        throw new NotImplementedException($"Missing SOAP CustomActionFlow automation for {Name}");
                }
            }
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // Applies only to the consume-REST and exposed-REST callbacks. Other callback kinds
            // get only the base checks.
            if (CustomObjectImplKey.Equals(RestCallbackActionFlow) || CustomObjectImplKey.Equals(RestServiceCallbackActionFlow))
            {
                // The leading space lets the message read "The Expose REST API Callback" or, when
                // empty, "The REST API Callback".
                string restType = CustomObjectImplKey.Equals(RestServiceCallbackActionFlow) ? " Expose" : string.Empty;
                // At most one output parameter is expected, and SingleOrDefault throws if there
                // are more. A flow with none is not checked.
                Variables.CustomActionOutput output = OutputParameters.SingleOrDefault();
                if (output != null)
                {
                    // An output counts as set only if at least one of its referers is the target
                    // Variable of an Assignment. Merely reading it elsewhere does not count.
                    bool? isAssigned = output.Referers.Any(referer =>
                        referer.GetParent() is Assignment assignment && assignment.Variable == referer);
                    if (isAssigned == false)
                    {
                        addMessage(new CustomVerifyMessage(this, VerifyMessageId.CustomObjectError, "Unset Output Parameter", $"The{restType} REST API Callback '{Name}' must set a value to the '{output.Name}' Output Parameter.", null));
                    }
                }


            }
        }

        // The starter comments a new callback flow gets, one per callback (see OnAfterInit).
        private const string OnBeforeRequestComment = "Runs before each request is sent. Change CustomizedRequest to customize the request; it starts as a copy of Request.";
        private const string OnBeforeRequestAdvancedComment = "Runs before each request is sent. Change the request text before it is sent.";
        private const string OnAfterResponseComment = "Runs after each response is received. Change CustomizedResponse to customize the response; it starts as a copy of Response.";
        private const string OnAfterResponseAdvancedComment = "Runs after each response is received. Change the response text before it is handled.";
        private const string OnBeforeSAPConnectionComment = "Runs before the connection to the SAP system is opened. Set the connection details here.";
        private const string OnBeforeSAPInvokeComment = "Runs before each SAP function is called. Change the call's parameters here.";
        private const string OnAfterSAPInvokeComment = "Runs after each SAP function is called. Handle the call's results here.";
        private const string OnBasicAuthenticationExposeRestComment = "Runs for each request to the exposed REST API. Check the Username and Password of the request here.";
        private const string OnCustomAuthenticationExposeRestComment = "Runs for each request to the exposed REST API. Check the request's credentials here.";
        private const string OnRequestExposeRestComment = "Runs when a request to the exposed REST API is received. Change CustomizedRequest to customize the request; it starts as a copy of Request.";
        private const string OnResponseExposeRestComment = "Runs before the exposed REST API sends its response. Change CustomizedResponse to customize the response; it starts as a copy of Response.";
        private const string OnRequestSOAPComment = "Runs before each SOAP request is sent. Change the request message before it is sent.";

        /// <summary>
        /// Creates a comment node in this flow and sets only its text and X position; Y is left as
        /// the node's default.
        /// </summary>
        private void AddComment(string comment)
        {
            var commentNode = new Nodes.Comment(this);
            commentNode.Text = comment;
            commentNode.X = 4300; // Default position where nodes (Other than start and end) are added, so the comment does not overlap the system generated nodes
        }

        /// <summary>
        /// Each string has the form "Variable = Value". Split on '=' gives the left part as the
        /// variable and the right part as the value, so "CustomizedRequest = Request" becomes
        /// variable "CustomizedRequest " and value " Request" with the spaces kept.
        /// </summary>
        private void AddAssignNode(params string[] assignments)
        {
            var assignNode = new Nodes.Assign(this);
            var assignment = new Assignment(assignNode);

            foreach (string assignmentString in assignments)
            {
                assignment.SetVariable(assignmentString.Split('=').First());
                assignment.SetValue(assignmentString.Split('=').Last());
            }

            // The node is labelled with the assignment text only when exactly one string is given.
            if (assignments.Count() == 1)
                assignNode.Label = assignments[0];

            // The Assign node goes straight before the single End node, so it runs last before the
            // flow returns.
            InsertNodeBeforeNode(assignNode, this.Nodes.Single(node => node is Nodes.End));
        }

        /// <summary>
        /// Reroutes every link that entered nextNode so that it enters nodeToInsert instead, then
        /// links nodeToInsert to nextNode. The source nodes are gathered before Disconnect, so they
        /// are still known afterwards.
        /// </summary>
        private void InsertNodeBeforeNode(AbstractNode nodeToInsert, AbstractNode nextNode)
        {
            var sourceNodes = new List<AbstractNode>();
            nextNode.InLinks.Apply(link => sourceNodes.Add(link.SourceNode));

            nextNode.Disconnect();
            sourceNodes.Apply(node => node.LinkTo(nodeToInsert));
            nodeToInsert.LinkTo(nextNode);

            nodeToInsert.X = nextNode.X;
            // The inserted node takes nextNode's X and is placed halfway in Y between the lowest
            // source node and nextNode. For example, with End at Y 300 and the sources at 100 and
            // 60, the max is 100 and Y is 300 - 200/2 = 200. Integer division rounds toward zero,
            // so a gap of 199 gives an offset of 99.
            var maxSourceNodeY = int.MinValue;
            foreach (var node in sourceNodes)
            {
                if (node.Y > maxSourceNodeY)
                {
                    maxSourceNodeY = node.Y;
                }
            }

            nodeToInsert.Y = nextNode.Y - ((nextNode.Y - maxSourceNodeY) / 2);
        }

        /// <summary>
        /// Casts whatever ConcreteKind returns, so a subclass that overrides ConcreteKind must
        /// return an AbstractCustomActionFlowKind.
        /// </summary>
        public override Flows.AbstractCustomActionFlowKind AbstractCustomActionFlowKind
        {
            get { return (Flows.AbstractCustomActionFlowKind)ConcreteKind; }
        }

        /// <summary>
        /// Subclasses override this to report their own kind. This class reports the generic kind
        /// built for CustomCallbackFlow.Kind.
        /// </summary>
        protected virtual AbstractObjectKind ConcreteKind
        {
            get { return Flows.AbstractCustomActionFlowKind<CustomCallbackFlow.Kind>.Instance; }
        }

        public override bool SupportsFind
        {
            get { return false; }
        }

        /// <summary>
        /// Casts the stored parent to the container type of callback flows. The cast throws if the
        /// parent is of another type.
        /// </summary>
        public IParent<CustomCallbackFlow> Parent
        {
            get { return (IParent<CustomCallbackFlow>)GetParent(); }
        }

        /// <summary>
        /// Hands the action both this flow and its typed parent, so parent-dependent actions can
        /// act on the flow within its container.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        /// <summary>
        /// Double dispatch: Visitor picks its overload from this flow's static type.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Lets a recursive visitor enter this flow through its type-specific OnEnter and decide
        /// how traversal continues.
        /// </summary>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Matching exit hook, called after the flow's children have been visited.
        /// </summary>
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Adapts the plugin-side constructor by casting the parent to a callback-flow container
        /// and passing on the descriptor's guid to the main constructor. Both casts throw if the
        /// arguments are of other types.
        /// </summary>
        protected CustomCallbackFlow(AbstractObject parent, ObjectKey key, string name, CustomObjectDescriptor customObjectDescriptor)
            : this((IParent<CustomCallbackFlow>)parent, key, name, ((BridaNia.Model.Plugins.AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid())
        {
        }
    }
}
