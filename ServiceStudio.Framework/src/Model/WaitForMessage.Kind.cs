/*
 * Describes the Wait For Message node type: its tag, display name, icon and help and documentation
 * details, and how instances of the node are created and where they may be placed. Loading a model
 * and merging both build the node from an existing object key. Adding it to a parent flow builds
 * it from the parent with a null second argument. It may be placed only where the base rule allows
 * it and the parent is an SMS flow. Links in and out are not limited.
 */
using System.Drawing;
using ServiceStudio.Commands;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Class Nodes.WaitForMessage represents an node in the flow that's waiting for an event
    /// It inherits the behavior from Nodes.AbstractNode.
    /// It implements ISMSDestinationWithUrl, IServerScreenFlowNode, and INodeWithFlowInNameUsedInReference types.
    /// </summary>
    public static partial class Nodes
    {
        public sealed partial class WaitForMessage : AbstractNode, ISMSDestinationWithUrl, IServerScreenFlowNode, INodeWithFlowInNameUsedInReference
        {
            #region Kind

            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                /// <summary>
                /// Static, so every Kind instance returns this same icon from the Icon property.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName
                {
                    get { return "Nodes.WaitForMessage"; }
                }
                public override string DisplayName
                {
                    get { return ResourcesLib.WaitForMessageObjectName; }
                }
                public override Icon Icon
                {
                    get { return _icon; }
                }

                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new WaitForMessage(key);
                }

                /// <summary>
                /// Merging creates the node the same way as loading does, reusing the key it is
                /// given, so one object keeps the same key on both paths.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new WaitForMessage(key);
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    // Unlike the loader and merge paths, no key is supplied here; the node is
                    // built from the parent it is added to.
                    return new WaitForMessage(parent, null);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) 
                {
                    // Both checks must pass, so a parent kind that the base rule accepts is still
                    // rejected unless it is the single SMSFlow kind instance, compared by
                    // reference.
                    return base.BaseIsAllowedInKind(parentKind) && parentKind == Flows.SMSFlow.Kind.Instance;
                }

                public override bool MustBeMatchedByKey
                {
                    get { return true; }
                }
                /// <summary>
                /// Incoming links that are not comments and outgoing links both return AnyNumber,
                /// so neither count is limited by this kind.
                /// </summary>
                public override int AllowedNonCommentInLinks
                {
                    get { return AnyNumber; }
                }
                public override int AllowedOutLinks
                {
                    get { return AnyNumber; }
                }

                public override bool IsShownInESpaceTree
                {
                    get { return true; }
                }

                public override bool IsCompilationUnit
                {
                    get { return true; }
                }

                public override int HelpId
                {
                    get { return 5003; }
                }

                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }
                public override string DocName
                {
                    get { return  "WaitForMessage"; }
                }
                public override bool DocSummary
                {
                    get { return true; }
                }

                /// <summary>
                /// Reports the Nodes_WaitForMessage class, matching IsSoftwareUnit returning true
                /// above.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.Nodes_WaitForMessage;
                    }
                }
            }

            #endregion
        }
    }
}
