/*
 * Describes the kind for a node that queues bulk messages: the names, icon and help id the
 * designer shows, how instances are built, where the node may be placed and how many links it
 * takes. The three factory overrides each return a new QueueBulkSMS. Loading and merging pass the
 * object key they are given, while placing the node in a parent passes that parent and a null
 * string.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class QueueBulkSMS : AbstractQueueSMSContentNode, IReferer {
            public sealed partial class Kind : AbstractQueueSMSContentNodeKind<Kind> {
                private static readonly Icon _icon;
                public override string TagName {
                    get { return "Nodes.QueueBulkSMS"; }
                }

                public override string DisplayName {
                    get { return "Send Bulk Messages"; }
                }

                public override Icon Icon {
                    get { return _icon; }
                }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new QueueBulkSMS(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new QueueBulkSMS(key);
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return new QueueBulkSMS(parent, (string)null);
                }

                /// <summary>
                /// Keeps every placement rule of the base kind and also rejects EmailPreparation
                /// flows, so the node can't be put there even where the base kind allows it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return base.IsAllowedInKind(parentKind) && parentKind != Flows.EmailPreparation.Kind.Instance;
                }

                public override int AllowedNonCommentInLinks {
                    get { return -1; }
                }

                /// <summary>
                /// Caps the node at a single outgoing link, so the flow continues along one path
                /// after it.
                /// </summary>
                public override int AllowedOutLinks {
                    get { return 1; }
                }

                public override int HelpId {
                    get { return 5004; }
                }

                public override bool IsSoftwareUnit {
                    get { return true; }
                }

                public override string DocName {
                    get { return "SendBulkSMS"; }
                }
            }
        }
    }
}
