/*
 * Base widget contract linking a widget to its owning content node and IEspace; positional moves
 * (before, after, to index) each pair with a Can check that can be queried first, alongside
 * reparenting.
 */
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model.UI
{
    public interface IWidget : IReferenceableObject, IModelObjectWithName, IWidgetSignature
    {
        IContentNode Owner { get; }

        IEspace OwnerESpace { get; }

        int GetIndexInParent();

        void MoveBefore();

        void MoveAfter();

        void MoveToIndex(int index);

        bool CanMoveBefore();

        bool CanMoveAfter();

        bool CanMoveToIndex(int index);

        void ChangeParent(IObjectWithWidgets newParent);

        ICustomWidget FindParentWidgetOfType<T>() where T : ICustomWidgetDescriptor;

        bool BehavesAs<T>();
    }
}
