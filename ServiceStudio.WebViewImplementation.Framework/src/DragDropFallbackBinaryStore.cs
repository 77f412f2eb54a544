/*
 * Serves icon bytes for whatever is being dragged when a view requests a "binary" resource. This
 * lets drag feedback icons load without being stored beforehand.
 */
using System.Collections.Generic;
using System.Linq;
using ReactViewControl;
using ServiceStudio.DragDrop;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal class DragDropFallbackBinaryStore : BaseStore
    {
        protected override string ResourceType { get { return "binary"; } }

        public void RegisterView(ExtendedReactView view)
        {
            view.CustomResourceRequested += GetContentStreamFor;
        }

        protected override ViewResource GetContentStreamFor(string binaryKey, IEnumerable<KeyValuePair<string, string>> options)
        {
            DragInfo? dragInfoBeingDragged = DragDropManager.ObjectBeingDragged;

            // With nothing dragged or an invalid drag, the request gets null.
            if (dragInfoBeingDragged == null || !dragInfoBeingDragged.IsValid)
                return null;

            var contentBeingDragged = DraggedContent.GetDraggedContent(dragInfoBeingDragged.EffectiveSourceObject);

            // Each icon's bytes are hashed on every request, and the first icon whose key matches
            // wins. If none matches, the result is null.
            var content = contentBeingDragged.FirstOrDefault(e => e.Icon.Binary != null && e.Icon.Binary.GetHashKey() == binaryKey);
            return content?.Icon.ToViewResource();
        }
    }
}
