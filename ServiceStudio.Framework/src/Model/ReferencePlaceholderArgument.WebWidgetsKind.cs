/*
 * Exposes the collections of the ReferencePlaceholderArgument kind as a lazily produced sequence
 * that holds only the child widgets collection metadata.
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
        public sealed partial class ReferencePlaceholderArgument : AbstractReferenceServerWebWidget, IPlaceholderContentWidgetSignature, Interfaces.WebWidgetInterfaces.IPlaceholderArgument, IServerPlaceholderArgumentWidget, IObjectWithPropertiesReferedByName, IReferer
        {
            public sealed partial class Kind : AbstractReferenceServerWebWidgetKind<Kind>
            {
                /// <summary>
                /// This is a public, non-virtual property declared on Kind itself rather than an
                /// override or an explicit interface member, so callers read it through a Kind
                /// reference.
                /// </summary>
                public IEnumerable<CollectionMetadata> CollectionsMetadata
                {
                    get
                    {
                        // Unlike the ReferencePlaceholder kind, this kind yields no extended
                        // properties collection.
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }
            }
        }
    }
}
