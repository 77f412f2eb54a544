using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ReferenceListRecords : AbstractReferenceTopLevelWidget, IListRecords, ITopLevelWidgetParent {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<ReferenceListRecords.Kind>, ITrackableType {
                /// <summary>
                /// Child widgets and extended properties both use metadata taken from
                /// ReferenceListRecords itself.
                /// </summary>
                IEnumerable<CollectionMetadata> ITrackableType.TrackableCollections {
                    get {
                        yield return WebWidgets.ReferenceListRecords.ChildWidgetsCollectionMetadata;
                        yield return WebWidgets.ReferenceListRecords.ExtendedPropertiesCollectionMetadata;
                    }
                }
                /// <summary>
                /// The record list exposes only its custom style, so that is the one tracked
                /// property, as for the reference link.
                /// </summary>
                IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> ITrackableType.TrackableProperties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }
            }
        }
    }
} // ServiceStudio.Model
