using ServiceStudio.Model;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// The structure editor as a command target: the structure it shows and the attribute selected in it (null when
    /// none is), for ServiceStudio.BuiltInBehaviors's StructureEditorCommands (New, Delete, Move Up, Move Down).
    /// </summary>
    public interface IStructureEditorCommandTarget : ICommandTarget
    {
        AbstractReferenceableStructure Structure { get; }
        AbstractReferenceableStructureAttribute SelectedAttribute { get; }
    }
}
