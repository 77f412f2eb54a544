/*
 * Describes the web block instance widget kind to the model: its child collections, its editable
 * properties and one runtime property, Id, typed as Text. It also declares a pair of kind
 * conversions between a web block instance and a reference web block instance, one for each
 * direction. Its scope cache and scope entry classes add that same Id runtime property to the
 * children the base scope entry already offers. The Kind's RuntimeProperties triplet and the scope
 * entry's RuntimeProperty both spell out "Id", true and Text, so a change to one needs the same
 * change in the other.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model {
    public static partial class NRWebWidgets {
        public sealed partial class WebBlockInstance : AbstractTopLevelWidget,
            BridaNia.Model.UI.IWidget,
            BridaNia.Model.IObject,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.IWidgetSignature,
            BridaNia.Model.UI.Mobile.Widgets.IMobileWidget,
            BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature,
            BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidget,
            BridaNia.Model.UI.Mobile.Widgets.IMobileBlockInstanceWidgetSignature,
            ServiceStudio.Model.Interfaces.IClientWebBlockInstanceWidget,
            ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget,
            ServiceStudio.Model.Interfaces.IWidget,
            ServiceStudio.Model.Interfaces.IContentObject,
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
            ServiceStudio.Model.Interfaces.IPlaceholdersConsumer,
            ServiceStudio.Model.Interfaces.IClientPlaceholdersConsumer,
            ServiceStudio.Model.Interfaces.IHtmlElementWidget,
            ServiceStudio.Model.HtmlModel.IHtmlElement,
            ServiceStudio.Model.Interfaces.IWidgetWithDesignMode,
            ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IWebBlockInstance,
            ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget,
            ServiceStudio.Model.Interfaces.IAbstractNRWebWidget,
            ServiceStudio.Model.Interfaces.IAbstractWebWidget,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.Model.Interfaces.IObjectWithCalculatedName,
            ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
            ServiceStudio.Model.Interfaces.IReferer,
            ServiceStudio.PluginAPI.Model.UI.IWebBlockInstance,
            ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget,
            ServiceStudio.PluginAPI.Model.IReferenceableObject,
            ServiceStudio.PluginAPI.Model.IModelObjectWithName,
            ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders,
            ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>,
                ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind,
                ServiceStudio.PluginAPI.Model.UI.IWidgetKind,
                ServiceStudio.PluginAPI.DragDrop.IDraggableType
            {
                /// <summary>
                /// Lazy iterator that yields four collection descriptions in a fixed order,
                /// starting afresh on each enumeration; only the first comes from
                /// AbstractNonReferenceWidget, the other three from WebBlockInstance.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return WebBlockInstance.ArgumentsCollectionMetadata;
                        yield return WebBlockInstance.PlaceholderArgumentsCollectionMetadata;
                        yield return WebBlockInstance.CustomEventHandlersCollectionMetadata;
                    }
                }

                /// <summary>
                /// Pairs each property descriptor with its metadata, six pairs in all. The cast to
                /// PropertyDescriptor makes Pair.Create infer Pair&lt;PropertyDescriptor,
                /// PropertyMetadata&gt;; without it, each pair would be typed by the descriptor's
                /// concrete class and would not match the declared element type.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create((PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WebBlockInstance.NamePropertyDescriptor, WebBlockInstance.NamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WebBlockInstance.SourceWebBlockPropertyDescriptor, WebBlockInstance.SourceWebBlockPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WebBlockInstance.DesignModePropertyDescriptor, WebBlockInstance.DesignModePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WebBlockInstance.CustomNamePropertyDescriptor, WebBlockInstance.CustomNamePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)WebBlockInstance.CustomNameIsSuffixPropertyDescriptor, WebBlockInstance.CustomNameIsSuffixPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // The triplet holds the name "Id", a true flag and the type name "Text",
                        // matching the RuntimeProperty that GetRuntimeProperties creates.
                        yield return Triplet.Create<string, bool, string>("Id", true, "Text");
                    }
                }

                /// <summary>
                /// The static constructor runs once, before Kind is first used, so the icon is
                /// loaded from this path a single time and shared by every use of the kind.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/WebBlock.ico");
                }
            }

            // Maps the WebBlockInstance kind (source) to the ReferenceWebBlockInstance kind
            // (target); the class passes itself as its base's type argument.
            public sealed class FromWebBlockInstanceToReferenceWebBlockInstanceConversion : FromReferenceableElementToReferenceElementConversion<FromWebBlockInstanceToReferenceWebBlockInstanceConversion>
            {
                public override AbstractObjectKind SourceKind => AbstractTopLevelWidgetKind<Kind>.Instance;

                public override AbstractObjectKind TargetKind => AbstractReferenceTopLevelWidgetKind<ReferenceWebBlockInstance.Kind>.Instance;
            }

            // The reverse of the conversion above: SourceKind and TargetKind are swapped, so
            // together the two classes cover both directions between the kinds.
            public sealed class FromReferenceWebBlockInstanceToWebBlockInstanceConversion : AutoRegistryKindConversion<FromReferenceWebBlockInstanceToWebBlockInstanceConversion>
            {
                public override AbstractObjectKind SourceKind => AbstractReferenceTopLevelWidgetKind<ReferenceWebBlockInstance.Kind>.Instance;

                public override AbstractObjectKind TargetKind => AbstractTopLevelWidgetKind<Kind>.Instance;
            }

            private class WebBlockInstanceScopeCache : AbstractTopLevelWidgetScopeCache
            {
                /// <summary>
                /// The cast goes through object, so the compiler does not check it; it throws
                /// InvalidCastException if the stored owner is not a WebBlockInstance. The
                /// constructor below takes only a WebBlockInstance, so instances built through it
                /// hold one.
                /// </summary>
                private WebBlockInstance Owner => (WebBlockInstance)(object)owner;

                public WebBlockInstanceScopeCache(WebBlockInstance owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Adds no entries of its own; all cache entries come from the base implementation.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private partial class WebBlockInstanceScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                private WebBlockInstance Owner => (WebBlockInstance)(object)OwnerObject;

                public WebBlockInstanceScopeEntry(ScopeEntry parent, AbstractObject context, WebBlockInstance owner)
                    : base(parent, context, owner)
                {
                }

                /// <summary>
                /// Base children come first and the runtime properties follow. Concat defers both
                /// sequences, so nothing is created until the result is enumerated.
                /// </summary>
                protected override IEnumerable<ScopeEntry> GetChildren()
                {
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }

                private IEnumerable<ScopeEntry> GetRuntimeProperties()
                {
                    // Yields a single Id entry whose parent is this scope entry and whose context
                    // is the one this entry was created with, typed as TypeKind.Text.
                    yield return new RuntimeProperty(this, context, "Id", true, TypeKind.Text);
                }
            }
        }
    }
}
