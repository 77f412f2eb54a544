/*
 * Keeps the label, the three loop expressions (record list, start index, maximum) and the metadata
 * children of a ForEach flow node in sync across undo serialization, XML load and save, and model
 * merges. It also manages the node's outgoing links: the first link it creates is a Cycle and any
 * later one is a Sequence, and SwapConnectors exchanges their roles. Nodes reachable from the
 * cycle link's target without passing back through this node are cached in NodesWithinCycle until
 * InvalidateNodesWithinCycleCache drops the cache. A record list change uses that set to refresh
 * the scope caches, verify caches and expressions of the loop body. Verification reports more than
 * one link when the parent flow does not treat the cycle as closed, and may suggest bounds that
 * match a bound widget.
 */
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using static ServiceStudio.ModelFeatures.ModelFeatures;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class ForEach : AbstractNode, BridaNia.Model.Logic.Nodes.IForEachNode, IObjectWithWritableLabel
        {
            /// <summary>
            /// Loop body nodes, computed lazily by NodesWithinCycle; null means not computed yet or
            /// invalidated.
            /// </summary>
            private HashSet<AbstractNode> _nodesWithinCycle;
            /// <summary>
            /// Shared by all ForEach instances and built once by SpecificPropertyCollection: the
            /// label, the three expression descriptors and a wrapper for the metadata children.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Shared list of inherited plus specific descriptors, built once under a lock in
            /// PropertyCollection and reordered by CustomizePropertiesOrder.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Undo deserialization constructor; it reads the label, the three expressions and the
            /// metadata in the same order that Serialize writes them.
            /// </summary>
            public ForEach(IUndoDeserializer reader) : base(reader)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                reader.Read(out _label);
                reader.Read<AbstractExpression>(out _recordList);
                reader.Read<AbstractExpression>(out _startIndex);
                reader.Read<AbstractExpression>(out _maximum);
                reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);

                // The read can yield null, so the metadata falls back to an empty sequence and
                // Metadata is non-null after construction.
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            /// <summary>
            /// Writes base state first, then each property only when the writer's ShouldSerialize
            /// check passes for its metadata, in the order the deserializing constructor reads them
            /// back.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(LabelPropertyMetadata))
                    writer.Write(_label);

                if (writer.ShouldSerialize(RecordListPropertyMetadata))
                    writer.Write(_recordList);

                if (writer.ShouldSerialize(StartIndexPropertyMetadata))
                    writer.Write(_startIndex);

                if (writer.ShouldSerialize(MaximumPropertyMetadata))
                    writer.Write(_maximum);

                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                    writer.Write(Metadata);
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _label = loader.GetString(LabelPropertyMetadata);

                // When an expression is not stored as a child element, its string attribute is
                // applied through the setter inside ExecuteDuringLoadOrImport; the element form is
                // read by InnerLoadChildren instead.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(RecordListPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => this.SetRecordList(loader.GetString(RecordListPropertyMetadata)));
                }

                if (!loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => this.SetStartIndex(loader.GetString(StartIndexPropertyMetadata)));
                }

                if (!loader.LoadExpressionOrSQLExpressionAsElement(MaximumPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => this.SetMaximum(loader.GetString(MaximumPropertyMetadata)));
                }
            }

            /// <summary>
            /// Expressions are written as attributes only when they are not saved as elements and
            /// ShouldSave agrees; SaveChildren covers the opposite case, so each expression is
            /// written in only one form.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, LabelPropertyMetadata))
                    saver.AddAttribute(LabelPropertyMetadata, _label);

                if (!saver.SaveExpressionOrSQLExpressionAsElement(RecordListPropertyMetadata) && saver.ShouldSave(this, RecordListPropertyMetadata))
                    saver.AddAttribute(RecordListPropertyMetadata, _recordList);

                if (!saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, StartIndexPropertyMetadata))
                    saver.AddAttribute(StartIndexPropertyMetadata, _startIndex);

                if (!saver.SaveExpressionOrSQLExpressionAsElement(MaximumPropertyMetadata) && saver.ShouldSave(this, MaximumPropertyMetadata))
                    saver.AddAttribute(MaximumPropertyMetadata, _maximum);
            }
            
            /// <summary>
            /// Reads the element form of each expression into its descriptor's collection index
            /// when the loader reports element storage, then loads the metadata children if
            /// ShouldLoad allows them.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(RecordListPropertyMetadata))
                {
                    loader.LoadChildren(this, RecordListPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata))
                {
                    loader.LoadChildren(this, StartIndexPropertyDescriptor.CollectionIndex);
                }
                if (loader.LoadExpressionOrSQLExpressionAsElement(MaximumPropertyMetadata))
                {
                    loader.LoadChildren(this, MaximumPropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, MetadataCollectionMetadata.CollectionIndex);
                }
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new ForEachScopeEntry(parent, context, this);

            /// <summary>
            /// Scope lookups for this node go through a ForEach-specific cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ForEachScopeCache(this);
            }

            /// <summary>
            /// Uses the same SaveExpressionOrSQLExpressionAsElement test as SavePropertyAttributes
            /// with the opposite outcome, so an expression is saved here as a child element only
            /// when it was not saved as an attribute.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(RecordListPropertyMetadata) && saver.ShouldSave(this, RecordListPropertyMetadata))
                {
                    saver.SaveChild(
                        RecordListPropertyMetadata,
                        RecordListPropertyDescriptor.CollectionIndex,
                        RecordList
                    );
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, StartIndexPropertyMetadata))
                {
                    saver.SaveChild(
                        StartIndexPropertyMetadata,
                        StartIndexPropertyDescriptor.CollectionIndex,
                        StartIndex
                    );
                }
                if (saver.SaveExpressionOrSQLExpressionAsElement(MaximumPropertyMetadata) && saver.ShouldSave(this, MaximumPropertyMetadata))
                {
                    saver.SaveChild(
                        MaximumPropertyMetadata,
                        MaximumPropertyDescriptor.CollectionIndex,
                        Maximum
                    );
                }
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            /// <summary>
            /// After a merge, raises a property update for each of the label and the three
            /// expressions that the merge actually set; metadata raises no event here.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(LabelPropertyMetadata))
                    OnPropertyUpdate(LabelPropertyMetadata);

                if (wasSet(RecordListPropertyMetadata))
                    OnPropertyUpdate(RecordListPropertyMetadata);

                if (wasSet(StartIndexPropertyMetadata))
                    OnPropertyUpdate(StartIndexPropertyMetadata);

                if (wasSet(MaximumPropertyMetadata))
                    OnPropertyUpdate(MaximumPropertyMetadata);
            }

            /// <summary>
            /// Properties that the match says to skip are added to skippedProperties; otherwise the
            /// label is copied from the matched foreign ForEach with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var f = (ForEach)Match.ForeignObject;
                if (this.Match.SkipProperty(LabelPropertyMetadata))
                {
                    skippedProperties.Add(LabelPropertyMetadata);
                }
                else
                {
                    SetLabel(f.Label, SetReason.Merge);
                }
            }

            /// <summary>
            /// For each expression, either records it as skipped or sets the foreign expression on
            /// this node, mapping foreign objects to local ones through MatchTree.ForeignToLocal.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var f = (ForEach)Match.ForeignObject;

                if (this.Match.SkipProperty(RecordListPropertyMetadata, f?.RecordList))
                {
                    skippedProperties.Add(RecordListPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, RecordListPropertyDescriptor, f.RecordList, obj => MatchTree.ForeignToLocal(obj));
                    if (f.RecordList is not null)
                    {
                        // The new local expression takes over the foreign expression's match, and
                        // the match is pointed back at it so later merge steps pair the right
                        // objects.
                        RecordList.Match = f.RecordList.Match;
                        RecordList.Match.LocalObject = RecordList;
                    }
                }

                if (this.Match.SkipProperty(StartIndexPropertyMetadata, f?.StartIndex))
                {
                    skippedProperties.Add(StartIndexPropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, f.StartIndex, obj => MatchTree.ForeignToLocal(obj));
                    if (f.StartIndex is not null)
                    {
                        StartIndex.Match = f.StartIndex.Match;
                        StartIndex.Match.LocalObject = StartIndex;
                    }
                }

                if (this.Match.SkipProperty(MaximumPropertyMetadata, f?.Maximum))
                {
                    skippedProperties.Add(MaximumPropertyMetadata);
                }
                else
                {
                    // Same skip-or-copy handling as the record list and start index, applied to
                    // the maximum expression.
                    AbstractExpression.SetExpression(this, MaximumPropertyDescriptor, f.Maximum, obj => MatchTree.ForeignToLocal(obj));
                    if (f.Maximum is not null)
                    {
                        Maximum.Match = f.Maximum.Match;
                        Maximum.Match.LocalObject = Maximum;
                    }
                }
            }

            /// <summary>
            /// Visits the text resources of each non-null expression only when the object kind
            /// reports translation resources for that property name.
            /// </summary>
            internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                if (RecordList != null && this.AbstractObjectKind.HasTranslationResources(this, default(BridaNia.Model.Implementation.TextResourceType), "RecordList", RecordList))
                {
                    RecordList.ApplyToTextResources(action);
                }

                if (StartIndex != null && this.AbstractObjectKind.HasTranslationResources(this, default(BridaNia.Model.Implementation.TextResourceType), "StartIndex", StartIndex))
                {
                    StartIndex.ApplyToTextResources(action);
                }

                if (Maximum != null && this.AbstractObjectKind.HasTranslationResources(this, default(BridaNia.Model.Implementation.TextResourceType), "Maximum", Maximum))
                {
                    Maximum.ApplyToTextResources(action);
                }
            }

            void IObjectWithWritableLabel.CleanDefaultLabel()
            {
                // A label equal to the default display name is cleared, so the node keeps showing its
                // default name (DisplayName itself shows the label).
                if (this.Label == base.DisplayName)
                {
                    this.Label = null;
                }
            }

            PropertyDescriptor IObjectWithWritableLabel.LabelPropertyDescriptor => LabelPropertyDescriptor;

            /// <summary>
            /// Clears a label equal to the default name before the base refresh runs, and only when
            /// the label was set in this refresh.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
                if (wasSet(LabelPropertyMetadata))
                    ((IObjectWithWritableLabel)this).CleanDefaultLabel();

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <summary>
            /// Lazy and not locked itself; PropertyCollection reads it while holding the type lock.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                        {
                            LabelPropertyDescriptor,
                            RecordListPropertyDescriptor,
                            StartIndexPropertyDescriptor,
                            MaximumPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.CollectionIndex, nameof(Metadata))
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// The lock on the ForEach type makes the one-time build of the shared collections
            /// happen once. inheritedProperties is created empty here, so the result is the
            /// specific descriptors after CustomizePropertiesOrder.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ForEach))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Adds a usage of ElementsMetadata when any metadata child has no model feature or a
            /// feature other than ElementsMetadata; with no metadata children, Any is false and
            /// nothing is added.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ElementsMetadata))
                {
                    addUsage(ElementsMetadata, null);
                }
            }

            protected override void InnerVerifyNode(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                // A ForEach with more than one link is reported as a bad ForEach, naming the
                // parent, unless the parent flow considers this node's cycle closed.
                if (Links != null && Links.Count > 1 && !((Flows.AbstractFlowWithScope)Parent).IsNodeClosedCycle(this))
                {
                    addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.InvalidFlow_BadForEach, new[] { Parent.DisplayNameWithKind() }));
                }

                // Bounds suggestions apply only with a record list present and with the start
                // index and maximum each absent or a ParsedExpression.
                if (this.RecordList is not null && (this.StartIndex is null || this.StartIndex is ParsedExpression) && (this.Maximum is null || this.Maximum is ParsedExpression))
                {
                    var parsedExpression = RecordList.RootExpressionElement;
                    AbstractObject objReferenced = AbstractExpression.GetDirectReferenceObj(parsedExpression);

                    // Continues when the record list directly references an object that is not a
                    // query, or is a query without MaxRecords. The suggestion check then runs only
                    // if exactly one dependent record list widget is found.
                    if (objReferenced is not null && (objReferenced is not AbstractQuery query || query.MaxRecords is null))
                    {
                        IEnumerable<ServiceStudio.Model.Interfaces.IRecordListCompositeWidget> widgets = ServiceStudio.Verify.Extensions.ForEachAndMaxRecordsMismatch.GetBoundsCoherenceDependentWidgets(this);
                        if (widgets.IsSingle())
                            widgets.Apply(w => ServiceStudio.Verify.Extensions.ForEachAndMaxRecordsMismatch.VerifyForEachNodesSuggestion(this, w, addMessage));
                    }
                }
            }

            /// <summary>
            /// The first link created is the cycle. Example: a new node with no links gets a Cycle
            /// to the destination, and a second call then yields a Sequence.
            /// </summary>
            public override AbstractLink LinkTo(AbstractNode destination)
            {
                if (CycleLink == null)
                {
                    return new Links.Cycle(this, destination);
                }
                else
                {
                    return new Links.Sequence(this, destination);
                }
            }

            /// <summary>
            /// Applies the same cycle-first rule as LinkTo to report which link kind, and its
            /// label, the next link will have.
            /// </summary>
            public override Pair<AbstractLinkKind, string> GetNextLinkKindAndDisplayName()
            {
                if (CycleLink == null)
                {
                    return Pair.Create((AbstractLinkKind)ServiceStudio.Model.Links.Cycle.Kind.Instance, ServiceStudio.Model.Links.Cycle.Kind.Instance.LinkLabel);
                }
                else
                {
                    return Pair.Create((AbstractLinkKind)ServiceStudio.Model.Links.Sequence.Kind.Instance, ServiceStudio.Model.Links.Sequence.Kind.Instance.LinkLabel);
                }
            }

            /// <summary>
            /// The single Sequence link, or null when there is none; SingleOrDefault throws if
            /// there is more than one.
            /// </summary>
            public Links.Sequence OutLink
            {
                get
                {
                    return Links.OfType<Links.Sequence>().SingleOrDefault();
                }
            }

            public Links.Cycle CycleLink
            {
                get
                {
                    return Links.OfType<Links.Cycle>().SingleOrDefault();
                }
            }

            /// <summary>
            /// In-links being rerouted go to the out link's target when one exists, otherwise to
            /// the base choice.
            /// </summary>
            protected override AbstractNode GetTargetNodeForInLinksRerouting()
            {
                var outLk = OutLink;
                return outLk != null ? outLk.TargetNode : base.GetTargetNodeForInLinksRerouting();
            }

            /// <summary>
            /// Only works when there are either one or two links. OutLink is turned into CycleLink and vice versa.
            /// </summary>
            public void SwapConnectors()
            {
                // With both links present, both are deleted and recreated with the targets
                // exchanged. The local names are crosswise: outLinkTarget holds the old cycle
                // target and becomes the new Sequence target. Example: Cycle to A and Sequence to
                // B become Cycle to B and Sequence to A.
                if (Links.Count == 2)
                {
                    AbstractNode outLinkTarget = CycleLink.TargetNode;
                    AbstractNode cycleLinkTarget = OutLink.TargetNode;

                    this.CycleLink.Delete();
                    this.OutLink.Delete();

                    new Links.Cycle(this, cycleLinkTarget);
                    new Links.Sequence(this, outLinkTarget);
                }
                else
                {
                    // With one link, MustBeSingle checks there is exactly one. A lone Sequence is
                    // replaced by a Cycle to the same target, and a lone Cycle by a Sequence.
                    Links.MustBeSingle();
                    if (this.CycleLink == null)
                    {
                        AbstractNode outLinkTarget = OutLink.TargetNode;

                        this.OutLink.Delete();

                        new Links.Cycle(this, outLinkTarget);
                    }
                    else
                    {
                        // The Cycle branch expects that no Sequence link exists.
                        this.OutLink.MustNotBeSet();

                        AbstractNode cycleLinkTarget = CycleLink.TargetNode;

                        this.CycleLink.Delete();
                        new Links.Sequence(this, cycleLinkTarget);
                    }
                }
            }

            /// <summary>
            /// Returns false when there is no record list or it is a zombie; otherwise compares the
            /// object it refers to with the one named by listIdentifier.
            /// </summary>
            public bool IsIterating(string listIdentifier)
            {
                if (RecordList == null || RecordList.IsZombie) return false;

                return ScopeUtils.RefersSameObjectAs(RecordList, listIdentifier);
            }

            // use this property only when cycle link exists
            public HashSet<AbstractNode> NodesWithinCycle
            {
                // Computed on first read and reused until InvalidateNodesWithinCycleCache clears
                // it; without a cycle link the result is an empty set.
                get
                {
                    if (this._nodesWithinCycle == null)
                        this._nodesWithinCycle = this.GetNodesWithinCycle();
                    return this._nodesWithinCycle;
                }
            }

            internal bool CycleContains(AbstractNode node)
            {
                return NodesWithinCycle.Contains(node);
            }

            /// <summary>
            /// Registers this node's invalidation with CreateInvalidateCache under the
            /// NodesWithinCycleCache type, passing a callback that reruns this method, then drops
            /// the cached set.
            /// </summary>
            internal void InvalidateNodesWithinCycleCache()
            {
                CreateInvalidateCache<ForEach>(this, CacheType.NodesWithinCycleCache, obj => obj.InvalidateNodesWithinCycleCache());

                this._nodesWithinCycle = null;
            }

            /// <summary>
            /// Breadth-first walk from the cycle link's target along every outgoing link, never
            /// entering this ForEach. Example: ForEach, then Cycle to A, A to B, and B back to
            /// ForEach gives {A, B}; a link with no target is ignored.
            /// </summary>
            private HashSet<AbstractNode> GetNodesWithinCycle()
            {
                if (CycleLink == null || CycleLink.TargetNode == null)
                    return new HashSet<AbstractNode>();

                HashSet<AbstractNode> nodes = new HashSet<AbstractNode>();
                Queue<AbstractNode> queue = new Queue<AbstractNode>();
                queue.Enqueue(CycleLink.TargetNode);
                while (!queue.IsEmpty())
                {
                    var current = queue.Dequeue();
                    // Add returns false for a node already visited, so a node queued twice through
                    // different paths is expanded only once.
                    if (nodes.Add(current))
                    {
                        foreach (var lk in current.Links)
                        {
                            if (lk.TargetNode != this && lk.TargetNode != null && !nodes.Contains(lk.TargetNode))
                                queue.Enqueue(lk.TargetNode);
                        }
                    }
                }

                return nodes;
            }

            /// <summary>
            /// Reentrancy guard for the record list invalidation below.
            /// </summary>
            private bool isInvalidatingExpressions = false;
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                // Runs only for record list changes. The flag stops a nested call from walking the
                // loop body again while invalidating those nodes triggers more change
                // notifications.
                if (!isInvalidatingExpressions && metadata == RecordListPropertyMetadata)
                {
                    isInvalidatingExpressions = true;
                    foreach (var node in NodesWithinCycle)
                    {
                        // Loop body nodes see the loop's current record through scope, so their
                        // scope entries, verify results and expressions must be refreshed when the
                        // list changes.
                        node.InvalidateTopLevelScopeEntriesCaches();
                        node.RecursiveInvalidateVerifyCache();
                        node.InvalidateExpressions();

                        // Expressions held by a node's intermediate children are invalidated as
                        // well as the node's own expressions.
                        node.GetDirectChildrenOfType<IIntermediateObject>().Apply(obj => obj.AsAbstractObject.InvalidateExpressions());
                    }
                    isInvalidatingExpressions = false;
                }
            }
        }
    }
}
