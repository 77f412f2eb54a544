/*
 * Exposes the data set node through the public model API interfaces and answers visitor and
 * child-collection queries. Explicit implementations of IFlowNode, IActionNode, IAggregateNode and
 * IAggregate forward to the node's own members, so metadata, text resources, translations and
 * connectors are reached the same way whichever interface a caller holds. The visitor overrides
 * dispatch to the overloads that take a DataSet. Two iterator methods map a requested type to the
 * child collections that may contain objects of that type, one covering all depths and one
 * covering direct children only, so callers can limit a search to those collections.
 */
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using ServiceStudio.CopyPaste;
    using BridaNia.ObjectKeys;
    using System;

    using BridaNia.Internal.Db;
    using Interfaces = BridaNia.Model.Logic;
    using NRApiSql = BridaNia.Model.Logic.Nodes;
    using System.Linq;
    using ServiceStudio.Model.API;
    using ServiceStudio.Undo;

    using ServiceStudio.Scope;
    using ServiceStudio.Verify;

    using static ServiceStudio.Model.ModelExtensions;
    using BridaNia.Model.Types;
    using BridaNia.Model.Enumerations;
    using NRLogic = BridaNia.Model.Logic;
    using NRInterfaces = ServiceStudio.Model.Interfaces;
    using System.Runtime.CompilerServices;
    using System.Diagnostics;
    using ServiceStudio.Model.API.V1;
    using ServiceStudio.Import;

    public static partial class Nodes
    {


        public sealed partial class DataSet : AbstractDataSet, IDataSetInternal
        {

            /**
             * Explicitely implement the interface for public "API" methods that we hide on the interface declaration but must be implemented on the class.
             */
            // IFlowNode
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            {
                // Each read builds a new sequence over the node's Metadata. The list is supplied
                // through a delegate, and each item is converted by identity.
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => this.Metadata,
                        c => c);
                }
            }

            /// <summary>
            /// When TextResources is null, an empty sequence is returned instead of null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// Creates metadata of type T with this node as its parent, null as the second
            /// argument, and the given name and managedBy.
            /// </summary>
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) { return ModelFactory.Create<T>(this, null, name, managedBy); }

            /// <summary>
            /// The API culture is converted to a CultureInfo before the call is forwarded to the
            /// node's own method.
            /// </summary>
            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }

            // IActionNode

            IEnumerable<NRLogic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors => Links.OfV1Type<NRLogic.IActionConnector>();

            /// <summary>
            /// Unlike Connectors, which filters this node's own Links, this filters InLinks, the
            /// links that point at this node.
            /// </summary>
            IEnumerable<NRLogic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors => this.InLinks.OfV1Type<NRLogic.IActionConnector>();

            // IAggregateNode

            BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.IAggregateNode.Target
            {
                // The target is the destination of this node's Sequence link, cast to IActionNode.
                get { return (BridaNia.Model.Logic.Nodes.IActionNode)this.GetTarget<Links.Sequence>(); }
                // The factory builds a new Sequence link from this node to the value when
                // SetTarget needs one. The cast means the value must be an AbstractNode.
                set { this.SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value)); }
            }

            // IAggregate

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.Aggregates.IAggregate.Metadata
            {
                // Builds the same wrapper as the IFlowNode Metadata, so both interfaces expose the
                // same items.
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => this.Metadata,
                        c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.Aggregates.IAggregate.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            T BridaNia.Model.Logic.Aggregates.IAggregate.CreateMetadata<T>(string name, string managedBy) { return ModelFactory.Create<T>(this, null, name, managedBy); }

            void BridaNia.Model.Logic.Aggregates.IAggregate.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }

            void BridaNia.Model.Logic.Aggregates.IAggregate.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }

            /// <summary>
            /// The API interface under which this node is presented, here IAggregateNode.
            /// </summary>
            protected override Type V1Interface =>
                typeof(BridaNia.Model.Logic.Nodes.IAggregateNode);

            /// <summary>
            /// Double dispatch: the call passes this with the static type DataSet, so the visitor's
            /// DataSet overload is selected.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Returns the visitor's result unchanged to the recursive walk.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// The type parameter is named Type, so typeof(Type) is the requested type and not
            /// System.Type. Because this is an iterator, nothing runs until the result is
            /// enumerated. For IIntermediateObject it yields four collections, where the
            /// direct-only variant below yields only Metadata.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                var requested = typeof(Type);
                // These are exact type comparisons, so a subtype of a listed interface falls
                // through to the final else branch.
                if (requested == typeof(NRInterfaces.IIntermediateObject))
                {
                    yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                    yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
                }
                else if (requested == typeof(NRInterfaces.IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                    yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
                }
                else if (requested == typeof(NRInterfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                    yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
                }
                else if (requested == typeof(AttributeReference)
                    || requested == typeof(AttributeSort)
                    || requested == typeof(DataSetOperations.AddSource)
                    || requested == typeof(DataSource)
                    || requested == typeof(Filter)
                    || requested == typeof(JoinCondition)
                    || requested == typeof(NRInterfaces.IObjectWithCalculatedName)
                    || requested == typeof(NRInterfaces.IObjectWithChangeTracking)
                    || requested == typeof(NRInterfaces.IObjectWithWritableName)
                    || requested == typeof(NRInterfaces.IReferedByName)
                    || requested == typeof(NRInterfaces.ITableOperation))
                {
                    // Every listed type is looked for only in the table collection.
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                }
                else
                {
                    // Types that are not listed yield no collections. The check runs only when
                    // enumeration reaches this branch.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(requested);
                }
            }

            /// <summary>
            /// A narrower answer for direct children. Compared with the method above,
            /// IIntermediateObject maps only to Metadata, and only IObjectWithChangeTracking and
            /// IReferedByName map to the table collection.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                var requested = typeof(Type);
                if (requested == typeof(NRInterfaces.IIntermediateObject))
                {
                    yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
                }
                else if (requested == typeof(NRInterfaces.IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                    yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
                }
                else if (requested == typeof(NRInterfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                    yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
                }
                else if (requested == typeof(NRInterfaces.IObjectWithChangeTracking)
                    || requested == typeof(NRInterfaces.IReferedByName))
                {
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(requested);
                }
            }

            /// <summary>
            /// Yields all seven child collections in this fixed order, so callers walk them in this
            /// sequence.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                    yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
                    yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractDataSet.StartIndexCollectionMetadata;
                    yield return Nodes.AbstractQuery.MaxRecordsCollectionMetadata;
                }
            }
        }
    }
}
