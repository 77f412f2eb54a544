/*
 * Declares an editor view that adds a selection-changed event carrying a string array.
 */
using System;

namespace ServiceStudio.View
{
    public interface IEditorWithSelectionView : IEditorView
    {
        event Action<string[]> SelectionChanged;
    }
}
