/*
 * Declares the collections for the Kind of ReferenceCustomWidget. This nested Kind hides the
 * inherited Kind with new and also implements ICustomObjectKind.
 */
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
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICustomWidget
        {
            public new partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>, ICustomObjectKind
            {
                /// <summary>
                /// The override yields only ExtendedPropertiesCollectionMetadata and never calls
                /// base.Collections, so collections that the base kind lists are not reported here.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }

            }
        }
    }
}
