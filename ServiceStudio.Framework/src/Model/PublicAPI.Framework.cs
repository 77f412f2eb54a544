/*
 * Defines the kind for a custom web widget: the per-type metadata that builds its tag name,
 * creates widget instances when loading, merging or adding under a parent, and decides whether a
 * widget may be imported or receive imported children. Its constructor registers each new kind
 * with two registries so the kind can be looked up later. Most per-object answers come from the
 * widget's custom object descriptor, read through the plugin interface, with base-class behaviour
 * as the fallback when the descriptor is missing or returns an empty value. Several virtual
 * members return null here, and derived kinds can override them with concrete values.
 */
using System;
using C5;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class CustomWidget : WebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IReferenceableCustomObject, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWebCustomWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICustomWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.UI.Legacy.ILegacyCustomWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders, ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers, ServiceStudio.Model.Interfaces.IWidgetThatCanHandleDrop, CustomWidgetCommonBehaviors.ICustomWidgetCommon, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting
        {
            public partial class Kind : WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.CustomWidget.Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable
            {
                public Kind()
                {
                    // Runs for derived kinds too, so every kind instance, whatever its subclass,
                    // is registered with both the custom object and the legacy widget registries.
                    CustomObjectExtensions.RegisterKind(this);
                    LegacyWidgetFactory.RegisterKind(this);
                }
                /// <summary>
                /// Null at this level, which makes MostGeneralCustomObjectKind fall back to
                /// returning this kind.
                /// </summary>
                public virtual ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor
                {
                    get
                    {
                        return null;
                    }
                }
                public sealed override string TagName
                {
                    get
                    {
                        string formattedTagName;
                        string tagName = "WebWidgets.CustomWidget";
                        // Sealed, so derived kinds can change the tag only through
                        // ConcreteClassTagName; the fixed base tag is always the first argument.
                        formattedTagName = BridaNia.Model.Implementation.TagNameExtensions.FormatTagName(tagName, ConcreteClassTagName);
                        return formattedTagName;
                    }
                }
                public virtual System.Type ConcreteInterfaceType
                {
                    get
                    {
                        return null;
                    }
                }
                protected virtual string ConcreteClassTagName
                {
                    get
                    {
                        return null;
                    }
                }
                /// <summary>
                /// False selects the plain ToObjectKind branch, not the reference branch, in
                /// MostGeneralCustomObjectKind.
                /// </summary>
                public bool IsReferenceObjectKind
                {
                    get
                    {
                        return false;
                    }
                }
                public ICustomObjectKind MostGeneralCustomObjectKind
                {
                    get
                    {
                        ICustomObjectKind kind = this;
                        // The conditional access never short-circuits because kind is this. When a
                        // descriptor exists, the descriptor's object type is mapped back to a
                        // kind, so a derived kind can resolve to the kind registered for that
                        // type; with no descriptor this kind is returned.
                        if(kind?.Descriptor != null)
                            return (ICustomObjectKind)(kind.IsReferenceObjectKind ? (object)CustomObjectExtensions.ToReferenceObjectKind(kind.Descriptor.GetObjectType()) : CustomObjectExtensions.ToObjectKind(kind.Descriptor.GetObjectType()));
                        return this;
                    }
                }
                public virtual AbstractObjectKind ReferenceObjectKind
                {
                    get
                    {
                        // Returns the shared singleton of the reference custom widget kind, not a
                        // new instance per call.
                        return AbstractReferenceTopLevelWidgetKind<WebWidgets.ReferenceCustomWidget.Kind>.Instance;
                    }
                }
                public override string DisplayName
                {
                    get
                    {
                        string displayName;
                        displayName = "CustomWidget";
                        return displayName;
                    }
                }
                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    AbstractObject instance;
                    // Loading knows only the key, so the widget is built with a null descriptor.
                    instance = new WebWidgets.CustomWidget(key, (CustomObjectDescriptor)null);
                    return instance;
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    AbstractObject instance;
                    // Same as loading: a merged widget is created from its key alone, with no
                    // descriptor.
                    instance = new WebWidgets.CustomWidget(key, (CustomObjectDescriptor)null);
                    return instance;
                }
                public override WebWidgets.AbstractTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent)
                {
                    // Calls through this parent-only overload always fail; widgets under a parent
                    // are created through the overload that takes a name and descriptor.
                    throw new System.InvalidOperationException("This method must be overridden");
                }
                protected override void SetAdditionalData(AbstractObject self, System.Action<ServiceStudio.Import.IImportAdditionalData> additionalDataSetter, bool forReference)
                {
                    // Base data is set first, then the custom object's own import data through the
                    // import extensions.
                    base.SetAdditionalData(self, additionalDataSetter, forReference);
                    ServiceStudio.Import.ImportExtensions.SetAdditionalData((ServiceStudio.Model.Interfaces.ICustomObject)self, additionalDataSetter, forReference);
                }
                public virtual AbstractObject CreateInstanceInParent(AbstractObject parent, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
                {
                    // An empty name is replaced by the descriptor's default name plus "1", e.g.
                    // default "Button" gives "Button1"; if the default is also empty the name
                    // stays empty. The descriptor is dereferenced here whenever the name is empty.
                    if(StringUtils.IsEmpty(name))
                    {
                        name = customObjectDescriptor.GetDefaultName();
                        if(!StringUtils.IsEmpty(name)) name += "1";
                    }
                    ICustomObjectKind kind = (ICustomObjectKind)(object)CustomObjectExtensions.ToObjectKind(customObjectDescriptor);
                    // When the descriptor maps to this base kind's shared instance, the widget is
                    // constructed directly with a null key. Otherwise creation is handed to the
                    // descriptor's own kind, which may override this virtual method.
                    if((object)kind == AbstractTopLevelWidgetKind<Kind>.Instance)
                        return new WebWidgets.CustomWidget(parent, (BridaNia.ObjectKeys.ObjectKey)null, name, customObjectDescriptor);
                    return kind.CreateInstanceInParent(parent, name, customObjectDescriptor);
                }
                public override bool CanBeRootOfImport(AbstractObject self)
                {
                    ServiceStudio.Model.Interfaces.ICustomObject customObject = (ServiceStudio.Model.Interfaces.ICustomObject)self;
                    CustomObjectDescriptor customObjectDescriptor = ((ServiceStudio.PluginAPI.Model.ICustomObject)customObject).GetCustomObjectDescriptor();
                    // An object without a descriptor, or whose descriptor forbids copy and paste,
                    // can never be an import root; otherwise the base rule decides.
                    if(customObjectDescriptor == null || !customObjectDescriptor.AllowsCopyPaste())
                        return false;
                    else
                        return base.CanBeRootOfImport(self);
                }
                public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, System.Func<string, ServiceStudio.Import.IImportAdditionalData> childAdditionalDataGetter)
                {
                    // The base rule can veto first; only after it passes are the descriptor checks
                    // applied.
                    if(!base.AllowImportOf(self, childKind, childAdditionalDataGetter)) return false;
                    ServiceStudio.Model.Interfaces.ICustomObject owner = (ServiceStudio.Model.Interfaces.ICustomObject)self;
                    // Import data is looked up under the "CustomObject" key and cast; when none is
                    // present the child is allowed.
                    CustomObjectAdditionalData importedObjectAdditionalData = (CustomObjectAdditionalData)childAdditionalDataGetter("CustomObject");
                    if(importedObjectAdditionalData != null)
                    {
                        CustomObjectDescriptor customObjectDescriptor = importedObjectAdditionalData.CustomObjectDescriptor;
                        // The child's descriptor must have the owner's descriptor as its parent,
                        // compared by reference. A child with no descriptor, or one whose
                        // descriptor belongs under a different parent descriptor, is rejected.
                        if(customObjectDescriptor == null || (object)customObjectDescriptor.GetParent() != ((ServiceStudio.PluginAPI.Model.ICustomObject)owner).GetCustomObjectDescriptor())
                            return false;
                    }
                    return true;
                }
                AbstractObjectKind ICustomObjectKind.AsAbstractObjectKind
                {
                    get
                    {
                        // Exposes this same kind through the interface as its abstract object
                        // kind.
                        return this;
                    }
                }
                /// <summary>
                /// The descriptor's default name is used when a descriptor exists; a null
                /// descriptor or an empty name falls back to the base default name.
                /// </summary>
                public override string GetDefaultName(AbstractObject obj)
                {
                    string name = null;
                    ServiceStudio.Model.Interfaces.ICustomObject customObject = (ServiceStudio.Model.Interfaces.ICustomObject)obj;
                    CustomObjectDescriptor customObjectDescriptor = ((ServiceStudio.PluginAPI.Model.ICustomObject)customObject).GetCustomObjectDescriptor();
                    if(customObjectDescriptor != null)
                        name = customObjectDescriptor.GetDefaultName();
                    if(StringUtils.IsEmpty(name))
                        name = base.GetDefaultName(obj);
                    return name;
                }
                /// <summary>
                /// Same fallback as GetDefaultName, but the descriptor receives the object itself,
                /// so the display name can depend on that object.
                /// </summary>
                public override string GetDisplayName(AbstractObject obj)
                {
                    string name = null;
                    ServiceStudio.Model.Interfaces.ICustomObject customObject = (ServiceStudio.Model.Interfaces.ICustomObject)obj;
                    CustomObjectDescriptor customObjectDescriptor = ((ServiceStudio.PluginAPI.Model.ICustomObject)customObject).GetCustomObjectDescriptor();
                    if(customObjectDescriptor != null)
                        name = customObjectDescriptor.GetDisplayName((ServiceStudio.PluginAPI.Model.ICustomObject)customObject);
                    if(StringUtils.IsEmpty(name))
                        name = base.GetDisplayName(obj);
                    return name;
                }
                /// <summary>
                /// Fixed documentation name; ExcludeFromAutoDoc is true for this kind.
                /// </summary>
                public override string DocName
                {
                    get
                    {
                        string docName;
                        docName = "CustomWidget";
                        return docName;
                    }
                }
            }
        }
    }
}
