/*
 * Describes the Image widget kind to the model framework. It lists, in a fixed order, the property
 * descriptor and metadata pairs for the widget's fields, the one runtime property, and the two
 * child collections. The conversions between Image and ReferenceImage reach this kind as
 * Kind.Instance. Every getter here is an iterator, so each enumeration runs its body again and
 * yields the same constant sequence; nothing is stored between calls. Adding a stored field
 * therefore takes a matching descriptor pair here, and the clone constructor also needs its own
 * copy step for that field.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using GoldParser;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Image : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IImageWebWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.Legacy.IImage, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind, ServiceStudio.PluginAPI.Model.UI.IWidgetKind, ServiceStudio.PluginAPI.DragDrop.IDraggableType
            {
                /// <summary>
                /// Order of the pairs is the order in which the property editor lists them. Custom
                /// style comes first, and Effective* properties come last.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    // Each enumeration yields 17 pairs, one for custom style and one for each
                    // named widget property.
                    get
                    {
                        // The custom style pair comes from AbstractWidget rather than from this
                        // kind, so its descriptor and metadata are declared outside this class.
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        // The explicit type arguments set each pair to the sequence's element
                        // type, Pair<PropertyDescriptor, PropertyMetadata>, whatever type the
                        // descriptor field is declared with.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                        // ActualImage follows Name and Label. It comes ahead of Type and the URL
                        // and Filename sources, so the chosen image shows before the settings that
                        // describe where it comes from.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ActualImagePropertyDescriptor, ActualImagePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(URLPropertyDescriptor, URLPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FilenamePropertyDescriptor, FilenamePropertyMetadata);
                        // Cache sits between the image source pairs and the entity binding pair.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CachePropertyDescriptor, CachePropertyMetadata);
                        // Attribute and EntityIdentifier stay next to each other; they describe
                        // the entity binding held in _attribute and _entityIdentifier.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AttributePropertyDescriptor, AttributePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EntityIdentifierPropertyDescriptor, EntityIdentifierPropertyMetadata);
                        // Width and Height, both expression-backed, come before the string margins
                        // MarginLeft and MarginTop.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        // Style is listed after the margins, apart from the custom style pair at
                        // the top.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
                        // The two Effective* pairs close the list, in the same order as their
                        // fields and their copy steps in the clone constructor.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }
                /// <summary>
                /// Kept in step with ImageScopeEntry.GetRuntimeProperties: the name "Id", the flag
                /// true, and type "Text".
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Here the type is given as the string "Text", while the scope entry uses
                        // TypeKind.Text. Renaming or retyping the property means editing both
                        // places.
                        yield return Triplet.Create("Id", true, "Text");
                    }
                }
                /// <summary>
                /// Child collections are the widget metadata and the extended properties. The
                /// second one is rebuilt in the clone constructor.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The metadata collection is declared on AbstractNonReferenceWidget and
                        // reused here, not defined by Image.
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        // This is the same metadata that the clone constructor passes to
                        // Collections.Initialize when it rebuilds _extendedProperties for a pasted
                        // copy.
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }
            }
        }
    }
}
