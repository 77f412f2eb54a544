/*
 * Models a custom widget whose behaviour is defined by a plugin descriptor. The descriptor is
 * looked up by CustomObjectImplKey and controls read-only state, deletability and name-change
 * hooks. Each property setter follows the same sequence: normalize the value, compare it with the
 * stored one, take the write lock, record an undo change before assigning, assign, notify, and
 * release the lock in a finally block. It also exposes its property descriptors, lookup by
 * property name and validation. When the widget has a single placeholder, the placeholder's
 * children are flattened into its own child list.
 */
using BridaNia.Model;
using ServiceStudio.Expressions;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using ServiceStudio.Hashes;
using BridaNia.Model.UI.Mobile.Events;
using ServiceStudio.Model.API;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using BridaNia.Model.Plugins;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
  /// <summary>
  /// Defines Custom Widgets, that is, widgets that allow to compose elaborate rich widgets that are reused in several screens.
  /// </summary>
  public static partial class NRWebWidgets
  {
    /// <summary>
    /// Defines custom widgets.
    /// </summary>
    public partial class CustomWidget : NRWebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, ServiceStudio.Model.Interfaces.IReferenceableCustomObject, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.ICustomObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithExtendedEvents, ServiceStudio.Model.Interfaces.IWebCustomWidget, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders, ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers, ServiceStudio.Model.Interfaces.IWidgetThatCanHandleDrop, CustomWidgetCommonBehaviors.ICustomWidgetCommon, ServiceStudio.Model.Interfaces.IWidgetWithFormatting
    {
      // Cache for Properties: null until the first read, then a fixed array reused on every later
      // read.
      private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
      #region IWidget

      BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
      {
        // A new wrapper is created on each read. It fetches Metadata lazily through the delegate
        // and passes each element through unchanged.
        get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
      }

      // Creation goes through ModelFactory, with this widget as the owner and null as the second
      // argument.
      T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)  { return ModelFactory.Create<T>(this, null, name, managedBy); }

      #endregion

      #region IWidgetSignature
      IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
      {
        get
        {
          // When TextResources is null, an empty sequence is returned instead of null.
          return TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
        }
      }

      void  BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, String id, String value)
      {
        // The model Culture is converted to a CultureInfo before being passed to the internal
        // translation method.
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
      }

      void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
      {
        // Forwards to the internal method that creates or updates the translation behavior for
        // this id.
        CreateOrUpdateTranslationBehavior(id, behavior);
      }

      #endregion

      #region IExtended Props&Events
      protected ISequence<IExtendedProperty> ExtendedPropertiesSequence
      {
        // Each read returns a new wrapper over ExtendedProperties, evaluated lazily.
        get { return new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => ExtendedProperties, c => c); }
      }

      protected ISequence<IEvent> ExtendedEventsSequence
      {
        // Like ExtendedPropertiesSequence, but over ExtendedEvents.
        get { return new SequenceOfModelObjects<IEvent, ExtendedEvent>(() => ExtendedEvents, c => c); }
      }

      #endregion

      #region IObject

      internal override IEnumerable<IObjectSignature> DirectV1Children
      {
        get
        {
          // With a single placeholder, the placeholder's own children are appended after the
          // widget's base children. Otherwise the placeholders themselves appear as children.
          if (this.ChildPlaceholders.IsSingle())
            return base.DirectV1Children.Concat(this.ChildPlaceholders.SelectMany(p=> p.DirectV1Children)); // for single placeholders show the children of the placeholder as if they were children of the widget
          else
            return base.DirectV1Children; // otherwise show the placeholders themselves
        }
      }
      #endregion

      #region AbstractObject implementation      

      // The concrete kind is cast, so an override of ConcreteKind must return a top-level widget
      // kind or this cast fails.
      public override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind
        => (AbstractTopLevelWidgetKind)ConcreteKind;
                    
      /// <summary>
      /// Implementation detail. Do not use.
      /// Return the concrete object kind - each concrete implementation will override this method in the same way
      /// </summary>
      protected virtual Model.AbstractObjectKind ConcreteKind
        => AbstractTopLevelWidgetKind<Kind>.Instance;

      // PROPERTY Name

      void SetName(System.String value, global::ServiceStudio.Model.SetReason reason)
      {
        // The value is normalized before the comparison. Inputs that differ only in what this
        // normalization removes therefore count as no change.
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        // Only whole-construct sets are routed through NameClash, so the stored name may differ
        // from the one given. Ordinary property changes are not adjusted.
        if (reason == global::ServiceStudio.Model.SetReason.WholeConstruct)
          value = NameClash(this, value);
        // An unchanged value takes no lock, records no undo entry and raises no update.
        if (_name != value)
        {
          EnterWriteLock();
          try
          {
            // The before-change hook runs unless the owning espace sets SkipOnBeforeNameChange. It
            // runs before the undo record and the assignment, so Name still returns the old name
            // at that point.
            if (!this.OwnerESpace.SkipOnBeforeNameChange)
              CallOnBeforeNameChange(Name, value, reason);
            // The undo entry is recorded before _name changes, so it captures the previous value.
            Operations.CreateChangeField<CustomWidget, System.String>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
            _name = value;
            OnPropertyUpdate(NamePropertyMetadata);
          }
          finally
          {
            // The lock is released even if the name-change hook or the update notification throws.
            ExitWriteLock();
          }
        }
      } // SetName  
      
      /// <summary>
      /// The name of an element helps users identify the role of the element. In Reactive widgets, names must be unique within the module.
      /// </summary>
      public sealed override System.String Name => _name;

      // The public setter uses the PropertyChanged reason, so NameClash is never applied on this
      // path.
      public void SetName(string value)  { SetName(value, global::ServiceStudio.Model.SetReason.PropertyChanged); }

      // END PROPERTY Name


      // PROPERTY Visible

      void SetVisible(AbstractExpression value, global::ServiceStudio.Model.SetReason reason)
      {
        // Reference comparison: a different expression object counts as a change even if it has
        // identical content.
        if (!ReferenceEquals(_visible, value))
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _visibleGetter, _visibleSetter, VisiblePropertyDescriptor.PropertyCSharpType);
            _visible = value;
            // SkipPropertyUpdate can suppress the notification only. The undo record and the
            // assignment have already happened.
            if (!SkipPropertyUpdate(value))
              OnPropertyUpdate(VisiblePropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      } // SetVisible  
      // END PROPERTY Visible

      // PROPERTY CustomObjectImplKey

      void SetCustomObjectImplKey(System.Guid value, global::ServiceStudio.Model.SetReason reason)
      {
        // Guid value comparison, so setting the same key again is a no-op.
        if (_customObjectImplKey != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
            _customObjectImplKey = value;
            OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      } // SetCustomObjectImplKey          

      public System.Guid CustomObjectImplKey
      {
        get { return _customObjectImplKey; }
        // Private setter: outside code cannot change the key through this property, and the key
        // selects which plugin descriptor GetCustomObjectDescriptor returns.
        private set { SetCustomObjectImplKey(value, global::ServiceStudio.Model.SetReason.PropertyChanged); }
      }
        
      // END PROPERTY CustomObjectImplKey

      // PROPERTY Width

      void SetWidth(System.String value, global::ServiceStudio.Model.SetReason reason)
      {
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_width != value)
        {
          EnterWriteLock();
          try
          {
            // The grid layout is told about the new width first, inside the lock and before the
            // undo record, while _width still holds the old value.
            GridLayout.OnBeforeWidthChanged(value);
            Operations.CreateChangeField<CustomWidget, System.String>(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
            _width = value;
            OnPropertyUpdate(WidthPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      } // SetWidth    

      public System.String Width
      {
        get { return _width; }
        set { SetWidth(value, global::ServiceStudio.Model.SetReason.PropertyChanged); }
      }
        
      // END PROPERTY Width

      // PROPERTY MarginLeft

      void SetMarginLeft(System.String value, global::ServiceStudio.Model.SetReason reason)
      {
        // Same normalize-then-compare rule as Name, without any clash handling.
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_marginLeft != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField<CustomWidget, System.String>(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
            _marginLeft = value;
            OnPropertyUpdate(MarginLeftPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      } // SetMarginLeft    

      public System.String MarginLeft
      {
        get { return _marginLeft; }
        set { SetMarginLeft(value, global::ServiceStudio.Model.SetReason.PropertyChanged); }
      }
        
      // END PROPERTY MarginLeft

      // PROPERTY MarginTop

      void SetMarginTop(System.String value, global::ServiceStudio.Model.SetReason reason)
      {
        // Follows the same pattern as MarginLeft for the top margin.
        value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_marginTop != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField<CustomWidget, System.String>(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
            _marginTop = value;
            OnPropertyUpdate(MarginTopPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      } // SetMarginTop    

      public System.String MarginTop
      {
        get { return _marginTop; }
        set { SetMarginTop(value, global::ServiceStudio.Model.SetReason.PropertyChanged); }
      }
        
      // END PROPERTY MarginTop

      // PROPERTY EffectiveWidth

      void SetEffectiveWidth(global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, global::ServiceStudio.Model.SetReason reason)
      {
        // Enum comparison; an unchanged value skips the lock, the undo record and the
        // notification.
        if (_effectiveWidth != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
            _effectiveWidth = value;
            OnPropertyUpdate(EffectiveWidthPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      } // SetEffectiveWidth   

      public global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
      {
        get { return _effectiveWidth; }
        set { SetEffectiveWidth(value, global::ServiceStudio.Model.SetReason.PropertyChanged); }
      }
      // END PROPERTY EffectiveWidth

      // PROPERTY EffectiveMarginLeft

      void SetEffectiveMarginLeft(global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, global::ServiceStudio.Model.SetReason reason)
      {
        // Follows the same enum pattern as EffectiveWidth.
        if (_effectiveMarginLeft != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
            _effectiveMarginLeft = value;
            OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      } // SetEffectiveMarginLeft   

      public global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
      {
        get { return _effectiveMarginLeft; }
        set { SetEffectiveMarginLeft(value, global::ServiceStudio.Model.SetReason.PropertyChanged); }
      }
      // END PROPERTY EffectiveMarginLeft      

      #endregion

      // annotations
      public override bool IsReadOnly => (GetCustomObjectDescriptor() == null || GetCustomObjectDescriptor().IsReadOnly(this)) || base.IsReadOnly;
      // Deletion is always allowed when no plugin descriptor is found for the key. Otherwise the
      // base rule decides.
      public override bool CanBeUserDeleted => (GetCustomObjectDescriptor() == null) || base.CanBeUserDeleted;

      //accept method
      [DebuggerNonUserCode]
      public sealed override void Accept(Visitor visitor)
      {
        // Double dispatch, so the visitor's overload for CustomWidget runs.
        visitor.Visit(this);
      } // Accept

      [DebuggerNonUserCode]
      protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
      {
        // Lets a recursive visitor decide whether to descend into this widget.
        return visitor.OnEnter(this);
      } // CallOnEnterOfVisitor

      [DebuggerNonUserCode]
      protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
      {
        // Paired with CallOnEnterOfVisitor, called when the recursive visitor leaves this widget.
        visitor.OnExit(this);
      } // CallOnExitOfVisitor

      #region Properties
      /// <summary>The collection of properties available in the object.</summary>
      public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
      {
        get
        {
          // Built once: base descriptors first, then this class's eight, in the listed order.
          // ToArray fixes the result so later reads do not re-enumerate.
          if (properties==null) this.properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]
          {
            NamePropertyDescriptor, 
            VisiblePropertyDescriptor,
            CustomObjectImplKeyPropertyDescriptor,
            WidthPropertyDescriptor,
            MarginLeftPropertyDescriptor,
            MarginTopPropertyDescriptor,
            EffectiveWidthPropertyDescriptor,
            EffectiveMarginLeftPropertyDescriptor
          }).ToArray();
          return properties;
        }
      } // Properties

      /// <summary>Gets an instance of PropertyDescriptor according to the property's name. Returns null if no matching property was found.</summary>
      public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
      {
        // This class's eight descriptors are checked first, and only then the base class's. The
        // first match wins, and an unknown name ends as whatever the base returns.
        if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
        if (name == VisiblePropertyDescriptor.Name) return VisiblePropertyDescriptor;
        if (name == CustomObjectImplKeyPropertyDescriptor.Name) return CustomObjectImplKeyPropertyDescriptor;
        if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
        if (name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;
        if (name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;
        if (name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;
        if (name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;
        return base.GetPropertyByName(name);
      } // GetPropertyByName    
      #endregion

      protected override void ValidateProperties(Action<VerifyMessage> addMessage)
      {
        // Base validation runs first. Width also gets a minimum-value check of 0 in addition to
        // its general value check.
        base.ValidateProperties(addMessage);
        VisiblePropertyDescriptor.Validate(this, addMessage);
        WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
        WidthPropertyDescriptor.ValidateValue(this, addMessage);
        MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
        MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
      } // ValidateProperties
      #region Extended Properties
      public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
      {
        // Predefined values come from the shared extended-property suggestions.
        return this.GetExtendedPropertySuggestions();
      }

      // Casts each stored extended property to the interface's element type.
      System.Collections.Generic.IEnumerable<AbstractExtendedProperty> Interfaces.IObjectWithExtendedProperties.ExtendedProperties { get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); } }
      CollectionMetadata Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
      {
        get { return ExtendedPropertiesCollectionMetadata; }
      }      
      #endregion

      #region Placeholders
      // Only the descriptor's Guid is kept, passed to the other constructor. The parent must
      // implement IParent of AbstractTopLevelWidget, or the cast throws.
      protected CustomWidget(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, String name, PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
      : this((Interfaces.IParent<AbstractTopLevelWidget>)parent, key, name, customObjectDescriptor.GetGuid())
      { }

      #endregion

      global::ServiceStudio.Model.PropertyMetadata Interfaces.ICustomObject.CustomObjectImplKeyPropertyMetadata => CustomObjectImplKeyPropertyMetadata;

      /// <summary>
      /// The PluginDescriptor represents the widget within the plugin API. This is where all the behaviors and definitions are defined.
      /// </summary>
      /// <returns>The descriptor if is successfully retrieved.</returns>
      public PluginAPI.Descriptors.CustomObjectDescriptor GetCustomObjectDescriptor()
      {
        // Each call does a fresh lookup by key and may return null. IsReadOnly calls this up to
        // twice per read and treats null as read-only.
        return PluginAPI.PluginProvider.GetImplementation(CustomObjectImplKey);
      }

      /// <summary>
      /// Gets a collection of the custom properties defined for this widget.
      /// </summary>
      /// <returns>The collection of properties.</returns>
      public IEnumerable<Interfaces.ICustomProperty> GetCustomProperties()
      {
        // Exposes the custom properties through the interface type, in their stored order.
        return CustomProperties.Cast<Interfaces.ICustomProperty>();
      }

      /// <summary>
      /// Allow changing the order of the Custom Properties.
      /// </summary>
      /// <param name="orderList">The order to apply to the Custom Properties.</param>
      public void SetCustomPropertiesOrderTo(IEnumerable<Interfaces.ICustomProperty> orderList)
      {
        // Every element of orderList must be a CustomProperty, or the cast throws while the order
        // is applied.
        CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
      }

      // Explicit implementation that returns the same parent as the model's own GetParent.
      PluginAPI.Model.IModelObject PluginAPI.Model.IModelObject.GetParent() { return GetParent(); }

      protected override void OnBeforeNameChange(string oldName, string newName, global::ServiceStudio.Model.SetReason reason)
      {
        base.OnBeforeNameChange(oldName, newName, reason);
        // The descriptor is notified after the base handling, and only when a descriptor exists
        // and the change is not a merge.
        if (GetCustomObjectDescriptor() != null && reason != global::ServiceStudio.Model.SetReason.Merge)
        {
          GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
        }
      } // OnBeforeNameChange      
    } // CustomWidget
  }
}
