/*
 * Describes the OnClose callback flow: the collections it holds, the extra names its scope offers,
 * and the kind metadata used to create, place and document it. The Kind class accepts OnClose only
 * under human and wait activities, while the nested scope cache adds an Expired boolean only when
 * the parent is a wait activity. Both instance factories on Kind build an OnClose from the given
 * key, and Kind's Properties pairs each property descriptor with its metadata.
 */
using System.Collections.Generic;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnClose : AbstractActivityCallback
        {
            #region " Collections "

            /// <summary>
            /// Hides the base Collections with new; yields text resources and local variables ahead
            /// of the three flow collections also listed by OnActivityStart, in a fixed order on
            /// each enumeration.
            /// </summary>
            public new static IEnumerable<CollectionMetadata> Collections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }

            #endregion

            #region " Scope cache "

            /// <summary>
            /// Scope cache for one OnClose; the constructor only accepts an OnClose, so the cast in
            /// Owner matches the stored owner.
            /// </summary>
            private class OnCloseScopeCache : AbstractActivityCallbackScopeCache
            {
                /// <summary>
                /// Hides the base Owner to give typed access to OnClose members such as Parent and
                /// OwnerESpace.
                /// </summary>
                private new OnClose Owner { get { return ((OnClose)owner); }}
                public OnCloseScopeCache(OnClose owner) : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }

                protected override void AddExtraEntries()
                {
                    // The base entries go in first, and the conditional Expired entry is then
                    // added on top of them.
                    base.AddExtraEntries();
                    // Example: under a WaitActivity the scope gains Expired; under a
                    // HumanActivity, the other allowed parent, no Expired entry is added.
                    if (Owner.Parent is ProcessNodes.WaitActivity)
                    {
                        // Registered as NotFunction with a factory delegate taking parent and
                        // context, which builds a runtime property named Expired of Boolean type;
                        // the last argument passes the eSpace's duplicate-entry setting through to
                        // Add.
                        Add("Expired", ScopeLookupKind.NotFunction, (parent,context) => new RuntimeProperty(null, context, "Expired", true, (BridaNia.RuntimeCommon.TypeKind)BridaNia.RuntimeCommon.TypeKind.Boolean), Owner.OwnerESpace.IsIgnoringDuplicateScopeEntries);
                    }
                }
            }

            #endregion

            #region " Kind class "

            public sealed partial class Kind : AbstractActivityCallbackKind<Flows.OnClose.Kind>
            {
                public override string TagName
                {
                    get
                    {
                        return "Flows.OnClose";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "On Close";
                    }
                }

                /// <summary>
                /// Kept out of automatically generated docs, although DocName and DocSummary are
                /// still set below.
                /// </summary>
                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }

                /// <summary>
                /// Loading and merging both create a plain OnClose from the key, so an instance is
                /// built the same way on either path.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new OnClose(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new OnClose(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both conditions must hold: the base check and a parent kind of HumanActivity
                    // or WaitActivity, compared by reference to their singleton Kind instances;
                    // any other parent kind is rejected.
                    return BaseIsAllowedInKind(parentKind) && (parentKind == ProcessNodes.HumanActivity.Kind.Instance || parentKind == ProcessNodes.WaitActivity.Kind.Instance);
                }

                public override LocalKeyValue SignatureElementIndex
                {
                    get { return (LocalKeyValue) 306; }
                }

                public override int HelpId
                {
                    get
                    {
                        return 17176;
                    }
                }

                /// <summary>
                /// Marked as a software unit; SoftwareUnitClass below places it in the Flow class.
                /// </summary>
                public override bool IsSoftwareUnit
                {
                    get
                    {
                        return true;
                    }
                }

                public override string DocName
                {
                    get
                    {
                        return "OnClose";
                    }
                }

                public override bool DocSummary
                {
                    get
                    {
                        return true;
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.Flow;
                    }
                }
                /// <summary>
                /// Yields six descriptor and metadata pairs, each built with Pair.Create so a
                /// descriptor always travels with its own metadata.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The first pair comes from AbstractFlow and covers read-only user
                        // sessions in screens.
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);

                        // The five following pairs all come from AbstractActionFlow, in the order
                        // created by, last modified by, last modified date, last merged by and
                        // last merged date.
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                    }
                }
            }
            #endregion
        }
    }
}
