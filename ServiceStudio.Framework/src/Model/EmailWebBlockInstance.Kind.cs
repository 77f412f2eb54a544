/*
 * Defines the EmailWebBlockInstance kind's metadata collections and extended properties by
 * overriding two iterator methods of AbstractWebBlockInstanceKind. Collections yields four
 * metadata objects in a fixed order, and ExtendedProperties yields a single triple; neither method
 * keeps state between enumerations.
 */
using System.Collections.Generic;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.HtmlModel;
using IWidget = BridaNia.Model.UI.IWidget;
using IWidgetSignature = BridaNia.Model.UI.IWidgetSignature;
using IWebWidget = BridaNia.Model.UI.Web.Widgets.IWebWidget;
using IWebWidgetSignature = BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EmailWebBlockInstance : AbstractWebBlockInstance
        {
            public new sealed partial class Kind : AbstractWebBlockInstanceKind<EmailWebBlockInstance.Kind>
            {
                /// <summary>
                /// Each enumeration restarts from the first yield, so repeated calls give the same
                /// four items in the same order.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> Collections()
                {
                    // Uses the same metadata collection from AbstractNonReferenceWidget that the
                    // EmailLink and If kinds yield first.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return PlaceholderArgumentsCollectionMetadata;
                    yield return ReferenceParameterArgumentsCollectionMetadata;
                }
                /// <summary>
                /// Yields the same single triple as the EmailContainer kind: "Id", true and "Text".
                /// </summary>
                protected override IEnumerable<Triplet<string, bool, string>> ExtendedProperties() { yield return Triplet.Create("Id", true, "Text"); }
            }
        }
    }
}
