namespace ServiceStudio.Model.Interfaces
{
    public interface IHasSiblingCreationCommandKind
    {
        /// <summary>
        /// Creates a new object of this kind beside the given one (under the same parent); ServiceStudio.BuiltInBehaviors's SiblingsCommands
        /// select it.
        /// </summary>
        AbstractObject CreateSibling(AbstractObject obj);
    }
}
