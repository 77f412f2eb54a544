/*
 * Declares the fixed metadata lists for three model node kinds: a simple query kind, an SMS
 * destination kind and an SMS screen kind. Each nested Kind class implements several
 * IEnumerable<T> interfaces explicitly, one per kind of metadata. A caller picks a list by the
 * element type it enumerates as: property descriptor and metadata pairs, collection metadata, or
 * string-bool-string triplets. All values come from static members of the node classes and their
 * base classes, and nothing is stored beyond pairing them. Every list is an iterator, so it is
 * produced lazily in the declared order and restarts from the top on each new enumeration.
 */
using System;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using C5;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using Newtonsoft.Json;
using BridaNia.SOAP.Introspection;
using ArgumentException = System.ArgumentException;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Concurrency;
using BridaNia.ServiceStudio.Encryption;
using System.Security.Cryptography;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class SimpleQuery : AbstractQuery, IInputParametersProvider {
            public sealed partial class Kind : AbstractQueryKind<Kind> {
                /// <summary>
                /// Yields the fifteen property descriptor and metadata pairs of the simple query
                /// kind: the X, Y and IsDisabled entries from AbstractNode, then twelve from
                /// AbstractQuery. Each pair is built with Pair.Create only when the enumerator
                /// reaches it, so a caller that stops early never creates the rest. Because this is
                /// an explicit interface implementation, it is reachable only through IEnumerable
                /// of this pair type, not as a public member of Kind.
                /// </summary>
                System.Collections.Generic.IEnumerator<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>.GetEnumerator() {
                    // In every pair the descriptor and the metadata come from the same class and
                    // the same property name. Mixing them across classes would match a descriptor
                    // with another property's metadata.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    // From here on the pairs come from AbstractQuery, the class SimpleQuery
                    // derives from, starting with Name and Description.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.NamePropertyDescriptor, AbstractQuery.NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.DescriptionPropertyDescriptor, AbstractQuery.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.TimeoutPropertyDescriptor, AbstractQuery.TimeoutPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.CachePropertyDescriptor, AbstractQuery.CachePropertyMetadata);
                    // MaxRecords and TestMaxRecords are two separate entries placed next to each
                    // other. The order of these yields is the order any consumer of this list
                    // receives.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.MaxRecordsPropertyDescriptor, AbstractQuery.MaxRecordsPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.TestMaxRecordsPropertyDescriptor, AbstractQuery.TestMaxRecordsPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.TypePropertyDescriptor, AbstractQuery.TypePropertyMetadata);
                    // The last five entries are the CreatedBy, LastModified and LastMerged ones,
                    // in that order, and the list ends after LastMergedDate.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.CreatedByPropertyDescriptor, AbstractQuery.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastModifiedByPropertyDescriptor, AbstractQuery.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastModifiedDatePropertyDescriptor, AbstractQuery.LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastMergedByPropertyDescriptor, AbstractQuery.LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastMergedDatePropertyDescriptor, AbstractQuery.LastMergedDatePropertyMetadata);
                }

                /// <summary>
                /// Yields two string-bool-string triplets for the simple query kind. This is a
                /// second interface on the same Kind class with its own element type, so it never
                /// clashes with the pair list above. Both entries carry false in the middle slot.
                /// </summary>
                System.Collections.Generic.IEnumerator<BridaNia.RuntimeCommon.Triplet<System.String, System.Boolean, System.String>> System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<System.String, System.Boolean, System.String>>.GetEnumerator() {
                    // The first triplet holds "List" with "RecordList" as its third item, and it
                    // comes ahead of "Count" in the order callers see.
                    yield return BridaNia.RuntimeCommon.Triplet.Create("List", false, "RecordList");
                    // "Count" is paired with "LongInteger" in the third slot. There is no backing
                    // collection, so adding an entry means adding another yield here.
                    yield return BridaNia.RuntimeCommon.Triplet.Create("Count", false, "LongInteger");
                }
            }

            private partial class InsideQueryScopeCache : ScopeCache {
            }
        }
        public sealed partial class SMSDestination : AbstractDestinationNode, IObjectWithPropertiesReferedByName, IReferer {
            public sealed partial class Kind : AbstractDestinationNodeKind<Kind> {
                /// <summary>
                /// Yields the three collection metadata entries of the SMS destination kind: links
                /// from AbstractNode, metadata from AbstractTerminalNode, then the arguments
                /// collection declared on SMSDestination itself.
                /// </summary>
                System.Collections.Generic.IEnumerator<ServiceStudio.Model.CollectionMetadata> System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata>.GetEnumerator() {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractTerminalNode.MetadataCollectionMetadata;
                    // SMSDestination.ArgumentsCollectionMetadata refers to the outer node class,
                    // not to Kind, so the static field lives on the node.
                    yield return SMSDestination.ArgumentsCollectionMetadata;
                }

                /// <summary>
                /// Yields four property pairs for the SMS destination kind: the same X, Y and
                /// IsDisabled entries that start the query list, then the Destination property
                /// declared on SMSDestination.
                /// </summary>
                System.Collections.Generic.IEnumerator<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>.GetEnumerator() {
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    // Destination is the only property this kind adds on its own. Its descriptor
                    // and metadata come from the outer SMSDestination class.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SMSDestination.DestinationPropertyDescriptor, SMSDestination.DestinationPropertyMetadata);
                }

            }
        }
        public sealed partial class SMSScreen : AbstractNonQueueSMSContentNode, IServerScreenFlowNode {
            public sealed partial class Kind : AbstractNonQueueSMSContentNodeKind<Kind> {
                /// <summary>
                /// Yields the nine collection metadata entries of the SMS screen kind. They come
                /// from AbstractNode, AbstractContentNode, AbstractSMSContentNode and
                /// AbstractNonQueueSMSContentNode, and SMSScreen itself supplies the last one. The
                /// order runs: links, then local variables and metadata, then input parameters and
                /// widgets, then preparation, screen actions and SMS patterns, and finally
                /// permissions.
                /// </summary>
                System.Collections.Generic.IEnumerator<ServiceStudio.Model.CollectionMetadata> System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata>.GetEnumerator() {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    // The metadata collection here is AbstractContentNode's, unlike the
                    // destination kind, which takes it from AbstractTerminalNode.
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    // These three AbstractNonQueueSMSContentNode entries come from the class
                    // SMSScreen derives from directly.
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    // Permissions is the one collection declared on SMSScreen, and it closes the
                    // list.
                    yield return SMSScreen.PermissionsCollectionMetadata;
                }

                /// <summary>
                /// Yields the thirty-three property pairs of the SMS screen kind. Unlike the
                /// collection list above, this order is not grouped by declaring class: entries
                /// from AbstractContentNode, AbstractNonQueueSMSContentNode and SMSScreen
                /// alternate. Any change must keep each entry at its exact place to leave the
                /// sequence callers see unchanged.
                /// </summary>
                System.Collections.Generic.IEnumerator<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>.GetEnumerator() {
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    // BackgroundColor and ContainerElementId are two AbstractNode entries that the
                    // destination list does not include.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.BackgroundColorPropertyDescriptor, AbstractNode.BackgroundColorPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.ContainerElementIdPropertyDescriptor, AbstractNode.ContainerElementIdPropertyMetadata);
                    // ActionName and ClosePopupActionName come from AbstractContentNode and
                    // precede the Pattern entry from AbstractSMSContentNode.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.ActionNamePropertyDescriptor, AbstractContentNode.ActionNamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.ClosePopupActionNamePropertyDescriptor, AbstractContentNode.ClosePopupActionNamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSMSContentNode.PatternPropertyDescriptor, AbstractSMSContentNode.PatternPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNonQueueSMSContentNode.ArgumentCheckTypePropertyDescriptor, AbstractNonQueueSMSContentNode.ArgumentCheckTypePropertyMetadata);
                    // PermissionHandlingAssertionType is SMSScreen's own property, and it sits
                    // between base-class entries, just before Description.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SMSScreen.PermissionHandlingAssertionTypePropertyDescriptor, SMSScreen.PermissionHandlingAssertionTypePropertyMetadata);
                    // Description appears here, in the middle of the list, while Name is placed
                    // near the end, so the list is not alphabetical.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.DescriptionPropertyDescriptor, AbstractContentNode.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.RequestConfirmationPropertyDescriptor, AbstractContentNode.RequestConfirmationPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNonQueueSMSContentNode.ConfirmationMessagePropertyDescriptor, AbstractNonQueueSMSContentNode.ConfirmationMessagePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.SendPageStatePropertyDescriptor, AbstractContentNode.SendPageStatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.GenerateAsAJAXPropertyDescriptor, AbstractContentNode.GenerateAsAJAXPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.ThemeClassPropertyDescriptor, AbstractContentNode.ThemeClassPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.DevicePatternsTopPlaceholderContainsPropertiesPropertyDescriptor, AbstractContentNode.DevicePatternsTopPlaceholderContainsPropertiesPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNonQueueSMSContentNode.ShowOutdatedMessagePropertyDescriptor, AbstractNonQueueSMSContentNode.ShowOutdatedMessagePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNonQueueSMSContentNode.ValidationTypePropertyDescriptor, AbstractNonQueueSMSContentNode.ValidationTypePropertyMetadata);
                    // Besides PermissionHandlingAssertionType, SMSScreen declares
                    // ExpectedDestinations, AppType, IsWebSocket and WidgetType.
                    // ExpectedDestinations comes before Url, and the other three come right after
                    // it.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SMSScreen.ExpectedDestinationsPropertyDescriptor, SMSScreen.ExpectedDestinationsPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNonQueueSMSContentNode.UrlPropertyDescriptor, AbstractNonQueueSMSContentNode.UrlPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SMSScreen.AppTypePropertyDescriptor, SMSScreen.AppTypePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SMSScreen.IsWebSocketPropertyDescriptor, SMSScreen.IsWebSocketPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(SMSScreen.WidgetTypePropertyDescriptor, SMSScreen.WidgetTypePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNonQueueSMSContentNode.FaviconPropertyDescriptor, AbstractNonQueueSMSContentNode.FaviconPropertyMetadata);
                    // This Timeout is AbstractNonQueueSMSContentNode's descriptor. It is separate
                    // from the AbstractQuery Timeout in the query list, even though both carry the
                    // same property name.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNonQueueSMSContentNode.TimeoutPropertyDescriptor, AbstractNonQueueSMSContentNode.TimeoutPropertyMetadata);
                    // The list closes with Name and Type, then the same CreatedBy, LastModifiedBy,
                    // LastModifiedDate, LastMergedBy and LastMergedDate run that ends the query
                    // list. Here these entries are taken from AbstractContentNode instead of
                    // AbstractQuery.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.NamePropertyDescriptor, AbstractContentNode.NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.TypePropertyDescriptor, AbstractContentNode.TypePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.CreatedByPropertyDescriptor, AbstractContentNode.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.LastModifiedByPropertyDescriptor, AbstractContentNode.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.LastModifiedDatePropertyDescriptor, AbstractContentNode.LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.LastMergedByPropertyDescriptor, AbstractContentNode.LastMergedByPropertyMetadata);
                    // LastMergedDate ends the list. The iterator then completes, and a fresh
                    // enumeration starts again at X.
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractContentNode.LastMergedDatePropertyDescriptor, AbstractContentNode.LastMergedDatePropertyMetadata);
                }
            }
        }
    }
}
