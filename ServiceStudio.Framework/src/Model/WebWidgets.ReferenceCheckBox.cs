/*
 * Defines the kind metadata for a reference checkbox widget. It names the checkbox icon, lists the
 * design-time properties the widget offers, and declares no runtime properties. Property pairs are
 * yielded lazily in a fixed order, so anything that enumerates them sees the custom style first,
 * then width, margins and the effective width and left margin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using static ServiceStudio.Model.WebWidgets.ReferenceCheckBox;

namespace ServiceStudio.Model
{
  public static partial class WebWidgets
  {
    public sealed partial class ReferenceCheckBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, Interfaces.WebWidgetInterfaces.ICheckBox
    {
      #region Kind

      public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<Kind>
      {
        /// <summary>
        /// Static and readonly, so the icon is converted once for the type and shared by every kind
        /// instance.
        /// </summary>
        private static readonly global::ServiceStudio.Model.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/CheckBox.ico");

        #region AbstractObject.Kind

        #endregion

        #region AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind

        #endregion

        #region AbstractWidget.Kind

        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
        {
          get
          {
            // The pair types are inferred here, while the later lines state PropertyDescriptor and
            // PropertyMetadata explicitly so that every element has the enumerable's pair type.
            yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
            yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
          }
        }

        public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties
        {
          get
          {
            // A shared empty sequence is returned on every call, so callers get zero runtime
            // properties and never null.
            return Enumerable.Empty<Triplet<String, Boolean, String>>();
          }
        }

        #endregion

        #region XmlRoot.Kind

        #endregion
      }

      #endregion
    }
  }
}
