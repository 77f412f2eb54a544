using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IPlaceholderWidgetSignature, Interfaces.WebWidgetInterfaces.IPlaceholder, IServerPlaceholderWidget, IReferencePlaceholder
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>, IReferencePlaceholderKind
            {
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertyDescriptorsAndMetadata()
                {
                    // Properties are yielded in a fixed order that consumers of this sequence
                    // receive as is, so reordering these lines changes that order.
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                    // The effective width and margin are listed after the plain width and margins
                    // they sit beside, each with its own descriptor and metadata.
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                    // Original key is the last property, after height.
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                }

                /// <summary>
                /// Explicit implementation, so the collections are only reachable through the
                /// IReferencePlaceholderKind interface and not through the Kind type itself.
                /// </summary>
                IEnumerable<CollectionMetadata> IReferencePlaceholderKind.CollectionsMetadata
                {
                    get
                    {
                        // Child widgets come before extended properties; callers that walk
                        // collections see them in this order.
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }
            }
        }
    }
}
