/*
 * Declares the metadata reported by the Kind of the ConditionalStart process node: the collections
 * it owns and its design-time properties, each paired with its metadata. Both are private static
 * iterators, so each enumeration lazily rebuilds the same fixed-order sequence from static fields.
 * Each sequence begins with the entries inherited from node and activity base classes, in the same
 * order the Activity kind uses. The members that ConditionalStart defines itself come after those,
 * so a consumer reading in order meets base metadata first.
 */
using System.Collections.Generic;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Processes.Nodes;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class ProcessNodes {
        public sealed partial class ConditionalStart : AbstractNamedProcessActivity, IConditionalStartNode, ITriggerWithFiltersOwner, ITopLevelReferenceableElement, IObjectWithDescription, IDownloadAndOpenTarget, IObjectWithChangeTracking, IInputParametersProvider, IEventConsumer, IObjectWithPropertiesReferedByName, IReferer {
            public sealed partial class Kind : ProcessNodes.AbstractNamedProcessActivityKind<ConditionalStart.Kind> {
                /// <summary>
                /// After the shared links and metadata collections come ConditionalStart's own
                /// collections: output parameters, callbacks, actions and event filters. Unlike the
                /// Activity kind, this list has no flow collection.
                /// </summary>
                private static IEnumerable<CollectionMetadata> Collections {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ProcessNodes.AbstractProcessActivity.MetadataCollectionMetadata;
                        yield return ProcessNodes.ConditionalStart.ActivityOutputParametersCollectionMetadata;
                        yield return ProcessNodes.ConditionalStart.ActivityCallbacksCollectionMetadata;
                        yield return ProcessNodes.ConditionalStart.ActivityActionsCollectionMetadata;
                        yield return ProcessNodes.ConditionalStart.EventFiltersCollectionMetadata;
                        yield break;
                    }
                }

                /// <summary>
                /// Yields position and disabled state first, then created-by, last-modified and
                /// last-merged tracking, then description and label. The ConditionalStart-specific
                /// entries follow. Each Pair must join a descriptor with the metadata of the same
                /// property, because both sides are only typed as PropertyDescriptor and
                /// PropertyMetadata.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.CreatedByPropertyDescriptor, ProcessNodes.AbstractProcessActivity.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastModifiedByPropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastModifiedDatePropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastMergedByPropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractProcessActivity.LastMergedDatePropertyDescriptor, ProcessNodes.AbstractProcessActivity.LastMergedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractNamedProcessActivity.DescriptionPropertyDescriptor, ProcessNodes.AbstractNamedProcessActivity.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.AbstractNamedProcessActivity.LabelPropertyDescriptor, ProcessNodes.AbstractNamedProcessActivity.LabelPropertyMetadata);
                        // Name comes from ConditionalStart's own descriptor, in the same way the
                        // Activity kind takes Name from Activity.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ConditionalStart.NamePropertyDescriptor, ProcessNodes.ConditionalStart.NamePropertyMetadata);
                        // EventTrigger, Public and EventProvider are declared on ConditionalStart
                        // and are listed only after Name.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ConditionalStart.EventTriggerPropertyDescriptor, ProcessNodes.ConditionalStart.EventTriggerPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ConditionalStart.PublicPropertyDescriptor, ProcessNodes.ConditionalStart.PublicPropertyMetadata);
                        // EventProvider is the final pair, so it is the last property any consumer
                        // of this sequence sees.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ProcessNodes.ConditionalStart.EventProviderPropertyDescriptor, ProcessNodes.ConditionalStart.EventProviderPropertyMetadata);
                        yield break;
                    }
                }
            }
        }
    }
}
