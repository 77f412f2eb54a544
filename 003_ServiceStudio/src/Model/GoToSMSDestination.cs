using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using Interfaces = ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using RuntimeKind = BridaNia.MetaModel.Enumerations.RuntimeKind;
using ServiceStudio.Scope;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.ProcessWatcher;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class GoToSMSDestination :
            AbstractGoToDestinationNode,
            ISMSDestination
        {
            /// <summary>
            /// Kind metadata for the go-to node inside SMS flows; it shares the base go-to kind
            /// behaviour and adds SMS placement and runtime kind.
            /// </summary>
            public sealed partial class Kind : AbstractGoToDestinationNodeKind<Nodes.GoToSMSDestination.Kind>
            {
                private static readonly Icon _icon;
                public override string TagName => "Nodes.GoToSMSDestination";
                public override string DisplayName => "Go To SMS Destination";
                public override Icon Icon => _icon;

                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new GoToSMSDestination(key); }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new GoToSMSDestination(key); }

                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) { return new GoToSMSDestination(parent); }

                /// <summary>
                /// This node is allowed only inside an SMS flow, and only when the base go-to rules
                /// also allow it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) &&
                            parentKind == Flows.AbstractServerScreenFlowKind<Flows.SMSFlow.Kind>.Instance;
                }

                /// <summary>
                /// The node runs as SMS rather than as a client-side flow, unlike the application
                /// entry node.
                /// </summary>
                public override RuntimeKind RuntimeKind { get { return RuntimeKind.SMS; } }
                public override int HelpId => 5009;
                public override bool GenerateScriptingMetadata { get { return false; } }
                /// <summary>
                /// The documentation name is the generic go-to one, so it is shared with other
                /// go-to nodes.
                /// </summary>
                public override string DocName => "GoToDestination";

                /// <summary>
                /// Sealed so that the destination stays both the default and the navigation
                /// property for this kind.
                /// </summary>
                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind => DestinationPropertyDescriptor;

                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NavigationProperty => DestinationPropertyDescriptor;

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.GoToSMSDestination;
            }

        }
    }
}
