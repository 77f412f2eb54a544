/*
 * Lists the reference edit record cell kind's two collections and its single property pair, each
 * as a static iterator evaluated on each enumeration.
 */
using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ReferenceEditRecordCell : AbstractReferenceSingleRecordCell, IEditRecordCell {
            public sealed new partial class Kind : AbstractReferenceSingleRecordCellKind<Kind> {
                /// <summary>
                /// Child widgets are yielded before extended properties, so consumers see them in
                /// that order.
                /// </summary>
                private static IEnumerable<CollectionMetadata> IterateCollections() {
                    yield return ChildWidgetsCollectionMetadata;

                    yield return ExtendedPropertiesCollectionMetadata;
                }
                /// <summary>
                /// Yields exactly one pair, custom style with its metadata. No width or margin
                /// properties are listed for the cell.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> IterateProperties() {
                    yield return Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                }
            }
        }
    }
}
