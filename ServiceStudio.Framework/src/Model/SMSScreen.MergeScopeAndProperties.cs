/*
 * Extends the SMS screen node with its part in loading, saving, merging, scope lookup and
 * dependency invalidation. Children in the Permissions collection are read and written through the
 * serializer, with saves sorted by key. Creating or deleting a permission clears the verify caches
 * of error handlers linked into this screen. During a merge, MergeRegularProperties copies three
 * properties from the matched foreign screen, and CallEventsForMergedProperties later raises
 * update events for the ones the merge set. Property descriptor lists are built lazily into static
 * fields shared by every instance, and changes to IsFrequentDestination or to the compilation
 * interface hash push invalidation out to the nodes that refer to this screen.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Undo;
    using ServiceStudio.Serialization;
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;
    using ServiceStudio.Verify;
    using ServiceStudio.Import;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Merge;
    using ServiceStudio.Common;
    using ServiceStudio.UserSettings;
    using BridaNia.Model.Concurrency;
    using ServiceStudio.ProcessWatcher;
    using ServiceStudio.CrashAPI;
    using ServiceStudio.Commands;
    using static ServiceStudio.Undo.Operations;
    using ServiceStudio.Hashes;
    using BridaNia.Communication;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Scope;


    public static partial class Nodes
    {
        public sealed partial class SMSScreen :
            AbstractNonQueueSMSContentNode,
            ISMSDestinationWithUrl
        {
            /// <summary>
            /// Built on the first read of SpecificPropertyCollection and then reused by every
            /// SMSScreen instance; PropertyCollection also folds it into the combined list.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Holds the Name and Description descriptors and the SMSPatterns wrapper, which are
            /// placed ahead of the specific descriptors in the combined list; it is built once
            /// under the type lock.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined list returned by PropertyCollection, built once as inherited then specific
            /// descriptors and then reordered by CustomizePropertiesOrder; every caller receives
            /// this same list instance.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Base children load first; the Permissions collection is read only when the loader's
            /// ShouldLoad check accepts its metadata, and otherwise nothing is read for it here.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // Load children of the collection
                // Load regular collection
                if (loader.ShouldLoad(PermissionsCollectionMetadata))
                {

                    // The collection index given here is the same one used by the Permissions
                    // wrapper descriptor in SpecificPropertyCollection, so the two must change
                    // together.
                    loader.LoadChildren(
                        this,
                        (BridaNia.Model.Implementation.CollectionIndex)ushort.Parse("105")
                    );

                }
            }

            /// <summary>
            /// Mirrors InnerLoadChildren: base children are saved first, then Permissions if the
            /// saver's ShouldSave check allows it for this node.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                // Save regular collection
                if (saver.ShouldSave(this, PermissionsCollectionMetadata))
                {

                    // Children are passed sorted by key together with their count, so the saved
                    // order follows the keys rather than the collection's internal order.
                    saver.SaveChildren(
                        this, PermissionsCollectionMetadata,
                        Permissions.OrderBy((o) => o.Key),
                        Permissions.Count
                    );
                }
            }

            /// <summary>
            /// Dispatches the widget visitor to its SMSScreen-specific overloads on entry and on
            /// exit.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Runs after a merge, where wasSet reports which properties the merge assigned. Update
            /// events fire only for those: if only Priority was copied, just
            /// PriorityPropertyMetadata gets OnPropertyUpdate.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, Boolean> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(SMSScreen.IsFrequentDestinationPropertyMetadata))
                {
                    this.OnPropertyUpdate(SMSScreen.IsFrequentDestinationPropertyMetadata);
                }
                if (wasSet(SMSScreen.DeliveryReportPropertyMetadata))
                {
                    this.OnPropertyUpdate(SMSScreen.DeliveryReportPropertyMetadata);
                }
                if (wasSet(SMSScreen.PriorityPropertyMetadata))
                {
                    this.OnPropertyUpdate(SMSScreen.PriorityPropertyMetadata);
                }
            }

            /// <summary>
            /// Copies IsFrequentDestination, DeliveryReport and Priority from the matched foreign
            /// node after the base merge. Any property the match says to skip is added to
            /// skippedProperties instead of being set, so the caller can tell which ones kept the
            /// local value.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // Match.ForeignObject must be an SMSScreen; any other type makes this cast throw
                // InvalidCastException.
                SMSScreen otherNode = (SMSScreen)Match.ForeignObject;
                // Copy property IsFrequentDestination
                if (Match.SkipProperty(SMSScreen.IsFrequentDestinationPropertyMetadata))
                {
                    skippedProperties.Add(SMSScreen.IsFrequentDestinationPropertyMetadata);
                } else
                {
                    // SetReason.Merge marks the assignment as coming from a merge rather than from
                    // a direct edit.
                    this.SetIsFrequentDestination(otherNode.IsFrequentDestination, SetReason.Merge);
                }
                // Copy property DeliveryReport
                if (Match.SkipProperty(SMSScreen.DeliveryReportPropertyMetadata))
                {
                    skippedProperties.Add(SMSScreen.DeliveryReportPropertyMetadata);
                } else
                {
                    this.SetDeliveryReport(otherNode.DeliveryReport, SetReason.Merge);
                }
                // Copy property Priority
                if (Match.SkipProperty(SMSScreen.PriorityPropertyMetadata))
                {
                    skippedProperties.Add(SMSScreen.PriorityPropertyMetadata);
                } else
                {
                    this.SetPriority(otherNode.Priority, SetReason.Merge);
                }
            }

            /// <summary>
            /// Each call builds a new scope entry that wraps this screen under the given parent and
            /// context.
            /// </summary>
            public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new SMSScreenScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new SMSScreenScopeCache(this);
            }

            /// <summary>
            /// Only creation or deletion in Permissions reaches the error handlers; other
            /// collections and other update reasons stop after the base handling.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);
                if (collection == PermissionsCollectionMetadata)
                {
                    if (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted)
                    {
                        // Source nodes of incoming links that are error handlers get their
                        // self-verify cache cleared, so verify results cached before the
                        // permission change are dropped.
                        InLinks
                            .Select((link) => link.SourceNode)
                            .OfType<ErrorHandler>()
                            .Apply((errorHandler) =>
                            {
                                errorHandler.InvalidateSelfVerifyCache();
                            });
                    }
                }
            }

            /// <summary>
            /// Gets a list of PropertyDescriptors for all properties that specific to this object.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Filled lazily on first access; when reached through PropertyCollection, this
                    // runs inside the lock on typeof(SMSScreen).
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> {
                            IsFrequentDestinationPropertyDescriptor,
                            EncodingPropertyDescriptor,
                            PhoneSlotPropertyDescriptor,
                            BillingDescriptionPropertyDescriptor,
                            BillingCodePropertyDescriptor,
                            DeliveryReportPropertyDescriptor,
                            MaxLengthPropertyDescriptor,
                            PriorityPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(
                                (BridaNia.Model.Implementation.CollectionIndex)ushort.Parse("105"),
                                "Permissions"
                            )
                        };
                    }

                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on typeof(SMSScreen) serializes first-time construction of the
                    // shared lists across threads; later calls only take the lock and return the
                    // cached list.
                    lock (typeof(SMSScreen))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor> {

                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                                new ChildrenWrapperPropertyDescriptor(
                                    (BridaNia.Model.Implementation.CollectionIndex)ushort.Parse("96"),
                                    "SMSPatterns"
                                )
                            };
                        }

                        // Built only after inheritedProperties exists. For this class the result
                        // holds the three inherited descriptors followed by the nine specific
                        // ones, before any reordering.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            // The combined list is reordered before it is cached, so the resulting
                            // order is fixed once for all instances.
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Invalidates property dependents needed when compilation interface hash is invalidated.
            /// Warning: Changing the behavior of this (overriding and not calling base.* or not calling
            /// this at all) could lead to unexpected errors.
            /// Take a look at <see cref="AbstractObject.InvalidateHashes(HashType)" />
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                // After the base invalidation, two kinds of referer are handled. Custom event
                // handlers whose Handler is this screen only get their verify cache cleared, while
                // go-to destination nodes that target it get their own compilation interface hash
                // invalidated.
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                // ReferersOf: CustomEventHandler.Handler

                ReferersOfType<CustomEventHandler>()
                    .Where((CustomEventHandler e) => e.Handler == this)
                    .Apply((o) => { o.InvalidateSelfVerifyCache(); });

                // ReferersOf: GoToDestination.Destination, GoToServerNode.Destination, InternalTaskScreen.Destination, WaitForMessage.Destination

                ReferersOfType<AbstractGoToDestinationNode>()
                    .Where((AbstractGoToDestinationNode e) => e.GetDestination() == this)
                    .Apply((o) => { o.InvalidateHashes(HashType.CompilationInterface); });

            }

            /// <summary>
            /// Invalidates property dependents needed when this or another object property/collection change.
            /// Warning: Changing the behavior of this (overriding and not calling base.* or not calling
            /// this at all) could lead to unexpected errors.
            /// Take a look at <see cref="AbstractObject.OnPropertyUpdate(Metadata)" />
            /// </summary>
            /// <param name="metadata">Describes what property or collection of the owner object was changed. <see cref="Metadata.IsPropertyMetadata()" /></param>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                // Only an IsFrequentDestination change reaches the referers here; every other
                // metadata stops after the base call.
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                if (metadata == IsFrequentDestinationPropertyMetadata)
                {

                    // ReferersOf: SMSPattern.Destination, SMSDestination.Destination

                    ReferersOfType<SMSPattern>()
                        .Where((SMSPattern e) => e.Destination == this)
                        .Apply((o) => { o.InvalidateSelfVerifyCache(); });

                    // SMSDestination referers are matched the same way as SMSPattern ones, by
                    // their Destination being this screen, and also have their verify cache
                    // cleared.
                    ReferersOfType<SMSDestination>()
                        .Where((SMSDestination e) => e.Destination == this)
                        .Apply((o) => { o.InvalidateSelfVerifyCache(); });

                    // Returns once the matching metadata is handled, so checks placed after this
                    // block would not run for IsFrequentDestination.
                    return;
                }
            }


            /// <summary>
            /// This screen supplies no label for navigation links; null is returned whatever
            /// targetNode is.
            /// </summary>
            public string GetNavigationLinkLabel(AbstractNode targetNode)
            {
                return null;
            }
        }
    }

}
