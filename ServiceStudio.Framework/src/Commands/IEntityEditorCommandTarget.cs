using ServiceStudio.Model;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// The entity editor as a command target: the edited entity and what is selected in its
    /// attributes, indexes and static records panels (null when nothing is selected).
    /// </summary>
    public interface IEntityEditorCommandTarget : ICommandTarget
    {
        AbstractEntity Entity { get; }
        AbstractEntityAttribute SelectedAttribute { get; }
        AbstractEntityIndex SelectedIndex { get; }
        AbstractPredefinedRecord SelectedPredefinedRecord { get; }
    }
}
