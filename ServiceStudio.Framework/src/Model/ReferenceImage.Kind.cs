/*
 * Describes a referenced image widget to the model: its Kind registers, while it is being built,
 * the extended properties collection and the style and layout properties that the parent kind
 * contributes. The widget reports its children in two ways. RuntimeChildren answers queries by
 * element type, and Children yields the children used for tree walks. The Kind constructor reads
 * PropertiesPerParentKind, so every descriptor and metadata it yields must already be set when the
 * kind is constructed.
 */
using System.Collections.Generic;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceImage : AbstractReferenceTopLevelWidget, IImage
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
            {
                private Kind()
                    : base("ReferenceImage", RenderKind.Web)
                {
                    // The extended properties collection is registered before the property loop,
                    // with the flag passed as false.
                    RegisterExtendedPropertiesCollectionMetadata(ExtendedPropertiesCollectionMetadata, false);
                    // Each pair from PropertiesPerParentKind is registered with the flags false
                    // and true, so adding a pair to that getter is all it takes to register it.
                    foreach (Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata> prop in PropertiesPerParentKind)
                        Register(prop.Left, prop.Right, false, true);
                }

                /// <summary>
                /// Yields five pairs: the custom style shared by all widgets, two margins, the
                /// effective width and the effective left margin. The getter runs again on each
                /// enumeration, and the order it yields is the order in which the constructor
                /// registers them.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> PropertiesPerParentKind {
                    get {
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor) EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }
            }

            // moved from ReferenceImage.Fields.cs: RuntimeChildren<R>() and Children overrides, which no base of this design declares
             // Lists the collections that hold runtime children of type R. Only intermediate and
             // reference-element queries get a result, and both yield just the extended properties
             // collection.
             public override System.Collections.Generic.IEnumerable<CollectionMetadata> RuntimeChildren<R>()
             {
                 if (typeof(R) == typeof(IIntermediateObject))
                 {
                     yield return ReferenceImage.ExtendedPropertiesCollectionMetadata;
                     yield break;
                 }
                 if (typeof(R) == typeof(IReferenceElement))
                 {
                     yield return ReferenceImage.ExtendedPropertiesCollectionMetadata;
                     yield break;
                 }
                 // Any other type goes to the shared type check and the sequence ends empty.
                 // Because this is an iterator, the check runs only when a caller enumerates the
                 // result.
                 AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(R));
                 yield break;
             }

             public override global::System.Collections.Generic.IEnumerable<AbstractObject> Children
             {
                 get
                 {
                     foreach (AbstractObject child in base.Children)
                     {
                         yield return child;
                     }
                     // The actual image follows the base children and is listed only once the
                     // field is set; a null field adds nothing.
                     if (this._actualImage != null)
                     {
                         yield return this._actualImage;
                     }
                     yield break;
                 }
             }
        }
    }
}
