/*
 * Declares the contract for the owner of a widget tree. It exposes the root HTML element, a
 * generation counter with a method to advance it, a visitor entry point and the style sheet that
 * applies.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Commands;
using ServiceStudio.Undo;

namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetOwner : ITopLevelWidgetParent, ICommandTarget, IImportTarget, IPasteTarget, ITrackableObject, IContentObject
    {
        IHtmlElement Root { get; }
        void IncreaseWidgetCountGeneration();
        long WidgetCountGeneration { get; }
        void Accept(RecursiveWidgetVisitor visitor); 
        CombinedWebStyleSheet ApplicableStyleSheet { get; }
    }
}
