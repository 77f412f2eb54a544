/*
 * Declares the child collections a reference button exposes to the model. It yields four
 * collection metadata entries, always in the same order, and two of them come from the parent edit
 * record widget base.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
  public static partial class WebWidgets
  {
    public sealed partial class ReferenceButton : AbstractReferenceSubmitWidget, Interfaces.WebWidgetInterfaces.IButton
    {
      #region Properties

      public override IEnumerable<CollectionMetadata> Children
      {
        get
        {
          // Each access to the getter starts a new lazy sequence with this fixed order.
          yield return TextResourcesCollectionMetadata;
          yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
          yield return LabelCollectionMetadata;
          yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
        }
      }

      #endregion Properties
    }
  }
}
