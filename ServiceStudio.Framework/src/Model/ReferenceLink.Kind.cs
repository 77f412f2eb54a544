/*
 * Reports, through explicit ITrackableType members, that a reference link kind has two trackable
 * collections and one trackable property. Each list is produced lazily by an iterator getter.
 */
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.IO;
namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ReferenceLink : AbstractReferenceSubmitWidget, ILink {
            public sealed partial class Kind : AbstractReferenceSubmitWidgetKind<ReferenceLink.Kind>, ITrackableType {
                /// <summary>
                /// Extended properties come first, from the shared parent edit record base, then
                /// the link's own child widgets collection; a caller that relies on position sees
                /// that order.
                /// </summary>
                IEnumerable<CollectionMetadata> ITrackableType.TrackableCollections {
                    get {
                        yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.ReferenceLink.ChildWidgetsCollectionMetadata;
                    }
                }
                IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> ITrackableType.TrackableProperties {
                    get {
                        // Custom style is the only property pair, so no width or margin pairs are
                        // reported for links.
                        yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }
    }
} // ServiceStudio.Model
