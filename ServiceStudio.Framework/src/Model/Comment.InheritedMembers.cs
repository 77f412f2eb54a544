/*
 * Gives the Comment web widget its property list, verification and expand/collapse behaviour. The
 * property descriptor list is built once, under a lock, and kept in static fields that every
 * Comment instance shares. Verification adds a reminder message after the base checks. The
 * design-mode members offer exactly two modes, Expanded and Collapsed, and map each to a tooltip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation.Enumerations;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.Model.UI;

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
    #region Comment

    public sealed partial class Comment : IWebWidgetSignature,

      IWidgetWithEditableText, IExpandableWidget, IBuiltinWidget
    {
      /// <summary>
      /// This list is shared by all instances and stays empty here, so the collection holds only
      /// the specific descriptors.
      /// </summary>
      private static List<IPropertyDescriptor> inheritedProperties;
      private static List<IPropertyDescriptor> propertyCollection;
      #region Inherited members

      protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
      {
        get
        {
          // Locking the type object guards both static fields, so concurrent first reads build the
          // list only once.
          lock (typeof(ServiceStudio.Model.WebWidgets.Comment))
          {
            if (inheritedProperties == null)
            {
              inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>();
            }

            if (propertyCollection == null)
            {
              propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
              propertyCollection.AddRange(inheritedProperties);
              propertyCollection.AddRange(SpecificPropertyCollection);

              // The list is reordered once, in place, before it is cached; every later call
              // returns this same list instance.
              CustomizePropertiesOrder(propertyCollection);
            }

            // Callers get the shared list itself, so any change they make is seen by every
            // Comment.
            return propertyCollection;
          }
        }
      }

      internal override void InnerVerify(Action<VerifyMessage> addMessage)
      {
        // Base messages come first, so the reminder is appended after them.
        base.InnerVerify(addMessage);

        // The comment becomes a reminder if it is not empty
        if (IsReminder && !StringUtils.IsEmpty(Text))
        {
          addMessage(new VerifyMessage(this, VerifyMessageId.Reminder, Text));
        }
      }
      #endregion

      #region Implement interfaces
      PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IWidgetWithEditableText.TextPropertyDescriptor
      { 
        get { return TextPropertyDescriptor; }
      }
      
      bool IExpandableWidget.IsExpanded
      {
        // Collapsed, or any other mode, reports not expanded.
        get { return DesignMode == DesignMode.Expanded; }
      }

      IEnumerable<DesignMode> IWidgetWithDesignMode.ModesAllowed
      {
        get 
        {
          yield return DesignMode.Expanded;
          yield return DesignMode.Collapsed;
        }
      }

      IWidgetWithDesignMode IExpandableWidget.ExpandingOwner
      {
        get { return this; }
      }

      string IWidgetWithDesignMode.TooltipForMode(DesignMode? mode)
      {
        if (mode.HasValue)
        {
          switch (mode)
          {
            case DesignMode.Expanded:
              return "Expand";
            case DesignMode.Collapsed:
              return "Collapse";
          }
        }

        // Reached for a null mode or any value other than the two listed; a null mode gives the
        // text "Invalid mode " with nothing after it.
        throw new InvalidOperationException("Invalid mode " + mode);
      }

      IBuiltinWidgetKind IBuiltinWidget.Kind
      {
        get
        {
          return AbstractTopLevelWidgetKind<Comment.Kind>.Instance;
        }
      }

      #endregion

      #region SS only methods
      IEnumerable<AbstractMetadata> GetOwnMetadata()
      {
        // Returns the Metadata sequence as it is, without filtering.
        return Metadata;
      }
      #endregion
    }
    #endregion
  }
}
