/*
 * Describes the screen action object that SMS content nodes can own, and supplies the scope cache
 * and scope entry used for it. The nested Kind descriptor tells the model how to create instances,
 * where they may be placed, which properties they carry and which child collections they own. The
 * scope cache builds on the inherited entries by adding the action's input parameters. The scope
 * entry only binds a parent entry, a context and the owning action through its base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using RuntimeCommon = BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        #region SMSScreenAction

        /// <summary>
        /// This class represents a screen action in an SMS flow.
        /// </summary>
        public sealed partial class SMSScreenAction : AbstractScreenActionFlow, ISMSDestination
        {
            #region Kind

            /// <summary>
            /// Object type descriptor.
            /// </summary>
            public sealed partial class Kind : AbstractScreenActionFlowKind<Kind>
            {
                /// <summary>
                /// Loaded once in the static constructor and shared by every Kind instance through
                /// the Icon property.
                /// </summary>
                private static readonly Icon _icon;
                public override String TagName { get { return "Flows.SMSScreenAction"; } }
                public override String DisplayName { get { return "Screen Action"; } }
                public override Icon Icon { get { return _icon; } }

                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/Action.ico".ToIcon();
                }

                /// <summary>
                /// Loading and merging create the same object type from the key, so both paths
                /// yield a new SMSScreenAction.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new SMSScreenAction(key); }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new SMSScreenAction(key); }

                /// <summary>
                /// An action is allowed only when the base rule passes and the parent kind is
                /// either a kind derived from Nodes.AbstractNonQueueSMSContentNodeKind or the
                /// WaitForMessage kind. The WaitForMessage kind is compared by reference against
                /// its shared Instance rather than by type.
                /// </summary>
                public override Boolean IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) &&
                        (parentKind is Nodes.AbstractNonQueueSMSContentNodeKind || ReferenceEquals(parentKind, AbstractNodeKind<Nodes.WaitForMessage.Kind>.Instance));
                }

                /// <summary>
                /// Marks the action as a software unit classed as a server action, with referers
                /// counted, a doc summary, and no scripting metadata generated.
                /// </summary>
                public override Boolean IsSoftwareUnit { get { return true; } }
                public override Boolean GenerateScriptingMetadata { get { return false; } }
                public override String DocName { get { return "ScreenAction"; } }

                public override Boolean CountReferers { get { return true; } }
                public override Boolean DocSummary { get { return true; } }
                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Server_Action; } }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The pairs are yielded in a fixed order, audit fields before Name and
                        // Description, and each pair joins a descriptor with its metadata.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    }
                }

                public override IEnumerable<RuntimeCommon.Triplet<String, Boolean, String>> RuntimeProperties
                {
                    get
                    {
                        // Returns an empty sequence, so the action exposes no runtime properties.
                        return Enumerable.Empty<RuntimeCommon.Triplet<String, Boolean, String>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The five child collections: the three flow collections, then local
                        // variables and input parameters. The scope cache below reads the input
                        // parameters collection.
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;

                        yield return LocalVariablesCollectionMetadata;

                        yield return InputParametersCollectionMetadata;
                    }
                }
            }

            #endregion

            #region SMSScreenActionScopeCache

            /// <summary>
            /// Extends the inherited screen action scope cache with the action's input parameters.
            /// </summary>
            private class SMSScreenActionScopeCache : AbstractScreenActionFlowScopeCache
            {
                /// <summary>
                /// Hides the base Owner and casts the stored owner back to SMSScreenAction so
                /// InputParameters can be reached. The cast holds because the constructor accepts
                /// only an SMSScreenAction.
                /// </summary>
                private new SMSScreenAction Owner { get { return (SMSScreenAction)base.owner; } }

                public SMSScreenActionScopeCache(SMSScreenAction owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Base entries are added first, so the input parameters come after everything
                    // the parent scope cache contributes.
                    base.AddEntries();

                    // AvoidEntry lets the cache skip the input parameters collection; when it
                    // returns true no parameter is added.
                    if (!AvoidEntry(InputParametersCollectionMetadata))
                    {
                        // Each input parameter is added as its own entry.
                        Owner.InputParameters.Apply(obj => Add(obj));
                    }
                }
            }

            #endregion

            #region SMSScreenActionScopeEntry

            /// <summary>
            /// Scope entry for the action; it adds nothing beyond typing Owner as SMSScreenAction
            /// over the base entry.
            /// </summary>
            private class SMSScreenActionScopeEntry : AbstractScreenActionFlowScopeEntry
            {
                private new SMSScreenAction Owner { get { return (SMSScreenAction)OwnerObject; } }

                public SMSScreenActionScopeEntry(ScopeEntry parent, AbstractObject context, SMSScreenAction owner)
                    : base(parent, context, owner)
                {
                }
            }

            #endregion
        }

        #endregion
    }
}
