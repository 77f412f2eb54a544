/*
 * Lists the collection metadata that ReferenceContainer objects define, as a lazy iterator. It
 * yields four metadata objects in a fixed order: the text resources collection from
 * AbstractObject, then the child widgets, extended properties and display collections from
 * AbstractReferenceContainer.
 */
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceContainer : AbstractReferenceContainer
        {
            /// <summary>
            /// This is the enumeration of all collections this kind defines
            /// </summary>
            static IEnumerable<CollectionMetadata> IterateCollectionMetadata()
            {
                // Nothing runs until the sequence is enumerated, and each new enumeration reads
                // the same four members again. Callers that rely on position always see text
                // resources first and display last.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return AbstractReferenceContainer.ChildWidgetsCollectionMetadata;
                yield return AbstractReferenceContainer.ExtendedPropertiesCollectionMetadata;
                yield return AbstractReferenceContainer.DisplayCollectionMetadata;
            }
        }
    }
}
