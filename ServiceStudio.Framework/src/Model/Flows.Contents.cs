/*
 * Describes the model kind for an SMS flow: its tag, display name, icon, help and licensing flags,
 * runtime kind, the properties and child collections it exposes, and the single parent kind it may
 * sit under. The Kind class builds SMSFlow instances from an ObjectKey for both loading and
 * merging. Two private nested classes give the flow a scope cache and scope entry that add nothing
 * to their server-screen-flow base classes beyond a typed Owner accessor.
 */
#pragma warning disable 1591
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        #region SMSFlow

        public sealed partial class SMSFlow : AbstractServerScreenFlow
        {
            #region SMSFlow.Kind

            #region Public, Static, Final & Constants

            public sealed partial class Kind : AbstractServerScreenFlowKind<SMSFlow.Kind>
            {
                public override string TagName { get { return "Flows.SMSFlow"; } }

                public override string DisplayName { get { return "SMS Flow"; } }

                /// <summary>
                /// Loaded once into a static readonly field, so every use of this Kind returns the
                /// same Icon object.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SMSFlow.ico");

                public override Icon Icon { get { return _icon; } }

                /// <summary>
                /// Loading and merging each build a plain SMSFlow from the key alone; any extra
                /// setup that only one of these paths needs would go in that path's override.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new SMSFlow(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new SMSFlow(key);
                }
                /// <summary>
                /// Both conditions must hold. The base check runs first, and the parent must then
                /// be exactly the ESpace kind, so an SMS flow cannot sit under another flow or
                /// folder kind even if the base check allows it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) &&
                            parentKind == ESpace.Kind.Instance;
                }

                /// <summary>
                /// Names the GoTo destination node kind that this flow kind maps to.
                /// </summary>
                public override Nodes.AbstractGoToDestinationNodeKind GoToDestinationNodeKind { get { return ServiceStudio.Model.Nodes.GoToSMSDestination.Kind.Instance;} }
                
                public override bool DotNetOnly { get { return true; } }

                /// <summary>
                /// Combines the Channel and SMS flags with a bitwise OR, so a check for either flag
                /// matches this kind.
                /// </summary>
                public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind { get { return BridaNia.MetaModel.Enumerations.RuntimeKind.Channel | BridaNia.MetaModel.Enumerations.RuntimeKind.SMS; } }

                public override int PropertyHelpId { get { return 5032; } }

                public override int HelpId { get { return 17161; } }

                public override bool IsLicensedFeature { get { return true; } }

                public override bool GenerateScriptingMetadata { get { return false; } }

                public override string DocName { get { return "SMSFlow"; } }

                public override bool DocSummary { get { return true; } }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.Apps; } }

                /// <summary>
                /// An iterator that yields the same nine descriptor/metadata pairs in this fixed
                /// order each time it is enumerated. The first pair comes from AbstractFlow and the
                /// other eight from AbstractScreenFlow.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScreenFlow.NamePropertyDescriptor, AbstractScreenFlow.NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScreenFlow.DescriptionPropertyDescriptor, AbstractScreenFlow.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScreenFlow.CreatedByPropertyDescriptor, AbstractScreenFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScreenFlow.LastModifiedByPropertyDescriptor, AbstractScreenFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScreenFlow.LastModifiedDatePropertyDescriptor, AbstractScreenFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScreenFlow.LastMergedByPropertyDescriptor, AbstractScreenFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScreenFlow.LastMergedDatePropertyDescriptor, AbstractScreenFlow.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractScreenFlow.FolderPropertyDescriptor, AbstractScreenFlow.FolderPropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns a non-null empty sequence, so callers can enumerate it without a null
                /// check.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Yields the three child collections: nodes shown in the eSpace tree, nodes not
                /// shown there, and metadata.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                    }
                }
            }

            #endregion

            #endregion

            #region SMSFlow.SMSFlowScopeCache

            private class SMSFlowScopeCache : AbstractServerScreenFlowScopeCache
            {
                /// <summary>
                /// The constructor only accepts an SMSFlow, so this cast holds for an owner set
                /// through it.
                /// </summary>
                private SMSFlow Owner { get { return (SMSFlow)owner; } }

                public SMSFlowScopeCache(SMSFlow owner) : base(owner) { }

                /// <summary>
                /// Overridden only to call the base, so the cache holds exactly the entries the
                /// server-screen-flow base adds.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            #endregion

            #region SMSFlow.SMSFlowScopeEntry

            private class SMSFlowScopeEntry : AbstractServerScreenFlowScopeEntry
            {
                /// <summary>
                /// Casts the base OwnerObject back to SMSFlow; the constructor's owner parameter is
                /// typed SMSFlow.
                /// </summary>
                private SMSFlow Owner { get { return (SMSFlow)OwnerObject; } }

                /// <summary>
                /// Passes parent, context and owner unchanged to the base entry.
                /// </summary>
                public SMSFlowScopeEntry(Scope.ScopeEntry parent, AbstractObject context, SMSFlow owner) : base(parent, context, owner) { }
            }
            #endregion
        }

        #endregion
    }
}
#pragma warning restore 1591
