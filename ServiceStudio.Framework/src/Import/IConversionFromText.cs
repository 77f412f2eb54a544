/*
 * Converts text into an object inside an import target; its IDraggableKind TargetKind hides the
 * inherited one.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Import
{
    public interface IConversionFromText : IConversionToObject
    {
        IDraggableKind TargetKind { get; }
        int Order { get; }
        AbstractObject Convert(string text, IImportTarget target);
    }
}
