#pragma warning disable CS0162
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class NonQueueSMSPreparation : AbstractSMSPreparationFlow
        {
            

            public new sealed partial class Kind : AbstractSMSPreparationFlowKind<Kind>
            {
                #region Public Methods

                /// <summary>
                /// The tag name identifies this kind, while the display name is the shorter label
                /// "Preparation".
                /// </summary>
                public override string TagName { get { return "Flows.NonQueueSMSPreparation"; } }
                public override string DisplayName { get { return "Preparation"; } }

                #endregion

                #region Protected Methods

                /// <summary>
                /// Loading and merging build the object the same way, from the key alone, so no
                /// state differs between the two paths.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new NonQueueSMSPreparation(key); }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new NonQueueSMSPreparation(key); }
                /// <summary>
                /// Both tests must hold. A parent kind derived from
                /// AbstractNonQueueSMSContentNodeKind passes, and so does the single WaitForMessage
                /// kind instance, compared by reference. Any other parent is rejected even when the
                /// base check succeeds.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind)
                        && (parentKind is Nodes.AbstractNonQueueSMSContentNodeKind ||
                            parentKind == ServiceStudio.Model.Nodes.WaitForMessage.Kind.Instance);
                }

                public override bool IsSoftwareUnit { get { return true; } }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.Logic; } }

                /// <summary>
                /// Yields six descriptor and metadata pairs in a fixed order: read-only sessions in
                /// screens, then the created, modified and merged audit fields.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// This kind exposes no runtime properties, so callers get an empty sequence rather
                /// than null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// The allowed child collections are the same two node collections as Activity,
                /// with metadata in place of local variables.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }


                #endregion
            }

            private class NonQueueSMSPreparationScopeCache : AbstractSMSPreparationFlowScopeCache
            {
                /// <summary>
                /// The cast throws InvalidCastException if the stored owner is not a
                /// NonQueueSMSPreparation.
                /// </summary>
                private NonQueueSMSPreparation Owner { get { return (NonQueueSMSPreparation)owner; } }
                public NonQueueSMSPreparationScopeCache(NonQueueSMSPreparation owner) : base(owner) { }
                /// <summary>
                /// No entries are added beyond those of the base scope cache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class NonQueueSMSPreparationScopeEntry : AbstractSMSPreparationFlowScopeEntry
            {
                /// <summary>
                /// This reads OwnerObject from the base entry, which was set by the owner passed to
                /// the constructor.
                /// </summary>
                private NonQueueSMSPreparation Owner { get { return (NonQueueSMSPreparation)OwnerObject; } }
                public NonQueueSMSPreparationScopeEntry(ScopeEntry parent, AbstractObject context, NonQueueSMSPreparation owner) : base(parent, context, owner) { }
            }

        }
    }
}
#pragma warning restore CS0162
