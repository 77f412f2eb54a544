using System.Collections.Generic;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceComboBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IComboBox
        {
            /// <summary>
            /// Kind of a referenced combo box. It lists what the designer can edit: custom style,
            /// width, left and top margins, and the effective width and left margin, with no height
            /// entry.
            /// </summary>
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<Kind>
            {

                /// <summary>
                /// The combo box exposes its extended properties and its special list as child
                /// collections. It does not list a child widgets collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return SpecialListCollectionMetadata;
                    }
                }
            }
        }
    }
}
