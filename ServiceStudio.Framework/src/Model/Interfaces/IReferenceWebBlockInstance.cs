/*
 * Internal web block instance with a widget owner, which resynchronizes its placeholder arguments.
 */
namespace ServiceStudio.Model.Interfaces
{
    internal interface IReferenceWebBlockInstance : IObject
    {
        void SynchronizePlaceholderArguments();
        IWidgetOwner Owner { get; }
    }
}
