/*
 * Lists the collections that a ReferencePlaceholder kind exposes through
 * IReferencePlaceholderKind: the child widgets collection, followed by the extended properties
 * collection. The iterator produces the sequence lazily and builds it again each time it is read.
 */
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IPlaceholderWidgetSignature, Interfaces.WebWidgetInterfaces.IPlaceholder, IServerPlaceholderWidget, IReferencePlaceholder
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>, IReferencePlaceholderKind
            {

                /// <summary>
                /// This is an explicit interface implementation, so the property is reachable only
                /// through an IReferencePlaceholderKind reference, not through Kind itself.
                /// </summary>
                IEnumerable<CollectionMetadata> IReferencePlaceholderKind.CollectionsMetadata
                {
                    get
                    {
                        // Child widgets come first, so consumers that read by position see them
                        // before extended properties.
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }
            }
        }
    }
}
