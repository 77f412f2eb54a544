/*
 * Describes the trigger-event node kind: how instances are built on load, on merge or when
 * inserted into a parent, where the node may be placed, which properties and child collections it
 * exposes, and which icon it shows. Placement is checked in two layers: IsAllowedInKind filters by
 * the parent's kind, while IsAllowedIn looks at the actual parent object for an enclosing
 * IWebBlock. The nested scope cache and scope entry types bind the generic node scope machinery to
 * TriggerEvent owners without adding entries of their own. The SendEmail part declared alongside
 * contributes no members here.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using System.Linq;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class SendEmail : AbstractNode, IReferedInScope, IReferedByName, IObjectWithPropertiesReferedByName
        {
            #region * Kind
            #endregion

            #region Scope
            #endregion

            #region * Flow
            #endregion

            #region ICloneableToDialog
            #endregion

            #region IMergeableFlow

            #endregion

            #region AbstractObject
            #endregion
        }

        public sealed partial class TriggerEvent : AbstractNode, IActionNode, ITriggerNode, IObjectThatTriggersEvent, IObjectWithDescription
        {
            #region * Kind
            public sealed partial class Kind : AbstractNodeKind<TriggerEvent.Kind>
            {
                /// <summary>
                /// Tag name used to identify this kind, distinct from the user-facing DisplayName
                /// below.
                /// </summary>
                public override string TagName => "NRNodes.TriggerEvent";
                public override string DisplayName => "Trigger Event";

                ///////////////////////////////////////////////////////////////////////////////////////////
                // Object instance construction
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Loading rebuilds the node from an existing key rather than attaching it to a
                    // parent.
                    return new TriggerEvent(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    // Merging creates the node from its key exactly as loading does.
                    return new TriggerEvent(key);
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    // Creating in the editor attaches the node to a parent directly instead of
                    // taking a key.
                    return new TriggerEvent(parent, null);
                }
                public override Boolean IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both conditions must hold: the base check, and a parent kind that is a
                    // client screen action flow kind, a client exception handling flow kind, or
                    // exactly the WebScreenAction kind instance. The last test compares
                    // references, so a kind derived from WebScreenAction does not match it.
                    return base.BaseIsAllowedInKind(parentKind) &&
                            (parentKind is NRFlows.AbstractClientScreenActionFlowKind ||
                            parentKind is NRFlows.AbstractClientExceptionHandlingFlowKind ||
                            parentKind == Flows.WebScreenAction.Kind.Instance);
                }

                /// <summary>
                /// Maps this kind to the runtime TriggerEvent kind.
                /// </summary>
                public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind => BridaNia.MetaModel.Enumerations.RuntimeKind.TriggerEvent;

                ///////////////////////////////////////////////////////////////////////////////////////////
                // Object instance behavior
                public override Boolean AutoOpenOnCreateByDrop
                {
                    // Returning true opens the node right after it is created by a drop.
                    get { return true; }
                }

                public override String DefaultName
                {
                    get { return "TriggerEvent"; }
                }

                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }

                public override string DocName => "TriggerEvent";

                /// <summary>
                /// The Event property is the kind's default property.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind => TriggerEvent.EventPropertyDescriptor;

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.Element_TriggerEvent;

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Yields eight descriptor and metadata pairs in a fixed order, starting
                        // again on each enumeration. The first three are the inherited position
                        // and disabled-state properties; the rest are declared on TriggerEvent.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create(TriggerEvent.NamePropertyDescriptor, TriggerEvent.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TriggerEvent.DescriptionPropertyDescriptor, TriggerEvent.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TriggerEvent.EventPropertyDescriptor, TriggerEvent.EventPropertyMetadata);
                        yield return Pair.Create(TriggerEvent.CustomNamePropertyDescriptor, TriggerEvent.CustomNamePropertyMetadata);
                        yield return Pair.Create(TriggerEvent.CustomNameIsSuffixPropertyDescriptor, TriggerEvent.CustomNameIsSuffixPropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties are exposed, so callers get an empty sequence rather than
                /// null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Three child collections are declared: links, arguments and metadata.
                        yield return LinksCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }

                public override Boolean IsAllowedIn(AbstractObject parent)
                {
                    // Checks a single parent object rather than a parent kind. The IWebBlock
                    // ancestor test runs first, so the base check is skipped when no such ancestor
                    // exists.
                    return parent.FindParent<IWebBlock>() != null && base.IsAllowedIn(parent);
                }

                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
                {
                    // Nodes inside client-side logic get the client variant of the icon; all other
                    // nodes get the default one.
                    if (sourceObject.IsInsideClientSide)
                    {
                        return "ServiceStudio.Framework/Images/TriggerEventClient.ico".ToIcon();
                    }
                    return "ServiceStudio.Framework/Images/TriggerEvent.ico".ToIcon(); 
                }
            }
            #endregion
            
            #region Scope

            /// <summary>
            /// Scope cache for a TriggerEvent; Owner casts the base owner back to the concrete
            /// type.
            /// </summary>
            private class TriggerEventScopeCache : AbstractNodeScopeCache
            {
                private TriggerEvent Owner => (TriggerEvent)owner;

                public TriggerEventScopeCache(TriggerEvent owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Adds only the base node entries, so a trigger event brings no scope names of
                    // its own.
                    base.AddEntries();
                }
            }

            private class TriggerEventScopeEntry : AbstractNodeScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject to TriggerEvent; the cast succeeds because the constructor
                /// only accepts a TriggerEvent owner.
                /// </summary>
                private TriggerEvent Owner => (TriggerEvent)OwnerObject;

                public TriggerEventScopeEntry(ScopeEntry parent, AbstractObject context, TriggerEvent owner) : base(parent, context, owner)
                {
                }
            }
            #endregion

            #region AbstractObject
            #endregion
        }
    }
}
