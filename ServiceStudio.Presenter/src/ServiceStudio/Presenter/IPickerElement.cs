/*
 * Node of a picker tree. Each element is a command target with a Parent, Children that grow
 * through AddChild, display data, and flags for picking, folders, checking and read-only state.
 */
using ServiceStudio.Commands;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
        public interface IPickerElement : ICommandTarget
        {
            IPickerElement Parent { get; }
            string DisplayName { get; }
            Icon Icon { get; }
            bool IsPickable { get; }
            bool IsFolder { get; }
            bool IsReadOnly { get; }
            /// <summary>
            /// Value is typed as object, so consumers cast it to whatever the picker holds.
            /// </summary>
            object Value { get; }
            string ToolTip { get; }

            IEnumerable<IPickerElement> Children { get; }
            bool IsCheckable { get; }
            void AddChild(IPickerElement child);
        }
}
