/*
 * Describes the ReferenceRadioButton kind for the model metadata: one collection, for extended
 * properties, and eight property descriptor and metadata pairs covering custom style, width,
 * margins, effective width and margin, height and visibility. Both members are iterators, so their
 * sequences are rebuilt on every enumeration and nothing is cached here.
 */
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceRadioButton : AbstractReferenceTopLevelWidgetWithParentEditRecord, IRadioButtonWidgetSignature, Interfaces.WebWidgetInterfaces.IRadioButton
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordKind<Kind>
            {
                /// <summary>
                /// Yields only the extended properties collection metadata; this kind lists no
                /// child widgets collection.
                /// </summary>
                public IEnumerable<CollectionMetadata> CollectionsMetadata
                {
                    get
                    {
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }

                /// <summary>
                /// The override never calls the base, so these eight pairs are the whole sequence,
                /// and consumers receive them in the order written, one per yield.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertyDescriptorsAndMetadata()
                {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    // The effective width and effective margin left pairs are separate descriptors
                    // listed alongside their plain width and margin left counterparts; margin top
                    // and height get no effective entry.
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(VisiblePropertyDescriptor, VisiblePropertyMetadata);
                }
            }
        }
    }
}
