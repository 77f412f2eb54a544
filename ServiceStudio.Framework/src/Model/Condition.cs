/*
 * Defines the "Links.Condition" connector, a switch link whose nested Kind tells the model
 * framework how to build an instance by key, both when loading and when merging. Kind also
 * supplies the link's tag, display name and its three properties: target node, index and label.
 * The scope cache and scope entry subclasses add nothing of their own and pass straight through to
 * the switch-link base behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class Links
    {
        public sealed partial class Condition : AbstractSwitchLink,
            BridaNia.Model.Processes.IProcessConnector
        {
            public sealed partial class Kind : AbstractSwitchLinkKind<Condition.Kind>
            {
                /// <summary>
                /// Condition and Cycle both use the display name "Connector", so this tag is what
                /// tells the two kinds apart.
                /// </summary>
                public override string TagName => "Links.Condition";

                public override string DisplayName => "Connector";

                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// The loader route and the merge route below both build a bare Condition from the
                /// key and set no extra state, so an object gets the same initial form whichever
                /// route creates it.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Condition(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Condition(key);
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass =>
                    BridaNia.Model.Implementation.SoftwareUnitClass.Links_Condition;

                /// <summary>
                /// Yields the pairs lazily in a fixed order, target node first and label last, each
                /// time the property is enumerated.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetNodePropertyDescriptor, TargetNodePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IndexPropertyDescriptor, IndexPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                    }
                }

                /// <summary>
                /// An empty sequence means this kind declares no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties =>
                    Enumerable.Empty<Triplet<string, bool, string>>();
            }

            private class ConditionScopeCache : AbstractSwitchLinkScopeCache
            {
                private Condition Owner => (Condition)owner;

                public ConditionScopeCache(Condition owner)
                    : base(owner)
                { }

                /// <summary>
                /// Only the base call runs, so a Condition's scope holds exactly the entries added
                /// by the switch-link base.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class ConditionScopeEntry : AbstractSwitchLinkScopeEntry
            {
                private Condition Owner => (Condition)OwnerObject;

                public ConditionScopeEntry(ScopeEntry parent, AbstractObject context, Condition owner) : base(parent, context, owner) { }
            }
        }
    }
}
