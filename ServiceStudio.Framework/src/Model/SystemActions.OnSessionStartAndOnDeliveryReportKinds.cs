/*
 * Describes two system server actions, On Session Start and On Delivery Report, through nested
 * Kind classes. Each Kind tells the model which child collections and properties its action
 * carries, its XML tag and display names, and its documentation and help settings. Each Kind also
 * builds new action instances around a given object key when loading or merging, so the Kind is
 * the factory for its action type. On Delivery Report also defines a scope entry and a scope cache
 * bound to their owning action, and the cache adds only the entries its base class adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.Flows;
using BridaNia.Model.Logic;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using SeqIndex = BridaNia.ObjectKeys.LocalKeyValue;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using System.Collections;
using BridaNia.Model;

namespace ServiceStudio.Model
{
    public static partial class SystemActions
    {
        #region OnSessionStart
        #region Class
        public sealed partial class OnSessionStart : AbstractSystemServerAction,
                                                     IFlow,
                                                     ISystemEvent
        {
            #region Kind
            public sealed partial class Kind : AbstractSystemServerActionKind<SystemActions.OnSessionStart.Kind>
            {
                
                /// <summary>
                /// Children collections metadata for the Action "On Session Start"
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    // Built with yield return, so each enumeration walks the list lazily and
                    // yields the same eight collections in the same order; callers see collections
                    // in exactly this order.
                    get
                    {
                        // Text resources come first here; the On Delivery Report list below does
                        // not include this collection, so its children start with the tree nodes.
                        yield return AbstractObject.TextResourcesCollectionMetadata;
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield return AbstractSystemAction.InputParametersCollectionMetadata;
                        yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                        yield return AbstractSystemAction.StructuresCollectionMetadata;
                    }
                }

                /// <summary>
                /// The action declares no runtime properties of its own.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Enumerable.Empty returns an empty sequence rather than null, so callers
                        // can enumerate it without a null check.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Properties metadata for the Action "On Session Start"
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    // Yields descriptor and metadata pairs lazily in this fixed order; each
                    // descriptor is cast to the base PropertyDescriptor so every pair has the same
                    // type even though the shared flow and action classes declare the descriptors.
                    get
                    {
                        // The first six pairs reuse descriptors shared with other flows and action
                        // flows; only the description and folder pairs come from the system action
                        // base classes.
                        yield return Pair.Create((PropertyDescriptor) AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractSystemAction.DescriptionPropertyDescriptor, AbstractSystemAction.DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractSystemServerAction.FolderPropertyDescriptor, AbstractSystemServerAction.FolderPropertyMetadata);
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.AbstractElementActionSignature;

                public override bool DocSummary => true;

                public override string DocName => "OnSessionStart";

                public override int HelpId => 6722;

                /// <summary>
                /// Fixed index value returned on every call; it is kept as given and not derived
                /// from anything in this class.
                /// </summary>
                public override SeqIndex SignatureElementIndex => (SeqIndex) 338;

                /// <summary>
                /// The long literal is cast to the RuntimeKind type; the On Delivery Report Kind
                /// below returns the same value.
                /// </summary>
                public override RuntimeKind RuntimeKind => (RuntimeKind) 65L;

                /// <summary>
                /// Merging and loading both wrap the given key in a new On Session Start object, so
                /// an action created either way is built identically from its key.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new SystemActions.OnSessionStart(key);
                }

                // Create metadata instances
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Same construction as the merge path; the key passed in becomes the new
                    // object's key unchanged.
                    return new SystemActions.OnSessionStart(key);
                }

                // Readable name for this Kind. Generated by converting the tagname to title case
                public override string DisplayName => "On Session Start";
                // XML element that is generated by this Kind
                public override string TagName => "SystemActions.OnSessionStart";
            }
            #endregion
        }
        #endregion
        #endregion

        #region OnDeliveryReport
        #region Class
        public sealed partial class OnDeliveryReport : AbstractSystemServerAction
        {
            #region Kind
            public sealed partial class Kind : AbstractSystemServerActionKind<SystemActions.OnDeliveryReport.Kind>
            {
                // XML element that is generated by this Kind
                public override string TagName => "SystemActions.OnDeliveryReport";

                // Readable name for this Kind. Generated by converting the tagname to title case
                public override string DisplayName => "On Delivery Report";

                // Create metadata instances
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    // Loading builds a new On Delivery Report object around the given key.
                    return new SystemActions.OnDeliveryReport(key);
                }

                /// <summary>
                /// The merge path builds the object the same way as the loader, so both routes
                /// produce equivalent instances for the same key.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new SystemActions.OnDeliveryReport(key);
                }

                /// <summary>
                /// Same runtime kind value as On Session Start; the two Kinds differ in signature
                /// index, help id, names and software unit class.
                /// </summary>
                public override RuntimeKind RuntimeKind => (RuntimeKind) 65L;

                /// <summary>
                /// Fixed signature index, two above the one On Session Start returns.
                /// </summary>
                public override SeqIndex SignatureElementIndex => (SeqIndex) 340;

                public override int HelpId => 17169;

                public override string DocName => "OnDeliveryReport";

                public override bool DocSummary => true;

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.SystemActions_OnBeginWebRequest;

                /// <summary>
                /// Properties metadata for the Action "On Delivery Report"
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    // Yields the same eight property pairs, in the same order, as the On Session
                    // Start Kind above.
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor) AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractSystemAction.DescriptionPropertyDescriptor, AbstractSystemAction.DescriptionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) AbstractSystemServerAction.FolderPropertyDescriptor, AbstractSystemServerAction.FolderPropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties; an empty sequence, never null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                
                /// <summary>
                /// Children collections metadata for the Action "On Delivery Report"
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    // Seven collections, yielded lazily in this order: tree nodes, metadata, local
                    // variables, then input, output and structure collections.
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield return AbstractSystemAction.InputParametersCollectionMetadata;
                        yield return AbstractSystemAction.OutputParametersCollectionMetadata;
                        yield return AbstractSystemAction.StructuresCollectionMetadata;
                    }
                }
            }
            #endregion

            #region ScopeEntry
            /// <summary>
            /// Scope entry for an On Delivery Report action; it passes its parent entry, context
            /// object and owning action straight to the base constructor and adds no behavior of
            /// its own.
            /// </summary>
            private class OnDeliveryReportScopeEntry : AbstractSystemServerActionScopeEntry
            {
                /// <summary>
                /// Hides the base Owner with a typed view of the stored owner object; the explicit
                /// cast throws InvalidCastException if that object is not an On Delivery Report.
                /// </summary>
                new private SystemActions.OnDeliveryReport Owner => (SystemActions.OnDeliveryReport)OwnerObject;

                public OnDeliveryReportScopeEntry (ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, SystemActions.OnDeliveryReport owner) : base (parent, context, owner)
                {
                }
            }
            #endregion

            #region ScopeCache
            /// <summary>
            /// Scope cache keyed to one On Delivery Report action, which it hands to the base cache
            /// at construction.
            /// </summary>
            private class OnDeliveryReportScopeCache : AbstractSystemServerActionScopeCache
            {
                /// <summary>
                /// Casts the base class's owner field back to the concrete action type so that
                /// members of this class can use it without repeating the cast.
                /// </summary>
                private SystemActions.OnDeliveryReport Owner => (SystemActions.OnDeliveryReport)owner;

                public OnDeliveryReportScopeCache(SystemActions.OnDeliveryReport owner) : base(owner)
                {
                }

                /// <summary>
                /// Overrides entry building but only delegates, so the cache holds exactly the
                /// entries the base system server action cache adds.
                /// </summary>
                protected override void AddEntries()
                {
                    // Calling base first keeps every base entry; any entries specific to this
                    // action would go after this call.
                    base.AddEntries();
                }

            }
            #endregion
        }
        #endregion
        #endregion
    }
}
