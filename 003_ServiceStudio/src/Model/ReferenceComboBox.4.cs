using System.Collections.Generic;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceComboBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IComboBox
        {
            /// <summary>
            /// Kind of a referenced combo box. It lists what the designer can edit: custom style,
            /// width, left and top margins, and the effective width and left margin, with no height
            /// entry.
            /// </summary>
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<Kind>
            {
                /// <summary>
                /// These are iterator properties, so each read builds a new sequence. The order of
                /// the yields is the order in which the pairs are returned.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> OtherProperties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        // The effective values come right after their plain width and margin, so
                        // width comes before effective width. No effective top margin is listed.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }

                /// <summary>
                /// The combo box exposes its extended properties and its special list as child
                /// collections. It does not list a child widgets collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return SpecialListCollectionMetadata;
                    }
                }
            }
        }
    }
}
