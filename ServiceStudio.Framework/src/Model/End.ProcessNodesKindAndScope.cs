/*
 * Describes the End process node to the framework and sets up its scope lookup. The nested Kind
 * supplies the node's tag, display name and icon, and factories for the loader, merge and parent
 * paths. It also lists the editable properties and child collections, and allows no outgoing
 * links. EndScopeCache and EndScopeEntry add nothing to their process-activity bases except typed
 * access to the owning End. ChildrenCollectionMetadata picks the collections to return from its
 * generic type argument.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using ServiceStudio.Scope;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Model {
    public static partial class ProcessNodes {
        public sealed partial class End : AbstractProcessActivity, IEndNode
        {
            public sealed partial class Kind : AbstractProcessActivityKind<Kind> {
                /// <summary>
                /// Assigned once by the static constructor and shared by every read of Icon, so
                /// ToIcon runs once for the type rather than on each access.
                /// </summary>
                private static readonly Icon _icon;
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/End.ico");
                }

                public override string TagName { get { return "ProcessNodes.End"; } }
                public override string DisplayName { get { return "Process End"; } }
                public override Icon Icon { get { return _icon; } }

                /// <summary>
                /// The loader and merge paths both build the End from an existing key, while
                /// CreateInstanceInParent builds one attached to a parent instead.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return (new End(key)); }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return (new End(key)); }
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return (new End(parent));
                }

        
                /// <summary>
                /// Zero means the kind permits no outgoing links from an End node.
                /// </summary>
                public override int AllowedOutLinks { get { return (0); } }

                public override bool IsShownInESpaceDiffTree { get { return true; } }
                public override int HelpId { get { return 17013; } }

                public override bool IsSoftwareUnit { get { return true; } }
                public override string DocName { get { return "End"; } }
                public override bool DocSummary { get { return true; } }
                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Process; } }

                /// <summary>
                /// End exposes no runtime properties; returning an empty sequence rather than null
                /// lets callers enumerate without a check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Yields the shared node properties (position and disabled flag) first, then the
                /// shared audit properties, and last the End-specific TerminateProcess property;
                /// consumers see them in this order.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties  {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.CreatedByPropertyDescriptor, AbstractProcessActivity.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedByPropertyDescriptor, AbstractProcessActivity.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastModifiedDatePropertyDescriptor, AbstractProcessActivity.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedByPropertyDescriptor, AbstractProcessActivity.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractProcessActivity.LastMergedDatePropertyDescriptor, AbstractProcessActivity.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TerminateProcessPropertyDescriptor, TerminateProcessPropertyMetadata);
                    }
                }

                /// <summary>
                /// Links come before metadata here, while ChildrenCollectionMetadata for
                /// IIntermediateObject yields the same two collections in the reverse order.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    }
                }
            }


            private class EndScopeCache : AbstractProcessActivity.AbstractProcessActivityScopeCache
            {
                /// <summary>
                /// Casts the inherited owner back to End; the constructor only accepts an End.
                /// </summary>
                private End Owner { get { return (End)owner; } }

                public EndScopeCache(End owner)
                    : base(owner)
                {

                }

                /// <summary>
                /// Calls the base to add the inherited entries and adds none of its own.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();

                }
            }

            private class EndScopeEntry : AbstractProcessActivity.AbstractProcessActivityScopeEntry
            {
                /// <summary>
                /// Typed view of OwnerObject, which the constructor receives as an End.
                /// </summary>
                private End Owner { get { return (End)OwnerObject; } }

                public EndScopeEntry(ScopeEntry parent, AbstractObject context, End owner)
                    : base(parent, context, owner)
                {
                }
            }

            /// <summary>
            /// Chooses the collections by the type argument. IIntermediateObject gets metadata then
            /// links, and IObjectWithMetadata gets links only. Any other type is passed to
            /// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. Because this is an
            /// iterator, none of it runs until the result is enumerated, and that includes the
            /// check.
            /// </summary>
            internal new static IEnumerable<CollectionMetadata> ChildrenCollectionMetadata<Type>() {
                if(typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractProcessActivity.MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithMetadata)) 
                    yield return LinksCollectionMetadata;
                else AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

    }
}
