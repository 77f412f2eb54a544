/*
 * Declares, for the execute-client-action node kind, its child collections and its default
 * property-metadata pairs. Both are static iterator properties that hide the base kind's members
 * of the same names. Entries go from AbstractNode's members to those of
 * Nodes.AbstractExecuteAction, and this kind adds none of its own.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using Nodes = ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;


namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {

        public sealed partial class ExecuteClientAction : Nodes.AbstractExecuteAction, BridaNia.Model.Logic.Nodes.IExecuteClientActionNode
        {

            public sealed new partial class Kind : Nodes.AbstractExecuteActionKind<NRNodes.ExecuteClientAction.Kind>
            {

                /// <summary>
                /// Yields three entries on each enumeration, starting over each time the sequence
                /// is enumerated.
                /// </summary>
                public static new IEnumerable<CollectionMetadata> MetadataCollectionMetadata
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return Nodes.AbstractExecuteAction.ArgumentsCollectionMetadata;
                        // This is the base node type's member, not the Kind property being defined
                        // here, so the getter does not call itself.
                        yield return Nodes.AbstractExecuteAction.MetadataCollectionMetadata;
                    }
                }

                public static new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> DefaultMetadata
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        // The four entries after the position and disabled-flag pairs all come
                        // from Nodes.AbstractExecuteAction, not from ExecuteClientAction.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractExecuteAction.NamePropertyDescriptor, Nodes.AbstractExecuteAction.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractExecuteAction.ActionPropertyDescriptor, Nodes.AbstractExecuteAction.ActionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractExecuteAction.CustomNamePropertyDescriptor, Nodes.AbstractExecuteAction.CustomNamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Nodes.AbstractExecuteAction.CustomNameIsSuffixPropertyDescriptor, Nodes.AbstractExecuteAction.CustomNameIsSuffixPropertyMetadata);
                    }
                }
            }
        }
    }
}
