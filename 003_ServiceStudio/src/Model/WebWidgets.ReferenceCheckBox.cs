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

      /// <summary>
      /// Type description of the check box: tag, display name, icon, help pages, documentation
      /// name, listed properties and child collections.
      /// </summary>
      public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<Kind>
      {
        /// <summary>
        /// Loaded once per process when the Kind type is initialised and shared by every check box.
        /// </summary>
        private static readonly ServiceStudio.Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/CheckBox.ico");

        #region AbstractObject.Kind

        public override String TagName
        {
          get
          {
            // The tag name must stay fixed, since changing it would mean stored check boxes no
            // longer match this kind.
            return "WebWidgets.ReferenceCheckBox";
          }
        }

        public override String DisplayName
        {
          get
          {
            return "Check Box";
          }
        }

        public override ServiceStudio.Icon Icon
        {
          get
          {
            return _icon;
          }
        }

        #endregion

        #region AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind

        /// <summary>
        /// The loader and merge paths both build the instance from its key alone;
        /// CreateInstanceInParent builds it from the parent instead.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
        {
          return new ReferenceCheckBox(key);
        }

        protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
        {
          return new ReferenceCheckBox(key);
        }

        public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
        {
          return new ReferenceCheckBox(parent);
        }

        /// <summary>
        /// Always true, so every check box is treated as enclosed in an Ajax span.
        /// </summary>
        public override bool EnclosedInAjaxSpan
        {
          get
          {
            return true;
          }
        }

        #endregion

        #region AbstractWidget.Kind

        public override int PropertyHelpId
        {
          get
          {
            return 4026;
          }
        }

        public override int HelpId
        {
          get
          {
            return 17074;
          }
        }

        public override bool IsSoftwareUnit
        {
          get
          {
            return true;
          }
        }

        public override string DocName
        {
          get
          {
            return "CheckBox";
          }
        }

        public override SoftwareUnitClass SoftwareUnitClass
        {
          get
          {
            return SoftwareUnitClass.WIDGET_COMMON;
          }
        }

        /// <summary>
        /// Lists the style, width, margin and effective width and margin properties, in this order;
        /// overriding replaces whatever list the base kind gives.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
        {
          get
          {
            yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
            yield return Pair.Create(WidthPropertyDescriptor, WidthPropertyMetadata);
            yield return Pair.Create(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
            yield return Pair.Create(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
            yield return Pair.Create(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
            yield return Pair.Create(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
          }
        }

        /// <summary>
        /// An empty sequence, so the check box exposes no runtime properties.
        /// </summary>
        public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties
        {
          get
          {
            return Enumerable.Empty<Triplet<String, Boolean, String>>();
          }
        }

        #endregion

        #region XmlRoot.Kind

        /// <summary>
        /// The only child collection of the check box is the extended properties collection, fewer
        /// than the button lists.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Children
        {
          get
          {
            yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
          }
        }

        #endregion
      }

      #endregion
    }
  }
}
