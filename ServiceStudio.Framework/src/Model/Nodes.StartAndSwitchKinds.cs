/*
 * Defines the model kinds for the Start and Switch nodes of action flows. For each node, the kind
 * states which parent flow kinds may hold it, which properties and child collections it has, and
 * which icon it shows, with a separate icon for client-side nodes. Each node also has a scope
 * cache and scope entry pair that only passes work to the abstract node base. For Switch,
 * ConditionsSequence lists the node's conditions in the order of their outgoing Condition links.
 * It reorders conditions by moving those links, since the links hold the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.Model.Logic;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using Icon = ServiceStudio.Model.Icon;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        #region Start

        public sealed partial class Start : AbstractNode, BridaNia.Model.Logic.Nodes.IStartNode
        {
            public sealed partial class Kind : AbstractNodeKind<Nodes.Start.Kind>
            {
                /// <summary>
                /// Runs once per kind type, so the icon file is loaded a single time and then
                /// shared by every Start node.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Start.ico");
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new Start(parent);
                }

                /// <summary>
                /// Indicates if an <see cref="AbstractObject"/> of this kind can be a child of a parent.
                /// </summary>
                /// <param name="parentKind">The kind of the parent.</param>
                /// <returns>True if it can be a child of the specified parent kind; false otherwise.</returns>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // All four checks must pass. Start is allowed in server or script action
                    // flows. It is refused in client exception handling flow kinds and in the
                    // single server exception handling flow kind, which is matched by reference
                    // against its shared Instance rather than by type.
                    return BaseIsAllowedInKind(parentKind)
                        && (parentKind is Flows.AbstractActionFlowKind || parentKind is ScriptFlows.AbstractScriptActionFlowKind)
                        && parentKind is not NRFlows.AbstractClientExceptionHandlingFlowKind
                        && parentKind != Flows.AbstractServerExceptionHandlingFlowKind<Flows.ServerFlowExceptionHandlingFlow.Kind>.Instance;
                }

                public override bool DefinesParentScope => true;

                public override bool IsUnique => true;

                /// <summary>
                /// Zero, so the only incoming links a Start accepts are comment links; any other
                /// link into it counts past the limit.
                /// </summary>
                public override int AllowedNonCommentInLinks => 0;

                public override string DocName => "Start";

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.Nodes_Start;

                /// <summary>
                /// The yield order sets the order of the properties: position X and Y first, then
                /// the disabled flag. Start exposes no label, unlike Switch.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    }
                }

                /// <summary>
                /// Start carries no runtime properties, so an empty sequence is returned instead of
                /// null, and callers can enumerate it without a check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Children are the outgoing links and the metadata collection; Start has no
                /// conditions collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return Start.MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// Client-side nodes get a separate icon that is loaded on every call rather than
                /// cached. All other nodes fall back to the base icon, and isForObjectKind is
                /// always passed on as false whatever the caller gave.
                /// </summary>
                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
                {
                    if (sourceObject.IsInsideClientSide) {
                        return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/StartClient.ico");
                    }
                    return base.GetIconForObject(sourceObject, false);
                }
            }

            /// <summary>
            /// AddEntries only calls the base, so a Start contributes the same scope entries as any
            /// abstract node and none of its own.
            /// </summary>
            private class StartScopeCache : AbstractNodeScopeCache
            {
                /// <summary>
                /// Casts the base owner field back to Start; this is valid because the only
                /// constructor takes a Start.
                /// </summary>
                private Start Owner => (Start) owner;

                public StartScopeCache(Start owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class StartScopeEntry : AbstractNodeScopeEntry
            {
                /// <summary>
                /// Same cast pattern as the cache, but read from OwnerObject, which the constructor
                /// fills from its Start argument.
                /// </summary>
                private Start Owner => (Start) OwnerObject;

                public StartScopeEntry(ScopeEntry parent, AbstractObject context, Start owner)
                    : base(parent, context, owner)
                {
                }
            }
        }

        #endregion // Start

        #region Switch

        /// <summary>
        /// Representation of a Switch node.
        /// </summary>
        public sealed partial class Switch : AbstractNode, BridaNia.Model.Logic.Nodes.ISwitchNode, IObjectWithWritableLabel
        {
            public sealed partial class Kind : AbstractNodeKind<Nodes.Switch.Kind>
            {
                /// <summary>
                /// Filled once by the static constructor below and returned by Icon for every
                /// Switch that is not on the client side.
                /// </summary>
                private static readonly Icon _icon;
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Switch.ico");
                }

                /// <summary>
                /// Gets the tag name used for resources.
                /// </summary>
                /// <value>Switch tag name.</value>
                public override string TagName => "Nodes.Switch";

                /// <summary>
                /// Gets the default display name.
                /// </summary>
                /// <value>Switch.</value>
                public override string DisplayName => "Switch";

                /// <summary>
                /// Gets the object icon.
                /// </summary>
                /// <value>Icon for this kind.</value>
                public override Icon Icon => _icon;

                /// <summary>
                /// Creates an AbstractObject instance.
                /// </summary>
                /// <returns>AbstractObject instance created.</returns>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Loading from storage and merging both build the node through the key
                    // constructor, so a loaded or merged Switch keeps the key it was given.
                    return new Nodes.Switch(key);
                }

                /// <summary>
                /// Creates an AbstractObject instance for merging purposes.
                /// </summary>
                /// <param name="key">The new object's key.</param>
                /// <returns>AbstractObject instance created.</returns>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Nodes.Switch(key);
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new Switch(parent);
                }

                /// <summary>
                /// Indicates if an <see cref="AbstractObject"/> of this kind can be a child of a parent.
                /// </summary>
                /// <param name="parentKind">The kind of the parent.</param>
                /// <returns>True if it can be a child of the specified parent kind; false otherwise.</returns>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Switch is allowed in any action or script action flow except task flows;
                    // unlike Start, it may sit in exception handling flows.
                    return BaseIsAllowedInKind(parentKind)
                        && (parentKind is Flows.AbstractActionFlowKind || parentKind is ScriptFlows.AbstractScriptActionFlowKind)
                        && (parentKind is not ScriptFlows.AbstractTaskFlowKind);
                }

                /// <summary>
                /// Gets the allowed number of out going links.
                /// </summary>
                /// <value>Allowed number of outgoing links.</value>
                public override int AllowedOutLinks => -1;

                /// <summary>
                /// Gets the help library ID.
                /// </summary>
                /// <value>Help topic identifier.</value>
                public override int HelpId => 7006;

                /// <summary>
                /// Indicates if objects of this kind are software units.
                /// </summary>
                /// <value>True if they are software units, false otherwise.</value>
                public override bool IsSoftwareUnit => true;

                /// <summary>
                /// Gets the node "Doc Name" attribute.
                /// </summary>
                /// <value>Name.</value>
                public override string DocName => "Switch";

                /// <summary>
                /// Gets the SoftwareUnit class for this model object.
                /// </summary>
                /// <value>SoftwareUnitClass enum value.</value>

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.Nodes_Switch;
            }
            public sealed partial class Kind
            {
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        // Label is listed last and comes from Switch itself, which matches the
                        // class implementing IObjectWithWritableLabel.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Switch.LabelPropertyDescriptor, Switch.LabelPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// The conditions collection sits between links and metadata. Each condition is
                /// tied to one of the Condition links in the links collection, which
                /// ConditionsSequence relies on for ordering.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return Switch.ConditionsCollectionMetadata;
                        yield return Switch.MetadataCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Partial class for image icons.
            /// </summary>
            public sealed partial class Kind
            {
                /// <summary>
                /// Same rule as for Start: client-side switches load a separate icon on each call,
                /// and the rest use the base icon with isForObjectKind forced to false.
                /// </summary>
                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
                {
                    if (sourceObject.IsInsideClientSide) {
                        return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SwitchClient.ico");
                    }
                    return base.GetIconForObject(sourceObject, false);
                }
            }
            private class SwitchScopeCache : AbstractNodeScopeCache
            {
                private Switch Owner => (Switch)owner;

                public SwitchScopeCache(Switch owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class SwitchScopeEntry : AbstractNodeScopeEntry
            {
                private Switch Owner => (Switch)OwnerObject;

                public SwitchScopeEntry(ScopeEntry parent, AbstractObject context, Switch owner)
                    : base(parent, context, owner)
                {
                }
            }

            private partial class ConditionsSequence : BridaNia.Model.ISequence<BridaNia.Model.Logic.Nodes.ISwitchCondition>
            {
                /// <summary>
                /// The sequence keeps no copy of its own; every call reads the owner's current
                /// Links and Conditions.
                /// </summary>
                private readonly Switch owner;

                /// <summary>
                /// Condition links are sorted by Index, and each is mapped to the first condition
                /// bound to it; links with no condition are dropped. Conditions with no link are
                /// then appended in the order of the Conditions collection. Example: links A (Index
                /// 2) and B (Index 0), with c1 on A, c2 unlinked and c3 on B, give c3, c1, c2. The
                /// query is lazy and runs each time it is enumerated.
                /// </summary>
                private IEnumerable<BridaNia.Model.Logic.Nodes.ISwitchCondition> GetConditionsInOrder()
                {
                    var linkedConditions = owner.Links
                        .OfType<Links.Condition>()
                        .OrderBy(l => l.Index)
                        .Select(l => owner.Conditions.FirstOrDefault(c => c.Link == l))
                        .Where(c => c != null);
                    var notLinkedConditions = owner.Conditions.Where(c => c.Link == null);
                    return linkedConditions.Concat(notLinkedConditions);
                }

                /// <summary>
                /// The cast requires a SwitchCondition and throws for any other ISwitchCondition.
                /// The link is returned only while it is still one of the owner's Condition links,
                /// and null otherwise.
                /// </summary>
                private Links.Condition GetLink(BridaNia.Model.Logic.Nodes.ISwitchCondition cond)
                {
                    var switchCond = (SwitchCondition)cond;
                    return owner.Links.OfType<Links.Condition>().FirstOrDefault(l => l == switchCond.Link);
                }

                public ConditionsSequence(Switch owner)
                {
                    this.owner = owner;
                }

                /// <summary>
                /// Each enumeration rebuilds the order, so it reflects link moves made since the
                /// last one.
                /// </summary>
                public IEnumerator<BridaNia.Model.Logic.Nodes.ISwitchCondition> GetEnumerator()
                {
                    return GetConditionsInOrder().GetEnumerator();
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return GetConditionsInOrder().GetEnumerator();
                }

                /// <summary>
                /// Order lives in the links, so the move is applied to the element's link. If
                /// either condition has no link on this switch, nothing happens.
                /// </summary>
                public void MoveAfterSibling(BridaNia.Model.Logic.Nodes.ISwitchCondition sibling, BridaNia.Model.Logic.Nodes.ISwitchCondition element)
                {
                    var siblingLink = GetLink(sibling);
                    var elementLink = GetLink(element);

                    if (siblingLink != null && elementLink != null) {
                        elementLink.MoveConditionAfter(siblingLink);
                    }
                }

                /// <summary>
                /// Mirrors MoveAfterSibling, with the same silent no-op when either condition lacks
                /// a link.
                /// </summary>
                public void MoveBeforeSibling(BridaNia.Model.Logic.Nodes.ISwitchCondition sibling, BridaNia.Model.Logic.Nodes.ISwitchCondition element)
                {
                    var siblingLink = GetLink(sibling);
                    var elementLink = GetLink(element);

                    if (siblingLink != null && elementLink != null) {
                        elementLink.MoveConditionBefore(siblingLink);
                    }
                }

                /// <summary>
                /// A condition without a link is left where it is; because GetConditionsInOrder
                /// always appends unlinked conditions, they stay at the end anyway.
                /// </summary>
                public void MoveToEnd(BridaNia.Model.Logic.Nodes.ISwitchCondition element)
                {
                    var elementLink = GetLink(element);

                    elementLink?.MoveConditionToEnd();
                }

                /// <summary>
                /// Only a linked condition can be moved to the front; for an unlinked one the
                /// null-conditional call does nothing.
                /// </summary>
                public void MoveToStart(BridaNia.Model.Logic.Nodes.ISwitchCondition element)
                {
                    var elementLink = GetLink(element);

                    elementLink?.MoveConditionToStart();
                }

                /// <summary>
                /// The given order is rebuilt in a chain: the first item goes to the start and each
                /// later item is placed after the one before it. Example: for x, y, z, x moves to
                /// the start, y after x and z after y, giving x, y, z followed by any conditions
                /// not listed. If a listed condition has no link, the next item cannot be placed
                /// after it and keeps its position. Count and ElementAt re-enumerate order on each
                /// pass.
                /// </summary>
                public void SetOrderTo(IEnumerable<BridaNia.Model.Logic.Nodes.ISwitchCondition> order)
                {
                    for (var i = 0; i < order.Count();i++) {
                        var cond = order.ElementAt(i);
                        if (i == 0) {
                            MoveToStart(cond);
                        }
                        else {
                            var prevCond = order.ElementAt(i-1);
                            MoveAfterSibling(prevCond, cond);
                        }
                    }
                }

                /// <summary>
                /// Reverse of GetLink: finds the first of the owner's conditions bound to the given
                /// link, or null when none is.
                /// </summary>
                private SwitchCondition GetIModelSwitchCondition(Links.Condition l)
                {
                    return owner.Conditions.FirstOrDefault(c => c.Link == l);
                }
            }

        }
        #endregion // Switch
    }
}
