/*
 * Declares the reference placeholder widget's type, its base class and the interfaces it answers
 * to, and nests the Kind that describes the widget to the rest of the model. Kind lists the
 * placeholder's editable properties as descriptor and metadata pairs, reports no runtime
 * properties, names its two child collections and sets the icon. The properties and children are
 * built by iterators, so each enumeration produces the sequence again from the static descriptors
 * and metadata, and callers see the entries in the order written.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class ReferencePlaceholder : WebWidgets.AbstractReferenceTopLevelWidget,
            BridaNia.Model.UI.IWidgetSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
            BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholder,
            ServiceStudio.Model.Interfaces.IServerPlaceholderWidget,
            ServiceStudio.Model.Interfaces.IPlaceholderWidget,
            ServiceStudio.Model.Interfaces.IArgumentParameter,
            ServiceStudio.Model.Interfaces.IReferedByName,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IHtmlElementWidget,
            ServiceStudio.Model.Interfaces.IWidget,
            ServiceStudio.Model.Interfaces.IContentObject,
            ServiceStudio.Model.HtmlModel.IHtmlElement,
            ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
            ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
            ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight,
            ServiceStudio.Model.Interfaces.IGridChildWidget,
            ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
            ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
            ServiceStudio.Model.Interfaces.IServerWidget,
            ServiceStudio.Model.Interfaces.IAbstractWebWidget,
            ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement,
            ServiceStudio.Model.Interfaces.IReferenceElement,
            ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement,
            ServiceStudio.Model.Interfaces.IObjectWithDescription,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.Model.Interfaces.IReferencePlaceholder
        {
            public sealed partial class Kind : WebWidgets.AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferencePlaceholder.Kind>, ServiceStudio.Model.Interfaces.IReferencePlaceholderKind
            {
                /// <summary>
                /// Pairs each descriptor with its metadata so a consumer gets a shown property and
                /// its rules together; the cast to the common PropertyDescriptor type lets
                /// differently typed descriptors share one pair type.
                /// </summary>
                override public System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The custom style entry comes from the AbstractWidget base rather than
                        // from ReferencePlaceholder, and it is yielded first.
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        // Name and Description come before the layout group; Align, Style and
                        // ThisOrAncestorIsAjaxRefreshed, which GetPropertyMetadata also handles,
                        // are not yielded in this list.
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebWidgets.ReferencePlaceholder.NamePropertyDescriptor, WebWidgets.ReferencePlaceholder.NamePropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebWidgets.ReferencePlaceholder.DescriptionPropertyDescriptor, WebWidgets.ReferencePlaceholder.DescriptionPropertyMetadata);
                        // Width, MarginLeft and MarginTop hold free-text size values;
                        // EffectiveWidth and EffectiveMarginLeft, two lines down, are their
                        // enum-typed counterparts, read through EnumValidator and written through
                        // EnumSerializer.
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebWidgets.ReferencePlaceholder.WidthPropertyDescriptor, WebWidgets.ReferencePlaceholder.WidthPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebWidgets.ReferencePlaceholder.MarginLeftPropertyDescriptor, WebWidgets.ReferencePlaceholder.MarginLeftPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebWidgets.ReferencePlaceholder.MarginTopPropertyDescriptor, WebWidgets.ReferencePlaceholder.MarginTopPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebWidgets.ReferencePlaceholder.EffectiveWidthPropertyDescriptor, WebWidgets.ReferencePlaceholder.EffectiveWidthPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebWidgets.ReferencePlaceholder.EffectiveMarginLeftPropertyDescriptor, WebWidgets.ReferencePlaceholder.EffectiveMarginLeftPropertyMetadata);
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebWidgets.ReferencePlaceholder.HeightPropertyDescriptor, WebWidgets.ReferencePlaceholder.HeightPropertyMetadata);
                        // OriginalKey is yielded last; it is read back as a UI object key and
                        // written as text by converting the key to a string.
                        yield return Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)WebWidgets.ReferencePlaceholder.OriginalKeyPropertyDescriptor, WebWidgets.ReferencePlaceholder.OriginalKeyPropertyMetadata);
                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it without
                /// a null check.
                /// </summary>
                override public System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                { get { return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); } }

                /// <summary>
                /// Yields the metadata of the two collections that the placeholder's add and remove
                /// actions initialize and modify, ChildWidgets first and then ExtendedProperties.
                /// </summary>
                override public System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return WebWidgets.ReferencePlaceholder.ChildWidgetsCollectionMetadata;
                        yield return WebWidgets.ReferencePlaceholder.ExtendedPropertiesCollectionMetadata;
                    }
                }

                /// <summary>
                /// A static constructor runs once, before the first instance of Kind is created or
                /// a static member is used, so the icon is loaded a single time.
                /// </summary>
                static Kind()
                { _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Placeholder.ico"); }

                /// <summary>
                /// Holds no setup of its own, because the icon is assigned in the static
                /// constructor and the lists above are computed on each read.
                /// </summary>
                public Kind()
                { }

            }

        }

    }
}
