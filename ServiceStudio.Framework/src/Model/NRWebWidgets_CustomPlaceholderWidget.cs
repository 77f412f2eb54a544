/*
 * Models a placeholder that sits inside a custom widget and holds child widgets. Most of its
 * answers come from its parent custom widget. Display name, icon, placeholder descriptor, allowed
 * child kinds, drop handling and BehavesAs are all resolved through Parent or
 * Parent.CustomWidgetDescriptor, keyed by TemplateName (which is also Name). Property descriptors
 * are built lazily and cached per instance. Changes to the child-widget collection and deletion of
 * the placeholder are reported back to the parent's descriptor and preview generation.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model
{
  /// <summary>
  /// Placeholder of the CustomWidget contents, where children can be placed.
  /// </summary>
  public static partial class NRWebWidgets
  {
    public sealed partial class CustomPlaceholderWidget : AbstractNRWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.IContent, BridaNia.Model.UI.Mobile.IContentSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomPlaceholderWidget, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.Model.Interfaces.IWidgetThatCanHandleDrop, ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget, ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget
    {
      // Cache filled on the first read of SpecificPropertyCollection and reused afterwards.
      private List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
      // Created empty on the first PropertyCollection read; its entries are placed ahead of the
      // specific ones in the merged list.
      private List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
      // Merged, reordered list returned by PropertyCollection; null until the first read.
      private List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
      // Built once per instance and cached, so later changes to the descriptor fields are not seen
      // by this list.
      // The placeholder's child widgets, as the sibling WebWidgets.CustomPlaceholderWidget lists them (CustomPlaceholderWidget.WebWidgets.cs).
      private static readonly ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor TemplateChildrenPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "ChildWidgets");
      protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          // Not locked itself, but PropertyCollection calls it inside its lock. The list holds two
          // entries, in this order: the template name descriptor, then the shared children
          // descriptor.
          if (this.specificProperties == null) this.specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>{TemplateNamePropertyDescriptor, TemplateChildrenPropertyDescriptor};
          return this.specificProperties;
        }
      }
      protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
      {
        get
        {
          // The lock is on the type object, so every instance of this class shares one lock. Two
          // threads reading at once cannot both build propertyCollection.
          lock (typeof (CustomPlaceholderWidget))
          {
            if (this.inheritedProperties == null) this.inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
            if (this.propertyCollection == null)
            {
              this.propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
              // Inherited descriptors come first, then the specific ones. CustomizePropertiesOrder
              // may then reorder the list in place before it is cached.
              this.propertyCollection.AddRange(this.inheritedProperties);
              this.propertyCollection.AddRange(this.SpecificPropertyCollection);
              CustomizePropertiesOrder(this.propertyCollection);
            }
            return this.propertyCollection;
          }
        }
      } // PropertyCollection
      
      // Intentionally empty: the placeholder adds no CSS properties of its own.
      public void GetCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary)
      {
      }
      // Also empty, so the placeholder passes no inherited CSS properties to its children.
      public void GetInheritedCssPropertiesFromWidgetProperties(HtmlModel.CssPropertyDictionary dictionary)
      {
      }
      // An empty tag with no CSS classes means the placeholder has no HTML element of its own.
      public string HtmlTag { get { return "";}}
      public string[] CssClasses { get { return new string[0];}}
      // Because Name equals TemplateName, the descriptor lookups below that use Name and
      // TemplateName use the same key.
      public override string Name => TemplateName;

      public override string DisplayName
      {
        get
        {
          // The descriptor may supply a friendlier label. When it returns an empty string, the raw
          // template name is shown instead; for example, an empty result for "Content" displays
          // "Content".
          String customDisplayName = Parent.CustomWidgetDescriptor.GetPlaceholderDisplayName(Name);
          return BridaNia.RuntimeCommon.StringUtils.IsEmpty(customDisplayName) ? TemplateName : customDisplayName;
        }
      }

      // Delegates to the shared plugin helper, passing null as its third argument.
      PluginAPI.Model.UI.ICustomWidget PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget( ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) => PluginExtensions.CreateWidget(this, customObjectDescriptor, null);

      WidgetType PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>() => ServiceStudio.UIProviders.WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this);

      PluginAPI.Model.UI.IWidget PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(System.Int32 index)
      {
        // An out-of-range index returns null instead of throwing. With 3 children, index 3 or -1
        // yields null.
        return index < 0 || index >= ChildWidgets.Count ? null : ChildWidgets[index];
      }

      IEnumerable<PluginAPI.Model.UI.IWidget> PluginAPI.Model.UI.IObjectWithWidgets.Widgets => ChildWidgets;

      IEnumerable<AbstractWidget> Interfaces.IWebCustomPlaceholderWidget.ChildWidgets => ChildWidgets;
      public ServiceStudio.PluginAPI.Descriptors.Placeholder PlaceholderDescriptor
      {
        // Matches the parent descriptor's placeholders by Name against this placeholder's
        // TemplateName.
        get { return Parent.CustomWidgetDescriptor.Placeholders.FirstIfSingleOrDefault(p => p.Name == TemplateName); }
      } 
      
      public bool IsIteratorPlaceholder
      {
        get
        {
          // Also false when PlaceholderDescriptor is null, since an is-test on null fails.
          return PlaceholderDescriptor is ServiceStudio.PluginAPI.Descriptors.IteratorPlaceholder;
        }
      }

      ServiceStudio.PluginAPI.Descriptors.Properties.RecordListProperty Interfaces.IWebCustomPlaceholderWidget.IteratedListProperty
      {
        get
        {
          // Precondition: IsIteratorPlaceholder must be true. Otherwise the direct cast throws
          // InvalidCastException, or a null descriptor causes a NullReferenceException.
          return ((ServiceStudio.PluginAPI.Descriptors.IteratorPlaceholder)this.PlaceholderDescriptor).IteratedListProperty;
        }
      }

      DropResult Interfaces.IWidgetThatCanHandleDrop.TryHandleDrop(DropParameters dropParameters, AbstractWidget realDropTarget, out DropHandleType handleType)
      {
        // A drop onto the placeholder is handed to the parent custom widget, with the position set
        // to Inside.
        return Parent.TryHandleDrop(dropParameters, realDropTarget, DropRelativePosition.Inside, out handleType);
      }
      DropResult Interfaces.IWidgetThatCanHandleDrop.TryHandleDropBeforeOrAfter(DropParameters dropParameters, AbstractWidget realDropTarget, bool after, out DropHandleType handleType)
      {
        // A drop before or after the placeholder is also resolved by the parent; the after flag
        // selects After or Before.
        return Parent.TryHandleDrop(dropParameters, realDropTarget, after ? DropRelativePosition.After : DropRelativePosition.Before, out handleType);
      }

      public override bool IsUserVisible
      {
        get
        {
          // Hidden when the parent's placeholder set is single. This matches the parent's
          // DirectV1Children, which then lists the placeholder's children directly.
          return !this.Parent.ChildPlaceholders.IsSingle();
        }
      }


      ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget.Parent
      {
        // Throws InvalidCastException if the parent does not implement the plugin custom widget
        // interface.
        get { return (ServiceStudio.PluginAPI.Model.UI.ICustomWidget)this.GetParent(); }
      }

      // The parent decides which child kinds this placeholder accepts, and it is told which
      // placeholder is asking.
      public override bool AllowsChildKind(AbstractWidgetKind kind) => this.Parent.AllowsChildKind(kind, this);

      protected override Icon InnerGetIcon()
      {
        // Uses the icon the descriptor supplies for this placeholder name. If that is empty, it
        // falls back to the default icon from the base class.
        string customIcon = Parent.CustomWidgetDescriptor.GetPlaceholderIcon(Name);
        return BridaNia.RuntimeCommon.StringUtils.IsEmpty(customIcon) ?
          base.InnerGetIcon() :
          ModelExtensions.ToIcon(customIcon);
      }
      
      protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
      {
        base.OnAfterCollectionUpdate(collection, reason);
        // Only the child-widget collection is reported. Other collections, and any reason except
        // create or delete, are ignored after the base handling.
        if (ReferenceEquals(collection, ChildWidgetsCollectionMetadata))
        {
          switch (reason)
          {
            case UpdateReason.ChildCreated:
              Parent.CustomWidgetDescriptor.OnAfterChildWidgetAdded(this);
              break;
            case UpdateReason.ChildDeleted:
              Parent.CustomWidgetDescriptor.OnAfterChildWidgetRemoved(this);
              break;
            default:                 
              break;    
          }               
        }
      }

      protected override void OnAfterDelete()
      {
        base.OnAfterDelete();

        // Runs after the base deletion handling, marking the parent's preview as stale because its
        // children changed.
        Parent.IncreasePreviewGeneration(ContentObjectChangeType.Children);
      }
      
      public override bool BehavesAs<T>()
      {
        // A placeholder behaves as whatever its parent custom widget behaves as.
        return Parent.BehavesAs<T>();
      }

      protected override ServiceStudio.Hashes.MergeId InnerGetMergeId()
      {
        // The merge identity combines this object with its TemplateName, so placeholders are told
        // apart by template name.
        return new ServiceStudio.Hashes.MergeId(this, TemplateName);
      }
    }
  }
}
