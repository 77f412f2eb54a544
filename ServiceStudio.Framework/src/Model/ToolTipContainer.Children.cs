/*
 * Lists the child collections of a ToolTipContainer through a lazy iterator that yields collection
 * metadata according to type checks on interfaces.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {        
        public sealed partial class ToolTipContainer : AbstractContainer
        {
            public override IEnumerable<CollectionMetadata> Children {
                get { 
                     // The test compares IContainerWidget with itself, so the child widgets
                     // collection is yielded on every enumeration.
                     if (typeof(IContainerWidget).IsAssignableFrom(typeof(IContainerWidget))) {
                        yield return TutorialWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
                     }
                     if (typeof(IWidget) == typeof(IIntermediateObject)) {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                     }
                     // Being after the yields, this call runs only when a caller enumerates past
                     // the last yielded item, not when enumeration stops early.
                     AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(IWidget));
                    }
            }
        }
    }
}
