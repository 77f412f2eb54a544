/*
 * Lists the extra properties of the Kind for ReferenceContainer, each as a property descriptor
 * paired with its metadata, as a fixed sequence that callers read through OtherProperties.
 */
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
        public sealed partial class ReferenceContainer : AbstractReferenceContainer, IContainer
        {
            public sealed partial class Kind : AbstractReferenceContainerKind<Kind>
            {
                /// <summary>
                /// This overrides the base kind's list. The getter is an iterator, so it builds no
                /// collection and yields the same seven pairs, in this order, on each enumeration.
                /// Readers see the custom style pair first and the height pair last.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> OtherProperties
                {
                    get
                    {
                        // Only the custom style descriptor and its metadata come from
                        // AbstractWidget. The other six pairs use unqualified names that resolve
                        // within this Kind's scope.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                    }
                }

            }
        }
    }
}
