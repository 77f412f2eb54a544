/*
 * Declares which parts of a reference list box kind are trackable, through explicit ITrackableType
 * members that return fixed iterator sequences. The kind lists one collection and seven property
 * pairs. Apart from the custom style pair shared from AbstractWidget, every pair is read from
 * ReferenceListBox's own static descriptors and metadata. Changing which layout values are tracked
 * therefore means editing this list alongside those fields.
 */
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
        public sealed partial class ReferenceListBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IListBox {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<ReferenceListBox.Kind>, ITrackableType {
                /// <summary>
                /// This is the same single entry the password input kind uses, so both kinds report
                /// the extended properties collection through the same metadata object.
                /// </summary>
                IEnumerable<CollectionMetadata> ITrackableType.TrackableCollections {
                    get {
                        yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    }
                }
                /// <summary>
                /// Seven pairs come out in order: custom style, width, left margin, top margin,
                /// effective width, effective left margin, then height. Each enumeration restarts
                /// and rebuilds them.
                /// </summary>
                IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> ITrackableType.TrackableProperties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.ReferenceListBox.WidthPropertyDescriptor, WebWidgets.ReferenceListBox.WidthPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.ReferenceListBox.MarginLeftPropertyDescriptor, WebWidgets.ReferenceListBox.MarginLeftPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.ReferenceListBox.MarginTopPropertyDescriptor, WebWidgets.ReferenceListBox.MarginTopPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.ReferenceListBox.EffectiveWidthPropertyDescriptor, WebWidgets.ReferenceListBox.EffectiveWidthPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.ReferenceListBox.EffectiveMarginLeftPropertyDescriptor, WebWidgets.ReferenceListBox.EffectiveMarginLeftPropertyMetadata);
                        // Height comes last, and it is the one pair the password input kind does
                        // not list; the other six match that kind's list in the same order.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.ReferenceListBox.HeightPropertyDescriptor, WebWidgets.ReferenceListBox.HeightPropertyMetadata);
                    }
                }
            }
        }
    }
} // ServiceStudio.Model
