/*
 * A draggable object that holds only a display name and an icon, both set once at construction and
 * exposed read-only.
 */
using ServiceStudio.Model;

namespace ServiceStudio.DragDrop
{
    #region Public

    public class GenericDraggableKind : IDraggableObject
    {
        private readonly string displayName;
        private readonly Icon icon;

        public GenericDraggableKind(string displayName, Icon icon)
        {
            this.displayName = displayName;
            this.icon = icon;
        }

        public string DisplayName => this.displayName;

        public Icon Icon => this.icon;
    }

    #endregion // Public
}
