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
                /// The record list declares tracked collections only and yields no tracked
                /// properties in this part of the class. Child widgets and extended properties both
                /// use metadata taken from ReferenceListRecords itself.
                /// </summary>
                IEnumerable<CollectionMetadata> ITrackableType.TrackableCollections {
                    get {
                        yield return WebWidgets.ReferenceListRecords.ChildWidgetsCollectionMetadata;
                        yield return WebWidgets.ReferenceListRecords.ExtendedPropertiesCollectionMetadata;
                    }
                }
            }
        }
    }
} // ServiceStudio.Model
