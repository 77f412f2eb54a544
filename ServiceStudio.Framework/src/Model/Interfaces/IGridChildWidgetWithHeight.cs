/*
 * Adds a settable string height and a flag for vertical resizing with the mouse to grid children.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public interface IGridChildWidgetWithHeight : IGridChildWidget
    {
        public string Height { get; set; }

        public bool IsVerticallyResizableWithMouse { get; }
    }
}
