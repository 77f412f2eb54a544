using ServiceStudio.Model;

namespace ServiceStudio.CopyPaste
{
    public interface IPasteTarget : Import.IImportTarget, Commands.ICommandTarget
    {
    }
}
