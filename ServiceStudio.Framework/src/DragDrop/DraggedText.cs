/*
 * Carries text dragged out of a model object: the text itself, its source object and selection,
 * and an optional callback that the drop side can run to remove the text from the source.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using System;

namespace ServiceStudio.DragDrop
{
    public sealed class DraggedText : IDraggableObject
    {
        private readonly string content;
        private readonly AbstractObject source;
        private readonly TextSelection sourceSelection;
        private readonly Action removeFromSourceActionBeforeDrop;

        public string Content => content;

        public AbstractObject Source => source;

        public TextSelection SourceSelection => sourceSelection;

        public void CallRemoveFromSourceActionBeforeDrop()
        {
            // Does nothing when no callback was supplied. Each call invokes the callback again.
            removeFromSourceActionBeforeDrop?.Invoke();
        }

        public DraggedText(string content, AbstractObject source, TextSelection sourceSelection, Action removeFromSourceActionBeforeDrop)
        {
            this.content = content;
            this.source = source;
            this.sourceSelection = sourceSelection;
            this.removeFromSourceActionBeforeDrop = removeFromSourceActionBeforeDrop;
        }

        public override string ToString()
        {
            return $"DraggedText: {content}|{source}|{sourceSelection}";
        }
    }
}
