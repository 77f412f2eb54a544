/*
 * Declares which properties and collections of the password input widget's kind count as
 * trackable, through explicit ITrackableType members that can only be reached through an
 * ITrackableType reference. Both getters are iterators that build a fixed sequence on each
 * enumeration. Each tracked property is handed out as a pair of its descriptor and its matching
 * metadata.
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
        public sealed partial class ReferenceInputPassword : AbstractReferenceInput, IInputPassword {
            public sealed partial class Kind : AbstractReferenceInputKind<ReferenceInputPassword.Kind>, ITrackableType {
                /// <summary>
                /// Six pairs come out in this order: custom style, width, left margin, top margin,
                /// effective width and effective left margin. Nothing is built until a caller
                /// enumerates, and each new enumeration starts again from the first pair.
                /// </summary>
                IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> ITrackableType.TrackableProperties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        // From here on the pairs state PropertyDescriptor and PropertyMetadata as
                        // the generic arguments, so each created pair has exactly the element type
                        // the sequence declares. They reuse the static descriptors and metadata of
                        // AbstractReferenceInput rather than fields of the password class.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceInput.WidthPropertyDescriptor, WebWidgets.AbstractReferenceInput.WidthPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceInput.MarginLeftPropertyDescriptor, WebWidgets.AbstractReferenceInput.MarginLeftPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceInput.MarginTopPropertyDescriptor, WebWidgets.AbstractReferenceInput.MarginTopPropertyMetadata);
                        // The effective width and effective left margin follow the plain width and
                        // margins, so a consumer walking the list in order meets the plain values
                        // first.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceInput.EffectiveWidthPropertyDescriptor, WebWidgets.AbstractReferenceInput.EffectiveWidthPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgets.AbstractReferenceInput.EffectiveMarginLeftPropertyDescriptor, WebWidgets.AbstractReferenceInput.EffectiveMarginLeftPropertyMetadata);
                    }
                }
                /// <summary>
                /// The tracked collection is the one the kind lists as its child collection, the
                /// extended properties, as for the reference list box.
                /// </summary>
                IEnumerable<CollectionMetadata> ITrackableType.TrackableCollections {
                    get {
                        // This is the only entry, so enumerating yields exactly one collection
                        // metadata object, read from
                        // AbstractReferenceTopLevelWidgetWithParentEditRecord.
                        yield return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    }
                }
            }
        }
    }
} // ServiceStudio.Model
