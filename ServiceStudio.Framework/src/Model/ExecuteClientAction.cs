/*
 * Defines the model node that runs a client action inside a flow, together with its kind object
 * that tells the model how to create, place and describe such nodes. The kind lists the node's
 * properties and child collections in a fixed order and admits the node only under client-side
 * flow parents. Scope cache and entry classes bind the shared execute-action scope logic to this
 * node type.
 */
namespace ServiceStudio.Model;

using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;

public static partial class NRNodes
{
    public sealed partial class ExecuteClientAction : Nodes.AbstractExecuteAction, IObjectWithCalculatedName, IObjectWithWritableName, IExecuteClientActionNode
    {
        #region AbstractObjectKind

        public sealed partial class Kind : Nodes.AbstractExecuteActionKind<Kind>
        {
            /// <summary>
            /// Shared by every node of this kind; the static constructor below sets it once, so the
            /// icon resource is converted only once.
            /// </summary>
            private static readonly Icon _icon;

            static Kind()
            {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ClientAction.ico");
            }

            #region AbstractObjectKind

            public override string TagName => "NRNodes.ExecuteClientAction";
            public override string DisplayName => "Run Client Action";
            public override Icon Icon => _icon;
            /// <summary>
            /// Loading and merging both rebuild the node from its existing object key.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) => new ExecuteClientAction(key);
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) => new ExecuteClientAction(key);
            /// <summary>
            /// Passes a null name; the string cast selects the constructor overload that takes a
            /// string.
            /// </summary>
            public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) => new ExecuteClientAction(parent, (string)null);
            /// <summary>
            /// The node is allowed only when the base rule accepts the parent and the parent kind
            /// is one of four: a client screen action flow, a client action flow, a client
            /// exception handling flow or a system client action kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) => BaseIsAllowedInKind(parentKind) && (parentKind is NRFlows.AbstractClientScreenActionFlowKind || parentKind is NRFlows.AbstractClientActionFlowKind || parentKind is NRFlows.AbstractClientExceptionHandlingFlowKind || parentKind is NRFlows.AbstractSystemClientActionKind);
            public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind => BridaNia.MetaModel.Enumerations.RuntimeKind.ExecuteClientAction;

            #endregion AbstractObjectKind

            #region AbstractNodeKind

            public override int PropertyHelpId => 30110;
            public override int HelpId => 7003;

            #endregion AbstractNodeKind

            #region AbstractSoftwareUnitKind

            public override bool IsSoftwareUnit => true;
            public override string DocName => "ExecuteClientAction";
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ClientAction;

            #endregion AbstractSoftwareUnitKind

            #region AbstractObjectKind Properties

            /// <summary>
            /// Yields descriptor and metadata pairs lazily in a fixed order: X and Y position, the
            /// disabled flag, the name, the target action, then the custom name and whether it acts
            /// as a suffix.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ActionPropertyDescriptor, ActionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                }
            }

            /// <summary>
            /// This kind declares no runtime properties, and it returns an empty sequence rather
            /// than null.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();

            #endregion

            #region AbstractObjectKind Children

            /// <summary>
            /// The child collections come in this order: links, call arguments, then metadata,
            /// which is named explicitly from this node class.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return ExecuteClientAction.MetadataCollectionMetadata;
                }
            }

            #endregion

            /// <summary>
            /// Delegates to the node class's static check, so the kind and the node apply the same
            /// target rule.
            /// </summary>
            public override bool IsValidForTarget(IExecuteActionTarget target) => ExecuteClientAction.IsValidForTarget(target);
        }

        #endregion

        #region Caches

        private class ExecuteClientActionScopeCache : AbstractExecuteActionScopeCache
        {
            /// <summary>
            /// The cast holds because the only constructor accepts an ExecuteClientAction.
            /// </summary>
            private ExecuteClientAction Owner => (ExecuteClientAction)owner;
            public ExecuteClientActionScopeCache(ExecuteClientAction owner) : base(owner) { }
            /// <summary>
            /// Adds exactly the base class's entries and none specific to this node type.
            /// </summary>
            protected override void AddEntries() => base.AddEntries();
        }

        private class ExecuteClientActionScopeEntry : AbstractExecuteActionScopeEntry
        {
            /// <summary>
            /// Casts OwnerObject to this node type; the constructor hands an ExecuteClientAction
            /// owner to the base.
            /// </summary>
            private ExecuteClientAction Owner => (ExecuteClientAction)OwnerObject;
            public ExecuteClientActionScopeEntry(Scope.ScopeEntry parent, AbstractObject context, ExecuteClientAction owner) : base(parent, context, owner) { }
        }

        #endregion
    }
}
