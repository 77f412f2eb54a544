/*
 * Exposes a container widget's model state to plugin-facing interfaces and to the model's own
 * traversal code. The IContainerWidget members read and write the model properties, casting
 * between the model's implementation enums and the public enums. The IContainerWidgetSignature
 * members give getter-only views of the same values, so code holding only that interface cannot
 * change the container. Collections are exposed either as live sequences that re-read the model
 * through a delegate on each use, or as type-filtered enumerations. The visitor overrides route
 * Accept, OnEnter and OnExit to the visitor overloads for Container.
 * GetCollectionsThatMayHaveChildrenOfType tells a caller which child collections may hold objects
 * of a requested type, so it can limit its walk to those.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Serialization;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI.Web.Events;
using IContainerWidget = BridaNia.Model.UI.Web.Widgets.IContainerWidget;

//-----------------------------------------------------------------------------
// WARNING! THIS IS AN AUTOMATICALLY GENERATED FILE! NEVER EDIT IT DIRECTLY!!!
//
// Code from generators/ServiceStudio/Templates/BuiltinCSharpFile.template.xml
//
//-----------------------------------------------------------------------------

namespace ServiceStudio.Model
{
  public static partial class WebWidgets
  {
    #region Container

    public sealed partial class Container : IContainerWidgetSignature,
     IWidgetWithVisibility, ILegacyWidgetWithFormatting, IObjectWithSizeProperties
   , IWidgetWithReplaceableDataDescriptor, BridaNia.Model.UI.IWidget
    {
      #region Implement IContainerWidget interface
      /// <summary>
      /// Because these members are explicit interface implementations, they are reachable only
      /// through an IContainerWidget reference and do not clash with the model's own properties of
      /// the same names. Enum casts in C# work by underlying numeric value, so the public Align and
      /// the implementation Align must keep matching values for each member. A value with no
      /// matching member is not rejected; it carries over as an unnamed enum value.
      /// </summary>
      global::BridaNia.Model.Enumerations.Align IContainerWidget.Align
      {
        get { return (BridaNia.Model.Enumerations.Align)Align; }
        set { Align = (BridaNia.Model.Implementation.Enumerations.Align)value; }
      }

      /// <summary>
      /// The interface exposes Display only as a read-only expression. Changes go through
      /// SetDisplay below, which takes the expression as text.
      /// </summary>
      IExpression IContainerWidget.Display
      {
        get { return Display; }
      }

      /// <summary>
      /// The string is handed unchanged to the model's own SetDisplay, so any parsing or checking
      /// of the text happens there and not in this adapter.
      /// </summary>
      void IContainerWidget.SetDisplay(string value)
      {
        SetDisplay(value);
      }

      /// <summary>
      /// This uses the same cast-by-value scheme as Align, so the public and implementation
      /// EffectiveMarginLeftType enums must keep the same numeric values.
      /// </summary>
      global::BridaNia.Model.Enumerations.EffectiveMarginLeftType IContainerWidget.EffectiveMarginLeft
      {
        get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; }
        set { EffectiveMarginLeft = (BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType)value; }
      }

      /// <summary>
      /// This is cast by numeric value in both directions, like Align. A setter call with a value
      /// that has no member in the implementation enum still reaches the model.
      /// </summary>
      global::BridaNia.Model.Enumerations.EffectiveWidthType IContainerWidget.EffectiveWidth
      {
        get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; }
        set { EffectiveWidth = (BridaNia.Model.Implementation.Enumerations.EffectiveWidthType)value; }
      }

      /// <summary>
      /// Height is passed through as a plain string in both directions. This adapter does no unit
      /// conversion or validation.
      /// </summary>
      string IContainerWidget.Height
      {
        get { return Height; }
        set { Height = value; }
      }

      /// <summary>
      /// The margin values stay strings on both sides. Any format rules are left to the model
      /// property setter.
      /// </summary>
      string IContainerWidget.MarginLeft
      {
        get { return MarginLeft; }
        set { MarginLeft = value; }
      }

      string IContainerWidget.MarginTop
      {
        get { return MarginTop; }
        set { MarginTop = value; }
      }

      /// <summary>
      /// Writes go through SetName rather than setting Name directly, so any rules SetName applies
      /// also cover plugin writes.
      /// </summary>
      string IContainerWidget.Name
      {
        get { return Name; }
        set { SetName(value); }
      }

      /// <summary>
      /// The plugin-facing StyleClasses name maps onto the model's Style property.
      /// </summary>
      string IContainerWidget.StyleClasses
      {
        get { return Style; }
        set { Style = value; }
      }

      /// <summary>
      /// Width is a direct string pass-through, like Height.
      /// </summary>
      string IContainerWidget.Width
      {
        get { return Width; }
        set { Width = value; }
      }

      IExtendedProperty IContainerWidget.CreateExtendedProperty()
      {
        // A new extended property is built with this container as its owner. This method only
        // builds it; adding it to ExtendedProperties is not done here.
        return new ServiceStudio.Model.ExtendedProperty(this);
      }

      T IContainerWidget.CreateWidget<T>(string name, IKey key)
      {
        // The plugin key is turned into a model key before the factory is called, and the new
        // widget is owned by this container.
        return ModelFactory.Create<T>(this, ToObjectKey(key), name);
      }
      ISequence<IWebWidget> IContainerWidget.Widgets
      {
        get
        {
          // The sequence reads ChildWidgets through a delegate on each use, so it follows the
          // current child list instead of a snapshot taken when the property was read.
          return new SequenceOfModelObjects<IWebWidget, AbstractTopLevelWidget>(
            () => this.ChildWidgets,
            delegate(AbstractTopLevelWidget c)
            {
              // This is an identity mapping. Each child is returned as itself, and the compiler
              // accepts it as an IWebWidget because AbstractTopLevelWidget converts to that
              // interface.
              return c;
            });
        }
      }

      ISequence<IExtendedProperty> IContainerWidget.ExtendedProperties
      {
        get
        {
          // The sequence is built on a delegate in the same way as Widgets, so it always follows
          // the live ExtendedProperties collection.
          return new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(
            () => this.ExtendedProperties,
            delegate(ExtendedProperty c)
            {
              // This is an identity mapping as for Widgets. Each model ExtendedProperty is handed
              // out as the plugin IExtendedProperty without wrapping.
              return c;
            });
        }
      }

      /// <summary>
      /// The click event object is returned as the model holds it, with only a getter. The plugin
      /// cannot replace the event, only work with the object it gets.
      /// </summary>
      IOnClick IContainerWidget.OnClick
      {
        get { return OnClick; }
      }
      #endregion

      #region Implement IContainerSignature interface

      /// <summary>
      /// This is the read-only counterpart of IContainerWidget.Align. It uses the same cast by
      /// numeric value, but has no setter.
      /// </summary>
      global::BridaNia.Model.Enumerations.Align IContainerWidgetSignature.Align
      {
        get { return (BridaNia.Model.Enumerations.Align)Align; }
      }

      /// <summary>
      /// This returns the same Display expression object as the IContainerWidget member. The
      /// signature interface simply has no SetDisplay.
      /// </summary>
      IExpression IContainerWidgetSignature.Display
      {
        get { return Display; }
      }

      global::BridaNia.Model.Enumerations.EffectiveMarginLeftType IContainerWidgetSignature.EffectiveMarginLeft
      {
        get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; }
      }

      global::BridaNia.Model.Enumerations.EffectiveWidthType IContainerWidgetSignature.EffectiveWidth
      {
        get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; }
      }

      /// <summary>
      /// The signature interface only reads the layout strings. Writes are possible only through
      /// IContainerWidget.
      /// </summary>
      string IContainerWidgetSignature.Height
      {
        get { return Height; }
      }

      string IContainerWidgetSignature.MarginLeft
      {
        get { return MarginLeft; }
      }

      string IContainerWidgetSignature.MarginTop
      {
        get { return MarginTop; }
      }

      /// <summary>
      /// As in IContainerWidget, the signature's StyleClasses is read from the model's Style
      /// property.
      /// </summary>
      string IContainerWidgetSignature.StyleClasses
      {
        get { return Style; }
      }

      string IContainerWidgetSignature.Width
      {
        get { return Width; }
      }

      IEnumerable<IExtendedPropertySignature> IContainerWidgetSignature.ExtendedProperties
      {
        get
        {
          // OfType leaves out any extended property that does not implement the signature
          // interface, rather than throwing.
          return ExtendedProperties.OfType<IExtendedPropertySignature>();
        }
      }
      
      IEnumerable<IWebWidgetSignature> IContainerWidgetSignature.Widgets
      {
        get
        {
          // Only children that implement IWebWidgetSignature are listed; other children are
          // skipped without error.
          return ChildWidgets.OfType<IWebWidgetSignature>();
        }
      }
      #endregion

      #region Override inherited methods
      /// <summary>
      /// This always returns the shared singleton kind, so any comparison of a container's kind
      /// against AbstractContainerKind&lt;Kind&gt;.Instance can rely on reference identity.
      /// </summary>
      public sealed override AbstractContainerKind AbstractContainerKind
      {
        get { return AbstractContainerKind<Kind>.Instance; }
      }
      #endregion

      #region Implement visitable

      /// <summary>
      /// Calling visitor.Visit(this) lets overload resolution pick the Container overload at
      /// compile time, which gives double dispatch without type tests. DebuggerNonUserCode makes
      /// the debugger treat these routing methods as non-user code.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override void Accept(Visitor visitor)
      {
        visitor.Visit(this);
      }
      /// <summary>
      /// The VisitorResult from the visitor's OnEnter overload for Container is passed back to the
      /// caller unchanged, so the visitor's answer reaches the recursive walk without any change
      /// here.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      protected sealed override VisitorResult CallOnEnterOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
      {
        return visitor.OnEnter(this);
      }

      /// <summary>
      /// OnExit is the closing half of the OnEnter call above. Unlike OnEnter, it returns nothing.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      protected sealed override void CallOnExitOfVisitor(ServiceStudio.Model.RecursiveVisitor visitor)
      {
        visitor.OnExit(this);
      }

      #endregion

      #region Code from template: SetContainer inherited from AbstractContainer
      /// <summary>
      /// Each branch tests the generic argument for exact Type equality, so a type that is not
      /// listed gets no match, even if it derives from or implements a listed type. Unmatched types
      /// are passed to CheckIfTypeIsInTypesForESpaceElementSelector, and then the enumeration ends
      /// with no collections. Because this is an iterator, none of these checks run until the
      /// result is first enumerated. For example, asking for Argument yields ChildWidgets and then
      /// OnClick, and asking for Image yields only ChildWidgets.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
      {
        // Widgets are held only in the child widget list, so that is the only collection reported
        // for AbstractWidget.
        if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
          {
            // Arguments can sit both inside child widgets and under the click event, so both
            // collections are reported.
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield return OnClickCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(global::ServiceStudio.Model.CustomEventHandler))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.CustomProperty))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.ExtendedProperty))
          {
            // Extended properties can belong to this container directly or to its child widgets.
            // The container's own ExtendedProperties collection is listed first.
            yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield return OnClickCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
          {
            // This is the only branch that reports the Metadata collection, and it reports all
            // four collections.
            yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
            yield return OnClickCollectionMetadata;
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
          {
            // Only OnClick and ChildWidgets are reported for IIntermediateObjectWithCommands.
            // Metadata and extended properties are left out.
            yield return OnClickCollectionMetadata;
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
          {
            // JavaScript-bearing objects are reported in child widgets and extended properties,
            // but not in the click event collection.
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
          {
            yield return OnClickCollectionMetadata;
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
          {
            // IObjectWithMetadata reports ChildWidgets, ExtendedProperties and OnClick, but not
            // the Metadata collection that the IIntermediateObject branch lists.
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
            yield return OnClickCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield return OnClickCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield return OnClickCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
          {
            // IReferenceableElement reports the same three collections as IObjectWithMetadata, in
            // the same order.
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
            yield return OnClickCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.ReferenceParameterArgument))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.Button))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.ComboBox))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.Container))
          {
            // A nested container is reported only under ChildWidgets, which is where child
            // containers are held.
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.CustomWidget))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.EditRecord))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.Image))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.InlineExpression))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.Input))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.InputFilename))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.Link))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.ListBox))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.ListRecords))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.Placeholder))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.ShowRecord))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.TableRecords))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
          {
            yield return AbstractContainer.ChildWidgetsCollectionMetadata;
            yield break;
          }
        else
          CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      #endregion 

      #region Plugin SDK

      ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
      {
        get 
        {
          // Wrapping the metadata in a live sequence lets plugins see metadata added later.
          return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
            () => this.Metadata, 
            delegate(AbstractMetadata c) { return c; }
          );
        }
      }

      T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
      {
        // Metadata is created with no key. managedBy is passed through so the owner of the
        // metadata can be recorded.
        return ModelFactory.Create<T>(this, null, name, managedBy);
      }

      IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources 
      {
        get
        {
          // When there are no text resources, an empty sequence is returned instead of null.
          return TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
        }
      }

      void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
      {
        // The plugin Culture is converted to a CultureInfo before the model's translation method
        // is called.
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
      }

      /// <summary>
      /// The plugin's SetTranslationBehavior maps onto the model's
      /// CreateOrUpdateTranslationBehavior and passes id and behavior on as they are. Unlike
      /// CreateOrUpdateTranslation above, it needs no culture conversion.
      /// </summary>
      void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
      {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }

      #endregion

      #region SS only methods
      #endregion
    }
    #endregion
  }
}
