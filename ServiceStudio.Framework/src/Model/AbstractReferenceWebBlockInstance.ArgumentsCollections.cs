/*
 * Keeps the argument collections of a reference web block instance in step when children are
 * removed or placeholder arguments are added, and lists the names this instance refers to.
 * Placeholder arguments are passed through Collections.Initialize before each add. Removals assume
 * the target collection already exists.
 */
using System.Collections;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using ServiceStudio.Scope;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        #region AbstractReferenceWebBlockInstance
        public abstract partial class AbstractReferenceWebBlockInstance : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IAbstractWebBlockInstance, IServerWebBlockInstanceWidget, IServerWidget, Interfaces.IWidget, IContentObject, Interfaces.IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IWebBlockInstanceWidget, IPlaceholdersConsumer, IServerPlaceholdersConsumer, IHtmlElementWidget, IHtmlElement, IAbstractTopLevelWidget, IAbstractServerWebWidget, IAbstractWebWidget, IObjectWithPropertiesReferedByName, IReferer, IReferenceWebBlockInstance {

            /// <summary>
            /// Removes the given argument by reference, not by index. The boolean from Remove goes
            /// to DebugExtensions.AndCheckResult instead of being dropped, so a child that was
            /// never in Arguments still reaches that check.
            /// </summary>
            public void RemoveChildFromArgumentsCollection(ReferenceArgument child) {
                DebugExtensions.AndCheckResult(Arguments.Remove(child));
            }

            public void InsertChildInPlaceholderArgumentsCollection(ReferencePlaceholderArgument child, int indexInParent) {
                // PlaceholderArguments is reassigned from Collections.Initialize, with this object
                // as owner and the collection's metadata. The Add below therefore runs on whatever
                // that call returns, including on the first insertion.
                PlaceholderArguments = Collections.Initialize(PlaceholderArguments, this, PlaceholderArgumentsCollectionMetadata, null);
                DebugExtensions.AndCheckResult(PlaceholderArguments.Add(child));
            }

            /// <summary>
            /// Removal is by position: the entry at indexInParent is removed. So the index must be
            /// the child's current place in PlaceholderArguments, and the collection must be
            /// non-null or RemoveAt throws.
            /// </summary>
            public void RemoveChildFromPlaceholderArgumentsCollection(ReferencePlaceholderArgument child, int indexInParent) {
                PlaceholderArguments.RemoveAt(indexInParent);
            }


            /// <summary>
            /// Returns the enumeration of all Widget names that directly referenced by this Web Block Instance.
            /// </summary>
            internal IEnumerable<string> References {
                // This is a lazy iterator that runs again on every enumeration. When
                // PreviousSourceWebBlockValue is set it yields exactly one name, its PreviousName;
                // when that value is null the sequence is empty.
                get {
                    if (PreviousSourceWebBlockValue != null) {
                        yield return PreviousSourceWebBlockValue.PreviousName;
                    }
                }
            }

        }
        #endregion
    }
}
