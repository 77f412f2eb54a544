/*
 * Declares two server-side system actions in the SystemActions container and gives
 * OnMobileTerminatedMessage its own kind and scope types. The nested Kind describes the action to
 * the model framework through fixed values: tag and display names, runtime kind, signature index,
 * help and documentation data, and ordered lists of property descriptors and child collections.
 * The loader and merge factories on Kind build action instances from an ObjectKey. The scope cache
 * and scope entry subclasses add no entries of their own; they narrow the owner to this action
 * type and pass everything else to the server-action base classes.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using System.Reactive;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using Flows = ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class SystemActions
    {

        /// <summary>
        /// Generated from the system action OnMobileOriginatedMessage.
        /// </summary>
        public sealed partial class OnMobileOriginatedMessage : Flows.AbstractSystemServerAction
        {
        }
    }

    public static partial class SystemActions
    {

        /// <summary>
        /// Generated from the system action OnMobileTerminatedMessage.
        /// </summary>
        public sealed partial class OnMobileTerminatedMessage : Flows.AbstractSystemServerAction
        {

            /// <summary>
            /// Represents the kind of <see cref="OnMobileTerminatedMessage" />.
            /// </summary>
            public sealed partial class Kind : Flows.AbstractSystemServerActionKind<OnMobileTerminatedMessage.Kind>
            {

                /// <summary>
                /// The tag joins the container class name and the action name, so it differs from
                /// the bare name that DocName returns further down.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        return "SystemActions.OnMobileTerminatedMessage";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "On Mobile Terminated Message";
                    }
                }

                /// <summary>
                /// Loading and merging build the same kind of bare instance from the key alone;
                /// neither factory reads or copies any property values here.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new SystemActions.OnMobileTerminatedMessage(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new SystemActions.OnMobileTerminatedMessage(key);
                }

                public override RuntimeKind RuntimeKind
                {
                    get
                    {
                        // The value is a plain integer cast to the enum, so the compiler does not
                        // check that it matches a named RuntimeKind member.
                        return (RuntimeKind)65;
                    }
                }

                public override LocalKeyValue SignatureElementIndex
                {
                    get
                    {
                        // This is also a raw integer cast, into LocalKeyValue, and it is not tied
                        // to any constant that can be seen here.
                        return (LocalKeyValue)342;
                    }
                }

                public override int HelpId
                {
                    get
                    {
                        return 17171;
                    }
                }

                public override string DocName
                {
                    get
                    {
                        return "OnMobileTerminatedMessage";
                    }
                }

                public override bool DocSummary
                {
                    get
                    {
                        return true;
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.SystemClientActions_OnApplicationResume;
                    }
                }

                /// <summary>
                /// Each read starts a new lazy enumeration of eight descriptor and metadata pairs.
                /// They run from the most general base (AbstractFlow) down to
                /// AbstractSystemServerAction, so anything that consumes them in order sees the
                /// inherited flow properties first.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractSystemAction.DescriptionPropertyDescriptor, Flows.AbstractSystemAction.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractSystemServerAction.FolderPropertyDescriptor, Flows.AbstractSystemServerAction.FolderPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // This action declares no runtime properties, so callers get an empty
                        // sequence rather than null.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Seven child collections are yielded lazily, in the same order as the properties:
                /// flow-wide node and metadata collections first, then local variables, then the
                /// system action's parameters and structures.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                        yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                        yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// The cache narrows the base scope cache to this action type but registers nothing
            /// beyond what the server-action base provides.
            /// </summary>
            private class OnMobileTerminatedMessageScopeCache : Flows.AbstractSystemServerAction.AbstractSystemServerActionScopeCache
            {

                private OnMobileTerminatedMessage Owner
                {
                    get
                    {
                        // The cast cannot fail for instances built through the constructor below,
                        // because it accepts only an OnMobileTerminatedMessage as owner.
                        return (OnMobileTerminatedMessage)base.owner;
                    }
                }

                public OnMobileTerminatedMessageScopeCache(OnMobileTerminatedMessage owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // The base entries are kept as they are. Entries specific to this action would
                    // be added after this call so that the inherited ones are registered first.
                    base.AddEntries();
                }
            }

            /// <summary>
            /// The scope entry has the same role as the cache: it adds only a typed view of the
            /// owner on top of the server-action scope entry.
            /// </summary>
            private class OnMobileTerminatedMessageScopeEntry : Flows.AbstractSystemServerAction.AbstractSystemServerActionScopeEntry
            {

                private OnMobileTerminatedMessage Owner
                {
                    get
                    {
                        // The cast relies on the constructor passing an OnMobileTerminatedMessage
                        // as the owner to the base, which then serves as OwnerObject.
                        return (OnMobileTerminatedMessage)this.OwnerObject;
                    }
                }

                /// <summary>
                /// The parent links this entry into an enclosing scope, and the context is handed
                /// unchanged to the base together with the owner.
                /// </summary>
                public OnMobileTerminatedMessageScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, OnMobileTerminatedMessage owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
